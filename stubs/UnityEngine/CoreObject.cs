// Stand-in for the Unity engine: the object model (Object, Component, Behaviour, MonoBehaviour, GameObject).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum HideFlags { HideAndDontSave = 61 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		static int s_nextId;
		readonly int m_id = ++s_nextId;
		string m_name = "";
		internal bool m_destroyed;
		public HideFlags hideFlags;

		public virtual string name { get { return m_name; } set { m_name = value; } }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object o) { return o is Object l_o ? this == l_o : (o == null && IsNull(this)); }
		public override int GetHashCode() { return m_id; }

		static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }
		public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object o) { if (!IsNull(o)) Engine.ScheduleDestroy(o, 0f); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject l_go = o as GameObject ?? (o as Component)?.gameObject;
			if (l_go != null) l_go.transform.root.gameObject.m_dontDestroy = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent, false, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Clone(original, null, false, position, rotation); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type t) { return FindObjectsOfType(t).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type t)
		{
			var l_found = new List<Object>();
			foreach (GameObject l_go in Engine.SceneObjects)
			{
				if (!l_go.activeInHierarchy) continue;
				if (t.IsInstanceOfType(l_go)) l_found.Add(l_go);
				foreach (Component l_c in l_go.m_components) if (t.IsInstanceOfType(l_c) && !l_c.m_destroyed) l_found.Add(l_c);
			}
			return l_found.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken;
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public bool CompareTag(string t) { return m_gameObject.tag == t; }
		protected internal virtual void OnStandInAwake() { }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		internal bool m_enableCalled;
		public bool enabled
		{
			get { return m_enabled; }
			set { if (m_enabled == value) return; m_enabled = value; Engine.RefreshEnabled(this); }
		}
		public bool isActiveAndEnabled { get { return m_enabled && m_gameObject.activeInHierarchy; } }
		protected internal virtual void OnStandInEnable() { }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var l_result = Engine.CallMethod(this, methodName, value, true);
			return l_result is IEnumerator l_e ? Engine.StartCoroutine(this, l_e) : null;
		}
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.m_root == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke(string methodName) { Engine.s_invokes.RemoveAll(i => i.m_owner == this && i.m_method == methodName); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_wasActive;
		internal bool m_isAsset;
		internal bool m_dontDestroy;
		readonly Transform m_transform;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_isAsset = Engine.s_buildingPrefab > 0;
			// Every GameObject here gets a RectTransform as its transform, whereas Unity gives a
			// plain Transform unless a RectTransform is asked for, so a test such as "transform is
			// RectTransform" is true for all objects here.
			m_transform = new RectTransform { m_gameObject = this, m_awoken = true };
			m_components.Add(m_transform);
			if (!m_isAsset) Engine.s_objects.Add(this);
			m_wasActive = true;
			foreach (Type l_t in components) AddComponent(l_t);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy { get { return m_activeSelf && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			m_activeSelf = value;
			Engine.RefreshActive(this);
		}
		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			var l_c = (Component)Activator.CreateInstance(t, true);
			l_c.m_gameObject = this;
			m_components.Add(l_c);
			Engine.OnComponentAdded(l_c);
			return l_c;
		}

		public T GetComponent<T>() { foreach (Component l_c in m_components) if (l_c is T l_t && !l_c.m_destroyed) return l_t; return default(T); }
		public Component GetComponent(Type t) { foreach (Component l_c in m_components) if (t.IsInstanceOfType(l_c) && !l_c.m_destroyed) return l_c; return null; }
		public T[] GetComponents<T>() { return m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var l_list = new List<T>();
			Collect(this, includeInactive, l_list);
			return l_list.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			list.AddRange(go.GetComponents<T>());
			foreach (Transform l_child in go.transform.m_children.ToArray()) Collect(l_child.gameObject, includeInactive, list);
		}
		public T GetComponentInParent<T>()
		{
			// Parents on inactive GameObjects are searched too; Unity's GetComponentInParent with
			// no argument skips components on inactive GameObjects.
			for (Transform l_t = m_transform; l_t != null; l_t = l_t.parent) { T l_c = l_t.gameObject.GetComponent<T>(); if (l_c != null) return l_c; }
			return default(T);
		}

		/// <summary>
		/// The options argument is ignored, so a message that no component receives passes silently
		/// here, while Unity logs an error under RequireReceiver.
		/// </summary>
		public void SendMessage(string m, object arg = null, SendMessageOptions o = SendMessageOptions.RequireReceiver)
		{
			foreach (Component l_c in m_components.ToArray()) if (l_c is MonoBehaviour && !l_c.m_destroyed) Engine.CallMethod(l_c, m, arg, false);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] l_parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject l_root in Engine.SceneObjects.Where(g => g.transform.parent == null && g.name == l_parts[0]))
				{
					Transform l_t = l_root.transform.Find(l_parts[1]);
					if (l_t != null && l_t.gameObject.activeInHierarchy) return l_t.gameObject;
				}
				return null;
			}
			return Engine.SceneObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Only the constructor runs here; Unity's CreateInstance also calls Awake and OnEnable on
		/// the new object.
		/// </summary>
		public static ScriptableObject CreateInstance(Type t) { return (ScriptableObject)Activator.CreateInstance(t, true); }
	}

	public class TextAsset : Object
	{
		string m_text;
		public TextAsset() { m_text = ""; }
		public TextAsset(string text) { m_text = text; }
		public string text { get { return m_text; } }
	}
}
