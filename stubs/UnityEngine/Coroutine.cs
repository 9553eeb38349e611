// Stand-in for the Unity engine (UnityEngine): YieldInstruction, Coroutine, WaitForSeconds and AsyncOperation,
// the things a coroutine can yield; the frame loop (Runtime) resumes them.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal bool m_Done;
		internal object m_Waiting;
		internal int m_ResumeFrame;
		internal float m_ResumeTime;
		internal Coroutine m_Parent;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Routine = routine;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	// Finished at once here; a coroutine yielding one resumes on the next frame.
	public class AsyncOperation : YieldInstruction
	{
	}
}
