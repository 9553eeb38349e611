/*
 * Base for drawable layers: it defaults the layer ID to 0 and provides empty draw and process
 * hooks to override.
 */
using UnityEngine;

public abstract class UILayer : Widget, IUILayer
{
	#region Constructure
	public UILayer()
	{
		mLayerID = 0;	// Default
	}
	#endregion

	#region IUILayer
	public virtual void OnDraw(Rect parentRect, Vector2 v2Offset){}
	public virtual void OnDraw()
	{

	}
	
	public virtual void OnProcess(){}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	#endregion
}
