/*
 * Manages saved worlds on disk through FSWorldPersistence. Create writes a seed and a mode string,
 * and Load and Delete resolve the same folder from a name. List rebuilds the descriptions by
 * reopening every folder, reading its seed and mode and asking the IAP manager whether that seed
 * is provisioned.
 */
using System;
using System.Collections.Generic;
using behaviac;
using Blocksters.Logger;
using Blocksters.Terrain.chunk;
using Blocksters.Terrain.generator;
using Behave.Runtime;
using UnityCode;
using UnityEngine;
using Debug = UnityEngine.Debug;
using InAppPurchase;
using System.Text;
using System.IO;
using Blocksters.MathLib;
using Boomlagoon.JSON;

public class WorldManager : MonoBehaviour
{
    private const string ValidCharacters = "абвгдеёжзийклмнопрстуфхцчшщъыьэюяАБВГДЕЁЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯabcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789_. ";

    public IAPManager iap;

    public class WorldDescription{
    	public string name;
		public bool provisioned;
		public string path;
		public DateTime lastAccessTime;
		public string seed;
		public bool exploringMode;
	}

	/// <summary>
	/// Every character outside ValidCharacters (Latin and Cyrillic letters, digits, underscore,
	/// dot, space) becomes a space, then the ends are trimmed: "My/World" gives "My World", while
	/// "***" trims to empty and throws.
	/// </summary>
	private string SanitizeName(string text){
		var builder = new System.Text.StringBuilder();
		foreach(char c in text){
			if(ValidCharacters.Contains("" + c)){
				builder.Append(c);
			}else{
				builder.Append(" ");
			}
		}

		string result = builder.ToString().Trim();
		if(result == string.Empty){
			throw new Exception("Invalid world name " + text + " use only letters, numbers or space");
		}
		return result;
	}

	// Each world is a folder under Root, named by its sanitized name.
	string Root { get { return Path.Combine(Application.persistentDataPath, "Worlds"); } }

	DirectoryInfo Folder(string name){
		return new DirectoryInfo(Path.Combine(Root, SanitizeName(name)));
	}

	public IWorldPersistence Create(string name, string seed, string mode){
		var persistence = FSWorldPersistence.Create(Folder(name), seed);
		// The mode is saved after creation, and exploringMode later treats only the exact value
		// "Exploring" as exploring mode.
		persistence.Save("mode", mode);
		return persistence; 
	}

	public IWorldPersistence Load(string name)
	{
		return new FSWorldPersistence(Folder(name));
	}

    string getSeed(DirectoryInfo d){
		// Any failure while opening the folder yields null, which List uses to skip that folder.
		try{
		FSWorldPersistence pers = new FSWorldPersistence(d);
		return pers.seed;
		}catch{
		return null;
		}
	}

	public bool exploringMode(DirectoryInfo d){
		try{
		FSWorldPersistence pers = new FSWorldPersistence(d);
		string mode = pers.LoadString("mode");
		return (mode == "Exploring");
		}catch{
		return false;
		}
	}

    public List<WorldDescription> List()
    {
        var list = new List<WorldDescription>();
        // CreateDirectory returns Root, creating it first if it is missing, so a first run lists
        // nothing instead of throwing.
        foreach (DirectoryInfo d in Directory.CreateDirectory(Root).GetDirectories()) {
            string seed = getSeed(d);
            if (seed != null)
                list.Add(new WorldDescription { name = d.Name, path = d.FullName, seed = seed, exploringMode = exploringMode(d), lastAccessTime = d.LastAccessTime, provisioned = iap.isProvisioned(seed) });
        }
        return list;
    }

    // Throws when the world does not exist.
    public void Delete(string name)
    {
        Folder(name).Delete(true);
    }

    static bool IsFull() { return false; }

}
