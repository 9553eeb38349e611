// Tests of the rules the jobs rest on, run in-process (see InProcess.cs).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("InProcess")]
public class RulesTests
{
	// Level file (shared/GAME.md §3.4) and weapon stats file (§3.5): the main menu's reader (setTotalWaves) gets the
	// waves, lives, growth and the 32-bit star scores as written, and keeps the waves in the profile; a file whose
	// stored length is not its own length is refused: both level readers throw, the weapon file loads as nothing.
	[Fact]
	public void DataFilesReadBackAsWrittenAndAWrongLengthIsRefused()
	{
		InProcess.Start();
		int[] stars = { 1000, 2000, 3000, 40000, 70000 };
		EnvironmentInfo env = LevelMetaData.getEnvironment(0, 0);
		string levelFile = Path.GetFileName(env.environmentMetaFilePath) + ".bytes";

		File.WriteAllBytes(Path.Combine(InProcess.UseOwnData(), levelFile), LevelFile(stars, 0));
		global::Environment.setTotalWaves(0, 0);
		Assert.Equal(4, env.iNumberOfWaves);
		Assert.Equal(2, env.iNumberOfPlayerLives);
		Assert.Equal(0.25f, env.fMushroomGrowthPercentage);
		Assert.Equal(stars, env.aStarRequiringScore);
		Assert.Equal(4, AutoSaveManager.Instance.getLevelWaves(0, 0));

		string data = InProcess.UseOwnData();
		File.WriteAllBytes(Path.Combine(data, levelFile), LevelFile(stars, 1));
		Assert.Throws<System.Exception>(() => global::Environment.setTotalWaves(0, 0));
		Assert.Throws<System.Exception>(() => global::Environment.initalLevelData(0, 0, true));

		File.WriteAllBytes(Path.Combine(data, "weaponsdata.bytes"), WeaponsFile(0));
		Assert.Equal(1264, FileIOManager.LoadBinaryFile("weaponsdata").Length);
		data = InProcess.UseOwnData();
		File.WriteAllBytes(Path.Combine(data, "weaponsdata.bytes"), WeaponsFile(1));
		Assert.Null(FileIOManager.LoadBinaryFile("weaponsdata"));
	}

	// The store's prices (WeaponCostData): every weapon type finds its own row (its E_WEAPON_TYPE_ORDERED entry by
	// name, as WeaponsManager maps them), an unknown type none. An upgrade (AutoSaveManager.UpgradeWeaponById) is
	// refused without the coins, charges the price of the current level, raises the use cost (a locked weapon shows
	// the level-1 use cost), and stops at level 5.
	[Fact]
	public void UpgradesChargeTheirPriceAndRaiseTheUseCostUpToLevelFive()
	{
		InProcess.Start();
		for (int type = 0; type < (int)E_WEAPON_TYPES.E_WEAPON_TOTALMAX; type++)
		{
			string name = type == 0 ? "E_WEAPON_MINIME_TURRET" : ((E_WEAPON_TYPES)type).ToString();
			Assert.Equal((int)System.Enum.Parse<E_WEAPON_TYPE_ORDERED>(name), WeaponCostData.FindWeaponIndexFrom(type));
		}
		Assert.Equal(-1, WeaponCostData.FindWeaponIndexFrom((int)E_WEAPON_TYPES.E_WEAPON_NOTDEFINED));
		Assert.Equal(-1, WeaponCostData.FindWeaponIndexFrom((int)E_WEAPON_TYPES.E_CARROT_WEAPON));

		const int kGrenade = (int)E_WEAPON_TYPES.E_WEAPON_GRENADE_BOMB;
		WeaponCostData prices = WeaponCostData.Instance;
		AutoSaveManager save = AutoSaveManager.Instance;
		int lockedUseCost = prices.GetWeaponUseCost(kGrenade);
		save.UnlockWeaponByIdForFree(kGrenade);
		Assert.Equal(lockedUseCost, prices.GetWeaponUseCost(kGrenade));
		Assert.False(save.UpgradeWeaponById(kGrenade));
		Assert.Equal(1, save.GetWeaponCurrentLevel(kGrenade));

		save.giveUserMoreMoney(100000);
		for (int level = 1; level < 5; level++)
		{
			int coins = save.getTotalCoin();
			int useCost = prices.GetWeaponUseCost(kGrenade);
			int price = prices.GetWeaponUpgradeCost(kGrenade, level);
			Assert.True(save.UpgradeWeaponById(kGrenade));
			Assert.Equal(coins - price, save.getTotalCoin());
			Assert.True(prices.GetWeaponUseCost(kGrenade) > useCost);
		}
		Assert.False(save.UpgradeWeaponById(kGrenade));
		Assert.Equal(5, save.GetWeaponCurrentLevel(kGrenade));
	}

	// An achievement is unlocked once: the first unlock sets its flag in the save and queues its popup; once held, a
	// new session's unlock queues nothing. Veteran Gnome takes 1000 defeated waves.
	[Fact]
	public void AnAchievementIsUnlockedOnceAndVeteranGnomeTakesAThousandWaves()
	{
		string savePath = InProcess.Start();
		AchievementManager achievements = AchievementManager.Instance;
		AchievementManager.unlockAchievement("", ACHIEVEMENT_TYPES.ACHIEVEMENT_GARDEN_DEFENDER);
		Assert.False(achievements.IsAchievementPopupQueueEmpty());
		using (BinaryReader reader = new BinaryReader(File.OpenRead(savePath)))
		{
			reader.BaseStream.Seek(2468 + 2 * (int)ACHIEVEMENT_TYPES.ACHIEVEMENT_GARDEN_DEFENDER, SeekOrigin.Begin);
			Assert.Equal(1, reader.ReadInt16());
		}
		achievements.ResetAchievementForSession();
		AchievementManager.unlockAchievement("", ACHIEVEMENT_TYPES.ACHIEVEMENT_GARDEN_DEFENDER);
		Assert.True(achievements.IsAchievementPopupQueueEmpty());

		AchievementManager.tryAchievementVeteranGnome(999);
		Assert.True(achievements.IsAchievementPopupQueueEmpty());
		Assert.False(AutoSaveManager.Instance.isAchievementAchieved((int)ACHIEVEMENT_TYPES.ACHIEVEMENT_VETERAN_GNOME));
		AchievementManager.tryAchievementVeteranGnome(1000);
		Assert.False(achievements.IsAchievementPopupQueueEmpty());
		Assert.True(AutoSaveManager.Instance.isAchievementAchieved((int)ACHIEVEMENT_TYPES.ACHIEVEMENT_VETERAN_GNOME));
	}

	// The centipede (MoveControl) on the first level: killing a middle segment splits the chain there, and the
	// segment behind it becomes the head of the rest; a head blocked by a mushroom steps one row down and turns back.
	[Fact]
	public void AKilledSegmentSplitsTheCentipedeAndAMushroomTurnsTheHeadDownARow()
	{
		InProcess.StartFirstLevel();
		Player.RunFrames(40);
		MoveControl[] chain = Player.FindAll<MoveControl>().OrderBy(s => int.Parse(s.name.Split('_')[2])).ToArray();
		Assert.True(chain.Length > 5);

		MoveControl.killCentipedeSegment(chain[3].gameObject, false);
		Assert.True(chain[0].isHead());
		Assert.Null(chain[2].follower);
		Assert.True(chain[4].isHead());
		Assert.Same(chain[4], chain[5].leader);

		Vector2Int start = chain[4].getFollowerGoal();
		Assert.Equal(BehaviorStructs.MoveDir.RIGHT, chain[4].getMovingDirection());
		Assert.NotNull(MushroomBehavior.dropMushroom(start.x + 3, start.y, Quaternion.identity));
		for (int i = 0; i < 60 && chain[4].getFollowerGoal().y == start.y; i++)
			Player.RunFrame();
		Assert.Equal(new Vector2Int(start.x + 2, start.y - 1), chain[4].getFollowerGoal());
		Assert.Equal(BehaviorStructs.MoveDir.LEFT, chain[4].getMovingDirection());
	}

	// An extra head (CentipedeSpawnStrategy.spawnExtraHead, three segments) on the first level: shooting down all
	// three of its segments counts one centipede killed, not three.
	[Fact]
	public void AnExtraHeadShotDownCountsOneCentipedeKill()
	{
		GameLogic game = InProcess.StartFirstLevel();
		Player.RunFrames(40);
		CentipedeSpawnStrategy strategy = (CentipedeSpawnStrategy)typeof(CentipedeSpawnStrategy)
			.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		int kills = game.GenericUserProfile.iCentipedeKilled;
		strategy.spawnExtraHead();
		int group = Player.FindAll<MoveControl>().Max(s => s.groupid);
		MoveControl[] extraHead = Player.FindAll<MoveControl>().Where(s => s.groupid == group).ToArray();
		Assert.Equal(3, extraHead.Length);

		foreach (MoveControl segment in extraHead)
			MoveControl.killCentipedeSegment(segment.gameObject, false, true);
		Assert.Equal(kills + 1, game.GenericUserProfile.iCentipedeKilled);
	}

	// The survival multiplier on the first level, the gnome standing still until the bugs get it: it grows by 0.1
	// after each 10 s of play, and a death drops it back to 1.0 while the level keeps the best reached.
	[Fact]
	public void SurvivalMultiplierGrowsEveryTenSecondsAndDeathResetsIt()
	{
		GameLogic game = InProcess.StartFirstLevel();
		GnomeController gnome = GameLogic.sGnomeController;
		float multiplier = 1f, best = 1f, lastStep = Time.time;
		int lives = gnome.mPlayerLifeCount;
		bool reset = false;
		for (int frame = 0; frame < 3000 && !reset; frame++)
		{
			Player.RunFrame();
			float now = game.getCurrentSurvivalMultiplier();
			if (gnome.mPlayerLifeCount < lives)
			{
				best = Mathf.Max(best, multiplier);
				reset = multiplier > 1f;
				Assert.Equal(1f, now);
				Assert.Equal(best, game.GetMaxSurvivalMultiplier());
				lives = gnome.mPlayerLifeCount;
			}
			else if (now != multiplier)
			{
				Assert.Equal(multiplier + 0.1, now, 4);
				Assert.True(Time.time - lastStep > 9.9f, "a step after " + (Time.time - lastStep) + " s");
				lastStep = Time.time;
			}
			multiplier = now;
		}
		Assert.True(reset, "no death after the multiplier grew");
	}

	// The survival multiplier on the HUD (HUDElement), first level: when it steps up to X1.1 the new value shrinks
	// into place, and a second later the resting "X1.1" text comes back beside it; both are drawn at a visible size.
	[Fact]
	public void TheSteppedUpSurvivalMultiplierStaysVisibleOnTheHud()
	{
		GameLogic game = InProcess.StartFirstLevel();
		for (int frame = 0; frame < 600 && game.getCurrentSurvivalMultiplier() < 1.05f; frame++)
			Player.RunFrame();
		Assert.Equal(1.1f, game.getCurrentSurvivalMultiplier(), 4);

		Player.RunFrames(45);
		DrawRecord[] shown = Player.Drawn.Where(record => record.Text == "X1.1").ToArray();
		Assert.Equal(2, shown.Length);
		Assert.All(shown, record => Assert.True(record.Rect.width > 0 && record.Rect.height > 0, "drawn as " + record));
	}

	// Inchworms (InchWorm) coming onto the first level: each starts on a column of the field (6 to 26), so a moment
	// later every one is still crawling, the ones entering at the right edge too.
	[Fact]
	public void InchwormsStartOnTheFieldAndCrawlOn()
	{
		GameLogic game = InProcess.StartFirstLevel();
		Player.RunFrames(40);
		typeof(BugsBehavior).GetField("random", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new System.Random(1));
		InchWorm[] worms = Enumerable.Range(0, 12)
			.Select(i => GameLogic.InternalInstantiate(game.Inchworm, E_BUG_TYPE.BUG_INCHWORM).GetComponent<InchWorm>()).ToArray();
		Player.RunFrames(10);
		Assert.All(worms, worm => Assert.True(worm.gameObject.active, "a worm gone at " + worm.transform.position));
	}

	// The gnome dragged along its row to the right edge of the first level (column 25), then to the left (column 7),
	// firing: each shot (ProjectileController) goes back to the gnome as it passes the top of the field, row 50, in
	// both columns.
	[Fact]
	public void TheGnomesShotComesBackAtTheTopRowInEveryColumn()
	{
		InProcess.StartFirstLevel();
		Player.RunFrame();
		List<Vector2Int> resets = new List<Vector2Int>();
		foreach (ProjectileController shot in Player.FindAll<ProjectileController>())
			shot.PositionNeedReset += (sender, e) => resets.Add(BehaviorStructs.pointToIndexInt(shot.transform.position));
		Player.TouchDown(348, 793);
		foreach (int x in new[] { 700, 50 })
		{
			Player.TouchMove(x, 793);
			Player.RunFrames(45);
		}
		Assert.Contains(resets, cell => cell.x == 25);
		Assert.Contains(resets, cell => cell.x == 7);
		Assert.All(resets, cell => Assert.True(cell.y >= 49 && cell.y <= 51, "back at row " + cell.y + " in column " + cell.x));
	}

	// The gnome dies on the first level and the game starts slowing down; the player leaves for the main menu (as
	// the pause menu's Level Select does: OnLevelEnded, then the menu scene) before it has slowed fully and plays
	// the first level again: there the gnome's death slows the game again, by 0.02 a frame.
	[Fact]
	public void LeavingTheLevelWhileTheGameSlowsLetsTheNextLevelSlowDownToo()
	{
		GameLogic game = InProcess.StartFirstLevel();
		game.OnGnomeDied(null, System.EventArgs.Empty);
		Player.RunFrames(3);
		game.OnLevelEnded();
		Player.LoadScene(CommonData.ksMainMenuScene);
		Player.RunFrame();

		Player.LoadScene(LevelMetaData.getEnvironment(0, 0).environmentName);
		Player.RunFrame();
		GameLogic.sGameLogic.enableLogic(true);
		GameLogic.SpeedScaleFactor = 1f;
		GameLogic.sGameLogic.OnGnomeDied(null, System.EventArgs.Empty);
		Player.RunFrames(20);
		Assert.True(GameLogic.SpeedScaleFactor < 0.7f, "speed " + GameLogic.SpeedScaleFactor + " 20 frames after the death");
	}

	// A spider's web laid where the gnome stands holds it: dragged, it does not move. The fire tosser's burn
	// (SpiderWeb.ClearSpiderWebs) takes the web away; seconds later the gnome can be dragged again.
	[Fact]
	public void AGnomeHeldByABurntWebCanBeDraggedAgain()
	{
		GameLogic game = InProcess.StartFirstLevel();
		CommonData.sForceNotDie = true; // no bug ends the wait (cleared when a level starts)
		Player.RunFrames(150); // a web holds the gnome only after the level's first 5 s
		Transform gnome = GameLogic.sGnomeController.transform;
		Vector3 start = gnome.position;
		Object.Instantiate(game.Spider.GetComponent<Spider>().SpiderWebPrefab, start, Quaternion.identity);
		Player.RunFrames(3);
		Player.TouchDown(348, 793);
		Player.TouchMove(348, 880);
		Player.RunFrames(10);
		Player.TouchUp(348, 880);
		Assert.Equal(start, gnome.position);

		Vector2Int web = BehaviorStructs.pointToIndexInt(start);
		SpiderWeb.ClearSpiderWebs(web.x - 1, web.y - 1, 2, 2);
		Player.RunFrames(120);
		Player.TouchDown(348, 793);
		Player.TouchMove(348, 880);
		Player.RunFrames(10);
		Assert.True(gnome.position.z < start.z, "the gnome stayed at " + gnome.position);
	}

	// A gadget dragged from the HUD bar goes down on the block under the finger: held over a free block (20, 41)
	// whose row below holds a mushroom, its shadow shows there; let go, the grenade is placed and its slot runs.
	// Retried (the pause menu's Retry) while the grenade is still in the air, the level clears it without a fault.
	[Fact]
	public void ADraggedGadgetGoesDownOnTheFreeBlockUnderTheFinger()
	{
		GameLogic game = InProcess.StartFirstLevel(() => AutoSaveManager.Instance.SetFavoriteWeaponForSlot(3, (int)E_WEAPON_TYPES.E_WEAPON_GRENADE_BOMB));
		Player.RunFrames(3);
		Assert.True(Environment.isPlacableBlock(20, 41) && Environment.hasMushroom(20, 40));
		Vector2 finger = DragGadgetOver(20, 41);
		GameObject shadow = Player.FindAll().First(go => go.name.StartsWith("WeaponShadow") && go.renderer.enabled);
		Assert.Equal(new Vector2Int(20, 41), BehaviorStructs.pointToIndexInt(shadow.transform.position));
		Player.TouchUp(finger.x, finger.y);
		Player.RunFrames(3);
		Assert.Contains(Player.Drawn, record => record.ToString() == kSlotRunning);
		game.restartLevel();
	}

	// A fire tosser let go over the field burns for its life (10 s); then its slot cools down and comes back, with
	// no fault on the way.
	[Fact]
	public void AFireTosserBurnsOutAndItsSlotComesBack()
	{
		InProcess.StartFirstLevel(() => AutoSaveManager.Instance.SetFavoriteWeaponForSlot(3, (int)E_WEAPON_TYPES.E_WEAPON_FIRE_TOSSER));
		CommonData.sForceNotDie = true;
		Player.RunFrames(3);
		Vector2 finger = DragGadgetOver(20, 30);
		Player.TouchUp(finger.x, finger.y);
		Player.RunFrames(3);
		Assert.Contains(Player.Drawn, record => record.ToString() == kSlotRunning);
		Player.RunFrames(600);
		Assert.DoesNotContain(Player.Drawn, record => record.ToString() == kSlotRunning);
		Assert.DoesNotContain(Player.Log, line => line.Contains("Exception"));
	}

	const string kSlotRunning = "sprite [421,904 100x100] tex=icondrag_disabled_overlay.png";

	// Takes the gadget in the HUD bar's first drag slot and holds it over the block; returns where the finger is.
	static Vector2 DragGadgetOver(int x, int y)
	{
		Vector3 block = Camera.mainCamera.WorldToScreenPoint(BehaviorStructs.getGridPoint(x, y));
		Player.TouchDown(471, 954);
		Player.RunFrames(2);
		Player.TouchMove(block.x, 1024 - block.y);
		Player.RunFrames(2);
		return new Vector2(block.x, 1024 - block.y);
	}

	// A dragonfly starts at (15, 48) lifted by half the step toward the camera (DragonFly.getGridPoint), so it
	// flies in front of the ground objects: the first one of a run too, before any other dragonfly has worked the
	// step out.
	[Fact]
	public void TheFirstDragonflyFliesAsHighAsTheNext()
	{
		GameLogic game = InProcess.StartFirstLevel();
		typeof(DragonFly).GetField("toCameraShift", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Vector3.zero);
		BugsBehavior first = GameLogic.InternalInstantiate(game.DragonFly, E_BUG_TYPE.BUG_DRAGONFLY).GetComponent<BugsBehavior>();
		Player.RunFrame();
		BugsBehavior next = GameLogic.InternalInstantiate(game.DragonFly, E_BUG_TYPE.BUG_DRAGONFLY).GetComponent<BugsBehavior>();
		Player.RunFrame();
		Assert.True(next.fBugHeight > BehaviorStructs.getGridPoint(15, 48).y);
		Assert.Equal(next.fBugHeight, first.fBugHeight);
	}

	// The plainest level (§3.4, §6): one centipede spawn tile, the centipede's bug record, one centipede start, then
	// the settings (4 waves, 2 lives, 25% growth, these star scores); the stored length is the file's length plus
	// lengthError.
	static byte[] LevelFile(int[] stars, int lengthError)
	{
		MemoryStream stream = new MemoryStream();
		BinaryWriter w = new BinaryWriter(stream);
		foreach (int field in new[] { 88 + lengthError, 0, 3 * 1 + 2, 16, 13, 0, 0, 1 })
			w.Write((ushort)field);
		w.Write(new byte[] { 7, 1, 15 });
		w.Write((ushort)1);
		w.Write((byte)28); w.Write(1f); w.Write((byte)1); w.Write((byte)1); w.Write(0f); w.Write((byte)1); w.Write(0f);
		w.Write((byte)10); w.Write((byte)15); w.Write((byte)1); w.Write((ushort)0); w.Write(1f); w.Write(0.1f);
		w.Write((ushort)4); w.Write((ushort)2); w.Write(25f);
		foreach (int score in stars)
			w.Write(score);
		w.Write(120); w.Write(1f);
		w.Write((ushort)0);
		return stream.ToArray();
	}

	// 21 weapons x 5 levels of {life, scale, rate} after the length and version fields.
	static byte[] WeaponsFile(int lengthError)
	{
		byte[] file = new byte[4 + 21 * 60];
		System.BitConverter.GetBytes((ushort)(file.Length + lengthError)).CopyTo(file, 0);
		file[2] = 1;
		return file;
	}
}
