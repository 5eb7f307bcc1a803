// Stand-in for the Unity engine (UnityEngine.dll): plain C#, no rendering or physics.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	// World position = parent's world position + localPosition (parents are not scaled or rotated
	// for positions); world rotation = parent's rotation * localRotation.
	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Vector3 position
		{
			get => parentT is null ? lp : parentT.position + lp;
			set => lp = parentT is null ? value : value - parentT.position;
		}
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Quaternion rotation
		{
			get => parentT is null ? lr : parentT.rotation * lr;
			set => lr = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 forward => rotation * Vector3.forward;
		public Transform parent { get => parentT; set => SetParent(value); }
		public Transform root => parentT is null ? this : parentT.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parentT)) return;
			Vector3 wp = position;
			Quaternion wr = rotation;
			parentT?.children.Remove(this);
			parentT = null;
			if (!(p is null)) Attach(p);
			if (worldPositionStays) { position = wp; rotation = wr; }
			go.RefreshTree();
		}
		internal void Attach(Transform p) { parentT = p; p.children.Add(this); }
		// Takes the place of o as its GameObject's transform (AddComponent<RectTransform>).
		internal void Take(Transform o)
		{
			go = o.go; lp = o.lp; lr = o.lr; ls = o.ls; parentT = o.parentT; children = o.children;
			foreach (var c in children) c.parentT = this;
			if (!(parentT is null)) parentT.children[parentT.children.IndexOf(o)] = this;
		}
	}

	public class RectTransform : Transform { }
}
