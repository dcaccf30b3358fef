// Replacement for NGUI: UIRoot, the top of a UI hierarchy. From its Start on (as in NGUI, so that
// what is built below it in the frame it is added keeps its own scale) it scales its transform by
// 2 / height so that one unit below it is one pixel for a UI camera of orthographic size 1; the
// height is manualHeight (by default the 1136 pixels of a 640 x 1136 screen), or the screen's own
// height when pixel perfect.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

	public Scaling scalingStyle = Scaling.FixedSize;
	public int manualHeight = 1136;

	private int ActiveHeight
	{
		get
		{
			int height = scalingStyle == Scaling.PixelPerfect ? Screen.height : manualHeight;
			return height > 0 ? height : 1136;
		}
	}

	protected virtual void Awake() { }

	private void Start() { UpdateScale(); }

	private void Update() { UpdateScale(); }

	private void UpdateScale()
	{
		float size = 2f / ActiveHeight;
		if (transform.localScale != new Vector3(size, size, size)) transform.localScale = new Vector3(size, size, size);
	}
}
