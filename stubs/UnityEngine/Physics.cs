// Stands in for the Unity engine API: BoxCollider, Physics.Raycast against boxes, RaycastHit, LayerMask.
using System;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1)
		{
			hitInfo = default;
			float best = float.PositiveInfinity;
			// Only BoxColliders are tested, each as an axis-aligned box that ignores its
			// transform's rotation, whereas Unity hits every collider shape and respects rotation.
			foreach (var box in Engine.comps.OfType<BoxCollider>().Where(b => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy && (layerMask & (1 << b.gameObject.layer)) != 0))
			{
				var t = box.transform;
				Vector3 s = t.lossyScale, c = t.position + Vector3.Scale(box.center, s), h = Vector3.Scale(box.size, s) / 2;
				float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z }, lo = { c.x - Math.Abs(h.x), c.y - Math.Abs(h.y), c.z - Math.Abs(h.z) }, hi = { c.x + Math.Abs(h.x), c.y + Math.Abs(h.y), c.z + Math.Abs(h.z) };
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				for (int i = 0; i < 3; i++)
				{
					if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < lo[i] || o[i] > hi[i]) near = float.PositiveInfinity; continue; }
					float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
					near = Math.Max(near, Math.Min(t1, t2)); far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far && near >= 0 && near <= maxDistance && near < best)
				{
					best = near;
					hitInfo = new RaycastHit { collider = box };
				}
			}
			return hitInfo.collider != null;
		}
	}

	public static class LayerMask
	{
		public static int NameToLayer(string layerName) => Array.IndexOf(new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" }, layerName);
	}
}
