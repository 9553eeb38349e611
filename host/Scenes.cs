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
		for (int level = 0; level < LevelMetaData.levelsMeta.Count; level++)
		{
			for (int env = 0; env < LevelMetaData.levelsMeta[level].environments.Count; env++)
			{
				int levelId = level, envId = env;
				Player.RegisterScene(LevelMetaData.levelsMeta[level].environments[env].environmentName, () => BuildLevel(levelId, envId));
			}
		}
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

	// The camera looks along the grid's rows (+x+z) tilted down 30 degrees (the angle of GnomeController.projRot),
	// orthographic; it frames columns 6..26 across the 768 pixels and rows 1..50 from just above the 100-pixel
	// HUD bar to the top.
	static readonly Vector3 kLevelCameraPosition = new Vector3(-15.1f, 10.6f, -15.1f);
	static readonly Quaternion kLevelCameraRotation = Quaternion.Euler(30f, 45f, 0f);

	// A level scene (GAME.md 2.3): the camera with the game logic, the gnome, the field with the level's mushrooms,
	// the ground that touches are cast onto, the HUD objects and the UIToolkit atlases.
	static void BuildLevel(int levelId, int envId)
	{
		EnvironmentInfo env = LevelMetaData.getEnvironment(levelId, envId);

		GameObject camera = MainCamera();
		camera.transform.position = kLevelCameraPosition;
		camera.transform.rotation = kLevelCameraRotation;
		camera.camera.orthographic = true;
		camera.camera.orthographicSize = 3f;
		// WeaponsManager updates before GameLogic, which hands out the touches: a grenade thrown on a release
		// gets its Start (its life) before WeaponsManager first checks whether it is spent.
		Prefabs.SetWeaponPrefabs(camera.AddComponent<WeaponsManager>());
		GameLogic logic = camera.AddComponent<GameLogic>();
		logic.CurrentLevel_ID = levelId;
		logic.CurrentEnvironment_ID = envId;
		Prefabs.SetBugPrefabs(logic);
		camera.AddComponent<InGameHUD>();

		GameObject gnome = new GameObject("Player", typeof(MeshRenderer), typeof(AnimComp), typeof(OnScreenController));
		gnome.tag = "Player";
		gnome.renderer.sharedMaterial = Prefabs.NewMaterial("Gnome");
		gnome.GetComponent<AnimComp>().aAnimList = Prefabs.Animations("Gnome", 5, 4, 1);
		GnomeController gnomeController = gnome.AddComponent<GnomeController>();
		gnomeController.mPlayerDiePrefab = Prefabs.PlayerDie();
		gnomeController.mProperty_DraggableRegionWidth = 200f;
		gnomeController.mProperty_DraggableRegionHeight = 200f;

		GameObject plane = new GameObject("Plane");
		PlaceMushrooms(env, plane.transform, kLevelCameraRotation * Quaternion.Euler(0f, 180f, 0f));

		// The field's top at the grid's height (Environment.initialWaypoint puts the cells at y 0.6), thin enough
		// that shots flying at y 0.5 pass under it.
		BoxCollider ground = new GameObject("GoundForRaycast", typeof(BoxCollider)).GetComponent<BoxCollider>();
		ground.center = new Vector3(-2.5f, 0.575f, -2.5f);
		ground.size = new Vector3(20f, 0.05f, 20f);

		GameObject hud = new GameObject("HUD", typeof(HUDController));
		new GameObject("background").transform.parent = hud.transform;

		GameObject hudElements = new GameObject("HUDElements");
		HUDElement hudElement = hudElements.AddComponent<HUDElement>();
		hudElement.aUITextToolkit = Atlas("HUDText", hudElements.transform);
		hudElement.aUIBlueTextToolkit = Atlas("HUDBlueText", hudElements.transform);
		hudElement.aUIIconToolkit = Atlas("HUDIcons", hudElements.transform);

		GameObject ui = new GameObject("UI");
		Atlas("UIPlayerIcons", ui.transform);
		Atlas("UIText", ui.transform);
		Atlas("UIWeaponPlaceHolders", ui.transform);

		GameObject skybox = new GameObject("Skybox", typeof(MeshRenderer));
		skybox.renderer.sharedMaterial = Prefabs.NewMaterial(env.environmentName + "_BG_ALL");
	}

	// A UIToolkit object reading its atlas description Resources/UIAtlas/<name>.
	static UIToolkit Atlas(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		UIToolkit toolkit = go.AddComponent<UIToolkit>();
		toolkit.texturePackerConfigName = "UIAtlas/" + name;
		return toolkit;
	}

	// The scene's mushrooms are the level file's mushroom tiles (Environment.initalLevelData drops them itself only
	// on a restart), placed as MushroomBehavior.dropMushroom places a mushroom: on the cell, at height 0.42, facing
	// the camera, named "<kind>mushroom_med_<x>_<y>" for Environment.UpdateObjectsMap.
	static void PlaceMushrooms(EnvironmentInfo env, Transform plane, Quaternion facingCamera)
	{
		byte[] data = ((TextAsset)Resources.Load(env.environmentMetaFilePath, typeof(TextAsset))).bytes;
		Environment.initialWaypoint();
		int tiles = data[14] + data[15] * 256;
		for (int i = 0; i < tiles; i++)
		{
			E_TILE_TYPE type = (E_TILE_TYPE)data[16 + i * 3];
			int x = data[16 + i * 3 + 2];
			int y = 50 - data[16 + i * 3 + 1] + 1;
			string prefix;
			if (type == E_TILE_TYPE.TILE_MUSHROOM)
				prefix = "";
			else if (type == E_TILE_TYPE.TILE_POISONED_MUSROOM)
				prefix = "poison_";
			else if (type == E_TILE_TYPE.TILE_GLOWING_MUSHROOM)
				prefix = "glowing_";
			else
				continue;
			Vector3 position = Environment.getBlock(x, y).pos;
			position.y = 0.42f;
			GameObject mushroom = Prefabs.Mushroom();
			mushroom.name = prefix + "mushroom_med_" + x + "_" + y;
			mushroom.transform.position = position;
			mushroom.transform.rotation = facingCamera;
			mushroom.transform.localScale = MushroomBehavior.mOriginalMushroomScale;
			mushroom.transform.parent = plane;
			mushroom.GetComponent<MushroomBehavior>().mGlowing = type == E_TILE_TYPE.TILE_GLOWING_MUSHROOM;
		}
	}
}
