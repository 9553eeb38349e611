/*
 * Draws one leaderboard row, laid out left to right as a rank number, an avatar icon, the player
 * name and the score. The constructor stores the rect and loads the avatar, then calls Init, which
 * precomputes column rects as fractions of the row width. OnDraw only shifts those rects by the
 * scroll offset. The local player's name and score are tinted yellow.
 */
using UnityEngine;

public class LeadBoardItem : UILayer {

	const float kFirstPartPerc 				= 0.05f;	//sequence
	const float kSecondPartPerc					= 0.20f; //texture

	private Texture2D	aBackground;	
	
	//id: seqid(starting from 0)
	private int miSequenceId;
	private string msSequenceContent = string.Empty;
	//texture
	private Texture2D aAvatarIcon;
	//name
	private string msName;
	//score
	private int miScore;
	//is this player the current local user?
	public bool mbIsLocalPlayer;

	//rects
	Rect aSequenceRect;
	Rect aTextureRect;
	Rect aScoreNameRect;

	#region Method
	public LeadBoardItem (Rect _rect, int _seqid, string _name, int _score)
	{
		mRect = _rect;
		miSequenceId = _seqid;
		msName = _name;
		miScore = _score;

		// Even sequence ids get Playermale and odd ones get Playerfemale. Loading comes before
		// Init because Init reads the icon's width.
		aAvatarIcon = PlatformUtility.ResourceLoadForPlatform(_seqid %2 == 0 ?  "FE/Playermale" :  "FE/Playerfemale") as Texture2D;
		Init ();

		// The shown rank is 1-based: sequence id 0 displays "1".
		msSequenceContent = string.Format("{0}", miSequenceId+1);
	}
	
	private GUIStyle _mrefContentStyle;
	private GUIStyle mrefContentStyle {
		get {
			if(_mrefContentStyle == null){
				_mrefContentStyle = new GUIStyle(GUI.skin.GetStyle("AchievementTitle"));
				_mrefContentStyle.font = PlatformUtility.LoadFont(10, 16, 40);	
				_mrefContentStyle.alignment = TextAnchor.MiddleLeft;
			}
			return _mrefContentStyle;
		}
	}
		

	void Init ()
	{
		//init rects
		aSequenceRect = new Rect(mRect.x, mRect.y, mRect.width * kFirstPartPerc , mRect.height);
		//texture
		float fTextureSize = mRect.width * kSecondPartPerc > aAvatarIcon.width ? aAvatarIcon.width : mRect.width * kSecondPartPerc;
		
		// The icon side is the smaller of 20% of the row width and the texture width, centered in
		// that column: width 800 with a 128 icon gives side 128 at x + 40 + 80 - 64 = x + 56.
		aTextureRect = new Rect(mRect.x + mRect.width * kFirstPartPerc + mRect.width * kSecondPartPerc /2 - fTextureSize /2
		, mRect.y + mRect.height /2 - fTextureSize /2
		, fTextureSize, fTextureSize);

		if(PlatformUtility.IsSmallScreen()){
			aSequenceRect.x += 30;
			aTextureRect.x -= 30;
		}
		
		// The name column starts at 25% of the width and takes 65% of what the rank and icon
		// leave; e.g. (800 - 40 - 128) * 0.65 = 410.8.
		aScoreNameRect = new Rect(mRect.x + mRect.width * (kFirstPartPerc + kSecondPartPerc), mRect.y,
			(mRect.width - aSequenceRect.width - aTextureRect.width) * 0.65f, mRect.height);
	}
	
	/// <summary>
	/// A single scratch rect that is fully rewritten before each draw call in OnDraw.
	/// </summary>
	Rect _origRect = new Rect();

	public override void OnDraw (Rect _parentRect, Vector2 v2Offset)
	{
		// Skips rows that, after the scroll offset, lie wholly left of the screen or start at or
		// past cREF_SCREEN_WIDTH.
		if(aSequenceRect.x + v2Offset.x + mRect.width - 1 <= 0 || aSequenceRect.x + v2Offset.x >= PlatformUtility.cREF_SCREEN_WIDTH){
			return;
		}
		
		Color tempColor = GUI.color;
		
		_origRect.x = aSequenceRect.x + v2Offset.x;
		_origRect.y = aSequenceRect.y + v2Offset.y;
		_origRect.width = aSequenceRect.width;
		_origRect.height = aSequenceRect.height;
		PlatformUtility.GUI_Label(_origRect, msSequenceContent, mrefContentStyle);
		
		_origRect.x = aTextureRect.x+ v2Offset.x;
		_origRect.y = aTextureRect.y+ v2Offset.y;
		_origRect.width = aTextureRect.width;
		_origRect.height = aTextureRect.height;
		
		PlatformUtility.GUI_DrawTexture(_origRect, aAvatarIcon);
		
		if(mbIsLocalPlayer){
			GUI.color = UnityEngine.Color.yellow;
		}
		
		_origRect.x = aScoreNameRect.x+ v2Offset.x;
		_origRect.y = aScoreNameRect.y+ v2Offset.y;
		_origRect.width = aScoreNameRect.width;
		_origRect.height = aScoreNameRect.height;
		PlatformUtility.GUI_Label(_origRect, string.Format("{0}", msName), mrefContentStyle);
		
		_origRect.x += aScoreNameRect.width;
		// The score label follows the name and gets the remaining 35% share: 410.8 * 0.35 / 0.65 =
		// 221.2.
		_origRect.width = aScoreNameRect.width * 0.35f / 0.65f;
		PlatformUtility.GUI_Label(_origRect, string.Format("{0}", miScore), mrefContentStyle);
		
		GUI.color = tempColor;
		
		
	}
	
	public override void OnDestroy(){
		aAvatarIcon = null;
		
		_mrefContentStyle = null;
		base.OnDestroy();
	}
	#endregion

}
