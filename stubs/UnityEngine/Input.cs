// Stand-in for the Unity engine (UnityEngine): a plain replacement so the game's scripts run here; not the engine.
// Input (touches and keys that the host sets for one frame), Screen and Time.
using System;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		Space = 32,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;

		/// <summary>For the host: a touch of the next frame (see EngineHost.SetInput).</summary>
		public Touch(Vector2 position, TouchPhase phase) { this.position = position; this.phase = phase; }
	}

	/// <summary>The current frame's touches and keys (set by EngineHost.SetInput); no mouse, no axes.</summary>
	public static class Input
	{
		internal static Touch[] s_touches = new Touch[0];
		internal static KeyCode[] s_keys = new KeyCode[0];

		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
		public static bool GetKeyDown(KeyCode key) { return Array.IndexOf(s_keys, key) >= 0; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static float GetAxis(string axisName) { return 0; }
	}

	/// <summary>The screen size in pixels (the host may change it).</summary>
	public static class Screen
	{
		public static int width = 800;
		public static int height = 480;
	}

	public static class Time
	{
		/// <summary>The current frame's time step (fixedDeltaTime during FixedUpdate).</summary>
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
	}
}
