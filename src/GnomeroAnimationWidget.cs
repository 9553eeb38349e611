using UnityEngine;

public class GnomeroAnimationWidget : PopupDialog_Old
{
	const float kStartScale			= 1.0f;
	const float kMaxScale			= 1.25f;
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
	private float				mfLastseg;
	private Color 				tempColor = Color.white;

    public GnomeroAnimationWidget(Vector2 _fromPos, Vector2 _toPos,float _lastTime)
		:base(_fromPos, string.Empty, _lastTime, null)
    {
        mTotalTimer = mTimer = _lastTime;

        mv2FromPos = new Vector2(_fromPos.x, _fromPos.y);
        mv2ToPos = new Vector2(_toPos.x, _toPos.y);
        mv2CurrentPos = new Vector2(_fromPos.x, _fromPos.y);
        mv2Normed = mv2ToPos - mv2FromPos;

        mfDistance = mv2Normed.magnitude;
        mv2Normed.Normalize();
        mfScale = 1.0f;

        // The timeline splits into one fifth scaling up, three fifths shrinking while moving, and
        // one fifth fading. For example, 1 s gives 0.2 / 0.6 / 0.2.
        mfScaleUpTime = mTotalTimer / 5;
        mfScaleDownAndMoveTime = mTotalTimer  * 3 / 5;
		
		mfLastseg = mTotalTimer - (mfScaleUpTime+mfScaleDownAndMoveTime);

        Init();
    }

    /// <summary>
    /// Recalculates the phases, direction and distance the same way as the constructor.
    /// </summary>
    public void ResetStartPosition(Vector2 startpos ,float _lastTime)
    {
        mTotalTimer = mTimer = _lastTime;
        mfScale = 1.0f;

        mfScaleUpTime = mTotalTimer / 5;
        mfScaleDownAndMoveTime = mTotalTimer  * 3 / 5;
        mfLastseg = mTotalTimer - (mfScaleUpTime+mfScaleDownAndMoveTime);
        mv2FromPos = new Vector2(startpos.x, startpos.y);
        mv2CurrentPos = new Vector2(startpos.x, startpos.y);
        mv2Normed = mv2ToPos - mv2FromPos;
        mfDistance = mv2Normed.magnitude;
        mv2Normed.Normalize();

    }
	private void Init()
	{
		tempColor = Color.white;
	}

    public override void OnDraw(Rect _parentRect, Vector2 v2Offset)
    {
        float fWidth = mfScale * 32f;
        float fHeight = mfScale * 32f;

        float fX = mv2CurrentPos.x - fWidth / 2;
        float fY = mv2CurrentPos.y - fHeight / 2;
		
		Color saveOldColor = GUI.color;

		if ((mTotalTimer - mTimer) > (mfScaleUpTime+mfScaleDownAndMoveTime))
		{
			tempColor.r = saveOldColor.r;
			tempColor.g = saveOldColor.g;
			tempColor.b = saveOldColor.b;
			// In the last segment, alpha falls from 1 to 0 as the elapsed time goes past the
			// first two phases.
			tempColor.a = 1.0f - ((mTotalTimer - mTimer) - (mfScaleUpTime+mfScaleDownAndMoveTime))/mfLastseg;
			GUI.color = tempColor;
		}
	
		PlatformUtility.GUI_NonGraphicalDrawTexture(new Rect(fX, fY, fWidth, fHeight),ResourceManager.Instance.GnomeroTexture);
		
		GUI.color = saveOldColor;
    }

    public override void OnProcess()
    {
        mTimer -= Time.deltaTime;

        if ((mTotalTimer - mTimer) < mfScaleUpTime)
        {
            // Grows from 1.0 to 1.25 over the scale-up phase.
            mfScale = 0.25f * (mTotalTimer - mTimer) / mfScaleUpTime + 1.0f;
        }
        else if ((mTotalTimer - mTimer) < (mfScaleUpTime+mfScaleDownAndMoveTime))
        {
            // Shrinks from 1.25 back to 1.0 over the move.
            mfScale = 0.25f * ( mTimer - mfLastseg) / mfScaleDownAndMoveTime + 1.0f;

            // The distance covered is (move - (remaining - up)) / move of the path. At the end of
            // the move, remaining equals the last segment, as long as the scale-up time, so the icon
            // reaches mToPos.
            mv2CurrentPos = mv2FromPos + mv2Normed * mfDistance * (mfScaleDownAndMoveTime - (mTimer - mfScaleUpTime)) / mfScaleDownAndMoveTime;
        }
		else
		{
			// Grows again from 1.0 toward 1.25 while fading.
			mfScale = ((mTotalTimer - mTimer) - (mfScaleUpTime+mfScaleDownAndMoveTime))/mfLastseg * 0.25f + 1.0f;
		}

        base.OnProcess();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

    }
}
