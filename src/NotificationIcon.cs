/*
 * Shows one status icon by swapping the renderer's shared material; icons is indexed by IconType
 * and needs one material per value before ICON_TYPE_SIZE.
 */
using UnityEngine;

public class NotificationIcon : MonoBehaviour
{
	public enum IconType
	{
		STRESSED,
		EXCLAMATION,
		HEART,
		ANGRY,
		ICON_TYPE_SIZE
	}
	
	/// <summary>
	/// This sentinel start makes the first real type always apply.
	/// </summary>
	private IconType type = IconType.ICON_TYPE_SIZE;

	public Material[] icons;
	
	private MeshRenderer myRenderer;
	// Use this for initialization
	void Start ()
	{
		myRenderer = gameObject.GetComponent<MeshRenderer>();
	}
	
	public void setIconType(IconType newType)
	{
		if (newType != type)
		{
			type = newType;
			if (myRenderer == null)
			{
				myRenderer = gameObject.GetComponent<MeshRenderer>();
			}
			myRenderer.sharedMaterial = icons[(int) type];
		}
	}
}
