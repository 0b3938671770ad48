// The start: plays the engine's and the scenes' part. It builds each scene's objects in code with the game's own
// components, makes the player's input and pointer events, runs frames of the stand-in's loop and prints what the
// game computed. Scenes: LoginScene (character creation) -> LoadingScene -> UpiScene (spawn, walk, NPC greeting).
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Type = System.Type;

static class Program
{
	/// <summary>
	/// Frame length in seconds for every Frame and Run call here. At 0.05 s, 20 frames make one
	/// second, so a RunUntil cap of 200 frames allows 10 s of game time.
	/// </summary>
	const float Dt = 0.05f;
	/// <summary>
	/// Root of the scene being built. GO parents new objects under it when no parent is given, so
	/// Build sets it before any GO call.
	/// </summary>
	static Transform scene;
	/// <summary>
	/// Body material created by the first Character call and reused by every later one, so all body
	/// renderers built here share it.
	/// </summary>
	static Material skin;
	/// <summary>
	/// Handles kept while a scene is built, so that Main can drive and inspect those objects once
	/// the scene is running.
	/// </summary>
	static Toggle femaleToggle, femaleColor1;
	static InputField ageField;
	static GameObject ageList, dragArea;
	static EquipableItemData hat;
	static Image loadingBackground;
	static Spawner spawner;
	static LocalizedText localized;
	static GameObject npc;
	static SpeechBubble bubble;

	static int Main()
	{
		EngineLoop.Reset();
		// Every scene loaded from now on is built by Build from its name, including LoadingScene
		// and UpiScene reached through the game's own transitions. The handler is attached before
		// the first load so LoginScene is built too.
		SceneManager.sceneLoaded += (s, mode) => Build(s.name);
		Application.LoadLevel("LoginScene");
		EngineLoop.Run(2 * Dt, Dt);    // loads the scene, then its first frame runs Start

		// 1. LoginScene: the player makes a character.
		var ccm = CharacterCreateManager.Instance;
		Click(femaleToggle.gameObject);
		Say("Login: female preview on -> gender {0}, default colours {1}/{2}", ccm.Gender, Hex(ccm.Colorer.color.mainColor), Hex(ccm.Colorer.color.secondaryColor));
		Click(femaleColor1.gameObject);
		Say("Login: colour 1 picked -> main {0}, secondary {1}", Hex(ccm.Colorer.color.mainColor), Hex(ccm.Colorer.color.secondaryColor));
		var preview = ccm.Colorer.gameObject;
		// hat is the Head item made in Login. Equip can only succeed if the Head slot has a model
		// named "Hat", which Character created as an inactive child of Head.
		bool equipped = ccm.Equip(hat.GetItem());
		Say("Login: hat equipped {0} -> model Hat shown {1}, Cap shown {2}, impression {3}", equipped, preview.transform.Find("Head/Hat").gameObject.activeSelf,
			preview.transform.Find("Head/Cap").gameObject.activeSelf, preview.GetComponent<Animator>().GetInteger("ImpressionNumber"));
		// A 60 px drag along x with no y movement, sent to dragArea as begin, drag and end in that
		// order.
		var drag = new PointerEventData(EventSystem.current) { delta = new Vector2(60f, 0f) };
		EventSystem.BeginDrag(dragArea, drag); EventSystem.Drag(dragArea, drag); EventSystem.EndDrag(dragArea, drag);
		Say("Login: preview dragged 60 px -> turned to {0:F0} degrees", preview.transform.eulerAngles.y);
		ageList.SetActive(true);
		var ages = ageList.GetComponent<DropDownList>().container;
		// Child 2 is the third element in the container's order. The printed label is read from it
		// rather than assumed.
		var seven = ages.GetChild(2).gameObject;
		Click(seven);
		Say("Login: age list of {0} ({1}..{2}), '{3}' picked -> age field '{4}'", ages.childCount, ages.GetChild(0).GetComponentInChildren<Text>().text,
			ages.GetChild(ages.childCount - 1).GetComponentInChildren<Text>().text, seven.GetComponentInChildren<Text>().text, ageField.text);
		int presses = 0;
		// Next is pressed until the manager's object is switched off, and presses counts how many
		// it took.
		while (ccm.gameObject.activeSelf) { ccm.NextPage(); presses++; }
		Say("Login: Next x{0} -> saved Gender={1} MainColor={2} SecColor={3} Equipment={4}", presses, PlayerPrefs.GetInt("Gender"),
			PlayerPrefs.GetString("MainColor"), PlayerPrefs.GetString("SecColor"), PlayerPrefs.GetString("Equipment"));

		// 2. The camera transition changes the scene to LoadingScene, which loads UpiScene.
		float start = Time.time;
		// RunUntil throws if the condition is not met in time. 200 frames of Dt allow 10 s for the
		// camera transition.
		RunUntil(() => Application.loadedLevelName == "LoadingScene", 200);
		Say("Loading: camera transition ended after {0:F1} s -> {1}, background '{2}', loading {3}", Time.time - start,
			Application.loadedLevelName, loadingBackground.sprite ? loadingBackground.sprite.name : "none", SceneTransitionManager.Instance.NextSceneName);
		// 50 frames, or 2.5 s, for LoadingScene to bring up UpiScene.
		RunUntil(() => Application.loadedLevelName == "UpiScene", 50);
		// Same extra time as after the first load, so UpiScene gets the first frame that
		// LoginScene got before being read.
		EngineLoop.Run(2 * Dt, Dt);

		// 3. UpiScene: the saved character is spawned; it walks; an NPC greets it.
		var player = spawner.playerTransform;
		var colorer = player.GetComponent<CharacterColorer>();
		// GetItems may give null. An empty array keeps the Select and Join below working.
		var items = player.GetComponent<CharacterEquipment>().GetItems() ?? new EquipableItem[0];
		Say("Upi: from {0} spawned {1} at {2}, colours {3}/{4}, items {5}", SceneTransitionManager.Instance.LastSceneName, player.name, player.position,
			Hex(colorer.color.mainColor), Hex(colorer.color.secondaryColor), string.Join(", ", items.Select(i => i.name)));
		Say("Upi: LocalizedText '{0}' -> \"{1}\"", localized.localizationKey, localized.text);
		var cam = Camera.main.transform;
		Vector3 from = player.position;
		// Forward is held for 3 s and then released. The distance printed is measured from the
		// position saved just before.
		Input.SetAxis("Vertical", 1f);
		EngineLoop.Run(3f, Dt);
		Input.SetAxis("Vertical", 0f);
		Say("Walk: forward held 3 s -> player {0} to {1} ({2:F1} m), camera at {3}, {4:F1} m from it", from, player.position,
			Vector3.Distance(from, player.position), cam.position, Vector3.Distance(cam.position, player.position));

		float gap = 0f;
		// The distance is measured on the ground plane, because Flat drops y. The assignment
		// inside the condition leaves gap holding the distance that ended the loop. That is 1.5 m
		// or less on arrival, or the last value above 1.5 m if all 400 frames (20 s) are used.
		for (int i = 0; i < 400 && (gap = Flat(npc.transform.position - player.position).magnitude) > 1.5f; i++)
		{
			Steer(Flat(npc.transform.position - player.position));
			EngineLoop.Frame(Dt);
		}
		// Both axes are zeroed so the player stops before the wait for the greeting.
		Input.SetAxis("Vertical", 0f); Input.SetAxis("Horizontal", 0f);
		Vector3 reached = player.position;
		RunUntil(() => Time.time > 10.5f, 400);    // Greeting waits ten seconds, counted from the start of the game
		// SendMessage calls OnTriggerEnter directly with the player's collider as its argument, so
		// no physics overlap is needed.
		npc.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		// Up to 100 frames, or 5 s, for the bubble to appear.
		RunUntil(() => bubble.gameObject.activeSelf, 100);
		Say("NPC: player walked up to {0} at {1}, {2:F1} m away; trigger at {3:F1} s -> {4}'s bubble says \"{5}\"", npc.name, reached, gap,
			Time.time, npc.name, bubble.GetComponentInChildren<Text>().text);
		return 0;
	}

	// Joystick toward the target, relative to the camera as CharacterNavigatorEx reads it.
	static void Steer(Vector3 d)
	{
		var cam = Camera.main.transform;
		// d comes in already flattened, so after Normalize it is a unit vector in the ground
		// plane.
		d.Normalize();
		// The camera's forward is flattened and renormalised, so a camera pitched downward still
		// gives full forward input. For example, a camera facing +z with the target straight ahead
		// gives Vertical 1 and Horizontal 0. A target off to +x gives Vertical 0 and Horizontal 1.
		Input.SetAxis("Vertical", Vector3.Dot(d, Flat(cam.forward).normalized));
		Input.SetAxis("Horizontal", Vector3.Dot(d, cam.right));
	}

	/// <summary>
	/// Vector3 is a struct, so only the copy is changed and the caller's vector keeps its y.
	/// </summary>
	static Vector3 Flat(Vector3 v) { v.y = 0f; return v; }

	static void RunUntil(System.Func<bool> done, int maxFrames)
	{
		// The condition is checked before each frame, so a condition that is already true runs no
		// frames. It is checked once more afterwards to decide whether to throw.
		for (int i = 0; i < maxFrames && !done(); i++) EngineLoop.Frame(Dt);
		if (!done()) throw new System.Exception("the game did not get there in " + maxFrames + " frames");
	}

	/// <summary>
	/// Each click gets fresh pointer data for the current event system.
	/// </summary>
	static void Click(GameObject target) { EventSystem.PointerClick(target, new PointerEventData(EventSystem.current)); }
	static string Hex(Color c) { return "#" + Utils.ColorToHex(c); }
	static void Say(string format, params object[] args) { System.Console.WriteLine("> " + string.Format(format, args)); }

	// ---- Scenes: built inactive under one root, then switched on, so every Awake sees its fields set. ----

	static void Build(string name)
	{
		scene = new GameObject(name).transform;
		scene.gameObject.SetActive(false);
		if (name == "LoginScene") Login();
		// One chain creates the Background Image, assigns it to AsyncLoading.background and keeps
		// it in loadingBackground. A scene name not handled here builds only an empty root.
		if (name == "LoadingScene") loadingBackground = GO("Loading", null, typeof(AsyncLoading)).GetComponent<AsyncLoading>().background = GO("Background").AddComponent<Image>();
		if (name == "UpiScene") Upi();
		scene.gameObject.SetActive(true);
	}

	static GameObject GO(string name, Transform parent = null, params Type[] types)
	{
		var go = new GameObject(name);
		// The local transform is kept (worldPositionStays false). A null parent means the current
		// scene root.
		go.transform.SetParent(parent ?? scene, false);
		foreach (var t in types) go.AddComponent(t);
		return go;
	}

	/// <summary>
	/// Sets the world position and returns the same object, so it can wrap a GO call.
	/// </summary>
	static GameObject At(GameObject go, float x, float y, float z) { go.transform.position = new Vector3(x, y, z); return go; }

	static EquipableItemData Item(string name, EQUIP_SLOT slot)
	{
		// Each call creates a separate asset, so items built with the same name are still distinct
		// objects.
		var data = ScriptableObject.CreateInstance<EquipableItemData>();
		data.item.name = name;
		data.item.equipSlot = slot;
		return data;
	}

	// A character: animator, equipment with slots whose item models are children, and a colourer for its body.
	static GameObject Character(GameObject go, GENDER gender)
	{
		foreach (var t in new[] { typeof(Animator), typeof(CharacterEquipment), typeof(EquipmentManager), typeof(CharacterColorer) }) go.AddComponent(t);
		go.GetComponent<Animator>().Play("DefaultIdle", 0);
		go.GetComponent<CharacterEquipment>().gender = gender;
		if (skin == null) skin = new Material(Shader.Find("Character")) { name = "Body" };
		var body = GO("Body", go.transform).AddComponent<SkinnedMeshRenderer>();
		body.sharedMaterial = skin;
		var colorer = go.GetComponent<CharacterColorer>();
		colorer.source = skin;
		colorer.rendererToColor = new Renderer[] { body };
		// Each entry is "slot:models". For example, "Head:Cap,Hat" makes a Head slot with two
		// inactive children, Cap and Hat, named after the items whose models they are. Chest maps
		// to Chest_Short, and any entry not starting with Head, Chest or Legs gets Feet.
		foreach (var s in new[] { "Head:Cap,Hat", "Chest:Shirt", "Legs:Jeans", "Feet:Sneakers" })
		{
			var slot = GO(s.Split(':')[0], go.transform).AddComponent<EquipSlot>();
			slot.slotType = s.StartsWith("Head") ? EQUIP_SLOT.Head : s.StartsWith("Chest") ? EQUIP_SLOT.Chest_Short : s.StartsWith("Legs") ? EQUIP_SLOT.Legs : EQUIP_SLOT.Feet;
			foreach (var model in s.Split(':')[1].Split(',')) GO(model, slot.transform).SetActive(false);
		}
		return go;
	}

	static void Login()
	{
		hat = Item("Hat", EQUIP_SLOT.Head);
		var pages = GO("Pages", null, typeof(PageSwapper));
		// The pages are listed in order: gender, looks, age.
		pages.GetComponent<PageSwapper>().pages = new[] { GO("GenderPage", pages.transform), GO("LooksPage", pages.transform), GO("AgePage", pages.transform) };
		var ccm = GO("CharacterCreateManager").AddComponent<CharacterCreateManager>();
		ccm.pageSwapper = pages.GetComponent<PageSwapper>();
		ccm.selectedCharacterVisualizer = GO("SelectedCharacter").AddComponent<RawImage>();
		dragArea = GO("DragArea", null, typeof(OnDragRotate));
		ccm.dragRotator = dragArea.GetComponent<OnDragRotate>();

		var genders = GO("GenderToggles", null, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
		foreach (var gender in new[] { GENDER.Male, GENDER.Female })
		{
			// The male preview sits at x = -1 and the female at x = 1.
			var character = At(Character(GO(gender + "Preview"), gender), gender == GENDER.Male ? -1f : 1f, 0f, 0f);
			character.AddComponent<ImpressionIdlePicker>();
			var init = character.AddComponent<DefaultInitializerEx>();
			init.gender = gender;
			// Each default item's name matches a model child made by Character, so it can be shown
			// in its slot.
			init.headItems = new[] { Item("Cap", EQUIP_SLOT.Head) };
			init.chestItems = new[] { Item("Shirt", EQUIP_SLOT.Chest_Short) };
			init.legsItems = new[] { Item("Jeans", EQUIP_SLOT.Legs) };
			init.feetItems = new[] { Item("Sneakers", EQUIP_SLOT.Feet) };
			var frame = GO(gender + "Frame", null, typeof(Camera), typeof(CharacterFrameRenderer)).GetComponent<CharacterFrameRenderer>();
			// Each preview camera renders into its own 256x256 texture, shown through the toggle's
			// RawImage.
			frame.GetComponent<Camera>().targetTexture = new RenderTexture(256, 256, 16);
			frame.gender = gender;
			frame.character = character;
			var toggle = GO(gender + "Toggle", null, typeof(Toggle), typeof(RawImage)).GetComponent<Toggle>();
			frame.image = toggle.GetComponent<RawImage>();
			// Both gender toggles share one ToggleGroup, so switching one on switches the other
			// off.
			toggle.group = genders;
			toggle.onValueChanged.AddListener(frame.OnToggle);
			if (gender == GENDER.Female) femaleToggle = toggle;
		}

		var colors = GO("ColorDatabase").AddComponent<ColorDatabase>();
		colors.maleColors = new[] { TintColor.DefaultMaleTint, new TintColor("Green", new Color(0.2f, 0.8f, 0.3f), new Color(0.05f, 0.2f, 0.1f)) };
		// Three female tints, at indices 0 to 2. A picker is made for each index below, and
		// femaleColor1 is index 1, Pink.
		colors.femaleColors = new[] { TintColor.DefaultFemaleTint, new TintColor("Pink", new Color(1f, 0.45f, 0.7f), new Color(0.3f, 0.05f, 0.2f)),
			new TintColor("Violet", new Color(0.6f, 0.4f, 1f), new Color(0.15f, 0.1f, 0.3f)) };
		var colorGroup = GO("ColorToggles", null, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
		for (int i = 0; i < colors.femaleColors.Length; i++)
		{
			var picker = GO("FemaleColor" + i, colorGroup.transform, typeof(Toggle), typeof(ColorPicker));
			picker.GetComponent<ColorPicker>().colorIndexInDatabase = i;
			picker.GetComponent<ColorPicker>().gender = GENDER.Female;
			picker.GetComponent<Toggle>().group = colorGroup;
			if (i == 1) femaleColor1 = picker.GetComponent<Toggle>();
		}

		var age = GO("Age", null, typeof(InputField), typeof(AgeDropDown)).GetComponent<AgeDropDown>();
		ageField = age.GetComponent<InputField>();
		age.group = GO("AgeToggles", null, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
		ageList = GO("AgeList", null, typeof(DropDownList));
		age.dropDownList = ageList.GetComponent<DropDownList>();
		age.dropDownList.container = GO("Content", ageList.transform).transform;
		// The template carries a Toggle and a Label Text child and stays inactive. AddElement
		// copies it, switches the copy on, sets its label and hooks its Toggle.
		age.dropDownList.elementTemplate = GO("AgeElement", ageList.transform, typeof(Toggle));
		GO("Label", age.dropDownList.elementTemplate.transform, typeof(Text));
		age.dropDownList.elementTemplate.SetActive(false);

		GO("WelcomePopup", GO("Popups", null, typeof(PopupManager)).transform);
		// Tagged MainCamera so Camera.main finds it. The camera starts at (0, 1.5, -6), and the
		// transition target is at (0, 1, 10).
		var camera = At(GO("LoginCamera", null, typeof(Camera), typeof(LoginSceneCamera)), 0f, 1.5f, -6f);
		camera.tag = "MainCamera";
		camera.GetComponent<LoginSceneCamera>().transitionTarget = At(GO("TransitionTarget"), 0f, 1f, 10f).transform;
		camera.GetComponent<EndLevelCameraTransition>().nextLevel = Scenes.Scene.Upi;
	}

	// The player prefab: the game's character controller on a character, as the scene's prefab asset holds it.
	static GameObject Player(string name, GENDER gender)
	{
		// The prefab is built on an object passed through EngineLoop.MakeAsset, with the same
		// Character parts as the login previews.
		var go = Character(EngineLoop.MakeAsset(new GameObject(name)), gender);
		go.tag = "Player";
		// The player and its climb trigger are on layer 8, while both masks are 1, which is layer
		// 0 only. Ground objects made by GO stay on layer 0, so the checks hit the ground and not
		// the player itself.
		go.layer = 8;
		go.AddComponent<Rigidbody>();
		var box = go.AddComponent<BoxCollider>();
		// A box 1.2 m tall centred at 0.6 m has its bottom at the object's origin.
		box.center = new Vector3(0f, 0.6f, 0f);
		box.size = new Vector3(0.4f, 1.2f, 0.4f);
		go.AddComponent<CharacterAgentSM>().groundCheckMask = 1;
		var climb = GO("ClimbTrigger", go.transform, typeof(BoxCollider), typeof(CharacterClimbTrigger));
		climb.layer = 8;
		climb.GetComponent<BoxCollider>().isTrigger = true;
		climb.GetComponent<CharacterClimbTrigger>().collisionMask = 1;
		go.AddComponent<CharacterNavigatorEx>();
		go.AddComponent<CharacterInitializer>();
		return go;
	}

	static void Upi()
	{
		// The 200x1x200 box centred at y = -0.5 has its top face at y = 0, the height of the spawn
		// points.
		At(GO("Ground", null, typeof(BoxCollider)), 0f, -0.5f, 0f).GetComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
		var camera = GO("Main Camera", null, typeof(Camera), typeof(CameraMovement));
		camera.tag = "MainCamera";
		GO("InputManager", null, typeof(InputManager));
		GO("EventSystem", null, typeof(EventSystem), typeof(TouchInputModuleEx));
		var ui = GO("UI", null, typeof(UIManager)).GetComponent<UIManager>();
		ui.playerUIPrefab = EngineLoop.MakeAsset(new GameObject("PlayerUI", typeof(Canvas)));

		spawner = GO("Spawner").AddComponent<Spawner>();
		spawner.container = GO("Players").transform;
		spawner.cameraScript = camera.GetComponent<CameraMovement>();
		spawner.malePlayerPrefab = Player("MalePlayer", GENDER.Male);
		spawner.femalePlayerPrefab = Player("FemalePlayer", GENDER.Female);
		var fromHome = At(GO("SpawnFromHome", null, typeof(SpawnPoint)), 20f, 0f, 20f).GetComponent<SpawnPoint>();
		var fromLogin = At(GO("SpawnFromLogin", null, typeof(SpawnPoint)), 2f, 0f, -3f).GetComponent<SpawnPoint>();
		fromHome.fromScene = Scenes.Scene.Home;
		fromLogin.fromScene = Scenes.Scene.Login;
		// Spawn points are told apart by fromScene. Arriving from Login should use (2, 0, -3).
		spawner.spawnPoints = new[] { fromHome, fromLogin };

		var bubbles = GO("SpeechBubbles", null, typeof(SpeechBubbleManager)).GetComponent<SpeechBubbleManager>();
		bubble = bubbles.defaultBubble = GO("DefaultBubble", bubbles.transform, typeof(SpeechBubble)).GetComponent<SpeechBubble>();
		bubbles.infoBubble = GO("InfoBubble", bubbles.transform, typeof(SpeechBubble)).GetComponent<SpeechBubble>();
		GO("Text", bubble.transform, typeof(Text));
		GO("Text", bubbles.infoBubble.transform, typeof(Text));

		GO("Localizer", null, typeof(Localizer)).GetComponent<Localizer>().enFont = new Font("Arial");
		localized = GO("WelcomeText", null, typeof(LocalizedText)).GetComponent<LocalizedText>();
		localized.localizationKey = "greeting";
		// The key "greeting" is given one argument.
		localized.localizationArgs = new[] { "friend" };

		var path = GO("NpcPath", null, typeof(NavigationPath)).GetComponent<NavigationPath>();
		foreach (var x in new[] { -4f, -2f })
		{
			// Two waypoints at x = -4 and x = -2, both at z = 8 with radius 0.5. The NPC starts at
			// x = -3, between them.
			var wp = At(GO("Waypoint", path.transform, typeof(NavigationWaypoint)), x, 0f, 8f).GetComponent<NavigationWaypoint>();
			wp.radius = 0.5f;
			path.AddWaypoint(wp);
		}
		npc = At(GO("Mila", null, typeof(Animator), typeof(NavMeshAgent), typeof(AudioSource), typeof(AIEntityWander)), -3f, 0f, 8f);
		npc.GetComponent<NavMeshAgent>().speed = 0.6f;
		var wander = npc.GetComponent<AIEntityWander>();
		wander.path = path;
		wander.audioSrc = npc.GetComponent<AudioSource>();
		// A single one-second clip named "hello".
		wander.clips = new[] { AudioClip.Create("hello", 1f) };
	}
}
