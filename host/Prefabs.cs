// Prefab builders: for each prefab the code loads from Resources or takes from an inspector field, a GameObject with
// the component the code asks it for, and the children and fields the code reads.
using UnityEngine;
using UnityEngine.StandIn;

public static class Prefabs
{
	public static void Register()
	{
		Player.RegisterPrefab("Prefabs/Projectile", Projectile);
		Player.RegisterPrefab("Prefabs/NotificationIcon", NotificationIcon);
		Player.RegisterPrefab("Prefabs/CoinPrefab1", Coin);
		Player.RegisterPrefab("Prefabs/BotFlyEgg", BotFlyEgg);
		Player.RegisterPrefab("Prefabs/GridCell", () => Quad("GridCell", null));
		Player.RegisterPrefab("Prefabs/ExplosionEffect_LM", () => Effect("ExplosionEffect_LM"));
		Player.RegisterPrefab("Prefabs/ArrowExplosionEFF_LM", () => Effect("ArrowExplosionEFF_LM"));
		// The summary's firework camera sees only the firework's layer, which must differ from the Skybox's.
		Player.RegisterPrefab("Prefabs/Firework", () => { GameObject go = Effect("Firework"); go.layer = 8; return go; });
	}

	// ---- parts ----

	// A material showing the named art (the texture's name is what GameLogic's hi-res refinement looks up).
	public static Material NewMaterial(string texture)
	{
		Material material = new Material("Shader \"Transparent/Diffuse\" { }");
		if (texture != null)
		{
			Texture2D art = new Texture2D(1, 1);
			art.name = texture;
			material.mainTexture = art;
		}
		return material;
	}

	// A flat sprite: a quad mesh (four corner UVs, unit bounds) and a renderer with its material.
	public static GameObject Quad(string name, string texture)
	{
		GameObject go = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer));
		Mesh mesh = new Mesh();
		mesh.name = name;
		mesh.uv = new Vector2[] { new Vector2(1f, 0f), new Vector2(0f, 0f), new Vector2(1f, 1f), new Vector2(0f, 1f) };
		mesh.bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
		go.GetComponent<MeshFilter>().sharedMesh = mesh;
		go.renderer.sharedMaterial = NewMaterial(texture);
		return go;
	}

	static GameObject Child(GameObject parent, GameObject child)
	{
		child.transform.parent = parent.transform;
		return child;
	}

	// AnimComp sheets: count animations of one sprite sheet each, cols x rows frames.
	public static AnimComp.AnimCompInfo[] Animations(string texture, int count, int cols, int rows)
	{
		AnimComp.AnimCompInfo[] list = new AnimComp.AnimCompInfo[count];
		for (int i = 0; i < count; i++)
		{
			list[i] = new AnimComp.AnimCompInfo();
			list[i].mAnimMat = NewMaterial(texture);
			list[i].iCol = cols;
			list[i].iRow = rows;
			list[i].iFrames = cols * rows;
		}
		return list;
	}

	static Material[] Materials(string texture, int count)
	{
		Material[] list = new Material[count];
		for (int i = 0; i < count; i++)
			list[i] = NewMaterial(texture);
		return list;
	}

	// A short-lived effect (explosions, puffs): it removes itself.
	static GameObject Effect(string name)
	{
		GameObject go = Quad(name, null);
		go.AddComponent<SelfDestroyFxEffect>();
		return go;
	}

	static GameObject SphereCollided(GameObject go, float radius)
	{
		go.AddComponent<SphereCollider>().radius = radius;
		return go;
	}

	// ---- Resources prefabs ----

	// The gnome's shot: a collider (its size spaces the shot from its owner), a renderer, the "lightmap" child
	// whose material is tinted, and the explosion it leaves. No reload wait between its flight steps: the
	// controller restarts that wait after every step, and only a turret's owner gives its shots a first delay.
	static GameObject Projectile()
	{
		GameObject go = Quad("Projectile", "Arrow");
		go.tag = "projectile";
		go.AddComponent<BoxCollider>();
		ProjectileController controller = go.AddComponent<ProjectileController>();
		controller.fTimeToLoadAndShot = 0f;
		controller.ExplosionPrefab = Effect("ArrowExplosion");
		controller.mVolatileExplosionPrefab = Effect("VolatileExplosion");
		Child(go, Quad("lightmap", null));
		return go;
	}

	static GameObject NotificationIcon()
	{
		GameObject go = Quad("NotificationIcon", null);
		go.AddComponent<NotificationIcon>().icons = Materials("NotificationIcons", (int)global::NotificationIcon.IconType.ICON_TYPE_SIZE);
		return go;
	}

	static GameObject Coin()
	{
		GameObject go = Quad("CoinPrefab1", "hires_coin");
		go.AddComponent<DroppingCoin>();
		return go;
	}

	static GameObject BotFlyEgg()
	{
		GameObject go = Bug<BotFlyEgg>("BotflyEgg", 1, "shadow");
		go.GetComponent<BotFlyEgg>().Larva = BotFlyLarva();
		return go;
	}

	public static GameObject PlayerDie()
	{
		return Player.CreatePrefab(() =>
		{
			GameObject go = Effect("PlayerDie");
			go.AddComponent<ParticleEmitter>();
			return go;
		});
	}

	// ---- the level's inspector prefabs ----

	// A bug: its BugsBehavior class, tag enemy, a sprite with its animation sheets, a collider the gnome's shots
	// hit (they fly at height 0.5, the bugs walk at 0.3) and the named shadow children its class looks for.
	static GameObject Bug<T>(string name, int animations, params string[] children) where T : BugsBehavior
	{
		GameObject go = SphereCollided(Quad(name, name), 0.8f);
		go.tag = "enemy";
		go.transform.localScale = new Vector3(0.3f, 0.3f, 0.001f);
		go.AddComponent<AnimComp>().aAnimList = Animations(name, animations, 4, 1);
		go.AddComponent<T>().mDieEffect_Prefab = Effect(name + "Die");
		foreach (string child in children)
			Child(go, Quad(child, "shadow"));
		return go;
	}

	static GameObject BotFlyLarva()
	{
		return Bug<BotFlyLarva>("BotflyLarva", 3, "shadow_ver", "shadow_hor", "shadow_diag");
	}

	// A centipede segment: the chain (CreateCentipede) and its walk (MoveControl), tag centipede, a collider the
	// shots hit at the segments' height (0.42) whatever the segment scale (OnScreenController's 0.17).
	static GameObject Centipede()
	{
		GameObject go = SphereCollided(Quad("Centipede", "Centipede"), 1.2f);
		go.tag = "centipede";
		go.AddComponent<MoveControl>();
		go.AddComponent<CreateCentipede>();
		return go;
	}

	// A mushroom as MushroomBehavior uses it: its material arrays (indexed by health 0..3), the "m2d_" sprite
	// child whose mesh it measures and re-maps, its explosion, tag mushroom on both, and a collider on the object
	// with MushroomBehavior (the shots' raycast takes the hit object's MushroomBehavior).
	public static GameObject Mushroom()
	{
		GameObject go = SphereCollided(new GameObject("mushroom"), 0.7f);
		go.tag = "mushroom";
		go.layer = 10;
		MushroomBehavior behavior = go.AddComponent<MushroomBehavior>();
		behavior.mats = Materials("Mushroom", 4);
		behavior.poisoned_mats = Materials("Mushroom", 4);
		behavior.glow_mats = Materials("Mushroom", 4);
		behavior.glow_LM_mats = Materials("Mushroom", 4);
		behavior.glow_LMAREA_mats = Materials("Mushroom", 4);
		behavior.CloudMats = Materials("Mushroom", 4);
		behavior.MushroomExplosionPrefab = Effect("MushroomExplosion");
		GameObject sprite = Child(go, Quad("m2d_mushroom", "Mushroom"));
		sprite.tag = "mushroom";
		sprite.layer = 10;
		return go;
	}

	public static void SetBugPrefabs(GameLogic logic)
	{
		Player.CreatePrefab(() =>
		{
			logic.CentipedePrefab = Centipede();
			logic.AssissanBugPrefab = Bug<AssassinBug>("AssassinBug", 1, "shadow");
			logic.Beetle = Bug<Beetle>("Beetle", 4, "shadow", "updownshadow");
			logic.Mosquito = Bug<Mosquito>("Mosquito", 3, "shadow");
			logic.Mosquito.GetComponent<Mosquito>().LarvaPrefab = BotFlyLarva();
			logic.Spider = Bug<Spider>("Spider", 1, "shadow");
			logic.Spider.GetComponent<Spider>().SpiderWebPrefab = Quad("SpiderWeb", "SpiderWeb");
			logic.Spider.GetComponent<Spider>().SpiderWebPrefab.AddComponent<SpiderWeb>();
			logic.Flea = Bug<Flea>("Flea", 1, "shadow");
			logic.Fly = Bug<Fly>("Fly", 2);
			logic.Botfly = Bug<BotFly>("Botfly", 3);
			logic.Botfly.GetComponent<BotFly>().BotFlyEggPrefab = BotFlyEgg();
			logic.BotflyLarva = BotFlyLarva();
			logic.Bee = Bug<Bee>("Bee", 1);
			logic.MoleCricket = Bug<Flea>("MoleCricket", 1, "shadow");
			logic.Inchworm = Bug<InchWorm>("Inchworm", 8, "shadow", "shadow_diag");
			Child(logic.Inchworm, Quad("head", "Inchworm"));
			logic.Inchworm.GetComponent<InchWorm>().splashParticle = Quad("PoisonSplash", null);
			logic.Inchworm.GetComponent<InchWorm>().splashParticle.AddComponent<PoisonSplashExplosion>().aPoisonSplashEffPrefs = new GameObject[] { Effect("PoisonSplashDrop") };
			logic.DragonFly = Bug<DragonFly>("DragonFly", 2, "shadow");
			logic.Earwig = Bug<Earwig>("Earwig", 1, "shadow");
			logic.LadyBug = Bug<LadyBug>("LadyBug", 2, "bubble", "shadow");
			logic.LadyBug.tag = "ladybug";
			logic.mushroom_prefab = Mushroom();
			return logic.CentipedePrefab;
		});
	}

	// The gadgets and boosts (WeaponsManager.Init...): each prefab carries the class WeaponsManager takes from it,
	// the effect prefabs it instantiates with the components it takes from them, the children it looks up by name,
	// and the tuning values it reads from the inspector (the values its comments give where they give one).
	public static void SetWeaponPrefabs(WeaponsManager weapons)
	{
		Player.CreatePrefab(() =>
		{
			weapons.mWeaponShadowPrefab = Quad("WeaponShadow", null);

			MiniMeTurret miniMe = Weapon<MiniMeTurret>("MiniMeTurret", out weapons.mMiniMeTurret_Prefab);
			miniMe.mBullet_Prefab = Bullet<MiniMeBulletController>("MiniMeBullet");
			miniMe.mParticleEffectPrefab = ArrowTrail();
			miniMe.mBulletSpeed = 10f;
			miniMe.mAnimationTime = 1f;

			SeedsOfAC seeds = Weapon<SeedsOfAC>("SeedsOfAC", out weapons.mSeedsAC_Prefab);
			seeds.mFlower_Prefab = Quad("SeedsFlower", "SeedsFlower");
			seeds.mSeedsOfAppropriateCompositionEffect_Prefab = Effect("SeedsEffect");

			GMSunFlower sunflower = Weapon<GMSunFlower>("GMSunFlower", out weapons.mGMSunflower_Prefab);
			sunflower.mLightBeam_Prefab = LightBeam();
			sunflower.mMinimumScale = new Vector3(0.25f, 0.25f, 0.001f);
			sunflower.mMaximumScale = new Vector3(0.5f, 0.5f, 0.001f);
			sunflower.mAnimationSpeed = 100f;

			GMSnapDragon snapDragon = Weapon<GMSnapDragon>("GMSnapDragon", out weapons.mGMSnapDragon_Prefab);
			snapDragon.mDragonFlame_Prefab = Quad("DragonFlame", "DragonFlame");
			snapDragon.mMinimumScale = new Vector3(0.25f, 0.25f, 0.001f);
			snapDragon.mMaximumScale = new Vector3(0.5f, 0.5f, 0.001f);
			snapDragon.mAnimationSpeed = 100f;

			Weapon<GMBramblePatch>("GMBramblePatch", out weapons.mGMBramblePatch_Prefab).mBrambles_Prefab = Quad("Brambles", "Brambles");

			SnowPlantTurretController snowPlant = Weapon<SnowPlantTurretController>("SnowPlant", out weapons.mSnowPlant_Prefab);
			snowPlant.mSnowFieldArea_Prefab = Quad("SnowField", "SnowField");
			snowPlant.mSnowFieldArea_Prefab.AddComponent<SnowingEffectController>();
			snowPlant.mFrozenInsect_Prefab = Quad("FrozenInsect", "FrozenInsect");

			Weapon<GnomeBeamTurret>("GnomeBeamTurret", out weapons.mGnomeBeamTurret_Prefab).mLightBeam_Prefab = LightBeam();

			ClockNotWork clock = Weapon<ClockNotWork>("ClockNotWork", out weapons.mClockNotWork_Prefab);
			clock.mClockNotWorkRing_Prefab = Quad("ClockRing", "ClockRing");
			clock.mAlphaValue = 0.5f;
			clock.mAnimationTime = 1f;

			MaxiMe maxiMe = Weapon<MaxiMe>("MaxiMe", out weapons.mMaxiMe_Prefab);
			maxiMe.mLightningBolt_Prefab = Quad("LightningBolt", "LightningBolt");
			maxiMe.mTeslaCoilExplosion_Prefab = Quad("TeslaCoilExplosion", null);
			maxiMe.mTeslaCoilExplosion_Prefab.AddComponent<TeslacoilExplosion>().aTeslacoilEffPrefs = new GameObject[] { Effect("TeslaSpark") };
			maxiMe.mMaxiMeRangeShpere_Prefab = Quad("MaxiMeRange", null);
			maxiMe.mAtomicRing_Prefab = Quad("AtomicRing", "AtomicRing");
			maxiMe.mShockwave_Prefab = Quad("Shockwave", "Shockwave");
			maxiMe.mFromColor = Color.white;
			maxiMe.mToColor = Color.red;

			MercuryFlyTrap flyTrap = Weapon<MercuryFlyTrap>("MercuryFlyTrap", out weapons.mMercuryFlyTrap_Prefab);
			Child(flyTrap.gameObject, Quad("FlyTrap_Head", "FlyTrap")).AddComponent<AnimComp>().aAnimList = Animations("FlyTrap", 1, 4, 1);
			Child(flyTrap.gameObject, Quad("FlyTrap_Arm", "FlyTrap"));
			Child(flyTrap.gameObject, Quad("FlyTrap_BaseRing", "FlyTrapRing"));
			flyTrap.mSphericalRadius = 3f * Environment.gridBlkSize;
			flyTrap.mAlphaValue = 0.5f;

			LadyBugDecoy decoy = Weapon<LadyBugDecoy>("LadyBugDecoy", out weapons.mLadyBugDecoy_Prefab);
			decoy.mHeartIcon_Prefab = Quad("HeartIcon", "HeartIcon");
			decoy.mTurretShadow_Prefab = Quad("TurretShadow", "shadow");

			MushroomMan mushroomMan = Weapon<MushroomMan>("MushroomMan", out weapons.mMushroomMan_Prefab);
			mushroomMan.gameObject.AddComponent<AnimComp>().aAnimList = Animations("MushroomMan", 1, 4, 1);
			mushroomMan.mBullet_Prefab = Bullet<MushroomManBulletsController>("MushroomManBullet");
			mushroomMan.mBullet_Prefab.GetComponent<MushroomManBulletsController>().mDesctructableObjectBlockedExplosionEffect_Prefab = Effect("BlockedExplosion");
			mushroomMan.mTurretShadow_Prefab = Quad("TurretShadow", "shadow");
			mushroomMan.mParticleEffectPrefab = ArrowTrail();

			WellOiledLoader loader = Weapon<WellOiledLoader>("WellOiledLoader", out weapons.mWellOiledLoader_Prefab);
			loader.mBullet_Prefab = Bullet<WellOiledLoaderBulletController>("WellOiledLoaderBullet");
			loader.mBullet_Prefab.GetComponent<WellOiledLoaderBulletController>().mDesctructableObjectBlockedExplosionEffect_Prefab = Effect("BlockedExplosion");
			loader.mBulletSpeed = 10f;
			loader.mGapBetweenBullets = 0.5f;

			VolatilePowerSupply volatilePower = Weapon<VolatilePowerSupply>("VolatilePowerSupply", out weapons.mVolatilePowerSupply_Prefab);
			volatilePower.mBullet_Prefab = Bullet<VolatilePowerSupplyBulletsController>("VolatileBullet");
			VolatilePowerSupplyBulletsController volatileBullet = volatilePower.mBullet_Prefab.GetComponent<VolatilePowerSupplyBulletsController>();
			volatileBullet.mExplosionEffect_Prefab = Effect("VolatileExplosion");
			volatileBullet.mParticleEffect_Prefab = ArrowTrail();
			volatileBullet.mNumOfTilesInRadius = 1.5f;

			Weapon<BeamSplitter>("BeamSplitter", out weapons.mBeamSplitter_Prefab).mArrow_Prefab = Projectile();

			RubberBullets rubber = Weapon<RubberBullets>("RubberBullets", out weapons.mRubberBullets_Prefab);
			rubber.mRubberBulletsAmmoPrefab = Bullet<RubberBulletAmmoController>("RubberBullet");
			RubberBulletAmmoController rubberBullet = rubber.mRubberBulletsAmmoPrefab.GetComponent<RubberBulletAmmoController>();
			rubberBullet.mMaxNumberOfBouncesAllowed = 3;
			rubberBullet.mShadowPrefab = Quad("RubberBulletShadow", "shadow");
			rubberBullet.mDesctructableObjectBlockedExplosionEffect_Prefab = Effect("BlockedExplosion");
			rubber.mBulletSpeed = 10f;

			FireSpewer spewer = Weapon<FireSpewer>("FireSpewer", out weapons.mFireSpewer_Prefab);
			spewer.mFlameFx_Prefab = Quad("SpewerFlame", "SpewerFlame");
			spewer.mFlameRotationSpeed = 1f;

			GrenadeBomb grenade = Weapon<GrenadeBomb>("GrenadeBomb", out weapons.mGrenadeBomb_Prefab);
			grenade.mExplosionPrefab = Effect("GrenadeHit");
			grenade.mGrenadeExplosionPrefab = Quad("GrenadeExplosion", null);
			GrenadeExplosion explosion = grenade.mGrenadeExplosionPrefab.AddComponent<GrenadeExplosion>();
			explosion.ExpCorePref = Particles("ExpCore");
			explosion.ExpOuterPref = Particles("ExpOuter");
			explosion.ExpSparkPref = Particles("ExpSpark");
			explosion.ExpHeatwavePref = Particles("ExpHeatwave");
			explosion.ExpSmokePref = Particles("ExpSmoke");
			explosion.ExpLightmapPref = Particles("ExpLightmap");
			grenade.mGrenadeBombShadow_Prefab = Quad("GrenadeShadow", "shadow");
			grenade.mNumOfTilesInRadius = 3;

			DDTAirStrike airStrike = Weapon<DDTAirStrike>("DDTAirStrike", out weapons.mDDTAirstrike_Prefab);
			airStrike.mMovemenSpeed = 0.1f;
			airStrike.mAirplaneBombingEffect_Prefab = Quad("AirplaneBombing", "Airplane");
			AirAttack airAttack = airStrike.mAirplaneBombingEffect_Prefab.AddComponent<AirAttack>();
			airAttack.mExpPref = Effect("AirStrikeExplosion");
			airAttack.mJetShadowPref = Effect("JetShadow");
			airAttack.aExpPosList = new Vector3[] { new Vector3(-1f, 0f, 1f), Vector3.zero, new Vector3(1f, 0f, -1f) };

			PhoenixStone phoenix = Weapon<PhoenixStone>("PhoenixStone", out weapons.mPheonixStone_Prefab);
			phoenix.mPhoenixAnimation_Prefab = Quad("PhoenixAnimation", "Phoenix");
			phoenix.mPhoenixAnimation_Prefab.AddComponent<PhoenixStoneEffect>();
			phoenix.mMinimumScale = new Vector3(0.25f, 0.25f, 0.001f);
			phoenix.mMaximumScale = new Vector3(1f, 1f, 0.001f);
			phoenix.mMaxAnimationTime = 1f;

			FireTosser tosser = Weapon<FireTosser>("FireTosser", out weapons.mFireTosserGrenade_Prefab);
			tosser.mExplosionAndBurnPrefab = Quad("FireTosserExplosion", null);
			FireTosserExplosion burn = tosser.mExplosionAndBurnPrefab.AddComponent<FireTosserExplosion>();
			burn.ExpCorePref = Effect("FireCore");
			burn.ExpBigFlamePref = Effect("BigFlame");
			burn.ExpSmallFlamePref = Effect("SmallFlame");
			burn.ExpSmokePref = Effect("FireSmoke");
			burn.ExpLightmapPref = Effect("FireLightmap");
			burn.ExplosionBurnPref = Quad("FlameBurning", "Flame");
			burn.ExplosionBurnPref.AddComponent<FlameburningController>();
			Child(burn.ExplosionBurnPref, Quad("lightmap", null));
			tosser.mFireTosserBombPrefab = Quad("FireTosserBomb", "FireBomb");
			tosser.mGrenadeBombShadow_Prefab = Quad("GrenadeShadow", "shadow");

			GrenadeRS holyGrenade = Weapon<GrenadeRS>("GrenadeRS", out weapons.mGrenadeRS_Prefab);
			holyGrenade.mExplosionPrefab = Quad("NukeExplosion", null);
			NukeExplosion nuke = holyGrenade.mExplosionPrefab.AddComponent<NukeExplosion>();
			nuke.Nukecloud0Pref = Particles("Nukecloud0");
			nuke.Nukecloud1Pref = Particles("Nukecloud1");
			nuke.Nukecloud2Pref = Particles("Nukecloud2");
			nuke.Nukecloud3Pref = Particles("Nukecloud3");
			nuke.Nukecloud4Pref = Particles("Nukecloud4");
			nuke.Nukecloud5Pref = Particles("Nukecloud5");
			nuke.Nukecloud6Pref = Particles("Nukecloud6");
			nuke.Nukecloud7Pref = Particles("Nukecloud7");
			nuke.Nuke_LMPref = Particles("Nuke_LM");
			holyGrenade.mGrenadeBombShadow_Prefab = Quad("GrenadeShadow", "shadow");
			return weapons.mWeaponShadowPrefab;
		});
	}

	static T Weapon<T>(string name, out GameObject prefab) where T : MonoBehaviour
	{
		prefab = Quad(name, name);
		return prefab.AddComponent<T>();
	}

	// A gadget's shot: its controller, a renderer and the "lightmap" child its trail is fitted to.
	static GameObject Bullet<T>(string name) where T : MonoBehaviour
	{
		GameObject go = Quad(name, name);
		go.AddComponent<T>();
		Child(go, Quad("lightmap", null));
		return go;
	}

	// The particle trail behind a shot.
	static GameObject ArrowTrail()
	{
		GameObject go = new GameObject("ArrowTrail", typeof(ParticleEmitter), typeof(ParticleAnimator));
		go.AddComponent<ArrowEffController>();
		return go;
	}

	// One layer of an explosion: a particle emitter whose sizes the explosion scales; it removes itself.
	static GameObject Particles(string name)
	{
		GameObject go = Effect(name);
		go.AddComponent<ParticleEmitter>();
		return go;
	}

	// A beam whose material LightBeamControl animates.
	static GameObject LightBeam()
	{
		GameObject go = Quad("LightBeam", "LightBeam");
		go.AddComponent<LightBeamControl>();
		return go;
	}
}
