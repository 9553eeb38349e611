// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, the base of the game's scripts; its messages
// (Awake, Start, Update, OnGUI, ...) are called by the frame loop of the stand-in (Runtime).
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_OnEnableCalled;
		internal bool m_AwakePending;
		internal int m_GUIDepth;

		public bool useGUILayout { get; set; } = true;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Runtime.StartCoroutine(this, routine);
		}

		public void StopCoroutine(string methodName)
		{
			Runtime.StopCoroutines(this, methodName);
		}
	}
}
