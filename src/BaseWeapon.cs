using UnityEngine;

/// <summary>
/// Base class of the power-up turrets. It keeps the life of the turret and decreases it over time, encapsulates the
/// common members and defines what derived classes must implement.
/// </summary>
public abstract class BaseWeapon : MonoBehaviour
{
    protected float mLife;

    protected Vector3 mPosition3D;
    protected string mTimerString;
    protected int mGridRows;
    protected int mGridColumns;
    protected int mGridSize;
    protected float mActionRate;
    protected float mActionRadiusFactor;
    protected int mUpgradeLevel;

    public BaseWeapon()
    {
        // Defaults of 1 leave speed and radius unscaled for weapons created without Init.
        this.mActionRate = 1.0f;
        this.mActionRadiusFactor = 1.0f;
        mUpgradeLevel = 0;
    }

    private static Vector3 sVec3Null = new Vector3(0f, 0f, 0f);

    protected virtual void Start()
    {
        // Nothing to do here.
    }

    protected abstract void OnInit(Vector3 aStartPosition3D);

    public void SetLife(int aLife)
    {
        // The life value from the data is in milliseconds; 15000 becomes 15 seconds.
        mLife = aLife / 1000.0f;
    }

    public bool IsDead()
    {
        bool rRetVal = false;
        if (mLife <= 0.0f)
        {
            rRetVal = true;
        }

        return rRetVal;

    }

    public float GetLife()
    {
        return mLife;
    }

    public float ActionRate
    {
        get { return this.mActionRate; }
        set { this.mActionRate = value; }
    }

    public float ActionRadiusFactor
    {
        get { return this.mActionRadiusFactor; }
    }

    public int UpgradeLevel
    {
        get { return this.mUpgradeLevel; }
        set { this.mUpgradeLevel = value; }
    }

    protected void SetPosition3D(Vector3 aNewPostion3D)
    {
        mPosition3D = aNewPostion3D;
    }

    public void Init(ref SWeaponsData aWeaponsData, Vector3 aStartPosition3D)
    {
        // mCurrentUpgradeLevel is 1-based; level 1 reads index 0, so level 0 would index -1 and
        // throw.
        int lArrayIndex = aWeaponsData.mCurrentUpgradeLevel - 1;
        mActionRate = aWeaponsData.mRate[lArrayIndex];
        mActionRadiusFactor = aWeaponsData.mScale[lArrayIndex];
        // Stores the zero-based index, not the 1-based level read above.
        mUpgradeLevel = lArrayIndex;
        // OnInit runs after rate and radius are set, because subclasses scale speed and grid size
        // from them.
        OnInit(aStartPosition3D);

        // A positive life from the data overrides the hard-coded life that OnInit set; zero or
        // less keeps the OnInit value.
        if (aWeaponsData.mStats[lArrayIndex].mLife>0)
        {
            SetLife(aWeaponsData.mStats[lArrayIndex].mLife);
        }
    }
    public void Init(ref SWeaponsData aWeaponsData)
    {
        Init(ref aWeaponsData, sVec3Null);
    }
    public abstract void DestroyObjects();

    virtual protected void Update()
    {

        //Decrement the life by time
        mLife -= Time.deltaTime * GameLogic.SpeedScaleFactor;

        //Check to not go beyond 0.0f
        if (mLife < 0.0f)
        {
            mLife = 0.0f;
        }

        //Update the string alternative of life of turret
        mTimerString = string.Format(@"{0:0}", mLife);
    }
}
