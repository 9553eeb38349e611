// Stand-in for the Unity engine (UnityEngine): GUIContent, the text (or image) a GUI control shows.
namespace UnityEngine
{
	public class GUIContent
	{
		public GUIContent(string text)
		{
			this.text = text;
		}

		public string text { get; set; }
	}
}
