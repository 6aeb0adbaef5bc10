using UnityEngine;
using Random = UnityEngine.Random;

using System.Collections;
using System.IO;

/// <summary>
/// Spawns a random eye prefab at a distance from the player at random night-time intervals and
/// removes it after a few seconds or once the player gets close.
/// </summary>
public class EyeManager : MonoBehaviour {

    public string[] eyes;               // resource paths of Herobrine's eyes prefabs

    public Transform player;			// reference to the player - will find "Player" tagged transform if not set
    public DayTimeManager timeManager;	// reference to the time manager script that controls day/night cycle - eyes spawn only at night

    public int minSpawnFrequency = 300;	// how often evil appears - min random selection, seconds
    public int maxSpawnFrequency = 600;	// maximum random selection, seconds

    public int minEyeDuration = 2;		// how long eyes "watch" the player before disappearing - min random selection, seconds
    public int maxEyeDuration = 5;		// maximum random selection, seconds

    public int minEyeDistance = 60;		// minimum distance from the player at which eyes appear - closer eyes can be spotted at night
    public int maxEyeDistance = 100;	// maximum distance from the player

    public float eveningStart = 0.85f;	// start of day/night cycle to spawn eyes - nighttime - eyes spawn at night
    public float morningEnd = 0.15f;	// end of day/night cycle to spawn eyes - eyes don't spawn in the morning
    //night times is 0.85 - 0.15, or 30% of the day
    //these values take into account the delay for sun to go down, etc

	void Start () {
        // FindGameObjectWithTag returns null when no object has the tag, which would make the
        // .transform access fail.
        if (player == null) // if the player is not defined via the Inspector
		    player = GameObject.FindGameObjectWithTag("Player").transform;

		// if there is a magical file called 'no_herobrine' in the
		// persistent data directory, don't spawn eyes
		var path = Path.Combine(Application.persistentDataPath, "no_herobrine");
		// Returning here means the loop below never starts for this session.
		if(File.Exists(path)) {
			Debug.Log ("Disabling evil");
			return;
		}

        StartCoroutine(EyeLoop());  //this is a function, which contains loop and a couple of timing functions
	}

    IEnumerator EyeLoop() {                         //you can read comments to understand how it works

        while (Application.isPlaying) {
            // Random.Range with int arguments excludes the maximum, so waits run from 300 to 599
            // seconds with the defaults.
            yield return new WaitForSeconds(Random.Range(minSpawnFrequency, maxSpawnFrequency)); // initial spawn wait time - not spawning at once - something evil is coming :)

            float timeOfDay = timeManager.time;       //access value of the time float from the DayTimeManager

            // Keeps only the fractional part, so a time of 3.9 is treated as 0.9.
            timeOfDay -= Mathf.Floor(timeOfDay);    //makes it run from 0 to 1 in a loop (there is no progress for clock, but if you do it, fix it here)

            // Night wraps past 1, so the check needs OR rather than AND; 0.9 and 0.1 both count.
            if (timeOfDay > eveningStart || timeOfDay < morningEnd) {       //night - check for eveningStart and morningEnd

                GameObject eyes = SpawnEyes();                              //return Gameobject "eyes" from SpawnEyes() (pay attention to the end of the function)

                // A failed spawn still costs a full wait before the next attempt.
                if (eyes == null)
                    continue;                                               //go directly to the beginning of the loop - just to check the timing again

                // Integer Range again: with defaults the duration is 2, 3 or 4 seconds, never 5.
                float duration = Random.Range(minEyeDuration, maxEyeDuration);  //random time of the eyes existence in the level

    			for (int i = 0; i < duration; i++) {                    //some cycling in a loop - time period of eyes existance
                    yield return new WaitForSeconds(1);                 //eyes not jump too fast to the player

                    //time is gone - it's can disappear
                    //otherwise (player comes near, maybe stumbling into Herobrine - disappear also)
                    if ((player.position - eyes.transform.position).sqrMagnitude < minEyeDistance * minEyeDistance) //sqrMagnitude -distance to the Gameobject eyes 
                        break;
				}
    			if (eyes != null) {             
    			    Destroy(eyes);
    			}
            }
        }
    }

    GameObject SpawnEyes() {                    //this function return some Gameobject from eyes[], it was begined from start of this script and blocked into loop above

        Vector3 playerPos = player.position;
        Vector3 dir = new Vector3(Random.Range(-1.0f, 1.0f), 0.0f, Random.Range(-1.0f, 1.0f));      //random horizontal direction from the player
        dir.Normalize();
        // Normalizing a zero vector leaves it zero, so this catches the rare case where both
        // random components are zero.
        if (dir.sqrMagnitude < 0.9)                     //degenerate direction - no spawn
            return null;

        dir *= Random.Range(minEyeDistance, maxEyeDistance); //distance form the player
        playerPos += dir;                                       //actual (random) position for spawn

        //actual spawn of the Gameobject
        int eyeIndex = Random.Range(0, eyes.Length);                //random choice - this array may have 2 or more variants of eyes I mentioned at the start of the script
        // Each entry must be a path under a Resources folder; an empty array makes the index range
        // empty.
        var eyePrefab = (GameObject)Resources.Load(eyes[eyeIndex]); //select one how on Prefab from the array
        GameObject ret = (GameObject)Instantiate(eyePrefab, playerPos, player.rotation);  //Gameobject "ret" is instantiated Prefab eyes
        // Parented to this manager so the eyes are not left behind when it is destroyed.
        ret.transform.parent = transform;

        return ret;         //return to the loop
    }
}
