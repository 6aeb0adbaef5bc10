/*
 * Drives Inventory and PlayerStateSave through the messages their buttons send, then checks which
 * panels are active, the cursor lock, the camera state and what reaches each Recorder. Each test
 * rebuilds its scene after an engine reset and wires fields by hand. One short Step runs Start
 * before any message is sent. The save test writes PlayerPrefs and the terrain's world
 * persistence, scrambles the live values, and loads them back to prove a round trip.
 */
using System;
using System.Collections.Generic;
using Blocksters.Terrain.chunk;
using UnityEngine;
using Xunit;

/// <summary>Screens (jobs 54, 55): Inventory's panels and keys, saving and loading the character.</summary>
public class PanelTests : IDisposable
{
	public PanelTests() { EngineHost.Reset(); }
	public void Dispose() { EngineHost.Reset(); }

	/// <summary>A scene object that notes the messages a button or the player gets.</summary>
	class Recorder : MonoBehaviour
	{
		/// <summary>
		/// Message names in arrival order. Tests compare the whole list, so an extra or repeated
		/// message fails them.
		/// </summary>
		public List<string> got = new List<string>();
		void OnClick() { got.Add("OnClick"); }
		void CloseChest() { got.Add("CloseChest"); }
		void SaveCharacterData() { got.Add("SaveCharacterData"); }
	}

	[Fact]
	public void InventoryShowsPanelsMapsKeysAndExitsToTheMenu()
	{
		Input.multiTouchEnabled = true;
		Inventory inv = Scene.Panels();
		// The inventory and crosshair start shown, and the first step must hide the inventory.
		inv.inventoryGameObject.active = inv.crosshair.active = true;
		inv.functionButtons = new GameObject[6];
		for (int i = 0; i < 6; i++)
			inv.functionButtons[i] = new GameObject("Button " + i);
		// Button 1 carries a Recorder, so the Settings key press must arrive there as a single
		// OnClick.
		Recorder settingsButton = inv.functionButtons[1].AddComponent<Recorder>();
		inv.settingsCamera.gameObject.active = false;
		CharacterMotor motor = Scene.Player(Vector3.zero);
		Recorder player = motor.gameObject.AddComponent<Recorder>();
		inv.control = motor.gameObject.AddComponent<TouchControl>();
		motor.enabled = inv.control.enabled = false;
		inv.touchLook = new[] { new GameObject("Camera").AddComponent<TouchLook>() };
		Recorder chest = new GameObject("Chest").AddComponent<Recorder>();
		EngineHost.Step(0.02f);
		Assert.False(inv.inventoryGameObject.active);

		// ShowChest opens the inventory and frees the cursor. ShowInventory then closes it and
		// sends CloseChest to that chest once.
		inv.SendMessage("ShowChest", chest.gameObject);
		Assert.True(inv.inventoryGameObject.active && !Screen.lockCursor);
		inv.SendMessage("ShowInventory");
		Assert.False(inv.inventoryGameObject.active);
		Assert.Equal(new[] { "CloseChest" }, chest.got);
		inv.SendMessage("ShowStatsPanel");
		// The stats panel stops rotation, turns off the GUI camera and counts as an open window.
		Assert.True(inv.statsGameObject.active && inv.stopRotation && !inv.guiCamera.enabled && inv.isWindowOpen());
		inv.SendMessage("MainSettings");
		Assert.True(inv.settingsCamera.gameObject.active && inv.controlPage.active && !inv.statsGameObject.active);
		inv.SendMessage("GraphicksPage");
		Assert.True(inv.graphicksPage.active && !inv.controlPage.active && inv.settingsCamera.gameObject.active);

		// Tilt control disables the touch look. DragControl later turns tilt and joy rotation off
		// and enables the touch look again.
		inv.SendMessage("ControlPage");
		inv.SendMessage("TiltControl");
		Assert.True(inv.control.tiltRotation && !inv.touchLook[0].enabled);
		// With the mouse at (512, 384), calibration records (0.5, 0.5, 0), half of each screen
		// axis here. At x 256, a quarter of the way across, the tilt dot sits at -25 after one
		// step.
		Input.mousePosition = new Vector3(512, 384, 0);
		inv.SendMessage("CalibrateTilt");
		Assert.Equal(new Vector3(0.5f, 0.5f, 0), inv.control.tilt.calibrate);
		Input.mousePosition = new Vector3(256, 384, 0);
		EngineHost.Step(0.02f);
		Assert.Equal(-25f, inv.tiltDot.transform.localPosition.x, 3);
		inv.SendMessage("DragControl");
		Assert.True(!inv.control.tiltRotation && !inv.control.joyRotation && inv.touchLook[0].enabled);

		// GameMode closes every window, lets rotation run again, re-enables the GUI camera and
		// locks the cursor.
		inv.GameMode();
		Assert.False(inv.isWindowOpen() || inv.stopRotation);
		Assert.True(inv.guiCamera.enabled && Screen.lockCursor);
		// Settings is held for one step and released on the next. The press must reach button 1
		// exactly once.
		Input.SetButton("Settings", true);
		EngineHost.Step(0.02f);
		Input.SetButton("Settings", false);
		EngineHost.Step(0.02f);
		Assert.Equal(new[] { "OnClick" }, settingsButton.got);

		// DiePanel shows the die object and creates an object tagged Fade.
		inv.SendMessage("DiePanel");
		Assert.True(inv.dieGameObject.active);
		Assert.NotNull(GameObject.FindWithTag("Fade"));
		// ExitToMenu makes the player receive SaveCharacterData on the next step and hides the
		// crosshair. The Menu level must be loaded within 3.5 s.
		inv.SendMessage("ExitToMenu");
		EngineHost.Step(0.02f);
		Assert.Equal(new[] { "SaveCharacterData" }, player.got);
		Assert.False(inv.crosshair.active);
		EngineHost.Run(3.5f);
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void CharacterIsAutoSavedLoadedAndDeleted()
	{
		// Save Every 1 makes the autosave fire within the 1.1 s run below.
		PlayerPrefs.SetFloat("Save Every", 1);
		Input.multiTouchEnabled = true;
		CharacterMotor motor = Scene.Player(new Vector3(3, 70, 4));
		GameObject player = motor.gameObject;
		GameSettings settings = Scene.Settings();
		PlayerHealth health = Scene.Health(player, settings);
		PlayerMana mana = player.AddComponent<PlayerMana>();
		Experience exp = player.AddComponent<Experience>();
		TouchControl control = settings.touchControl = player.AddComponent<TouchControl>();
		TerrainAwareSpawner spawner = player.AddComponent<TerrainAwareSpawner>();
		// These components are disabled, and the test sets their fields directly.
		motor.enabled = mana.enabled = exp.enabled = control.enabled = spawner.enabled = false;
		settings.moveJoy = new GameObject("Joystick");
		settings.moveCross = new GameObject("Cross");
		TerrainLoader terrain = spawner.terrain = Scene.Terrain(player.transform);
		PlayerStateSave save = player.AddComponent<PlayerStateSave>();
		save.terrain = terrain;
		save.settings = settings;
		save.playerSpawner = spawner;
		save.saving = new GameObject("Saving");
		save.label = save.saving.AddComponent<UILabel>();
		save.swordAttacks = new[] { player.AddComponent<SwordAttack>() };
		save.magicAttacks = new[] { player.AddComponent<MagicAttack>() };
		save.swordAttacks[0].enabled = save.magicAttacks[0].enabled = false;
		save.arrow = player.AddComponent<Arrow>();
		save.bow = player.AddComponent<Bow>();
		save.stats = player.AddComponent<StatsCollector>();
		save.time = player.AddComponent<DayTimeManager>();
		save.time.enabled = false;
		save.touchLook = new[] { new GameObject("Camera").AddComponent<TouchLook>() };
		save.inventories = new GameObject[0];
		// The first step runs Start. Fly speed 5 and joystick movement are the values before
		// anything is loaded.
		EngineHost.Step(0.02f);
		Assert.Equal(5, motor.flying.flySpeed);
		Assert.True(control.joyMove && settings.moveJoy.active);

		exp.curLvl = 3;
		health.curHealth = 55;
		mana.curMana = 30;
		motor.flying.flySpeed = 9;
		save.swordAttacks[0].damage = 12;
		control.tiltRotation = true;
		control.tilt.calibrate = new Vector3(0.1f, 0.2f, 0.3f);
		// CrossMove switches to cross movement, which the save writes as Joy Move 0.
		settings.CrossMove();
		save.time.time = 0.6f;
		// After 1.1 s the autosave must have stored level, health, mana and control mode in
		// PlayerPrefs, and position and day time in the world persistence, and the label must show
		// Saving....
		EngineHost.Run(1.1f);
		Assert.Equal(3, PlayerPrefs.GetInt("Current Level"));
		Assert.Equal(55, PlayerPrefs.GetFloat("Current Health"));
		Assert.Equal(30, PlayerPrefs.GetFloat("Current Mana"));
		Assert.Equal(0, PlayerPrefs.GetInt("Joy Move"));
		Assert.Equal("Saving...", save.label.text);
		IWorldPersistence world = terrain.world.persistence;
		Assert.Equal(new Vector3(3, 70, 4), world.Load("last.pos"));
		Assert.Equal(0.6f, world.LoadFloat("time.dat"));

		// The live values are changed after the save, so LoadCharacterData must restore each one
		// from storage. The saved day time returns as dayStart.
		motor.flying.flySpeed = 1;
		save.swordAttacks[0].damage = 1;
		control.tiltRotation = false;
		control.tilt.calibrate = Vector3.zero;
		settings.JoyMove();
		player.SendMessage("LoadCharacterData");
		Assert.Equal(9, motor.flying.flySpeed);
		Assert.Equal(12, save.swordAttacks[0].damage);
		Assert.True(control.tiltRotation && save.touchLook[0].enabled);
		Assert.Equal(0.2f, control.tilt.calibrate.y);
		Assert.True(!control.joyMove && settings.moveCross.active);
		Assert.Equal(0.6f, save.time.dayStart);
		// DeleteCharacterData removes the PlayerPrefs keys.
		player.SendMessage("DeleteCharacterData");
		Assert.False(PlayerPrefs.HasKey("Current Level"));
	}
}
