/*
 * Declares the callbacks a label uses to get its root's colors, font, alpha timing and render
 * queue, and to report when drawing starts and ends.
 */
using UnityEngine;

namespace aeText
{
	public interface aeUILabelRootDelegate
	{
		Color GetLabelRootColor();
		Color GetLabelEditColor();
		Font GetLabelRootFont();
		float GetLabelRootAlphaAnmTime();
		void OnLabelDrawReady(aeUILabel labelComponent);
		void OnLabelDrawEnded(aeUILabel labelComponent);
		bool IsPause();
		int GetRenderQueue();
		bool IsColorEdited();
	}
}
