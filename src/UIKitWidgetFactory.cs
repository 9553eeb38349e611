/*
 * Keeps one pool of popup widgets per widget type and drives the started ones each frame. The
 * lazily created singleton looks up the UI toolkits under the "UI" object, pre-builds each type's
 * widgets into an inactive list and subscribes to their Activate events. The Activate calls start
 * a widget in place, taken from its inactive list. The event only sets a flag; Update first runs
 * OnProcess on the active list and then, if the flag is set, moves started widgets to the active
 * list and ended ones back. Destroy unsubscribes, releases every widget and drops the singleton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Tip: 
/// A widget factory for drawing all widgets and managing memory usage.
/// </summary>

/// <summary>
/// UIKit widget factory, creating singletons and start different kind of UIKitWidgets.
/// </summary>
public class UIKitWidgetFactory
{
	private UIText mrefToolkitText = null;
	private UIToolkit mrefTextureToolkit = null;
	protected float mfDuration;
	protected float mfOriginDuration;
	public float Duration
	{
		get { return mfDuration;}
	}
	
	protected UIText TextToolkit
	{
		get { return mrefToolkitText; }
	}
	
	protected UIToolkit TextureToolkit
	{
		get { return mrefTextureToolkit; }
	}
	
	private void RefreshAtlasManager()
	{
		GameObject UIKitRoot = GameObject.Find("UI");
		if(UIKitRoot == null)
		{
			return;
		}
		for(int i = 0; i < UIKitRoot.transform.childCount; i++)
		{
			GameObject UIToolkitObject = UIKitRoot.transform.GetChild ( i ).gameObject;
			if(UIToolkitObject.name == "UIPlayerIcons")
			{
				mrefTextureToolkit = UIToolkitObject.GetComponent<UIToolkit>();
			}
			if(UIToolkitObject.name == "UIText")
			{
				mrefToolkitText = new UIText(UIToolkitObject.GetComponent<UIToolkit>(), "Font/SAF", "SAF_0.png");
			}
		}
		// If either child is missing, a message is logged and the pools are still built, with the
		// missing toolkit left null.
		if(mrefTextureToolkit == null || mrefToolkitText == null)
		{
			DebugLogger.DEBUG_INFO("Initial setting is wrong");
		}
		
		for(int i = 0; i < (int)E_UIKITWIDGET_TYPES.NUMBER_OF_UIKITWIDGET_TYPE; i++)
		{
			// kInactiveBufferCounter is indexed by the numeric value of E_UIKITWIDGET_TYPES, so it
			// must have one entry per type up to NUMBER_OF_UIKITWIDGET_TYPE.
			dInactiveBuffer[(E_UIKITWIDGET_TYPES)i] = new List<UIKitWidget>();
			for(int j = 0; j < kInactiveBufferCounter[i]; j++)
			{
				UIKitWidget pointer = CreateNewInstance((E_UIKITWIDGET_TYPES)i);
				pointer.Activate += OnSomethingActived;
				dInactiveBuffer[(E_UIKITWIDGET_TYPES)i].Add(pointer);
			}
		}
		mbDelayedOperation = false;
	}
	
	/// <summary>
	/// Creates singleton or returns singleton.
	/// Then get latest information about AtlasManager.
	/// </summary>
	private static UIKitWidgetFactory _instance = null;
	public static UIKitWidgetFactory Instance {
		get {
			if(_instance == null) {
				_instance = new UIKitWidgetFactory();
				_instance.RefreshAtlasManager();
			}
			return _instance;
		}
	}
	
	//temporaly array
	private List<UIKitWidget> aActivePopupWidgetInstanceBuffer = new List<UIKitWidget>();
	
	private int[] kInactiveBufferCounter = {6, 6, 2, 6};
	private Dictionary<E_UIKITWIDGET_TYPES, List<UIKitWidget> > dInactiveBuffer = new Dictionary<E_UIKITWIDGET_TYPES, List<UIKitWidget> >();
	private List<UIKitWidget> itemList = new List<UIKitWidget>();
	
	public void NullOp( )
	{}
	
	public UIKitWidget CreateNewInstance(E_UIKITWIDGET_TYPES _type)
	{
		switch(_type)
		{
		case E_UIKITWIDGET_TYPES.E_UIKITWIDGET_POPUPDIALOG:
			return new PopupDialog(mrefToolkitText,mrefTextureToolkit);
		case E_UIKITWIDGET_TYPES.E_UIKITWIDGET_IMAGE:
			return new PopupImage(mrefToolkitText,mrefTextureToolkit);
		case E_UIKITWIDGET_TYPES.E_UIKITWIDGET_TEXT:
			return new PopupText(mrefToolkitText,mrefTextureToolkit);
		case E_UIKITWIDGET_TYPES.E_UIKITWIDGET_GNOMERO:
			return new GnomeroAnimationWidgetNew(mrefToolkitText, mrefTextureToolkit);
		default:
			return null;
		}
	}
	
	public void ActivatePopupDialogInstance( Vector2 screenpos, string content  )
	{
		if(dInactiveBuffer[E_UIKITWIDGET_TYPES.E_UIKITWIDGET_POPUPDIALOG].Count > 0)
		{
			// Takes the first pooled dialog and starts it in place. It stays in the inactive list
			// until the next Update reconciles the lists, so two calls in one frame restart the
			// same widget. When the pool is empty the request is dropped.
			PopupDialog node = (PopupDialog)dInactiveBuffer[E_UIKITWIDGET_TYPES.E_UIKITWIDGET_POPUPDIALOG][0];
			node.StartNewInstance( screenpos, content );
		}
	}
	
	public void ActivatePopupDialogInstance( Vector2 screenpos, string content, float _time  )
	{
		if(dInactiveBuffer[E_UIKITWIDGET_TYPES.E_UIKITWIDGET_POPUPDIALOG].Count > 0)
		{
			PopupDialog node = (PopupDialog)dInactiveBuffer[E_UIKITWIDGET_TYPES.E_UIKITWIDGET_POPUPDIALOG][0];
			node.StartNewInstance( screenpos, content, _time );
		}
	}
	
	
	public void ActivateGnomerosFloatingInstance(Vector2 screenFromPos, Vector2 screenToPos)
	{
		if(dInactiveBuffer[E_UIKITWIDGET_TYPES.E_UIKITWIDGET_GNOMERO].Count > 0)
		{
			GnomeroAnimationWidgetNew node = (GnomeroAnimationWidgetNew)dInactiveBuffer[E_UIKITWIDGET_TYPES.E_UIKITWIDGET_GNOMERO][0];
			// Moves from the first point to the second over 1.2 s.
			node.StartNewInstance(screenFromPos, screenToPos, 1.2f );
		}
	}
	
	public void Destroy()
	{
		mrefTextureToolkit = null;
		mrefToolkitText = null;
		for(int i = 0; i < (int)E_UIKITWIDGET_TYPES.NUMBER_OF_UIKITWIDGET_TYPE; i++)
		{
			foreach(var pointer in dInactiveBuffer[(E_UIKITWIDGET_TYPES)i])
			{
				pointer.Activate -= OnSomethingActived;
				pointer.Destroy();
			}
			dInactiveBuffer[(E_UIKITWIDGET_TYPES)i].Clear();
		}
		foreach(var pointer in aActivePopupWidgetInstanceBuffer)
		{
			pointer.Activate -= OnSomethingActived;
			pointer.Destroy();
		}
		aActivePopupWidgetInstanceBuffer.Clear();
		_instance = null;
	}
	
	#region EVENT
	bool mbDelayedOperation = false;
	public void OnSomethingActived( object sender, EventArgs e ) {
		// Only sets a flag, because this runs inside start or OnProcess calls, possibly while
		// Update is iterating the active list, where changing the lists would break the
		// enumeration.
		mbDelayedOperation = true;
	}
	
	private void DelayedAcivatingOperation()
	{
		if(!mbDelayedOperation) { return; }
		
		// Matches are collected in itemList and removed after each loop, since removing from a
		// List during foreach throws.
		itemList.Clear();
		//refresh
		foreach(UIKitWidget pointer in aActivePopupWidgetInstanceBuffer)
		{
			if(!pointer.Active)
			{
				dInactiveBuffer[pointer.mrefType].Add(pointer);
				itemList.Add(pointer);
			}
		}
		foreach(var itemToRemove in itemList)
		{
			aActivePopupWidgetInstanceBuffer.Remove(itemToRemove);
		}
		
		for(int i = 0; i < (int)E_UIKITWIDGET_TYPES.NUMBER_OF_UIKITWIDGET_TYPE; i++)
		{
			itemList.Clear();
			//refresh
			foreach(UIKitWidget pointer in dInactiveBuffer[(E_UIKITWIDGET_TYPES)i])
			{
				if(pointer.Active)
				{
					aActivePopupWidgetInstanceBuffer.Add(pointer);
					itemList.Add (pointer);
					// Restarts the fade-in clock now; widgets started during this frame are first
					// processed on the next Update.
					pointer.OnBeforeProcess();
				}
			}
			foreach(var itemToRemove in itemList)
			{
				dInactiveBuffer[(E_UIKITWIDGET_TYPES)i].Remove(itemToRemove);
			}
		}
		mbDelayedOperation = false;
	}
	
	public void Update()
	{
		foreach(UIKitWidget pointer in aActivePopupWidgetInstanceBuffer)
		{
			// Processing runs before reconciling, so a widget that starts or ends during this loop
			// only changes lists afterwards.
			pointer.OnProcess();
		}
		if(mbDelayedOperation)
		{
			DelayedAcivatingOperation();
		}
	}
	#endregion
}
