/*
 * Checks game classes directly in the test process. Tests create objects inside Engine.build,
 * advance time with Engine.frame, and read results through public calls or, where fields are
 * private, through reflection. The static constructor points Application.persistentDataPath at a
 * fresh folder before any test runs, so stored data starts empty. Tests that subscribe to static
 * events remove their handlers in finally blocks, so the handlers do not outlive the test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The rules the game rests on, run in this process on the engine stand-in.</summary>
public class RuleTests
{
	static RuleTests()
	{
		Application.persistentDataPath = Host.newFolder();
	}

	/// <summary>
	/// Advances the engine by count frames. A count of zero or less runs no frame.
	/// </summary>
	static void frames(int count) { for (int i = 0; i < count; i++) Engine.frame(); }

	[Fact]
	public void directionsFollowTheAngleBoundaries()
	{
		// With both points equal, the explicit angle decides the direction. 30 is still Right and
		// 31 is Up, 315 is still Down and 316 is Right again, so the boundaries at 30 and 315
		// belong to the sector below them.
		Assert.Equal(TouchDirection.Right, Helpers.getDirection(Vector2.zero, Vector2.zero, 30));
		Assert.Equal(TouchDirection.Up, Helpers.getDirection(Vector2.zero, Vector2.zero, 31));
		Assert.Equal(TouchDirection.Up, Helpers.getDirection(Vector2.zero, Vector2.zero, 150));
		Assert.Equal(TouchDirection.Left, Helpers.getDirection(Vector2.zero, Vector2.zero, 225));
		Assert.Equal(TouchDirection.Down, Helpers.getDirection(Vector2.zero, Vector2.zero, 315));
		Assert.Equal(TouchDirection.Right, Helpers.getDirection(Vector2.zero, Vector2.zero, 316));
		// Without an angle, the two points decide: a y change of -25 is Down, and an x change of
		// -25 with a y change of -5 is Left.
		Assert.Equal(TouchDirection.Down, Helpers.getDirection(new Vector2(5, 5), new Vector2(5, -20)));
		Assert.Equal(TouchDirection.Left, Helpers.getDirection(new Vector2(5, 5), new Vector2(-20, 0)));
	}

	[Fact]
	public void aMapGoesToBytesAndBack()
	{
		// Each value must survive the round trip with its type: 42L comes back as a long, the bool
		// as a bool, and the nested long map as a readable IDictionary.
		IDictionary map = new Dictionary<string, object> { { "score", 42L }, { "flag", true }, { "counts", new Dictionary<string, long> { { "World1_success", 3 } } } };
		IDictionary back = Helpers.convertByteArrayToMap(Helpers.convertMapToByteArray(map));
		Assert.Equal(42L, back["score"]);
		Assert.Equal(true, back["flag"]);
		Assert.Equal(3L, ((IDictionary)back["counts"])["World1_success"]);
	}

	[Fact]
	public void playerStatsKeepTheirLimitsTerminalValueAndEvents()
	{
		List<PlayerStat.PlayerStatState?> seen = new List<PlayerStat.PlayerStatState?>();
		PlayerStat.StatChanged listener = (stat, state) => { if (stat.getKey() == PlayerStatKey.PLAYER_GRAVITY) seen.Add(state); };
		PlayerStat.onStatChanged += listener;
		try {
			// The assertions treat this stat as running from 3 down to 0 in steps of 1, within
			// 0..3.
			PlayerStat energy = new PlayerStat(PlayerStatKey.PLAYER_GRAVITY, 1, 3, 0, 0, 3);
			Assert.Equal(PlayerStat.PlayerStatState.ValueOutofBounds, energy.incrementValueStep());
			Assert.True(energy.isMaximum());
			Assert.Equal(PlayerStat.PlayerStatState.ValueDecreased, energy.decrementValueSteps(2));
			Assert.Equal(PlayerStat.PlayerStatState.TerminalValue, energy.decrementValueStep());
			Assert.Equal(0, energy.getValue());
			energy.setValueToMax(false);
			// The four changes above must raise exactly three stat-changed events for this key.
			Assert.Equal(3, seen.Count);
			// A step past a terminal value that is also a limit still reports it.
			PlayerStat fuel = new PlayerStat(PlayerStatKey.PLAYER_GRAVITY, 2, 1, 0, 0, 3);
			Assert.Equal(PlayerStat.PlayerStatState.TerminalValue, fuel.decrementValueStep());
			Assert.Equal(0, fuel.getValue());

			// Inverted, an increment of step 2 lowers 10 to 8. Three decrement steps would give 8
			// + 6 = 14, past the maximum, so the value is clamped to 10 and ValueOutofBounds is
			// reported.
			PlayerStat inverted = new PlayerStat(PlayerStatKey.PLAYER_GRAVITY, 2, 10, null, 0, 10, true);
			Assert.Equal(PlayerStat.PlayerStatState.ValueDecreased, inverted.incrementValueStep());
			Assert.Equal(8, inverted.getValue());
			Assert.Equal(PlayerStat.PlayerStatState.ValueOutofBounds, inverted.decrementValueSteps(3));
			Assert.Equal(10, inverted.getValue());
			Assert.True(inverted.isMaximum());
			// A value below the minimum is clamped to 0.
			inverted.setValue(-5);
			Assert.Equal(0, inverted.getValue());
			Assert.True(inverted.isMinimum());
			// Made without a value, an inverted stat starts where resetStat puts it.
			Assert.Equal(10, new PlayerStat(PlayerStatKey.PLAYER_GRAVITY, 2, null, null, 0, 10, true).getValue());
		} finally {
			PlayerStat.onStatChanged -= listener;
		}
	}

	[Fact]
	public void cloudAndLocalDataMergeTakingTheLargerOfEach()
	{
		IDictionary local = new Dictionary<string, object> { { "a", 1L } };
		// When the cloud map is empty or the local map is null, the other map itself is returned,
		// the same instance and not a copy.
		Assert.Same(local, CloudDataListener.decideDataToUse(new Dictionary<string, object>(), local));
		Assert.Same(local, CloudDataListener.decideDataToUse(local, null));

		IDictionary cloud = new Dictionary<string, object> {
			{ "counts", new Dictionary<string, object> { { "x", 5L }, { "y", 1L }, { "z", 4L } } },
			{ "score", 10L }, { "ratio", 0.5 }, { "flag", true }, { "onlyCloud", 3L }
		};
		local = new Dictionary<string, object> {
			{ "counts", new Dictionary<string, object> { { "x", 2L }, { "y", 7L } } },
			{ "score", 30L }, { "ratio", 0.75 }, { "flag", false }, { "onlyLocal", false }
		};
		// Values are merged key by key, and the larger one wins. In counts, x takes 5 over 2, y
		// takes 7 over 1, and z keeps its cloud-only 4. The score takes 30 over 10, the ratio 0.75
		// over 0.5, and the flag true over false. Keys found on one side only are kept.
		IDictionary merged = CloudDataListener.decideDataToUse(cloud, local);
		IDictionary counts = (IDictionary)merged["counts"];
		Assert.Equal(new object[] { 5L, 7L, 4L }, new[] { counts["x"], counts["y"], counts["z"] });
		Assert.Equal(30L, merged["score"]);
		Assert.Equal(0.75, merged["ratio"]);
		Assert.Equal(true, merged["flag"]);
		Assert.Equal(3L, merged["onlyCloud"]);
		Assert.Equal(false, merged["onlyLocal"]);
	}

	/// <summary>
	/// Walks CustomColor.getColor by index until it returns the same instance. It has no other
	/// exit, so it may only be called with a registered colour.
	/// </summary>
	static int indexOf(CustomColor color)
	{
		for (int i = 0; ; i++) {
			if (CustomColor.getColor(i) == color) return i;
		}
	}

	[Fact]
	public void customColoursHaveIdsMatchesAndAnIndexRange()
	{
		CustomColor first = new CustomColor(new Color(0.25f, 0.5f, 0.75f, 1));
		CustomColor second = new CustomColor(new Color(0.1f, 0.2f, 0.3f, 1));
		// The ID joins the red, green, blue and alpha values with underscores, as the floats
		// print.
		Assert.Equal("0.25_0.5_0.75_1", first.getID());
		// Creating a CustomColor registers it, so looking up an equal Color returns the same
		// instance.
		Assert.Same(first, CustomColor.getColor(new Color(0.25f, 0.5f, 0.75f, 1)));
		Assert.Null(first.getRandomMatchingColor());
		int secondIndex = indexOf(second);
		// The list mixes a valid index, the index after it and -1. The assertion expects second to
		// come back.
		first.addMatchingColors(new List<int> { secondIndex, secondIndex + 1, -1 });
		Assert.Same(second, first.getRandomMatchingColor());
		// Matching is one-way: adding second to first's matches gives second no match.
		Assert.Null(second.getRandomMatchingColor());
		Assert.Null(CustomColor.getColor(secondIndex + 2));
		Assert.NotNull(CustomColor.generateRandomColor());
	}

	[Fact]
	public void touchesBecomeTapsSwipesOrCancellations()
	{
		List<string> seen = new List<string>();
		// Completed touches are recorded as type and direction; cancellations are recorded by name
		// only.
		TouchDataInterpreter.TouchEvent complete = touch => seen.Add(touch.getTouchType() + " " + touch.getTouchDirection());
		TouchDataInterpreter.TouchEvent cancelled = touch => seen.Add("cancelled");
		TouchDataInterpreter.OnTouchComplete += complete;
		TouchDataInterpreter.OnTouchCancelled += cancelled;
		try {
			Engine.build(() => new GameObject("Touch").AddComponent<TouchDataInterpreter>());
			// Each touch queues one input phase and runs one frame, so the interpreter sees every
			// phase in its own frame.
			Action<TouchPhase, float, float> touch = (phase, x, y) => { Input.addTouch(phase, new Vector2(x, y)); Engine.frame(); };
			touch(TouchPhase.Began, 100, 100);
			touch(TouchPhase.Ended, 105, 100);
			// Moves of 100 pixels from the centre give Left, Right, Up and Down in turn. A larger
			// y counts as Up.
			foreach (Vector2 end in new[] { new Vector2(0, 100), new Vector2(200, 100), new Vector2(100, 200), new Vector2(100, 0) }) {
				touch(TouchPhase.Began, 100, 100);
				touch(TouchPhase.Moved, end.x, end.y);
				touch(TouchPhase.Ended, end.x, end.y);
			}
			touch(TouchPhase.Began, 100, 100);
			touch(TouchPhase.Moved, 0, 100);
			// A real 3.1-second wait before release turns the final left swipe into a
			// cancellation. A 5-pixel move earlier counts as a tap with no direction.
			System.Threading.Thread.Sleep(3100);
			touch(TouchPhase.Ended, 0, 100);
			Assert.Equal(new[] { "Tap None", "Swipe Left", "Swipe Right", "Swipe Up", "Swipe Down", "cancelled" }, seen);
		} finally {
			TouchDataInterpreter.OnTouchComplete -= complete;
			TouchDataInterpreter.OnTouchCancelled -= cancelled;
		}
	}

	[Fact]
	public void storedValuesLoadWithTheirDefaultsWhenMissingOrMalformed()
	{
		// Missing keys load as false, 0 or an empty dictionary.
		DataManager data = DataManager.instance;
		Assert.False(data.loadBoolData("missing"));
		Assert.Equal(0, data.loadIntData("missing"));
		Assert.Equal(0, data.loadLongData("missing"));
		Assert.Equal(0, data.getData<long>("missing"));
		Assert.Empty(data.loadDictionaryData("missing"));
		// A string that parses as none of the types must also load as the defaults.
		Soomla.KeyValueStorage.SetValue("malformed", "not a value");
		Assert.False(data.loadBoolData("malformed"));
		Assert.Equal(0, data.loadIntData("malformed"));
		Assert.Equal(0f, data.loadFloatData("malformed"));
		Assert.Empty(data.loadDictionaryData("malformed"));
		// A saved dictionary reads back with long values.
		data.saveData("levels", new Dictionary<string, long> { { "Level1", 5 } });
		Assert.Equal(5L, data.loadDictionaryData("levels")["Level1"]);

		// After setMap, getData and the loaders read the given values, nested map included. The
		// key written straight through KeyValueStorage is not in the map.
		data.setMap(new Dictionary<string, object> { { "merged", 9L }, { "mergedMap", new Dictionary<string, object> { { "k", 2L } } } });
		Assert.Equal(9L, data.getData<long>("merged"));
		Assert.False(data.getMap().Contains("malformed"));
		Assert.Equal(9, data.loadLongData("merged"));
		Assert.Equal(2L, data.loadDictionaryData("mergedMap")["k"]);
	}

	[Fact]
	public void worldsSortByTheirSuccessRatio()
	{
		World.initialize();
		List<World> worlds = World.getWorlds(WorldDifficulty.LOW);
		// A fresh world's ratio is 0.
		Assert.Equal(0, worlds[0].getSuccessRatio());
		World better = worlds[0], worse = worlds[1];
		better.incrementSuccessCount();
		better.incrementSuccessCount();
		better.incrementFailureCount();
		worse.incrementFailureCount();
		// Two successes and one failure give 2/3. The other world, with one failure, has 0.
		Assert.Equal(2f / 3, better.getSuccessRatio());
		// sortDifficulties is an enumerator, so draining it runs the whole sort at once. The lower
		// ratio then comes first.
		IEnumerator sorting = World.sortDifficulties(0);
		while (sorting.MoveNext()) { }
		Assert.Same(worse, World.getWorlds(WorldDifficulty.LOW)[0]);
		Assert.Same(better, World.getWorlds(WorldDifficulty.LOW)[1]);
		// World0 is the tutorial world.
		Assert.Equal(WorldDifficulty.TUTORIAL, World.getWorld("World0").getDifficulty());
	}

	[Fact]
	public void levelsEndAfterTheirLastSceneAndKeepOnlyABetterHighScore()
	{
		Level.initialize();
		Level level = Level.allLevels[0];
		// Index 2 is still inside the first level, and 3 gives -1, the end of the level.
		Assert.Equal(2, level.getNextWorld(2));
		Assert.Equal(-1, level.getNextWorld(3));
		Assert.True(level.saveNewHighScore(50));
		// Only a strictly higher score is kept: an equal 50 and a lower 20 are both refused.
		Assert.False(level.saveNewHighScore(50));
		Assert.False(level.saveNewHighScore(20));
		Assert.Equal(50, level.currentHighScore);
		// Reloading still gives 50, so the accepted score was stored.
		Level.restoreHighScores();
		Assert.Equal(50, Level.allLevels[0].currentHighScore);
	}

	[Fact]
	public void aNameRegisteredTwiceIsPooledOnce()
	{
		Engine.build(() => {
			GameObject prefab = new GameObject("Twice");
			Engine.makePrefab(prefab);
			// The prefab is loadable under Constants.prefabPath plus its name.
			Resources.add(Constants.prefabPath + "Twice", prefab);
		});
		new SerializableGO("Twice", 5);
		new SerializableGO("Twice", 2);
		// Registrations whose prefab does not load are dropped, so only loadable names reach the
		// pooler.
		SerializableGO.getAllInstances().RemoveAll(registration => Resources.Load(Constants.prefabPath + registration.name) == null);
		// The second registration under the same name must not add an entry.
		Assert.Single(SerializableGO.getAllInstances().FindAll(registration => registration.name == "Twice"));
		ObjectPooler pooler = null;
		Engine.build(() => pooler = new GameObject("Pooler").AddComponent<ObjectPooler>());
		GameObject first = pooler.requestGameObject("Twice"), second = pooler.requestGameObject("Twice");
		// Two requests give separate objects, named as registered and without a clone suffix.
		Assert.NotSame(first, second);
		Assert.Equal("Twice", first.name);
	}

	[Fact]
	public void transitionsTurnBackWithOrWithoutAnimation()
	{
		MonoBehaviour runner = null;
		Transform target = null;
		Engine.build(() => {
			if (TransitionHelper.instance == null) new GameObject("Transitions").AddComponent<TransitionHelper>();
			runner = new GameObject("Runner").AddComponent<NewBehaviourScript>();
			target = new GameObject("Target").transform;
		});
		// Runs one scale transition towards 2 and records localScale after each of 120 frames.
		Func<TransitionTurnBackType, List<Vector3>> animate = turnBack => {
			List<TransitionData> data = new List<TransitionData> {
				new TransitionData(new Vector3(2, 2, 2), target, target.GetInstanceID(), turnBack, "scale" + turnBack, TransitionType.SCALE, 20f, 5f)
			};
			List<Vector3> scales = new List<Vector3>();
			runner.StartCoroutine(TransitionHelper.instance.doAnimations(data));
			for (int i = 0; i < 120; i++) {
				Engine.frame();
				scales.Add(target.localScale);
			}
			return scales;
		};
		List<Vector3> none = animate(TransitionTurnBackType.NONE);
		// Without a turn-back, the scale ends at 2.
		Assert.Equal(2, none[119].x);
		// The same target is reused, so its scale goes back to 1 before each run.
		target.localScale = Vector3.one;
		List<Vector3> jump = animate(TransitionTurnBackType.WITHOUTANIMATION);
		Assert.Contains(jump, scale => scale.x > 1.99f);
		Assert.Equal(1, jump[119].x);
		// From the first frame at 2 onward, WITHOUTANIMATION shows no value between 1.01 and 1.99.
		// The scale jumps straight back to 1.
		Assert.DoesNotContain(jump.GetRange(jump.FindIndex(scale => scale.x > 1.99f), 120 - jump.FindIndex(scale => scale.x > 1.99f)), scale => scale.x > 1.01f && scale.x < 1.99f);
		target.localScale = Vector3.one;
		List<Vector3> back = animate(TransitionTurnBackType.WITHANIMATION);
		Assert.Equal(1, back[119].x);
		// WITHANIMATION passes through values between 1.1 and 1.9 after reaching 2, so it eases
		// back.
		Assert.Contains(back.GetRange(back.FindIndex(scale => scale.x > 1.99f), 120 - back.FindIndex(scale => scale.x > 1.99f)), scale => scale.x > 1.1f && scale.x < 1.9f);
	}

	[Fact]
	public void transitionsEndWhenStoppedOrSharingAMutexOrMetFromAnOddStart()
	{
		MonoBehaviour runner = null;
		Transform first = null, second = null, stopped = null, phone = null;
		GameObject sprites = null;
		UnityEngine.UI.Text counter = null;
		Engine.build(() => {
			if (TransitionHelper.instance == null) new GameObject("Transitions").AddComponent<TransitionHelper>();
			runner = new GameObject("Runner").AddComponent<NewBehaviourScript>();
			first = new GameObject("First").transform;
			second = new GameObject("Second").transform;
			stopped = new GameObject("Stopped").transform;
			phone = new GameObject("Phone").transform;
			sprites = new GameObject("Sprites");
			new GameObject("Left").AddComponent<SpriteRenderer>().transform.parent = sprites.transform;
			new GameObject("Right").AddComponent<SpriteRenderer>().transform.parent = sprites.transform;
			counter = new GameObject("Counter").AddComponent<UnityEngine.UI.Text>();
		});
		TransitionHelper helper = TransitionHelper.instance;
		// The sprite group is loaded so that one colour transition drives both child renderers.
		helper.loadSpriteRenderers(new List<GameObject> { sprites });
		List<string> ended = new List<string>();
		// Waits for doAnimations to finish, then records the transition's name.
		IEnumerator wait(TransitionData datum, string name) { yield return runner.StartCoroutine(helper.doAnimations(new List<TransitionData> { datum })); ended.Add(name); }
		Action<string, TransitionData> start = (name, datum) => runner.StartCoroutine(wait(datum, name));

		// Two objects under one mutex name, the second started while the first runs
		start("first", new TransitionData(new Vector3(2, 2, 2), first, first.GetInstanceID(), TransitionTurnBackType.NONE, "shared", TransitionType.SCALE, 20f, 5f));
		frames(5);
		// The second transition shares the "shared" mutex name and starts five frames into the
		// first. Both must still end.
		start("second", new TransitionData(new Vector3(0, 5, 0), second, second.GetInstanceID(), TransitionTurnBackType.NONE, "shared", TransitionType.POSITION, 5f, 5f));
		// Transitions stopped while they run, one of them on two renderers
		start("stopped", new TransitionData(new Vector3(3, 3, 3), stopped, stopped.GetInstanceID(), TransitionTurnBackType.NONE, "stopped", TransitionType.SCALE, 5f, 5f));
		start("colours", new TransitionData(new Color(0, 0, 0, 1), sprites, sprites.GetInstanceID(), TransitionTurnBackType.NONE, "colours", 1f, 1f));
		// A negative angle, and a count from an empty text
		start("rotation", new TransitionData(new Vector3(0, 0, -30), phone, phone.GetInstanceID(), TransitionTurnBackType.NONE, "rotation", TransitionType.ROTATION, 5f, 5f));
		start("counter", new TransitionData(50L, counter, counter.GetInstanceID(), TransitionTurnBackType.NONE, "counter", TransitionType.COUNTER, 20f, 20f));
		frames(5);
		helper.stopAnimation(stopped.GetInstanceID());
		helper.stopAnimation(sprites.GetInstanceID());
		// The colours are captured right after the stop. 300 later frames must leave them
		// unchanged.
		Color[] colours = Array.ConvertAll(sprites.GetComponentsInChildren<SpriteRenderer>(), renderer => renderer.color);
		frames(300);
		Assert.Equal(colours, Array.ConvertAll(sprites.GetComponentsInChildren<SpriteRenderer>(), renderer => renderer.color));
		// Sorting the names makes the order in which the six transitions finish irrelevant. All
		// six must end within the frames run.
		Assert.Equal(new[] { "colours", "counter", "first", "rotation", "second", "stopped" }, ended.OrderBy(name => name));
	}

	[Fact]
	public void aColourRowCopiesItsNeighbourWhenItHasOne()
	{
		WorldColorManager manager = null;
		Engine.build(() => {
			// The loader is built only if none exists, with four colours and their matching lists.
			if (CustomColorLoader.instance == null) {
				CustomColorLoader loader = new GameObject("Colours").AddComponent<CustomColorLoader>();
				loader.colors = new List<Color> { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(0.5f, 0.5f, 0.5f) };
				loader.matchingColors = new List<string> { "1", "2", "0", "0" };
			}
			manager = new GameObject("ColourManager").AddComponent<WorldColorManager>();
			manager.leftMostObject = new GameObject("LeftMost").transform;
		});
		// sceneColors, rowToObject, rowPresent and determineColor are private, so they are read
		// and called through reflection.
		BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
		Func<string, object> field = name => typeof(WorldColorManager).GetField(name, flags).GetValue(manager);
		Action<int> determineColor = row => typeof(WorldColorManager).GetMethod("determineColor", flags).Invoke(manager, new object[] { row });
		Dictionary<int, Dictionary<string, Color>> colors = (Dictionary<int, Dictionary<string, Color>>)field("sceneColors");
		Dictionary<int, List<GameObject>> rows = (Dictionary<int, List<GameObject>>)field("rowToObject");
		Dictionary<int, bool> present = (Dictionary<int, bool>)field("rowPresent");
		Color red = new Color(1, 0, 0);
		colors[3] = new Dictionary<string, Color> { { Constants.floorTag, red }, { Constants.aboveFloorTag, red }, { Constants.tunnelTag, red } };
		Color blue = new Color(0, 0, 1);
		colors[5] = new Dictionary<string, Color> { { Constants.floorTag, blue }, { Constants.aboveFloorTag, blue }, { Constants.tunnelTag, blue } };
		rows[3] = new List<GameObject>();
		rows[5] = new List<GameObject>();
		present[4] = false;
		// Row 4 has red row 3 below it and blue row 5 above it, and it takes red, so the lower
		// neighbour is preferred.
		determineColor(4);
		Assert.Equal(red, colors[4][Constants.floorTag]);
		present[2] = false;
		// Row 1 has no entry, so row 2 copies its upper neighbour, row 3.
		determineColor(2);
		Assert.Equal(red, colors[2][Constants.tunnelTag]);
		present[7] = false;
		// Row 7 has no neighbour at 6 or 8, yet it must still get a colour entry.
		determineColor(7);
		Assert.True(colors.ContainsKey(7));
	}
}
