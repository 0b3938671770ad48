/*
 * Tests for the burger and disco mini-game components, run on the EngineLoop frame loop. The
 * constructor resets the loop and records every logged message in logs, and Dispose unhooks that
 * handler. Make builds a component on an inactive object, sets its fields, and then activates it,
 * so Awake sees the fields as a scene file would set them. Board, Jukebox and Picker build common
 * setups and advance one frame so that startup code has already run. Each test calls public
 * methods, steps simulated time, and checks component state, the clips each AudioSource played, or
 * the log text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanvano.BurgerMaker;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MiniGameTests : IDisposable
{
	/// <summary>
	/// Holds the text of each message logged during the test; the analytics and songs-database
	/// tests search it.
	/// </summary>
	readonly List<string> logs = new List<string>();

	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts from a reset loop with its
	/// own log handler.
	/// </summary>
	public MiniGameTests() { EngineLoop.Reset(); Application.logMessageReceived += OnLog; }
	public void Dispose() { Application.logMessageReceived -= OnLog; }
	void OnLog(string text, string stack, LogType type) { logs.Add(text); }

	// A scene object as the scene file makes it: inspector fields set before Awake.
	static T Make<T>(string name, Action<T> set = null) where T : Component
	{
		var go = new GameObject(name);
		// Awake runs when an object becomes active, so the components are added while inactive and
		// the values from set are already in place when it runs.
		go.SetActive(false);
		var c = go.AddComponent<T>();
		set?.Invoke(c);
		go.SetActive(true);
		return c;
	}

	/// <summary>
	/// Each clip takes the name given here, so tests compare played sounds by name.
	/// </summary>
	static AudioClip[] Clips(params string[] names) { return names.Select(n => AudioClip.Create(n, 100f)).ToArray(); }
	static string[] Names(IEnumerable<AudioClip> clips) { return clips.Select(c => c.name).ToArray(); }
	/// <summary>
	/// playOnAwake is off, so the system plays only when the code under test starts it.
	/// </summary>
	static ParticleSystem Particles() { var p = new GameObject("Notes").AddComponent<ParticleSystem>(); p.playOnAwake = false; return p; }
	/// <summary>
	/// The objects made here serve as the prefabs that the bun test clones.
	/// </summary>
	static GameObject Asset(string n) { return EngineLoop.MakeAsset(new GameObject(n)); }

	/// <summary>
	/// The board gets an AudioSource, a child Text named Prices that GetComponentInChildren finds,
	/// three level sprites, and six sounds with two for each level.
	/// </summary>
	static BurgerBoard Board()
	{
		var board = Make<BurgerBoard>("Board", b =>
		{
			b.gameObject.AddComponent<AudioSource>();
			new GameObject("Prices").AddComponent<Text>().transform.SetParent(b.transform, false);
			b.inspirationLabel = new GameObject("Label").AddComponent<Image>();
			b.particles = Particles();
			b.particleStartPos = new GameObject("From").transform;
			b.particleEndPos = new GameObject("To").transform;
			// The particle path runs from the origin to x 10, so the particles' x equals ten times
			// the label fill.
			b.particleEndPos.position = new Vector3(10, 0, 0);
			b.inspirationSprites = new[] { new Sprite("Good"), new Sprite("Great"), new Sprite("Super") };
			// The prefixes a, b and c belong to levels 0, 1 and 2; the sound test expects level 1
			// to pick only b0 or b1.
			b.inspirationSounds = Clips("a0", "a1", "b0", "b1", "c0", "c1");
		});
		EngineLoop.Frame(0.1f);
		return board;
	}

	static Jukebox Jukebox(out AudioSource source, out ParticleSystem notes)
	{
		var n = Particles();
		var box = Make<Jukebox>("Jukebox", j => { j.gameObject.AddComponent<AudioSource>(); j.songList = Clips("s0", "s1", "s2"); j.notesParticles = n; });
		EngineLoop.Frame(0.1f);
		source = box.GetComponent<AudioSource>();
		notes = n;
		return box;
	}

	/// <summary>
	/// With five screens, song k sits at normalized position k * 0.25, so 0.25 is song 1 and 1 is
	/// song 4.
	/// </summary>
	static ScrollRectSnap Picker(out ScrollRect scroll, out DiscoGameController disco)
	{
		disco = Make<DiscoGameController>("Disco");
		var snap = Make<ScrollRectSnap>("Songs", s => { s.gameObject.AddComponent<ScrollRect>(); s.screens = 5; s.snapSpeed = 10; s.inertiaCutoffMagnitude = 50; });
		EngineLoop.Frame(0.05f);
		scroll = snap.GetComponent<ScrollRect>();
		return snap;
	}

	[Theory]
	[InlineData(1920, 1080, 96f, -240f)]
	[InlineData(1024, 768, 85f, -225f)]
	public void BoardPricesTheStackWithoutTheTopBunAndSetsMarginsByAspect(int width, int height, float left, float right)
	{
		Screen.width = width; Screen.height = height;
		// k + 2 gives the prices Bun 2, Ketchup 3 and Mustard 4.
		Make<IngredientDatabase>("Prices", d => d.prices = new[] { Ingredient.Bun, Ingredient.Ketchup, Ingredient.Mustard }
			.Select((i, k) => new IngredientDatabase.IngredientPrice { ingredient = i, price = k + 2 }).ToArray());
		var board = Board();
		var text = board.GetComponentInChildren<Text>();
		// A 16:9 screen gets margins 96 and -240, and a 4:3 screen gets 85 and -225.
		Assert.Equal(left, text.rectTransform.offsetMin.x);
		Assert.Equal(right, text.rectTransform.offsetMax.x);

		// The top bun is left out, so the text runs 2 + 3 = 5, then 5 + 4 = 9. A lone bun is still
		// priced, giving "2 ".
		board.UpdateBoard(new[] { Ingredient.Bun, Ingredient.Ketchup, Ingredient.Mustard, Ingredient.Bun });
		Assert.Equal("2 + 3 =\n= 5 + 4 =\n= 9 ", text.text);
		board.UpdateBoard(new[] { Ingredient.Bun });
		Assert.Equal("2 ", text.text);
	}

	[Fact]
	public void InspirationLabelFillsWithParticlesHoldsFadesAndHides()
	{
		var board = Board();
		Image label = board.inspirationLabel;
		var particles = board.particles;
		// Level 1 selects the second sprite, Great.
		board.ShowInspirationLabel(1);
		EngineLoop.Run(0.25f, 0.05f);
		Assert.Equal("Great", label.sprite.name);
		Assert.True(label.enabled && particles.isPlaying);
		// The fill follows a sine over about 0.5 s, so 0.25 s in it reads sin(π/4) ≈ 0.707, and
		// the particles sit at 7.07 on x.
		Assert.Equal(Mathf.Sin(Mathf.PI / 4), label.fillAmount, 3);
		Assert.Equal(label.fillAmount * 10, particles.transform.position.x, 3);
		EngineLoop.Run(0.25f, 0.05f);
		Assert.Equal(1f, label.fillAmount);
		Assert.False(particles.isPlaying);

		// By 2.7 s the label is fading at half alpha. At 3.1 s it is hidden, and its alpha is back
		// at 1 for the next show.
		EngineLoop.Run(2.2f, 0.05f);
		Assert.True(label.enabled);
		Assert.Equal(0.5f, label.color.a, 2);
		EngineLoop.Run(0.4f, 0.05f);
		Assert.False(label.enabled);
		Assert.Equal(1f, label.color.a);
	}

	// A new label shown during the old one's fill, then during its fade, runs its own fill and stays up 3 s.
	[Fact]
	public void NewLabelStopsTheOldFillAndFadeAndLevelsPastTheLastUseTheLast()
	{
		var board = Board();
		var label = board.inspirationLabel;
		board.ShowInspirationLabel(0);
		EngineLoop.Run(0.2f, 0.05f);
		// The second show at 0.2 s restarts the fill, so 0.25 s later it again reads sin(π/4).
		board.ShowInspirationLabel(0);
		EngineLoop.Run(0.25f, 0.05f);
		Assert.Equal(Mathf.Sin(Mathf.PI / 4), label.fillAmount, 3);
		EngineLoop.Run(2.55f, 0.05f);
		Assert.True(label.color.a < 0.9f);
		// Level 7 is past the three sprites, so the last one, Super, is shown.
		board.ShowInspirationLabel(7);
		EngineLoop.Run(2.4f, 0.05f);
		Assert.Equal("Super", label.sprite.name);
		Assert.Equal(1f, label.color.a);
		EngineLoop.Run(0.5f, 0.05f);
		Assert.True(label.enabled);
		EngineLoop.Run(0.2f, 0.05f);
		Assert.False(label.enabled);
	}

	[Fact]
	public void InspirationSoundPlaysAboutOneTimeInThreeFromThatLevelsClips()
	{
		var board = Board();
		// Sixty shows at about one in three should play roughly 20 sounds; the 10–30 range leaves
		// room for chance.
		for (int i = 0; i < 60; i++) board.ShowInspirationLabel(1);
		var played = Names(board.GetComponent<AudioSource>().played);
		Assert.InRange(played.Length, 10, 30);
		Assert.Equal(new[] { "b0", "b1" }, played.Distinct().OrderBy(n => n));
	}

	[Fact]
	public void BunDragCopiesTheLowerHalfOnAnEmptyPlateThenTheUpperHalf()
	{
		// The game controller's plate is where the 3D clone lands after a drag ends.
		var plate = new GameObject("Plate").AddComponent<BurgerPlate>();
		Make<BurgerGameController>("Game", g => g.burgerPlate = plate);
		var canvas = new GameObject("Canvas").AddComponent<Canvas>().transform;
		GameObject lower = Asset("Lower3D"), upper = Asset("Upper3D");
		RectTransform lower2D = Asset("Lower2D").AddComponent<RectTransform>(), upper2D = Asset("Upper2D").AddComponent<RectTransform>();
		var bun = Make<BurgerBunDragMorphObject>("Bun", b =>
		{
			b.transform.SetParent(canvas, false);
			b.prefab3D = lower; b.prefab2D = lower2D; b.prefabUpperHalf3D = upper; b.prefabUpperHalf2D = upper2D;
		});
		var e = new PointerEventData(null);
		foreach (var half in new[] { "Lower", "Upper" })
		{
			// The first drag on an empty plate clones the lower 2D half under the canvas, and the
			// second drag clones the upper half.
			EventSystem.BeginDrag(bun.gameObject, e);
			Assert.NotNull(canvas.Find(half + "2D(Clone)"));
			// The prefab fields still name the lower half after each drag, so the swap to the
			// upper half does not stick to the component.
			Assert.Same(lower, bun.prefab3D);
			Assert.Same(lower2D, bun.prefab2D);
			EventSystem.EndDrag(bun.gameObject, e);
			EngineLoop.Frame(0.1f);
			// After the drag ends and one frame passes, the matching 3D half is the plate's newest
			// child.
			Assert.Equal(half + "3D(Clone)", plate.transform.GetChild(plate.transform.childCount - 1).name);
		}
	}

	[Fact]
	public void BurgerSoundsGoToTheirSourcesAndTheToggleMutesOnlyTheJukebox()
	{
		var box = Jukebox(out var music, out var notes);
		var s = new[] { "Effects", "Results", "Timer", "Mouse" }.Select(n => new GameObject(n).AddComponent<AudioSource>()).ToArray();
		var c = Clips("sauce", "plain", "coins", "hit0", "hit1", "win", "tick");
		var audio = Make<BurgerAudioManager>("AudioManager", a =>
		{
			a.jukebox = box; a.effectsAudioSource = s[0]; a.musicAudioSource = s[1]; a.timerAudioSource = s[2]; a.mouseAudioSource = s[3];
			a.sauce = c[0]; a.defaultIngredient = c[1]; a.coinsGet = c[2]; a.mouseHitSounds = new[] { c[3], c[4] }; a.levelComplete = c[5];
		});
		audio.PlayIngredient(Ingredient.Mustard);
		audio.PlayIngredient(Ingredient.Bun);
		audio.PlayCoinsGet();
		audio.PlayMouseHitSound();
		audio.PlayLevelComplete();
		Assert.Equal(new[] { "sauce", "plain", "coins" }, Names(s[0].played).Take(3));
		Assert.StartsWith("hit", s[0].played[3].name);
		// Ingredients play at volume 1, coins at 0.5, and a mouse hit at 0.7. The level-complete
		// sound goes to the music source instead.
		Assert.Equal(new[] { 1f, 1f, 0.5f, 0.7f }, s[0].playedVolumes);
		Assert.Equal(new[] { "win" }, Names(s[1].played));

		audio.StartMusic();
		// Muting affects only the jukebox's source and notes; the effects and results sources keep
		// their state.
		audio.ChangeState(false);
		Assert.True(music.mute && !notes.isPlaying && !s[0].mute && !s[1].mute);
		audio.ChangeState(true);
		Assert.True(!music.mute && notes.isPlaying);

		s[2].PlayOneShot(c[6]); s[3].PlayOneShot(c[3]);
		var all = new[] { music, s[0], s[2], s[3] };
		audio.PauseAllSounds();
		Assert.DoesNotContain(all, a => a.isPlaying);
		audio.UnPauseAllSounds();
		Assert.All(all, a => Assert.True(a.isPlaying));
		audio.StopAllSounds();
		Assert.DoesNotContain(all, a => a.isPlaying);
	}

	[Fact]
	public void CustomerStateWithAnimatorSoundPlaysItsClipOnTheCustomer()
	{
		// The animator behaviour plays its clip through the customer's AudioSource when the Happy
		// state is entered.
		var customer = Make<BurgerCustomerController>("Customer");
		var sound = ScriptableObject.CreateInstance<BurgerAnimatorSound>();
		sound.sound = Clips("yum")[0];
		var animator = customer.gameObject.AddComponent<Animator>();
		animator.AddBehaviour("Happy", 0, sound);
		animator.Play("Happy", 0);
		Assert.Equal(new[] { "yum" }, Names(customer.GetComponent<AudioSource>().played));
	}

	[Fact]
	public void AnalyticsLogsScoreBucketsAndAudioStatesAgain()
	{
		var analytics = Make<BurgerAnalytics>("Analytics");
		// A score of 41 falls in the 41-60 bucket. A score of 601, and also -1, falls in 601+.
		analytics.LogScoresEvent(3, 41);
		analytics.LogScoresEvent(3, 601);
		analytics.LogScoresEvent(4, -1);
		// Each call logs two timed events, one for music and one for sound.
		analytics.LogMusicAndSoundEvent(true, false);
		analytics.LogMusicAndSoundEvent(false, true);
		Assert.Equal(new[] { "Scores Level 3, Scores=41-60", "Scores Level 3, Scores=601+", "Scores Level 4, Scores=601+",
			"Music (timed), State=On", "Sound (timed), State=Off", "Music (timed), State=Off", "Sound (timed), State=On" },
			logs.Where(l => l.StartsWith("Analytics event: ")).Select(l => l.Substring(17)));
	}

	[Fact]
	public void AudioToggleRestoresTheScenesSavedStateSwitchesTheMixerAndSavesIt()
	{
		// The scene name prefixes the saved key, so Disco uses Disco_MusicVol.
		Application.LoadLevel("Disco");
		EngineLoop.Frame(0.1f);
		// A saved 0 makes the music toggle start off and sets MusicVol to -80. Sound has no saved
		// value, starts on, and keeps the mixer's -3.
		PlayerPrefs.SetInt("Disco_MusicVol", 0);
		var mixer = new AudioMixer();
		mixer.SetSnapshotFloat("MusicVol", -5f);
		mixer.SetSnapshotFloat("SoundVol", -3f);
		var music = Make<AudioToggle>("Music", a => { a.audioMixer = mixer; a.audioParamName = "MusicVol"; });
		var sound = Make<AudioToggle>("Sound", a => { a.audioMixer = mixer; a.audioParamName = "SoundVol"; });
		EngineLoop.Frame(0.1f);
		float volume;
		Assert.True(sound.GetComponent<Toggle>().isOn && sound.IsOn());
		Assert.True(mixer.GetFloat("SoundVol", out volume) && volume == -3f);
		var toggle = music.GetComponent<Toggle>();
		Assert.False(toggle.isOn || music.IsOn());
		Assert.True(mixer.GetFloat("MusicVol", out volume) && volume == -80f);

		// Turning the toggle on restores the mixer's own -5, not a fixed level.
		toggle.isOn = true;
		Assert.True(music.IsOn());
		Assert.True(mixer.GetFloat("MusicVol", out volume) && volume == -5f);
		// The state is written to PlayerPrefs when the toggle is destroyed, here as 1 for on.
		UnityEngine.Object.Destroy(music.gameObject);
		EngineLoop.Frame(0.1f);
		Assert.Equal(1, PlayerPrefs.GetInt("Disco_MusicVol"));

		// Sound muted here; the next scene's toggle, on by default, still knows the mixer's own volume.
		sound.GetComponent<Toggle>().isOn = false;
		Application.LoadLevel("Restaurant");
		EngineLoop.Frame(0.1f);
		sound = Make<AudioToggle>("Sound", a => { a.audioMixer = mixer; a.audioParamName = "SoundVol"; });
		EngineLoop.Frame(0.1f);
		Assert.True(sound.IsOn() && mixer.GetFloat("SoundVol", out volume) && volume == -3f);
	}

	[Fact]
	public void JukeboxPlaysInOrderWrapsAndRunsNotesOnlyWhileAudibleAndPlaying()
	{
		var box = Jukebox(out var source, out var notes);
		// Play starts s0, and Previous wraps to s2. Four Next calls then give s0, s1, s2, s0.
		box.Play();
		box.PreviousSong();
		for (int i = 0; i < 4; i++) box.NextSong();
		Assert.Equal(new[] { "s0", "s2", "s0", "s1", "s2", "s0" }, Names(source.played));
		for (int i = 0; i < 12; i++) box.RandomSong();
		Assert.Equal(new[] { "s0", "s1", "s2" }, Names(source.played.Skip(6)).Distinct().OrderBy(n => n));

		Assert.True(notes.isPlaying);
		box.Pause();
		Assert.True(notes.isPaused && !source.isPlaying);
		box.UnPause();
		Assert.True(notes.isPlaying && source.isPlaying);
		// While muted, pausing and unpausing never restart the notes. Unmuting restarts them only
		// if a song is still playing.
		box.Mute();
		Assert.False(notes.isPlaying);
		box.Pause();
		box.UnPause();
		Assert.False(notes.isPlaying);
		box.Unmute();
		Assert.True(notes.isPlaying);
		box.Stop();
		box.Unmute();
		Assert.False(notes.isPlaying);
	}

	[Theory]
	[InlineData(0.25f, 0.3f, -20f, 1)]
	[InlineData(0.5f, 0.45f, -80f, 3)]
	[InlineData(0.5f, 0.55f, 80f, 1)]
	public void SongPickerSnapsToTheNearestPointOrOnePageOnAFlick(float from, float to, float speed, int song)
	{
		var snap = Picker(out var scroll, out var disco);
		scroll.horizontalNormalizedPosition = from;
		snap.OnDrag();
		scroll.horizontalNormalizedPosition = to;
		scroll.velocity = new Vector2(speed, 0);
		EngineLoop.Run(3f, 0.05f);
		Assert.Equal(song, disco.SelectedSong);
		Assert.Equal(song * 0.25f, scroll.horizontalNormalizedPosition, 4);
	}

	[Fact]
	public void SongPickerSnapsOnFocus()
	{
		var snap = Picker(out var scroll, out var disco);
		// SnapOnFocus(4) goes to the last screen, position 1.
		snap.SnapOnFocus(4);
		EngineLoop.Run(3f, 0.05f);
		Assert.Equal(4, disco.SelectedSong);
		Assert.Equal(1f, scroll.horizontalNormalizedPosition, 4);
	}

	[Fact]
	public void SongListReadsADifficultyFromTheShippedXmlAndLogsAnUnknownOne()
	{
		var db = Make<SongsDatabase>("SongsDatabase", d => d.songsAssetXml = Resources.Load<TextAsset>("Songs"));
		db.Load("Easy");
		Assert.Equal(5, db.songsList.Count);
		// The second Easy entry reads as name Song 2, index 1, stars 3, all as strings.
		Assert.Equal(new[] { "Song 2", "1", "3" }, new[] { "name", "index", "starsRequired" }.Select(k => db.songsList[1][k]));
		// An unknown difficulty leaves the previous five entries in place and logs a
		// NullReferenceException.
		db.Load("Unknown");
		Assert.Equal(5, db.songsList.Count);
		Assert.Contains(logs, l => l.Contains("NullReferenceException"));
	}

	[Fact]
	public void DiscoProjectorsTurnEachFrameAndSwingTowardNewRandomTargets()
	{
		var turner = Make<DiscoProjectorMove>("Projector", p => p.rotationY = 2f);
		var swing = Make<DiscoRotateProjectors>("Projectors", p => p.speed = 0.5f);
		EngineLoop.Run(1f, 0.25f);
		// Four frames of 0.25 s give 8 degrees, so the turn is 2 degrees per frame, not per
		// second.
		Assert.Equal(8f, turner.transform.eulerAngles.y, 3);
		Quaternion first = Quaternion.Euler(-15, 150, -180);
		// Speed 0.5 over 1 s reaches halfway from identity toward the first target.
		Assert.True(Quaternion.Angle(Quaternion.Lerp(Quaternion.identity, first, 0.5f), swing.transform.rotation) < 0.01f);

		EngineLoop.Run(1f, 0.25f);
		// At 2 s the first target is reached and becomes currentRotation. The next target is
		// Euler(-15, y, y) with y between 90 and 268.
		Assert.True(Quaternion.Angle(first, swing.currentRotation) < 0.01f);
		float y = (float)Math.Round(swing.toRotation.eulerAngles.y);
		Assert.InRange(y, 90f, 268f);
		Assert.True(Quaternion.Angle(Quaternion.Euler(-15f, y, y), swing.toRotation) < 0.01f);
		EngineLoop.Frame(0.25f);
		// One more 0.25 s frame at speed 0.5 moves 0.125 of the way to the new target.
		Assert.True(Quaternion.Angle(Quaternion.Lerp(first, swing.toRotation, 0.125f), swing.transform.rotation) < 0.01f);
	}
}
