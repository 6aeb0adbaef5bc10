/*
 * Drives the in-game UI by reading named input buttons each frame in Update and opening or closing
 * panels. It does this either by sending OnClick to assigned button objects or by calling the Show
 * and page methods directly. Most panel openers first call KillGUI, which hides everything, turns
 * off guiCamera and its UICamera, sets stopRotation and locks the cursor; they then show one panel
 * and unlock the cursor. GameMode reverses this for play. The inventory methods toggle
 * inventoryGameObject and choose which of its sections stay hidden, while the rest covers settings
 * pages, look-control modes with a tilt preview, save-and-exit, and store links.
 */
using System;
using UnityEngine;
using System.Collections;

public class Inventory : MonoBehaviour
{
	public GameObject equipSlotTween;
	public TouchControl control;
	public CharacterMotor motor;
	/// <summary>
	/// Set by KillGUI when a panel takes over; cleared by GameMode, and by Update whenever
	/// guiCamera is enabled and the Use press is not acted on.
	/// </summary>
	public bool stopRotation = false;
	public GameObject controlPage;
	public GameObject graphicksPage;
	public GameObject soundPage;
	public GameObject themePage;
	public GameObject miscPage;
	public GameObject creativePage;
	public GameObject exitPage;
	public GameObject mainSettingsButton;
	public GameObject crosshair;
    public GameObject invChest;
    public GameObject invCraft;
    public GameObject invCraftTable;
	public GameObject playerSlots;
	/// <summary>
	/// Stays true until Start finishes the first frame; until then the inventory Show methods
	/// return at once.
	/// </summary>
	private bool initializingInventory = true;
    public GameObject radar;
    /// <summary>
    /// Index order is fixed by Update: 0 Screenshot, 1 Settings, 2 Skill Points, 3 Quests, 4
    /// Equipment, 5 Fly.
    /// </summary>
    public GameObject[] functionButtons = new GameObject[] {};
	private int curExp, maxExp, curHP, maxHP;
	private float curFlyTime, curFlySpeed;

	public GameObject UseButton;
	public GameObject bedList;
	public GameObject worldList;

	public Camera guiCamera;
	public UICamera guiCameraScript;



    public GameObject inventoryGameObject;
    public GameObject statsGameObject;
    public GameObject questGameObject;
	public GameObject questNPCGameObject;
    public Camera settingsCamera;
	public UICamera settingsCameraScript;
    public GameObject dieGameObject;

    public GameObject bedPanelGameObject;

	/// <summary>
	/// Presses a function button by sending it OnClick; indices past the array are ignored, as is
	/// every press while the bed-name panel is open.
	/// </summary>
	private void clickButton(int index)
	{
		if(index < functionButtons.Length && !bedPanelGameObject.active)
		{
			var btn = functionButtons[index];
			btn.SendMessage("OnClick");
		}
	}


    /// <summary>
    /// True while any modal panel is up; Update uses it to block radar, fly and use input behind an
    /// open window.
    /// </summary>
    public bool isWindowOpen()
    {
		return inventoryGameObject.active || statsGameObject.active ||
			questNPCGameObject.active || questGameObject.active || dieGameObject.active ||
            settingsCamera.gameObject.active || bedPanelGameObject.active ||
			bedList.active || worldList.active || creativeBookGo.active || recipeBookGo.active;
    }

	private void Update () 
	{
		// Nothing is processed before dieGameObject is assigned, and no key works while the death
		// panel is shown.
		if(dieGameObject == null)
			return;
        if (dieGameObject.active)
            return;

		// Exit returns to play from the listed panels; otherwise it opens the exit settings page.
		// The inventory is not in this list, so Exit over an open inventory opens the exit page.
		if(Input.GetButtonUp("Exit"))
        {
			if(settingsCamera.gameObject.active || questNPCGameObject.active || questGameObject.active || 
				statsGameObject.active ||
			   bedPanelGameObject.active || bedList.active || worldList.active||
			   creativeBookGo.active || recipeBookGo.active)
				GameMode();
			else
				ExitSettingsPage();
        }
        if(Input.GetButtonUp("Inventory") && !bedPanelGameObject.active)
        {
			equipSlotTween.SendMessage("OnClick");
        }
        if (Input.GetButtonUp("Use Radar") && !isWindowOpen())
        {
            radar.SendMessage("OnClick");
        }
        if (Input.GetButtonUp("Screenshot"))
        {
			clickButton(0);
		}
        if (Input.GetButtonUp("Settings"))
        {
			clickButton(1);
		}
        if (Input.GetButtonUp("Skill Points"))
        {
			clickButton(2);
		}
        if (Input.GetButtonUp("Quests"))
        {
			clickButton(3);
		}
        if (Input.GetButtonUp("Equipment"))
        {
			clickButton(4);
		}
        if (Input.GetButtonUp("Fly") && !isWindowOpen())
        {
			clickButton(5);
		}
        if (Input.GetButtonUp("Release Mouse"))
        {
            Screen.lockCursor = false;
        }

        // The else branch runs on every frame in which Use is not acted on, so stopRotation is
        // cleared again whenever guiCamera is on, which holds after GameMode but not after
        // KillGUI.
        if (Input.GetButtonUp("Use") && !isWindowOpen())
        {
			UseButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		else if(guiCamera.enabled)
		{
			stopRotation = false;
		}
	}

	private void OnJump (bool pressed)
	{
		motor.inputJump = pressed;
	}


	/// <summary>
	/// Toggles the inventory window. Closing locks the cursor, sends CloseChest to the chest
	/// recorded by ShowChest and forgets it. Either way the chest, craft-table and player-slot
	/// sections end up hidden, while invCraft is left as it was.
	/// </summary>
	private void ShowInventory()
	{
		if(initializingInventory)
		{
			Debug.Log("Initializing inventory");
			return;
		}

		if(inventoryGameObject.active == false)
		{
			Debug.Log("opening inventory");
			inventoryGameObject.SetActiveRecursively(true);
			Screen.lockCursor = false;
		}
		else
		{
			Debug.Log("closing inventory");
			inventoryGameObject.SetActiveRecursively(false);
			Screen.lockCursor = true;

			if (currentChest != null)
			{
				currentChest.SendMessage ("CloseChest");
				currentChest = null;
			}
		}

        invChest.SetActiveRecursively(false);
        invCraftTable.SetActiveRecursively(false);
		playerSlots.SetActiveRecursively(false);
	}

	/// <summary>
	/// Same toggle as ShowInventory, but hides the craft, chest and craft-table sections, leaves
	/// playerSlots as it was, and never notifies an open chest.
	/// </summary>
	private void ShowPlayerSlots()
	{
		if (initializingInventory)
		{
			return;
		}

		if (inventoryGameObject.active == false)
		{
			Debug.Log ("opening player slots");
			inventoryGameObject.SetActiveRecursively(true);
			Screen.lockCursor = false;
		} 
		else
		{
			Debug.Log ("closing player slots");
			inventoryGameObject.SetActiveRecursively(false);
			Screen.lockCursor = true;
		}

        invCraft.SetActiveRecursively(false);
        invChest.SetActiveRecursively(false);
        invCraftTable.SetActiveRecursively(false);
	}

	private GameObject currentChest = null;
	
	/// <summary>
	/// Always opens rather than toggles, hides the craft, craft-table and player-slot sections, and
	/// remembers the chest so that closing can notify it.
	/// </summary>
	private void ShowChest(GameObject chest)
	{
		if (initializingInventory)
		{
			return;
		}
		inventoryGameObject.SetActiveRecursively(true);
        invCraft.SetActiveRecursively(false);
        invCraftTable.SetActiveRecursively (false);
		playerSlots.SetActiveRecursively(false);

		currentChest = chest;

		if (!initializingInventory)
		{
			Screen.lockCursor = false;
		}
	}
	
	/// <summary>
	/// Opens the inventory and hides the craft, chest and player-slot sections, leaving
	/// invCraftTable as it was.
	/// </summary>
	private void ShowCraft()
	{
		if (initializingInventory)
		{
			return;
		}
		inventoryGameObject.SetActiveRecursively(true);
        invCraft.SetActiveRecursively(false);
        invChest.SetActiveRecursively(false);
		playerSlots.SetActiveRecursively(false);

		if (!initializingInventory)
		{
			Screen.lockCursor = false;
		}
	}

	public GameObject recipeBookGo;
	public GameObject categorizedRecipes;
	
	/// <summary>
	/// Each panel opener keeps one order: KillGUI first, since it hides everything and locks the
	/// cursor, then the panel is shown and the cursor unlocked.
	/// </summary>
	private void ShowQuestPanelNPC()
	{
		KillGUI();
		
		questNPCGameObject.SetActiveRecursively(true);
		
		Screen.lockCursor = false;
	}

	private void ShowQuestPanel()
	{
		KillGUI ();
		
		questGameObject.SetActiveRecursively(true);
		
		Screen.lockCursor = false;
	}

	private void ShowStatsPanel()
	{
		KillGUI();
		
		statsGameObject.SetActiveRecursively(true);
		
		Screen.lockCursor = false;
	}

	public GameObject creativeBookGo;

	private void ShowCreativeBook()
	{
		KillGUI ();
		
		creativeBookGo.SetActiveRecursively(true);
		
		Screen.lockCursor = false;
	}

	private void ShowRecipeBook()
	{
		KillGUI ();
		
		recipeBookGo.SetActiveRecursively(true);
		categorizedRecipes.SetActiveRecursively(false);
		Screen.lockCursor = false;
	}

	/// <summary>
	/// Settings open on the control page, with the settings camera switched back on after KillGUI
	/// turned it off.
	/// </summary>
	private void MainSettings ()
	{
		KillGUI();

		settingsCamera.gameObject.active = true;

		controlPage.SetActiveRecursively(true);
		mainSettingsButton.SetActiveRecursively(true);
		Screen.lockCursor = false;
	}
	
	private void ExitSettingsPage ()
	{
		KillGUI();
		settingsCamera.gameObject.active = true;

		exitPage.SetActiveRecursively(true);
		mainSettingsButton.SetActiveRecursively(true);
		Screen.lockCursor = false;
	}

	public void ShowBedList()
	{
		Debug.Log("Showing bed list");
		KillGUI();

		bedList.SetActiveRecursively(true);
		Screen.lockCursor = false;
	}

	public void ShowWorldList()
	{
		Debug.Log("Showing world list");
		KillGUI();
		
		worldList.SetActiveRecursively(true);
		Screen.lockCursor = false;
	}

	/// <summary>
	/// While this panel is active Update ignores every key; the die fade is given black and 2
	/// seconds.
	/// </summary>
	private void DiePanel()
	{
		Debug.Log("Displaying die panel");
		KillGUI ();

		dieGameObject.SetActiveRecursively(true);
		FadeDie.DoFade (Color.black, 2f);
		Screen.lockCursor = false;
	}

	/// <summary>
	/// Unlike the other panels, guiCamera and its UICamera are turned back on after KillGUI while
	/// the bed-name panel is open.
	/// </summary>
	public void ShowBedNamePanel()
	{
		Debug.Log("Displaying bed name panel");
		KillGUI ();
		
		bedPanelGameObject.SetActiveRecursively(true);
		guiCamera.enabled = true;
		guiCameraScript.enabled = true;
		
		Screen.lockCursor = false;
	}
	
	/// <summary>
	/// stopRotation and guiCamera must be reset after KillGUI, which sets and disables them, so
	/// this order matters.
	/// </summary>
	public void GameMode()
	{
		KillGUI ();
		stopRotation = false;
		guiCamera.enabled = true;
		guiCameraScript.enabled = true;
		Debug.Log("Game mode disabling inventory");

        inventoryGameObject.SetActiveRecursively (false);
		Screen.lockCursor = true;
	}
	
	/// <summary>
	/// Callers that show a panel must unlock the cursor after calling this, because it ends by
	/// locking it.
	/// </summary>
	void KillGUI()
	{
		creativeBookGo.SetActiveRecursively(false);
		recipeBookGo.SetActiveRecursively(false);
		stopRotation = true;
		guiCamera.enabled = false;
		guiCameraScript.enabled = false;

		bedPanelGameObject.SetActiveRecursively(false);
		inventoryGameObject.SetActiveRecursively(false);
		questGameObject.SetActiveRecursively(false);
		questNPCGameObject.SetActiveRecursively(false);
		statsGameObject.SetActiveRecursively(false);
		settingsCamera.gameObject.active = false;
		dieGameObject.SetActiveRecursively(false);
		KillSettingsPages();
		mainSettingsButton.SetActiveRecursively(false);
		bedList.SetActiveRecursively(false);
		worldList.SetActiveRecursively(false);
		
		Screen.lockCursor = true;
	}

	/// <summary>
	/// Also turns off the settings camera, so each page method below turns it back on before
	/// showing its page.
	/// </summary>
	void KillSettingsPages()
	{
		controlPage.SetActiveRecursively(false);
		graphicksPage.SetActiveRecursively(false);
		soundPage.SetActiveRecursively(false);
		themePage.SetActiveRecursively(false);
		creativePage.SetActiveRecursively(false);
		miscPage.SetActiveRecursively(false);
		exitPage.SetActiveRecursively(false);
		settingsCamera.gameObject.active = false;

	}

	/// <summary>
	/// Each page method swaps only the settings pages; unlike MainSettings it leaves other panels
	/// and guiCamera alone.
	/// </summary>
	void ControlPage()
	{
		KillSettingsPages();
		settingsCamera.gameObject.active = true;

		controlPage.SetActiveRecursively(true);
		Screen.lockCursor = false;
	}

	void GraphicksPage()
	{
		KillSettingsPages();
		settingsCamera.gameObject.active = true;

		graphicksPage.SetActiveRecursively(true);
		Screen.lockCursor = false;
	}

	void SoundPage()
	{
		KillSettingsPages();
		settingsCamera.gameObject.active = true;
		
		soundPage.SetActiveRecursively(true);
		Screen.lockCursor = false;
	}

	
	void ThemePage()
	{
		KillSettingsPages();
		settingsCamera.gameObject.active = true;

		themePage.SetActiveRecursively(true);
		Screen.lockCursor = false;
	}

	void CreativePage()
	{
		KillSettingsPages();
		settingsCamera.gameObject.active = true;
		
		creativePage.SetActiveRecursively(true);
		Screen.lockCursor = false;
	}
	
	void MiscPage()
	{
		KillSettingsPages();
		settingsCamera.gameObject.active = true;

		miscPage.SetActiveRecursively(true);
		Screen.lockCursor = false;
	}


	void ExitPage()
	{
		KillSettingsPages();
		settingsCamera.gameObject.active = true;
		
		exitPage.SetActiveRecursively(true);
		Screen.lockCursor = false;
	}


	public TouchLook[] touchLook;

	/// <summary>
	/// Exactly one look mode is live after each of these three: drag enables every TouchLook, while
	/// tilt and joystick disable them and set their own flag.
	/// </summary>
	void DragControl()
	{
		foreach(TouchLook tl in touchLook)
		{
			tl.enabled = true;
		}
		control.tiltRotation = false;
		control.joyRotation = false;

	}

	void TiltControl()
	{
		control.joyRotation = false;
		foreach(TouchLook tl in touchLook)
		{
			tl.enabled = false;
		}
		control.tiltRotation = true;
	}

	void JoyControl()
	{
		foreach(TouchLook tl in touchLook)
		{
			tl.enabled = false;
		}
		control.tiltRotation = false;
		control.joyRotation = true;
	}

	/// <summary>
	/// Stores the current reading as the zero point that FixedUpdate subtracts, so the present
	/// device pose reads as no tilt.
	/// </summary>
	void CalibrateTilt()
	{
		control.tilt.calibrate = GetCurrentAcceleration();
	}


	void ExitToMenu ()
	{
		StartCoroutine(MenuExit());
	}
	
	void ExitToDesctop()
	{
		StartCoroutine(Exit());
	}
	
	/// <summary>
	/// Saves through the object tagged Player, hides the settings pages, main button and crosshair,
	/// waits one second, then fades to black over two seconds and loads Menu; Exit does the same
	/// for the level named Exit.
	/// </summary>
	IEnumerator MenuExit()
	{
		GameObject.FindWithTag("Player").SendMessage("SaveCharacterData");
		KillSettingsPages ();
		mainSettingsButton.SetActiveRecursively(false);
		crosshair.SetActiveRecursively(false);
		
		
		yield return new WaitForSeconds (1);
		LevelLoadFadeMenu.FadeAndLoadLevel("Menu", Color.black, 2.0f);
	}
	
	IEnumerator Exit()
	{
		GameObject.FindWithTag("Player").SendMessage("SaveCharacterData");
		KillSettingsPages ();
		mainSettingsButton.SetActiveRecursively(false);
		crosshair.SetActiveRecursively(false);

		yield return new WaitForSeconds (1);
		LevelLoadFadeMenu.FadeAndLoadLevel("Exit", Color.black, 2.0f);
	}
	
	/// <summary>
	/// Each store method only logs and passes a link to Application.OpenURL, which hands it to
	/// whatever handles that link on the device.
	/// </summary>
	void RateApp()
	{
		Debug.Log("Sending to Google Play for light");
		Application.OpenURL("market://details?id=com.quavarex.blocks_light");
	}
	
	void ByFull()
	{
		Debug.Log("Sending to Google Play for buy");
		Application.OpenURL("market://details?id=com.quavarex.blocks");
	}

	void RateAppAmazon()
	{
		Debug.Log("Sending to Amazon for light");
		Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.quavarex.blocks_light");
	}
	
	void ByFullAmazon()
	{
		Debug.Log("Sending to Amazon for buy");
		Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.quavarex.blocks");
	}

	void RateAppApple()
	{
		Debug.Log("Sending to Apple for light");
		Application.OpenURL("itms-apps://itunes.com/apps/blockstorylite");
	}
	
	void ByFullApple()
	{
		Debug.Log("Sending to Amazon for buy");
		Application.OpenURL("itms-apps://itunes.com/apps/blockstory");
	}


	public GameObject tiltDot;
	
	/// <summary>
	/// On desktop, editor and web platforms the mouse replaces the accelerometer: x is the height
	/// fraction, y is one minus the width fraction, and z is 0. For example, on 800x600 with the
	/// mouse at (200, 300) this gives (0.5, 0.75, 0).
	/// </summary>
	Vector3 GetCurrentAcceleration()
	{
		if(
			Application.platform == RuntimePlatform.FlashPlayer ||
			Application.platform == RuntimePlatform.LinuxPlayer ||
			Application.platform == RuntimePlatform.NaCl ||
			Application.platform == RuntimePlatform.OSXEditor ||
			Application.platform == RuntimePlatform.OSXPlayer ||
			Application.platform == RuntimePlatform.OSXWebPlayer ||
			Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.WindowsPlayer ||
			Application.platform == RuntimePlatform.WindowsWebPlayer)
		{
			Vector3 v = Input.mousePosition;
			return new Vector3(v.y / Screen.height,1 - (v.x / Screen.width));
		}
		else return Input.acceleration;
	}	
	

	
	/// <summary>
	/// While the control page is open, places tiltDot from the calibrated, sensitivity-scaled tilt,
	/// clamped to the unit circle and scaled by 100: (0.3, 0.4) gives (-40, 30), while (3, 4) is
	/// normalized to (0.6, 0.8), giving (-80, 60).
	/// </summary>
	void FixedUpdate() 
	{
		if(controlPage == null)
			return;
		if(controlPage.active)
		{
			Vector3 tilt = GetCurrentAcceleration() - control.tilt.calibrate;
			tilt = tilt * control.tilt.sensitivity;
			tilt.z = 0;
			if(tilt.sqrMagnitude > 1)
				tilt.Normalize();
		
			Vector3 tiltPosition = new Vector3(-tilt.y * 100, tilt.x * 100, tiltDot.transform.localPosition.z);
			tiltDot.transform.localPosition = tiltPosition;
		}
	}

	/// <summary>
	/// Waits to the end of the first frame before clearing initializingInventory and hiding the
	/// inventory, so Show calls made during that frame are ignored.
	/// </summary>
	IEnumerator Start()
	{
		yield return new WaitForEndOfFrame();
		initializingInventory = false;
        inventoryGameObject.SetActiveRecursively(false);
	}
}
