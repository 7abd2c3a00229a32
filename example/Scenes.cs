// The two scenes and the prefabs, as the editor would hold them: blank placeholder content (no art,
// no sound), every inspector field set, components added in the script execution order.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

static class Scenes
{
	/// <summary>
	/// The tile edge and the spacing of rows and lanes: lane n sits at x = (n - 4) * 2, and row r
	/// at z = -(r - 1) * 2.
	/// </summary>
	const float tileSize = 2;
	/// <summary>
	/// Four corner points, given to the one tile mesh that each scene builds and shares.
	/// </summary>
	static readonly Vector3[] boxVertices = {
		new Vector3(-0.5f, -0.5f, -0.5f), new Vector3(0.5f, -0.5f, -0.5f), new Vector3(-0.5f, 0.5f, 0.5f), new Vector3(0.5f, 0.5f, 0.5f)
	};

	/// <summary>
	/// Every object starts at its parent's origin with no rotation, so callers set localPosition
	/// after this; the tag is only set when given, and activity is set after parenting.
	/// </summary>
	static GameObject make(string name, Transform parent = null, string tag = null, bool active = true)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.transform.parent = parent;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localRotation = Quaternion.identity;
		if (tag != null) gameObject.tag = tag;
		gameObject.SetActive(active);
		return gameObject;
	}

	static T add<T>(GameObject gameObject) where T : Component { return gameObject.AddComponent<T>(); }

	/// <summary>
	/// Returns the new component, through which callers reach the object's transform or gameObject.
	/// </summary>
	static T child<T>(string name, Transform parent, string tag = null, bool active = true) where T : Component
	{
		return add<T>(make(name, parent, tag, active));
	}

	static BoxCollider collider(GameObject gameObject, bool trigger)
	{
		BoxCollider box = add<BoxCollider>(gameObject);
		box.isTrigger = trigger;
		return box;
	}

	public static void logo()
	{
		GameObject camera = make("LogoCamera", null, "MainCamera");
		add<Camera>(camera).fieldOfView = 80;
		GameObject logo = make("Logo");
		// LogoScene receives the SpriteRenderer added on the same object.
		add<LogoScene>(logo).spriteRenderer = add<SpriteRenderer>(logo);
	}

	public static void game()
	{
		// Prefabs are registered before anything in the scene is built.
		prefabs();

		GameObject world = make("World");
		world.transform.localRotation = Quaternion.Euler(0, -90, 0);	// scenes run along x, towards the ship
		GameObject startScene = make("StartScene", world.transform);
		// The start scene holds no tiles: an end point 10 units along and a generation handler at
		// its origin, both triggers.
		GameObject sceneEnd = make("EndPoint", startScene.transform, Constants.sceneEndTag);
		sceneEnd.transform.localPosition = new Vector3(10, 0, 0);
		collider(sceneEnd, true);
		// LevelGenerationHandler's OnTriggerEnter asks SceneGenerator for the scene
		// WorldProgressionManager names next, so reaching this trigger builds the scene after the
		// start.
		LevelGenerationHandler defaultHandler = child<LevelGenerationHandler>("LevelGenerationHandler", startScene.transform);
		collider(defaultHandler.gameObject, true);
		Transform leftMost = make("LeftMost", startScene.transform).transform;
		leftMost.localPosition = Vector3.zero;

		GameObject ship = make("Ship", null, Constants.characterTag);
		Rigidbody shipBody = add<Rigidbody>(ship);
		collider(ship, false);
		make("Explosion", ship.transform, Constants.activeTag, false);
		// The booster's light, particles and ShipBooster are added only after the camera, further
		// down.
		GameObject booster = make("Booster", ship.transform);

		GameObject laneAssist = make("LaneAssist");
		Toggle laneAssistToggle = add<Toggle>(make("LaneAssistToggle"));

		add<DataStore>(make("DataStore"));
		CustomColorLoader colorLoader = add<CustomColorLoader>(make("CustomColorLoader"));
		// Six colours; matchingColors holds one entry for each, in the same order, listing the
		// indices of the colours that match it, e.g. entry 0 "1,2" pairs red with green and blue.
		colorLoader.colors = new List<Color> {
			new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(0.5f, 0.5f, 0.5f), new Color(1, 1, 0), new Color(0, 1, 1)
		};
		// CustomColorLoader reads matchingColors[i] for each colour, so this list needs at least
		// as many entries as colors.
		colorLoader.matchingColors = new List<string> { "1,2", "0,2", "0,1", "4,5", "3,5", "3,4" };
		MaterialColorCache materialCache = add<MaterialColorCache>(make("MaterialColorCache"));
		// One material per colour, in the same order, named after its colour.
		materialCache.colorMaterials = colorLoader.colors.ConvertAll(color => new Material { name = "Material " + color, color = color });
		add<TransitionHelper>(make("TransitionHelper"));
		GameObject sound = make("SoundManager");
		add<SoundManager>(sound);
		// One AudioSource per AudioEnum value on the same object, its clip set to the value's
		// name.
		foreach (AudioEnum clip in Enum.GetValues(typeof(AudioEnum))) add<AudioSource>(sound).clip = clip.ToString();
		Initializer initializer = add<Initializer>(make("Initializer"));
		initializer.laneAssistObject = laneAssist;
		initializer.laneAssistToggle = laneAssistToggle;
		// The listener drops the new value and hands over the toggle itself.
		laneAssistToggle.onValueChanged = on => initializer.setLaneAssist(laneAssistToggle);
		add<LevelDataHolder>(make("LevelDataHolder"));
		add<ObjectPooler>(make("ObjectPooler"));
		add<GameStateBroadcaster>(make("GameStateBroadcaster"));

		SceneGenerator generator = add<SceneGenerator>(make("SceneGenerator"));
		generator.mainWorldTransform = world.transform;
		generator.worldObject = world;
		add<RechargePlatformGenerator>(make("RechargePlatformGenerator"));
		add<WorldColorManager>(make("WorldColorManager")).leftMostObject = leftMost;
		add<WorldProgressionManager>(make("WorldProgressionManager")).defaultGenerationHandler = defaultHandler;
		GameObject deactivator = make("SceneDeactivator");
		// A trigger 20 units behind the origin on z.
		deactivator.transform.localPosition = new Vector3(0, 0, -20);
		collider(deactivator, true);
		add<SceneDeactivator>(deactivator).worldObject = world;
		add<WorldMover>(world);

		GameObject meter = make("EnergyMeter");
		// Ten lights, matching DataStore's default energySteps of 10, one per step; the background
		// and icon are tagged inactive.
		for (int i = 0; i < 10; i++) child<Image>("EnergyLight" + i, meter.transform, Constants.activeTag);
		child<Image>("EnergyBackground", meter.transform, Constants.inactiveTag);
		child<Image>("EnergyIcon", meter.transform, Constants.inactiveTag);
		add<EnergyMeter>(meter);
		// The failure window rests at y 100 when shown.
		add<GameEndManager>(make("GameEndManager")).gameFailureButton = window("FailureButton", "FailureWindow", new Vector3(0, 100, 0));
		add<PlayerBehaviourManager>(make("PlayerBehaviourManager"));
		add<ProgressMonitor>(make("ProgressMonitor"));
		add<CloudDataStore>(make("CloudDataStore"));
		add<AndroidBackButtonListener>(make("BackButton"));
		add<SensorManager>(make("SensorManager"));
		add<TouchDataInterpreter>(make("TouchDataInterpreter"));
		add<TouchTaskHandler>(make("TouchTaskHandler"));
		GameObject controlPanel = make("ControlPanel");
		controlPanel.transform.localPosition = new Vector3(0, -987, 0);
		ControlSelection controlSelection = add<ControlSelection>(controlPanel);
		controlSelection.sensorHighlight = child<Image>("SensorHighlight", controlPanel.transform);
		controlSelection.touchHighlight = child<Image>("TouchHighlight", controlPanel.transform);
		add<LevelSelector>(make("LevelSelector"));

		GameObject camera = make("MainCamera", null, "MainCamera");
		add<Camera>(camera);
		add<MainCamera>(camera);

		// MainCharacter's Awake fetches the Rigidbody, which the ship already got above.
		MainCharacter mainCharacter = add<MainCharacter>(ship);
		add<CharacterCollisionHandler>(ship);
		add<Light>(booster);
		add<ParticleSystem>(booster);
		add<ShipBooster>(booster);
		// Seven lane triggers: lane 1 at x -6, lane 4 at 0, lane 7 at 6, each given the ship's
		// body and MainCharacter.
		for (int lane = 1; lane <= 7; lane++) {
			RowAlignHelper helper = child<RowAlignHelper>("Lane" + lane, laneAssist.transform);
			helper.transform.localPosition = new Vector3((lane - 4) * tileSize, 0, 0);
			helper.spaceShipNavigator = shipBody;
			helper.mainCharacter = mainCharacter;
			collider(helper.gameObject, true);
		}

		GameObject stars = make("Stars");
		add<ParticleSystem>(stars);
		add<StarSpeedControl>(stars);
		add<FollowObject>(stars).objectToFollow = ship.transform;
		// Two stars at 20 on z and 3 up: Star1 at x -2 with positiveXAxis -1, and Star2 at x 2
		// with positiveXAxis 1.
		for (int i = 0; i < 2; i++) {
			GameObject star = make("Star" + (i + 1), stars.transform);
			star.transform.localPosition = new Vector3(i * 4 - 2, 3, 20);
			add<Rigidbody>(star);
			collider(star, true);
			StarResetter resetter = add<StarResetter>(star);
			resetter.positiveXAxis = i * 2 - 1;
			resetter.positiveYAxis = 1;
		}
		UI();
	}

	static WindowButton window(string button, string window, Vector3 visible)
	{
		Transform windowTransform = make(window).transform;
		// Hidden means 2000 below the shown position, e.g. shown (0, 100, 0) gives hidden (0,
		// -1900, 0); the window starts hidden.
		Vector3 invisible = visible + new Vector3(0, -2000, 0);
		windowTransform.localPosition = invisible;
		WindowButton windowButton = add<WindowButton>(make(button));
		windowButton.gameModeWindow = windowTransform;
		windowButton.visiblePosition = visible;
		windowButton.invisiblePosition = invisible;
		return windowButton;
	}

	static void UI()
	{
		// Its window parents the InfiniteButton and LevelMainButton below.
		WindowButton gameModeButton = window("GameModeButton", "GameModeWindow", new Vector3(0, 0, 0));

		GameObject highlight = make("EnergyHighlight");
		make("EnergyGlow", highlight.transform, Constants.activeTag, false);
		add<EnergyHighlight>(highlight);
		GameObject speedometer = make("Speedometer");
		for (int i = 0; i < 8; i++) child<Image>("SpeedLight" + i, speedometer.transform, Constants.activeTag);
		add<Speedometer>(speedometer);
		GameObject timer = make("Timer");
		child<Text>("TimerText", timer.transform, Constants.activeTag);
		add<TimerUI>(timer);
		GameObject distance = make("Distance");
		child<Text>("DistanceText", distance.transform, Constants.activeTag);
		add<DistanceUI>(distance);

		GameObject play = make("PlayButton");
		make("Menu", play.transform, Constants.activeTag);
		make("Restart", play.transform, Constants.activeTag);
		add<PlayButton>(play).windowButton = gameModeButton;
		add<InfiniteButton>(make("InfiniteButton", gameModeButton.gameModeWindow));
		LevelMainButton levelMain = add<LevelMainButton>(make("LevelMainButton", gameModeButton.gameModeWindow));
		levelMain.informationWindow = window("InformationButton", "InformationWindow", new Vector3(0, 50, 0));
		levelMain.levelSelectWindow = window("LevelSelectButton", "LevelWindow", new Vector3(0, 50, 0));
		// levelNumber runs from 0 to 2 while the names run from LevelButton1 to LevelButton3; each
		// button carries its own Toggle.
		for (int level = 0; level < 3; level++) {
			GameObject button = make("LevelButton" + (level + 1), levelMain.levelSelectWindow.gameModeWindow);
			LevelButton levelButton = add<LevelButton>(button);
			levelButton.levelNumber = level;
			levelButton.levelButtonToggle = add<Toggle>(button);
		}

		GameObject soundButton = make("SoundButton");
		// SoundOff is tagged inactive and SoundOn active.
		make("SoundOff", soundButton.transform, Constants.inactiveTag);
		make("SoundOn", soundButton.transform, Constants.activeTag);
		add<SoundControlButton>(soundButton);
		add<AchievementButton>(make("LeaderboardButton"));
		add<LinkButton>(make("LinkButton")).link = "https://example.com/";
		add<QuitButton>(make("QuitButton"));

		SwipeAnimator swipe = add<SwipeAnimator>(make("SwipeHint"));
		swipe.finger = make("Finger", swipe.transform);
		// The swipe hint moves between x -100 and 100 and returns without animation.
		swipe.targetPosition = new List<Vector3> { new Vector3(-100, 0, 0), new Vector3(100, 0, 0) };
		swipe.turnBackType = TransitionTurnBackType.WITHOUTANIMATION;
		RotateAnimation rotate = add<RotateAnimation>(make("RotateHint"));
		rotate.objectToAnimate = make("Phone", rotate.transform);
		// The rotate hint turns to 30 and 330 degrees on z.
		rotate.targetRotation = new List<Vector3> { new Vector3(0, 0, 30), new Vector3(0, 0, 330) };
		rotate.animationSpeed = 5;
		rotate.returnSpeed = 5;
	}

	// Prefabs under Resources "Prefabs/": the energy platform, the worlds and the level scenes.
	static void prefabs()
	{
		// The energy platform is inactive, carries the recharge tag and a trigger, and restores
		// PLAYER_ENERGY.
		GameObject energy = make("EnergyPlatform", null, Constants.rechargeTag, false);
		collider(energy, true);
		add<RechargePlatform>(energy).rechargeStatKey = PlayerStatKey.PLAYER_ENERGY;
		prefab(energy);

		// Eleven worlds, World0 to World10; columns cycle 3, 4, 5 with i, the seed is i, and all
		// have a handler.
		for (int i = 0; i <= 10; i++) {
			prefab(sceneObject("World" + i, 3 + i % 3, i, true));
		}
		// Scene counts 3, 4 and 5 match the counts Level.initialize gives Level1 to Level3, and
		// names such as Level1_0 match its levelID_index form.
		int[] levelScenes = { 3, 4, 5 };
		for (int level = 1; level <= levelScenes.Length; level++) {
			for (int i = 0; i < levelScenes[level - 1]; i++) {
				// The seed is i + level; only scenes before the last three get a handler: none in
				// Level1, scene 0 in Level2, and scenes 0 and 1 in Level3.
				GameObject scene = sceneObject("Level" + level + "_" + i, 3, i + level, i < levelScenes[level - 1] - 3);
				// The last scene of each level gets a RoadEnd trigger.
				if (i == levelScenes[level - 1] - 1) collider(child<RoadEndTrigger>("RoadEnd", scene.transform).gameObject, true);
				if (level == 1 && i == 0) {
					// a gate that opens a bonus path when passed, and goes back to the pool out of view
					add<Activator>(scene).targetGameObject = make("Bonus", scene.transform, null, false);
					collider(scene, true);
				}
				// Level1_1's root carries a WorldObject and a trigger.
				if (level == 1 && i == 1) {
					add<WorldObject>(scene);
					collider(scene, true);
				}
				// Level1_2 holds a HiddenPath trigger.
				if (level == 1 && i == 2) collider(child<ExplorerAchievementTrigger>("HiddenPath", scene.transform).gameObject, true);
				prefab(scene);
			}
		}
	}

	static void prefab(GameObject root)
	{
		// Each prefab is registered with the engine and in Resources under Constants.prefabPath
		// plus its name.
		Engine.makePrefab(root);
		Resources.add(Constants.prefabPath + root.name, root);
	}

	// A scene: columns of tiles (Platform0...) on up to seven rows, an end point and a generation
	// handler (not in a level's last three scenes: a level starts with three scenes, so the handler of
	// scene i asks for scene i + 3). Which rows hold a tile and what stands on it varies with the seed.
	static GameObject sceneObject(string name, int columns, int seed, bool withHandler)
	{
		// Scene roots start inactive.
		GameObject scene = make(name, null, null, false);
		add<WorldObjectCache>(scene);
		// One mesh per scene, shared by all its tiles.
		Mesh box = new Mesh { vertices = boxVertices };
		for (int column = 0; column < columns; column++) {
			GameObject batch = make("Platform" + column, scene.transform);
			batch.transform.localPosition = new Vector3(column * tileSize, 0, 0);
			add<PlatformBatchCache>(batch);
			for (int row = 1; row <= 7; row++) {
				// kind 0 leaves the row empty, 5 gives an above-floor tile, 7 a tunnel, and
				// anything else floor; e.g. seed 0, column 0: row 5 is above-floor and row 7 a
				// tunnel; seed 1, column 0, row 2: (7 + 0 + 2) % 9 = 0, so the row is empty.
				int kind = (seed * 7 + column * 3 + row) % 9;
				if (kind == 0) continue;
				string tag = kind == 5 ? Constants.aboveFloorTag : kind == 7 ? Constants.tunnelTag : Constants.floorTag;
				GameObject tile = make("Tile" + row, batch.transform, tag);
				// Floor tiles sit at height 0 and the others at 1; rows run from z 0 for row 1
				// back to z -12 for row 7.
				tile.transform.localPosition = new Vector3(0, tag == Constants.floorTag ? 0 : 1, -(row - 1) * tileSize);
				tile.transform.localScale = new Vector3(tileSize, 0.2f, tileSize);
				// Floor tiles are solid; above-floor and tunnel tiles are triggers.
				collider(tile, tag != Constants.floorTag);
				add<Renderer>(tile);
				add<MeshFilter>(tile).mesh = box;
				add<ColorChanger>(tile);
			}
		}
		GameObject end = make("EndPoint", scene.transform, Constants.sceneEndTag);
		// The end point lies just past the last column, e.g. 3 columns put it at x 6.
		end.transform.localPosition = new Vector3(columns * tileSize, 0, 0);
		collider(end, true);
		// The handler sits at the scene's origin.
		if (withHandler) collider(child<LevelGenerationHandler>("LevelGenerationHandler", scene.transform).gameObject, true);
		return scene;
	}
}
