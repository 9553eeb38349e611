/*
 * UI layer that also raises an event when the info layer ends.
 */
using System;

public interface IUIInfoLayer : IUILayer
{
	event EventHandler EndInfoLayer;
}
