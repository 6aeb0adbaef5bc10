using UnityEngine;

/// <summary>
/// Tracks level, experience and skill points, restores them from PlayerPrefs on start and drives
/// the NGUI level label and experience bar.
/// </summary>
public class Experience : MonoBehaviour {
	public int maxExp = 100; //către expă e nevoie pentru nível up
	public int curLvl;		//curent nível
	public int curExp;	//curent expă
	public GameObject expBar;	//expă bar
	public UILabel label;
	private float experienceBarLength;
	public GameObject levelUpSoundSource;	//points variabl for sound source
	public AudioClip levelUpSound;					//sound of nível up
	public GameObject levelUpEffect;						//point for effect
	public float effectOffset;							//magic effect offset
	public int skillPoints = 5;				//skillpoints for skill panel
	private GameSettings settings;			//point for game settings
	private GameObject effect;
	void Start() {
		settings = GameObject.Find("InventoryScript").GetComponent<GameSettings>(); //get game settings
		curLvl = PlayerPrefs.GetInt("Current Level", 0);		//get current nível
		curExp = PlayerPrefs.GetInt("Current Experience", 0);	//and experience
		maxExp = PlayerPrefs.GetInt("Max Experience", 100);		//and needed experience
		skillPoints = PlayerPrefs.GetInt("Skill Points", 5);	//and skillpoints
		// Adding zero applies the clamps and redraws the bar and label from the loaded values
		// without changing them.
		AddjustCurrentExperience(0);					//update the bar
	}
	
	//checks for exploring mode
	bool exploringMode {
		get { return TerrainLoader.Exploring; }
	}
	
	//adjust experience when killing enemies and developing saved progress
	public void AddjustCurrentExperience(int adj) {
		// While exploring, experience is frozen entirely, including the bar refresh below.
		if (exploringMode) {
			return;
		}

		curExp += adj;	//add experience
		if(curExp < 0) 						//hack for negative amount of experience
			curExp = 0;
		// Clamping to maxExp lets the level-up checks test equality; a large gain never carries
		// the surplus into the next level.
		if (curExp > maxExp)
			curExp = maxExp;
		if(curLvl > 200)					//set maximum nível to 200 ;)
			curLvl = 200;
		
		if(curLvl < 10 && curExp == maxExp) {			//if level 0-10 and gained full amount of experience
			if (settings.enableSound) {
				levelUpSoundSource.audio.clip = levelUpSound;	//play levelup sound if enabled
				levelUpSoundSource.audio.Play();
			}
			LvlUp();									//nível up
			// Five percent growth with flooring: 100 becomes 105, then 110 (110.25 floored).
			maxExp = Mathf.FloorToInt(maxExp * 1.050f);		//next needed amount of experience
			curExp = 0;									//new expa 0
			skillPoints = skillPoints + 1;				//new skation points
		} 
		// Only one band can match per call because each level-up resets curExp to 0, so a single
		// gain never raises more than one level.
		if(curLvl < 29 && curLvl >= 10 && curExp == maxExp) {	//if level 10-29 and gained full amount of exp
			if (settings.enableSound) {
				levelUpSoundSource.audio.clip = levelUpSound;	//play levelup sound if enabled
				levelUpSoundSource.audio.Play();
			}
			LvlUp();									//level up
			maxExp = Mathf.FloorToInt(maxExp * 1.10f);			//next needed amount of experience
			curExp = 0;									//zero experience bar
			skillPoints = skillPoints + 2;				//next skillpoints
		}
		if(curLvl < 199 && curLvl >= 29 && curExp == maxExp) {	//if level 29-199 and gained full amount of exp
			if (settings.enableSound) {
				levelUpSoundSource.audio.clip = levelUpSound;	//play levelup sound if enabled
				levelUpSoundSource.audio.Play();
			}
			LvlUp();									//nível up
			maxExp = Mathf.FloorToInt(maxExp * 1.15f);				//next needed amount of experience
			curExp = 0;									//zero experience bar
			skillPoints = skillPoints + 3;				//next skillpoints
		}
		// At level 199 maxExp is not raised and curExp is not reset, so the bar stays full after
		// reaching 200.
		if(curLvl == 199 && curLvl < 200 && curExp == maxExp) {	//if level = 199 and max exp gained
			if (settings.enableSound) {
				levelUpSoundSource.audio.clip = levelUpSound;	//play levelup sound if enabled
				levelUpSoundSource.audio.Play();
			}
			LvlUp();										//last nível up
			skillPoints = skillPoints + 20;					//last skillpoints
		}
		
		label.text = "Lvl " + curLvl;
		// The full bar is 1.1 units wide; at 50 of 100 experience the scale is 0.55.
		experienceBarLength = 1.1f * ((float)curExp / (float)maxExp);

		//update experience bar
		Vector3 localScale = expBar.transform.localScale;
		localScale.x = experienceBarLength;
		expBar.transform.localScale = localScale;
	}

	public void LvlUp() {
		if (settings.enableEffects) {
			effect = (GameObject) Instantiate(levelUpEffect, new Vector3(transform.position.x, transform.position.y + effectOffset, transform.position.z), transform.rotation);
			effect.transform.parent = transform;
		}
		curLvl++;			//next nível
	}

	//player lost 5% of exp when died
	public void LostExp() {
		// Truncates toward zero: 39 experience loses 1, anything under 20 loses nothing.
		int adj = (int)(curExp*0.05f);
		AddjustCurrentExperience(-adj);
	}
} //end of script
