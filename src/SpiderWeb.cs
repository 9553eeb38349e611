/*
 * Maintains a static registry of spider webs that stop the gnome when it comes close on screen.
 * Each web registers itself in Start, stores its screen position once, and raises the nSpiderWeb
 * count of five map blocks in a plus shape around its grid cell. Update holds the gnome for
 * stuckTime seconds, then releases it and waits waitingTime before it can catch it again.
 * killSpiderWeb, ClearSpiderWebs and DestroySpiderWebs remove webs; each one lowers the same five
 * block counts and re-enables the gnome where needed.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpiderWeb : MonoBehaviour {

	private GnomeController gnomeController;
	private Transform myTransform;
    private Camera mainCamera;

    public static GameObject player = null;
    private static GameObject projectile = null;
    private static List<ProjectileController> projectiles = new List<ProjectileController>();
    /// <summary>
    /// Shared by every web; entries are added in Start and removed by killSpiderWeb or cleared by
    /// DestroySpiderWebs.
    /// </summary>
    private static List<SpiderWeb> webs = new List<SpiderWeb>();
    /// <summary>
    /// Set true in Start and reset to false only by DestroySpiderWebs.
    /// </summary>
    public static bool anySpiderWebExists = false;
    

    public Vector3 realPosition;
    public float stuckTime = 3;
    public float waitingTime = 5;

    /// <summary>
    /// pos is used as a screen position without conversion. The allowed squared distance is 900
    /// when pos.x + pos.y exceeds the web's sum, and 700 when it is lower. A sum exactly equal
    /// matches neither case.
    /// </summary>
    public static bool isOnSpiderWeb(Vector3 pos)
    {
        foreach (SpiderWeb web in webs)
        {
            var playerPosOnScreen = pos;
            var webPosOnScreen = web.webPosOnScreen;

            playerPosOnScreen.z = 0;
            webPosOnScreen.z = 0;

            var sqrMagnitude = (playerPosOnScreen - webPosOnScreen).sqrMagnitude;
            float x1 = playerPosOnScreen.x + playerPosOnScreen.y;
            float x2 = webPosOnScreen.x + webPosOnScreen.y;
            if (x1 > x2 && sqrMagnitude < 900 || x1 < x2 && sqrMagnitude < 700)
                return true;
        }
        return false;
    }

    public static void CollideWithSpiderWeb(Vector3 pos, float radius, ref List<SpiderWeb> aColliders)
    {
        aColliders.Clear();
        foreach (SpiderWeb web in webs)
        {
            // Only the player's position is converted here; webPosOnScreen was already captured in
            // Start.
            var playerPosOnScreen = Camera.mainCamera.WorldToScreenPoint(pos);
            var webPosOnScreen = web.webPosOnScreen;

            playerPosOnScreen.z = 0;
            webPosOnScreen.z = 0;

            var sqrMagnitude = (playerPosOnScreen - webPosOnScreen).sqrMagnitude;
            // The squared pixel distance is compared with radius as given.
            if (sqrMagnitude < radius)
                aColliders.Add(web);
        }
    }

    public static void ClearSpiderWebs(int bottomLeftX, int bottomLeftY, int width, int height)
    {
        for (int i = 0; i < webs.Count; ++i)
        {
            SpiderWeb web = webs[i];
            Vector2Int idx = BehaviorStructs.pointToIndexInt(web.realPosition);
            // The bounds are inclusive on both ends, so the span covers width + 1 columns and
            // height + 1 rows.
            if (idx.x >= bottomLeftX && idx.x <= bottomLeftX + width && idx.y >= bottomLeftY && idx.y <= bottomLeftY + height)
            {
                killSpiderWeb(web);
                // killSpiderWeb removes this entry, so the next web shifts into index i and must
                // be checked again.
                i--;
            }
        }
    }

    public static void killSpiderWeb(SpiderWeb spiderWeb)
    {
        webs.Remove(spiderWeb);
        // A positive lastTime means this web is holding the gnome right now, so it is released
        // before the web goes away.
        if (spiderWeb.lastTime > 0 && spiderWeb.gnomeController != null)
            spiderWeb.gnomeController.setDisable(false);
        spiderWeb.UnmarkMap();
        GameObject.Destroy(spiderWeb.gameObject);
    }

    void Start()
    {
        mainCamera = Camera.mainCamera;
		myTransform = gameObject.transform;

        webs.Add(this);
        anySpiderWebExists = true;

        realPosition = myTransform.position;
        // Points from the camera toward the web. Adding it moves the object one unit further from
        // the camera, but idx and realPosition keep the unshifted position.
        Vector3 direction = (transform.position - Camera.mainCamera.transform.position).normalized;

        idx = BehaviorStructs.pointToIndexInt(transform.position);

        transform.position += direction;

        // Computed once, so the check stays valid only while the camera keeps the same view of the
        // web.
        webPosOnScreen = Camera.mainCamera.WorldToScreenPoint(transform.position);
        addToMap(idx.x, idx.y);
        addToMap(idx.x - 1, idx.y);
        addToMap(idx.x + 1, idx.y);
        addToMap(idx.x, idx.y - 1);
        addToMap(idx.x, idx.y + 1);
    }

    public void addToMap(int x, int y)
    {
        EnvironmentBlock block = Environment.getBlock(x, y);
        block.nSpiderWeb++;
    }

    public void removeFromMap(int x, int y)
    {
        EnvironmentBlock block = Environment.getBlock(x, y);
        block.nSpiderWeb--;
    }

	public static void OnWaveEnds(object sender, System.EventArgs e)
    {
    }

    public void UnmarkMap()
    {
        // Must cover the same five cells as Start so that each block's count returns to its
        // previous value.
        removeFromMap(idx.x, idx.y);
        removeFromMap(idx.x - 1, idx.y);
        removeFromMap(idx.x + 1, idx.y);
        removeFromMap(idx.x, idx.y - 1);
        removeFromMap(idx.x, idx.y + 1);
    }

    public static void DestroySpiderWebs()
    {
        //Destroy the web
        foreach (SpiderWeb spider in webs)
        {
            if (spider != null)
            {
                spider.UnmarkMap();
                Destroy(spider.gameObject);
            }
        }
        // Releases the gnome even when no web is holding it.
        GameLogic.sGnomeController.setDisable(false);

        webs.Clear();
        anySpiderWebExists = false;
    }

	protected Vector3 playerPosOnScreen = new Vector3();
	public Vector3 webPosOnScreen = new Vector3();
	private Vector3 projectilePosOnScreen = new Vector3();
    private Vector2Int idx = new Vector2Int();

    //Time when we have stopped
    private float lastTime = -1;
    /// <summary>
    /// Set when the gnome is released. It opens a cooldown of waitingTime seconds.
    /// </summary>
    private float lastStuckTime = -1;
    void Update()
	{
        //If we have already stopped the player, then wait
        if(lastTime > 0)
        {
            //Has enough time passed?
            if (Time.time - lastTime > stuckTime)
            {
                // Resets lastTime so the next frame goes back to distance checks.
                lastTime = -1;
                lastStuckTime = Time.time;

                DebugLogger.DEBUG_INFO("player enabled");

                //Resume the gnome
                ((GnomeController)player.GetComponent("GnomeController")).setDisable(false);
            }
            return;
        }

		if(gnomeController != null && player != null)
		{
			playerPosOnScreen = mainCamera.WorldToScreenPoint(player.transform.position);

			playerPosOnScreen.z = 0;
			webPosOnScreen.z = 0;

			var sqrMagnitude = (playerPosOnScreen - webPosOnScreen).sqrMagnitude;

			float x1 = playerPosOnScreen.x + playerPosOnScreen.y;
			float x2 = webPosOnScreen.x + webPosOnScreen.y;

			// The catch area is wider on the side where the player's x + y is larger. With the
			// player 20 px to the right (squared distance 400), 400 < 700 catches it; 20 px to the
			// left, 400 is not below 200.
			if((x1 > x2 && sqrMagnitude < 700)
               || (x1 < x2 && sqrMagnitude < 200))
			{
                //Is the time far enough to the end of the last stuck?
                if (Time.time - lastStuckTime > waitingTime)
                {
                    //Disable the player and remember when
                    gnomeController.setDisable(true);

                    lastTime = Time.time;
                }
			}
		}
		else
		{
            // On the first frame this only looks up the gnome, so detection begins on the next
            // frame. player is static and shared, but each web keeps its own gnomeController.
            player = GameLogic.Gnome;
            gnomeController = player.GetComponent<GnomeController>();
		}
	}
}
