/*
 * Checks the camera and hand motion of a player that falls, walks and is hit, and checks that
 * GarroTecLook ignores mouse input. The camera and hand are children of the motor's transform, so
 * the test reads their local positions and rotations after each simulated step.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Camera effects (job 41) and GarroTecLook (job 40).</summary>
public class CameraTests : IDisposable
{
	public CameraTests() { EngineHost.Reset(); }
	public void Dispose() { EngineHost.Reset(); }

	[Fact]
	public void CameraSpringsKneelOnLandingBobWhileWalkingAndShakeOnHits()
	{
		// The player starts at y 3 over still terrain and falls; 40 frames of 0.05 s give it 2 s
		// to land.
		Scene.StillTerrain();
		CharacterMotor motor = Scene.Player(new Vector3(0.5f, 3, 0.5f));
		Camera camera = Scene.MainCamera();
		camera.transform.parent = motor.transform;
		CameraEffect effect = camera.gameObject.AddComponent<CameraEffect>();
		effect.BobRate = new Vector4(0, 1, 0, 0);
		effect.BobAmplitude = new Vector4(0, 1, 0, 0);
		GameObject hand = new GameObject("Hand");
		hand.transform.parent = motor.transform;
		CameraBobbling bobbling = hand.AddComponent<CameraBobbling>();
		bobbling.motor = motor;
		bobbling.initialLocalPos = new Vector3(0, 0.75f, 0);
		FacePlayer sign = new GameObject("Sign").AddComponent<FacePlayer>();
		// The sign stands 10 units along +x from the player; FacePlayer turns it so its forward is
		// -x, toward the player.
		sign.transform.position = new Vector3(10.5f, 0, 0.5f);

		float low = 0;
		// The loop's third clause samples the camera height after each step, recording how far the
		// landing kneel pulls it down.
		for (int i = 0; i < 40; i++, low = Mathf.Min(low, camera.transform.localPosition.y))
			EngineHost.Step(0.05f);
		Assert.True(motor.grounded);
		Assert.True(low < -0.1f);
		Assert.NotEqual(0, camera.transform.localEulerAngles.z);
		Assert.Equal(-1, sign.transform.forward.x, 3);

		// Walking forward for 2 s, the vertical bob rate and amplitude swing the camera more than
		// 0.05 from top to bottom, and the hand sways more than 0.15 sideways.
		motor.SetInputMoveDirection(Vector3.forward);
		float top = 0, bottom = 0, sway = 0;
		for (int i = 0; i < 40; i++) {
			EngineHost.Step(0.05f);
			top = Mathf.Max(top, camera.transform.localPosition.y);
			bottom = Mathf.Min(bottom, camera.transform.localPosition.y);
			sway = Mathf.Max(sway, Mathf.Abs(hand.transform.localPosition.x));
		}
		Assert.True(top - bottom > 0.05f);
		Assert.True(sway > 0.15f);
		// Three still seconds bring the camera back to height 0 and the hand back to
		// initialLocalPos.
		motor.SetInputMoveDirection(Vector3.zero);
		EngineHost.Run(3);
		Assert.Equal(0, camera.transform.localPosition.y, 2);
		Assert.Equal(new Vector2(0, 0.75f), (Vector2)hand.transform.localPosition);

		// PlayerHealth.GetAttacked broadcasts a hit of 5 this way: a kick and a one-second quake.
		motor.BroadcastMessage("GetHit", -0.05f);
		EngineHost.Step(0.05f);
		Assert.True(camera.transform.localPosition.y > 0.05f);
		Assert.True(effect.isEarthQuakeActive);
		EngineHost.Run(1.5f);
		Assert.False(effect.isEarthQuakeActive);
		// A fixed seed makes the quake's random offsets repeatable; over 10 s of steps they stay
		// within 0.75.
		UnityEngine.Random.seed = 1;
		effect.DoEarthQuake(0.1f, 0.1f, 10);
		float far = 0;
		for (int i = 0; i < 200; i++, far = Mathf.Max(far, camera.transform.localPosition.magnitude))
			EngineHost.Step(0.05f);
		Assert.InRange(far, 0, 0.75f);
		float roll = camera.transform.localEulerAngles.z;
		// A shake amplitude on z alone rolls the camera by more than a degree within a second.
		effect.ShakeSpeed = 1;
		effect.ShakeAmplitude = new Vector3(0, 0, 1);
		EngineHost.Run(1);
		Assert.True(Mathf.Abs(Mathf.DeltaAngle(roll, camera.transform.localEulerAngles.z)) > 1);
	}

	[Fact]
	public void GarroTecLookReadsNoInputSoItNeverTurns()
	{
		GarroTecLook look = new GameObject("Camera").AddComponent<GarroTecLook>();
		look.transform.localEulerAngles = new Vector3(0, 30, 0);
		look.turning = true;
		// Mouse X is set to 5, yet the yaw stays at 30 and turning is cleared after 0.5 s.
		Input.SetAxis("Mouse X", 5);
		EngineHost.Run(0.5f);
		Assert.False(look.turning);
		Assert.Equal(30, look.transform.localEulerAngles.y, 3);
	}
}
