/*
 * Tests the settings components: saved preferences loading into their widgets, GameSettings
 * message handlers changing engine and player options, language switching, and theme textures.
 * PlayerPrefs values or files are written first and objects built in code. One frame then lets
 * each component's start-up read them. Changes made through widgets or SendMessage are then
 * checked on the engine's settings, PlayerPrefs and labels. EngineHost is reset before and after
 * each test.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Settings (jobs 51-53, 56): preferences, GameSettings handlers, language switch, theme.</summary>
public class SettingsTests : IDisposable
{
	public SettingsTests() { EngineHost.Reset(); }
	public void Dispose() { EngineHost.Reset(); }

	[Fact]
	public void PreferencesLoadSendToTheirReceiverAndSaveOnChange()
	{
		// Saved before any component starts, so each preference loads these on its first frame
		// instead of its default.
		PlayerPrefs.SetInt("Sound", 1);
		PlayerPrefs.SetInt("FOV", 70);
		PlayerPrefs.SetFloat("Fog", 0.05f);
		PlayerPrefs.SetString("Resolution", "800x600");
		GameSettings settings = Scene.Settings();
		Camera camera = Scene.MainCamera();
		settings.FOV_Camera = new[] { camera };
		GameObject go = new GameObject("Preferences");
		BoolPreference sound = go.AddComponent<BoolPreference>();
		sound.checkbox = go.AddComponent<UICheckbox>();
		sound.eventReceiver = settings.gameObject;
		sound.functionName = "Mute";
		sound.Key = "Sound";
		// FOV is shown through the format "FOV {0}" and sent to GameSettings as CameraFOV.
		IntPreference fov = Scene.Preference<IntPreference>(settings, "FOV", "CameraFOV", "FOV {0}");
		fov.min = 40;
		fov.max = 100;
		FloatPreference fog = Scene.Preference<FloatPreference>(settings, "Fog", "SetFog", "Fog {0}");
		fog.max = 0.1f;
		// Shows that a FloatPreference without a label still loads, sends and saves.
		fog.label = null;	// without a label it still loads, sends and saves
		ChoicePreference resolution = go.AddComponent<ChoicePreference>();
		resolution.list = go.AddComponent<UIPopupList>();
		resolution.eventReceiver = settings.gameObject;
		resolution.functionName = "ScreenResolution";
		resolution.Key = "Resolution";
		// One frame: each preference reads its key, sets its widget and sends the value to the
		// Settings object.
		EngineHost.Step(0.02f);
		Assert.True(settings.enableSound);
		Assert.Equal(70, camera.fieldOfView);
		Assert.Equal("FOV 70", fov.label.text);
		// A density of 0.05 turns fog on.
		Assert.Equal(0.05f, RenderSettings.fogDensity, 4);
		Assert.True(RenderSettings.fog);
		// The saved "800x600" string is parsed and applied as the screen size.
		Assert.Equal(800, Screen.width);

		sound.checkbox.isChecked = false;
		// The slider maps 0..1 onto min..max: 40 + 0.25 × (100 − 40) = 55, which is applied, saved
		// and shown.
		fov.slider.sliderValue = 0.25f;
		// A fog density of 0 turns fog off; reading with default 1 proves a 0 was really written.
		fog.slider.sliderValue = 0;
		resolution.list.selection = "1024x768";
		Assert.False(settings.enableSound);
		Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
		Assert.Equal(55, camera.fieldOfView);
		Assert.Equal(55, PlayerPrefs.GetInt("FOV"));
		Assert.Equal("FOV 55", fov.label.text);
		Assert.False(RenderSettings.fog);
		Assert.Equal(0f, PlayerPrefs.GetFloat("Fog", 1));
		Assert.Equal(1024, Screen.width);
		Assert.Equal("1024x768", PlayerPrefs.GetString("Resolution"));
	}

	[Fact]
	public void GameSettingsHandlersApplyTheirOptions()
	{
		GameSettings settings = Scene.Settings();
		settings.earthShader = new Shader();
		settings.transparentShader = new Shader();
		settings.waterShader = new Shader();
		settings.terrainMat = new Material(settings.earthShader);
		settings.trTerrainMat = new Material(settings.transparentShader);
		settings.terrainNmResource = "Terrain NM";
		settings.trTerrainNmResource = "Transparent NM";
		Texture2D normals = new Texture2D(4, 4);
		// Registered textures can be loaded by name, as the normal-atlas resources are.
		Resources.Register("Terrain NM", normals);
		Resources.Register("Transparent NM", new Texture2D(4, 4));
		settings.waterControl = new GameObject("Water");
		GameObject player = Scene.Player(Vector3.zero).gameObject;
		settings.motor = player.GetComponent<CharacterMotor>();
		settings.control = settings.touchControl = player.AddComponent<TouchControl>();
		settings.motor.enabled = settings.control.enabled = false;
		settings.mouse = new[] { new GameObject("Camera").AddComponent<MouseLook>() };
		settings.touchLook = new TouchLook[0];
		settings.moveJoy = new GameObject("Joystick");
		settings.moveCross = new GameObject("Cross");
		settings.crosshair = new GameObject("Crosshair");
		settings.slider = settings.gameObject.AddComponent<GarroTecSliderBool>();
		settings.hiResScreenShots = settings.gameObject.AddComponent<HiResScreenShots>();
		// One frame starts GameSettings with these references in place.
		EngineHost.Step(0.02f);

		settings.SendMessage("SetTerrainLOD", 3);
		settings.SendMessage("SetWaterLOD", 2);
		// Option 2 is expected to set four-sample anti-aliasing.
		settings.SendMessage("AntiAliasing", 2);
		// Option 1 is expected to give a texture limit of 3.
		settings.SendMessage("TextureResolution", 1);
		// Inverting Y flips MouseLook's factor to -1.
		settings.SendMessage("InvertY", true);
		settings.SendMessage("CameraTilt", true);
		settings.SendMessage("TiltSensivity", 2f);
		settings.SendMessage("AutoJump", false);
		// Turning the mouse off disables MouseLook and hides the crosshair.
		settings.SendMessage("Mouse", false);
		settings.SendMessage("CameraResolution", "1920x1080");
		// CrossMove turns joystick movement off and shows the cross control instead of the
		// joystick.
		settings.CrossMove();
		Assert.Equal(3, settings.earthShader.maximumLOD);
		Assert.Same(normals, settings.terrainMat.GetTexture("_NormalAtlas"));
		Assert.False(settings.waterControl.active);
		Assert.Equal(4, QualitySettings.antiAliasing);
		Assert.Equal(3, QualitySettings.masterTextureLimit);
		Assert.Equal(-1, settings.mouse[0].yfactor);
		Assert.True(settings.mouse[0].tiltEffect && settings.control.enabledCameraTiltEffect);
		Assert.Equal(2f, settings.control.tilt.sensitivity);
		Assert.False(settings.motor.jumping.autojump);
		Assert.False(settings.mouse[0].enabled);
		Assert.False(settings.crosshair.active);
		Assert.Equal(1920, settings.hiResScreenShots.resWidth);
		Assert.False(settings.control.joyMove);
		Assert.True(settings.moveCross.active && !settings.moveJoy.active);
	}

	[Fact]
	public void SetLanguageRefreshesEveryObjectsText()
	{
		GameSettings settings = Scene.Settings();
		settings.guiCamera = new GameObject("GUI Camera").AddComponent<Camera>();
		FloatPreference speed = Scene.Preference<FloatPreference>(settings, "GUI Scale", "GUIScale", "Fly_Speed");
		speed.translate = true;
		// "NoOp" is only a message name; this preference is here to have its label refreshed. With
		// DefaultValue 4 the test expects "Chunks 4".
		IntPreference chunks = Scene.Preference<IntPreference>(settings, "Chunks", "NoOp", "Chunks {0}");
		chunks.max = 8;
		chunks.DefaultValue = 4;
		GameObject switcher = new GameObject("Languages");
		switcher.AddComponent<LangSwitcher>();
		EngineHost.Step(0.02f);
		// Labels are cleared so the asserts prove SetLanguage rewrote them.
		speed.label.text = chunks.label.text = "";
		switcher.SendMessage("SetLanguage", "DE");
		// With translate on, the label key is looked up in the DE table.
		Assert.Equal("Fly speed:", speed.label.text);
		Assert.Equal("Chunks 4", chunks.label.text);
	}

	[Fact]
	public void ThemeLoadsTexturesPngFromTheDataFolder()
	{
		byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 64, 0, 0, 0, 32, 8, 6, 0, 0, 0 };
		// The file must be in the persistent data folder before ThemeManager starts.
		File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "textures.png"), png);
		ThemeManager theme = new GameObject("Theme").AddComponent<ThemeManager>();
		theme.texture = new Texture2D(16, 16);
		// Two frames are stepped; after them the test expects the texture to take its size from
		// the file instead of 16x16.
		EngineHost.Step(0.02f);
		EngineHost.Step(0.02f);
		Assert.Equal(64, theme.texture.width);
		Assert.Equal(32, theme.texture.height);
	}
}
