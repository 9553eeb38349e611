// Stand-in for the Unity engine (UnityEngine): Input, fed by the host (UnityEngine.StandIn.Player). Host
// coordinates are screen pixels from the top-left; touches and the mouse use Unity's bottom-left origin. As on
// a device, the touch also drives mouse button 0 and the GUI mouse events.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		internal int m_FingerId;
		internal Vector2 m_Position;
		internal TouchPhase m_Phase;
		internal int m_TapCount;

		public int fingerId { get { return m_FingerId; } }

		public Vector2 position { get { return m_Position; } }

		public TouchPhase phase { get { return m_Phase; } }

		public int tapCount { get { return m_TapCount; } }
	}

	public sealed class Input
	{
		internal enum ActionKind { Down, Move, Up, KeyDown, KeyUp }

		internal struct Action
		{
			public ActionKind kind;
			public float x, y;
			public KeyCode key;
		}

		static readonly Queue<Action> s_Queue = new Queue<Action>();
		static readonly List<Touch> s_Touches = new List<Touch>();
		static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();
		static readonly List<Event> s_GuiEvents = new List<Event>();
		static bool s_MouseDown;
		internal static Vector2 s_GuiPressPosition = new Vector2(-1f, -1f);
		// A touch that begins within kMultiTapTime of the last touch's end and near it counts as the next tap.
		const float kMultiTapTime = 0.3f, kMultiTapDistance = 50f;
		static float s_LastTapEnd = -1f;
		static Vector2 s_LastTapPosition;
		static int s_LastTapCount;

		public static bool multiTouchEnabled { get; set; } = true;

		public static Touch[] touches { get { return s_Touches.ToArray(); } }

		public static int touchCount { get { return s_Touches.Count; } }

		public static Touch GetTouch(int index)
		{
			return s_Touches[index];
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return s_KeysUp.Contains(key);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && s_MouseDown;
		}

		internal static bool Pending { get { return s_Queue.Count > 0; } }

		internal static void Enqueue(Action a)
		{
			s_Queue.Enqueue(a);
		}

		internal static List<Event> GuiEvents()
		{
			return new List<Event>(s_GuiEvents);
		}

		// Ages last frame's input, then applies queued host actions: at most one touch change and one key
		// change per frame, so a tap begins on one frame and ends on the next.
		internal static void BeginFrame()
		{
			for (int i = s_Touches.Count - 1; i >= 0; i--)
			{
				Touch t = s_Touches[i];
				if (t.m_Phase == TouchPhase.Ended || t.m_Phase == TouchPhase.Canceled)
				{
					s_Touches.RemoveAt(i);
					continue;
				}
				t.m_Phase = TouchPhase.Stationary;
				s_Touches[i] = t;
			}
			s_KeysUp.Clear();
			s_MouseDown = false;
			s_GuiEvents.Clear();

			bool touchDone = false, keyDone = false;
			while (s_Queue.Count > 0)
			{
				Action a = s_Queue.Peek();
				bool isKey = a.kind == ActionKind.KeyDown || a.kind == ActionKind.KeyUp;
				if (isKey ? keyDone : touchDone)
					break;
				s_Queue.Dequeue();
				if (isKey)
				{
					keyDone = true;
					ApplyKey(a);
				}
				else
				{
					touchDone = true;
					ApplyTouch(a);
				}
			}
		}

		static void ApplyKey(Action a)
		{
			if (a.kind == ActionKind.KeyDown)
				s_GuiEvents.Add(new Event(EventType.KeyDown) { m_KeyCode = a.key });
			else
			{
				s_KeysUp.Add(a.key);
				s_GuiEvents.Add(new Event(EventType.KeyUp) { m_KeyCode = a.key });
			}
		}

		static void ApplyTouch(Action a)
		{
			Vector2 pos = new Vector2(a.x, Screen.height - a.y);
			Vector2 guiPos = new Vector2(a.x, a.y);
			int index = s_Touches.FindIndex(t => t.m_FingerId == 0);
			Touch touch = index >= 0 ? s_Touches[index] : new Touch();
			if (a.kind == ActionKind.Down)
			{
				bool nextTap = s_LastTapEnd >= 0f && Time.realtimeSinceStartup - s_LastTapEnd <= kMultiTapTime &&
					Vector2.Distance(pos, s_LastTapPosition) <= kMultiTapDistance;
				touch = new Touch { m_FingerId = 0, m_Position = pos, m_Phase = TouchPhase.Began, m_TapCount = nextTap ? s_LastTapCount + 1 : 1 };
				s_MouseDown = true;
				s_GuiPressPosition = guiPos;
				s_GuiEvents.Add(new Event(EventType.MouseDown) { m_MousePosition = guiPos });
			}
			else
			{
				if (index < 0)
					return;
				touch.m_Position = pos;
				if (a.kind == ActionKind.Move)
				{
					touch.m_Phase = TouchPhase.Moved;
					s_GuiEvents.Add(new Event(EventType.MouseDrag) { m_MousePosition = guiPos });
				}
				else
				{
					touch.m_Phase = TouchPhase.Ended;
					s_LastTapEnd = Time.realtimeSinceStartup;
					s_LastTapPosition = pos;
					s_LastTapCount = touch.m_TapCount;
					s_GuiEvents.Add(new Event(EventType.MouseUp) { m_MousePosition = guiPos });
				}
			}
			if (index >= 0)
				s_Touches[index] = touch;
			else
				s_Touches.Add(touch);
		}

		internal static void Reset()
		{
			s_Queue.Clear();
			s_Touches.Clear();
			s_KeysUp.Clear();
			s_GuiEvents.Clear();
			s_MouseDown = false;
			s_GuiPressPosition = new Vector2(-1f, -1f);
			s_LastTapEnd = -1f;
			multiTouchEnabled = true;
		}
	}
}
