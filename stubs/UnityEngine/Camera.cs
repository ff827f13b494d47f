// Stands in for the Unity engine API: Camera (orthographic screen/world mapping) and RectTransformUtility.
using System.Linq;
using StandIn;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				var all = Engine.comps.OfType<Camera>().Where(c => c.isActiveAndEnabled && !c.destroyed).ToArray();
				// Falls back to any active camera; Unity gives null when no camera is tagged
				// MainCamera.
				return all.FirstOrDefault(c => c.tag == "MainCamera") ?? all.FirstOrDefault();
			}
		}
		// World space is screen pixels, centred on the camera.
		public Vector3 ScreenToWorldPoint(Vector3 p) => p + transform.position - new Vector3(1024, 768);
		public Vector3 WorldToScreenPoint(Vector3 p) => p - transform.position + new Vector3(1024, 768);
		public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
	}

	public static class RectTransformUtility
	{
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			var w = cam != null ? cam.ScreenToWorldPoint(screenPoint) : Engine.ToWorld(screenPoint);
			worldPoint = new Vector3(w.x, w.y, rect.position.z);
			return true;
		}
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var w);
			localPoint = rect.InverseTransformPoint(w);
			return true;
		}
	}
}
