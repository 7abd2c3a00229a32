/*
 * Builds the infinite-mode worlds from worldTable and tracks how often each was passed or failed.
 * initialize makes one World per table entry, with the id Constants.prefabWorldPrefix plus its
 * index, and groups the worlds by difficulty. It registers a pool of poolSize instances for each
 * world with SerializableGO, then restores the counts. The counts are stored through DataManager
 * as one dictionary under WORLD_PERSISTENCE_MAP, keyed by id plus a suffix. Each difficulty's list
 * is ordered from lowest to highest success ratio. initialize must run before any lookup, and
 * DataManager.instance must exist when it runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The worlds of infinite mode: each a prefab "World" + number with its difficulty, and how often
/// the player has passed it or failed in it.
/// </summary>
public class World {
	//World0 is the tutorial; the others two a difficulty
	private static readonly WorldDifficulty[] worldTable = {
		WorldDifficulty.TUTORIAL,
		WorldDifficulty.VERYLOW, WorldDifficulty.VERYLOW,
		WorldDifficulty.LOW, WorldDifficulty.LOW,
		WorldDifficulty.MEDIUM, WorldDifficulty.MEDIUM,
		WorldDifficulty.HIGH, WorldDifficulty.HIGH,
		WorldDifficulty.VERYHIGH, WorldDifficulty.VERYHIGH
	};
	private const int poolSize = 3;
	private const string successSuffix = "_success", failureSuffix = "_failure";

	private static Dictionary<string, World> worlds = new Dictionary<string, World>();
	private static Dictionary<WorldDifficulty, List<World>> difficultyWorlds = new Dictionary<WorldDifficulty, List<World>>();

	private readonly string id;
	private readonly WorldDifficulty difficulty;
	private long successCount;
	private long failureCount;
	/// <summary>
	/// -1 means no index is set; resetLastGenerationIndex restores this value.
	/// </summary>
	private int lastGenerationIndex = -1;

	private World(string id, WorldDifficulty difficulty) {
		this.id = id;
		this.difficulty = difficulty;
	}

	public static void initialize() {
		// Fresh dictionaries mean that a repeated initialize rebuilds the worlds rather than
		// appending duplicates to each difficulty list.
		worlds = new Dictionary<string, World>();
		difficultyWorlds = new Dictionary<WorldDifficulty, List<World>>();
		for(int i = 0; i < worldTable.Length; i++) {
			// The table index picks the difficulty; for example, index 3 gives the id prefix + "3"
			// with difficulty LOW.
			World world = new World(Constants.prefabWorldPrefix + i, worldTable[i]);
			worlds[world.id] = world;
			if(!difficultyWorlds.ContainsKey(world.difficulty)) {
				difficultyWorlds[world.difficulty] = new List<World>();
			}
			difficultyWorlds[world.difficulty].Add(world);
			// The constructor registers itself in SerializableGO's static list. A repeated
			// initialize replaces the entry with the same name rather than adding another.
			new SerializableGO(world.id, poolSize);
		}
		restorePersistenceMap();
	}

	public static void restorePersistenceMap() {
		IDictionary persistenceMap = DataManager.instance.loadDictionaryData(DataKey.WORLD_PERSISTENCE_MAP);
		foreach(World world in worlds.Values) {
			world.successCount = getCount(persistenceMap, world.id + successSuffix);
			world.failureCount = getCount(persistenceMap, world.id + failureSuffix);
		}
		foreach(WorldDifficulty worldDifficulty in difficultyWorlds.Keys.ToList()) {
			sortDifficulty(worldDifficulty);
		}
	}

	private static long getCount(IDictionary persistenceMap, string key) {
		// A missing map or a missing key counts as 0. Convert.ToInt64 accepts whichever numeric
		// type the stored value is loaded back as.
		return persistenceMap != null && persistenceMap.Contains(key) ? Convert.ToInt64(persistenceMap[key]) : 0;
	}

	public static void savePersistenceMap() {
		// All counts go into one map, two keys per world, such as id + "_success" and id +
		// "_failure", and the map is saved in a single call.
		IDictionary persistenceMap = new Dictionary<string, long>();
		foreach(World world in worlds.Values) {
			persistenceMap[world.id + successSuffix] = world.successCount;
			persistenceMap[world.id + failureSuffix] = world.failureCount;
		}
		DataManager.instance.saveData<IDictionary>(DataKey.WORLD_PERSISTENCE_MAP, persistenceMap);
	}

	/// <summary>
	/// Sorts each difficulty's worlds by success ratio, waiting waitGap seconds between difficulties.
	/// </summary>
	public static IEnumerator sortDifficulties(float waitGap) {
		foreach(WorldDifficulty worldDifficulty in difficultyWorlds.Keys.ToList()) {
			sortDifficulty(worldDifficulty);
			// The wait comes after each difficulty, so a coroutine with waitGap 0.5 spreads six
			// difficulties over about three seconds.
			yield return new WaitForSeconds(waitGap);
		}
	}

	private static void sortDifficulty(WorldDifficulty worldDifficulty) {
		// OrderBy is stable, so worlds with equal ratios keep their previous order. The sorted
		// list replaces the old one, so a list already returned by getWorlds keeps the order it
		// had.
		difficultyWorlds[worldDifficulty] = difficultyWorlds[worldDifficulty].OrderBy(world => world.getSuccessRatio()).ToList();
	}

	public static World getWorld(string id) {
		// An unknown id throws KeyNotFoundException rather than returning null.
		return worlds[id];
	}

	/// <summary>
	/// The worlds of a difficulty, least successful first.
	/// </summary>
	public static List<World> getWorlds(WorldDifficulty worldDifficulty) {
		return difficultyWorlds[worldDifficulty];
	}

	public static World getRandomWorld(WorldDifficulty worldDifficulty) {
		List<World> difficultyList = difficultyWorlds[worldDifficulty];
		// The int overload of Random.Range excludes its maximum, so any index from 0 to Count - 1
		// can be picked.
		return difficultyList[UnityEngine.Random.Range(0, difficultyList.Count)];
	}

	public string getID() {
		return id;
	}

	public WorldDifficulty getDifficulty() {
		return difficulty;
	}

	public float getSuccessRatio() {
		long total = successCount + failureCount;
		// With 3 successes and 1 failure the ratio is 0.75. A world that was never played gives 0,
		// so it sorts with worlds that were never passed.
		return total == 0 ? 0 : (float)successCount / total;
	}

	public void incrementSuccessCount() {
		successCount++;
	}

	public void incrementFailureCount() {
		failureCount++;
	}

	public void setLastGenerationIndex(int lastGenerationIndex) {
		this.lastGenerationIndex = lastGenerationIndex;
	}

	public void resetLastGenerationIndex() {
		lastGenerationIndex = -1;
	}
}
