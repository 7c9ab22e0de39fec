/*
 * Turns a finger dragged over a background collider into a 2D stick reading. Update lets a touch
 * that begins on the collider claim the stick. It moves the knob to that finger's projected point,
 * kept within radius, and derives position from the knob offset. ResetJoystick recentres the knob
 * and raises the release event.
 */
using UnityEngine;

public class Joystick3D : MonoBehaviour{
		
	public UnityEngine.GameObject joystick;
	public UnityEngine.GameObject bg;
	public float deadzone;
	public float maxzone = .5f;
	public Camera cam;
	public float radius = 1;
	
	/// <summary>
	/// Finger id that currently drives the knob; -1 means no finger holds the stick.
	/// </summary>
	protected int lastfingerid = -1;
	public Vector2 position = Vector2.zero;
	protected int mouseFingerID = -100;
	
	protected Collider joyCol;
	
	public delegate void JoystickReleaseHandler(Joystick3D _joystick);
	public delegate void JoystickPressHandler(Joystick3D _joystick);
	
	public JoystickReleaseHandler joystickReleaseEvent;
	public JoystickPressHandler joystickPressEvent;
	
	void Awake() {
		joyCol = bg.GetComponent<Collider>();
		
		if (cam == null)
			cam = HUDController.instance.hudCamera;
	}
	
	public void Disable() {
		gameObject.active = false;
	}
	
	public void ResetJoystick() {
		lastfingerid = -1;
		joystick.transform.localPosition = Vector3.zero;
		
		if (joystickReleaseEvent != null)
			joystickReleaseEvent(this);
	}
	
	void Update() {
		// nothing is touching the screen, reset
		if (Input.touchCount == 0 && lastfingerid != -1) {
			ResetJoystick();
		}
		else {
			for (int i = 0; i < Input.touchCount; i++) {
				Touch touch = Input.GetTouch(i);
				
				bool assignFinger = false;
				if (touch.phase == TouchPhase.Began) {
					Ray ray = cam.ScreenPointToRay(touch.position);
					RaycastHit hit;
					if (joyCol.Raycast(ray, out hit, Mathf.Infinity)) {
						if (hit.collider == joyCol) {
							assignFinger = true;
							
							if (joystickPressEvent != null)
								joystickPressEvent(this);
						}
					}
				}
				
				// A new touch that begins on the collider takes the stick over from any earlier
				// finger.
				if (assignFinger)
					if (lastfingerid == -1 || lastfingerid != touch.fingerId)
						lastfingerid = touch.fingerId;
						
				if (lastfingerid == touch.fingerId) {
					// Depth 1 puts the point one unit in front of the camera; zeroing local z and
					// clamping then keep the knob on a disc of radius around its parent's origin.
					Vector3 newpos = cam.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, 1f));
					
					joystick.transform.position = newpos;
					joystick.transform.localPosition = new Vector3(
										joystick.transform.localPosition.x,
										joystick.transform.localPosition.y,
										0
										);
						
					joystick.transform.localPosition = Vector3.ClampMagnitude(joystick.transform.localPosition, radius);
					
					if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
						ResetJoystick();
					}
				}
					
				Ray debugray = cam.ScreenPointToRay(touch.position);
				Debug.DrawRay(debugray.origin, debugray.direction*100f, Color.yellow);
			}
		}
		
		position.x = joystick.transform.localPosition.x/radius;
		position.y = joystick.transform.localPosition.y/radius;
		
		Vector3 pos = position;
		// Example with radius 1, maxzone .5 and deadzone .1: an offset of (.3,0) gives .3, stays
		// .3 after clamping to .5, and becomes .6 after dividing by .5; an offset of .05 is under
		// deadzone and reads zero.
		position = Vector3.ClampMagnitude(position, maxzone)/maxzone;
		if (pos.magnitude < deadzone) {
			position.x = 0;
			position.y = 0;
		}
	}
}
