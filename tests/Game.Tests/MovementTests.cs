/*
 * Checks the player's movement components on a live terrain by setting Input axes, buttons,
 * touches or tilt, advancing simulated time with EngineHost.Run or Step, and asserting on
 * positions and motor state. The constructor and Dispose both reset the engine host, so no scene
 * or input state carries over between tests. Player builds the shared rock-and-water floor and
 * stores the terrain in a field. Any test that edits blocks or asks for ground height must call
 * Player first.
 */
using System;
using System.Collections.Generic;
using Blocksters.Terrain.chunk;
using UnityEngine;
using Xunit;

/// <summary>Moving and looking (jobs 35-42): the motor on the terrain, its inputs, vehicles and looks.</summary>
public class MovementTests : IDisposable
{
	/// <summary>
	/// Set only by Player. It stays null in a test that never calls Player.
	/// </summary>
	TerrainLoader terrain;

	public MovementTests() { EngineHost.Reset(); }
	public void Dispose() { EngineHost.Reset(); }

	/// <summary>
	/// The player (tag "Player") with a CharacterMotor at pos, on a started terrain that has, far
	/// above its hills, a rock floor at y 59 (x -4..12, z -4..12) and water on it at x below 4.
	/// </summary>
	CharacterMotor Player(Vector3 pos)
	{
		// The motor starts at y 300 and is moved to pos only after the floor and water are
		// written, so it is never at pos before those blocks exist.
		CharacterMotor motor = Scene.Player(new Vector3(0, 300, 0));
		terrain = Scene.Terrain(motor.transform);
		for (int x = -4; x <= 12; x++)
			for (int z = -4; z <= 12; z++) {
				terrain.world[x, 59, z] = new Block(BlockTypes.Rock);
				// Water fills y 60..62 only where x is -4..3, three blocks deep on the rock.
				// Columns x 4..12 stay dry, and Dry stands there.
				for (int y = 60; y < 63 && x < 4; y++)
					terrain.world[x, y, z] = new Block(BlockTypes.Water);
			}
		motor.transform.position = pos;
		return motor;
	}

	/// <summary>
	/// x 8.5 lies in the dry strip, and y 60 is the top face of the rock at 59. A motor placed here
	/// starts on the floor at a block centre.
	/// </summary>
	static readonly Vector3 Dry = new Vector3(8.5f, 60, 0.5f);

	[Fact]
	public void PlayerFallsOntoTheGeneratedTerrainAndStandsOnIt()
	{
		CharacterMotor motor = Player(Vector3.zero);
		// Column (-20, -20) lies outside the rock floor, so the motor drops eight blocks onto
		// generated ground and must rest at that ground height within one decimal.
		int ground = Scene.Ground(terrain, -20, -20);
		motor.transform.position = new Vector3(-19.5f, ground + 8, -19.5f);
		EngineHost.Run(3);
		Assert.True(motor.grounded);
		Assert.Equal(ground, motor.transform.position.y, 1);
	}

	[Fact]
	public void WalksWithTheAxesAndStopsWhenTheyReturnToZero()
	{
		Scene.MainCamera();
		CharacterMotor motor = Player(Dry);
		motor.gameObject.AddComponent<FPSInputController>();
		// One second of full Vertical from rest must cover between 5 and 7 along +z. A range is
		// asserted rather than one exact distance.
		Input.SetAxis("Vertical", 1);
		EngineHost.Run(1);
		float z = motor.transform.position.z;
		Assert.InRange(z, 5, 7);
		Input.SetAxis("Vertical", 0);
		// Half a second at zero gives the motor time to stop. The z read after that must hold for
		// a further second, and x must still equal Dry.x.
		EngineHost.Run(0.5f);
		z = motor.transform.position.z;
		EngineHost.Run(1);
		Assert.Equal(z, motor.transform.position.z, 3);
		Assert.Equal(Dry.x, motor.transform.position.x, 3);
		Input.SetAxis("Horizontal", 1);
		Input.SetAxis("Vertical", 1);
		EngineHost.Run(0.5f);
		// Both axes at 1 must move the motor diagonally. atan2(x, z) of the displacement from the
		// stopped spot is 45 degrees only when x and z grew equally.
		Vector3 moved = motor.transform.position - new Vector3(Dry.x, 60, z);
		Assert.Equal(45, Math.Atan2(moved.x, moved.z) * Mathf.Rad2Deg, 1);
	}

	[Fact]
	public void JumpsOnTheJumpButtonAndLands()
	{
		Scene.MainCamera();
		CharacterMotor motor = Player(Dry);
		motor.gameObject.AddComponent<FPSInputController>();
		EngineHost.Run(0.2f);
		Input.SetButton("Jump", true);
		EngineHost.Run(0.25f);
		Input.SetButton("Jump", false);
		// Checked after the button is released: the jump is still in progress and the motor is
		// more than half a block above the rock top at 60.
		Assert.True(motor.jumping.jumping);
		Assert.True(motor.transform.position.y > 60.5f);
		EngineHost.Run(1);
		Assert.True(motor.grounded);
		Assert.False(motor.jumping.jumping);
		Assert.Equal(60, motor.transform.position.y, 2);
	}

	[Fact]
	public void FliesWithFlyControllerAndLandsWhenItStops()
	{
		// The indicator checkbox sends its changes to the player object as OnFly, and it is placed
		// as function button 5 of the inventory panel.
		Scene.Settings();
		CharacterMotor motor = Player(Dry);
		FlyController fly = motor.gameObject.AddComponent<FlyController>();
		fly.manaConsumingSpeed = 10;
		fly.flySound = motor.gameObject.AddComponent<AudioSource>();
		fly.flyingIndicator = new GameObject("Indicator").AddComponent<UICheckbox>();
		fly.flyingColor = fly.flyingIndicator.gameObject.AddComponent<UIWidget>();
		PlayerMana mana = motor.GetComponent<PlayerMana>();
		mana.equipment = motor.gameObject.AddComponent<InvEquipment>();
		mana.manaIcons = Scene.Icons(10);
		fly.flyingIndicator.isChecked = false;
		fly.flyingIndicator.eventReceiver = motor.gameObject;
		fly.flyingIndicator.functionName = "OnFly";
		Inventory inv = Scene.Panels();
		inv.functionButtons = new GameObject[6];
		inv.functionButtons[5] = fly.flyingIndicator.gameObject;
		inv.settingsCamera.gameObject.active = false;
		// Fly is held for exactly one 0.05 s step, so it counts as a single press. Holding jump
		// afterwards lifts the flying motor.
		EngineHost.Step(0.05f);
		Input.SetButton("Fly", true);
		EngineHost.Step(0.05f);
		Input.SetButton("Fly", false);
		motor.SetInputJump(true);
		EngineHost.Run(1);
		Assert.True(motor.flying.flying);
		// Above 63 means higher than the water column over the floor. Mana below 100 shows that
		// flying used it at manaConsumingSpeed 10.
		Assert.True(motor.transform.position.y > 63);
		Assert.True(mana.curMana < 100);
		motor.SetInputJump(false);
		// Flight is turned off with the same OnFly message the checkbox sends. Two seconds must
		// bring the motor back to the rock top at 60.
		motor.SendMessage("OnFly", false);
		EngineHost.Run(2);
		Assert.True(motor.grounded);
		Assert.Equal(60, motor.transform.position.y, 2);
	}

	[Fact]
	public void SwimsInWaterAndTellsWhenItEntersAndLeaves()
	{
		// x 0.5 is inside the water strip, and y 65 is above the water at 60..62, so the motor
		// falls into it.
		CharacterMotor motor = Player(new Vector3(0.5f, 65, 0.5f));
		List<bool> events = new List<bool>();
		motor.waterInteraction += inWater => events.Add(inWater);
		EngineHost.Run(3);
		// After three seconds the list holds exactly one true, so entering the water is reported
		// once, not every frame.
		Assert.Equal(new[] { true }, events);
		Assert.True(motor.swimming.swimming);
		Assert.InRange(motor.transform.position.y, 60, 62);
		// Moving along +x carries the motor past x 4, where the water ends. That must add one
		// false and nothing more.
		motor.SetInputMoveDirection(Vector3.right);
		EngineHost.Run(3);
		Assert.Equal(new[] { true, false }, events);
		Assert.True(motor.transform.position.x > 4);
	}

	[Fact]
	public void ClimbsALadderAndFallsWhenItIsDug()
	{
		// Six ladder blocks at z 3, backed by rock at z 4, stand one block ahead of the motor at z
		// 2.5.
		CharacterMotor motor = Player(new Vector3(8.5f, 60, 2.5f));
		for (int y = 60; y < 66; y++) {
			terrain.world[8, y, 3] = new Block(BlockTypes.Ladder);
			terrain.world[8, y, 4] = new Block(BlockTypes.Rock);
		}
		motor.SetInputMoveDirection(Vector3.forward);
		EngineHost.Run(1.5f);
		Assert.True(motor.climb.climb);
		Assert.True(motor.transform.position.y > 62);
		motor.SetInputMoveDirection(Vector3.zero);
		// The ladder is cleared and StopClimbing is sent. climb must be false at once, before any
		// frame runs, and gravity then returns the motor to 60.
		for (int y = 60; y < 66; y++)
			terrain.world[8, y, 3] = new Block(BlockTypes.None);
		motor.SendMessage("StopClimbing");
		Assert.False(motor.climb.climb);
		EngineHost.Run(1.5f);
		Assert.True(motor.grounded);
		Assert.Equal(60, motor.transform.position.y, 2);
	}

	[Fact]
	public void TouchControlWalksByTheCrossAndTurnsByTilt()
	{
		CharacterMotor motor = Player(Dry);
		TouchControl touch = motor.gameObject.AddComponent<TouchControl>();
		touch.motor = motor;
		touch.cameraPivot = Scene.MainCamera().transform;
		// With joyMove false, crossForward held pressed and tilt y at -0.5, one second must carry
		// the motor past z 4 and yaw the camera pivot to 45 degrees.
		touch.joyMove = false;
		touch.crossForward = new GameObject("Forward").AddComponent<CrossController>();
		touch.crossForward.SendMessage("OnPress", true);
		touch.tiltRotation = true;
		Input.acceleration = new Vector3(0, -0.5f, 0);
		EngineHost.Run(1);
		Assert.True(motor.transform.position.z > 4);
		Assert.Equal(45, touch.cameraPivot.localEulerAngles.y, 1);
	}

	[Fact]
	public void CarToolDrivesTheCarFromResourcesAndGivesControlBack()
	{
		Camera camera = Scene.MainCamera();
		// Player and car both start one block above Dry and drop onto the rock together.
		CharacterMotor motor = Player(Dry + Vector3.up);
		camera.transform.parent = motor.transform;
		camera.gameObject.AddComponent<TouchLook>();
		camera.gameObject.AddComponent<CameraEffect>();
		GameObject coal = new GameObject("Coal");
		coal.tag = "CoalCount";
		new GameObject("Label").AddComponent<UILabel>().transform.parent = coal.transform;
		Scene.Settings();
		Scene.Item(Scene.Items(), "Coal Ore", InvBaseItem.Slot.None);
		Scene.Inventory(motor.gameObject).Collect("Coal Ore", 0, 5);
		FPSInputController input = motor.gameObject.AddComponent<FPSInputController>();
		GameObject car = new GameObject("Car");
		car.transform.position = Dry + Vector3.up;
		CarMotor carMotor = car.AddComponent<CarMotor>();
		GameObject body = new GameObject("Body");
		body.transform.parent = car.transform;
		carMotor.car = body.AddComponent<Car>();
		carMotor.car.carMotor = carMotor;
		carMotor.car.audioSource = Scene.Sound().gameObject;
		carMotor.car.animations = new Animation[0];
		carMotor.car.wheels = new GameObject[0];
		// The car is turned into a prefab and registered under Cars/Car, the path that carResource
		// gives the tool.
		Resources.Register("Cars/Car", EngineHost.MakePrefab(car));
		CarTool tool = new GameObject("CarTool").AddComponent<CarTool>();
		tool.carResource = "Cars/Car";
		tool.playerMotor = motor;
		tool.controller = input;
		tool.touchControl = motor.gameObject.AddComponent<TouchControl>();
		// The car drops onto the floor; Car's Slerp that pins the player to it leaves him a little in it.
		Input.SetAxis("Vertical", 1);
		EngineHost.Run(1);
		// While the tool is enabled, the input controller drives a motor other than the player's,
		// and the player's z tracks that motor within two decimals.
		Assert.NotSame(motor, input.motor);
		Assert.True(input.motor.transform.position.z > 4);
		Assert.Equal(input.motor.transform.position.z, motor.transform.position.z, 2);
		// Disabling the tool must return input to the player's own motor and re-enable it. Half a
		// second of Vertical then moves the player more than two blocks.
		tool.enabled = false;
		Assert.Same(motor, input.motor);
		Assert.True(motor.enabled);
		float z = motor.transform.position.z;
		EngineHost.Run(0.5f);
		Assert.True(motor.transform.position.z > z + 2);
	}

	[Fact]
	public void BoatMotorMovesOnWaterOnly()
	{
		Scene.MainCamera();
		Player(Dry);
		// Both boats get the same Vertical input. One starts in the water at x 0.5, y 61 and must
		// move; the other starts on dry rock at Dry and must keep Dry.z.
		BoatMotor onWater = new GameObject("Boat").AddComponent<BoatMotor>();
		onWater.transform.position = new Vector3(0.5f, 61, 0.5f);
		onWater.gameObject.AddComponent<FPSInputController>();
		BoatMotor onLand = new GameObject("Boat").AddComponent<BoatMotor>();
		onLand.transform.position = Dry;
		onLand.gameObject.AddComponent<FPSInputController>();
		Input.SetAxis("Vertical", 1);
		EngineHost.Run(1);
		Assert.True(onWater.transform.position.z > 1.5f);
		Assert.Equal(Dry.z, onLand.transform.position.z, 3);
	}

	[Fact]
	public void MouseLookAndTouchLookTurnTheCamera()
	{
		Screen.lockCursor = true;
		Input.multiTouchEnabled = true;
		MouseLook mouse = new GameObject("Mouse").AddComponent<MouseLook>();
		TouchLook touch = new GameObject("Touch").AddComponent<TouchLook>();
		new GameObject("GUI Camera").AddComponent<UICamera>();
		UICamera.fallThrough = new GameObject("EventFallthrough");
		Input.SetAxis("Mouse X", 2);
		Input.SetAxis("Mouse Y", 1);
		// The touch begins at (100, 100) and moves 30 pixels right on the next step. TouchLook
		// must then yaw 30 degrees and report turning.
		Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(100, 100), phase = TouchPhase.Began });
		EngineHost.Step(0.05f);
		Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(130, 100), phase = TouchPhase.Moved });
		EngineHost.Step(0.05f);
		// Mouse X 2 and Y 1 over two steps give yaw 4 and pitch 358. That is -2 wrapped into
		// 0..360, so the Y axis turns the pitch the opposite way.
		Assert.Equal(4, mouse.transform.localEulerAngles.y, 3);
		Assert.Equal(358, mouse.transform.localEulerAngles.x, 2);
		Assert.Equal(30, touch.transform.localEulerAngles.y, 3);
		Assert.True(touch.turning);
	}

	[Fact]
	public void ItemMotorLetsDroppedLootFallAndRestOnTerrain()
	{
		Player(Dry);
		ItemMotor loot = new GameObject("Loot").AddComponent<ItemMotor>();
		// The loot starts three blocks above the rock top at 60.
		loot.transform.position = Dry + Vector3.up * 3;
		EngineHost.Run(3);
		Assert.True(loot.grounded);
		EngineHost.Step(0);	// a paused frame: no time passes
		EngineHost.Run(1);
		// The loot rests at 60.2, 0.2 above the rock top, and neither the zero-time step nor a
		// further second may move it.
		Assert.Equal(60.2f, loot.transform.position.y, 2);
	}
}
