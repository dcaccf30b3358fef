// Replacement for NGUI: UICamera, which hands touches to the UI. A touch from Input (a Began
// touch, then an Ended one) goes to the object a Physics.Raycast through the camera hits
// (cameras of greater depth first): OnPress(true), then OnPress(false) and OnClick, sent by
// Notify. The Player's `tap`, `type` and `slide` commands call Tap, Type and Slide. An object takes no input
// when it is inactive, when its collider is disabled, or when the nearest UICamera above it is
// disabled or inactive (a layer disables its UICamera to block input behind a popup).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	private static readonly List<UICamera> s_cameras = new List<UICamera>();
	private static readonly Dictionary<int, GameObject> s_pressed = new Dictionary<int, GameObject>();

	public bool allowMultiTouch = true;
	public LayerMask eventReceiverMask = -1;

	private void OnEnable()
	{
		if (!s_cameras.Contains(this)) s_cameras.Add(this);
	}

	private void OnDisable() { s_cameras.Remove(this); }

	public static void Notify(GameObject go, string funcName, object obj)
	{
		// The message goes only to the object itself; NGUI's Notify also copies it to
		// genericEventHandler.
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	// The Player's tap on an object: NGUI's press, release and click, with the finger in Input at
	// the object's place (through its UICamera), as on a phone. False, and nothing is sent, when
	// the object takes no input.
	public static bool Tap(GameObject target)
	{
		if (!TakesInput(target)) return false;
		UICamera ui_camera = target.GetComponentInParent<UICamera>();
		Camera camera = ui_camera == null ? null : ui_camera.GetComponent<Camera>();
		Vector2 point = camera == null ? (Vector2)target.transform.position : (Vector2)camera.WorldToScreenPoint(target.transform.position);
		Input.SetTapTouch(point, TouchPhase.Began);
		Notify(target, "OnPress", true);
		Input.SetTapTouch(point, TouchPhase.Ended);
		Notify(target, "OnPress", false);
		Notify(target, "OnClick", null);
		return true;
	}

	// The Player's typing into an object's UIInput: it is selected, takes the text (cut to its
	// character limit), submits and is deselected, as when the phone's keyboard closes.
	public static bool Type(GameObject target, string text)
	{
		UIInput input = target == null ? null : target.GetComponent<UIInput>();
		if (input == null || !TakesInput(target)) return false;
		if (text == null) text = "";
		if (input.characterLimit > 0 && text.Length > input.characterLimit) text = text.Substring(0, input.characterLimit);
		Notify(target, "OnSelect", true);
		input.value = text;
		input.Submit();
		Notify(target, "OnSelect", false);
		return true;
	}

	// The Player's drag of a slider's thumb: NGUI's press on the bar, the value where the finger
	// lets go (0 at one end of the bar, 1 at the other), then the release.
	public static bool Slide(GameObject target, float value)
	{
		UIProgressBar bar = target == null ? null : target.GetComponent<UIProgressBar>();
		if (bar == null || !TakesInput(target)) return false;
		Notify(target, "OnPress", true);
		bar.value = value;
		Notify(target, "OnPress", false);
		return true;
	}

	private static bool TakesInput(GameObject target)
	{
		if (target == null || !target.activeInHierarchy) return false;
		foreach (Collider collider in target.GetComponents<Collider>())
		{
			if (!collider.enabled) return false;
		}
		UICamera ui_camera = target.GetComponentInParent<UICamera>();
		return ui_camera == null || ui_camera.enabled && ui_camera.gameObject.activeInHierarchy;
	}

	// The first enabled UICamera hands on the frame's touches for all of them.
	private void Update()
	{
		s_cameras.RemoveAll(c => c == null);
		if (s_cameras.Count == 0 || s_cameras[0] != this) return;
		// Only OnPress and OnClick come from touches here; NGUI's UICamera also sends hover,
		// select and drag events and reads the mouse.
		foreach (Touch touch in Input.touches)
		{
			if (!allowMultiTouch && touch.fingerId != 0) continue;
			if (touch.phase == TouchPhase.Began)
			{
				GameObject target = FindTarget(touch.position);
				s_pressed[touch.fingerId] = target;
				if (target != null) Notify(target, "OnPress", true);
			}
			else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				GameObject pressed;
				if (!s_pressed.TryGetValue(touch.fingerId, out pressed)) continue;
				s_pressed.Remove(touch.fingerId);
				if (pressed == null) continue;
				Notify(pressed, "OnPress", false);
				if (touch.phase == TouchPhase.Ended && FindTarget(touch.position) == pressed) Notify(pressed, "OnClick", null);
			}
		}
	}

	private static GameObject FindTarget(Vector2 screen_position)
	{
		List<UICamera> cameras = new List<UICamera>(s_cameras);
		cameras.RemoveAll(c => c == null || !c.isActiveAndEnabled || c.GetComponent<Camera>() == null);
		cameras.Sort((a, b) => b.GetComponent<Camera>().depth.CompareTo(a.GetComponent<Camera>().depth));
		foreach (UICamera ui_camera in cameras)
		{
			Camera camera = ui_camera.GetComponent<Camera>();
			Ray ray = camera.ScreenPointToRay(new Vector3(screen_position.x, screen_position.y, 0f));
			RaycastHit hit;
			// This takes the nearest physics hit, where NGUI's UICamera picks among all hits by
			// widget depth.
			if (!Physics.Raycast(ray, out hit, float.PositiveInfinity, camera.cullingMask & ui_camera.eventReceiverMask)) continue;
			GameObject target = hit.collider.gameObject;
			UICamera owner = target.GetComponentInParent<UICamera>();
			if ((owner == null || owner == ui_camera) && TakesInput(target)) return target;
		}
		return null;
	}
}
