// Scene builders: each makes only the objects, names, tags and components that the game's code looks up in that
// scene, and sets the inspector fields the code reads and never sets.
using UnityEngine;
using UnityEngine.StandIn;

public static class Scenes
{
	public static void Register()
	{
		Player.RegisterScene(CommonData.ksMainMenuScene, BuildMainMenu);
		Player.RegisterScene("CentipedeLevelSummary", BuildLevelSummary);
	}

	static GameObject MainCamera()
	{
		GameObject camera = new GameObject("Main Camera", typeof(Camera));
		camera.tag = "MainCamera";
		return camera;
	}

	// CentipedeMainFE: the Main Camera carries UILogic (CheatMenu and AutoSaveManager reach it through the camera).
	static void BuildMainMenu()
	{
		MainCamera().AddComponent<UILogic>();
	}

	// CentipedeLevelSummary: LevelSummaryLogic renders after the camera (OnPostRender); the Skybox's material is read.
	static void BuildLevelSummary()
	{
		MainCamera().AddComponent<LevelSummaryLogic>();
		GameObject skybox = new GameObject("Skybox", typeof(MeshRenderer));
		skybox.renderer.material = new Material("Skybox");
	}
}
