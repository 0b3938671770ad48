/*
 * Drives the character flow from end to end. It creates a male character in the login scene, saves
 * its gender, colors and equipment to player prefs, leaves through the loading scene, and spawns
 * the saved character in the world scene. Helpers build a four-slot character, a color database
 * and a world with spawn points. Other tests cover default looks, spawning with nothing saved or
 * with no points, and the age picker. The saved-character spawn test runs the creation test as its
 * setup, so that test's exact end state matters to it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CharacterTests
{
	/// <summary>
	/// These are shared by every test in the class. instance is a copy of body, so a renderer can
	/// start on a material other than the colorer's source, and the tests can check which renderers
	/// end up sharing the tinted one.
	/// </summary>
	static readonly Material body = new Material((Shader)null) { name = "Body" }, eyes = new Material((Shader)null) { name = "Eyes" },
		instance = new Material(body) { name = "Body (Instance)" };

	public CharacterTests() { EngineLoop.Reset(); }

	/// <summary>
	/// The object is set active or inactive before parenting, so activeSelf reflects only the flag
	/// passed, whatever the parent; a null parent leaves it at the root.
	/// </summary>
	static GameObject Go(string name, Transform parent = null, bool active = true)
	{
		var g = new GameObject(name);
		g.SetActive(active);
		g.transform.SetParent(parent, false);
		return g;
	}

	static EquipableItem Item(string name, EQUIP_SLOT slot) => new EquipableItem { name = name, equipSlot = slot };

	/// <summary>
	/// Each name gets its own item-data asset for the one slot; passing no names gives an empty
	/// array, which the random-looks test uses for the chest.
	/// </summary>
	static EquipableItemData[] Data(EQUIP_SLOT slot, params string[] names) =>
		names.Select(n => { var d = ScriptableObject.CreateInstance<EquipableItemData>(); d.item = Item(n, slot); return d; }).ToArray();

	// Four slots, hidden models named after the items, two body renderers (one with an instance of the material) and an eyes one.
	static GameObject Character(string name, bool asset = false)
	{
		// With asset set, the root is marked as an asset so it can be registered as a prefab;
		// spawned players then appear as "(Clone)".
		var root = new GameObject(name);
		if (asset) EngineLoop.MakeAsset(root);
		// Slot objects are named after their slot, and the five models start hidden, so Shown
		// tells whether equipping switched a model on; an item with no model of its name (Crown)
		// has nothing to show.
		foreach (var s in new[] { EQUIP_SLOT.Head, EQUIP_SLOT.Chest_Short, EQUIP_SLOT.Legs, EQUIP_SLOT.Feet }) Go(s.ToString(), root.transform).AddComponent<EquipSlot>().slotType = s;
		foreach (var m in new[] { "Cap", "Hat", "Shirt", "Jeans", "Boots" }) Go(m, root.transform, false);
		// The creation test reads these renderers back as indices 0, 1 and 2, in this order:
		// skinned body, eyes, arms.
		Renderer b = Go("Mesh", root.transform).AddComponent<SkinnedMeshRenderer>(), e = Go("Eyes", root.transform).AddComponent<MeshRenderer>(),
			a = Go("Arms", root.transform).AddComponent<MeshRenderer>();
		b.sharedMaterial = instance; a.sharedMaterial = body; e.sharedMaterial = eyes;
		var c = root.AddComponent<CharacterColorer>();
		c.source = body; c.rendererToColor = new[] { b, e, a };
		root.AddComponent<EquipmentManager>();
		return root;
	}

	/// <summary>
	/// Transform.Find with a plain name looks only at direct children, which is where Character
	/// puts every model.
	/// </summary>
	static bool Shown(GameObject c, string model) => c.transform.Find(model).gameObject.activeSelf;
	/// <summary>
	/// The tint is read from the skinned body renderer, so it shows the colorer's output on
	/// whatever material the body ends up with.
	/// </summary>
	static Color Tint(GameObject c) => c.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial.GetColor("_MainColor");

	static ColorDatabase Colors()
	{
		var db = Go("Colors").AddComponent<ColorDatabase>();
		// Index 1 of the male list is the red entry that the color picker in the creation test
		// selects.
		db.maleColors = new[] { TintColor.DefaultMaleTint, new TintColor("R", Color.red, Color.black) };
		db.femaleColors = new[] { new TintColor("G", Color.green, Color.white), new TintColor("B", Color.blue, Color.white) };
		return db;
	}

	[Fact]
	public void CreatingACharacterSavesItAndLeavesThroughTheLoadingScene()
	{
		// Starts in the login scene; the end of the test expects it to stay there for three
		// seconds before the loading scene follows.
		Application.LoadLevel("LoginScene");
		EngineLoop.Frame(0.1f);
		Colors();
		// The popup sits under a popup manager and must be hidden once creation finishes.
		var popup = Go("Popup", Go("Popups").AddComponent<PopupManager>().transform);
		var male = Character("Male");
		var init = male.AddComponent<DefaultInitializerEx>();
		init.gender = GENDER.Male; init.headItems = Data(EQUIP_SLOT.Head, "Cap"); init.chestItems = Data(EQUIP_SLOT.Chest_Short, "Shirt");
		init.legsItems = Data(EQUIP_SLOT.Legs, "Jeans"); init.feetItems = Data(EQUIP_SLOT.Feet, "Boots");
		// The Animator is fetched from the object the idle picker was added to; the test plays its
		// states and reads its parameters.
		var anim = male.AddComponent<ImpressionIdlePicker>().GetComponent<Animator>();
		var fr = Go("Frame").AddComponent<CharacterFrameRenderer>();
		// rt is the assigned render texture itself, which the manager's visualizer must show once
		// this frame renderer's toggle is chosen.
		var rt = fr.gameObject.AddComponent<Camera>().targetTexture = new RenderTexture(64, 64, 16);
		fr.gender = GENDER.Male; fr.character = male; fr.image = Go("Preview").AddComponent<RawImage>();
		var choose = Go("Choose").AddComponent<Toggle>(); choose.onValueChanged.AddListener(fr.OnToggle);
		Go("NoCamera").AddComponent<CharacterFrameRenderer>(); // disables itself; goes with the scene
		var picker = Go("Red").AddComponent<Toggle>();
		var cp = picker.gameObject.AddComponent<ColorPicker>(); cp.colorIndexInDatabase = 1; cp.gender = GENDER.Male;
		// Only the first page starts active. The gender activator sits on the second page with the
		// male container hidden and the female one shown, so moving to that page must flip both.
		var pages = new[] { Go("P0"), Go("P1", null, false), Go("P2", null, false) };
		var gba = Go("Genders", pages[1].transform).AddComponent<GenderBasedActivator>();
		gba.maleContainer = Go("M", gba.transform, false); gba.femaleContainer = Go("F", gba.transform);
		// The manager is created inactive, and its fields are filled before SetActive(true), so
		// its start-up code finds the swapper, visualizer and rotator already set.
		var mgr = Go("Manager", null, false).AddComponent<CharacterCreateManager>();
		(mgr.pageSwapper = mgr.gameObject.AddComponent<PageSwapper>()).pages = pages;
		mgr.selectedCharacterVisualizer = Go("Shown").AddComponent<RawImage>();
		mgr.dragRotator = mgr.gameObject.AddComponent<OnDragRotate>();
		mgr.gameObject.SetActive(true);
		var cam = Go("Camera");
		cam.AddComponent<Animation>().transform.position = new Vector3(0, 2, -10);
		cam.AddComponent<LoginSceneCamera>().transitionTarget = male.transform;
		// GetComponent finds the transition that came with LoginSceneCamera; its next level is the
		// scene the loading scene must queue.
		cam.GetComponent<EndLevelCameraTransition>().nextLevel = Scenes.Scene.Upi;
		EngineLoop.Frame(0.1f);

		// Choosing the frame toggle selects the male: the manager takes its gender and shows its
		// render texture.
		choose.isOn = true;
		Assert.Equal(GENDER.Male, mgr.Gender);
		Assert.Same(rt, mgr.selectedCharacterVisualizer.texture);
		mgr.NextPage();
		Assert.True(gba.maleContainer.activeSelf && !gba.femaleContainer.activeSelf);
		EQUIP_SLOT? changed = null;
		EquipmentManager.EquipmentChangedEvent += s => changed = s;
		// Equipping while in DefaultIdle sets impression 1 and fires DoImpression, as checked
		// after the hat; in Wave below, the trigger stays unset.
		anim.Play("DefaultIdle", 0);
		// Crown has no model on the character, so equipping it fails.
		Assert.False(mgr.Equip(Item("Crown", EQUIP_SLOT.Head)));
		Assert.True(mgr.Equip(Item("Hat", EQUIP_SLOT.Head)));
		Assert.True(Shown(male, "Hat") && !Shown(male, "Cap") && changed == EQUIP_SLOT.Head);
		Assert.Equal(1, anim.GetInteger("ImpressionNumber"));
		Assert.True(anim.ConsumeTrigger("DoImpression"));
		// Going back to the first page restores the default items: the cap returns and the hat
		// goes.
		mgr.PreviousPage();
		Assert.True(Shown(male, "Cap") && !Shown(male, "Hat"));
		picker.isOn = true;
		Assert.Equal(Color.red, Tint(male));
		var rs = male.GetComponentsInChildren<Renderer>();
		// Body and arms started on different materials but end on one shared material that is not
		// the body asset, while the eyes keep their own.
		Assert.True(rs[0].sharedMaterial != body && rs[0].sharedMaterial == rs[2].sharedMaterial && rs[1].sharedMaterial == eyes);
		anim.Play("Wave", 0);
		Assert.True(mgr.Equip(Item("Hat", EQUIP_SLOT.Head)));
		Assert.False(anim.GetTrigger("DoImpression"));
		// From the first page, two calls move through the remaining pages and the third finishes,
		// which hides the manager and the popup and saves.
		mgr.NextPage(); mgr.NextPage(); mgr.NextPage();

		Assert.False(mgr.gameObject.activeSelf || popup.activeSelf);
		// Gender is saved as 1 for the male, and both colors are saved as hex strings of the red
		// entry's main and secondary colors.
		Assert.Equal("1 FF0000FF 000000FF", PlayerPrefs.GetInt("Gender") + " " + PlayerPrefs.GetString("MainColor") + " " + PlayerPrefs.GetString("SecColor"));
		// The hat equipped just before finishing replaced the cap; the other three slots keep
		// their defaults, in slot order.
		Assert.Equal(new[] { "Hat", "Shirt", "Jeans", "Boots" }, Serializer.DeserializeEquipment(PlayerPrefs.GetString("Equipment")).Select(i => i.name));
		// The login scene stays for three seconds; within two more, the loading scene is up with
		// the world scene queued next.
		EngineLoop.Run(3f);
		Assert.Equal("LoginScene", Application.loadedLevelName);
		EngineLoop.Run(2f);
		Assert.Equal("LoadingScene", Application.loadedLevelName);
		Assert.Equal(Scenes.Scene.Upi, SceneTransitionManager.Instance.NextScene);
	}

	// A world scene with a spawn point at x = i for each scene given.
	static Spawner World(params Scenes.Scene[] from)
	{
		foreach (var n in new[] { "MalePlayer", "FemalePlayer" })
			Resources.Register(n, Character(n, true).AddComponent<CharacterInitializer>().gameObject);
		Go("Input").AddComponent<InputManager>();
		Go("UI").AddComponent<UIManager>().playerUIPrefab = EngineLoop.MakeAsset(new GameObject("PlayerUI"));
		var sp = Go("Spawner").AddComponent<Spawner>();
		sp.container = Go("Players").transform;
		sp.cameraScript = Go("Camera").AddComponent<CameraMovement>();
		sp.spawnPoints = from.Select((f, i) => { var p = Go("Point").AddComponent<SpawnPoint>(); p.fromScene = f; p.transform.position = new Vector3(i, 0, 5); return p; }).ToArray();
		return sp;
	}

	[Fact]
	public void TheSavedCharacterSpawnsAtThePointOfTheSceneItCameFrom()
	{
		Spawner sp = null;
		PortraitCamera pc = null;
		// The handler fills the world scene when it loads, during this test's loading run, and
		// captures the spawner and portrait camera for the checks.
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
		{
			if (scene.name != "UpiScene") return;
			Go("Globals").AddComponent<GlobalShaderProperties>();
			pc = Go("Portrait").AddComponent<PortraitCamera>();
			pc.portraitPoint = Go("Face").AddComponent<CameraPoint>();
			pc.portraitPoint.LocalPosition = new Vector3(0, 1.5f, 1);
			sp = World(Scenes.Scene.Home, Scenes.Scene.Login);
		};
		// Runs the whole creation test as setup. It leaves the loading scene up, with the world
		// scene queued and the red, hat-wearing male saved.
		CreatingACharacterSavesItAndLeavesThroughTheLoadingScene();
		// The loading object is built inactive and activated only after its background image is
		// set.
		var loading = Go("Loading", null, false);
		loading.AddComponent<AsyncLoading>().background = loading.AddComponent<Image>();
		loading.SetActive(true);
		EngineLoop.Run(1f);

		var player = sp.playerTransform;
		// The spawn points are Home at x 0 and Login at x 1; coming from the login scene, the male
		// prefab's clone lands on the second.
		Assert.True(player.name == "MalePlayer(Clone)" && player.position == new Vector3(1, 0, 5));
		Assert.Same(sp.container, player.parent);
		Assert.Same(player, sp.cameraScript.player);
		// One player UI is instantiated under the UI manager for the spawned player.
		Assert.Equal(1, UIManager.Instance.transform.childCount);
		var pg = player.gameObject;
		Assert.True(Tint(pg) == Color.red && Shown(pg, "Hat") && Shown(pg, "Boots"));
		var cam = pc.GetComponent<Camera>();
		// The portrait camera has rendered five times by now; equipping the cap below adds one
		// more.
		Assert.Equal(5, cam.renderCount);
		// This matches the portrait point's offset (0, 1.5, 1) added to the player's position (1,
		// 0, 5).
		Assert.Equal(new Vector3(1, 1.5f, 6), pc.transform.position);
		player.GetComponent<EquipmentManager>().Equip(Item("Cap", EQUIP_SLOT.Head));
		Assert.Equal(6, cam.renderCount);
		player.position = new Vector3(3, 0, 0);
		EngineLoop.Frame(0.1f);
		// After one frame, the global shader vector holds the player's new position, with w 0.
		Assert.Equal(new Vector4(3, 0, 0, 0), Shader.GetGlobalVector("_PlayerPosWorld"));
	}

	[Fact]
	public void WithNothingSavedTheMaleSpawnsInTheDefaultTintAtTheFirstPoint()
	{
		SceneTransitionManager.Instance.ChangeScene(Scenes.Scene.Upi);
		EngineLoop.Frame(0.1f);
		var sp = World(Scenes.Scene.Home, Scenes.Scene.Restaurant);
		EngineLoop.Run(0.3f);
		var p = sp.playerTransform;
		// With nothing saved, the male prefab spawns at the first point, at x 0.
		Assert.True(p.name == "MalePlayer(Clone)" && p.position == new Vector3(0, 0, 5));
		Assert.Equal(Utils.ColorToHex(TintColor.DefaultMaleTint.mainColor), Utils.ColorToHex(Tint(p.gameObject)));
	}

	[Fact]
	public void WithoutSpawnPointsNothingSpawns()
	{
		// With no spawn points there is no player, and no player UI is created.
		var sp = World();
		EngineLoop.Run(0.3f);
		Assert.True(sp.playerTransform == null && UIManager.Instance.transform.childCount == 0);
	}

	[Fact]
	public void TheAgeListOffersFiveToNinetyNineAndReportsTheChosenAge()
	{
		var group = Go("Group").AddComponent<ToggleGroup>();
		var list = Go("List").AddComponent<DropDownList>();
		list.container = Go("Content", list.transform).transform;
		// The element template is created inactive with a Text label child; the list makes one
		// toggle per age under its content.
		Go("Label", (list.elementTemplate = Go("Element", null, false).AddComponent<Toggle>().gameObject).transform).AddComponent<Text>();
		var field = Go("Age").AddComponent<InputField>();
		var dd = field.gameObject.AddComponent<AgeDropDown>();
		dd.group = group; dd.dropDownList = list;
		string edited = null;
		field.onEndEdit.AddListener(v => edited = v);
		EngineLoop.Frame(0.1f);
		var toggles = list.container.GetComponentsInChildren<Toggle>(true);
		// Enumerable.Range(5, 95) is 5 through 99, one label per toggle in order; inactive labels
		// are included in the read.
		Assert.Equal(Enumerable.Range(5, 95).Select(a => a.ToString()), toggles.Select(t => t.GetComponentInChildren<Text>(true).text));
		Assert.True(toggles.All(t => t.group == group) && !list.gameObject.activeSelf);
		// Activating the list makes its toggles active, which the group handling in Toggle.isOn
		// requires.
		list.gameObject.SetActive(true);
		// Index 2 is age 7 (5, 6, 7); switching it on writes "7" into the field and raises
		// onEndEdit with it.
		toggles[2].isOn = true;
		Assert.True(field.text == "7" && edited == "7");

		var toggle = Go("Twelve").AddComponent<Toggle>();
		var age = toggle.gameObject.AddComponent<AgeToggle>();
		age.label = Go("Label", toggle.transform).AddComponent<Text>();
		var got = new List<string>();
		// The callback gets the label text each time the toggle switches on, once from isOn and
		// once from Select; switching off reports nothing.
		age.Set(12, got.Add);
		toggle.isOn = true; toggle.isOn = false;
		age.Select();
		Assert.True(toggle.isOn && age.label.text == "12");
		Assert.Equal(new[] { "12", "12" }, got);
	}

	[Fact]
	public void DefaultLooksGiveFixedOrRandomItemsAndTheGendersTint()
	{
		var db = Colors();
		var girl = Character("Girl");
		var di = girl.AddComponent<DefaultInitializer>();
		di.gender = GENDER.Female; di.headItem = Item("Hat", EQUIP_SLOT.Head);
		var random = Character("Random");
		var dx = random.AddComponent<DefaultInitializerEx>();
		dx.random = true; dx.gender = GENDER.Female;
		// Two head choices and an empty chest list: random looks equip exactly one item, either
		// the cap or the hat.
		dx.headItems = Data(EQUIP_SLOT.Head, "Cap", "Hat"); dx.chestItems = Data(EQUIP_SLOT.Chest_Short);
		var other = Character("Other");
		// Impression gender is expected to get a magenta tint.
		other.AddComponent<DefaultInitializerEx>().gender = GENDER.Impression;
		EngineLoop.Frame(0.1f);
		Assert.True(Shown(girl, "Hat"));
		Assert.Equal(TintColor.DefaultFemaleTint.mainColor, Tint(girl));
		Assert.Single(random.GetComponent<CharacterEquipment>().GetItems());
		Assert.True(Shown(random, "Cap") != Shown(random, "Hat"));
		Assert.Contains(Tint(random), db.femaleColors.Select(c => c.mainColor));
		Assert.Equal(Color.magenta, Tint(other));
	}
}
