/*
 * Keeps a pool of coin objects, four created up front, handing them out and taking them back.
 * StartNewCoin moves a coin from the inactive list to the active one, activates it and arms it
 * through DroppingCoin.InitPosition. When that coin reaches GOAWAY it calls CollectCoins, which
 * resets its scale and returns it to the inactive list.
 */
using System.Collections.Generic;
using UnityEngine;

public class DroppingCoinsManager
{
  private const int kNumberOfDroppingCoins = 4;

  /// <summary>
  /// Set from the first pooled coin in Init; coins scale from and back to this value.
  /// </summary>
  public static Vector3 sCoinInitialScale = new();

  public static Quaternion sCoinInitialRotation = new();

  private static DroppingCoinsManager _instance;
  private readonly List<GameObject> _inactiveCoins = new();
  private readonly List<GameObject> _activeCoins = new();

  private DroppingCoinsManager()
  {
  }

  public static DroppingCoinsManager Instance
  {
    get
    {
      if (_instance == null)
      {
        _instance = new DroppingCoinsManager();
        _instance.Init();
      }

      return _instance;
    }
  }

  public static void ResetDroppingCoinManager()
  {
    // The next Instance access then builds and prewarms a fresh pool.
    _instance = null;
  }

  private void Init()
  {
    var coinPrefab = Resources.Load("Prefabs/CoinPrefab1") as GameObject;

    for (var i = 0; i < kNumberOfDroppingCoins; i++)
    {
      var coin = Object.Instantiate(coinPrefab) as GameObject;
      coin.name = "coin";

      if (i == 0)
      {
        sCoinInitialScale = new Vector3(coin.transform.localScale.x,
          coin.transform.localScale.y, coin.transform.localScale.z);
        sCoinInitialRotation = new Quaternion(
          coin.transform.rotation.x, coin.transform.rotation.y,
          coin.transform.rotation.z, coin.transform.rotation.w);
      }

      // On air levels each pooled coin loses its first child whose name contains BLOB, in any
      // letter case.
      if (GameLogic.IsAirLevel)
      {
        GameObject blob = null;
        for (var n = 0; n < coin.transform.childCount; n++)
        {
          var child = coin.transform.GetChild(n).gameObject;
          if (child.name.ToUpper().Contains("BLOB"))
          {
            blob = child;
            break;
          }
        }

        if (blob != null)
        {
          Object.Destroy(blob);
        }
      }

      coin.SetActiveRecursively(false);
      _inactiveCoins.Add(coin);
    }
  }


  public static void CollectCoins(GameObject obj)
  {
    var coin = obj.GetComponent<DroppingCoin>();
    // Only a coin in GOAWAY is repooled; other calls do nothing.
    if (coin.IsCollected())
    {
      obj.transform.localScale = sCoinInitialScale; // Reset Initial Scale
      obj.SetActiveRecursively(false);
      Instance._activeCoins.Remove(obj);
      Instance._inactiveCoins.Add(obj);
    }
  }

  public void NullOp()
  {
  }

  public static void StartNewCoin(Vector3 _v3WorldPosition)
  {
    //Check if we should create another one
    if (Instance._inactiveCoins.Count <= 0)
    {
      var coinPrefab = Resources.Load("Prefabs/CoinPrefab1") as GameObject;
      var coin = Object.Instantiate(coinPrefab) as GameObject;
      coin.name = "coin";
      coin.SetActiveRecursively(false);
      Instance._inactiveCoins.Add(coin);
    }

    //Take the coin from our list
    var obj = Instance._inactiveCoins[0];
    Instance._inactiveCoins.Remove(obj);
    Instance._activeCoins.Add(obj);
    obj.SetActiveRecursively(true);

    //Initialize the position
    var coinScript = obj.GetComponent<DroppingCoin>();

    // A coin without a DroppingCoin stays active and in the active list, unarmed.
    if (coinScript == null)
    {
      return;
    }

    coinScript.InitPosition(_v3WorldPosition);
  }
}
