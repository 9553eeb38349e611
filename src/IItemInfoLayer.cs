/*
 * Contract for an item info layer that draws inside a parent rect at an offset and raises cancel
 * and buy events.
 */
using System;
using UnityEngine;

public interface IItemInfoLayer
{
	event EventHandler CancelInfoDialog;
	event EventHandler WeaponBuyEvent;
	void OnDraw( Rect parentRect, Vector2 v2Offset );
	void TriggerBuyMoneyItemEvent( int weaponNumbersToBuy );
	void OnDestroy();
	void OnProcess();
}
