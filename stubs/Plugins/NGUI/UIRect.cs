// Replacement for NGUI: UIRect, the base of widgets and panels. It keeps an alpha and calls
// OnUpdate every frame; nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	public Transform cachedTransform { get { return transform; } }

	protected virtual void OnUpdate() { }

	private void Update() { OnUpdate(); }
}
