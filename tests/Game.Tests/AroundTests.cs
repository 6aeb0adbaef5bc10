/*
 * Drives the day and night clock, the player light, candles, night eyes, the radar with its
 * compass, bed markers and the teleport staff through EngineHost's simulated frames, and checks
 * what each one shows. Every test starts and ends with EngineHost.Reset. A test that builds a
 * terrain keeps it in a field so Dispose can stop its world as well. Each scene is wired by hand
 * through public fields and the Scene helpers, then advanced with Step for one frame or Run for a
 * span of seconds, so every assertion reads state after a known amount of simulated time.
 */
using System;
using System.Collections.Generic;
using Blocksters.MathLib;
using Blocksters.Terrain;
using Blocksters.Terrain.chunk;
using UnityEngine;
using Xunit;

/// <summary>The world around the player (jobs 43-49): day and night, lights, candles, eyes, radar, beds, teleport.</summary>
public class AroundTests : IDisposable
{
	/// <summary>
	/// Set only by tests that build a terrain; Dispose stops its world only when this is set.
	/// </summary>
	TerrainLoader terrain;

	public AroundTests() { EngineHost.Reset(); }
	/// <summary>
	/// Stops the world before clearing the engine state, because the tests run one at a time over
	/// that shared static state.
	/// </summary>
	public void Dispose() { if (terrain != null) terrain.world.Stop(); EngineHost.Reset(); }

	/// <summary>
	/// Sits on the player object and counts each MorningSounds message it receives; the day test
	/// expects exactly one on waking.
	/// </summary>
	class Morning : MonoBehaviour
	{
		public int count;
		void MorningSounds() { count++; }
	}

	[Fact]
	public void DayTimeRunsTheClockFogsWaterAndLavaAndSleepSkipsToTheMorning()
	{
		terrain = Scene.StillTerrain("day");
		int ground = Scene.Ground(terrain, 0, 0);
		GameObject player = new GameObject("Player");
		player.tag = "Player";
		player.transform.position = new Vector3(0.5f, ground, 0.5f);
		Morning morning = player.AddComponent<Morning>();
		DayTimeManager day = new GameObject("Sky").AddComponent<DayTimeManager>();
		day.worldLoader = terrain;
		day.player = player.transform;
		day.weather = day.gameObject.AddComponent<WeatherController>();
		day.skyMaterial = new Material((Shader)null);
		day.nightEffect = new GameObject("Night");
		day.fogColor = Color.white;
		day.underWaterFogColor = new Color(0, 0, 1);
		day.underLavaFogColor = Color.red;
		// A one-minute day starting at 0.15 of it puts the clock at 0.15 × 24 = 3.6 hours. A 0.05
		// s frame adds only 0.05 / 60 × 24 = 0.02 hours, which still rounds to 3.6.
		day.dayCycleInMinutes = 1;
		day.dayStart = 0.15f;
		// The sun sits above the world and the moon below it; the test expects scales of 10 and 20
		// for them at this hour.
		SizeController sun = new GameObject("Sun").AddComponent<SizeController>();
		sun.transform.position = new Vector3(0, 100, 0);
		SizeController moon = new GameObject("Moon").AddComponent<SizeController>();
		moon.transform.position = new Vector3(0, -100, 0);
		EngineHost.Step(0.05f);
		// At 3.6 hours the night effect is on, land fog density is 0.2, and the sky material's fog
		// colour matches RenderSettings.
		Assert.Equal(3.6, day.timeInHours, 1);
		Assert.True(day.nightEffect.active);
		Assert.Equal(0.2f, RenderSettings.fogDensity);
		Assert.Equal(RenderSettings.fogColor, day.skyMaterial.GetColor("_FogColor"));
		Assert.Equal(10, sun.transform.localScale.x);
		Assert.Equal(20, moon.transform.localScale.x);

		// One second of a one-minute day is only 0.4 hours, which would take the clock to about 4.
		// The expected 5 to 5.5 therefore needs Sleep to move the clock on. Crossing into the
		// morning turns the night effect off and sends MorningSounds once.
		day.Sleep(0.05f);
		EngineHost.Run(1);
		Assert.InRange(day.timeInHours, 5, 5.5);
		Assert.False(day.nightEffect.active);
		Assert.Equal(1, morning.count);

		// Putting water, then lava, in the block at the player's feet changes the fog on the next
		// frame. Water gives density 0.3 with the blue underwater colour; lava gives 0.6 with the
		// red lava colour.
		terrain.world[0, ground, 0] = new Block(BlockTypes.Water);
		EngineHost.Step(0.05f);
		Assert.Equal(0.3f, RenderSettings.fogDensity, 4);
		Assert.True(RenderSettings.fogColor.b > 0 && RenderSettings.fogColor.r == 0);
		terrain.world[0, ground, 0] = new Block(BlockTypes.Lava);
		EngineHost.Step(0.05f);
		Assert.Equal(0.6f, RenderSettings.fogDensity, 4);
		Assert.True(RenderSettings.fogColor.r > 0 && RenderSettings.fogColor.b == 0);
	}

	[Fact]
	public void PlayerLightShinesWithTheTorchOnLandAndWithTheTridentInWater()
	{
		Scene.Items();
		InvBaseItem trident = InvDatabase.FindByName("Trident");
		// Gives the trident a BlueLight stat of 2; under water this later sets the torch intensity
		// to 2 and the colour to blue.
		trident.stats.Add(Scene.Stat(InvStat.Identifier.BlueLight, 2));
		terrain = Scene.StillTerrain("light");
		int ground = Scene.Ground(terrain, 0, 0);
		CharacterMotor motor = Scene.Player(new Vector3(0.5f, ground, 0.5f));
		PlayerLight light = motor.gameObject.AddComponent<PlayerLight>();
		light.motor = motor;
		light.equipment = motor.gameObject.AddComponent<InvEquipment>();
		Material torch = new Material((Shader)null);
		light.materials = new[] { torch };
		EngineHost.Step(0.05f);
		light.equipment.Equip(new InvGameItem(0, InvDatabase.FindByName("Hand Torch")));
		// With both the torch and the trident equipped, the light on land is still the torch's
		// red.
		light.equipment.Equip(new InvGameItem(0, trident));
		Assert.Equal(Color.red, torch.GetColor("_TorchColor"));
		// Three blocks of water from the ground up put the player in water. After 0.2 s the motor
		// reports swimming, and the trident's blue light at intensity 2 replaces the torch's.
		for (int y = ground; y < ground + 3; y++)
			terrain.world[0, y, 0] = new Block(BlockTypes.Water);
		EngineHost.Run(0.2f);
		Assert.True(motor.swimming.swimming);
		Assert.Equal(new Color(0, 0, 1), torch.GetColor("_TorchColor"));
		Assert.Equal(2, torch.GetFloat("_TorchIntensity"), 4);
	}

	[Fact]
	public void CandlesBurnByTheEffectsSettingAndTheCandleToolGoesOutUnderWater()
	{
		GameSettings settings = Scene.Settings();
		settings.enableEffects = true;
		terrain = Scene.StillTerrain("candles");
		int ground = Scene.Ground(terrain, 0, 0);
		CharacterMotor motor = Scene.Player(new Vector3(0.5f, ground, 0.5f));
		Candle candle = new GameObject("Candle").AddComponent<Candle>();
		candle.fire = new GameObject("Fire");
		candle.fire.active = false;
		CandleTool tool = new GameObject("Candle Tool").AddComponent<CandleTool>();
		tool.fire = new GameObject("Tool Fire");
		tool.fire.active = false;
		tool.fireSound = Scene.Sound();
		EngineHost.Step(0.05f);
		Assert.True(candle.fire.active && tool.fire.active && tool.fireSound.isPlaying);

		// Four water blocks, one more than the light test uses, cover the player's head. After 1.1
		// s the tool's fire and sound are out, but the standalone candle still burns. It goes out
		// only after ElementsEffects false reaches the settings and 3 s pass.
		for (int y = ground; y < ground + 4; y++)
			terrain.world[0, y, 0] = new Block(BlockTypes.Water);
		EngineHost.Run(1.1f);
		Assert.True(motor.swimming.headUnderwater);
		Assert.False(tool.fire.active || tool.fireSound.isPlaying);
		Assert.True(candle.fire.active);
		settings.SendMessage("ElementsEffects", false);
		EngineHost.Run(3);
		Assert.False(candle.fire.active);
	}

	[Fact]
	public void EyesWatchFromAfarAtNightAndGoAwayButNotByDay()
	{
		// Registers the eye prefab under the same path string the manager's eyes list uses, so the
		// manager can load it by that name.
		Resources.Register("Evil/Eyes", EngineHost.MakePrefab(new GameObject("Eyes")));
		GameObject player = new GameObject("Player");
		player.tag = "Player";
		DayTimeManager day = new GameObject("Sky").AddComponent<DayTimeManager>();
		day.weather = day.gameObject.AddComponent<WeatherController>();
		// dayStart 0.9 is hour 21.6, which is night. The 1000-minute cycle moves the clock by well
		// under a hundredth of an hour over the seconds before Sleep.
		day.dayCycleInMinutes = 1000;
		day.dayStart = 0.9f;
		EyeManager manager = new GameObject("Evil").AddComponent<EyeManager>();
		manager.eyes = new[] { "Evil/Eyes" };
		manager.timeManager = day;
		// Spawns come every 1 s and each pair of eyes lives a fixed 2 s. After 1.1 s one pair is a
		// child of the manager, 60 to 100 units from the origin, and 2.2 s later it is gone.
		manager.minSpawnFrequency = manager.maxSpawnFrequency = 1;
		manager.minEyeDuration = manager.maxEyeDuration = 2;
		EngineHost.Run(1.1f);
		Assert.Equal(1, manager.transform.childCount);
		Assert.InRange(manager.transform.GetChild(0).position.magnitude, 60, 100);
		EngineHost.Run(2.2f);
		Assert.Equal(0, manager.transform.childCount);
		// After Sleep the test expects no eyes for 2 s, so spawning happens only at night.
		day.Sleep(0.6f);
		EngineHost.Run(2);
		Assert.Equal(0, manager.transform.childCount);
	}

	/// <summary>
	/// Creates a radar point of type T at a world position, named after its icon. It is generic so
	/// the bed point comes back as a BedPoint and its arrowUv can be set.
	/// </summary>
	static T Point<T>(RadarPoint.Icon icon, Vector3 position) where T : RadarPoint
	{
		T point = new GameObject(icon.ToString()).AddComponent<T>();
		point.icon = icon;
		point.transform.position = position;
		return point;
	}

	[Fact]
	public void RadarToolShowsTheRadarWhichRedrawsItsPointsEachSecondAndTheCompassPoints()
	{
		Transform player = new GameObject("Player").transform;
		// The player faces yaw 90, along +x. The NPC is 10 units along +x, the evil mob 500 units
		// along +x, and the bed point 300 units along +z.
		player.position = new Vector3(2.5f, 50, -3);
		player.eulerAngles = new Vector3(0, 90, 0);
		RadarPoint npc = Point<RadarPoint>(RadarPoint.Icon.NPC, player.position + new Vector3(10, 0, 0));
		Point<RadarPoint>(RadarPoint.Icon.EvilMob, player.position + new Vector3(500, 0, 0));
		Point<BedPoint>(RadarPoint.Icon.BedPoint, player.position + new Vector3(0, 0, 300)).arrowUv = new Rect(3, 3, 1, 1);
		GameObject root = new GameObject("Radar");
		// The radar root starts inactive; the radar tool has turned it on by the end of the first
		// frame.
		root.active = false;
		Radar radar = root.AddComponent<Radar>();
		radar.player = player;
		radar.fieldOfViewSprite = new GameObject("View").transform;
		new GameObject("Radar Tool").AddComponent<RadarTool>().radar = root;
		Compass compass = new GameObject("Compass").AddComponent<Compass>();
		compass.player = player;
		compass.compasArrowTransform = new GameObject("Arrow").transform;
		compass.showCoordinates = true;
		compass.label = compass.gameObject.AddComponent<UILabel>();
		EngineHost.Step(0.05f);
		Assert.True(root.active);
		// The 8 vertices are two quads. The NPC's quad spans x -5..25 and y -15..15, so it is
		// centred at (10, 0): one radar unit per world unit, 30 across. The bed's quad is centred
		// at (0, 100) although the bed lies 300 away, and the evil mob at 500 adds no quad. At yaw
		// 90, world +x still maps to radar +x and +z to radar +y; the yaw shows only in the
		// field-of-view sprite and compass arrow turned to 270.
		List<Vector3> dots = new List<Vector3>(root.GetComponent<MeshFilter>().sharedMesh.vertices);
		Assert.Equal(8, dots.Count);
		Assert.Equal(new[] { new Vector3(-5, -15), new Vector3(-5, 15), new Vector3(25, 15), new Vector3(25, -15) },
			dots.GetRange(dots.IndexOf(new Vector3(-5, -15)), 4));
		Assert.Equal(new[] { new Vector3(15, 115), new Vector3(15, 85), new Vector3(-15, 85), new Vector3(-15, 115) },
			dots.GetRange(dots.IndexOf(new Vector3(15, 115)), 4));
		// The bed quad's first vertex takes the arrowUv position (3, 3) as its UV.
		Assert.Equal(new Vector2(3, 3), root.GetComponent<MeshFilter>().sharedMesh.uv[dots.IndexOf(new Vector3(15, 115))]);
		Assert.Equal(270, radar.fieldOfViewSprite.localEulerAngles.z, 3);
		Assert.Equal(270, compass.compasArrowTransform.eulerAngles.z, 3);
		// Each coordinate shows with one decimal, and each label and value carries its own NGUI
		// colour code.
		Assert.Equal("[00FF00]X:[FF0000] 2.5\n[00FF00]Y:[FF0000] 50.0\n[00FF00]Z:[FF0000] -3.0", compass.label.text);

		// Moving the NPC 10 units further along +x shows the redraw period. After 0.5 s its quad
		// still starts at x -5; after 1.1 s it starts at 5, centred at 20.
		npc.transform.position += new Vector3(10, 0, 0);
		EngineHost.Run(0.5f);
		Assert.Contains(new Vector3(-5, -15), root.GetComponent<MeshFilter>().sharedMesh.vertices);
		EngineHost.Run(0.6f);
		Assert.Contains(new Vector3(5, -15), root.GetComponent<MeshFilter>().sharedMesh.vertices);
	}

	/// <summary>
	/// Builds a radar point with the given icon and makes it a prefab, so the locator can copy it
	/// for each marker.
	/// </summary>
	static RadarPoint Dot(RadarPoint.Icon icon)
	{
		RadarPoint dot = new GameObject(icon.ToString()).AddComponent<RadarPoint>();
		dot.icon = icon;
		EngineHost.MakePrefab(dot.gameObject);
		return dot;
	}

	/// <summary>
	/// Lists, in child order, each locator child that has a RadarPoint, as its icon plus its
	/// position in Vector3's one-decimal text; other children are skipped.
	/// </summary>
	static List<string> Markers(BedLocator locator)
	{
		List<string> markers = new List<string>();
		foreach (Transform t in locator.transform)
			if (t.GetComponent<RadarPoint>() != null)
				markers.Add(t.GetComponent<RadarPoint>().icon + " " + t.position);
		return markers;
	}

	[Fact]
	public void BedLocatorMarksBedsAndTheSpawnPointAndARenamedBedIsAddedUnderItsNewName()
	{
		terrain = Scene.StillTerrain("beds");
		// Two beds in this order: "Bed" at (5, 10, 5), then "Hut" at (-20, 12, 0).
		terrain.world.AddBed(new Bed(new Vector3i(5, 10, 5), "Bed"));
		terrain.world.AddBed(new Bed(new Vector3i(-20, 12, 0), "Hut"));
		BedLocator locator = new GameObject("Radar").AddComponent<BedLocator>();
		locator.terrain = terrain;
		locator.bedDot = Dot(RadarPoint.Icon.BedPoint);
		locator.spawnDot = Dot(RadarPoint.Icon.SpawnPoint);
		locator.inventory = Scene.Panels();
		locator.bedName = new GameObject("Bed Name").AddComponent<UILabel>();
		locator.nameInput = locator.bedName.gameObject.AddComponent<UIInput>();
		EngineHost.Step(0.05f);
		// Markers sit 0.5 into the block on x and z and 0.5 up on y, so (-20, 12, 0) becomes
		// (-19.5, 12.5, 0.5). The spawn marker goes on "Hut", the last bed in the list.
		Assert.Equal(new[] { "SpawnPoint (-19.5, 12.5, 0.5)", "BedPoint (5.5, 10.5, 5.5)" }, Markers(locator));

		locator.ShowBedName(terrain.world.GetBeds()[0]);
		Assert.True(locator.inventory.bedPanelGameObject.active);
		Assert.Equal("Bed", locator.bedName.text);
		// Renaming "Bed" to "Home" closes the panel and moves the bed to the end of the list. The
		// spawn marker follows it to (5.5, 10.5, 5.5), and "Hut" becomes a plain bed point.
		locator.bedName.text = "Home";
		locator.OnChangeBedName();
		EngineHost.Step(0.05f);
		Assert.False(locator.inventory.bedPanelGameObject.active);
		Assert.Equal(new[] { "Hut", "Home" }, terrain.world.GetBeds().ConvertAll(b => b.name));
		Assert.Equal(new[] { "SpawnPoint (5.5, 10.5, 5.5)", "BedPoint (-19.5, 12.5, 0.5)" }, Markers(locator));
	}

	[Fact]
	public void TeleportOpensTheBedListAndTeleportToBedSpendsManaAndTheStaffAndRespawnsAtTheBed()
	{
		terrain = Scene.StillTerrain("teleport");
		GameSettings settings = Scene.Settings();
		settings.enableEffects = true;
		GameObject player = new GameObject("Player");
		player.tag = "Player";
		PlayerHealth health = Scene.Health(player, settings);
		player.AddComponent<TerrainAwareSpawner>().terrain = terrain;
		// A staff stack of 2 goes in the weapon slot; one teleport takes it to 1.
		InvGameItem staff = new InvGameItem(0, Scene.Item(Scene.Items(), "Teleport Staff", InvBaseItem.Slot.Weapon));
		staff.count = 2;
		health.equipment.Equip(staff);
		TeleportTool tool = new GameObject("Teleport Staff").AddComponent<TeleportTool>();
		// needMana 30 taken from a full 100 leaves 70.
		tool.needMana = 30;
		tool.settings = settings;
		tool.player = player;
		tool.guiShaking = health.guiShaking;
		tool.equipment = health.equipment;
		tool.inventoryCollector = player.AddComponent<InventoryCollector>();
		tool.inventoryCollector.equipment = health.equipment;
		tool.playerMana = player.AddComponent<PlayerMana>();
		tool.playerMana.equipment = health.equipment;
		tool.playerMana.manaIcons = Scene.Icons(10);
		tool.inventory = Scene.Panels();
		tool.teleportEffect = EngineHost.MakePrefab(new GameObject("Sparks"));
		EngineHost.Step(0.05f);

		// Teleport only opens the bed list. TeleportToBed closes the list, spends the mana and one
		// staff, and parents the sparks to the player.
		tool.Teleport();
		Assert.True(tool.inventory.bedList.active);
		tool.TeleportToBed(new Bed(new Vector3i(40, 30, -8), "Hut"));
		Assert.False(tool.inventory.bedList.active);
		Assert.Equal(70, tool.playerMana.curMana);
		Assert.Equal(1, staff.count);
		Assert.Same(player.transform, GameObject.Find("Sparks(Clone)").transform.parent);
		// At 1.2 s the player is not hittable, the GUI shakes and a Fade-tagged object exists. By
		// 1.7 s the player stands at the bed (40, 30, -8), placed at (40.5, 32, -7.5): half a
		// block in on x and z and two up. By 2.7 s the shake and the fade are over.
		EngineHost.Run(1.2f);
		Assert.False(health.hittable);
		Assert.True(health.guiShaking.shake);
		Assert.NotEqual(Vector3.zero, health.guiShaking.transform.localPosition);
		Assert.NotNull(GameObject.FindWithTag("Fade"));
		EngineHost.Run(0.5f);
		Assert.Equal(new Vector3(40.5f, 32, -7.5f), player.transform.position);
		EngineHost.Run(1);
		Assert.False(health.guiShaking.shake);
		Assert.Null(GameObject.FindWithTag("Fade"));
	}
}
