// Stand-in for Unity: the immediate-mode GUI that the dev tools draw in OnGUI. Nothing is drawn;
// the buttons of the last frame are recorded, and a button asked to be pressed answers true on
// the next OnGUI.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyle
	{
		public int fontSize;
		public FontStyle fontStyle;
		public float fixedWidth;
		public float fixedHeight;
		public bool wordWrap;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUIStyleState
	{
		public Color textColor = Color.white;
		public Texture2D background;
	}

	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

	public class GUISkin : Object
	{
		public GUIStyle button = new GUIStyle();
		public GUIStyle label = new GUIStyle();
		public GUIStyle box = new GUIStyle();
		public GUIStyle verticalScrollbar = new GUIStyle();
		public GUIStyle verticalSlider = new GUIStyle();
		public GUIStyle verticalSliderThumb = new GUIStyle();
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public static class GUI
	{
		private static HashSet<string> s_pressed = new HashSet<string>();

		// The labels of the buttons drawn in the last frame's OnGUI (the Player reads them).
		public static readonly List<string> Buttons = new List<string>();

		public static GUISkin skin = new GUISkin();
		public static int depth;
		public static Color color = Color.white;
		public static bool enabled = true;

		// Presses a button on the next OnGUI that draws it.
		public static void Press(string text) { s_pressed.Add(text); }

		// The frame's OnGUI calls begin: the buttons are drawn anew.
		internal static void BeginFrame() { Buttons.Clear(); }

		// They end: a press no button took is gone, as a click is.
		internal static void EndFrame() { s_pressed.Clear(); }

		internal static bool Clicked(string text)
		{
			if (!Buttons.Contains(text)) Buttons.Add(text);
			return s_pressed.Remove(text);
		}

		public static bool Button(Rect position, string text) { return Clicked(text); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Clicked(text); }
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { return value; }
	}

	public static class GUILayout
	{
		public class HorizontalScope : IDisposable
		{
			public HorizontalScope(params GUILayoutOption[] options) { }
			public void Dispose() { }
		}

		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked(text); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Clicked(text); }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Space(float pixels) { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}
}
