// Stand-in for the Unity engine (UnityEngine): TextAsset, a text or binary file from Resources or a bundle.
namespace UnityEngine
{
	public sealed class TextAsset : Object
	{
		internal byte[] m_Bytes = new byte[0];
		internal string m_Text = "";

		public string text { get { return m_Text; } }

		public byte[] bytes { get { return m_Bytes; } }
	}
}
