// Stands in for the Unity engine API: Input and KeyCode, fed by the host through StandIn.InputState.
using System.Collections.Generic;
using StandIn;
using UnityEngine;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		public static Vector3 mousePosition => InputState.pos;
		public static bool GetKeyDown(KeyCode key) => InputState.keys.Contains(key);
		/// <summary>
		/// Only button 0 is tracked, so buttons 1 and 2 always give false here, whereas Unity
		/// reports them too.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && (InputState.held || InputState.down);
		public static bool GetMouseButtonDown(int button) => button == 0 && InputState.down;
		public static bool GetMouseButtonUp(int button) => button == 0 && InputState.up;
	}
}

namespace StandIn
{
	public static class InputState
	{
		internal static Vector3 pos;
		internal static bool held, down, up;
		static bool downNext, upNext;
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>();

		public static void MouseDown(Vector3 p) { pos = p; held = downNext = true; }
		public static void MouseMove(Vector3 p) => pos = p;
		public static void MouseUp(Vector3 p) { pos = p; held = false; upNext = true; }
		public static void KeyDown(KeyCode key) => keysNext.Add(key);

		internal static void Begin()
		{
			down = downNext; up = upNext; downNext = upNext = false;
			keys.UnionWith(keysNext); keysNext.Clear();
		}
		internal static void End() { down = up = false; keys.Clear(); }
	}
}
