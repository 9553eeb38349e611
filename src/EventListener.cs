/*
 * Single-method listener interface that receives events as plain EventArgs.
 */
using System;

public interface EventListener
{
	void HandleEvent(EventArgs arg);
}
