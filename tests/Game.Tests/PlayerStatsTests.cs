/*
 * Checks the numbers that PlayerHealth, PlayerMana, Experience and StatsCollector must produce:
 * damage after armour, fall, drowning and lava damage, mana regain and icons, level-ups and
 * skill-point spending. Player builds one shared scene and returns its health component. Tests
 * advance time in 0.1 s steps with EngineHost.Run, so per-second rates add up to whole numbers.
 * Dispose also clears the static TerrainLoader.GlobalPersistence, which one test sets to an
 * exploring world and which would otherwise remain set for later tests.
 */
using System;
using Blocksters.Terrain;
using Blocksters.Terrain.chunk;
using UnityEngine;
using Xunit;

/// <summary>The player's health, mana, experience and skill points (jobs 30-33).</summary>
public class PlayerStatsTests : IDisposable
{
	public PlayerStatsTests() { EngineHost.Reset(); }
	public void Dispose() { EngineHost.Reset(); TerrainLoader.GlobalPersistence = null; }

	/// <summary>Records the DiePanel message that the Settings object's Inventory gets.</summary>
	class DiePanelRecorder : MonoBehaviour
	{
		/// <summary>
		/// Counts DiePanel messages. One death must show the panel once, even when hits continue
		/// afterwards.
		/// </summary>
		public int shown;
		void DiePanel() { shown++; }
	}

	/// <summary>
	/// The player (tag "Player", CharacterMotor) on a rock floor at y 59 (x and z -4..4) far above
	/// the hills, with PlayerHealth and PlayerMana, their HUD, the camera with CameraEffect under it,
	/// the Settings object (named "InventoryScript", sound on) and the day-time manager; its Start
	/// (spawn protection, timers) still to come.
	/// </summary>
	internal static PlayerHealth Player()
	{
		CharacterMotor motor = Scene.Player(new Vector3(0.5f, 60, 0.5f));
		TerrainLoader terrain = Scene.Terrain(motor.transform);
		Scene.Floor(terrain, 4);
		GameSettings settings = Scene.Settings();
		// The Settings object is found later by its tag Settings.
		settings.gameObject.name = "InventoryScript";
		settings.enableSound = true;
		GameObject camera = new GameObject("Camera");
		camera.transform.parent = motor.transform;
		DayTimeManager day = new GameObject("Day").AddComponent<DayTimeManager>();
		day.weather = day.gameObject.AddComponent<WeatherController>();

		PlayerHealth health = Scene.Health(motor.gameObject, settings);
		health.enabled = true;
		health.motor = motor;
		health.worldLoader = terrain;
		health.Player = motor.transform;
		health.cameraEffect = camera.AddComponent<CameraEffect>();
		health.breathBarObj = new GameObject("Breath bar");
		health.breathBubblesBar = Scene.Widgets<UIWidget>(10);
		health.bubblesEffect = new GameObject("Bubbles");
		health.underLavaEffect = new GameObject("Lava glow");
		health.damageSounds = health.dieSounds = new[] { new AudioClip() };
		health.soundSource = Scene.Sound().gameObject;
		health.earthQuakeSoundSource = Scene.Sound().gameObject;
		health.warning = Scene.Widgets<UILabel>(1)[0];
		// With earthquakes set at 1000..1001 and recovery speed 0, no health is regained by
		// recovery during a test, and no earthquake is expected in its span.
		health.earthQuakeMinFreaquency = 1000;
		health.earthQuakeMaxFreaquency = 1001;
		health._healthRecoverySpeed = 0;
		health.dayTime = day;
		health.mana = motor.gameObject.AddComponent<PlayerMana>();
		health.mana.equipment = health.equipment;
		health.mana.manaIcons = Scene.Icons(10);
		return health;
	}

	[Fact]
	public void HitsGoThroughArmourKickTheCameraAndDeathShowsTheDiePanel()
	{
		PlayerHealth health = Player();
		DiePanelRecorder panel = GameObject.FindWithTag("Settings").AddComponent<DiePanelRecorder>();
		// Mail with Armor 3 is worn before any hit lands.
		health.equipment.Equip(new InvGameItem(0, new InvBaseItem { name = "Mail", slot = InvBaseItem.Slot.Body,
			stats = { new InvStat { id = InvStat.Identifier.Armor, amount = 3 } } }));
		EngineHost.Step(0.1f);
		health.gameObject.SendMessage("Attacked", -20f);
		Assert.Equal(100, health.curHealth);	// ten seconds of protection after spawning
		// 10.1 s in 0.1 s steps ends the spawn protection.
		EngineHost.Run(10.1f, 0.1f);

		health.gameObject.SendMessage("Attacked", -20f);
		// A 20 hit leaves 83: 20 minus armour 3 is 17.
		Assert.Equal(83, health.curHealth);
		Assert.Equal(1, health.cameraEffect.m_EarthQuakeTime);	// GetHit got the hit as a float
		Assert.True(health.soundSource.audio.isPlaying);
		Assert.True(health.guiShaking.shake);
		Assert.False(health.hearts[9].active);
		// 4 minus 3 would be 1, yet health drops 5, from 83 to 78.
		health.gameObject.SendMessage("Attacked", -4f);	// armour never cancels a blow: at least 5
		Assert.Equal(78, health.curHealth);
		EngineHost.Step(0.1f);
		Assert.NotEqual(Vector3.zero, health.cameraEffect.transform.localPosition);

		// HealthLevelUp(10) takes health from 78 to 110, so it refills to the new maximum of 110.
		health.HealthLevelUp(10);
		Assert.Equal(110, health.curHealth);
		// The 200 hit stops at 0. The next hit neither goes below 0 nor shows the panel again. At
		// zero, only heart 0 stays lit.
		health.gameObject.SendMessage("Attacked", -200f);
		health.gameObject.SendMessage("Attacked", -20f);
		Assert.Equal(0, health.curHealth);
		Assert.Equal(1, panel.shown);
		Assert.True(health.hearts[0].active);
		Assert.False(health.hearts[1].active);
	}

	[Fact]
	public void FallsHurtAndWaterDrownsLavaBurnsAndSleepRestores()
	{
		PlayerHealth health = Player();
		IWorld world = health.worldLoader.world;
		// One water block and one lava block sit on the rock top, on opposite corners of the
		// floor.
		world[3, 60, 3] = new Block(BlockTypes.Water);
		world[-3, 60, -3] = new Block(BlockTypes.Lava);
		EngineHost.Run(10.1f, 0.1f);

		// Velocity -29 and a single 0.05 s step make the landing cost 30, from 100 to 70.
		health.transform.position = new Vector3(0.5f, 61, 0.5f);
		health.motor.movement.velocity = new Vector3(0, -29, 0);
		EngineHost.Step(0.05f);	// lands at -30: the lowest tier of FallCheck
		Assert.Equal(70, health.curHealth, 3);
		Assert.True(health.motor.grounded);

		// Two breath lasts the first 2 s under water without harm. After that, health drops 40 in
		// one second, 70 to 30.
		health.curBreath = 2;
		health.transform.position = new Vector3(3.5f, 60, 3.5f);
		EngineHost.Run(2, 0.1f);
		Assert.Equal(70, health.curHealth, 3);
		Assert.True(health.bubblesEffect.active);
		Assert.True(health.breathBarObj.active);
		EngineHost.Run(1, 0.1f);	// out of breath: 40 a second
		Assert.Equal(30, health.curHealth, 3);
		// Health is refilled so this check measures the rate alone: 100 minus 2 × 40 leaves 20.
		health.curHealth = 100;
		EngineHost.Run(2, 0.1f);	// still 40 a second, however long under
		Assert.Equal(20, health.curHealth, 3);

		health.curHealth = 100;
		// Leaving the water turns the bubbles off. The first 2 s in lava take 30, 100 to 70, and
		// the next 2 s take 60.
		health.transform.position = new Vector3(-2.5f, 60, -2.5f);
		EngineHost.Run(2, 0.1f);
		Assert.True(health.underLavaEffect.active);
		Assert.False(health.bubblesEffect.active);
		Assert.Equal(70, health.curHealth, 3);
		EngineHost.Run(2, 0.1f);	// still 30 a second
		Assert.Equal(10, health.curHealth, 3);

		// Sleep starts on dry rock with 5 mana. After 2.1 s health, breath and mana are full and
		// dayStart is 0.58, and the Fade object is gone 4 s later.
		health.transform.position = new Vector3(0.5f, 60, 0.5f);
		health.mana.curMana = 5;
		health.gameObject.SendMessage("Sleep");
		EngineHost.Run(2.1f, 0.1f);
		Assert.Equal(0.58f, health.dayTime.dayStart, 3);
		Assert.Equal(100, health.curHealth);
		Assert.Equal(30, health.curBreath);
		Assert.Equal(100, health.mana.curMana);
		Assert.NotNull(GameObject.FindWithTag("Fade"));
		EngineHost.Run(4, 0.1f);
		Assert.Null(GameObject.FindWithTag("Fade"));
		Assert.Equal(100, health.curHealth);
	}

	[Fact]
	public void ManaRecoversAndDrawsItsIconsAndExploringWorldsGiveAHundredThousand()
	{
		// Mana starts from the saved Current Mana of 40 and is 43 after 3.5 s, three whole points
		// gained.
		PlayerPrefs.SetFloat("Current Mana", 40);
		GameObject go = new GameObject("Player");
		PlayerMana mana = go.AddComponent<PlayerMana>();
		mana.equipment = go.AddComponent<InvEquipment>();
		mana.manaIcons = Scene.Icons(10);
		EngineHost.Run(3.5f);
		Assert.Equal(43, mana.curMana);
		// With ten icons, 43 mana lights five icons, 0..4, and leaves icon 5 off.
		Assert.True(mana.manaIcons[4].active);
		Assert.False(mana.manaIcons[5].active);
		// Subtracting 50 from 43 stops at 0. Raising the maximum by 20 then gives 120 and refills
		// mana to it.
		go.SendMessage("AddjustCurrentMana", -50f);
		Assert.Equal(0, mana.curMana);
		Assert.False(mana.manaIcons[1].active);
		go.SendMessage("AddjustMaxMana", 20f);
		Assert.Equal(120, mana.curMana);
		Assert.True(mana.manaIcons[9].active);

		// When the global persistence mode is Exploring, a new PlayerMana runs at 100000 current
		// and maximum, and spending 500 leaves it there.
		TerrainLoader.GlobalPersistence = new MemoryWorldPersistence("explore");
		TerrainLoader.GlobalPersistence.Save("mode", "Exploring");
		PlayerMana explorer = new GameObject("Explorer").AddComponent<PlayerMana>();
		explorer.equipment = mana.equipment;
		EngineHost.Step(0.05f);
		explorer.AddjustCurrentMana(-500);
		Assert.Equal(100000, explorer.curMana);
		Assert.Equal(100000, explorer.maxMana);
	}

	[Fact]
	public void FullExperienceLevelsUpWithASkillPointSoundAndEffectAndDeathCostsFivePercent()
	{
		new GameObject("InventoryScript").AddComponent<GameSettings>();
		GameObject go = new GameObject("Player");
		Experience exp = go.AddComponent<Experience>();
		exp.expBar = new GameObject("Bar");
		exp.label = new GameObject("Level").AddComponent<UILabel>();
		exp.levelUpSoundSource = Scene.Sound().gameObject;
		exp.levelUpSound = new AudioClip();
		exp.levelUpEffect = EngineHost.MakePrefab(new GameObject("Glow"));
		EngineHost.Step(0.05f);
		// 60 points scale the bar to 0.66. 50 more reach level 1, reset curExp to 0, give 6 skill
		// points, play the sound and spawn the effect.
		go.SendMessage("AddjustCurrentExperience", 60);
		Assert.Equal(0.66f, exp.expBar.transform.localScale.x, 3);
		go.SendMessage("AddjustCurrentExperience", 50);
		Assert.Equal(1, exp.curLvl);
		Assert.Equal(0, exp.curExp);
		Assert.Equal(6, exp.skillPoints);
		Assert.Equal("Lvl 1", exp.label.text);
		Assert.Same(exp.levelUpSound, exp.levelUpSoundSource.audio.clip);
		Assert.True(exp.levelUpSoundSource.audio.isPlaying);
		// The level-up effect is instantiated as the player's first child.
		Assert.Equal("Glow(Clone)", go.transform.GetChild(0).name);

		go.SendMessage("AddjustCurrentExperience", 60);
		go.SendMessage("LostExp");
		// LostExp takes five percent of 60, leaving 57.
		Assert.Equal(57, exp.curExp);
	}

	[Fact]
	public void EachSkillHandlerSpendsAPointOnItsStatAndTheLabelsShowIt()
	{
		PlayerHealth health = Player();
		GameObject settings = GameObject.FindWithTag("Settings");
		StatsCollector stats = settings.AddComponent<StatsCollector>();
		stats.health = health;
		stats.mana = health.mana;
		stats.motor = health.motor;
		stats.equipment = health.equipment;
		stats.time = health.dayTime;
		stats.experience = health.gameObject.AddComponent<Experience>();
		stats.experience.expBar = new GameObject("Bar");
		stats.experience.label = Scene.Widgets<UILabel>(1)[0];
		GameObject tools = new GameObject("Tools");
		// The weapons sit on an inactive object, so their own updates do not run.
		tools.active = false;
		stats.swordAttacks = new[] { tools.AddComponent<SwordAttack>() };
		stats.magicAttacks = new[] { tools.AddComponent<MagicAttack>() };
		stats.arrow = tools.AddComponent<Arrow>();
		stats.bow = tools.AddComponent<Bow>();
		UILabel[] labels = Scene.Widgets<UILabel>(14);
		stats.currentLevel = labels[0]; stats.healthStats = labels[1]; stats.experienceStats = labels[2];
		stats.manaStats = labels[3]; stats.flySpeedStats = labels[4]; stats.swordAttackStats = labels[5];
		stats.magicAttackStats = labels[6]; stats.bowAttackStats = labels[7]; stats.skillPointsStats = labels[8];
		stats.lootStats = labels[9]; stats.controlStats = labels[10]; stats.bowStats = labels[11];
		stats.breathStats = labels[12]; stats.daysPassed = labels[13];
		stats.buttons = Scene.Widgets<UIWidget>(1);
		stats.lootButtons = stats.walkButtons = stats.flyButtons = new UIWidget[0];
		stats.activeColor = Color.green;
		stats.notActiveColor = Color.red;
		EngineHost.Step(0.05f);
		// Ten points cover the ten handlers. The extra ManaLevelUp finds none, and maximum mana
		// stays at 110.
		stats.experience.skillPoints = 10;

		string[] handlers = { "BreathSkillLevelUp", "LootSkillLevelUp", "FlySkillLevelUp", "HealthLevelUp", "ManaLevelUp",
			"SwordAttackLevelUp", "MagicAttackLevelUp", "BowAttackLevelUp", "BowShootPowerLevelUp", "MoveSpeedLevelUp" };
		foreach (string handler in handlers)
			settings.SendMessage(handler);
		settings.SendMessage("ManaLevelUp");	// no point left
		Assert.Equal(0, stats.experience.skillPoints);
		// Each handler moved its stat once, giving breath 31, fly speed 5.1, health and mana 110,
		// arrow 5.5, bow force 25 and walk speed 6.1.
		Assert.Equal(31, health._maxBreath);
		Assert.Equal(0.1f, stats.colliderSize, 4);
		Assert.Equal(5.1f, health.motor.flying.flySpeed, 4);
		Assert.Equal(110, health.maxHealth);
		Assert.Equal(110, health.mana.maxMana);
		Assert.Equal(1, stats.swordAttacks[0].damage);
		Assert.Equal(1, stats.magicAttacks[0].damage);
		Assert.Equal(5.5f, stats.arrow.damage);
		Assert.Equal(25, stats.bow.force);
		Assert.Equal(6.1f, health.motor.movement.maxForwardSpeed, 4);
		// Labels wrap the values in NGUI colour codes, [00FF00] and [FF0000].
		Assert.Equal("Mana: [00FF00]110.0 / 110.0 [FF0000] (click for a hint)", stats.manaStats.text);
		Assert.Equal("Skill points: [00FF00]0", stats.skillPointsStats.text);
		// With no points left, the skill button takes notActiveColor.
		Assert.Equal(Color.red, stats.buttons[0].color);
	}
}
