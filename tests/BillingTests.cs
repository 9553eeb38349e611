// A real-money purchase that the billing service reports paid, run in-process (see InProcess.cs).
using System.IO;
using UnityEngine.StandIn;
using Xunit;

[Collection("InProcess")]
public class BillingTests
{
	// With the billing stand-in set to succeed, the 2,000 coins pack bought in the store (from the main menu) is
	// handled by its product's handler (AppStoreItemInfoHandler.GetHandler): the pack's coins are credited to the
	// profile and its save, and the "transaction finished" prompt shows.
	[Fact]
	public void APaidCoinPackCreditsItsCoinsAndShowsTheTransactionFinishedPrompt()
	{
		string savePath = InProcess.Start();
		GameHost.Setup();
		AndroidMarketBillingWrapper.TestSetSucceeds(true);
		try
		{
			GameHost.Start();
			Player.RunFrames(205);
			Tap(623, 829); // Store
			Player.RunFrames(45);
			Tap(659, 267); // close the free-coins hint
			Player.RunFrames(40);
			int coins = AutoSaveManager.Instance.getTotalCoin();
			Tap(480, 747); // the 2,000 coins pack
			Tap(384, 620); // Buy Item
			Player.RunFrames(5);

			var pack = (CommonData.AppStoreItemInfo)CommonData.kAppStopItems[E_EXTRA_STORE_ITEMS_TYPE.E_EXTRA_STORE_ITEM_CENTIGLYPH_PACK_1];
			Assert.Equal(coins + pack.iGnomeros, AutoSaveManager.Instance.getTotalCoin());
			using (BinaryReader reader = new BinaryReader(File.OpenRead(savePath)))
			{
				reader.ReadSingle();
				Assert.Equal(coins + pack.iGnomeros, reader.ReadSingle());
			}
			Assert.Contains(Player.Drawn, record => record.Text == "Purchase Complete");
			Assert.Contains(Player.Drawn, record => record.Text == "You bought a 2,000 Coins.");
		}
		finally
		{
			AndroidMarketBillingWrapper.Reset();
		}
	}

	// As the start program's tap: runs frames until the tap reached the game.
	static void Tap(float x, float y)
	{
		Player.Tap(x, y);
		do
			Player.RunFrame();
		while (Player.InputPending);
	}
}
