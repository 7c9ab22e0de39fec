/*
 * Turns a UI button into a draggable grenade control. A drag moves the button under the pointer in
 * ray-camera world space. Releasing after a drag calls throwDelegate with the release screen
 * position and false. A tap, or a release with no drag, passes a zero position and true.
 */
using UnityEngine;

public class HUDGrenadeButton : MonoBehaviour {
	
	public GrenadeThrowDelegate throwDelegate;
	public bool dragging;
	public UIButton button;
	
	protected Camera cam;
	
	// Use this for initialization
	void Start () {
		button = GetComponent<UIButton>();
		button.AddInputDelegate(InputHandler);
		
		cam = UIManager.instance.rayCamera;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void InputHandler(ref POINTER_INFO ptr){
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG){
			dragging = true;
			
			Vector3 screenPos = ptr.devicePos;
			screenPos.z = 0;
			Vector3 worldPos = cam.ScreenToWorldPoint(screenPos);
			// Keeps the button's own depth, so only x and y follow the finger.
			worldPos.z = transform.position.z;
			transform.position = worldPos;
		}
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF){
			if(dragging){
				dragging = false;
				if(throwDelegate != null){
					throwDelegate(ptr.devicePos, false);
				}
				return;
			}
		}
		// A release after a drag has already returned above, so this branch only handles a tap or
		// a plain release.
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.TAP){
			if(throwDelegate != null){
				throwDelegate(Vector3.zero, true);
			}
		}
	}
}
