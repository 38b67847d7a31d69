// Stand-in for the Unity engine: UI components (state only, no drawing), UnityEvent, EventSystem.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
	public class Sprite : Object { }

	public class Canvas : Behaviour
	{
		public int sortingOrder;
		public Camera worldCamera;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		float m_fillAmount = 1f;
		// Whether the game has set the fill (the host's `show` prints those fills).
		public bool fillSet;
		public float fillAmount { get { return m_fillAmount; } set { m_fillAmount = value; fillSet = true; } }
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class InputField : Selectable
	{
		public string text = "";

		// Where the host's `type <text>` goes: the game never focuses a field, so the first
		// active, interactable one in the scene.
		public static InputField focused
		{
			get
			{
				foreach (InputField l_field in Object.FindObjectsOfType<InputField>())
					if (l_field.isActiveAndEnabled && l_field.interactable) return l_field;
				return null;
			}
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	// Scene wiring (Unity's persistent calls) is done by the host with AddListener.
	[Serializable]
	public class UnityEvent
	{
		List<UnityAction> m_calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { m_calls.Add(call); }
		public void Invoke() { foreach (UnityAction l_call in m_calls.ToArray()) l_call(); }
		public int GetPersistentEventCount() { return m_calls.Count; }
		public Object GetPersistentTarget(int index) { return m_calls[index].Target as Object; }
		public string GetPersistentMethodName(int index) { return m_calls[index].Method.Name; }
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour { }
}
