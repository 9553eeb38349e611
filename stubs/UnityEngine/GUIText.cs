// Stand-in for the Unity engine (UnityEngine): GUIText. State only: its text is not drawn.
namespace UnityEngine
{
	public sealed class GUIText : Behaviour
	{
		public string text { get; set; } = "";

		public Material material { get; set; }

		public Vector2 pixelOffset { get; set; }

		internal override void CopyFrom(Component source, System.Func<object, object> remap)
		{
			base.CopyFrom(source, remap);
			GUIText g = (GUIText)source;
			text = g.text;
			material = g.material;
			pixelOffset = g.pixelOffset;
		}
	}
}
