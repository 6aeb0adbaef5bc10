/*
 * Applies player options to the running game. Each private handler takes one int, float, bool or
 * string and writes it into a shader LOD, a Unity quality or render setting, the screen, or fields
 * of the look, weather, save, audio and player components held in the inspector fields. This
 * one-argument shape matches the SendMessage(functionName, value) calls that IntPreference makes,
 * which is how a stored setting can reach these methods by name. Awake must run before
 * ScreenResolution so that the native screen size has been captured. Several handlers only store a
 * flag here for other code to read.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour {
    public Camera[] FOV_Camera;
    public Shader earthShader;
    public Shader transparentShader;
    public Shader waterShader;
    public Shader selectorShader;
    public Shader skyShader;
    public Material terrainMat;
    public Material trTerrainMat;
    public string terrainNmResource;
    public string trTerrainNmResource;
    public GameObject waterControl;
    public MotionBlur[] blurs;
    public PlayerStateSave saving;
    public TouchControl control;
    public PlayerHealth health;
    public GameObject fpsCounter;
    public bool allowUnload = false;
    /// <summary>
    /// These are static, so the first size seen survives scene reloads; zero for both means no size
    /// has been captured yet.
    /// </summary>
    static int defWidth = 0;
    static int defHeight = 0;
    static bool defFullscreen = false;
    public WeatherController weather;
    public Thunder thunder;
    public MouseLook[] mouse;
    public GameObject crosshair;
    public Camera guiCamera;
    public GarroTecSliderBool slider;
    public DayTimeManager dayTimeManager;
    public IntPreference hozChunkDistance;
    public IntPreference verChunkDistance;
    public FloatPreference viewDistance;
    public bool enableSound = true;
    public bool enableBackSound = true;
    public bool enableDigParticles = true;
    public bool enableEffects = true;

    public BoolPreference mouseSetting;

    public int currentLOD = 0;

    public TouchControl touchControl;
    public CharacterMotor motor;
    public TouchLook[] touchLook;
    public BoxCollider[] colliders;
    public GameObject moveJoy;
    public GameObject moveCross;

    public HiResScreenShots hiResScreenShots;

    void Awake() {
        // Only the first Awake in the process records the screen, so a later instance cannot
        // overwrite the native size with a resolution that ScreenResolution already changed.
        if (defWidth == 0 && defHeight == 0) {
            defWidth = Screen.width;
            defHeight = Screen.height;
            defFullscreen = Screen.fullScreen;
        }
        if (mouseSetting != null) {
            // Mouse look defaults to on only for devices without multi-touch.
            mouseSetting.DefaultValue = !Input.multiTouchEnabled;
        }

        if (!Input.multiTouchEnabled) {
            QualitySettings.antiAliasing = 8;
        }
    }

    void CameraFOV(int value) {
        foreach (Camera cam in FOV_Camera) {
            cam.fieldOfView = value;
        }
    }

    void ElementsEffects(bool isActive) {
        enableEffects = isActive;
    }

    void SetTerrainLOD(int lod) {
        // Unity skips any SubShader whose LOD is above maximumLOD, so a lower number selects
        // cheaper terrain passes.
        earthShader.maximumLOD = lod;
        transparentShader.maximumLOD = lod;
        // Normal atlases are bound only at LOD 3 and above, and lower levels unbind them. If a
        // resource is missing or is not a Texture, the cast yields null and the slot is cleared as
        // well.
        if (lod >= 3) {
            Object nm = Resources.Load(terrainNmResource);
            Object trnm = Resources.Load(trTerrainNmResource);
            Texture nmText = nm as Texture;
            Texture trText = trnm as Texture;
            terrainMat.SetTexture("_NormalAtlas", nmText);
            trTerrainMat.SetTexture("_NormalAtlas", trText);
        } else {
            terrainMat.SetTexture("_NormalAtlas", null);
            trTerrainMat.SetTexture("_NormalAtlas", null);
        }
    }

    void SetWaterLOD(int lod) {
        waterShader.maximumLOD = lod;
        if (waterControl != null) {
            // The water object is shown only at LOD 4 or higher; for example, 3 hides it and 4
            // shows it.
            if (lod >= 4) {
                waterControl.SetActiveRecursively(true);
            }
            else {
                waterControl.SetActiveRecursively(false);
            }
        }
    }

    void SetWeather(float forecast) {
        weather.humidity = forecast;
    }

    void SetTimeOfDay(float time) {
        dayTimeManager.dayStart = time;
    }

    void SetVolume(float volume) {
        AudioListener.volume = volume;
    }

    void GUIScale(float size) {
        guiCamera.orthographicSize = size;
    }

    void SetViewDistance(float v) {
        Camera.main.farClipPlane = v;
    }

    void SetFog(float v) {
        RenderSettings.fogDensity = v;
        // Fog is switched on only for densities above 0.0001, so a slider at 0 turns it off
        // entirely while 0.01 turns it on.
        RenderSettings.fog = RenderSettings.fogDensity > 0.0001;
        if (dayTimeManager != null) {
            dayTimeManager.fogDensity = v;
        }
    }

    void TextureResolution(int lod) {
        // Levels 1 to 4 map to masterTextureLimit values 3 to 0, and each step down drops one more
        // top mipmap: 4 gives full-size textures and 1 gives one eighth resolution. Any other
        // value leaves the setting unchanged.
        if (lod == 1)
            QualitySettings.masterTextureLimit = 3;
        if (lod == 2)
            QualitySettings.masterTextureLimit = 2;
        if (lod == 3)
            QualitySettings.masterTextureLimit = 1;
        if (lod == 4)
            QualitySettings.masterTextureLimit = 0;
    }

    void AntiAliasing(int lod) {
        // Levels 0 to 3 map to 0, 2, 4 and 8 samples, and any other value leaves anti-aliasing as
        // it was.
        if (lod == 0)
            QualitySettings.antiAliasing = 0;
        if (lod == 1)
            QualitySettings.antiAliasing = 2;
        if (lod == 2)
            QualitySettings.antiAliasing = 4;
        if (lod == 3)
            QualitySettings.antiAliasing = 8;
    }

    void Anisotropic(bool isActive) {
        if (isActive)
            QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
        if (!isActive)
            QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
    }

    void SetSelectorLOD(int lod) {
        selectorShader.maximumLOD = lod;
    }

    void SetSkyboxLOD(int lod) {
        skyShader.maximumLOD = lod;
    }

    void AutoSaveFrequensy(float seconds) {
        saving.saveEvery = seconds;
    }

    void UnloadAssets(bool isActive) {
        allowUnload = isActive;
    }

    void FPSCounterActive(bool isActive) {
        fpsCounter.SetActiveRecursively(isActive);
    }

    void DigParticles(bool isActive) {
        enableDigParticles = isActive;
    }

    void Vibrate(bool isActive) {
        health.vibrateWhenHit = isActive;
    }

    void AutoSaveActive(bool isActive) {
        saving.autoSave = isActive;
    }

    void MotionBlur(bool isActive) {
        foreach (MotionBlur blur in blurs) {
            blur.enabled = isActive;
        }
    }

    void MotionBlurQuality(int mStepValue) {
        foreach (MotionBlur blur in blurs) {
            blur.quality = mStepValue;
        }
    }

    void CameraTilt(bool isActive) {
        control.enabledCameraTiltEffect = isActive;
        // The same flag goes to every mouse look and touch look component, so both input schemes
        // behave alike.
        foreach (MouseLook mouse in mouse) {
            mouse.tiltEffect = isActive;
        }
        foreach (TouchLook mouse in touchLook) {
            mouse.tiltEffect = isActive;
        }
    }

    void HandToolsTilt(bool isActive) {
        control.enableToolsEffect = isActive;
        foreach (MouseLook mouse in mouse) {
            mouse.toolsEffect = isActive;
        }
        foreach (TouchLook m in touchLook) {
            m.toolsEffect = isActive;
        }
    }

    /// <summary>
    /// The value is discarded, so a preference can point at this method without changing anything.
    /// </summary>
    void NoOp(int v) {
    }

    void DinamicJoy(bool isActive) {
        // Every collider in the list is switched on or off together.
        foreach (BoxCollider col in colliders) {
            col.enabled = isActive;
        }
    }

    public void JoyMove() {
        // JoyMove and CrossMove are exact opposites: each one sets the flag, shows one move
        // control and hides the other.
        touchControl.joyMove = true;
        moveJoy.SetActiveRecursively(true);
        moveCross.SetActiveRecursively(false);
    }

    public void CrossMove() {
        touchControl.joyMove = false;
        moveJoy.SetActiveRecursively(false);
        moveCross.SetActiveRecursively(true);
    }

    void DragSensivity(float mStepValue) {
        // One slider value sets both axes, so touch look sensitivity stays the same horizontally
        // and vertically.
        Vector2 sensitivity = new Vector2(mStepValue, mStepValue);
        foreach (TouchLook mouse in touchLook) {
            mouse.smoother.MouseSensitivity = sensitivity;
        }
    }

    void DragSmoothing(float mStepValue) {
        foreach (TouchLook mouse in touchLook) {
            mouse.smoother.timeAverage = mStepValue;
        }
    }

    void InvertY(bool invert) {
        // A factor of -1 flips vertical look for all mouse look and touch look components, and 1
        // restores it.
        var yfactor = invert ? -1 : 1;

        foreach (MouseLook mouse in mouse) {
            mouse.yfactor = yfactor;
        }
        foreach (TouchLook mouse in touchLook) {
            mouse.yfactor = yfactor;
        }
    }

    void MouseSmoothing(float mStepValue) {
        foreach (MouseLook mouse in mouse) {
            mouse.smoother.timeAverage = mStepValue;
        }
    }

    void TiltSensivity(float mStepValue) {
        touchControl.tilt.sensitivity = mStepValue;
    }

    void TiltSpeed(float mStepValue) {
        touchControl.tilt.tiltTurnSpeed = mStepValue;
    }

    void JoyRotSpeed(float mStepValue) {
        touchControl.joystickRotation.joySensivity = mStepValue;
    }

    void AutoJump(bool isActive) {
        motor.jumping.autojump = isActive;
    }

    void Mute(bool isActive) {
        enableSound = isActive;
    }

    void BackSounds(bool isActive) {
        enableBackSound = isActive;
    }

    void Weather(bool isActive) {
        weather.enableWeather = isActive;
        if (thunder != null) {
            thunder.enabled = isActive;
        }
    }

    void Mouse(bool isActive) {
        foreach (MouseLook mouse in mouse) {
            mouse.enabled = isActive;
        }

        // does not disable crosshair if navigation turned on
        bool suppress = slider.IsNavigationVisible();
        if (!suppress) {
            crosshair.SetActiveRecursively(isActive);
        }
    }

    void CameraResolution(string resolution) {
        // Only the width of a "WxH" string is used; for example, "1920x1080" gives 1920. Text that
        // does not parse as an integer makes int.Parse throw.
        var width = int.Parse(resolution.Split('x')[0]);
        hiResScreenShots.resWidth = width;
    }

    void ScreenResolution(string resolution) {
        // "Native" restores the size and fullscreen mode captured in Awake, and it skips the call
        // when the screen already has that size.
        if (resolution == "Native") {
            if (defWidth != Screen.width || defHeight != Screen.height) {
                Screen.SetResolution(defWidth, defHeight, defFullscreen);
            }
        }
        else {
            // Any other value must have the form "WxH", such as "1280x720", and it always switches
            // to fullscreen. A string without 'x' has no second part, so indexing that part
            // throws.
            var res = resolution.Split('x');
            var width = int.Parse(res[0]);
            var height = int.Parse(res[1]);
            Screen.SetResolution(width, height, true);
        }
    }
}
