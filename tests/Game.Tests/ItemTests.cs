/*
 * Checks the inventory's item model from the world inward. Digging drops loot that flies into the
 * inventory, placing takes from the equipped stack, and a dragged stack is thrown into the world.
 * It also checks that inventories reload from PlayerPrefs, stacks collect and drain, equipment
 * changes stats and light, chests stay in step with the world, the creative book adds items and
 * food heals. Each test builds only what it needs, starting from Inventory or from World, which
 * adds the terrain, settings, stats and a loot prefab. TerrainLoader.GlobalPersistence is static,
 * so it is cleared before and after every test, along with the engine state.
 */
using System;
using System.Collections.Generic;
using Blocksters.MathLib;
using Blocksters.Terrain;
using Blocksters.Terrain.chunk;
using UnityEngine;
using Xunit;

/// <summary>Items (jobs 10, 11, 13, 14, 16-20, 34): the inventory's item model, its slots, loot, eating.</summary>
public class ItemTests : IDisposable
{
	/// <summary>
	/// Filled by Inventory and World for the tests.
	/// </summary>
	GameObject player;
	InventoryCollector inv;
	InvEquipment equipment;
	TerrainLoader terrain;
	StatsCollector stats;
	Transform eyes;
	GameObject drop;

	public ItemTests() { EngineHost.Reset(); TerrainLoader.GlobalPersistence = null; }

	public void Dispose()
	{
		if (terrain != null)
			terrain.world.Stop();
		EngineHost.Reset();
		TerrainLoader.GlobalPersistence = null;
	}

	/// <summary>The item database, and the player (tag "Player") with the inventory.</summary>
	void Inventory()
	{
		Scene.Items();
		player = new GameObject("Player");
		player.tag = "Player";
		inv = Scene.Inventory(player);
		equipment = inv.equipment;
	}

	/// <summary>
	/// A still world with a rock floor at y 59 (x, z -3..3); the player standing on it at (0.5, 60,
	/// 0.5) (CharacterMotor as the example builds it, Experience) with the inventory; the Settings object
	/// "InventoryScript" (GameSettings, StatsCollector); the GUI camera; and the EventFallthrough
	/// object, whose child "Selector" (returned) looks from the player's eyes toward `look`.
	/// </summary>
	GameObject World(Vector3 look)
	{
		terrain = Scene.StillTerrain("items");
		Scene.Floor(terrain, 3);
		Inventory();
		player.transform.position = new Vector3(0.5f, 60, 0.5f);
		player.AddComponent<CharacterMotor>();
		Experience experience = player.AddComponent<Experience>();
		experience.enabled = false;
		experience.label = player.AddComponent<UILabel>();
		experience.expBar = new GameObject("Bar");
		GameSettings settings = Scene.Settings();
		settings.name = "InventoryScript";
		settings.enableDigParticles = false;
		stats = settings.gameObject.AddComponent<StatsCollector>();
		stats.equipment = equipment;
		stats._colliderSize = 1;
		new GameObject("GUI Camera").AddComponent<UICamera>();
		GameObject fall = new GameObject("EventFallthrough");
		// Drop reads player and stats, so it must run after Inventory and after stats is set
		// above. The same prefab is also kept in drop for the digger.
		fall.AddComponent<EventFallthrough>().lootObj = drop = Drop();
		GameObject selector = new GameObject("Selector");
		selector.transform.parent = fall.transform;
		selector.AddComponent<MeshRenderer>();
		eyes = new GameObject("Eyes").transform;
		// The eyes sit 1.6 above the player's feet and are aimed at look.
		eyes.position = new Vector3(0.5f, 61.6f, 0.5f);
		eyes.rotation = Quaternion.LookRotation(look - eyes.position);
		return selector;
	}

	/// <summary>The block loot prefab: BlockLoot (count label, flies at 10 units/s), ItemMotor, a trigger box.</summary>
	GameObject Drop()
	{
		GameObject go = new GameObject("Block loot");
		BlockLoot loot = go.AddComponent<BlockLoot>();
		loot.countlabel = go.AddComponent<UILabel>();
		loot.player = player.transform;
		loot.speed = 10;
		loot.minDistance = 0.25f;
		loot.stats = stats;
		go.AddComponent<ItemMotor>();
		go.AddComponent<BoxCollider>().isTrigger = true;
		// Made a prefab so copies can be instantiated; in the dig test, finding no BlockLoot after
		// pickup shows the prefab itself is not found.
		EngineHost.MakePrefab(go);
		return go;
	}

	[Fact]
	public void DigDropsLootThatThePlayerPicksUpIntoTheInventory()
	{
		GameObject selector = World(new Vector3(0.5f, 60.5f, 2.5f));
		// The dirt block at (0, 60, 2) rests on the floor in the eyes' line toward (0.5, 60.5,
		// 2.5).
		terrain.world[0, 60, 2] = new Block(BlockTypes.Dirt);
		Digger digger = selector.AddComponent<Digger>();
		digger.terrain = terrain;
		digger.playerCamera = eyes;
		digger.selectorMaterial = new Material((Shader)null);
		digger.digSounds = new AudioClip[0];
		digger.drops = drop;
		digger.inventoryCollector = inv;
		EngineHost.Step(0.05f);
		// Holding the left button for 1.5 s digs the block out and gives one experience.
		Input.SetMouseButton(0, true);
		EngineHost.Run(1.5f);
		Input.SetMouseButton(0, false);
		Assert.Equal(BlockTypes.None.id, terrain.world[0, 60, 2].type.id);
		Assert.Equal(1, player.GetComponent<Experience>().curExp);
		// The loot, at the dug block's corner, lies on the floor until the player touches it.
		EngineHost.Run(1);
		Transform loot = ((BlockLoot[])UnityEngine.Object.FindObjectsOfType(typeof(BlockLoot)))[0].transform;
		Assert.Equal(60, loot.position.y, 2);
		// Moving the player to z 1.5, beside the loot, lets it fly in. After a second it is one
		// Dirt of data 0 in the inventory and no loot is left.
		player.transform.position = new Vector3(0.5f, 60, 1.5f);
		EngineHost.Run(1);
		Assert.Equal(1, inv.Count("Dirt", 0));
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(BlockLoot)));
	}

	[Fact]
	public void PlacingPutsTheEquippedBlockInTheWorldAndConsumesOne()
	{
		// The eyes are aimed at (0.5, 60, 3.5), the block above the floor at z 3.
		GameObject selector = World(new Vector3(0.5f, 60, 3.5f));
		inv.Collect("Dirt", 0, 3);
		equipment.Equip(inv.storage[0]);
		Placer placer = selector.AddComponent<Placer>();
		placer.terrain = terrain;
		placer.playerCamera = eyes;
		placer.selectorMaterial = new Material((Shader)null);
		placer.collector = inv;
		placer.equipment = equipment;
		EngineHost.Step(0.05f);
		// A touch that begins and then ends over two frames places one block.
		Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began });
		EngineHost.Step(0.05f);
		Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Ended });
		EngineHost.Step(0.05f);
		// Dirt from the equipped stack of 3 lands at (0, 60, 3), leaving 2.
		Assert.Equal(BlockTypes.Dirt.id, terrain.world[0, 60, 3].type.id);
		Assert.Equal(2, inv.Count("Dirt", 0));
	}

	[Fact]
	public void ADraggedItemDroppedOnTheWorldLiesThereWithItsCount()
	{
		GameObject selector = World(Vector3.zero);
		inv.Collect("Rock", 0, 5);
		UIItemSlot slot = Scene.Slot(equipment, inv.storage, 0);
		EngineHost.Step(0.05f);
		// Clicking the slot picks up its stack, and OnDrop on the EventFallthrough object drops it
		// into the world as one loot. The loot's label shows 5, it lies at 2.5 on z (two units
		// past the player's 0.5 on its unrotated +z), and slot 0 is emptied.
		slot.SendMessage("OnClick");
		selector.transform.parent.SendMessage("OnDrop", slot.gameObject);
		EngineHost.Run(0.5f);
		Assert.Null(inv.storage[0]);
		BlockLoot loot = (BlockLoot)UnityEngine.Object.FindObjectsOfType(typeof(BlockLoot))[0];
		Assert.Equal("5", loot.countlabel.text);
		Assert.Equal(2.5f, loot.transform.position.z, 3);
	}

	[Fact]
	public void TheInventorySurvivesAReloadThroughPlayerPrefs()
	{
		Inventory();
		inv.Collect("Rock", 0, 2);
		// Dirt with data 3 goes in slot 1, and equipping it puts it in the weapon slot.
		inv.Collect("Dirt", 3, 7);
		equipment.Equip(inv.storage[1]);
		// A fresh equipment and a storage named "Player" of size 8 load the saved slots in one
		// frame. Both stacks return with their counts and data, the equipped one is back in the
		// weapon slot, and slot 2 stays empty.
		InvEquipment equipped = new GameObject("Player again").AddComponent<InvEquipment>();
		PlayerItemStorage storage = new GameObject("Inventory again").AddComponent<PlayerItemStorage>();
		storage.storageName = "Player";
		storage.size = 8;
		storage.equipment = equipped;
		EngineHost.Step(0.05f);
		Assert.Equal(new object[] { "Rock", 2, "Dirt", 7, (byte)3 },
			new object[] { storage[0].baseItem.name, storage[0].count, storage[1].baseItem.name, storage[1].count, storage[1].data });
		Assert.Same(storage[1], equipped.GetItem(InvBaseItem.Slot.Weapon));
		Assert.Null(storage[2]);

		// Storages whose name is left blank keep their slots under their objects' names.
		PlayerItemStorage bag = new GameObject("Bag").AddComponent<PlayerItemStorage>();
		PlayerItemStorage box = new GameObject("Box").AddComponent<PlayerItemStorage>();
		bag.storageName = box.storageName = "";
		bag.size = box.size = 8;
		EngineHost.Step(0.05f);
		// Setting a slot saves it. box[0] = null writes only under the Box name, so a new storage
		// also named "Bag" still reads back Rock.
		bag[0] = storage[0];
		box[0] = null;
		PlayerItemStorage bagAgain = new GameObject("Bag").AddComponent<PlayerItemStorage>();
		bagAgain.storageName = "";
		bagAgain.size = 8;
		EngineHost.Step(0.05f);
		Assert.Equal("Rock", bagAgain[0].baseItem.name);
	}

	[Fact]
	public void CollectStacksAndCountRemoveAndConsumeTakeFromTheStacks()
	{
		Inventory();
		// Stacks with the same name and data merge: 5 + 10 = 15 in slot 0. Data 1 opens slot 1
		// with 3. Gold is in no database, so Collect returns false.
		Assert.True(inv.Collect("Dirt", 0, 5));
		Assert.True(inv.Collect("Dirt", 0, 10));
		Assert.True(inv.Collect("Dirt", 1, 3));
		Assert.False(inv.Collect("Gold", 0, 1));
		Assert.Equal(new[] { 15, 3 }, new[] { inv.storage[0].count, inv.storage[1].count });
		// Data -1 matches any data: 15 + 3 = 18.
		Assert.Equal(18, inv.Count("Dirt", -1));
		// Removing 16 empties slot 0 (15) and takes 1 from slot 1, leaving 2.
		inv.Remove("Dirt", -1, 16);
		Assert.Null(inv.storage[0]);
		Assert.Equal(2, inv.Count("Dirt", 1));
		equipment.Equip(inv.storage[1]);
		// Each Consume takes one from the equipped stack. At 0 the stack is gone and nothing is
		// equipped, leaving all 8 slots empty.
		inv.Consume();
		inv.Consume();
		Assert.Equal(0, inv.Count("Dirt", -1));
		Assert.Null(inv.equiped());
		Assert.Equal(8, inv.EmptyCount());
		Assert.True(inv.Collect("Rock", 0, 1) && inv.Collect("Apple", 0, 1));
		Assert.Equal("Apple", inv.storage[1].baseItem.name);	// the used-up stack's slot takes a new item
		inv.storage[2] = new InvGameItem(-1);	// an item of no database is passed over
		// The Dirt goes past the id -1 item into a free slot, and Remove with any data clears it
		// again.
		Assert.True(inv.Collect("Dirt", 0, 2));
		inv.Remove("Dirt", -1, 2);
		Assert.Equal(0, inv.Count("Dirt", -1));
	}

	[Fact]
	public void EquippingThroughTheSlotsChangesMaximumHealthManaAndTheLight()
	{
		Inventory();
		PlayerHealth health = Scene.Health(player, Scene.Settings());
		PlayerMana mana = player.AddComponent<PlayerMana>();
		PlayerLight light = player.AddComponent<PlayerLight>();
		mana.enabled = false;
		health.equipment = mana.equipment = light.equipment = equipment;
		light.motor = player.AddComponent<CharacterMotor>();
		light.motor.enabled = false;
		light.materials = new[] { new Material((Shader)null) };
		inv.Collect("Hand Torch", 0, 1);
		UIItemSlot slot = Scene.Slot(equipment, inv.storage, 0);
		UIItemSlot hand = Scene.Slot(equipment, null, 0, InvBaseItem.Slot.LeftHand);
		EngineHost.Step(0.05f);
		// With the torch only in the bag, the intensity is 1.
		Assert.Equal(1, light.materials[0].GetFloat("_TorchIntensity"), 4);
		// Clicking the bag slot picks up the torch and clicking the left-hand slot equips it. Max
		// health becomes 120 and max mana 150, the intensity becomes 2, and the hand icon takes
		// the torch's name.
		slot.SendMessage("OnClick");
		hand.SendMessage("OnClick");
		EngineHost.Step(0.05f);
		Assert.Equal(new[] { 120f, 150f }, new[] { health.maxHealth, mana.maxMana });
		Assert.Equal(2, light.materials[0].GetFloat("_TorchIntensity"), 4);
		Assert.Equal("Hand Torch", hand.icon.spriteName);
		// Clicking the hand slot again takes the torch off and brings both maxima back to 100; the
		// test expects bag slot 0 to hold an item.
		hand.SendMessage("OnClick");
		Assert.Equal(new[] { 100f, 100f }, new[] { health.maxHealth, mana.maxMana });
		Assert.NotNull(inv.storage[0]);
	}

	[Fact]
	public void AChestIsLoadedFromTheWorldAndItsSlotChangesAreWrittenBack()
	{
		Inventory();
		terrain = Scene.StillTerrain("chest");
		Vector3i at = new Vector3i(3, 60, 4);
		// The world stores 4 Rock for the chest at block (3, 60, 4).
		terrain.world.SetChestContent(at, new List<LootItem> { new LootItem { name = "Rock", count = 4 } });
		GameObject go = new GameObject("Chest storage");
		go.tag = "ChestStorage";
		ChestStorage chest = go.AddComponent<ChestStorage>();
		chest.size = 4;
		chest.terrain = terrain;
		ChestComponent model = new GameObject("Chest").AddComponent<ChestComponent>();
		model.animation = model.gameObject.AddComponent<Animation>();
		model.animation.AddClip(new AnimationClip(), "open");
		EngineHost.MakePrefab(model.gameObject);
		// The chest copy stands at the block's centre on x and z, (3.5, 60, 4.5). Clicking it
		// loads the world's content into the chest storage and plays open.
		ChestComponent box = (ChestComponent)UnityEngine.Object.Instantiate(model, new Vector3(3.5f, 60, 4.5f), Quaternion.identity);
		inv.Collect("Dirt", 0, 2);
		UIItemSlot mine = Scene.Slot(equipment, inv.storage, 0), theirs = Scene.Slot(equipment, chest, 0);
		EngineHost.Step(0.05f);
		box.SendMessage("OnClick");
		Assert.Equal(4, chest[0].count);
		Assert.True(box.animation.IsPlaying("open"));
		// Picking up the inventory's Dirt and clicking the chest slot swaps the two stacks, and
		// the chest's new content is written back to the world at once.
		mine.SendMessage("OnClick");
		theirs.SendMessage("OnClick");
		LootItem saved = terrain.world.GetChestContent(at)[0];
		Assert.Equal(new object[] { "Dirt", 2 }, new object[] { saved.name, saved.count });
		Assert.Equal("Rock", inv.storage[0].baseItem.name);
	}

	[Fact]
	public void TheCreativeBookAddsItemsInAnExploringWorld()
	{
		// An in-memory world whose saved mode is Exploring; the constructor and Dispose clear this
		// static again.
		TerrainLoader.GlobalPersistence = new MemoryWorldPersistence("creative");
		TerrainLoader.GlobalPersistence.Save("mode", "Exploring");
		Inventory();
		// Only Rock is flagged for the book, so the template yields exactly one row.
		InvDatabase.FindByName("Rock").showInCreativeBook = true;
		GameObject row = new GameObject("Row");
		DisplayCreativeItem item = row.AddComponent<DisplayCreativeItem>();
		item.icon = row.AddComponent<UISlicedSprite>();
		item.name = row.AddComponent<UILabel>();
		item.countByClick = 10;
		EngineHost.MakePrefab(row);
		CreativeBook book = new GameObject("Creative book").AddComponent<CreativeBook>();
		book.gameObject.AddComponent<UIGrid>();
		book.template = row;
		book.databases = (InvDatabase[])UnityEngine.Object.FindObjectsOfType(typeof(InvDatabase));
		book.items = new List<InvBaseItem>();
		EngineHost.Step(0.05f);
		Assert.Equal(1, book.transform.childCount);
		Transform shown = book.transform.GetChild(0);
		Assert.Equal("Rock", shown.GetComponent<UISlicedSprite>().spriteName);
		// Clicking the row adds countByClick, 10 Rock. In this exploring world the slot is saved
		// under the Player_explore_ keys.
		shown.SendMessage("OnCultureChange");
		shown.SendMessage("OnClick");
		Assert.Equal(10, inv.Count("Rock", 0));
		Assert.Equal("Rock", PlayerPrefs.GetString("Player_explore_name_0"));
	}

	[Fact]
	public void EatingTheEquippedFoodRestoresHealthAndManaAndConsumesIt()
	{
		Inventory();
		PlayerHealth health = Scene.Health(player, Scene.Settings());
		PlayerMana mana = player.AddComponent<PlayerMana>();
		mana.enabled = false;
		mana.equipment = equipment;
		mana.manaIcons = Scene.Icons(10);
		// Health starts at 50 and mana at 40, out of 100.
		health.curHealth = 50;
		mana.curMana = 40;
		inv.Collect("Apple", 0, 2);
		equipment.Equip(inv.storage[0]);
		EatTool eat = new GameObject("Eat").AddComponent<EatTool>();
		eat.inventoryCollector = inv;
		eat.equipment = equipment;
		eat.useButton = new GameObject("Use");
		EngineHost.Step(0.05f);
		// Eating one apple adds 20 health and 10 mana and uses one of the 2.
		eat.SendMessage("eat");
		Assert.Equal(new[] { 70f, 50f }, new[] { health.curHealth, mana.curMana });
		Assert.Equal(1, inv.Count("Apple", 0));
		// At full health and mana, eating leaves the apple in the stack.
		health.curHealth = 100;
		mana.curMana = 100;
		eat.SendMessage("eat");
		Assert.Equal(1, inv.Count("Apple", 0));
	}
}
