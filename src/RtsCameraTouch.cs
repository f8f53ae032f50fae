/*
 * Turns touch drags and pinches into pan and zoom speeds that ease out over frames. The gesture
 * events only add to the stored speeds. Update then applies them to the RtsCamera on the same
 * object and shrinks them by the inertia coefficients each frame. Drag deltas and pinch sizes are
 * divided by the gesture library's DPI factor so that they feel alike on different screen
 * densities.
 */
using System;
using UnityEngine;

/// <summary>
/// RTS Camera, with touch controls.
/// Good for strategy games.
/// </summary>
[AddComponentMenu("Camera-Control/RtsCamera-Touch")]
public class RtsCameraTouch : MonoBehaviour {
    
	#region MOVEMENT
	public bool AllowMove = true;
    /**
     * Camera move sensitivity modifier.
     * Default is 1
     * How much dragging will actually move the camera? More = faster. This number is multiplied by the current distance ratio, nothing can be 0.
     */
    [Range(0.1f, 5f)]
    public float DragSpeedModifier;

    /**
     * 0 to 1.
     * How much inertia the moving has.
     * 0 is no inertia.
     */
    [Range(0f, 0.9f)]
    public float MoveInertiaCoefficient;

    private float moveCameraDistanceModifier;
	#endregion

	#region ZOOMING
    /**
     * Zooming sensitivity modifier
     */
    [Range(0.1f, 5f)]
    public float ZoomSpeedModifier;
    
    /**
     * 0 to 1
     * 0 means no inertia, start/stop zooming on the spot
     */
    [Range(0f, 0.9f)]
    public float ZoomInertiaCoefficient;
    
    private float _zoomSpeed;
	#endregion
  
    private float _moveXSpeed;
    private float _moveZSpeed;

	public bool AllowZoom = true;
  
    private RtsCamera _rtsCamera;
  
    void Start()
    {
        _rtsCamera = gameObject.GetComponent<RtsCamera>();
        // The ratio is taken once at start. For example, Distance 20 with a range of 10 to 50
        // gives 0.5. Later zoom changes do not update it.
        moveCameraDistanceModifier = _rtsCamera.Distance / (_rtsCamera.MaxDistance - _rtsCamera.MinDistance);

	    IT_Gesture.onDraggingE += OnDragUpdate;
	    IT_Gesture.onPinchE += OnPinchUpdate;
    }

    // The gesture events are static, so they would keep a destroyed camera's handlers.
    void OnDestroy()
    {
	    IT_Gesture.onDraggingE -= OnDragUpdate;
	    IT_Gesture.onPinchE -= OnPinchUpdate;
    }

    private void OnDragUpdate(DragInfo dragInfo)
    {
	    if (!AllowMove)
		    return;
	    
	    float dragModifier = DragSpeedModifier*moveCameraDistanceModifier;
	    _moveXSpeed += dragInfo.delta.x/IT_Gesture.GetDPIFactor()*dragModifier;
	    _moveZSpeed += dragInfo.delta.y/IT_Gesture.GetDPIFactor()*dragModifier;
    }

    private void Pan()
    {
        // The speeds are negated so the view moves against the drag direction, with no vertical
        // movement.
        _rtsCamera.AddToPosition(-_moveXSpeed, 0, -_moveZSpeed);
        
        // Decays the speed each frame: a coefficient of 0.5 halves it on every Update, and 0 stops
        // it at once.
        _moveXSpeed *= MoveInertiaCoefficient;
        _moveZSpeed *= MoveInertiaCoefficient;
    }

    private void OnPinchUpdate(PinchInfo pinchInfo)
    {
	    if (!AllowZoom)
		    return;
	    
	    _zoomSpeed += pinchInfo.magnitude / IT_Gesture.GetDPIFactor() * ZoomSpeedModifier;
    }
    
    private void Zoom()
    {
        _rtsCamera.Distance =  _rtsCamera.Distance + _zoomSpeed;
        
        _zoomSpeed *= ZoomInertiaCoefficient;
    }

    void Update ()
    {
	    // A disabled motion keeps its stored speed instead of clearing it, so that speed resumes
	    // if the motion is enabled again.
	    if (AllowZoom)
		    Zoom();
	    
	    if (AllowMove)
		    Pan();
    }
}
