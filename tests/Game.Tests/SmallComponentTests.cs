/*
 * Tests small stand-alone components and the two queue types. Most tests attach components to
 * fresh objects, step one or more frames with EngineHost, and assert on activity, colours,
 * positions, animation state or logged text. Scene helpers build the terrain, settings, camera and
 * animations. The queue test runs LocklessQueue and a BlockingQueue found by reflection through
 * one FIFO sequence. It then uses a second thread to check that a blocked reader still gets a
 * later item.
 */
using System;
using Blocksters.Performance;
using Blocksters.Terrain.chunk;
using UnityEngine;
using Xunit;

/// <summary>The small components (job 57; AtlasLoader is in WorldJobTests) and the queues (job 59).</summary>
public class SmallComponentTests : IDisposable
{
	public SmallComponentTests() { EngineHost.Reset(); }
	/// <summary>
	/// GlobalPersistence is static and ActivityComponentsFollowTheirObjects sets it, so it is
	/// cleared here as well as the engine.
	/// </summary>
	public void Dispose() { EngineHost.Reset(); TerrainLoader.GlobalPersistence = null; }

	[Fact]
	public void LoggingCountersAndUnloadReachTheLog()
	{
		new GameObject("Log").AddComponent<ConfigureLog4net>();
		new GameObject("Performance").AddComponent<PerformanceDisplay>();
		UnloadResources unload = new GameObject("Unload").AddComponent<UnloadResources>();
		unload.settings = Scene.Settings();
		unload.settings.allowUnload = true;
		// With unloading every 0.5 s, the 0.5 s Run below gives at least one unload to log.
		unload.unloadEvery = 0.5f;
		new GameObject("Cleanup").AddComponent<Cleanup>().assets = new UnityEngine.Object[] { new Texture2D(2, 2) };
		// Scene.Logged swaps Console.Out, so everything written while the terrain runs lands in
		// `log`.
		string log = Scene.Logged(() => {
			Scene.Terrain(new GameObject("Player").transform, "logged");
			// Waits for the world's thread to count at least one generated chunk before stepping
			// further.
			Assert.True(Scene.StepUntil(() => PerformanceMonitor.Counters.Exists(c => c.Name == "Chunk generation" && c.Count > 0)));
			EngineHost.Run(0.5f);
		});
		// The message names the world by its seed, "logged".
		Assert.Contains("INFO  Blocksters.Terrain.PriorityWorld - World logged started", log);
		Assert.Contains("Unload Unused Assets", log);
		// No exception text may appear anywhere in the captured output.
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void StartupComponentsPrepareTexturesChildrenAndDefaults()
	{
		MipMapTextureSelector mip = new GameObject("MipMap").AddComponent<MipMapTextureSelector>();
		// The sample's size decides how many mip levels are filled; the asserts read levels 3 and
		// 8.
		mip.sampleTexture = new Texture2D(256, 256);
		mip.materials = new[] { new Material((Shader)null) };
		GameObject prefab = new GameObject("Torch");
		// The prefab's offset (0, 1, 0) is kept under the parent at (5, 0, 0), giving (5, 1, 0).
		prefab.transform.localPosition = new Vector3(0, 1, 0);
		Resources.Register("Torch", EngineHost.MakePrefab(prefab));
		AutoLoadResource auto = new GameObject("Hand").AddComponent<AutoLoadResource>();
		auto.resource = "Torch";
		auto.transform.position = new Vector3(5, 0, 0);
		GameSettings settings = Scene.Settings();
		settings.guiCamera = new GameObject("GUI Camera").AddComponent<Camera>();
		FloatPreference scale = Scene.Preference<FloatPreference>(settings, "GUI Scale", "GUIScale", "Scale {0}");
		scale.min = 0.5f;
		scale.max = 2;
		scale.gameObject.AddComponent<DefaultGuiScale>().guiScale = scale;
		EngineHost.Step(0.02f);

		Texture2D mipmap = (Texture2D)mip.materials[0].GetTexture("_MipMap");
		Assert.Equal(3 / 32f, mipmap.GetPixels(3)[0].r);
		Assert.Equal(7 / 32f, mipmap.GetPixels(8)[0].r);
		Assert.Equal(TextureWrapMode.Repeat, mipmap.wrapMode);
		Transform child = auto.transform.GetChild(0);
		Assert.Equal(new Vector3(5, 1, 0), child.position);
		// Deactivating the object destroys the loaded child after a frame; `child == null` relies
		// on Unity's null check for destroyed objects.
		auto.gameObject.active = false;
		EngineHost.Step(0.02f);
		Assert.True(child == null);
		auto.gameObject.active = true;
		// Reactivation loads the resource again, giving one child.
		Assert.Equal(1, auto.transform.childCount);
		Assert.Equal(1.2f, settings.guiCamera.orthographicSize, 4);
	}

	[Fact]
	public void ActivityComponentsFollowTheirObjects()
	{
		// The world is saved with mode "Exploring"; IfCreative and CheckForCreative read it from
		// GlobalPersistence.
		TerrainLoader.GlobalPersistence = new MemoryWorldPersistence("creative");
		TerrainLoader.GlobalPersistence.Save("mode", "Exploring");
		GameObject survivalOnly = new GameObject("Survival");
		survivalOnly.AddComponent<IfCreative>();
		GameObject creativeOnly = new GameObject("Creative");
		creativeOnly.AddComponent<CheckForCreative>();
		Enabler enabler = new GameObject("Panel").AddComponent<Enabler>();
		enabler.enableWith = new GameObject("Shadow");
		enabler.enableWith.active = false;
		InitAndDisable init = new GameObject("Inventory Root").AddComponent<InitAndDisable>();
		init.inventoryObj = new GameObject("Inventory");
		init.startPosition = new Vector3(1, 2, 3);
		Attention attention = new GameObject("Button").AddComponent<Attention>();
		attention.button = attention.gameObject.AddComponent<UIWidget>();
		attention.normalColor = Color.white;
		attention.attentionColor = Color.red;
		ComponentToggle toggle = attention.gameObject.AddComponent<ComponentToggle>();
		toggle.component = attention;
		EngineHost.Step(0.02f);
		// The test expects the IfCreative object turned off and the CheckForCreative one left on
		// for this mode.
		Assert.False(survivalOnly.active);
		Assert.True(creativeOnly.active);
		Assert.True(enabler.enableWith.active);
		// InitAndDisable places the inventory at startPosition and deactivates its own object.
		Assert.False(init.gameObject.active);
		Assert.Equal(new Vector3(1, 2, 3), init.inventoryObj.transform.localPosition);
		// Deactivating the Enabler's object also deactivates the object it enables.
		enabler.gameObject.active = false;
		Assert.False(enabler.enableWith.active);

		// After 1.1 s the attention effect is expected to be showing its red colour.
		EngineHost.Run(1.1f);
		Assert.Equal(Color.red, attention.button.color);
		// Disabling Attention through ComponentToggle restores the normal colour, and it stays
		// white afterwards.
		toggle.EnableComponent(false);
		Assert.Equal(Color.white, attention.button.color);
		EngineHost.Run(1.1f);
		Assert.Equal(Color.white, attention.button.color);
	}

	[Fact]
	public void FadesAndScreenButtonsDoTheirWork()
	{
		UILabel name = new GameObject("Name").AddComponent<UILabel>();
		NameColor color = name.gameObject.AddComponent<NameColor>();
		color.angryNameColor = Color.red;
		GUITextureButton button = new GameObject("Button").AddComponent<GUITextureButton>();
		button.gameObject.AddComponent<GUITexture>();
		button.transform.position = new Vector3(0.5f, 0.5f, 0);
		button.transform.localScale = new Vector3(0.2f, 0.2f, 1);
		button.recipient = name.gameObject;
		button.message = "ChangeNameColor";
		// The fade lasts 2 s and the level load fade 0.4 s; the asserts read the tagged "Fade"
		// object.
		FadeDie.DoFade(Color.black, 2);
		Texture2D menu = new Texture2D(1, 1);
		LevelLoadFadeMenu.FadeAndLoadLevel("Game", menu, 0.4f);
		Input.mousePosition = new Vector3(512, 384, 0);
		// Holding the left button with the mouse over the button sends ChangeNameColor to the
		// label, which turns it angry red.
		Input.SetMouseButton(0, true);
		EngineHost.Step(0.05f);
		Assert.Equal(Color.red, name.color);

		EngineHost.Run(1);
		GUITexture fade = GameObject.FindWithTag("Fade").guiTexture;
		// One second into the 2 s fade the alpha is expected to be near halfway.
		Assert.InRange(fade.color.a, 0.4f, 0.6f);
		Assert.Equal("Game", Application.loadedLevelName);
		EngineHost.Run(1.5f);
		Assert.Equal(1f, fade.color.a);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(LevelLoadFadeMenu)));
		// The menu texture passed in must still exist after the fade object is gone.
		Assert.True(menu != null);
	}

	[Fact]
	public void HealthDisplaysFollowTheirValues()
	{
		Transform camera = Scene.MainCamera().transform;
		camera.position = new Vector3(0, 0, 10);
		HealthBar bar = new GameObject("Bar").AddComponent<HealthBar>();
		bar.health = 50;
		bar.healthMax = 100;
		HealthLable lable = new GameObject("Damage").AddComponent<HealthLable>();
		lable.upSpeed = 2;
		UILabel text = new GameObject("Text").AddComponent<UILabel>();
		text.transform.parent = lable.transform;
		EngineHost.Step(0.05f);
		// Integer division first: 1024 / 3 = 341, times 50/100 gives 170.5.
		Assert.Equal(1024 / 3 * 0.5f, bar.healthBarLength);
		bar.AddjustCurrentHealth(-25);
		// Adjusting by -25 leaves 25 of 100: 341 × 0.25 = 85.25.
		Assert.Equal(1024 / 3 * 0.25f, bar.healthBarLength);

		EngineHost.Run(1);
		Assert.Equal(2.1f, lable.transform.position.y, 3);
		// The label turns to face the camera, which stands at z 10.
		Assert.True(lable.transform.forward.z > 0.9f);
		lable.SendMessage("SetLable", "-12");
		lable.SendMessage("SetColor", Color.red);
		// SetLable and SetColor reach the child UILabel.
		Assert.Equal("-12", text.text);
		Assert.Equal(Color.red, text.color);
		lable.SendMessage("Destroy");
		EngineHost.Step(0.05f);
		// The Destroy message removes the object after one frame.
		Assert.True(lable == null);
	}

	[Fact]
	public void WeaponAndDigAnimationsPlayOverIdle()
	{
		Animation sword = Scene.Weapon("slash");
		GameObject selector = new GameObject("Selector");
		selector.tag = "Selector";
		Digger digger = selector.AddComponent<Digger>();
		// Disabled so its own Update stays off; DigAnimation still finds it through the "Selector"
		// tag, as asserted below.
		digger.enabled = false;
		DigAnimation dig = new GameObject("Pick").AddComponent<DigAnimation>();
		dig.idleAnimationName = "idle";
		dig.digAnimationName = new[] { "dig" };
		Animation pick = Scene.Clips(dig.gameObject, "idle", "dig");
		EngineHost.Step(0.05f);
		// Idle on layer -1 lets the attack clip play over it while idle keeps running.
		Assert.Equal(-1, sword["idle"].layer);
		Assert.True(sword.IsPlaying("idle") && !sword.IsPlaying("slash"));
		sword.SendMessage("AttackAnim");
		EngineHost.Step(0.05f);
		Assert.True(sword.IsPlaying("slash") && sword.IsPlaying("idle"));
		Assert.Same(digger, dig.digger);
		Assert.True(pick.IsPlaying("idle") && !pick.IsPlaying("dig"));

		digger.percentage = 0.5f;
		EngineHost.Step(0.05f);
		Assert.True(pick.IsPlaying("dig"));
		digger.percentage = 0;
		// The clips last 0.3 s and play once, so after 0.5 s with percentage 0 neither dig nor
		// slash is still playing.
		EngineHost.Run(0.5f);
		Assert.True(!pick.IsPlaying("dig") && !sword.IsPlaying("slash"));
	}

	[Fact]
	public void QueuesAreFirstInFirstOut()
	{
		// BlockingQueue is reached by name through reflection and used only through IQueue<int>.
		IQueue<int> blocking = (IQueue<int>)Activator.CreateInstance(typeof(IQueue<>).Assembly.GetType("BlockingQueue`1").MakeGenericType(typeof(int)));
		// Ten items go into a LocklessQueue of capacity 4, so the test also covers it holding more
		// than its starting size.
		foreach (IQueue<int> queue in new[] { new LocklessQueue<int>(4), blocking }) {
			Assert.Equal(0, queue.count());
			for (int i = 0; i < 10; i++)
				queue.Enqueue(i);
			Assert.NotEqual(0, queue.count());
			for (int i = 0; i < 6; i++)
				Assert.Equal(i, queue.Dequeue());
			queue.Enqueue(10);
			for (int i = 6; i <= 10; i++)
				Assert.Equal(i, queue.Dequeue());
			Assert.Equal(0, queue.count());
		}
		// Dequeue on an empty LocklessQueue throws rather than waiting.
		Assert.Throws<InvalidOperationException>(() => new LocklessQueue<int>(4).Dequeue());

		// A reader woken for an item that another reader took first waits for the next one.
		object gate = blocking.GetType().GetField("_queue", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(blocking);
		int taken = -1;
		System.Threading.Thread reader = new System.Threading.Thread(() => {
			// -2 marks a reader that gave up with an exception instead of waiting.
			try { taken = blocking.Dequeue(); } catch (InvalidOperationException) { taken = -2; }
		});
		reader.Start();
		// Spins until the reader is blocked inside Dequeue.
		while (reader.ThreadState != System.Threading.ThreadState.WaitSleepJoin)
			System.Threading.Thread.Yield();
		// While the main thread holds the lock, the reader cannot resume, so the main thread
		// enqueues 1 and takes it back before the reader can reach it.
		lock (gate) {
			blocking.Enqueue(1);
			Assert.Equal(1, blocking.Dequeue());
		}
		System.Threading.Thread.Sleep(100);
		// The reader must keep waiting after losing item 1, and then receive 2 within the 1 s
		// join.
		blocking.Enqueue(2);
		Assert.True(reader.Join(1000));
		Assert.Equal(2, taken);
	}
}
