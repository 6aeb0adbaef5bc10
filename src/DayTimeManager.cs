/*
 * Runs a day-night cycle from real time since startup, or pins it to dayStart in exploring mode,
 * as a fractional day count. Each Update turns that count into a sun direction and a night-to-day
 * blend, which set the sky material, the ground materials and the global fog. Fog colour and
 * density also depend on the liquid block at the player's eye level and on the player's height
 * above the generated terrain. A morning message is sent when the hour crosses 5, and a night
 * effect object is toggled by hour and altitude. Sleep moves the cycle by adding to dayStart.
 */
using UnityEngine;


using Blocksters.Terrain;
using Blocksters.Terrain.chunk;
using Blocksters.Terrain.generator;

public class DayTimeManager : MonoBehaviour
{
	private const float SECOND = 1.0f;
	private const float MINUTE = 60.0f * SECOND;
	private const float HOUR = 60.0f * MINUTE;
	private const float DAY = 24.0f * HOUR; 

    public Material skyMaterial;
    /// <summary>
    /// Offset in whole days added to the cycle, so 0.25 starts at hour 6.
    /// </summary>
    public float dayStart = 0.25f;
    public float dayCycleInMinutes = 12;
    
    public float sunNightHeight = -0.1f; 
    public float sunDayHeight = 0.1f;
    
    public TerrainLoader worldLoader;
    
    public float minlight = 0.4f;
    public float maxlight = 1;
    public float dark = 0.3f;
    
    public WeatherController weather;

    public float time;
    
    public  bool isDay;    

    public Transform player;
    
	public float inLiquidOfsetY = 0.5f;
	
	public GameObject nightEffect;

	public Color fogColor;
	public Color underMudFogColor;
	public Color underWaterFogColor;
	public Color underLavaFogColor;
	
	public float mudFogDensity = 0.4f;
	public float waterFogDensity = 0.1f;
	public float lavaFogDensity = 0.4f;
	public float fogDensity = 0.2f;
	
	public Material[] groundMaterials;
	
	private Color realFog;

	private bool exploringMode
	{
		get
		{
			return TerrainLoader.Exploring;
		}
	}

    /// <summary>
    /// Returns the player's height above the generator's terrain height at the floored x and z, or
    /// 0 when there is no loader.
    /// </summary>
    public float PlayerAltitude()
    {
		if(worldLoader == null)
			return 0;
		
		IChunkGenerator generator = worldLoader.generator;

		int playerX = Mathf.FloorToInt(player.position.x);
		int playerZ = Mathf.FloorToInt(player.position.z);
		
		float terrainHeight = generator.GetTerrainHeight(playerX, playerZ);
		
		return player.position.y - terrainHeight;
    }


	// Update is called once per frame
	void Update ()
	{
		bool isUnderWater = false;
		bool isUnderLava = false;
		bool isUnderMud = false;

		if(worldLoader != null && player != null)
		{
			// Samples the block inLiquidOfsetY above the player's position to decide which liquid
			// fog applies.
			Block waterTestBlock = worldLoader.world[
				Mathf.FloorToInt(player.position.x),
				Mathf.FloorToInt(player.position.y + inLiquidOfsetY),
				Mathf.FloorToInt(player.position.z)];
			
			isUnderWater = waterTestBlock.type == BlockTypes.Water;
			isUnderLava = waterTestBlock.type == BlockTypes.Lava;
			isUnderMud = waterTestBlock.type == BlockTypes.Swamp;
		}
		
		float previousTime = this.time;

		if(!exploringMode)
		{
			// Example: 360 real seconds with a 12-minute cycle gives 360 / 720 + 0.25 = 0.75,
			// which is hour 18.
			time = Time.realtimeSinceStartup / (dayCycleInMinutes*MINUTE) + dayStart;
		}
		else
		{
			time = dayStart;
		}

		// One full day turns the sun 360 degrees about -Z; time 0.25 gives a horizontal sunDir of
		// (1, 0, 0).
		Quaternion sunOrientation = Quaternion.AngleAxis(time * 360, Vector3.back);
		
		Vector3 sunDir = sunOrientation * Vector3.up;
		if (skyMaterial != null)
			skyMaterial.SetVector("_SunDir", sunDir);

		// Uses the negated y, so full day is where sunDir points down. Time 0.25 gives 0.5, and
		// time 0.5 gives 5.5, which is clamped to 1.
		float nightToDay = (-sunDir.y - sunNightHeight) / (sunDayHeight - sunNightHeight);
		nightToDay = Mathf.Clamp01(nightToDay);

		if (skyMaterial != null)
		{
			Color lod1Color = new Color(0, 0, 0, nightToDay);
			skyMaterial.SetColor("_LOD1Color", lod1Color);
		}

		float fogBrightness = Mathf.Lerp(minlight, maxlight, nightToDay);
		// Humidity dims the light, and dark is the floor. Full day with humidity 0.5 gives 1 -
		// 0.15 = 0.85.
		fogBrightness -= weather.humidity * 0.3f;
		fogBrightness = Mathf.Max(fogBrightness, dark);
		
		Color sunLight = new Color(fogBrightness, fogBrightness, fogBrightness, 1);

		// Altitude -30 or lower gives 0 and -20 or higher gives 1, so fog darkens over the 10
		// units in between.
		float deepBrightness = Mathf.Clamp01((PlayerAltitude() + 30) * 0.1f);

		// Depth darkening applies only outside liquids; one block has one type, so at most one
		// liquid branch runs.
		if(!isUnderWater && !isUnderLava && !isUnderMud)
		{
			realFog = sunLight * fogColor * new Color(deepBrightness, deepBrightness, deepBrightness, 1);
		}
		else if(isUnderMud)
		{
			realFog = sunLight * underMudFogColor;
		}
		else if(isUnderWater)
		{
			realFog = sunLight * underWaterFogColor;
		}		
		else if(isUnderLava)
		{
			realFog = sunLight * underLavaFogColor;
		}
		
		if(isUnderLava)
		{
			RenderSettings.fogDensity = lavaFogDensity + fogDensity;
		}
		else if(isUnderMud)
		{
			RenderSettings.fogDensity = mudFogDensity + fogDensity;
		}
		else if(isUnderWater)
		{
			RenderSettings.fogDensity = waterFogDensity + fogDensity;			
		}		
		else
		{
			RenderSettings.fogDensity = fogDensity;			
		}
		
		RenderSettings.fogColor = realFog;

		if (skyMaterial != null)
		{
			skyMaterial.SetColor("_FogColor", realFog);
			skyMaterial.SetColor("_DepthHue", new Color(deepBrightness, deepBrightness, deepBrightness, 1f));
		}

		if(groundMaterials != null)
			foreach(Material groundMaterial in groundMaterials)
				groundMaterial.SetColor("_SunLight", sunLight);

		// The hour of the day comes from the fractional part of the day count, so the morning
		// trigger fires once per crossing of hour 5.
		float lastDayTime   = (previousTime - Mathf.FloorToInt(previousTime)) * 24;
		float currentDayTime = (time - Mathf.FloorToInt(time)) * 24;
		
		if(lastDayTime < 5 && currentDayTime >= 5)
		{
			GameObject playerObj = GameObject.FindWithTag("Player");
			if(playerObj != null)
				playerObj.SendMessage("MorningSounds", SendMessageOptions.DontRequireReceiver);
		}

		float altitude = PlayerAltitude();

		// The night effect shows outside hours 4 to 22 or when the player is 20 or more below, or
		// 40 or more above, the terrain.
		bool hideNightEffect = (timeInHours >= 4 && timeInHours < 22 && altitude > -20 && altitude < 40);
				
		// The object is switched only when its active state disagrees with the wanted one.
		if(nightEffect != null && nightEffect.active == hideNightEffect)
			nightEffect.SetActiveRecursively(!hideNightEffect);
	}
		
	public int daysPassed
	{
		get
		{
			return Mathf.FloorToInt(time);
		}
	}
	public float timeInHours
	{
		get
		{
			return (time - Mathf.FloorToInt(time)) * 24;
		}
	}
	
	/// <summary>
	/// Takes a fraction of a day (0.25 skips six hours); the parameter hides the time field.
	/// </summary>
	public void Sleep(float time)
	{
		dayStart += time;
	}
}
