// Stand-in for the Unity engine (UnityEngine): Event, the immediate-mode GUI event of the current OnGUI pass.
namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		MouseDrag = 3,
		KeyDown = 4,
		KeyUp = 5,
		Repaint = 7,
		Layout = 8,
		Used = 12
	}

	public sealed class Event
	{
		internal Vector2 m_MousePosition;
		internal KeyCode m_KeyCode;

		internal Event(EventType type)
		{
			this.type = type;
		}

		public static Event current { get; set; }

		public EventType type { get; set; }

		internal void Use()
		{
			type = EventType.Used;
		}
	}
}
