// Stand-in for the Unity engine (UnityEngine): GUIUtility. Rotation is not drawn and not hit-tested.
namespace UnityEngine
{
	public class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
		}
	}
}
