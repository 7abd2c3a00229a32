/*
 * Colours the platforms of each generated scene in infinite mode, one batch at a time. Every batch
 * is treated as a column whose children are sorted into rows 1 to 7 by z position. Each row's
 * colour for floor, aboveFloor and tunnel tags lives in sceneColors, and is either kept from the
 * previous column, copied from a neighbour row, or randomised. A column counter switches between
 * normal colouring and checks or stripes patterns. Game start and restart reset rows and colours
 * and cancel any analysis that is still running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class WorldColorManager : MonoBehaviour
{
	public Transform leftMostObject;
	private float startPosition = 0;
	private int previousWorldID;
	/// <summary>
	/// Maps row to tag to colour. It is empty until the first infinite-mode start copies in the
	/// defaults.
	/// </summary>
	private Dictionary<int, Dictionary<string, Color>> sceneColors = new Dictionary<int, Dictionary<string, Color>> (7);

	/// <summary>
	/// Counts columns since the last random colour or mode change; the mode switches are measured
	/// against colorChangeThreshold.
	/// </summary>
	private int lastColorChangeColumn;
	private ColorMode colorMode;

	private Dictionary<int, List<GameObject>> rowToObject = new Dictionary<int, List<GameObject>> (7);
	/// <summary>
	/// Records whether each row held objects in the previous column, so a row can keep its colour
	/// across columns.
	/// </summary>
	private Dictionary<int, bool> rowPresent = new Dictionary<int, bool>(7);

	private object lockObject = new object ();
	private bool isAnalyzing = false;


	/// <summary>
	/// Static, and refilled by every instance's Awake.
	/// </summary>
	private static Dictionary<int, Dictionary<string, Color>> defaultSceneColors = new Dictionary<int, Dictionary<string, Color>> (7);
	private static readonly int colorChangeThreshold = 7;


	public enum ColorMode
	{
		NORMAL,
		CHECKS,
		STRIPES
	}

	private void Awake ()
	{
		// Row numbers are measured from this z value, so it must be read before any scene is
		// analysed.
		startPosition = leftMostObject.localPosition.z;
		populateMaps ();
		populateDefaultColorMap ();
		SceneGenerator.sceneGenerated += handleSceneGenerated;
		GameStateBroadcaster.gameStarted += handleGameStarted;
		GameStateBroadcaster.gameRestarted += handleGameStarted;
	}

	private void handleGameStarted ()
	{
		StopAllCoroutines ();
		isAnalyzing = false;
		if (GameStateBroadcaster.currentMode.Equals (GameStateBroadcaster.GameMode.INFINITE)) {
			populateMaps ();
			// Each inner dictionary is copied, so colour changes made during play never alter the
			// defaults.
			sceneColors = WorldColorManager.defaultSceneColors.ToDictionary (entry => entry.Key, entry => new Dictionary<string, Color> (entry.Value));
		}
	}

	private void populateDefaultColorMap ()
	{
		for (int i=1; i<=7; i++) {
			defaultSceneColors [i] = new Dictionary<string, Color> (3);
			// This requires CustomColorLoader.instance to hold at least four colours when Awake
			// runs.
			defaultSceneColors [i] [Constants.floorTag] = CustomColorLoader.instance.colors [3];
			defaultSceneColors [i] [Constants.aboveFloorTag] = CustomColorLoader.instance.colors [3];
			defaultSceneColors [i] [Constants.tunnelTag] = CustomColorLoader.instance.colors [3];
		}
	}

	private void populateMaps ()
	{
		for (int i=1; i<=7; i++) {
			rowPresent [i] = true;
		}
	}

	private void handleSceneGenerated (GameObject sceneObject)
	{
		if (GameStateBroadcaster.currentMode.Equals (GameStateBroadcaster.GameMode.INFINITE)) {
			StartCoroutine (analyzeColumns (sceneObject));
		}
	}

	IEnumerator analyzeColumns (GameObject sceneObject)
	{
		//coroutines share the main thread, where the lock never waits: a scene waits for the one before it
		while (isAnalyzing) {
			yield return null;
		}
		isAnalyzing = true;
		lock (lockObject) {
			// Each platform batch forms one column, and the row map is rebuilt from that batch's
			// children before the column is coloured.
			List<GameObject> platformBatches = WorldObjectCache.worldObjectCache [sceneObject.GetInstanceID ()].getWorldObjects ();
			foreach (GameObject platformBatch in platformBatches) {
				clearRowMap ();
				List<GameObject> immediateChildren = PlatformBatchCache.platformBatchCaches [platformBatch.GetInstanceID ()].getChildren ();
				foreach (GameObject immediateChild in immediateChildren) {
					addToRowMap (immediateChild);
				}
				yield return StartCoroutine (analyzeColumn ());
			}
		}
		isAnalyzing = false;
	}

	private void addToRowMap (GameObject colliderGameObject)
	{
		int row = getRow (colliderGameObject);
		if (!rowToObject.ContainsKey (row)) {
			rowToObject [row] = new List<GameObject> (5);
		}
		rowToObject [row].Add (colliderGameObject);
	}

	private void clearRowMap ()
	{
		rowToObject = new Dictionary<int, List<GameObject>> (7);
	}


	IEnumerator analyzeColumn ()
	{
		lastColorChangeColumn++;
		// Offsets run -3, 3, -2, 2, -1, 1, 0, which are rows 1, 7, 2, 6, 3, 5, 4 after the +4
		// shift. The work yields one frame per row.
		for (int i=3; i>=0; i--) {
			if (i != 0) {
				analyzeAndColorBlock (-i);
				yield return null;
			}
			analyzeAndColorBlock (i);
			yield return null;
		}
	}

	private void analyzeAndColorBlock (int i)
	{
		i = i + 4;
		if (rowToObject.ContainsKey (i)) {
			determineColor (i);
			colorObject (i);
			rowPresent [i] = true;
		} else {
			// An absent row is marked here, so in the next column it will take a neighbour's
			// colour or a random one rather than keep its own.
			rowPresent [i] = false;
		}
	}

	private void determineColor (int i)
	{
		// In checks mode, each row copies its neighbour toward the centre, which flips the
		// alternation every column. Example: rows A,B,A,B,A,B,A become B,A,B,A,B,A,B, with row 4
		// copying row 2's new A.
		if (colorMode == ColorMode.CHECKS) {
			if (lastColorChangeColumn > colorChangeThreshold) {
				colorMode = ColorMode.NORMAL;
				lastColorChangeColumn = 0;
			} else if (i > 4) {
				copyColor (i, i - 1);
			} else if (i < 4) {
				copyColor (i, i + 1);
			} else {
				copyColor (i, i - 2);
			}
		} else if (colorMode == ColorMode.STRIPES && lastColorChangeColumn > colorChangeThreshold) {
			colorMode = ColorMode.NORMAL;
			lastColorChangeColumn = 0;
		}
		if (colorMode == ColorMode.NORMAL) {
			if (lastColorChangeColumn < colorChangeThreshold) {
				if (rowPresent [i]) {
					return;
				} else if (rowToObject.ContainsKey (i - 1) && sceneColors.ContainsKey (i - 1)) {
					copyColor (i, i - 1);
				} else if (rowToObject.ContainsKey (i + 1) && (rowPresent [i + 1]) && sceneColors.ContainsKey (i + 1)) {
					copyColor (i, i + 1);
				} else {
					generateRandom (i);
					lastColorChangeColumn = 0;
				}
			} else {
				// Range excludes its upper bound, so this picks CHECKS or STRIPES. Row 1 gets a
				// random colour, row 2 a colour matching it, odd rows copy row 1 and even rows
				// copy row 2.
				colorMode = (ColorMode)UnityEngine.Random.Range ((int)(ColorMode.CHECKS), (int)(ColorMode.STRIPES + 1));
				CustomColor randomColor = generateRandom (1);
				generateRandom (2, randomColor);
				for (int i1=3; i1<=7; i1+=2) {
					copyColor (i1, 1);
				}
				for (int i2=4; i2<=7; i2+=2) {
					copyColor (i2, 2);
				}
				lastColorChangeColumn = 0;
			}
		}
	}

	private void copyColor (int toRow, int fromRow)
	{
		addToSceneColors (toRow, Constants.floorTag, sceneColors [fromRow] [Constants.floorTag]);
		addToSceneColors (toRow, Constants.aboveFloorTag, sceneColors [fromRow] [Constants.aboveFloorTag]);
		addToSceneColors (toRow, Constants.tunnelTag, sceneColors [fromRow] [Constants.tunnelTag]);
	}

	private CustomColor generateRandom (int row, CustomColor customColor = null)
	{
		CustomColor customAboveFloorColor = null;
		if (customColor == null) {
			customAboveFloorColor = CustomColor.generateRandomColor ();
		} else {
			customAboveFloorColor = customColor.getRandomMatchingColor ();
		}
		addToSceneColors (row, Constants.floorTag, customAboveFloorColor.getColor ());
		// Floor takes the base colour, while aboveFloor and tunnel each draw their own matching
		// colour; the base is returned so another row can match it.
		addToSceneColors (row, Constants.aboveFloorTag, customAboveFloorColor.getRandomMatchingColor ().getColor ());
		addToSceneColors (row, Constants.tunnelTag, customAboveFloorColor.getRandomMatchingColor ().getColor ());
		return customAboveFloorColor;
	}

	private void addToSceneColors (int row, string tag, Color color)
	{
		if (!sceneColors.ContainsKey (row)) {
			sceneColors [row] = new Dictionary<string, Color> (3);
		}
		sceneColors [row] [tag] = color;
	}

	private void colorObject (int currentIndex)
	{
		foreach (var gameObject in rowToObject[currentIndex]) {
			ColorChanger colorChanger = ColorChanger.getColorChanger (gameObject.GetInstanceID ());
			if (colorChanger == null) {
				continue;
			}
			// Objects whose tag has no colour for this row, or that have no registered
			// ColorChanger, are left as they are.
			if (sceneColors [currentIndex].ContainsKey (gameObject.tag)) {
				Color currentColor = sceneColors [currentIndex] [gameObject.tag];
				colorChanger.setColor (currentColor);
				colorChanger.refresh ();
			} else {
				continue;
			}
		}
	}

	private int getRow (GameObject worldGameobject)
	{
		float localZPosition = worldGameobject.transform.localPosition.z;
		float distanceFromStart = startPosition - localZPosition;
		// Example: start 10, local z 7 and z scale 1 give 3 rows, so row 4. The cast truncates
		// toward zero, so -0.5 also gives row 1.
		float numberOfRows = distanceFromStart / worldGameobject.transform.localScale.z;
		return (int)numberOfRows + 1;
	}

}
