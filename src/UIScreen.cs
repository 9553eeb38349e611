/*
 * Base for screens: it defaults the layer ID to 0 and raises a close event from Destroy.
 */
using UnityEngine;
using System;

public abstract class UIScreen : Widget, IUIScreen
{

	public event EventHandler HandleScreenClose;
	#region Constructure
	public UIScreen()
	{
		mLayerID = 0;	// Default
	}
	#endregion
	
	#region IUIScreen
	/// <summary>
	/// Raises HandleScreenClose once with a null sender, then detaches every subscriber so a later
	/// Destroy raises nothing.
	/// </summary>
	public virtual void Destroy()
	{
		if(HandleScreenClose != null)
		{
			HandleScreenClose(null, new EventArgs());
			
			Delegate[] d = HandleScreenClose.GetInvocationList();
			foreach(Delegate del in d)
			{
				this.HandleScreenClose -= (System.EventHandler)del;
			}
		}
	}
	public virtual void GUI_DrawScreen(Vector2 v2Offset){}
	public virtual void OnProcess(){}
	public override void OnDestroy()
	{
		base.OnDestroy();
	}
	#endregion
}
