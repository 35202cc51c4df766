// Stand-in for the NGUI plug-in's UICamera: raycasts each touch from this camera and sends
// OnPress, OnDrag and OnClick to the object pressed and to genericEventHandler.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour {
	public static Camera currentCamera;
	public static RaycastHit lastHit;
	public static int currentTouchID = -1;
	public static Vector2 lastTouchPosition;
	public static GameObject genericEventHandler;

	// Layers the touches can hit; -1 is all.
	public LayerMask eventReceiverMask = -1;

	Camera cachedCamera;
	// Per finger: the hit of its press, whose object gets its drag, release and click.
	readonly Dictionary<int, RaycastHit> presses = new Dictionary<int, RaycastHit>();

	void Awake() {
		cachedCamera = GetComponent<Camera>();
	}

	void Update() {
		Touch[] touches = Input.touches;
		for (int i = 0; i < touches.Length; i++) {
			Touch touch = touches[i];
			currentCamera = cachedCamera;
			currentTouchID = touch.fingerId;
			lastTouchPosition = touch.position;

			RaycastHit hit;
			if (touch.phase == TouchPhase.Began) {
				// A press that hits nothing gets no events for the whole touch.
				presses.Remove(touch.fingerId);
				if (Raycast(touch.position, out hit)) {
					presses[touch.fingerId] = hit;
					lastHit = hit;
					Notify(hit.collider.gameObject, "OnPress", true);
				}
			} else if (presses.TryGetValue(touch.fingerId, out hit)) {
				// lastHit stays that of this finger's press, so handlers can tell which control
				// the event belongs to.
				lastHit = hit;
				GameObject pressed = hit.collider.gameObject;
				if (touch.phase == TouchPhase.Moved) {
					Notify(pressed, "OnDrag", touch.deltaPosition);
				} else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
					presses.Remove(touch.fingerId);
					Notify(pressed, "OnPress", false);
					RaycastHit releaseHit;
					if (Raycast(touch.position, out releaseHit) && releaseHit.collider.gameObject == pressed)
						Notify(pressed, "OnClick", null);
				}
			}
		}
	}

	bool Raycast(Vector2 screenPos, out RaycastHit hit) {
		Ray ray = cachedCamera.ScreenPointToRay(screenPos);
		return Physics.Raycast(ray, out hit, Mathf.Infinity, eventReceiverMask);
	}

	// A null argument sends the message without one (OnClick).
	static void Notify(GameObject go, string funcName, object arg) {
		Send(go, funcName, arg);
		if (genericEventHandler != null && genericEventHandler != go)
			Send(genericEventHandler, funcName, arg);
	}

	static void Send(GameObject go, string funcName, object arg) {
		if (arg == null)
			go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		else
			go.SendMessage(funcName, arg, SendMessageOptions.DontRequireReceiver);
	}
}
