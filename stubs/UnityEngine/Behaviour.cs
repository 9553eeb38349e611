// Stand-in for the Unity engine (UnityEngine): Behaviour, a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { Runtime.SetEnabled(this, value); }
		}

		internal override void CopyFrom(Component source, System.Func<object, object> remap)
		{
			m_Enabled = ((Behaviour)source).m_Enabled;
		}
	}
}
