// Prefab builders: for each prefab the code loads from Resources or takes from an inspector field, a GameObject with
// the component the code asks it for.
using UnityEngine;
using UnityEngine.StandIn;

public static class Prefabs
{
	public static void Register()
	{
	}
}
