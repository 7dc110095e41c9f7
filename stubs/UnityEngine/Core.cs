// Stand-in for Unity's engine (UnityEngine), written for this project: Object, GameObject, Component, Transform, MonoBehaviour, messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type t) { m_Type0 = t; }
	}

	public class Object
	{
		static int nextId;
		internal int id = System.Threading.Interlocked.Increment(ref nextId);
		internal bool destroyed;
		string objName = "";
		public virtual string name { get => objName; set => objName = value; }
		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && destroyed);
		public override int GetHashCode() => id;

		internal static bool IsNull(Object o) => (object)o == null || o.destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null) return IsNull(b);
			if ((object)b == null) return a.destroyed;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);
		public static void Destroy(Object obj) => Engine.Destroy(obj);
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = Engine.FindAll(type).ToList();
			var arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}
		public static Object FindObjectOfType(Type type) => Engine.FindAll(type).FirstOrDefault();
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool activeSelfField = true;
		readonly Transform tr;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			tr = new Transform();
			tr.go = this;
			comps.Add(tr);
			Engine.Register(this);
		}

		public Transform transform => tr;
		public bool activeSelf => activeSelfField;
		public bool activeInHierarchy => activeSelfField && (tr.parentT == null || tr.parentT.gameObject.activeInHierarchy);
		public bool active { get => activeInHierarchy; set => Engine.ChangeActive(this, () => activeSelfField = value); }

		public void SetActiveRecursively(bool value) => Engine.ChangeActive(this, () => SetAll(tr, value));
		static void SetAll(Transform t, bool value)
		{
			t.gameObject.activeSelfField = value;
			foreach (var c in t.children) SetAll(c, value);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (Engine.building == 0 && activeInHierarchy && c is MonoBehaviour mb) Engine.Wake(mb);
			return c;
		}
		internal void Attach(Component c)
		{
			c.go = this;
			comps.Add(c);
			Engine.Track(c);
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() where T : class => GetComponent(typeof(T)) as T;
		public Component GetComponentInChildren(Type type) => InChildren(tr, type).FirstOrDefault();
		public T GetComponentInChildren<T>() where T : class => GetComponentInChildren(typeof(T)) as T;
		static IEnumerable<Component> InChildren(Transform t, Type type)
		{
			if (!t.gameObject.activeInHierarchy) yield break;
			foreach (var c in t.gameObject.comps) if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
			foreach (var ch in t.children.ToArray())
				foreach (var c in InChildren(ch, type)) yield return c;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy) return;
			bool got = Engine.Message(this, methodName, value, value != null);
			if (!got && options == SendMessageOptions.RequireReceiver) Engine.Note("Error: SendMessage " + methodName + " has no receiver!");
		}
		internal static IEnumerable<Transform> Subtree(Transform t)
		{
			yield return t;
			foreach (var c in t.children.ToArray())
				foreach (var d in Subtree(c)) yield return d;
		}

		/// <summary>
		/// Only a plain name is compared, so a path such as parent/child finds nothing unless an
		/// object has that exact name; Unity's GameObject.Find also follows such a path.
		/// </summary>
		public static GameObject Find(string name) => Engine.Objects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		/// <summary>
		/// A tag that no object carries gives an empty array in this stub; Unity throws when the
		/// tag is not defined in the project.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Objects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

		// Unity 4 shortcuts
		public Renderer renderer => GetComponent<Renderer>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Animation animation => GetComponent<Animation>();
		public Camera camera => GetComponent<Camera>();
		public Collider collider => GetComponent<Collider>();
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get => go.tag; set => go.tag = value; }
		public bool active { get => go.active; set => go.active = value; }

		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponent<T>() where T : class => go.GetComponent<T>();
		public T GetComponentInChildren<T>() where T : class => go.GetComponentInChildren<T>();

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);

		public Renderer renderer => go.renderer;
		public AudioSource audio => go.audio;
		public Rigidbody rigidbody => go.rigidbody;
		public Animation animation => go.animation;
		public Camera camera => go.camera;
		public Collider collider => go.collider;

		// fix-ups after Instantiate copied the fields (deep copies of what a component owns)
		internal virtual void AfterClone() { }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal int guiDepth;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName)
		{
			var m = Engine.Find(GetType(), methodName, false);
			if (m == null) { Engine.Note("Error: Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object r;
			try { r = Engine.Invoke(this, m, null); }
			catch (Exception e) { Engine.LogException(e, GetType().Name + "." + methodName); return null; }
			if (r is IEnumerator ie) return Engine.StartRoutine(this, ie, methodName);
			return new Coroutine { done = true };
		}

		public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);
		public void CancelInvoke(string methodName) => Engine.CancelInvokes(this, methodName);

		public static void print(object message) => Debug.Log(message);
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 lp;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Vector3 position
		{
			get => parentT == null ? lp : parentT.TransformPoint(lp);
			set => lp = parentT == null ? value : parentT.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentT == null ? lr : parentT.rotation * lr;
			set => lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = lp + lr * Vector3.Scale(ls, p);
			return parentT == null ? q : parentT.TransformPoint(q);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = parentT == null ? p : parentT.InverseTransformPoint(p);
			q = Quaternion.Inverse(lr) * (q - lp);
			return new Vector3(ls.x != 0 ? q.x / ls.x : 0, ls.y != 0 ? q.y / ls.y : 0, ls.z != 0 ? q.z / ls.z : 0);
		}

		public Transform parent { get => parentT; set => SetParent(value); }
		void SetParent(Transform p)
		{
			if (p == parentT) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			Engine.ChangeActive(go, () =>
			{
				parentT?.children.Remove(this);
				parentT = p;
				p?.children.Add(this);
			});
			position = wp;
			rotation = wr;
			Vector3 ps = p == null ? Vector3.one : p.lossyScale;
			ls = new Vector3(ps.x != 0 ? ws.x / ps.x : ws.x, ps.y != 0 ? ws.y / ps.y : ws.y, ps.z != 0 ? ws.z / ps.z : ws.z);
		}
		internal void SetParentRaw(Transform p) { parentT = p; p.children.Add(this); }

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part && !c.destroyed);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string name) => Find(name);
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal object waitFor;
		internal int minFrame;
		internal double until;
		internal bool done;
	}
}
