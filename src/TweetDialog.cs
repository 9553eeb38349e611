/*
 * Shows a tweet-composition dialog centred on a 768x1024 layout and lets the user edit and send a
 * message. The constructor loads textures, computes every rectangle once and registers with the
 * touch event manager. OnDraw then runs on each GUI pass: it dims the screen, draws the panel and
 * raises the cancel or post event when a button is clicked. OnDestroy unregisters from the touch
 * event manager.
 */
using UnityEngine;
using System;

public class TweetDialog : UILayer {

	#region Constants
	private const float kfTitleHeight = 80;
	private const float kfButtonWidth = 120;
	private const float kfButtonHeight = 50;
	private const float kfMargin = 15;
	#endregion

	#region Fields
	private Rect mTextFieldRect;
	private Rect mTitleTextRect;
	private Rect mCancelButtonRect;
	private Rect mPostButtonRect;
	private Rect mIconRect;

	private Vector2 kV2ScreenSize = new Vector2(500,400);
	private Vector2 kV2IconSize = new Vector2(64,64);

	private Texture2D aBackgroundTexture;
	private Texture2D aIconTexture;

	private string msMessageToTweet = string.Empty;

	private GUIStyle _refStyleRefGameState = null;

	#endregion

	#region Events
	public event EventHandler CancelDialogEvent;
	public event EventHandler TweetMsgPostedEvent;
	#endregion

	public TweetDialog(string tweetMessage) {
		msMessageToTweet = tweetMessage;
		Init();
		mLayerID = 5;
		TouchEventManager.GetInstance().AddObserver(this);
	}

	private void Init() {
	// Load Background image
		aBackgroundTexture = PlatformUtility.ResourceLoadForPlatform("FE/Overlay-bg") as Texture2D;
		aIconTexture = PlatformUtility.ResourceLoadForPlatform("AppImage/Icon") as Texture2D;

		// Centres the panel, e.g. x = 384 - 250 = 134 and y = 512 - 200 = 312, so it spans
		// 134..634 by 312..712.
		mRect = new Rect((768/2f)-(kV2ScreenSize.x/2f), (1024/2f)-(kV2ScreenSize.y/2f), kV2ScreenSize.x, kV2ScreenSize.y);
		// Sits right of the icon with a 30 margin, e.g. width 500 - 45 - 64 = 391 and height 400 -
		// 80 - 30 = 290.
		mTextFieldRect = new Rect(mRect.x + 30 + kV2IconSize.x, mRect.y + kfTitleHeight, (kV2ScreenSize.x - 45 - kV2IconSize.x), (kV2ScreenSize.y - kfTitleHeight - 30)); 
																																		
		mTitleTextRect = new Rect(mRect.x, mRect.y, kV2ScreenSize.x, kfTitleHeight);
		mCancelButtonRect = new Rect(mRect.x + kfMargin, mRect.y + kfMargin, kfButtonWidth, kfButtonHeight);
		// Right-aligned inside the panel, e.g. x = 134 + 500 - 15 - 120 = 499.
		mPostButtonRect = new Rect(mRect.x + mRect.width - kfMargin - kfButtonWidth, mRect.y + kfMargin, kfButtonWidth, kfButtonHeight);
		mIconRect = new Rect(mRect.x + kfMargin, mRect.y + kfTitleHeight, kV2IconSize.x, kV2IconSize.y);
	}

	#region UI Styles
	/// <summary>
	/// Built on first draw and then cached, since GUI.skin is only usable during a GUI pass.
	/// </summary>
	private GUIStyle mrefStyleRefGameState {
		get{ 
			if(_refStyleRefGameState == null) {
				_refStyleRefGameState = new GUIStyle(GUI.skin.GetStyle("GameStateText"));
				_refStyleRefGameState.font = PlatformUtility.LoadFont(10, 20, 40);
			}
			return _refStyleRefGameState;
		}
	}
	#endregion

	public override void OnDraw() {
		// Fade out the rest of the screen
		PlatformUtility.GUI_DrawTexture(ResourceManager.Instance.kaFullScreenRect, ResourceManager.Instance.FadedTexture1x1);

		// Draw tweet dialog
		PlatformUtility.GUI_DrawTexture(mRect, aBackgroundTexture);
		PlatformUtility.GUI_Label(mTitleTextRect, "Tweet", mrefStyleRefGameState);
		if(PlatformUtility.GUI_Button(mCancelButtonRect, "Cancel")) {
			if(CancelDialogEvent != null) {
				CancelDialogEvent(this,new EventArgs());
			}
		}
		if(PlatformUtility.GUI_Button(mPostButtonRect, "Send")) {
			if(TweetMsgPostedEvent != null) {
				// The event carries the current text, including any edits made in earlier frames.
				TweetMsgPostedEvent(this, new TweetPostingEventArgs(msMessageToTweet));
			}
		}

		// Draw icon and message box
		PlatformUtility.GUI_DrawTexture(mIconRect, aIconTexture);
		// Writing the result back keeps the user's typing; without it each frame would redraw the
		// old text.
		msMessageToTweet = PlatformUtility.GUI_TextArea(mTextFieldRect, msMessageToTweet);
	}

	public override void OnDestroy () {
		aBackgroundTexture = null;
		TouchEventManager.GetInstance().RemoveObserver(this);
		base.OnDestroy ();
	}
}
