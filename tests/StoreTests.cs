using System.IO;
using Xunit;

public class StoreTests
{
	// Main menu, then the store; the first visit shows the free-coins hint, whose close button gives 2,500 coins.
	const string kOpenStore = "frames 205\ntap 623 829\nframes 45\ntap 659 267\nframes 40\n";
	const string kGrenade = "tap 480 290\n";
	const int kWeaponGrenade = 17;

	// The first Play opens the store before the level; a weapon is unlocked, given ammo, equipped and a slot bought,
	// each for its WeaponCostData / kBuySlotPrice price. Play starts the level, whose HUD bar holds the weapon, and the
	// pause menu's Store opens the store again (no Close button in a level).
	[Fact]
	public void StoreBeforeTheLevelAndFromThePauseMenuSellsAndEquipsForItsPrices()
	{
		GameRun run = new GameRun();
		string output = run.Play("frames 205\ntap 385 318\nframes 45\ntap 659 267\nframes 40\nscreen\n"
			+ kGrenade + "tap 384 620\n"          // unlock: 250
			+ "tap 363 765\ntap 363 765\ntap 384 827\n" // 2 ammo: 2 x 50
			+ kGrenade                             // equip into the free gadget slot: use cost 50
			+ "tap 582 121\ntap 384 622\n"        // buy the next gadget slot: 50
			+ "tap 384 614\nscreen\n"             // OK
			+ "tap 666 880\nframes 100\ntap 652 840\nframes 200\ntap 136 746\nframes 200\n" // Play, loading Play, Resume
			+ "tap 696 72\nframes 30\ntap 301 746\nframes 30\nscreen"); // Pause, Store
		string[] screens = output.Split("scene ");
		Assert.Contains("\"Play\"", screens[1]);
		Assert.Contains("\"Get Gadgets\"", screens[1]);
		Assert.Contains("tex=grenade_rs_icon_on_pressed", screens[2]);
		Assert.Contains("Flurry: event mission_start", output);
		Assert.StartsWith("English_Ground", screens[3]);
		Assert.Contains("tex=grenade_rs_icon_on_idle.png", screens[3]);
		Assert.Contains("\"Get Gadgets\"", screens[3]);
		Assert.DoesNotContain("Inventory\"", screens[3]);

		Assert.Equal(2500 - 250 - 2 * 50 - 50 - 50, run.SavedCoins());
		Save save = new Save(run.SavePath);
		Assert.Equal((3, 1), save.Weapon(kWeaponGrenade));
		Assert.Equal((1, kWeaponGrenade, 3), save.DragSlot(0));
		Assert.Equal((1, -1, 0), save.DragSlot(1));
		Assert.Equal((0, -1, 0), save.DragSlot(2));
	}

	// Taking a weapon out of its slot refunds its use cost, and the save holds the empty slot with the refund.
	[Fact]
	public void RemovingAWeaponFromItsSlotRefundsAndSavesTheEmptySlot()
	{
		GameRun run = new GameRun();
		run.Play(kOpenStore + kGrenade + "tap 384 620\ntap 619 284\nframes 5\n" // unlock, close the info
			+ kGrenade + "tap 464 106\nframes 5");                               // equip, then tap the slot

		Assert.Equal(2500 - 250, run.SavedCoins());
		Assert.Equal((1, -1, 0), new Save(run.SavePath).DragSlot(0));
	}

	// With a weapon equipped, Buy Slot opens the "Unlock this slot" dialog; one Android back press closes that dialog
	// only, and the store stays open with its Close Inventory button in place.
	[Fact]
	public void BackKeyOnTheBuySlotDialogClosesOnlyTheDialog()
	{
		GameRun run = new GameRun();
		string output = run.Play(kOpenStore + kGrenade + "tap 384 620\ntap 619 284\nframes 5\n" // unlock, close the info
			+ kGrenade + "tap 582 121\nframes 5\nscreen\n"                                  // equip, Buy Slot
			+ "key Escape\nframes 30\nscreen");
		string[] screens = output.Split("scene ");

		Assert.Contains("\"Unlock this slot for 50 coins?\"", screens[1]);
		Assert.DoesNotContain("\"Unlock this slot", screens[2]);
		Assert.Contains("button [0,863 186x55] \"Close\nInventory\"", screens[2]);
	}

	// Without coins for the use cost, tapping an owned weapon shows the NeedMoreMoney prompt and nothing is charged or
	// equipped. (Phoenix Stone: unlock 1000, then 10 ammo at 150 spend the rest.)
	[Fact]
	public void EquippingWithoutCoinsShowsNeedMoreMoneyAndChangesNothing()
	{
		GameRun run = new GameRun();
		string commands = kOpenStore + "tap 95 290\ntap 384 620\n";
		for (int i = 0; i < 10; i++)
			commands += "tap 363 765\n";
		string output = run.Play(commands + "tap 384 827\nframes 5\ntap 95 290\nframes 5\nscreen");

		Assert.Contains("\"You need 150 more coins.\"", output.Split("scene ")[^1]);
		Assert.Equal(0, run.SavedCoins());
		Save save = new Save(run.SavePath);
		Assert.Equal((11, 1), save.Weapon(20));
		Assert.Equal((1, -1, 0), save.TapSlot(0));
	}

	// A coin pack and a potion go to the billing stand-in, which answers unpaid: each purchase ends cancelled and
	// nothing is credited.
	[Fact]
	public void RealMoneyPurchasesCreditNothingWhileBillingIsUnpaid()
	{
		GameRun run = new GameRun();
		string output = run.Play(kOpenStore
			+ "tap 480 747\ntap 384 620\nframes 5\n"  // 2,000 coins pack, Buy Item
			+ "tap 384 614\ntap 288 747\ntap 384 620\nframes 5\nscreen"); // OK; coin potion, Buy Item

		Assert.Contains("Billing: purchase of com.lanlevex.centipede.goldcoinpack1 cancelled", output);
		Assert.Contains("Billing: purchase of com.lanlevex.centipede.goldcoinmultiply1 cancelled", output);
		Assert.Contains("\"Purchase Cancelled\"", output.Split("scene ")[^1]);
		Assert.Equal(2500, run.SavedCoins());
		Save save = new Save(run.SavePath);
		Assert.Equal(0, save.CoinMissionCount);
	}

	// The save file (shared/GAME.md §3.6), read where the store writes.
	sealed class Save
	{
		readonly byte[] data;
		readonly int shift;

		public Save(string path)
		{
			data = File.ReadAllBytes(path);
			shift = 4 * Int(56);
		}

		int Int(int offset)
		{
			return System.BitConverter.ToInt32(data, offset);
		}

		// (ammo, upgrade level) of an owned-weapon record.
		public (int, int) Weapon(int weaponId)
		{
			for (int i = 0; i < 21; i++)
			{
				int offset = 2500 + shift + 12 * i;
				if (Int(offset) == weaponId)
					return (Int(offset + 4), Int(offset + 8));
			}
			return (-1, -1);
		}

		// (bought, weapon id, ammo) of a slot.
		public (int, int, int) TapSlot(int slot)
		{
			int offset = 2752 + shift + 9 * slot;
			return (data[offset], Int(offset + 1), Int(offset + 5));
		}

		public (int, int, int) DragSlot(int slot)
		{
			return TapSlot(3 + slot);
		}

		public int CoinMissionCount
		{
			get { return Int(2967 + shift); }
		}
	}
}
