// Replacement for NGUI: UIAnchor, which places its object relative to a camera's view. The
// game only gives it its camera; nothing is moved.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
}
