/*
 * Stands still where placed, animating in place, and on the first goal update more than five
 * seconds after Start it spawns a larva swarm at its grid cell, plays the hatch sound, kills
 * itself and deactivates its object.
 */
using UnityEngine;

[System.Serializable]
public class BotFlyEgg : BugsBehavior
{
    public GameObject Larva;

    float startTime;

    Vector3 origScale = new Vector3(1f, 1f, 1f);
    Vector3 eggScale = new Vector3(0.85f, 0.85f, 1f);

    int count = 0;
 
    // Use this for initialization
    void Start ()
    {
        base.Start();
        startTime = Time.time;
        fClampingThreshold = 15;
        waypointHit = true;
        bSTOP = true;

        fAnimationSpeed = 0.033f * 2f;
        bAnimating = true;
        SetupAnimation();

    }

    void Awake()
    {
        meBugType = E_BUG_TYPE.BUG_BOTFLY_EGG;
    }

    protected override void updateGoals(int x, int y)
    {
        // startTime is set in Start, so the five seconds count from Start and not from Awake.
        if (Time.time - startTime > 5)
        {
            spawnLarvaSwarm();
            AudioManager.Instance.PlayEffect("EggHatch");
            killBug(gameObject, false, false);
            gameObject.active = false;
        }
    }

    void spawnLarvaSwarm()
    { 
        GenericEffectRoutines.Instance.spawnLarvaSwarm(bugX, bugY);
    }

    protected override void updateMaterial()
    {
    }

}
