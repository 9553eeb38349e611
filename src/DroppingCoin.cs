/*
 * Animates one pooled coin from a drop point to a random on-screen column on block row 1 and then
 * shrinks it away, paying the player if they touch it before it starts shrinking. InitPosition
 * arms the coin and enters DROPPING; Update checks for pickup and then advances the current state.
 * Each transition goes through SetNextState, whose entry hook resets the timer and sets up
 * targets, and entering GOAWAY hands the coin back to DroppingCoinsManager.
 */
using UnityEngine;

public class DroppingCoin : MonoBehaviour
{
  private const string gsCoinCollecting = "CoinCollecting";
  private const float kRangeXDistance = .4f;
  private const float kRangeZDistance = .4f;
  private const float kWaitForCollectingTime = .1f;
  private const float kCollectedTime = .5f;
  private const float kFlyingTime = 5.0f;
  private const float kStayOnGroundTime = 1.0f;

  public enum E_COIN_STATES
  {
    E_STATE_DROPPING,
    E_STATE_FLYING,
    E_STATE_WAIT_FOR_COLLECTING,
    E_STATE_COLLECTED,
    E_STATE_GOAWAY
  }

  public Transform playerTransform;
  public Transform coinTransform;
  public Quaternion initialRotation = new();
  public Vector3 mv3InitialPosition;
  /// <summary>
  /// Starts in GOAWAY, so an unarmed coin reports as collected and Update does nothing for it.
  /// </summary>
  public E_COIN_STATES mCoinState = E_COIN_STATES.E_STATE_GOAWAY;
  public Vector3 mTargetPos = new();
  public Vector2 mTargetBlock = new();
  /// <summary>
  /// Added to the flight target after its height is set.
  /// </summary>
  private readonly Vector3 mv3TargetOffset = new(-1, 0, -1);
  public float mDuration;
  public float mStartTime;

  private Vector3 v3Temp1 = new();
  private Vector3 v3Temp2 = new();
  private float kDroppingTime = .01f;
  private float kDroppingMaxYPos = 0.1f;
  private float kDroppingMinXScale = 0.1f;
  public Vector3 v3RotatingVector = new();
  public Vector3 v3ScalingVector = new();
  public Vector3 droppingInitScale = new();
  public Vector3 droppingTargetScale = new();
  public Vector3 droppingInitPos = new();
  public Vector3 droppingTargetPos = new();
  /// <summary>
  /// Flight speed multiplier, grown each frame in UpdateFlying and reset to 1 by InitPosition.
  /// </summary>
  public float facc = 1f;
  private Vector3 disapperScale = new(0.01f, 0.01f, 0.01f);

  private void Start()
  {
  }

  /// <summary>
  /// Keeps the coin's current height but takes x and z from the given point, resets scale to the
  /// shared initial scale, then enters DROPPING, which records that scale and position.
  /// </summary>
  public void InitPosition(Vector3 _v3WorldPosition)
  {
    mStartTime = Time.realtimeSinceStartup;

    coinTransform = gameObject.transform;
    initialRotation = coinTransform.rotation;
    playerTransform = GameLogic.Gnome.transform;

    Vector3 v3TempPos = coinTransform.position;
    v3TempPos.x = _v3WorldPosition.x;
    v3TempPos.z = _v3WorldPosition.z;

    transform.position = v3TempPos;

    facc = 1.0f;

    coinTransform.localScale = DroppingCoinsManager.sCoinInitialScale;
    SetNextState(E_COIN_STATES.E_STATE_DROPPING);
  }

  public bool IsCollected()
  {
    // GOAWAY is the last state, so this is true only in GOAWAY.
    return mCoinState >= E_COIN_STATES.E_STATE_GOAWAY;
  }

  public bool IsCollecting()
  {
    return mCoinState == E_COIN_STATES.E_STATE_COLLECTED;
  }

  /// <summary>
  /// Leave hook, then new state, then entry hook; the entry hook resets mDuration, so every state
  /// times from zero.
  /// </summary>
  private void SetNextState(E_COIN_STATES _nextState)
  {
    OnStateChanging();
    mCoinState = _nextState;
    OnStateChanged();
  }

  private void CollectMoney()
  {
    // Unity screen y counts from the bottom; it is flipped to count from the top for the floating
    // HUD text.
    Vector2 pos = Camera.mainCamera.WorldToScreenPoint(coinTransform.position);
    pos.y = PlatformUtility.GetRealScreenHeight() - pos.y;

    // Pays 5, or 15 while the coin multiplier is active.
    int coinMultiplier = 1;
    if (AutoSaveManager.Instance.IsCoinMultiplierActive())
    {
      coinMultiplier = 3;
    }

    GameLogic.sGameLogic.EarnedMoney(5 * coinMultiplier, 0);

    HUDElement.StartNewGnomerosFloating(pos, Vector2.zero);
    AudioManager.Instance.PlayEffectAnotherInstance(gsCoinCollecting);

    SetNextState(E_COIN_STATES.E_STATE_COLLECTED);
  }

  private void Update()
  {
    // Pickup is tested before the state update and no longer once collecting or gone; the early
    // return skips this frame's state update.
    if (!IsCollecting() && !IsCollected() &&
        checkCollisionWithPlayer(coinTransform.position, playerTransform.position))
    {
      CollectMoney();
      return;
    }

    switch (mCoinState)
    {
      case E_COIN_STATES.E_STATE_DROPPING:
        UpdateDropping();
        UpdateRotation();
        break;
      case E_COIN_STATES.E_STATE_FLYING:
        UpdateFlying();
        UpdateRotation();
        break;
      case E_COIN_STATES.E_STATE_WAIT_FOR_COLLECTING:
        UpdateIdle();
        UpdateRotation();
        break;
      case E_COIN_STATES.E_STATE_COLLECTED:
        UpdateCollected();
        UpdateRotation();
        break;
      case E_COIN_STATES.E_STATE_GOAWAY:
      default:
        break;
    }
  }

  private void OnStateChanging()
  {
    switch (mCoinState)
    {
      case E_COIN_STATES.E_STATE_DROPPING:
        break;
      case E_COIN_STATES.E_STATE_FLYING:
        break;
      case E_COIN_STATES.E_STATE_WAIT_FOR_COLLECTING:
        break;
      case E_COIN_STATES.E_STATE_COLLECTED:
        break;
      case E_COIN_STATES.E_STATE_GOAWAY:
      default:
        break;
    }
  }

  private void OnStateChanged()
  {
    mDuration = 0;

    switch (mCoinState)
    {
      case E_COIN_STATES.E_STATE_DROPPING:
        // The target scale is the current one and the start scale is squashed to 1% in x;
        // droppingTargetPos, 0.25 above the start, is where UpdateFlying begins the flight.
        droppingTargetScale = coinTransform.localScale;
        droppingInitScale = coinTransform.localScale;
        droppingInitScale.x *= 0.01f;

        droppingInitPos = coinTransform.position;
        droppingTargetPos = coinTransform.position;
        droppingTargetPos.y += 0.25f;

        v3ScalingVector = droppingInitScale;
        break;
      case E_COIN_STATES.E_STATE_FLYING:
        // Target is block (random on-screen column, 1); integer Random.Range excludes its upper
        // bound. A zero result from getBlockPos falls back to x and z of -7, and the coin keeps
        // its height before the -1 x and z offset is added.
        int iColIndex = 1;
        int iRowIndex = Random.Range(CommonData.MOST_LEFT_COLUMN_ON_SCREEN,
          CommonData.MOST_RIGHT_COLUMN_ON_SCREEN);

        mTargetBlock.x = iRowIndex;
        mTargetBlock.y = iColIndex;
        Environment.getBlockPos(iRowIndex, iColIndex, ref mTargetPos);

        if (mTargetPos == Vector3.zero)
        {
          mTargetPos.x = mTargetPos.z = -7;
        }

        mTargetPos.y = coinTransform.position.y;
        mTargetPos += mv3TargetOffset;

        break;
      case E_COIN_STATES.E_STATE_WAIT_FOR_COLLECTING:
        break;
      case E_COIN_STATES.E_STATE_COLLECTED:
        break;
      case E_COIN_STATES.E_STATE_GOAWAY:
        // The manager repools the coin here because IsCollected is now true.
        DroppingCoinsManager.CollectCoins(gameObject);
        break;
      default:
        break;
    }
  }

  private void UpdateRotation()
  {
    coinTransform.transform.Rotate(Vector3.up, 10);
  }

  /// <summary>
  /// Ignores height and tests a square, not a circle: both x and z must differ by under 0.4. A coin
  /// at (1, 5, 1) and a player at (1.3, 0, 0.8) differ by 0.3 and 0.2, so that is a hit.
  /// </summary>
  private bool checkCollisionWithPlayer(Vector3 onScreenPosCoin, Vector3 onScreenPosPlayer)
  {
    v3Temp1.x = onScreenPosCoin.x;
    v3Temp1.y = onScreenPosPlayer.y; // pretend to the same height, ignore the y-axis component
    v3Temp1.z = onScreenPosCoin.z;

    v3Temp2.x = onScreenPosPlayer.x;
    v3Temp2.y = onScreenPosPlayer.y;
    v3Temp2.z = onScreenPosPlayer.z;

    Vector3 v3Result = v3Temp1 - v3Temp2;

    if (Mathf.Abs(v3Result.x) < kRangeXDistance &&
        Mathf.Abs(v3Result.z) < kRangeZDistance)
    {
      return true;
    }

    return false;
  }

  private void UpdateDropping()
  {
    mDuration += Time.deltaTime;

    float fPercentComplete = mDuration / kDroppingTime;

    // Switches to FLYING on its first call.
    SetNextState(E_COIN_STATES.E_STATE_FLYING);
  }

  private void UpdateFlying()
  {
    mDuration += Time.deltaTime;

    // facc grows 0.5% per frame, so the coin speeds up at a rate tied to frame rate: at 60 fps,
    // after one second facc is about 1.35 and progress about 0.27. The flight ends when progress
    // reaches 1 or after 5 seconds.
    float fPercentComplete = (mDuration * facc) / kFlyingTime;

    //Check the percentage
    if (fPercentComplete > 1)
    {
      fPercentComplete = 1;
    }

    facc *= 1.005f;


    coinTransform.position =
      Vector3.Lerp(droppingTargetPos, mTargetPos, fPercentComplete);

    if (mDuration > kFlyingTime || fPercentComplete == 1)
    {
      SetNextState(E_COIN_STATES.E_STATE_WAIT_FOR_COLLECTING);
    }
  }

  private void UpdateIdle()
  {
    mDuration += Time.deltaTime;
    float fPercentComplete = mDuration / kWaitForCollectingTime;

    // After 0.1 seconds the coin starts shrinking whether or not it was touched; money is paid
    // only through CollectMoney.
    if (mDuration > kWaitForCollectingTime)
    {
      SetNextState(E_COIN_STATES.E_STATE_COLLECTED);
    }
  }

  private void UpdateCollected()
  {
    mDuration += Time.deltaTime;

    float fPercentComplete = mDuration / kCollectedTime;

    // Shrinks from the shared initial scale to 0.01 over 0.5 seconds, with Vector3.Lerp clamping
    // the fraction, then goes away.
    coinTransform.localScale = Vector3.Lerp(DroppingCoinsManager.sCoinInitialScale,
      disapperScale, fPercentComplete);

    if (mDuration > kCollectedTime)
    {
      SetNextState(E_COIN_STATES.E_STATE_GOAWAY);
    }
  }
}
