/*
 * Editor contract for a marker trackable that reads and sets its integer ID and is set up from a
 * Marker.
 */
using Vuforia;

public interface IEditorMarkerBehaviour : IEditorTrackableBehaviour
{
    int MarkerID { get; }
    bool SetMarkerID(int markerID);
    void InitializeMarker(Marker marker);
}
