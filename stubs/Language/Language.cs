// Stand-in for the Language localisation class: English strings from Language.txt next to the
// program ("[Sheet]" lines start a sheet, then "key = text" lines); a missing key gives null.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System;
using UnityEngine;

public static class Language
{
	const string DefaultSheet = "Sheet1";
	static Dictionary<string, string> mStrings;

	public static string Get(string key) { return Get(key, DefaultSheet); }
	public static string Get(string key, UnityEngine.Object context) { return Get(key, DefaultSheet); }
	public static string Get(string key, string sheet, UnityEngine.Object context) { return Get(key, sheet); }

	public static string Get(string key, string sheet)
	{
		if (mStrings == null) Load();
		string text;
		return key != null && mStrings.TryGetValue(sheet + "/" + key, out text) ? text : null;
	}

	// The PC text on desktop platforms, the mobile text on phones.
	public static string GetForPlatform(string mobileKey, string pcKey, string sheet, UnityEngine.Object context)
	{
		RuntimePlatform p = Application.platform;
		bool mobile = p == RuntimePlatform.Android || p == RuntimePlatform.IPhonePlayer;
		return Get(mobile ? mobileKey : pcKey, sheet);
	}

	// The two-letter code of the system's language (EN when the system names none).
	public static string GetSystemLanguage()
	{
		string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToUpperInvariant();
		return code == "IV" ? "EN" : code;
	}

	// Only English strings ship with the game, so other languages show English.
	public static void SwitchLanguage(string language)
	{
		if (language != "EN") Debug.Log("Language " + language + " has no strings here; English is shown");
	}

	static void Load()
	{
		mStrings = new Dictionary<string, string>();
		string path = Path.Combine(AppContext.BaseDirectory, "Language.txt");
		if (!File.Exists(path))
		{
			Debug.LogError("Language: " + path + " not found");
			return;
		}
		string sheet = DefaultSheet;
		foreach (string raw in File.ReadAllLines(path))
		{
			string line = raw.Trim();
			int eq = line.IndexOf('=');
			if (line.StartsWith("[") && line.EndsWith("]")) sheet = line.Substring(1, line.Length - 2);
			else if (eq > 0 && !line.StartsWith("#")) mStrings[sheet + "/" + line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
		}
	}
}
