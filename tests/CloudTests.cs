/*
 * Runs two data folders against one shared cloud folder: each run loads and saves the cloud slot.
 * The tests then compare storage.json, the decoded slot file and the printed lines to check that
 * counts and scores are merged, not overwritten. The second test keeps one process open while
 * another saves, so that the first one's save meets changed data.
 */
using System;
using System.Collections;
using System.Linq;
using GAMiniJSON;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class CloudTests
{
	/// <summary>
	/// A whole infinite run: the start, thousands of frames of play, two end-point triggers, then a
	/// collision with the start scene's end point that ends it.
	/// </summary>
	const string run = Host.startRun + "frames 2400\ntrigger SceneDeactivator World/World1/EndPoint\ntrigger SceneDeactivator World/World2/EndPoint\nframes 30\ncollide Ship World/StartScene/EndPoint\nframes 5\n";

	static string storage(string data) { return File.ReadAllText(Path.Combine(data, "storage.json")); }

	/// <summary>
	/// worldPersistenceMap is stored as a JSON string inside storage.json, so it is decoded twice:
	/// first the file, then that string, into a map whose whole numbers the tests read as long.
	/// </summary>
	static IDictionary counts(string data)
	{
		return (IDictionary)Json.Deserialize((string)((IDictionary)Json.Deserialize(storage(data)))["worldPersistenceMap"]);
	}

	[Fact]
	public void twoDevicesShareAndMergeTheirDataThroughTheCloud()
	{
		string cloud = Host.newFolder(), deviceA = Host.newFolder(), deviceB = Host.newFolder();
		string output = Host.run(run, deviceA, cloud);
		string highScore = Regex.Match(output, "Play Games: score (\\d+) reported to LEADERBOARD_MAXIMUM_POINTS_ID").Groups[1].Value;
		Assert.Contains("Play Games: cloud slot 0 saved", output);

		// B signs in, merges and plays a run in one session: the run counts on top of the merged data.
		output = Host.run(run.Replace(Host.boot, Host.boot + "state\n"), deviceB, cloud);
		Assert.Contains("Cloud data merged", output);
		// Adding state right after the boot prints B's high score after the merge but before B's
		// own run, so the first such line must equal A's.
		Assert.Equal("high score = " + highScore, Host.lines(output, "high score =")[0]);
		IDictionary countsOfA = counts(deviceA), countsOfB = counts(deviceB);
		Assert.Contains(1L, countsOfA.Values.Cast<long>());
		// B's counts hold its own run on top of A's merged counts, so none of them can be below
		// A's.
		foreach (string key in countsOfA.Keys) Assert.True((long)countsOfB[key] >= (long)countsOfA[key], key);
		Assert.Contains("\"sessionCount\": \"2\"", storage(deviceB));
		Assert.Equal(2L, Helpers.convertByteArrayToMap(File.ReadAllBytes(Path.Combine(cloud, "slot0.bin")))["sessionCount"]);

		output = Host.run(Host.boot + "state\n", deviceA, cloud);
		Assert.Contains("Cloud data merged", output);
		Assert.DoesNotContain("Cast failed", output);
		Assert.True(long.Parse(Host.last(output, "high score =")) >= long.Parse(highScore));
		IDictionary merged = counts(deviceA);
		// After A loads the cloud again, each count is the larger of the two devices' values, so
		// the merge keeps the maximum for each key.
		foreach (string key in merged.Keys) Assert.Equal(Math.Max((long)countsOfA[key], (long)countsOfB[key]), merged[key]);
	}

	[Fact]
	public void aSaveOverDataChangedSinceTheLoadIsMerged()
	{
		string cloud = Host.newFolder(), deviceA = Host.newFolder(), deviceB = Host.newFolder();
		Host.seed(deviceA, "{\"sessionCount\":\"7\",\"controlSelectNotFirstTime\":\"True\"}");
		Host.seed(deviceB, "{\"generatedSceneCount\":\"40\",\"controlSelectNotFirstTime\":\"True\"}");
		// A stays running after its load while B boots, plays and saves, so the slot that A loaded
		// has changed by the time A saves its own run.
		using (Process running = Host.start(deviceA, cloud)) {
			running.StandardInput.Write(Host.boot);
			running.StandardInput.Flush();
			while (!running.StandardOutput.ReadLine().Contains("Play Games: cloud slot 0 loaded")) { }
			Host.run(Host.boot + "call InfiniteButton onClick\nframes 5\ncollide Ship World/StartScene/EndPoint\nframes 5\n", deviceB, cloud);
			running.StandardInput.Write("frames 5\ncall InfiniteButton onClick\nframes 5\ncollide Ship World/StartScene/EndPoint\nframes 5\n");
			running.StandardInput.Close();
			string output = running.StandardOutput.ReadToEnd();
			running.WaitForExit();
			Assert.Contains("Play Games: cloud slot 0 conflict", output);
		}
		IDictionary slot = Helpers.convertByteArrayToMap(File.ReadAllBytes(Path.Combine(cloud, "slot0.bin")));
		// Both seeded values grew, B's 40 to 42 and A's 7 to 8, so the save after the conflict
		// kept the data of both devices.
		Assert.Equal(42L, slot["generatedSceneCount"]);
		Assert.Equal(8L, slot["sessionCount"]);
	}
}
