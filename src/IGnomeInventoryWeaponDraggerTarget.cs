/*
 * Callback interface with two EventHandler-shaped methods, one for a drag start and one for a
 * touch release.
 */
using System;

public interface IGnomeInventoryWeaponDraggerTarget
{
	void itemDragStarted(object sender,EventArgs e);
	void itemTouchReleased(object sender,EventArgs e);
}
