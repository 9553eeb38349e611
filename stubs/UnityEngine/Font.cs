// Stand-in for the Unity engine (UnityEngine): Font. Nothing is rasterised; the font only carries its pixel
// size, which GUIStyle uses to measure text.
namespace UnityEngine
{
	public sealed class Font : Object
	{
		internal int m_Size;
	}
}
