// Stands in for the Unity engine API: Transform and RectTransform (hierarchy, local/world TRS).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform up;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => up; set => SetParent(value); }
		public Transform root => up == null ? this : up.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			if (p == up) return;
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			bool was = go.activeInHierarchy;
			if (up != null) up.children.Remove(this); else Engine.roots.Remove(go);
			up = p;
			if (p != null) p.children.Add(this); else if (!go.prefab) Engine.roots.Add(go);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(ws.x / ps.x, ws.y / ps.y, ws.z / ps.z);
			}
			bool now = go.activeInHierarchy;
			if (was && !now) Engine.Deactivate(go);
			else if (!was && now) Engine.Activate(go);
		}

		List<Transform> Siblings => up?.children ?? Engine.roots.Select(g => g.transform).ToList();
		public int GetSiblingIndex() => Siblings.IndexOf(this);
		/// <summary>
		/// On an object with no parent this does nothing, whereas Unity reorders root objects
		/// within the scene.
		/// </summary>
		public void SetSiblingIndex(int index)
		{
			if (up == null) return;
			up.children.Remove(this);
			up.children.Insert(System.Math.Clamp(index, 0, up.children.Count), this);
		}
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		public Transform Find(string path)
		{
			var t = this;
			if (path == "") return t;	// as in the engine: the empty path is the transform itself
			foreach (var n in path.Split('/'))
				if ((t = t?.children.FirstOrDefault(c => c.name == n && !c.destroyed)) == null) return null;
			return t;
		}
		public Transform FindChild(string path) => Find(path);

		public Vector3 TransformPoint(Vector3 p)
		{
			var v = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return up == null ? v : up.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (up != null) p = up.InverseTransformPoint(p);
			var v = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}
		public Vector3 position
		{
			get => up == null ? localPosition : up.TransformPoint(localPosition);
			set => localPosition = up == null ? value : up.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => up == null ? localRotation : up.rotation * localRotation;
			set => localRotation = up == null ? value : Quaternion.Inverse(up.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => up == null ? localScale : Vector3.Scale(up.lossyScale, localScale);
		public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}

	/// <summary>
	/// Anchors are not modelled: anchoredPosition is simply localPosition and rect is sizeDelta
	/// around the pivot, whereas in Unity both depend on the anchors and the parent's rect.
	/// </summary>
	public sealed class RectTransform : Transform
	{
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
	}
}
