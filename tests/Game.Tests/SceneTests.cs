/*
 * Tests scene changes, loading screens, the logo fader, place triggers, localization, network
 * copies and saved-data serialization against a simulated engine loop. The constructor resets that
 * loop and subscribes to log messages, sorting errors from other logs into two lists the tests
 * inspect, and Dispose unsubscribes. Make builds components as a scene file would, and Load
 * switches level and runs one frame. Tests then step simulated time with Frame or Run and assert
 * on the loaded level name and component state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class SceneTests : IDisposable
{
	readonly List<string> errors = new List<string>(), logs = new List<string>();

	public SceneTests()
	{
		EngineLoop.Reset();
		// Subscribing here and unsubscribing in Dispose ties the handler to this test instance, so
		// later tests' messages do not reach these lists.
		Application.logMessageReceived += OnLog;
	}

	public void Dispose() { Application.logMessageReceived -= OnLog; }

	/// <summary>
	/// Only LogType.Error goes to errors; every other type, warnings and exceptions included, lands
	/// in logs, which the language-file test searches.
	/// </summary>
	void OnLog(string text, string stack, LogType type) { (type == LogType.Error ? errors : logs).Add(text); }

	// A scene object as the scene file makes it: inspector fields set before Awake.
	static T Make<T>(string name, Action<T> set = null) where T : Component
	{
		var go = new GameObject(name);
		// A component added to an inactive object has its Awake deferred until activation, so the
		// callback's field values are in place when Awake runs.
		go.SetActive(false);
		var c = go.AddComponent<T>();
		if (set != null) set(c);
		go.SetActive(true);
		return c;
	}

	/// <summary>
	/// One 0.1 s frame after LoadLevel lets the new level take effect before the test builds
	/// objects in it.
	/// </summary>
	static void Load(string scene) { Application.LoadLevel(scene); EngineLoop.Frame(0.1f); }

	/// <summary>
	/// Triggers here react to this tagged collider and, as the assertions show, ignore the untagged
	/// Ball colliders.
	/// </summary>
	static Collider Player() { return new GameObject("Player") { tag = "Player" }.AddComponent<BoxCollider>(); }

	[Fact]
	public void PlayerAtTriggerGoesThroughLoadingSceneToTheNextScene()
	{
		Image background = null;
		// Whenever LoadingScene loads, the handler supplies its background Image and an
		// AsyncLoading loader pointing at it; other scenes are skipped.
		SceneManager.sceneLoaded += (s, m) =>
		{
			if (s.name != "LoadingScene") return;
			background = new GameObject("Background").AddComponent<Image>();
			Make<AsyncLoading>("Loader", a => a.background = background);
		};
		Load("UpiScene");
		var trigger = Make<SceneChangeTrigger>("Door", t => t.nextLevel = Scenes.Scene.Restaurant);
		// SendMessage calls OnTriggerEnter directly with the player's collider, with no physics
		// step.
		trigger.SendMessage("OnTriggerEnter", Player());
		// One frame reaches LoadingScene; the loader must remember Upi as the last scene and
		// Restaurant as the next, and pick Restaurant's background.
		EngineLoop.Frame(0.1f);

		Assert.Equal("LoadingScene", Application.loadedLevelName);
		Assert.Equal(Scenes.Scene.Upi, SceneTransitionManager.Instance.LastScene);
		Assert.Equal(Scenes.Scene.Restaurant, SceneTransitionManager.Instance.NextScene);
		Assert.Equal("loading_screen_Restaurant", background.sprite.name);
		// Only after a further second of simulated time does RestaurantScene load.
		EngineLoop.Run(1f);
		Assert.Equal("RestaurantScene", Application.loadedLevelName);
	}

	[Fact]
	public void SameSceneOtherCollidersAndNoneChangeNothingAndUnknownScenesAreNone()
	{
		Load("RestaurantScene");
		// A trigger whose target is the current scene, an untagged collider, and ChangeScene(None)
		// must each leave the level and both remembered scenes unchanged.
		var trigger = Make<SceneChangeTrigger>("Door", t => t.nextLevel = Scenes.Scene.Restaurant);
		trigger.SendMessage("OnTriggerEnter", Player());
		var other = Make<SceneChangeTrigger>("Gate", t => t.nextLevel = Scenes.Scene.Home);
		other.SendMessage("OnTriggerEnter", new GameObject("Ball").AddComponent<BoxCollider>());
		var last = SceneTransitionManager.Instance.LastScene;
		var next = SceneTransitionManager.Instance.NextScene;
		SceneTransitionManager.Instance.ChangeScene(Scenes.Scene.None);
		EngineLoop.Run(1f);
		Assert.Equal("RestaurantScene", Application.loadedLevelName);
		Assert.Equal(last, SceneTransitionManager.Instance.LastScene);
		Assert.Equal(next, SceneTransitionManager.Instance.NextScene);

		// A level name that matches no Scene value makes the last scene None.
		Load("Nowhere");
		SceneTransitionManager.Instance.ChangeScene(Scenes.Scene.Home);
		Assert.Equal(Scenes.Scene.None, SceneTransitionManager.Instance.LastScene);
		// A scene without a background of its own gets the None one.
		Assert.Equal("loading_screen_Upi", AsyncLoading.GetSceneBackground(Scenes.Scene.Home).name);
	}

	[Fact]
	public void SceneChangerShowsOneLoadingScreenUntilTheLevelIsLoaded()
	{
		var screen = EngineLoop.MakeAsset(new GameObject("Screen"));
		var changer = Make<SceneChanger>("Changer", c => c.loadingScreen = screen);
		// A null name shows no screen; HomeScene then shows one, and LafiaScene, asked for while
		// HomeScene loads, adds no second copy; the test expects exactly two errors from these
		// three calls.
		changer.LoadLevel(null);
		Assert.Null(GameObject.Find("Screen(Clone)"));
		changer.LoadLevel("HomeScene");
		changer.LoadLevel("LafiaScene");
		Assert.Equal(2, errors.Count);
		Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Screen(Clone)");
		EngineLoop.Run(1f);
		// The first request wins: HomeScene loads, and the screen copy is gone once it has.
		Assert.Equal("HomeScene", Application.loadedLevelName);
		Assert.Null(GameObject.Find("Screen(Clone)"));
	}

	/// <summary>
	/// Builds a logo Animator with GameLogo on the same object, whose AudioSource gets a 2 s clip,
	/// and a ScreenFader set to load LoginScene at start.
	/// </summary>
	static ScreenFader Fader(bool withSound, out Animator animator, out GameLogo logo)
	{
		// a and l copy the out parameters because a lambda cannot capture out parameters.
		var a = animator = Make<Animator>("Logo");
		var l = logo = a.gameObject.AddComponent<GameLogo>();
		logo.GetComponent<AudioSource>().clip = AudioClip.Create("drop", 2f);
		return Make<ScreenFader>("Fader", f =>
		{
			f.gameLogoAnimator = a; f.gameLogo = l;
			f.loadSceneAtStart = true; f.sceneToLoad = "LoginScene"; f.startWithSound = withSound;
		});
	}

	[Fact]
	public void ScreenFaderHoldsTheLoadUntilTheLogoFinishes()
	{
		Animator animator; GameLogo logo;
		Fader(true, out animator, out logo);
		EngineLoop.Frame(0.1f);
		// The first frame must fire start_loading.
		Assert.True(animator.ConsumeTrigger("start_loading"));
		logo.SendMessage("StartedLoadingLoop");
		// finish_loading must not fire one frame after StartedLoadingLoop, must fire within the
		// next second, and must not fire again during the second after that.
		EngineLoop.Frame(0.1f);
		Assert.False(animator.GetTrigger("finish_loading"));
		EngineLoop.Run(1f);
		Assert.True(animator.ConsumeTrigger("finish_loading"));
		EngineLoop.Run(1f);
		Assert.False(animator.GetTrigger("finish_loading"));
		// Nothing loads before FinishedLoadingAnimation, so the level name is still empty.
		Assert.Equal("", Application.loadedLevelName);

		logo.SendMessage("PlayLogoSound");
		var played = logo.GetComponent<AudioSource>().played.Count;
		// A second PlayLogoSound must add no plays, so the sound plays once.
		logo.SendMessage("PlayLogoSound");
		Assert.NotEqual(0, played);
		Assert.Equal(played, logo.GetComponent<AudioSource>().played.Count);

		logo.SendMessage("FinishedLoadingAnimation");
		EngineLoop.Frame(0.1f);
		Assert.Equal("LoginScene", Application.loadedLevelName);
	}

	[Fact]
	public void LogoStartedWithoutSoundStaysSilent()
	{
		Animator animator; GameLogo logo;
		Fader(false, out animator, out logo);
		EngineLoop.Frame(0.1f);
		logo.SendMessage("PlayLogoSound");
		Assert.Empty(logo.GetComponent<AudioSource>().played);
	}

	[Fact]
	public void PlaceAllowsRedirectOnlyWhileThePlayerIsInsideAndConfigsAreStored()
	{
		var place = Make<PlaceBehaviour>("Place", p => p.targetScene = "HomeScene");
		EngineLoop.Frame(0.1f);
		var player = Player();
		// An untagged collider must not enable redirect; the player entering does, and leaving
		// clears it again.
		place.SendMessage("OnTriggerEnter", new GameObject("Ball").AddComponent<BoxCollider>());
		Assert.False(place.canRedirectToScene);
		place.SendMessage("OnTriggerEnter", player);
		Assert.True(place.canRedirectToScene);
		place.SendMessage("OnTriggerExit", player);
		Assert.False(place.canRedirectToScene);

		var placeData = new PlaceDTO();
		// Reconfigure keeps the very DTO instance, which GetData returns, for places and NPCs
		// alike.
		place.Reconfigure(placeData);
		Assert.Same(placeData, place.GetData());
		var npc = Make<NPCBehaviour>("Npc");
		var npcData = new NpcDTO();
		npc.Reconfigure(npcData);
		Assert.Same(npcData, npc.GetData());
	}

	static Localizer MakeLocalizer(Font en, Font de) { return Make<Localizer>("Localizer", l => { l.enFont = en; l.deFont = de; }); }

	[Fact]
	public void LocalizedTextShowsTheAppLanguagesStringInItsFont()
	{
		Font en = new Font("en"), de = new Font("de");
		// German system language gives German strings on the first load; an unknown key gives the
		// empty string.
		Application.systemLanguage = SystemLanguage.German;
		Load("UpiScene");
		var localizer = MakeLocalizer(en, de);
		Assert.Equal("Hallo Upi!", localizer.GetString("greeting", "Upi"));
		Assert.Equal("", localizer.GetString("unknown", "Upi"));

		// After SetAppLanguage, a new localizer in the reloaded scene serves English, and
		// LocalizedText shows the string in the English font.
		localizer.SetAppLanguage(SystemLanguage.English);
		Load("UpiScene");
		MakeLocalizer(en, de);
		var text = Make<LocalizedText>("Title", t => { t.localizationKey = "greeting"; t.localizationArgs = new[] { "Upi" }; });
		EngineLoop.Frame(0.1f);
		Assert.Equal("Hello Upi!", text.text);
		Assert.Same(en, text.font);
	}

	[Fact]
	public void MissingLanguageFileIsLoggedAndKeepsTheStrings()
	{
		Load("UpiScene");
		var localizer = MakeLocalizer(null, null);
		// The localizer survives the switch to LoginScene; reloading must log a message naming
		// that scene and keep the strings already loaded.
		Object.DontDestroyOnLoad(localizer.gameObject);
		Load("LoginScene");
		localizer.LoadData();
		Assert.Contains(logs, l => l.Contains("LoginScene"));
		Assert.Equal("Hello Upi!", localizer.GetString("greeting", "Upi"));
	}

	[Fact]
	public void NetworkInstantiateCopiesTheRegisteredPrefabAtThePose()
	{
		var prefab = EngineLoop.MakeAsset(new GameObject("Ball"));
		prefab.AddComponent<BoxCollider>();
		// The prefab is registered under its name before the copy; the copy must be a new object
		// with the collider, position and rotation given.
		Resources.Register("Ball", prefab);
		var pose = Quaternion.Euler(0, 90, 0);
		var copy = NetworkGameHelper.Instantiate(prefab, new Vector3(1, 2, 3), pose, 0);
		Assert.NotSame(prefab, copy);
		Assert.NotNull(copy.GetComponent<BoxCollider>());
		Assert.Equal(new Vector3(1, 2, 3), copy.transform.position);
		Assert.Equal(pose, copy.transform.rotation);
	}

	[Fact]
	public void SavedDataRoundTripsThroughJson()
	{
		var hat = new EquipableItem { name = "Hat", equipSlot = EQUIP_SLOT.Head };
		var item = Serializer.DeserializeItem<EquipableItem>(Serializer.SerializeItem(hat));
		Assert.Equal(("Hat", EQUIP_SLOT.Head), (item.name, item.equipSlot));

		var inventory = new Inventory();
		inventory.items.Add(hat);
		Assert.Equal("Hat", Serializer.DeserializeInventory(Serializer.SerializeInventory(inventory)).items[0].name);

		var character = new GameObject("Character");
		// The character stays inactive while its Hat child and Head and Feet slot holders are
		// added, so CharacterEquipment's Awake sees them all on activation.
		character.SetActive(false);
		new GameObject("Hat").transform.SetParent(character.transform);
		foreach (var slot in new[] { EQUIP_SLOT.Head, EQUIP_SLOT.Feet })
		{
			var holder = new GameObject(slot.ToString());
			holder.transform.SetParent(character.transform);
			holder.AddComponent<EquipSlot>().slotType = slot;
		}
		var equipment = character.AddComponent<CharacterEquipment>();
		character.SetActive(true);
		Assert.True(equipment.Equip(hat));
		var items = Serializer.DeserializeEquipment(Serializer.SerializeEquipment(equipment));
		Assert.Equal(("Hat", EQUIP_SLOT.Head), (items[0].name, items[0].equipSlot));
		// Only the equipped hat comes back; the empty Feet slot adds nothing.
		Assert.Single(items);

		var tint = Serializer.DeserializeColorer(Serializer.SerializeColorer(TintColor.DefaultFemaleTint));
		Assert.Equal(TintColor.DefaultFemaleTint.name, tint.name);
		Assert.Equal(TintColor.DefaultFemaleTint.secondaryColor, tint.secondaryColor);
	}

	[Fact]
	public void MissingSavedDataGivesEmptyNullOrMagenta()
	{
		// Null inputs serialize to empty strings, empty or null text deserializes to null, and a
		// null colorer gives a tint named Magenta.
		Assert.Equal("", Serializer.SerializeItem(null) + Serializer.SerializeInventory(null) + Serializer.SerializeEquipment(null));
		Assert.Null(Serializer.DeserializeItem<ItemDTO>(""));
		Assert.Null(Serializer.DeserializeInventory(null));
		Assert.Null(Serializer.DeserializeEquipment(""));
		Assert.Equal("Magenta", Serializer.DeserializeColorer(null).name);
	}
}
