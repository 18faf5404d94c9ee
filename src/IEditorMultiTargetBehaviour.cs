/*
 * Editor contract for a data-set trackable that is set up from a MultiTarget.
 */
using Vuforia;


using UnityEditor;
using UnityEngine;

public interface IEditorMultiTargetBehaviour : IEditorDataSetTrackableBehaviour, IEditorTrackableBehaviour
{
    void InitializeMultiTarget(MultiTarget multiTarget);
}
