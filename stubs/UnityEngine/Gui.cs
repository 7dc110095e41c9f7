// Stand-in for Unity's engine (UnityEngine), written for this project: immediate-mode GUI (recorded, not drawn) and Input.
using System;
using System.Globalization;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum ScaleMode { StretchToFill, ScaleToFit }

	// one thing the GUI drew in a frame, in screen coordinates (y down)
	public class Drawn
	{
		public string Kind;
		public Rect Rect;
		public string Text;
		public string Texture;
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0} ({1:0},{2:0} {3:0}x{4:0})", Kind, Rect.x, Rect.y, Rect.width, Rect.height)
			+ (string.IsNullOrEmpty(Text) ? "" : " \"" + Text + "\"") + (Texture != null ? " [" + Texture + "]" : "");
	}

	public class RectOffset
	{
		public int right, top;
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
		public Font font;
		public TextAnchor alignment;
		public bool wordWrap;
		public RectOffset padding = new RectOffset();
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public static Color color = Color.white;
		public static int depth;
		public static bool enabled = true;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		static Vector2 origin; // the open window's corner

		internal static void ResetState()
		{
			color = Color.white; depth = 0; enabled = true; matrix = Matrix4x4.identity; origin = Vector2.zero;
		}

		static Rect ToScreen(Rect r)
		{
			r.x += origin.x; r.y += origin.y;
			if (matrix.isIdentity) return r;
			float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
			foreach (var p in new[] { new Vector3(r.xMin, r.yMin, 0), new Vector3(r.xMax, r.yMin, 0), new Vector3(r.xMin, r.yMax, 0), new Vector3(r.xMax, r.yMax, 0) })
			{
				Vector3 q = matrix.MultiplyPoint3x4(p);
				x0 = Math.Min(x0, q.x); y0 = Math.Min(y0, q.y); x1 = Math.Max(x1, q.x); y1 = Math.Max(y1, q.y);
			}
			return new Rect(x0, y0, x1 - x0, y1 - y0);
		}

		// GUI calls outside OnGUI draw nothing and take no click
		static Rect Record(string kind, Rect r, string text, Texture image, GUIStyle style)
		{
			Rect s = ToScreen(r);
			Engine.drawing.Add(new Drawn { Kind = kind, Rect = s, Text = text, Texture = image != null ? image.name : style?.normal.background?.name });
			return s;
		}

		static bool DoButton(Rect r, string text, Texture image, GUIStyle style)
		{
			// Unity throws an ArgumentException for GUI calls outside OnGUI instead.
			if (!Engine.inGui) return false;
			Rect s = Record("Button", r, text, image, style);
			if (!enabled || !Engine.mUp || Engine.clickUsed) return false;
			if (!s.Contains(new Vector2(Engine.mousePos.x, Screen.height - Engine.mousePos.y))) return false;
			Engine.clickUsed = true;
			return true;
		}
		public static bool Button(Rect position, string text) => DoButton(position, text, null, null);
		public static bool Button(Rect position, string text, GUIStyle style) => DoButton(position, text, null, style);
		public static bool Button(Rect position, Texture image) => DoButton(position, null, image, null);

		public static void Label(Rect position, string text, GUIStyle style) { if (Engine.inGui) Record("Label", position, text, null, style); }
		public static void Box(Rect position, string text, GUIStyle style) { if (Engine.inGui) Record("Box", position, text, null, style); }
		/// <summary>
		/// The scale mode is ignored here, while Unity uses it to fit the image.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill)
		{
			if (Engine.inGui) Record("Texture", position, null, image, null);
		}

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
		{
			if (!Engine.inGui) return clientRect;
			Record("Window", clientRect, text, null, style);
			Vector2 old = origin;
			origin += new Vector2(clientRect.x, clientRect.y);
			// The window function runs at once, in the caller's draw order, while Unity calls
			// window functions in a later pass.
			try { func(id); }
			finally { origin = old; }
			return clientRect;
		}
	}

	public enum TouchPhase { Began }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum KeyCode { Escape = 27, P = 112, S = 115 }

	// what the host queued (Engine.Click / Drag / Key) is seen for one frame
	public static class Input
	{
		public static Vector3 mousePosition => Engine.mousePos;
		public static bool GetMouseButtonDown(int button) => button == 0 && Engine.mDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && Engine.mUp;
		public static bool GetMouseButton(int button) => button == 0 && Engine.mHeld;
		public static bool GetKey(KeyCode key) => Engine.keys.Contains(key);
		/// <summary>
		/// Same as GetKey here, true for the frame the key is queued, while Unity reports only the
		/// release frame.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) => Engine.keys.Contains(key);
		/// <summary>
		/// Always 0, since this stub has no touch input.
		/// </summary>
		public static int touchCount => 0;
		public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
	}
}
