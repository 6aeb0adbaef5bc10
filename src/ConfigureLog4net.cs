using Blocksters.Logger;
using UnityEngine;

/// <summary>
/// main thread must load LogManager class before first call from another thread
/// </summary>
public class ConfigureLog4net : MonoBehaviour {

    public ConfigureLog4net() {
    }

	/// <summary>
	/// Never called.
	/// </summary>
	void _unusedMethod() {
		Level lvl = Level.Debug;
        Debug.Log("loaded lvl " + lvl);
	}

    // Use this for initialization
    void Start() {
		// Both branches set up the same UnityAppender; only non-debug builds also create a level
		// and log its name.
		if (Debug.isDebugBuild) {
        	LogManager.Configure(new UnityAppender());
        } else {
	        LogManager.Configure(new UnityAppender());
			Level none = new Level(10000, "CUSTOM", "CUSTOM");
	        Debug.Log("Initialized Logging system " + none.DisplayName);			
		}
    }
}
