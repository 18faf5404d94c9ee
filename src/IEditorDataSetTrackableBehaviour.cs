/*
 * Editor contract for a trackable that has a data set name and path, where setting the path
 * returns a bool.
 */
using Vuforia;
using UnityEditor;
using UnityEngine;



public interface IEditorDataSetTrackableBehaviour : IEditorTrackableBehaviour
{
    string DataSetName { get; }
    string DataSetPath { get; }
    bool SetDataSetPath(string dataSetPath);
}
