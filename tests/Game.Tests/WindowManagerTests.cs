// WindowManager as the dialog flows use it, here the store's: a group opened by name, the stack that a flow goes
// forward on (Add) and back on (popLastDialog), a dialog put under the one on the screen (insert, as HouseNaviBar's
// arrows do), and isShowing while a flow runs.
using Xunit;

namespace Game.Tests
{
	public class WindowManagerTests
	{
		[Fact]
		public void storeGoesForwardAndBackOnTheStack()
		{
			using (GameHarness h = new GameHarness())
			{
				h.startToVillage();
				WindowManager windowManager = WindowManager.getRuntime();
				StoreDialogs store = windowManager.storeDialogs;
				Assert.False(windowManager.isShowing());

				windowManager.open("storeDialogs", StoreDialogs.StoreDialogEntry.shop);
				Assert.True(windowManager.isShowing());
				Assert.False(store.storeDialog.isHiding());

				store.cashStore.turnOn();	// the store adds the soul stone shop and goes on to it
				Assert.True(h.runUntil(() => !store.soulStoneShopDialog.isHiding(), 300));
				Assert.True(store.storeDialog.isHiding());

				store.back.turnOn();		// the shop pops itself: the store again
				Assert.True(h.runUntil(() => !store.storeDialog.isHiding(), 300));
				Assert.True(store.soulStoneShopDialog.isHiding());
				Assert.True(windowManager.isShowing());

				store.exit.turnOn();		// leaving clears the stack
				// One step is enough for exit to hide the store and clear the stack.
				h.run(1);
				Assert.True(store.storeDialog.isHiding());
				Assert.False(windowManager.isShowing());
				// Exit cleared the stack, so there is no last dialog left to reopen and nothing
				// shows.
				windowManager.openLastDialog();
				Assert.False(windowManager.isShowing());
			}
		}

		[Fact]
		public void insertedDialogShowsWhenTheFlowGoesBack()
		{
			using (GameHarness h = new GameHarness())
			{
				h.startToVillage();
				WindowManager windowManager = WindowManager.getRuntime();
				StoreDialogs store = windowManager.storeDialogs;
				// Entering at cashStore puts the shop first on the stack, with no store dialog
				// beneath it.
				windowManager.open("storeDialogs", StoreDialogs.StoreDialogEntry.cashStore);
				Assert.True(h.runUntil(() => !store.soulStoneShopDialog.isHiding(), 300));

				// The exchange goes under the shop on the screen, so the next back shows it
				// instead of closing the flow.
				windowManager.insert("storeDialogs", StoreDialogs.StoreDialogEntry.tokenStore);
				store.back.turnOn();
				Assert.True(h.runUntil(() => !store.soulStoneExchangeDialog.isHiding(), 300));
				Assert.True(store.soulStoneShopDialog.isHiding());

				store.back.turnOn();		// the shop was popped: nothing is left under the exchange
				h.run(1);
				Assert.True(store.soulStoneExchangeDialog.isHiding());
				Assert.False(windowManager.isShowing());
			}
		}
	}
}
