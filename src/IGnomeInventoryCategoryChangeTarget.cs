/*
 * Callback interface whose one method matches the standard EventHandler signature, for category
 * changes.
 */
using System;

public interface IGnomeInventoryCategoryChangeTarget
{
	void OnCategoryChanged( object sender, EventArgs e );
}
