/*
 * Puts an attacker camera high above the hills with enemies on its line of sight, then drives the
 * sword, magic and shield components through held input and messages. Attacker fills the fields
 * the tests hand on to each attack component, and equips a weapon stack whose count drops by one
 * per use. Each test then checks damage, the enemy's bar and label, mana, sounds, effects and
 * cooldowns after set spans of simulated time.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Combat (jobs 23-25, 26's bar and regeneration): sword, magic and shield.</summary>
public class CombatTests : IDisposable
{
	/// <summary>
	/// Filled by Attacker and handed on to the attack components.
	/// </summary>
	GameSettings settings;
	InventoryCollector collector;
	MouseLook mouse;
	GarroTecSliderBool slider;
	TerrainLoader terrain;

	public CombatTests() { EngineHost.Reset(); }
	public void Dispose() { EngineHost.Reset(); }

	/// <summary>
	/// Builds a stack of a bare base item with only a name and a slot, taken from no database.
	/// </summary>
	static InvGameItem Item(string name, InvBaseItem.Slot slot, int count)
	{
		return new InvGameItem(0, new InvBaseItem { name = name, slot = slot }) { count = count };
	}

	/// <summary>
	/// The attacker's side: the main camera far above the hills looking along +z, the settings,
	/// the mouse look and inventory slider, the terrain, and `count` of a weapon equipped.
	/// </summary>
	InvGameItem Attacker(int count)
	{
		Camera camera = Scene.MainCamera();
		// At y 70 the default rotation looks along +z, onto enemies placed at x 0.5 and y 70.
		camera.transform.position = new Vector3(0.5f, 70, 0.5f);
		settings = new GameObject("InventoryScript").AddComponent<GameSettings>();
		settings.gameObject.tag = "Settings";
		GameObject player = new GameObject("Player");
		collector = player.AddComponent<InventoryCollector>();
		collector.equipment = player.AddComponent<InvEquipment>();
		mouse = player.AddComponent<MouseLook>();
		slider = player.AddComponent<GarroTecSliderBool>();
		terrain = Scene.Terrain(camera.transform);
		InvGameItem weapon = Item("Weapon", InvBaseItem.Slot.Weapon, count);
		collector.equipment.Equip(weapon);
		return weapon;
	}

	/// <summary>An "Enemy" creature with a box collider at z on the camera's line.</summary>
	static Health Enemy(float z, float hp)
	{
		Health health = Scene.Creature(new Vector3(0.5f, 70, z), hp);
		health.tag = "Enemy";
		health.gameObject.AddComponent<BoxCollider>();
		// A black normal-health colour lets the sword test check the label colour at half health.
		health.normalHealthLvl = Color.black;
		return health;
	}

	[Fact]
	public void SwordHitsTheEnemyInReachThenWaitsForItsCooldown()
	{
		InvGameItem sword = Attacker(10);
		Health wolf = Enemy(3, 20);
		Animation hand = Scene.Weapon("swing");
		SwordAttack attack = collector.gameObject.AddComponent<SwordAttack>();
		attack.InventoryCollector = collector;
		// Damage is 5 within reach 4, with a 1 s cooldown. The enemy at z 3 is 2.5 from the camera
		// at z 0.5, inside reach.
		attack.damage = 5;
		attack.attackDistance = 4;
		attack.coolDown = 1;
		attack.attackEffect = EngineHost.MakePrefab(new GameObject("Sparks"));
		attack.handTool = hand.gameObject;
		attack.attackSounds = new[] { new AudioClip() };
		attack.soundSource = Scene.Sound().gameObject;
		attack.mouse = mouse;
		attack.settings = settings;
		attack.slider = slider;
		attack.terrainLoader = terrain;
		// Holding Fire1 swings whenever the cooldown allows: health goes from 20 to 15 at once, is
		// still 15 at 0.9 s, and drops to 10 at 1.2 s.
		Input.SetButton("Fire1", true);
		EngineHost.Step(0.1f);
		Assert.Equal(15, wolf.curHealth);
		Assert.Equal("15/20", wolf.HPLabel.text);
		Assert.Equal(9, sword.count);
		Assert.True(hand.IsPlaying("swing"));
		Assert.True(attack.soundSource.audio.isPlaying);
		Assert.NotNull(GameObject.Find("Sparks(Clone)"));
		EngineHost.Run(0.8f, 0.1f);
		Assert.Equal(15, wolf.curHealth);
		EngineHost.Run(0.3f, 0.1f);
		Assert.Equal(10, wolf.curHealth);

		Assert.Equal(200, wolf.barObject.transform.localScale.x);
		Assert.Equal(Color.black, wolf.HPLabel.color);

		wolf.transform.position = new Vector3(0.5f, 70, 6);	// out of reach
		// At z 6 the wolf is 5.5 away, beyond reach 4, so only regeneration acts: 2 per second for
		// about a second takes 10 to 12.
		wolf.healthRecoverySpeed = 2;
		EngineHost.Run(1.1f, 0.1f);
		Assert.Equal(12, wolf.curHealth);
	}

	[Fact]
	public void MagicChargesWhileFireIsHeldThenHurtsAndSpendsManaOrWarns()
	{
		InvGameItem staff = Attacker(5);
		Health wolf = Enemy(6, 20);
		PlayerMana mana = collector.gameObject.AddComponent<PlayerMana>();
		mana.equipment = collector.equipment;
		mana.manaIcons = Scene.Icons(10);
		// Mana regeneration is off, so the 40 left after the cast stays 40.
		mana._manaRecoverySpeed = 0;
		MagicAttack magic = collector.gameObject.AddComponent<MagicAttack>();
		magic.inventoryCollector = collector;
		magic.playerMana = mana;
		magic.staffObj = new GameObject("Staff");
		magic.damage = 8;
		magic.needMana = 60;
		magic.attackDistance = 10;
		magic.coolDown = 1;
		// With a 1 s cast time, half a second of holding shows 50 % and deals no damage. At 1 s
		// the spell lands: 20 − 8 leaves 12 health, 100 − 60 leaves 40 mana, and the staff stack
		// goes from 5 to 4.
		magic.spellCastTime = 1;
		magic.spellCastBarObj = new GameObject("Cast bar");
		magic.spellCastBar = magic.spellCastBarObj.AddComponent<UISlider>();
		magic.spellbarSprite = magic.spellCastBarObj.AddComponent<UIWidget>();
		magic.timelabel = new GameObject("Progress").AddComponent<UILabel>();
		magic.warning = new GameObject("Warning").AddComponent<UILabel>();
		magic.magicEffect = EngineHost.MakePrefab(new GameObject("Spell"));
		magic.doMagicSound = new AudioClip();
		magic.soundSource = Scene.Sound().gameObject;
		magic.castSoundSource = Scene.Sound().gameObject;
		magic.mouse = mouse;
		magic.settings = settings;
		magic.slider = slider;
		Input.SetButton("Fire1", true);
		EngineHost.Run(0.5f, 0.25f);
		Assert.Equal("50 %", magic.timelabel.text);
		Assert.True(magic.spellCastBarObj.active);
		Assert.True(magic.castSoundSource.audio.isPlaying);
		Assert.Equal(20, wolf.curHealth);

		EngineHost.Run(0.5f, 0.25f);
		Assert.Equal(12, wolf.curHealth);
		Assert.Equal(40, mana.curMana);
		Assert.Equal(4, staff.count);
		Assert.False(magic.spellCastBarObj.active);
		Assert.Same(magic.doMagicSound, magic.soundSource.audio.clip);
		Assert.NotNull(GameObject.Find("Spell(Clone)"));

		EngineHost.Run(1.5f, 0.25f);	// cooldown over, but 40 mana is too little
		Assert.Equal("Not enough mana!", magic.warning.text);
		Assert.Equal(12, wolf.curHealth);
		Assert.Equal(40, mana.curMana);
		// Releasing Fire1 and waiting 2.5 s clears the warning.
		Input.SetButton("Fire1", false);
		EngineHost.Run(2.5f, 0.25f);
		Assert.Equal(string.Empty, magic.warning.text);
	}

	[Fact]
	public void ShieldBlocksByChanceElseThePlayerTakesTheHit()
	{
		PlayerHealth health = PlayerStatsTests.Player();
		GameObject tool = new GameObject("Shield tool");
		Shield shield = tool.AddComponent<Shield>();
		Animation model = Scene.Weapon("block");
		model.transform.parent = tool.transform;
		shield.shieldTool = model.gameObject;
		shield.attackedAnimationName = new[] { "block" };
		shield.health = health;
		shield.settings = health.settings;
		shield.protectSounds = new[] { new AudioClip() };
		shield.soundSource = Scene.Sound().gameObject;
		shield.inventoryCollector = health.gameObject.AddComponent<InventoryCollector>();
		shield.inventoryCollector.equipment = health.equipment;
		InvGameItem held = Item("Shield", InvBaseItem.Slot.LeftHand, 3);
		health.equipment.Equip(held);
		health.shieldsTools = new[] { tool };
		EngineHost.Run(10.2f, 0.1f);

		shield.random = 0;	// a roll of at most 2 blocks
		// A blocked 20-point hit leaves health at 100 and uses one shield from the stack of 3.
		health.gameObject.SendMessage("Attacked", -20f);
		Assert.Equal(100, health.curHealth);
		Assert.True(model.IsPlaying("block"));
		Assert.True(shield.soundSource.audio.isPlaying);
		Assert.Equal(2, held.count);

		// A roll at the float maximum never blocks, so the hit lands in full and the stack stays
		// at 2.
		shield.random = float.MaxValue;
		health.gameObject.SendMessage("Attacked", -20f);
		Assert.Equal(80, health.curHealth);
		Assert.Equal(2, held.count);
	}
}
