/*
 * Weapon inspection camera: touch or mouse input sets a target rotation, pan position and zoom,
 * and every frame the two pivots and the field of view ease toward those targets. A drag or pinch
 * only takes effect if StartTouching was called first, because onArea gates viewing, zooming and
 * moving. The flag is cleared when the gesture ends. Setting controls to false stops new input,
 * but the easing keeps running. ResetView fits the camera's pixel rect to the viewArea widget and
 * returns the targets to a fixed pose at minimum zoom.
 */
using UnityEngine;

public class WeaponView : MonoBehaviour {
	/// <summary>
	/// Each frame the pivots cover the fraction Time.deltaTime * 20 of the remaining gap, for
	/// example about 0.33 at 60 fps.
	/// </summary>
	private const float speed = 20;

	/// <summary>
	/// Found on first access through ins by searching the scene, then cached.
	/// </summary>
	private static WeaponView _ins;
    public static WeaponView ins
    {
        get
        {
            if (_ins == null)
            {
				_ins = FindObjectOfType<WeaponView>();
            }
            return _ins;
        }
    }

	public Camera cam;
	public Transform viewPivotX;
	public Transform viewPivotY;
	public UIWidget viewArea;
	float currentZoom = 1;
	/// <summary>
	/// The x component is the minimum zoom factor and y the maximum; the field of view is 45
	/// divided by the zoom.
	/// </summary>
	[HideInInspector] public Vector2 zoomRange;
	
	Vector2 mousePos;
	Vector3 currentPos;
	Quaternion currentViewX;
	Quaternion currentViewY;
	/// <summary>
	/// The temp fields snapshot the pivot state when a gesture begins, so drag offsets are applied
	/// to that starting pose instead of accumulating frame by frame.
	/// </summary>
	float tempViewX;
	float tempViewY;
	float tempZoom;
	float tempDist;
	Vector3 tempPos;
	
	bool viewing;
	bool zooming;
	bool moving;
	bool onArea;
	[HideInInspector]
	public bool controls = true;

	RaycastHit hit;
	
	void Start () {
		if(cam == null){
			cam = Camera.main;
		}
		currentPos = viewPivotY.localPosition;
		currentViewX = viewPivotX.localRotation;
		currentViewY = viewPivotY.localRotation;
		tempViewX = currentViewX.eulerAngles.x;
		tempViewY = currentViewY.eulerAngles.y;
		tempZoom = currentZoom;
	}

	public void ResetView(){
		// The layout assumes a 720-pixel-tall UI; on a 1080-pixel screen yScale is 1.5, so the
		// rect starts 60 pixels up.
		float yScale = Screen.height / 720f;
		cam.pixelRect = new Rect(0f, 40f * yScale, viewArea.width * yScale, (viewArea.height+40) * yScale);
		currentZoom = zoomRange.x;
		// Sets the FOV immediately. With zoomRange (1,3) this gives 45/(1+1) = 22.5, after which
		// Update eases it toward 45/currentZoom = 45.
		cam.fieldOfView = 45f / (currentZoom + (zoomRange.y - zoomRange.x) / 2f);
		currentViewY = Quaternion.Euler(new Vector3(-90, 90, 0));
		currentViewX = Quaternion.identity;
		currentPos = Vector3.zero;
	}

	public void StartTouching(){
		onArea = true;
	}

	void Update () {
		if(controls){
			if(MainManager.currentControl == Controls.Touch || MainManager.currentControl == Controls.Sensor){
				// rotate single touch
				if(Input.touchCount == 1){
					if(Input.GetTouch(0).phase == TouchPhase.Began){
						mousePos = Input.GetTouch(0).position;
						tempViewX = viewPivotX.localRotation.eulerAngles.x;
						tempViewY = viewPivotY.localRotation.eulerAngles.y;
						// eulerAngles reports 0 to 360, so values above 180 are shifted negative
						// for the -50..50 clamp; for example, 350 becomes -10.
						if(tempViewX > 180f){
							tempViewX = tempViewX - 360;
						}
						if(onArea){
							viewing = true;
						}
					}
					if(viewing){
						// A drag of one full screen height tilts by 100 degrees, clamped to ±50. A
						// drag of one full screen width turns by 500 degrees with no limit.
						float _angleX = Mathf.Clamp(tempViewX + (mousePos.y - Input.GetTouch(0).position.y) / Screen.height * 100f, -50f, 50f);
						float _angleY = tempViewY + (mousePos.x - Input.GetTouch(0).position.x) / Screen.width * 500f;
						currentViewX.eulerAngles = new Vector3(_angleX, viewPivotX.localRotation.eulerAngles.y, viewPivotX.localRotation.eulerAngles.z);
						currentViewY.eulerAngles = new Vector3(viewPivotY.localRotation.eulerAngles.x, _angleY, viewPivotY.localRotation.eulerAngles.z);
					}
				}else{
					viewing = false;
				}
				
				// move & zoom double touch
				if(Input.touchCount >= 2){
					Vector2 pos1 = Input.GetTouch(0).position;
					Vector2 pos2 = Input.GetTouch(1).position;
					// The pinch midpoint and finger spacing are captured only when either finger
					// starts, so pan and zoom are measured from that moment.
					if(Input.GetTouch(0).phase == TouchPhase.Began ||Input.GetTouch(1).phase == TouchPhase.Began){
						if(pos1.x < pos2.x){
							mousePos.x = pos1.x + (pos2.x - pos1.x) / 2;
						}else{
							mousePos.x = pos2.x + (pos1.x - pos2.x) / 2;
						}
						if(pos1.y < pos2.y){
							mousePos.y = pos1.y + (pos2.y - pos1.y) / 2;
						}else{
							mousePos.y = pos2.y + (pos1.y - pos2.y) / 2;
						}
						tempPos = viewPivotY.localPosition;
						// Spacing is divided by screen height so pinch zoom does not depend on
						// resolution.
						tempDist = Vector2.Distance(pos1, pos2) / Screen.height;
						tempZoom = currentZoom;
						if(onArea){
							zooming = true;
						}
					}
					if(zooming){
						float _distDiff = Vector2.Distance(pos1, pos2) / Screen.height - tempDist;
						// Zoom changes by the change in normalized spacing; spreading the fingers
						// from 0.2 to 0.5 of screen height adds 0.3.
						currentZoom = Mathf.Clamp(tempZoom + _distDiff, zoomRange.x, zoomRange.y); // zoom
						Vector2 _mousePosDiff = new Vector2(0,0);
						if(pos1.x < pos2.x){
							_mousePosDiff.x = mousePos.x - (pos1.x + (pos2.x - pos1.x) / 2);
						}else{
							_mousePosDiff.x = mousePos.x - (pos2.x + (pos1.x - pos2.x) / 2);
						}
						
						if(pos1.y < pos2.y){
							_mousePosDiff.y = mousePos.y - (pos1.y + (pos2.y - pos1.y) / 2);
						}else{
							_mousePosDiff.y = mousePos.y - (pos2.y + (pos1.y - pos2.y) / 2);
						}
						// The offset is multiplied by the camera-to-pivot distance and divided by
						// zoom, so higher zoom pans less per pixel. It is then normalized by
						// screen size and clamped to x in [-1,1] and y in [-0.5,0.5].
						_mousePosDiff = _mousePosDiff / currentZoom * Vector3.Distance(cam.transform.position, viewPivotY.position);
						currentPos = new Vector3(Mathf.Clamp(tempPos.x - _mousePosDiff.x / Screen.width, -1f, 1f), Mathf.Clamp(tempPos.y - _mousePosDiff.y / Screen.height, -0.5f, 0.5f), 0);
					}
				}else{
					zooming = false;
				}

				// onArea is cleared once no touch gesture is active, so the next gesture needs
				// another StartTouching call.
				if(!viewing && !zooming){
					onArea = false;
				}
				
			}else if(MainManager.currentControl == Controls.Mouse){
				// rotate with mouse
				if(Input.GetMouseButtonDown(0)){
					mousePos = Input.mousePosition;
					tempViewX = viewPivotX.localRotation.eulerAngles.x;
					tempViewY = viewPivotY.localRotation.eulerAngles.y;
					if(tempViewX > 180f){
						tempViewX = tempViewX - 360;
					}
					if(onArea){
						viewing = true;
					}
				}
				if(Input.GetMouseButton(0) && viewing){
					float _angleX = Mathf.Clamp(tempViewX + (mousePos.y - Input.mousePosition.y) / Screen.height * 100f, -50f, 50f);
					float _angleY = tempViewY + (mousePos.x - Input.mousePosition.x) / Screen.width * 500f;
					currentViewX.eulerAngles = new Vector3(_angleX, viewPivotX.localRotation.eulerAngles.y, viewPivotX.localRotation.eulerAngles.z);
					currentViewY.eulerAngles = new Vector3(viewPivotY.localRotation.eulerAngles.x, _angleY, viewPivotY.localRotation.eulerAngles.z);
				}
				if(Input.GetMouseButtonUp(0)){
					viewing = false;
					onArea = false;
				}
				
				// zoom with mouse
				if(Input.GetAxis("Mouse ScrollWheel") > 0){
					currentZoom = Mathf.Clamp(currentZoom + 0.1f, zoomRange.x, zoomRange.y);
				}
				if(Input.GetAxis("Mouse ScrollWheel") < 0){
					currentZoom = Mathf.Clamp(currentZoom - 0.1f, zoomRange.x, zoomRange.y);
				}
				if(Input.GetMouseButtonUp(1)){
					zooming = false;
					onArea = false;
				}
				
				// move with mouse
				if(Input.GetMouseButtonDown(2)){
					mousePos = Input.mousePosition;
					tempPos = viewPivotY.localPosition;
					if(onArea){
						moving = true;
					}
				}
				if(Input.GetMouseButton(2) && moving){
					Vector2 _mousePosDiff = new Vector2(0,0);
					_mousePosDiff.x = mousePos.x - Input.mousePosition.x;
					_mousePosDiff.y = mousePos.y - Input.mousePosition.y;
					_mousePosDiff = _mousePosDiff / currentZoom * Vector3.Distance(cam.transform.position, viewPivotY.position);
					currentPos = new Vector3(Mathf.Clamp(tempPos.x - _mousePosDiff.x / Screen.width, -1f, 1f), Mathf.Clamp(tempPos.y - _mousePosDiff.y / Screen.height, -0.5f, 0.5f), 0);
				}
				if(Input.GetMouseButtonUp(2)){
					moving = false;
					onArea = false;
				}
			}
		}
		// The easing runs even when controls is false, so the view keeps settling toward the last
		// target or the ResetView pose.
		viewPivotY.localPosition = Vector3.Lerp(viewPivotY.localPosition, currentPos, Time.deltaTime * speed);
		viewPivotX.localRotation = Quaternion.Lerp(viewPivotX.localRotation, currentViewX, Time.deltaTime * speed);
		viewPivotY.localRotation = Quaternion.Lerp(viewPivotY.localRotation, currentViewY, Time.deltaTime * speed);
		// With currentZoom at 2, the FOV settles at 22.5 degrees.
		cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, 45f / currentZoom, Time.deltaTime * speed);
	}
}
