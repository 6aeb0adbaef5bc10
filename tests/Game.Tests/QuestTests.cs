/*
 * Tests the quest system and recipe pages by building scene objects in code and stepping engine
 * frames. Each test then asserts on labels, quest state and menu rows. The constructor and Dispose
 * both reset EngineHost, so every fact starts from an empty scene and leaves none behind. Manager
 * wires a QuestManager to the tagged objects that steps and menu rows look up. Add parents a Step
 * under its quest's object before the quest is run.
 */
using System;
using System.Linq;
using Blocksters.Terrain.chunk;
using UnityEngine;
using Xunit;

/// <summary>Quests and recipes (jobs 50 and 21): the quest manager driving the steps, the NPC menu, entries and recipe pages.</summary>
public class QuestTests : IDisposable
{
	/// <summary>
	/// Set only by Manager(); the entry, platform and recipe tests never call it, so there it stays
	/// null.
	/// </summary>
	QuestManager manager;

	/// <summary>
	/// xUnit makes a new instance for every fact, so this reset runs before each test and the one
	/// in Dispose runs after it.
	/// </summary>
	public QuestTests() { EngineHost.Reset(); }
	public void Dispose() { EngineHost.Reset(); }

	/// <summary>
	/// Gives every component its own new GameObject named after its type, so two components made
	/// this way never share an object.
	/// </summary>
	static T New<T>() where T : Component
	{
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}

	/// <summary>
	/// The step's object is parented under the quest's transform before the component is added, so
	/// the step is already in the quest's hierarchy when it is created.
	/// </summary>
	static T Add<T>(Quest quest) where T : Step
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.parent = quest.transform;
		return go.AddComponent<T>();
	}

	/// <summary>
	/// The "Quests" object with its labels and NPC menu (rows: QuestMenuItem and a label), and the
	/// "Inventory" and "NPCScrollPanel" objects that steps and rows find.
	/// </summary>
	void Manager()
	{
		// Steps and menu rows find these tagged objects, so they must exist before the first frame
		// runs.
		new GameObject("Inventory").tag = "Inventory";
		GameObject panel = new GameObject("NPCScrollPanel");
		panel.tag = "NPCScrollPanel";
		panel.AddComponent<UIDraggablePanel>();
		GameObject row = new GameObject("Row");
		row.AddComponent<QuestMenuItem>();
		row.AddComponent<UILabel>();
		// The row becomes a prefab and the menu's template; the first test counts the menu's
		// children to see one clone per shown action.
		EngineHost.MakePrefab(row);
		GameObject go = new GameObject("Quests");
		go.tag = "Quests";
		manager = go.AddComponent<QuestManager>();
		manager.hintLabel = New<UILabel>();
		manager.instructionLabel = New<UILabel>();
		manager.storyLabel = New<UILabel>();
		manager.menu = New<QuestMenu>();
		manager.menu.template = row;
	}

	[Fact]
	public void NpcMenuShowsTheAvailableActionsAndARowClickMovesTheQuestOn()
	{
		Manager();
		// `locked` is never completed, so the "Locked" action that depends on it must stay out of
		// the menu.
		Quest quest = New<Quest>(), locked = New<Quest>();
		Step greet = Add<Step>(quest), work = Add<Step>(quest);
		quest.step = greet;
		greet.menu = new[] { new Step.Action { text = "Accept", accept = true, next = work },
			new Step.Action { text = "Locked", dependencies = new[] { locked } } };
		work.menu = new[] { new Step.Action { text = "Bye", close = true } };
		EngineHost.Run(0.1f);
		Transform menu = manager.menu.transform;
		// One row only: the dependent action is filtered out while its dependency quest is
		// incomplete.
		Assert.Equal(1, menu.childCount);
		Assert.Equal("Accept", menu.GetChild(0).GetComponent<UILabel>().text);
		// A UI click arrives as the "OnClick" message; the Accept action has accept set and next =
		// work, so the quest should become active and move to that step.
		menu.GetChild(0).SendMessage("OnClick");
		// One frame lets the menu rebuild from the new step's actions.
		EngineHost.Step(0.02f);
		Assert.True(quest.active);
		Assert.Same(work, quest.step);
		Assert.Equal("Bye", menu.GetChild(0).GetComponent<UILabel>().text);
	}

	[Fact]
	public void PlaceStepCountsPlacedBlocksHintsTheProgressAndCompletes()
	{
		Manager();
		// The terrain follows this player object and is started by one frame inside Scene.Terrain.
		TerrainLoader terrain = Scene.Terrain(new GameObject("Player").transform);
		Quest quest = New<Quest>();
		PlaceStep place = Add<PlaceStep>(quest);
		place.terrain = terrain;
		place.autoTransition = true;
		place.requiredBlock = new[] { new PlaceStep.RequiredBlock { name = "Dirt", total = 2 } };
		quest.step = place;
		quest.active = true;
		EngineHost.Run(0.1f);
		// Writing a block into the world counts as placing it; the hint then shows the name, a
		// colour tag and placed/total, here 1 of 2.
		terrain.world[0, 90, 0] = new Block(BlockTypes.Dirt);
		Assert.Equal("Dirt: [FF0000]1/2", manager.hintLabel.text);
		// Rock is not in requiredBlock, so the Dirt count stays at 1 and the step is not done.
		terrain.world[1, 90, 0] = new Block(BlockTypes.Rock);
		Assert.False(quest.IsCompleted());
		terrain.world[2, 90, 0] = new Block(BlockTypes.Dirt);
		// At 2/2 a colour tag is put before the name as well and the count's tag changes.
		Assert.Equal("[00FF00]Dirt: [00FF00]2/2", manager.hintLabel.text);
		Assert.True(quest.IsCompleted());
	}

	[Fact]
	public void TrainingInstructionsReachTheManagerAndItsEndAdvancesTheQuest()
	{
		Manager();
		GameObject player = new GameObject("Player");
		CharacterMotor motor = player.AddComponent<CharacterMotor>();
		TouchControl control = player.AddComponent<TouchControl>();
		// Walking and jumping start off; the test later expects the training step to switch both
		// on.
		motor.enabled = control.enabled = control.canWalk = motor.jumping.enabled = false;
		Transform cam = new GameObject("Camera").transform;
		Quest quest = New<Quest>();
		TrainingStep training = Add<TrainingStep>(quest);
		training.control = control;
		training.motor = motor;
		training.playerCamera = cam;
		training.completeStep = Add<Step>(quest);
		quest.step = training;
		quest.active = true;
		EngineHost.Run(0.1f);
		Assert.Equal("Move the mouse to look around.", manager.instructionLabel.text);
		// Turning the camera 180 degrees finishes the look stage; 1.1 s of frames lets the step
		// notice it and unlock walking.
		cam.Rotate(0, 180, 0);
		EngineHost.Run(1.1f);
		Assert.True(control.canWalk && motor.jumping.enabled);
		Assert.Equal("Use the W, A, S and D keys to walk.", manager.instructionLabel.text);
		// Moving the camera 11 units from the origin counts as walking.
		cam.position = new Vector3(0, 0, 11);
		EngineHost.Run(1.1f);
		Assert.Equal("Press Space to jump.", manager.instructionLabel.text);
		motor.jumping.jumping = true;
		EngineHost.Run(0.4f);
		// After the jump the instruction label is cleared and the quest moves to completeStep.
		Assert.Equal("", manager.instructionLabel.text);
		Assert.Same(training.completeStep, quest.step);
	}

	[Fact]
	public void QuestEntryShowsTheTitleAndTheStepSummary()
	{
		// No Manager here: QuestEntry works on the quest alone.
		Quest quest = New<Quest>();
		quest.title = "Build_A_Wall";
		PlaceStep place = Add<PlaceStep>(quest);
		place.requiredBlock = new[] { new PlaceStep.RequiredBlock { name = "Dirt", total = 2 } };
		quest.step = place;
		QuestEntry entry = New<QuestEntry>();
		entry.title = New<UILabel>();
		entry.description = New<UILabel>();
		entry.ShowQuest(quest);
		Assert.Equal("Build_A_Wall", entry.title.text);
		// Nothing placed yet, so the summary reads 0 of 2, one line per required block.
		Assert.Equal("Dirt: 0 of 2 placed\n", entry.description.text);
	}

	[Fact]
	public void PlatformQuestStepPicksTheStepForThePlatform()
	{
		Application.platform = RuntimePlatform.Android;
		new GameObject("Inventory").tag = "Inventory";
		Quest[] quests = { New<Quest>(), New<Quest>() };
		foreach (Quest quest in quests)
		{
			quest.step = Add<Step>(quest);
			PlatformQuestStep pick = quest.gameObject.AddComponent<PlatformQuestStep>();
			// The first quest's picker matches the Android platform set above, the second's does
			// not.
			pick.platform = new[] { quest == quests[0] ? RuntimePlatform.Android : RuntimePlatform.IPhonePlayer };
			pick.step = Add<Step>(quest);
		}
		// One frame: only the matching picker replaces its quest's step with its own.
		EngineHost.Step(0.02f);
		Assert.Same(quests[0].GetComponent<PlatformQuestStep>().step, quests[0].step);
		Assert.NotSame(quests[1].GetComponent<PlatformQuestStep>().step, quests[1].step);
	}

	[Fact]
	public void RecipePagesFillTheirLabelsAndSprites()
	{
		Scene.Items();
		// Scene.Items gives ids by order: 0 Dirt, 1 Rock, 2 Hand Torch, so the result shows the
		// torch icon.
		Recipe recipe = new Recipe { name = "Torch", result = new InvGameItem(2) { count = 4 } };
		// ingredients[row, col] maps to craft cell row * 3 + col: [0,0] is cell 0 and [1,0] is
		// cell 3.
		recipe.ingredients = new InvGameItem[,] { { new InvGameItem(0) { count = 3 }, null }, { new InvGameItem(1), null } };
		DisplayRecipe page = New<DisplayRecipe>();
		page.resultIcon = New<UISprite>();
		page.craftTableIcons = Scene.Widgets<UISprite>(9);
		page.craftTableCounts = Scene.Widgets<UILabel>(9);
		page.resultCount = New<UILabel>();
		page.descriptionLabel = page.titleLabel = New<UILabel>();
		page.ShowRecipe(recipe);
		Assert.Equal("4", page.resultCount.text);
		Assert.Equal("Hand Torch", page.resultIcon.spriteName);
		Assert.Equal(new[] { "Dirt", "Rock" }, new[] { page.craftTableIcons[0].spriteName, page.craftTableIcons[3].spriteName });
		// The Rock item's count is left unset and the test expects an empty count label for it.
		Assert.Equal(new[] { "3", "" }, new[] { page.craftTableCounts[0].text, page.craftTableCounts[3].text });
		// Null ingredients and unused cells hide their icons, so only two of nine are enabled.
		Assert.Equal(2, page.craftTableIcons.Count(s => s.enabled));
		// [0,1] is cell 1, which the previous page had hidden.
		recipe.ingredients[0, 1] = new InvGameItem(1);
		page.ShowRecipe(recipe);
		Assert.True(page.craftTableIcons[1].enabled);	// a cell left empty by the last recipe shows its icon again

		Quest done = New<Quest>(), open = New<Quest>();
		done.transform.parent = new GameObject("Ann").transform;
		open.transform.parent = new GameObject("Bob").transform;
		done.completed = true;
		recipe.requiredQuests = new[] { done, open };
		DisplayLockedRecipe locked = New<DisplayLockedRecipe>();
		locked.descriptionLabel = New<UILabel>();
		locked.ShowRecipe(recipe);
		// Only the incomplete quest is listed, named by its parent object's name.
		Assert.Equal("Complete the quest \"Bob\" first\n", locked.descriptionLabel.text);
	}
}
