/*
 * Animates a ladybug reward icon: over the first third of its time it grows from 1.0 to 1.5 times
 * size, then shrinks back to 1.0 while moving in a straight line from its start to its target. The
 * lives reward uses the player icon and the other rewards use the well-oiled loader texture. The
 * textures come from the HUDController on GameLogic.HUD.
 */
using UnityEngine;

public class LadyBugRewardAnimationWidget : PopupDialog_Old
{
	const float kStartScale			= 1.0f;
	const float kMaxScale			= 1.5f;
	
	public E_LADYBUG_REWARDS_TYPES rewardType;
    public	int 			amount;

    private Vector2 			mv2FromPos;
    private Vector2 			mv2ToPos;
    private Vector2 			mv2CurrentPos;
    private Vector2 			mv2Normed;
    private float   			mfDistance;
    private float   			mfScale;
    private float				mTotalTimer;
    private float				mTimer;
    private float				mfScaleUpTime;
    private float				mfScaleDownAndMoveTime;
	
	HUDController				mrefParent;
	
    public LadyBugRewardAnimationWidget(E_LADYBUG_REWARDS_TYPES rTyep, Vector2 _fromPos, Vector2 _toPos, float _lastTime, HUDController _parent)
		:base(_fromPos, string.Empty, _lastTime, null)
    {
		rewardType = rTyep;
        mTotalTimer = mTimer = _lastTime;

        mv2FromPos = new Vector2(_fromPos.x, _fromPos.y);
        mv2ToPos = new Vector2(_toPos.x, _toPos.y);
        mv2CurrentPos = new Vector2(_fromPos.x, _fromPos.y);
        mv2Normed = mv2ToPos - mv2FromPos;

        mfDistance = mv2Normed.magnitude;
        mv2Normed.Normalize();
        mfScale = 1.0f;

        // Example: a lifetime of 3 gives 1 second of growth and 2 of move. At 2 seconds elapsed,
        // mTimer is 1, so the scale is 0.5*1/2+1 = 1.25 and the icon is halfway to the target.
        mfScaleUpTime = mTotalTimer / 3;
        mfScaleDownAndMoveTime = mTotalTimer  * 2 / 3;

        Init();
    }

	
	private void Init()
	{
		// The HUD lookup runs at construction, so GameLogic.HUD must already have a HUDController.
		mrefParent = GameLogic.HUD.GetComponent<HUDController>();
	}

    public override void OnDraw(Rect _parentRect, Vector2 v2Offset)
    {
        // The size always comes from the gnomero texture's dimensions, whichever texture is drawn.
        float fWidth = mfScale * mrefParent.gnomerosTexture.width;
        float fHeight = mfScale * mrefParent.gnomerosTexture.height;

        float fX = mv2CurrentPos.x - fWidth / 2;
        float fY = mv2CurrentPos.y - fHeight / 2;
		
		Texture2D lTexture = null;
		if (rewardType == E_LADYBUG_REWARDS_TYPES.E_REWARD_LIVES)
		{
			lTexture = mrefParent.mPlayerIconImage;
		}
		else
		{
			lTexture =  mrefParent.wellOiledLoaderReward;
		}

        PlatformUtility.GUI_DrawTexture(new Rect(fX, fY, fWidth, fHeight), lTexture);
    }

    public override void OnProcess()
    {
        mTimer -= Time.deltaTime;

        if (mTotalTimer - mTimer < mfScaleUpTime)
        {
            mfScale = 0.5f * (mTotalTimer - mTimer) / mfScaleUpTime + 1.0f;
        }
        else
        {
            mfScale = 0.5f * mTimer / mfScaleDownAndMoveTime + 1.0f;

            mv2CurrentPos = mv2FromPos + mv2Normed * mfDistance * (mfScaleDownAndMoveTime - mTimer) / mfScaleDownAndMoveTime;
        }

        base.OnProcess();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

    }
}
