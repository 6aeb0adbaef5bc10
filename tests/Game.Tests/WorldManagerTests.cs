/*
 * Drives world management and the menu through WorldManager, the world list, its delete dialog,
 * teleporting, purchase keys and label preferences. Worlds are created on disk by name, seed and
 * mode, and listed, loaded and deleted by name. TeleportTo and LoadWorld switch TerrainLoader to
 * another world, which updates the static GlobalPersistence and the Exploring flag. Billing events
 * are raised through MoVendAndroidManager and reach MenuActions through an IAPListener. Dispose
 * clears GlobalPersistence because it is static and would otherwise carry over between tests.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>Worlds and the menu (jobs 6-9, 51, 58): WorldManager, the world list and its delete dialog, purchases.</summary>
public class WorldManagerTests : IDisposable
{
	public WorldManagerTests() { EngineHost.Reset(); }
	public void Dispose() { EngineHost.Reset(); TerrainLoader.GlobalPersistence = null; }

	static WorldManager Manager()
	{
		WorldManager manager = new GameObject("Worlds").AddComponent<WorldManager>();
		manager.iap = manager.gameObject.AddComponent<IAPManager>();
		return manager;
	}

	[Fact]
	public void WorldsAreCreatedListedLoadedAndDeleted()
	{
		WorldManager manager = Manager();
		// The '*' in the name is listed as a space, so the world appears as "My World".
		manager.Create("My*World", "seed 1", "Exploring");
		manager.Create("Other", "seed 2", "Survival");
		WorldManager.WorldDescription mine = manager.List().Find(w => w.name == "My World");
		Assert.Equal("seed 1", mine.seed);
		Assert.True(mine.exploringMode);
		Assert.False(mine.provisioned);
		Assert.Equal("seed 2", manager.Load("Other").seed);
		Assert.Equal("Survival", manager.Load("Other").LoadString("mode"));
		manager.Delete("Other");
		Assert.Single(manager.List());
		// Deleting a world that no longer exists throws, and so does creating one whose name is
		// made only of rejected characters.
		Assert.Throws<DirectoryNotFoundException>(() => manager.Delete("Other"));
		Assert.Throws<Exception>(() => manager.Create("*?!", "seed 3", "Survival"));
	}

	[Fact]
	public void TeleportToSwitchesTheWorldAndExploringFollowsItsMode()
	{
		GameObject player = new GameObject("Player");
		player.tag = "Player";
		GameSettings settings = Scene.Settings();
		PlayerHealth health = Scene.Health(player, settings);
		TerrainLoader terrain = Scene.Terrain(player.transform);
		terrain.manager = Manager();
		terrain.manager.Create("Far Away", "far", "Exploring");
		player.AddComponent<TerrainAwareSpawner>().terrain = terrain;
		WorldTeleportTool tool = new GameObject("Staff").AddComponent<WorldTeleportTool>();
		tool.terrain = terrain;
		tool.settings = settings;
		tool.player = player;
		tool.guiShaking = health.guiShaking;
		tool.needMana = 20;
		tool.playerMana = player.AddComponent<PlayerMana>();
		tool.playerMana.enabled = false;
		tool.playerMana.equipment = health.equipment;
		tool.playerMana.manaIcons = Scene.Icons(10);
		tool.inventoryCollector = player.AddComponent<InventoryCollector>();
		tool.inventory = Scene.Panels();
		tool.inventory.enabled = false;
		EngineHost.Step(0.02f);
		Assert.False(TerrainLoader.Exploring);
		tool.TeleportTo("Far Away");
		EngineHost.Run(2);
		// curMana ends at 80 after a teleport that needs 20 mana.
		Assert.Equal(80, tool.playerMana.curMana);
		Assert.Equal("far", TerrainLoader.GlobalPersistence.seed);
		Assert.Equal("far", terrain.world.persistence.seed);
		// Both the static and the world's persistence now carry the new seed, and Exploring
		// follows the new world's mode.
		Assert.True(TerrainLoader.Exploring);
	}

	[Fact]
	public void AQuickSwitchLeavesNoChunkOfTheOldWorldShown()
	{
		Transform player = new GameObject("Player").transform;
		TerrainLoader terrain = Scene.Terrain(player);
		terrain.manager = Manager();
		terrain.manager.Create("Far Away", "far", "Survival");
		// The old world loads its chunks, but only two frames run: the rest wait on FGWorker.
		Assert.True(SpinWait.SpinUntil(() => terrain.world.ChunkCount > 0 && terrain.world.Pending() == 0, 10000));
		EngineHost.Run(0.1f);
		player.position = new Vector3(1000.5f, 0, 0.5f);
		terrain.LoadWorld("Far Away");
		Scene.Settle(terrain);
		var shown = (ChunkLoader[])UnityEngine.Object.FindObjectsOfType(typeof(ChunkLoader));
		Assert.NotEmpty(shown);
		// The player is at x 1000, whose chunk origin is 992. Every chunk shown starts at x 960 or
		// more, so none of the old world's chunks near x 0 remain.
		Assert.All(shown, c => Assert.True(c.chunk.Origin.X >= 960));
	}

	static Transform Row(UIWorldStorage list, string name)
	{
		// Rows are matched by their label text.
		foreach (Transform row in list.transform)
			if (row.GetComponent<UILabel>().text == name)
				return row;
		return null;
	}

	[Fact]
	public void TheDeleteDialogDeletesTheWorldAndRefreshesTheList()
	{
		WorldManager manager = Manager();
		manager.Create("Alpha", "a", "Survival");
		manager.Create("Beta", "b", "Survival");
		GameObject menu = new GameObject("Settings");
		menu.tag = "Settings";
		MenuActions actions = menu.AddComponent<MenuActions>();
		actions.questionLable = new GameObject("Question Label").AddComponent<UILabel>();
		actions.question = new GameObject("Question");
		actions.question.active = false;
		WorldRemuver remover = actions.question.AddComponent<WorldRemuver>();
		remover.worldManager = manager;
		remover.menuAction = menu;
		UIWorldStorage list = remover.worldList = new GameObject("World List").AddComponent<UIWorldStorage>();
		list.worldManager = manager;
		GameObject template = new GameObject("Row");
		template.AddComponent<MenuCross>().label = template.AddComponent<UILabel>();
		list.template = EngineHost.MakePrefab(template);
		EngineHost.Run(0.1f);
		Assert.Equal(2, list.transform.childCount);

		// Clicking a row's cross opens the question with that world's name.
		Row(list, "Beta").SendMessage("OnClick");
		Assert.True(actions.question.active);
		Assert.Contains("Beta", actions.questionLable.text);
		actions.question.SendMessage("DeleteWorld");
		EngineHost.Run(0.5f);
		// Deleting hides the question, removes the world and rebuilds the list with one row.
		Assert.False(actions.question.active);
		Assert.Equal("Alpha", manager.List()[0].name);
		Assert.Equal(1, list.transform.childCount);
		Assert.NotNull(Row(list, "Alpha"));
	}

	[Fact]
	public void ASeedIsProvisionedOnlyAfterProvisionKeyAndBillingEventsReachMenuActions()
	{
		IAPManager iap = new GameObject("IAP").AddComponent<IAPManager>();
		Assert.False(iap.isProvisioned("seed"));
		iap.provisionKey("seed");
		Assert.True(iap.isProvisioned("seed"));
		// Keys are provisioned one at a time.
		Assert.False(iap.isProvisioned("other"));
		Assert.False(iap.purchaseKey("other"));

		GameObject menu = new GameObject("Settings");
		MenuActions actions = menu.AddComponent<MenuActions>();
		menu.AddComponent<IAPListener>();
		actions.unlockWorld = new GameObject("Unlock World");
		actions.error = new GameObject("Error");
		actions.error.AddComponent<UILabel>();
		actions.error.active = false;
		EngineHost.Step(0.02f);
		// A failed purchase shows the error label with a fixed message.
		MoVendAndroidManager.productPurchaseFailed("world", "inapp");
		Assert.True(actions.error.active);
		Assert.Equal("Unable to purchase key", actions.error.GetComponent<UILabel>().text);
		MoVendAndroidManager.productPurchased("world", "inapp", "order 1");
		// A completed purchase hides the unlock button.
		Assert.False(actions.unlockWorld.active);
	}

	static LabelPreference NameField()
	{
		GameObject go = new GameObject("Name");
		go.AddComponent<UILabel>();
		LabelPreference field = go.AddComponent<LabelPreference>();
		field.playerPrefsField = "Player Name";
		return field;
	}

	[Fact]
	public void LabelPreferenceSavesAndReloadsItsText()
	{
		LabelPreference field = NameField();
		EngineHost.Step(0.02f);
		field.text = "Steve";
		// Deactivating the field stores its text under the playerPrefsField key.
		field.gameObject.active = false;
		Assert.Equal("Steve", PlayerPrefs.GetString("Player Name"));
		LabelPreference again = NameField();
		EngineHost.Step(0.02f);
		// A new field with the same key reads the saved text back on start.
		Assert.Equal("Steve", again.text);
	}
}
