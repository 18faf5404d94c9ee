/*
 * Loads a product's visual into the AR scene and then, on each frame, carries out one-shot
 * commands raised as static flags on DorvoraContentAR. Start sets stateAxis to 1 and starts the
 * CargaModeloAR coroutine. For product type 1 the coroutine instantiates an asset bundle's object
 * under modelo, for type 4 it puts a downloaded image on a clone of plano2D, and either may record
 * the starting rotations and scale. Update reads the flags: axis steps modelo through six preset
 * orientations, repeat and updateRepeat rebuild a row of clones tagged "copia", and reset clears
 * repetition and, when modelo has a parent, restores the recorded pose.
 */
using UnityEngine;
using System.Collections;

public class ARController : MonoBehaviour {
	
	public string AssetName;
		#region #public fields

  public GameObject modelo;
	public GameObject plano2D;
  private WWW www;
  public RaycastHit hitInfo;
  private Ray rayCamera;
	public GameObject dummyRotation;
	private GameObject[] hijos;
	private GameObject[] repes;
	private float escalaNormUnity = 100f;


  #endregion #public fields

  public float speed = 0.1F;

  void Start()
  {
    DorvoraContentAR.stateAxis = 1;
    StartCoroutine(CargaModeloAR());
  }

	/// <summary>
	/// Returns the angle of (x, y) around the screen centre in degrees, from -180 to 180, measured
	/// from the direction of decreasing y. A point with the centre's x and a smaller y gives
	/// atan2(0, +dy) = 0°. Screen.width/2 and Screen.height/2 are integer divisions, so an odd size
	/// drops the half pixel.
	/// </summary>
	private float updateRotation(float x,float y){
		double tang = System.Math.Atan2 ((x-(Screen.width/2)),((Screen.height/2)-y));
		// A point level with the centre and to its right gives atan2(+dx, 0) = 90°.
		float newRotY = (float)tang * Mathf.Rad2Deg;
		return newRotY;
	}


  void Update()
  {
    if (DorvoraContentAR.axis)
    {
      // stateAxis indexes rotacions, so it must stay within 0..5. After index 5 is used, the
      // increment below leaves 6, and the next press wraps it to 0. Start and reset set it to 1,
      // so the first press applies rotacions[1], a 180° turn about x.
      if (DorvoraContentAR.stateAxis > 5)
      {
        DorvoraContentAR.stateAxis = 0;
      }

      // rotations
      DorvoraContentAR.rotacions[0] = new Vector3(0, 0, 0);
      DorvoraContentAR.rotacions[1] = new Vector3(180, 0, 0);
      DorvoraContentAR.rotacions[2] = new Vector3(90, 0, 0);
      DorvoraContentAR.rotacions[3] = new Vector3(-90, 0, 0);
      DorvoraContentAR.rotacions[4] = new Vector3(0, 0, -90);
      DorvoraContentAR.rotacions[5] = new Vector3(0, 0, 90);

      TouchScript.Gestures.RotateGesture rotacio = modelo.GetComponent<TouchScript.Gestures.RotateGesture>();
      TouchScript.Gestures.PanGesture moviment = modelo.GetComponent<TouchScript.Gestures.PanGesture>();

      // normals
      switch (DorvoraContentAR.stateAxis)
      {
        case 0:
				case 1:
          moviment.ProjectionNormal = new Vector3(0, 1, 0);
          rotacio.ProjectionNormal = new Vector3(0, 1, 0);
					break;
        case 2:
				case 3:
          moviment.ProjectionNormal = new Vector3(0, 0, 1);
          rotacio.ProjectionNormal = new Vector3(0, 0, 1);
					break;
        case 4:
				case 5:
          moviment.ProjectionNormal = new Vector3(1, 0, 0);
          rotacio.ProjectionNormal = new Vector3(1, 0, 0);
					break;
      }

      Vector3 eulerAngles = DorvoraContentAR.rotacions[DorvoraContentAR.stateAxis];
      Quaternion rotation = Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z);
      // This sets the world rotation outright, so any rotation the user gave modelo by gesture is
      // discarded.
      modelo.transform.rotation = rotation;
      DorvoraContentAR.stateAxis++;
      DorvoraContentAR.axis = false;
    }

    if (DorvoraContentAR.repeat)
    {
      // Activem repeticions o actualitzem els que ja tenim

      if (DorvoraContentAR.updateRepeat)
      {
        // Copies are rebuilt only when both the count and the spacing are positive. Otherwise the
        // request is consumed and any copies that already exist are left as they are.
        if (DorvoraContentAR.distancerepeat > 0 && DorvoraContentAR.numrepeat > 0)
        {
          modelo.SetActive(true);

          GameObject[] copias = GameObject.FindGameObjectsWithTag("copia");
          foreach (GameObject copia in copias)
          {
            Destroy(copia);
          }
          repes = new GameObject[DorvoraContentAR.numrepeat];


          for (int i = 0; i < DorvoraContentAR.numrepeat; i++)
          {
            // The position given to Instantiate adds 150 units per step, but it is replaced once
            // the copy is parented: the localPosition set further down spaces copies by
            // distancerepeat alone.
            Vector3 posNew = new Vector3(modelo.transform.localPosition.x, modelo.transform.localPosition.y, modelo.transform.localPosition.z + (DorvoraContentAR.distancerepeat * i) +150*i);
            // Cloning modelo also clones its children, including the object tagged "aparentia", so
            // each copy carries its own tagged child. Copy 0 keeps its collider and touch
            // components, while modelo's collider is switched off after the loop.
            repes[i] = Instantiate(modelo,posNew, Quaternion.identity) as GameObject;
            repes[i].tag = "copia";
            // Every copy is put under the model's parent so that its localPosition is in the
            // model's space.
            repes[i].transform.parent = modelo.transform.parent;
            // Every copy after the first loses its touch components and collider, so it cannot be
            // dragged on its own.
            if (i != 0)
            {
              Destroy(repes[i].GetComponent<TouchScript.Behaviors.Transformer2D>());
              Destroy(repes[i].GetComponent<TouchScript.Gestures.PanGesture>());
              Destroy(repes[i].GetComponent<TouchScript.Gestures.RotateGesture>());
              Destroy(repes[i].GetComponent<TouchScript.Gestures.ScaleGesture>());
              Destroy(repes[i].GetComponent<RepeatTransform>());
              repes[i].collider.enabled = false;
            }
            repes[i].transform.localScale = modelo.transform.localScale;
            // Example: with modelo at local z 10 and distancerepeat 20, copies 0, 1 and 2 sit at
            // local z 10, 30 and 50 with modelo's local scale and rotation, so copy 0 overlaps
            // modelo.
            repes[i].transform.localPosition = new Vector3(modelo.transform.localPosition.x, modelo.transform.localPosition.y, modelo.transform.localPosition.z + (DorvoraContentAR.distancerepeat * i));
            repes[i].transform.localRotation = modelo.transform.localRotation;
          }

          DorvoraContentAR.updateRepeat = false;
          modelo.collider.enabled = false;
        }
        else
        {
          DorvoraContentAR.updateRepeat = false;
          modelo.collider.enabled = false;
        }
      }
      else
      {
        modelo.SetActive(true);
      }
    }
    else
    {
      // With repeat off, the tag search and destruction run on every frame, so any object tagged
      // "copia" is removed as soon as it appears.
      GameObject[] copias = GameObject.FindGameObjectsWithTag("copia");
      foreach (GameObject copia in copias)
      {
        Destroy(copia);
      }
      modelo.SetActive(true);
    }

    if (DorvoraContentAR.reset)
    {
      DorvoraContentAR.stateAxis = 1;

      // Copies are destroyed through repes only when numrepeat is positive. Any copies left over
      // are removed by the repeat-off branch once repeat is cleared below.
      if (DorvoraContentAR.numrepeat > 0)
      {
        // Destroys the copies of the last rebuild, if any (repes is null until copies are first built).
        for (int i = 0; repes != null && i < repes.Length; i++)
        {
          Destroy(repes[i]);
        }
        DorvoraContentAR.numrepeat = 0;
        DorvoraContentAR.distancerepeat = 0;
      }

      modelo.SetActive(true);
      modelo.collider.enabled = true;
      iGUICode_Syvolix7ProdAR.getInstance().label2.label.text = "NUMBER: 0";
      iGUICode_Syvolix7ProdAR.getInstance().intHorizontalSlider1.setValueSilent(0);
      DorvoraContentAR.repeat = false;
      DorvoraContentAR.numrepeat = 0;
      DorvoraContentAR.distancerepeat = 0;
      DorvoraContentAR.updateRepeat = false;
      DorvoraContentAR.flash = false;
      DorvoraContentAR.axis = false;
			// Without a parent, reset only clears the flags and leaves pose, scale and animations
			// unchanged.
			if(modelo.transform.parent==null){
				DorvoraContentAR.reset = false;
			}	else {
        if (DorvoraContentAR.tipusModel == 0)
        {
          // by default the reset move center on plane from camera view(modelo.transform.parent)
          modelo.transform.localPosition = Vector3.zero;
          // Restores rotations by position, so it relies on FindGameObjectsWithTag returning the
          // model's own children in the same order and count as when rotateChilds was filled
          // during loading; the copies' children, tagged alike, are passed over.
          hijos = GameObject.FindGameObjectsWithTag("aparentia");

            modelo.transform.rotation = DorvoraContentAR.rotateIniModel;
            int k = 0;
            foreach(GameObject fill in hijos)
            {
                // Only direct children of modelo advance k. rotateChilds must hold at least that
                // many entries, or indexing it throws.
                if (fill.transform.parent != modelo.transform) continue;
                fill.transform.localRotation = DorvoraContentAR.rotateChilds[k];
                k++;
            }
            
          TouchScript.Gestures.RotateGesture rotacio = modelo.GetComponent<TouchScript.Gestures.RotateGesture>();
          TouchScript.Gestures.PanGesture moviment = modelo.GetComponent<TouchScript.Gestures.PanGesture>();
          moviment.ProjectionNormal = new Vector3(0, 1, 0);
          rotacio.ProjectionNormal = new Vector3(0, 1, 0);
          // fem play en tutes les animacions
          foreach (GameObject anims in hijos)
          {
            // Unlike the rotation loop, this one takes every tagged object found, copies' children
            // included, and stops and replays each animation in ping-pong mode.
            if (anims.GetComponent<Animation>() == null) continue;
            anims.GetComponent<Animation>().wrapMode = WrapMode.PingPong;
            anims.GetComponent<Animation>().Stop();
            anims.GetComponent<Animation>().Play();
          }
          modelo.transform.localScale = DorvoraContentAR.escalaIniModel;
        }
        else
        {
          // Image products (tipusModel 1) do not use rotateChilds. Every tagged object gets a
          // fixed 180° turn about y.
          hijos = GameObject.FindGameObjectsWithTag("aparentia");
          modelo.transform.localPosition = Vector3.zero;
            modelo.transform.rotation = DorvoraContentAR.rotateIniModel;
            foreach (GameObject fill in hijos)
            {
              fill.transform.localRotation = Quaternion.Euler(0, 180, 0);
            }

          TouchScript.Gestures.RotateGesture rotacio = modelo.GetComponent<TouchScript.Gestures.RotateGesture>();
          TouchScript.Gestures.PanGesture moviment = modelo.GetComponent<TouchScript.Gestures.PanGesture>();
          moviment.ProjectionNormal = new Vector3(0, 1, 0);
          rotacio.ProjectionNormal = new Vector3(0, 1, 0);
          modelo.transform.localScale = DorvoraContentAR.escalaIniModel;
        }
        iGUICode_Syvolix7ProdAR.getInstance().ApagaButtons();
        DorvoraContentAR.reset = false;
      }
		}
    }

	/// <summary>
	/// Only tipo_prod 1 and 4 are handled; any other type loads nothing and leaves tipusModel
	/// unchanged. isRotateChilds is cleared first, so a load made while tracking records the
	/// starting state afresh.
	/// </summary>
	public System.Collections.IEnumerator CargaModeloAR() {
    DorvoraContentAR.isRotateChilds = false;
		switch (DorvoraContent.productoActual.tipo_prod) {
		case 1:
			string local = string.Empty;
			DorvoraContentAR.tipusModel = 0;
			//comprovem si els assets hi son
			if (DorvoraContent.loadFrom == 10) {
				local = DorvoraContent.lastModel;
			}
			else if (DorvoraContent.loadFrom == 0 || DorvoraContent.loadFrom == 1) {
				local = "file://" + DorvoraContent.rutaChannel +  DorvoraContent.productoActual.modelo_3d.Trim();
        DorvoraContentAR.porcientodescarga = 1;
			}
			else {
				local = DorvoraContent.productoActual.modelo_3d.Trim();
			}
			DorvoraContent.lastModel = local;

      www = new WWW (local);
			while (!www.isDone) {
        DorvoraContentAR.porcientodescarga = www.progress;
				yield return null;
			}
			yield return www;

			
			
      if (www.error != null) {
				// An exception thrown inside the coroutine ends it, so nothing is instantiated and
				// none of the following steps run.
				throw new System.Exception ("Error en la carga:" + www.error);
			}
      AssetBundle bundle = www.assetBundle;
      DorvoraContentAR.porcientodescarga = 1;

      GameObject m;
      if (AssetName == string.Empty)
      {
        
        m = Instantiate(bundle.mainAsset) as GameObject;
      }
      else
      {
        m = Instantiate(bundle.Load(AssetName)) as GameObject;
      }

      if (m.GetComponent<Animation>() != null)
      {
        m.animation.wrapMode = WrapMode.PingPong;
      }

      m.transform.parent = modelo.transform;
      m.transform.localPosition = Vector3.zero;
      m.tag = "aparentia";

			// Each axis of modelo's scale is multiplied by escalaNormUnity, so 0.01 becomes 1.
			// This happens before the scale is recorded, so reset returns to the scaled size.
			modelo.transform.localScale = new Vector3(modelo.transform.localScale.x * escalaNormUnity,modelo.transform.localScale.y  * escalaNormUnity,modelo.transform.localScale.z * escalaNormUnity);

			// SI l'element es fill del model, li guardem la rotació inicial
			if (!DorvoraContentAR.isRotateChilds && DorvoraContentAR.isTracking) {
				DorvoraContentAR.rotateIniModel = modelo.transform.localRotation;
				DorvoraContentAR.rotateChilds.Clear();
				GameObject[] hijosR = GameObject.FindGameObjectsWithTag("aparentia");
				int i = 0;
				foreach(GameObject hijo in hijosR) {
					DorvoraContentAR.rotateChilds.Add (hijo.transform.localRotation);
					i++;
					Debug.Log ("i:" + i);
				}

        // to check if posible reset scale
        DorvoraContentAR.escalaIniModel.x = modelo.transform.localScale.x;
        DorvoraContentAR.escalaIniModel.y = modelo.transform.localScale.y;
        DorvoraContentAR.escalaIniModel.z = modelo.transform.localScale.z;

        DorvoraContentAR.isRotateChilds = true;
			}

      bundle.Unload(false);
		break;
	
		case 4:
			string local2d = string.Empty;
			DorvoraContentAR.tipusModel = 1;
			//comprovem si els assets hi son
			if (DorvoraContent.loadFrom == 10) {
				local2d = DorvoraContent.lastModel;
			}		else if (DorvoraContent.loadFrom == 0 || DorvoraContent.loadFrom == 1) {
				local2d = "file://" + DorvoraContent.rutaChannel +  DorvoraContent.productoActual.modelo_2d.Trim();
        DorvoraContentAR.porcientodescarga = 1;
			} else {
				local2d = DorvoraContent.productoActual.modelo_2d.Trim();
			}
			DorvoraContent.lastModel = local2d;

			WWW www2d = new WWW (local2d);
			while (!www2d.isDone) {
        DorvoraContentAR.porcientodescarga = www2d.progress;
				yield return null;
			}
			yield return www2d;

			if (www2d.error != null) {
				Debug.Log("Erroer en la carga");
				throw new System.Exception ("Error en la carga:" + www2d.error);
			}

        DorvoraContentAR.porcientodescarga = 1;
        GameObject m2d = Instantiate(plano2D) as GameObject;

        if (www2d.isDone)
          {
              m2d.transform.renderer.material.mainTexture = www2d.texture;
          }
      // Example: anchura "50" and altura "30" give a scale of (5, 1, 3). float.Parse throws if
      // either text is not a number in the current culture. Assigning transform.parent afterwards
      // keeps the world transform, so the resulting local scale is adjusted against modelo's
      // scale.
      m2d.transform.localScale = new Vector3(float.Parse(DorvoraContent.productoActual.anchura) / 10, 1 , float.Parse(DorvoraContent.productoActual.altura) / 10);
      m2d.transform.parent = modelo.transform;
      m2d.tag = "aparentia";

			// SI l'element es fill del model, li guardem la rotació inicial
			if (!DorvoraContentAR.isRotateChilds && DorvoraContentAR.isTracking) {
				DorvoraContentAR.rotateIniModel = modelo.transform.localRotation;
				DorvoraContentAR.rotateChilds.Clear();
				GameObject[] hijosR = GameObject.FindGameObjectsWithTag("aparentia");
				int i = 0;
				foreach(GameObject hijo in hijosR) {
					DorvoraContentAR.rotateChilds.Add (hijo.transform.localRotation);
					i++;
				}
        // to check if posible reset scale
        DorvoraContentAR.escalaIniModel.x = modelo.transform.localScale.x;
        DorvoraContentAR.escalaIniModel.y = modelo.transform.localScale.y;
        DorvoraContentAR.escalaIniModel.z = modelo.transform.localScale.z;

				DorvoraContentAR.isRotateChilds = true;
			}
			break;
		}
	}
}
