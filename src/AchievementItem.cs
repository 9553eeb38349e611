/*
 * Draws one achievement row in the paged achievement list: a 64x64 icon, the points value, the
 * name and the description. The constructor stores the row rect relative to its parent. It fills
 * the name, description, points and achieved flag through the AchievementId setter, and then Init
 * loads the icon for that id. OnDraw places the row by adding the parent rect and the scroll
 * offset, re-reads the achieved flag every frame and grays out unearned entries. Text styles are
 * built lazily and dropped again in OnDestroy.
 */
using UnityEngine;

public class AchievementItem : UILayer
{
		private const float kIconGapX = 20;
		private const float kIconGapY = -8;
		private const float kIconWidth = 64;
		private const float kIconHeight = 64;
		
		private Texture2D	aBackground;
		private Rect mlRect;
	
		/*properties*/
		//id
		private int miAchievementId;
		//is it acheived
		private bool mbAchieved;
		//how many points does it represents
		private int miAchievementPoint;
		//name
		private string msAchievementName;
		//description
		private string msAchievementDesp;
		//the achievement image
		private Texture2D aAchievementIconBackgroud;
		
		//our parent
		private AchievementLayer mpParent;
		
		//text
		private static string STR_POINTS;
		
	/// <summary>
	/// Order matters: AchievementId must be set before Init, because Init indexes the icon path
	/// table with miAchievementId.
	/// </summary>
	public AchievementItem (Rect _rect, int _itemId, AchievementLayer _parent)
	{
		mlRect = _rect;
		
		AchievementId = _itemId;
		
		mpParent = _parent;
		
		Init ();
	}
	
	public int AchievementId{
		set{
			//set the acheivement id
			miAchievementId = value;
			
			
			// Expects the id to be a key of AchievementManager.achievements; its entry is cast to
			// achievementInfo and copied into the fields OnDraw reads.
			achievementInfo _info = (achievementInfo)(AchievementManager.achievements[miAchievementId]);
			
			//then set other props
			miAchievementPoint = _info.achievementPoint;
			msAchievementName = _info.achievementName;
			msAchievementDesp = _info.achievementDesp;
			
			//determine if we have acheived it
			mbAchieved = AutoSaveManager.Instance.isAchievementAchieved(miAchievementId);			
			
		}
	}
	
	private void Init ()
	{
		// A 1x1 semi-transparent gray texture created at runtime; because it is made with new,
		// OnDestroy releases it with Object.Destroy.
		aBackground = new Texture2D (1, 1);
		aBackground.SetPixel (0, 0, new Color ( 0.4f, 0.4f, 0.4f, 0.8f ));
		aBackground.Apply ();		
		
		aAchievementIconBackgroud = PlatformUtility.ResourceLoadForPlatform (AchievementManager.aAchievementIconAssetsPath[miAchievementId]) as Texture2D;
	
		// STR_POINTS is static, so every item's Init writes the same shared format string, which
		// OnDraw later fills with the point count.
		STR_POINTS = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_POINTS);
	}

	//	use the custom font
	private GUIStyle _mrefTitleStyle;
	private Font _mrefTitleFont;
	
	/// <summary>
	/// Built on first use inside OnDraw, where GUI.skin can be read; later calls reuse the cached
	/// style.
	/// </summary>
	private GUIStyle mrefTitleStyle {
		get {
			if(_mrefTitleStyle == null){
				_mrefTitleFont = PlatformUtility.LoadFont(10, 20, 40);
	
				_mrefTitleStyle = new GUIStyle(GUI.skin.GetStyle("AchievementTitle"));
				_mrefTitleStyle.font = _mrefTitleFont;
			}
			return _mrefTitleStyle;
		}

	}

	private GUIStyle _mrefNameStyle;
	private Font _mrefNameFont;

	private GUIStyle mrefNameStyle {
		get {
			if(_mrefNameStyle == null){
				_mrefNameFont = PlatformUtility.LoadFont(10, 16, 40);

				_mrefNameStyle = new GUIStyle(GUI.skin.GetStyle("AchievementName"));
				_mrefNameStyle.font = _mrefNameFont;
				_mrefNameStyle.alignment = TextAnchor.UpperLeft;
			}
			return _mrefNameStyle;
		}

	}

	private GUIStyle _mrefDespStyle;
	private Font _mrefDespFont;

	private GUIStyle mrefDespStyle {
		get {
			if(_mrefDespStyle == null){
				_mrefDespFont = PlatformUtility.LoadFont(10, 12, 30);

				_mrefDespStyle = new GUIStyle(GUI.skin.GetStyle("AchievementDesp"));
				_mrefDespStyle.normal.textColor = new Color(1,1,0);
				_mrefDespStyle.font = _mrefDespFont;
				_mrefDespStyle.alignment = TextAnchor.UpperLeft;
			}
			return _mrefDespStyle;
		}
		
	}
	
	
	public override void OnDraw (Rect _parentRect, Vector2 v2Offset)
	{
		// Absolute origin is parent origin plus row offset plus scroll offset; e.g. parent x 40,
		// row x 944 and scroll -944 give oriX 40, so a second-page row lands at the parent's left
		// edge.
		float oriX = _parentRect.x +  mlRect.x + v2Offset.x;
		float oriY = _parentRect.y + mlRect.y + v2Offset.y;
		
		mRect = new Rect(oriX, oriY, mlRect.width, mlRect.height);
		
		//determine acheievement
		mbAchieved = AutoSaveManager.Instance.isAchievementAchieved(miAchievementId);
		
		// Horizontal culling with kBorderWidth of slack: the row is skipped when its right edge
		// plus kBorderWidth is left of the parent, or its left edge is past the parent's right
		// edge minus kBorderWidth.
		if( oriX + mlRect.width + AchievementLayer.kBorderWidth < _parentRect.x || oriX > _parentRect.x  + _parentRect.width - AchievementLayer.kBorderWidth){
			//exceed visible area
			return;
		}
				
		// draw icon base
		Color tempColor = GUI.color;
		//gray out?
		if(!mbAchieved){
			// The gray tint affects the icon drawn next; the saved GUI.color is restored before
			// the text is drawn.
			GUI.color = Color.gray;
		}
		
		PlatformUtility.GUI_NonGraphicalDrawTexture(new Rect(mRect.x + kIconGapX, mRect.y + kIconGapY, kIconWidth, kIconHeight),  aAchievementIconBackgroud);
		
		if(!mbAchieved){
			mrefTitleStyle.alignment = TextAnchor.MiddleCenter;
			mrefTitleStyle.normal.textColor = Color.gray;
			
			// Unearned entries get a centered gray question mark over the icon.
			PlatformUtility.GUI_Label(new Rect(mRect.x + kIconGapX, mRect.y + kIconGapY, kIconWidth, kIconHeight), "?",  mrefTitleStyle);
		}
		
		//draw other information
		GUI.color = tempColor;
		// The title style is shared and was just changed for the question mark, so its color and
		// alignment are reset every frame before the points label.
		mrefTitleStyle.normal.textColor = Color.white;
		mrefTitleStyle.alignment = TextAnchor.UpperRight;
		
		string tAchievementPointsText =  string.Format(AchievementItem.STR_POINTS, miAchievementPoint);
		
		// Reads the backing field directly; it is already set because mrefTitleStyle was accessed
		// above.
		Vector2 tAchievementPointsSize = _mrefTitleStyle.CalcSize(new GUIContent(tAchievementPointsText));

		PlatformUtility.GetOriginScreenVector(ref tAchievementPointsSize);		
		
		// Upper-right aligned, so the text ends at mRect.x + width - 40 + kIconGapX, i.e. 20 units
		// in from the row's right edge, and it is vertically centered in the row.
		PlatformUtility.GUI_Label (new Rect(mRect.x + mlRect.width - tAchievementPointsSize.x - 40, mRect.y + (mRect.height - tAchievementPointsSize.y) / 2, tAchievementPointsSize.x +kIconGapX, tAchievementPointsSize.y), tAchievementPointsText, mrefTitleStyle);
		
		// Name and description start 106 units right of the row (10 + icon width 64 + 32); the
		// name sits 5 units above the row top.
		PlatformUtility.GUI_Label (new Rect(mRect.x + 10 + (kIconWidth + 32), mRect.y - 5, mRect.width - 40 - (kIconWidth + 32), tAchievementPointsSize.y), msAchievementName, mrefNameStyle);
		
		// The description sits one text height below, and its width is cut by the points label
		// width plus kIconGapX so it ends before the points.
		PlatformUtility.GUI_Label (new Rect(mRect.x + 10 + (kIconWidth + 32), mRect.y + tAchievementPointsSize.y,
		mRect.width - 40 - (kIconWidth + 32) - tAchievementPointsSize.x - kIconGapX, tAchievementPointsSize.y), msAchievementDesp, mrefDespStyle);
	}
	 
	public override void OnDestroy(){
		Object.Destroy(aBackground);
		
		aAchievementIconBackgroud = null;
		
		_mrefTitleStyle = null;
		_mrefNameStyle = null;
		_mrefDespStyle = null;
		
		_mrefTitleFont = null;
		_mrefNameFont = null;
		_mrefDespFont = null;

		STR_POINTS = null;
		
		base.OnDestroy();
	}
}
