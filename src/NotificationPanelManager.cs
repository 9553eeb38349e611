/*
 * Queues notification ids for one HUD notification icon and opens the matching panel when asked.
 * The lazily created singleton finds the HUDElement on the "HUDElements" object. showHint adds ids
 * to a pending set, and Update promotes one pending id to current and starts the icon.
 * ActivateANotification opens the upgrade panel for id 0 or the insect panel for any other id.
 * DisposeCurrentHint clears the current id and stops the icon so that the next Update can promote
 * another.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationPanelManager {
  const float kfInterValue = 5;
  HUDElement hudElement = null;
  private static NotificationPanelManager _manager = null;
  public static NotificationPanelManager Instance {
    get {
      if(_manager == null) {
        _manager = new NotificationPanelManager();
        GameObject obj = GameObject.Find( "HUDElements" );
        if(obj != null) {
          _manager.hudElement = obj.GetComponent<HUDElement>();
        }
      }
      return _manager;
    }
  }
  public static void DestroyCurrentManager() {
    _manager = null;
  }
  float mfInterValueForHintPanel = 0;
  int miTotalXP = 0;
  int mInfoCurrentNotificationId = -1;
  HashSet< int > mInfoNotificationInactive = new HashSet<int>();
  /// <summary>
  /// Nonzero ids that Update has already promoted; showHint(int) rejects them, so each insect
  /// notification is shown at most once per manager.
  /// </summary>
  HashSet< int > mInfoNotificationIgnoreInsect = new HashSet<int>();
  public void showHint(int _notificationId, int _xpPoints)
  {
    if(_notificationId != 0)
    {
      return;
    }
    // Only id 0 is accepted here. The XP replaces any earlier total, and a second call before
    // display still leaves one queued entry because the set ignores duplicates.
    miTotalXP = _xpPoints;
    mInfoNotificationInactive.Add(_notificationId);
  }
  
  public void showHint(int _notificationId) {
    if(_notificationId != 0) {
      
      E_LOADING_ITEM_DATA eID = CommonData.GetLoadingItemFromBugType( (E_BUG_TYPE)_notificationId );
      if ( eID == E_LOADING_ITEM_DATA.E_LOADING_COUNT )   return;
      
      if ( AutoSaveManager.Instance.getBugInfoShown( eID ) )   return;
      
      if ( mInfoNotificationIgnoreInsect.Contains( _notificationId ) )   return;
    }
    mInfoNotificationInactive.Add(_notificationId);
  }

  public void DisposeCurrentHint() {
    if( mInfoCurrentNotificationId < 0 ) {
      return;
    }
    mInfoCurrentNotificationId = -1;
	hudElement.StopNotificationIcon();
  }
  
  public void Update() {
    if(mInfoCurrentNotificationId >= 0) {
      return;
    }
    if(mInfoNotificationInactive.Count <= 0) {
      return;
    }
    // Takes whichever id the set enumerates first, which need not be the earliest one added.
    foreach( int nextNottification in mInfoNotificationInactive )
    {
      mInfoCurrentNotificationId = nextNottification;
      break;
    }
    if( mInfoCurrentNotificationId < 0 )
    {
      return;
    }
    mInfoNotificationInactive.Remove(mInfoCurrentNotificationId);
    if(mInfoCurrentNotificationId > 0) {
      
      mInfoNotificationIgnoreInsect.Add(mInfoCurrentNotificationId);
    }
    hudElement.StartNotificationIcon();
  }
  
  public void ActivateANotification()
  {
    if( mInfoCurrentNotificationId < 0 )
    {
      return;
    }
    if(mInfoCurrentNotificationId == 0)
    {
      HUDController.showUpdradeHintPanel(miTotalXP);
    }
    else
    {
      HUDController.ShowInsectPanel( (E_BUG_TYPE)mInfoCurrentNotificationId );
    }
  }
}
