// Stand-in for the Unity engine (UnityEngine.dll): plain C#, no rendering or physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		string m_Name;
		internal bool destroyed;
		public virtual string name { get => m_Name; set => m_Name = value; }

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => $"{name} ({GetType().FullName})";

		public static void Destroy(Object obj) { if (!(obj is null)) EngineHost.toDestroy.Add(obj); }
		/// <summary>
		/// The delay is ignored here and the object is queued like a plain Destroy, whereas Unity
		/// waits t seconds first.
		/// </summary>
		public static void Destroy(Object obj, float t) => Destroy(obj);
		public static void DestroyImmediate(Object obj)
		{
			if (obj is GameObject g) g.Kill();
			else if (obj is Component c) { if (!(c is Transform)) c.Kill(); }
			else if (!(obj is null)) obj.destroyed = true;
		}
		public static void DontDestroyOnLoad(Object target)
		{
			var g = target as GameObject ?? (target as Component)?.gameObject;
			// Here the root of the hierarchy is kept, whereas Unity applies DontDestroyOnLoad only
			// to a root object and warns when given a child.
			if (!(g is null)) g.transform.root.gameObject.keep = true;
		}
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type)
		{
			foreach (var g in EngineHost.objects)
				if (g.activeInHierarchy)
				{
					if (type.IsInstanceOfType(g)) return g;
					var c = g.Get(type, false);
					if (!(c is null)) return c;
				}
			return null;
		}
		public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			// Only a GameObject or a component can be copied here; Unity also clones other
			// objects, such as a ScriptableObject, which this throws on.
			var src = original as GameObject ?? (original as Component)?.gameObject
				?? throw new ArgumentException("Instantiate: the original is null or not a GameObject or component");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = Ser.CloneTree(src, map);
			root.name = src.name + "(Clone)";
			foreach (var kv in map)
				if (kv.Key is Component c && !(c is Transform)) { Ser.CopyFields(c, kv.Value, map, 0); Ser.Fill(kv.Value, 0); }
			var t = root.transform;
			if (parent is null) { t.lp = src.transform.position; t.lr = src.transform.rotation; }
			else t.Attach(parent);
			// Awake/OnEnable run only now, with the whole clone built.
			root.RefreshTree();
			return (T)map[original];
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal Transform tr;
		internal bool active = true, keep, dying;
		/// <summary>
		/// Any string is accepted as a tag here, whereas Unity rejects a tag that is not defined in
		/// the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			tr = new Transform { go = this };
			comps.Add(tr);
			EngineHost.objects.Add(this);
		}
		public Transform transform => tr;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (tr.parentT is null || tr.parentT.go.activeInHierarchy);
		public bool CompareTag(string tag) => this.tag == tag;

		public void SetActive(bool value)
		{
			if (active == value || dying) return;
			active = value;
			RefreshTree();
		}
		internal void RefreshTree()
		{
			foreach (var c in comps.ToArray()) c.Refresh();
			foreach (var ch in tr.children.ToArray()) ch.go.RefreshTree();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var q in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (q != null && typeof(Component).IsAssignableFrom(q) && Get(q, false) is null) AddComponent(q);
			if (typeof(Transform).IsAssignableFrom(type))
			{
				// A RectTransform takes the place of the plain Transform.
				if (type.IsInstanceOfType(tr)) return tr;
				var n = (Transform)Activator.CreateInstance(type, true);
				n.Take(tr);
				comps[comps.IndexOf(tr)] = n;
				tr.destroyed = true;
				return tr = n;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			Ser.Fill(c, 0);
			c.Refresh();
			return c;
		}
		public T GetComponent<T>() => (T)(object)Get(typeof(T), false);
		public Component GetComponent(Type type) => Get(type, false);
		public T GetComponentInChildren<T>() => (T)(object)Get(typeof(T), true);
		internal Component Get(Type t, bool deep)
		{
			if (deep && !activeInHierarchy) return null;
			foreach (var c in comps) if (t.IsInstanceOfType(c)) return c;
			if (deep)
				foreach (var ch in tr.children) { var r = ch.go.Get(t, true); if (!(r is null)) return r; }
			return null;
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null);
		public void SendMessage(string methodName, object value)
		{
			foreach (var c in comps.ToArray()) EngineHost.Send(c, methodName, value);
		}
		/// <summary>
		/// Only a whole name matches here; Unity also accepts a path, with parent and child names
		/// joined by '/'.
		/// </summary>
		public static GameObject Find(string name) => EngineHost.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => EngineHost.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

		internal void Kill()
		{
			if (dying) return;
			dying = true;
			foreach (var ch in tr.children.ToArray()) ch.go.Kill();
			foreach (var c in comps.ToArray()) c.Kill();
			tr.parentT?.children.Remove(tr);
			destroyed = true;
			EngineHost.objects.Remove(this);
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started, live; // live: OnEnable ran and OnDisable has not
		public GameObject gameObject => go;
		public Transform transform => go.tr;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public bool CompareTag(string tag) => go.tag == tag;
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		internal virtual bool On => true;

		// Brings the messages up to date with the object's state: Awake once active, then OnEnable/OnDisable.
		internal void Refresh()
		{
			if (destroyed || go is null || go.dying) return;
			bool act = go.activeInHierarchy;
			if (act && !awoken) { awoken = true; EngineHost.Send(this, "Awake"); }
			bool want = go.activeInHierarchy && On && !destroyed;
			if (want != live) { live = want; EngineHost.Send(this, want ? "OnEnable" : "OnDisable"); }
			if (!go.activeInHierarchy) EngineHost.StopCoroutines(this);
		}
		internal void Kill()
		{
			if (destroyed) return;
			if (live) { live = false; EngineHost.Send(this, "OnDisable"); }
			if (awoken) EngineHost.Send(this, "OnDestroy");
			destroyed = true;
			go.comps.Remove(this);
			EngineHost.StopCoroutines(this);
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get => m_Enabled; set { if (m_Enabled != value) { m_Enabled = value; Refresh(); } } }
		internal override bool On => m_Enabled;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartRoutine(this, routine);
	}

	// What Unity's serializer does: which fields count, empty values for nulls, copies for Instantiate.
	static class Ser
	{
		const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

		internal static FieldInfo[] Fields(Type t)
		{
			lock (cache)
			{
				if (cache.TryGetValue(t, out var r)) return r;
				var l = new List<FieldInfo>();
				for (var k = t; k != null && k != typeof(object); k = k.BaseType)
					l.InsertRange(0, k.GetFields(Inst | BindingFlags.DeclaredOnly).Where(f => !f.IsInitOnly
						&& !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))));
				return cache[t] = l.ToArray();
			}
		}
		static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		// A [Serializable] class of the game's own (not a UnityEngine.Object, delegate or System type).
		static bool IsData(Type t) => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
			&& !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
		static object New(Type t) => t.GetConstructor(Inst, null, Type.EmptyTypes, null)?.Invoke(null) ?? RuntimeHelpers.GetUninitializedObject(t);

		internal static void Fill(object o, int depth)
		{
			foreach (var f in Fields(o.GetType()))
			{
				Type t = f.FieldType;
				object v = f.GetValue(o);
				if (v == null)
				{
					v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
						: IsList(t) || IsData(t) && depth < 7 ? New(t) : null;
					if (v != null) f.SetValue(o, v);
				}
				if (v != null && IsData(t) && depth < 7) Fill(v, depth + 1);
				// Elements of an array or List of [Serializable] classes are filled the same way.
				Type e = t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
				if (v is IList items && e != null && IsData(e) && depth < 7)
					for (int i = 0; i < items.Count; i++) Fill(items[i] = items[i] ?? New(e), depth + 1);
			}
		}
		internal static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
		{
			foreach (var f in Fields(from.GetType())) f.SetValue(to, Dup(f.GetValue(from), map, depth));
		}
		static object Dup(object v, Dictionary<object, object> map, int depth)
		{
			if (v is null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out var r) ? r : o;
			var t = v.GetType();
			if (v is Array a)
			{
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Dup(a.GetValue(i), map, depth), i);
				return n;
			}
			if (IsList(t))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) l.Add(Dup(e, map, depth));
				return l;
			}
			if (IsData(t) && depth < 7) { var n = New(t); CopyFields(v, n, map, depth + 1); return n; }
			// Other reference values, such as a Dictionary or a class without [Serializable], are
			// shared with the original here, whereas Unity leaves them out of the copy, so the
			// clone keeps its own initial value.
			return v;
		}
		// Builds the GameObjects, transforms and bare components; fields are copied afterwards.
		internal static GameObject CloneTree(GameObject s, Dictionary<object, object> map)
		{
			var g = new GameObject(s.name) { tag = s.tag, active = s.active };
			if (s.tr.GetType() != typeof(Transform)) g.AddComponent(s.tr.GetType());
			map[s] = g;
			map[s.tr] = g.tr;
			g.tr.lp = s.tr.lp; g.tr.lr = s.tr.lr; g.tr.ls = s.tr.ls;
			foreach (var c in s.comps)
				if (!(c is Transform))
				{
					var n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.go = g;
					g.comps.Add(n);
					map[c] = n;
				}
			foreach (var ch in s.tr.children) CloneTree(ch.go, map).tr.Attach(g.tr);
			return g;
		}
	}
}
