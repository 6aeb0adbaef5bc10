/*
 * Deletes the world whose name was last passed to WorldName. On failure it shows the exception
 * text. On success it clears the world list, rebuilds it after 0.3 seconds and then hides the
 * question.
 */
using System;
using System.Collections;
using UnityEngine;

public class WorldRemuver : MonoBehaviour {
	
	public GameObject labelObj;
	
	public WorldManager worldManager;

	public GameObject exeption;
	public UILabel exeptionMessage;
	
	string worldName;

	public GameObject menuAction;

	public UIWorldStorage worldList;
	
	void DeleteWorld () {
		try{
		worldManager.Delete(worldName);
		}catch(Exception x){
			menuAction.SendMessage("HideQuestionEx");
			exeption.SetActiveRecursively(true);
			exeptionMessage.text = string.Empty + x;
			return;
		}
		StartCoroutine(UpdateList());
	}

	void WorldName(string name){
		this.worldName = name;
	}

	IEnumerator UpdateList(){
		worldList.ClearList();
		yield return new WaitForSeconds (0.3f);
		worldList.Start();
		menuAction.SendMessage("HideQuestion");
	}
}
