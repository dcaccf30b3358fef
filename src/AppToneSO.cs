/*
 * Tone settings per time zone: saturation and red, green and blue curves, plus depth curves and a
 * selective key/target colour pair, each group beside its own bool flag.
 */
using UnityEngine;
using System.Collections.Generic;

// 時間帯別のトーンカーブ設定（Resources の Dummy_resources/Camera/ToneData）
public class AppToneSO : ScriptableObject
{
	public List<Param> param = new List<Param>();

	[System.SerializableAttribute]
	public class Param
	{
		public eTimeZone TimeZone;
		public float Saturation;

		public AnimationCurve ColorCurveRed;
		public AnimationCurve ColorCurveGreen;
		public AnimationCurve ColorCurveBlue;

		public bool UseDepth;
		public AnimationCurve DepthCurveZ;
		public AnimationCurve DepthCurveRed;
		public AnimationCurve DepthCurveGreen;
		public AnimationCurve DepthCurveBlue;

		public bool UseSelectiveCollection;
		public Color SelectiveKeyColor;
		public Color SelectiveTargetColor;
	}
}
