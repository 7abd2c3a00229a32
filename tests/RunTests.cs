/*
 * Runs full games through Host.run. Each script starts from Host.startRun, or from Host.boot plus
 * a start command, and then passes frames, touches, tilts, triggers and collisions. The assertions
 * read stats, ship position, scene lists and log lines from the output. Where a data folder is
 * passed to Host.run or Host.seed, a later run reads the values stored by the earlier one.
 */
using System.IO;
using System.Linq;
using Xunit;

public class RunTests
{
	/// <summary>
	/// Takes the value of the last scene-list line and splits it into scene names.
	/// </summary>
	static string[] scenes(string output) { return Host.last(output, "scenes =").Split(' '); }

	[Fact]
	public void infiniteRunMovesCountsAndGeneratesAndRemovesScenes()
	{
		string output = Host.run(Host.startRun + "frames 600\nstate\ntrigger World/StartScene/LevelGenerationHandler Ship\nframes 2\nstate\n");
		// 600 frames must show 10 on both the time stat and the timer text.
		Assert.True(Host.number(output, "stat PLAYER_DISTANCE =") > 1);
		Assert.Equal("10", Host.last(output, "stat PLAYER_TIME ="));
		Assert.Equal("10", Host.last(output, "text TimerText ="));
		string[] started = scenes(output);
		// After one generation trigger, the start scene is followed by three scenes, each World1
		// or World2.
		Assert.Equal(4, started.Length);
		Assert.All(started.Skip(1), scene => Assert.Matches("^World[12]$", scene));

		// Every tile of both start scenes is coloured; the second of two alike scenes is found once the first is gone.
		string tiles = string.Concat(from world in new[] { 1, 2 } from column in Enumerable.Range(0, 5) from row in Enumerable.Range(1, 7) select "show World/World" + world + "/Platform" + column + "/Tile" + row + "\n");
		output = Host.run(Host.startRun + "frames 300\n" + tiles + "trigger SceneDeactivator World/World1/EndPoint\ntrigger SceneDeactivator World/World2/EndPoint\nframes 60\nstate\n" + tiles);
		// Both scenes are deactivated and 60 frames pass, so fewer than three scenes remain.
		Assert.True(scenes(output).Length < 3, output);
		Assert.InRange(Host.lines(output, "Tile").Length, 50, 60);
		// Each tile line must have its own material line, so every shown tile is coloured.
		Assert.Equal(Host.lines(output, "Tile").Length, Host.lines(output, "  Renderer: material Material RGBA").Length);
	}

	[Fact]
	public void aRechargePlatformReplacesAFloorEveryFifteenColumns()
	{
		// Five generation triggers, 20 frames apart. The recharge platform is inactive before them
		// and active somewhere after them.
		string generate = string.Concat(Enumerable.Repeat("trigger World/StartScene/LevelGenerationHandler Ship\nframes 20\n", 5));
		string output = Host.run(Host.startRun + "show EnergyPlatform\n" + generate + "show EnergyPlatform\n");
		Assert.Contains("EnergyPlatform: active False", output);
		Assert.Contains("EnergyPlatform: active True (in hierarchy True)", output);
	}

	[Fact]
	public void touchSwipesSteerTheShipAndTiltDoesNot()
	{
		// Without tilt control, a tilt of 0.8 leaves the ship at 0. A swipe to the left moves it
		// below 0, and a later swipe to the right moves it back up.
		string output = Host.run(Host.startRun + "tilt 0.8\nframes 10\nstate\ntilt 0\ntouch began 500 500\ntouch moved 400 500\nframes 3\nstate\ntouch began 500 500\ntouch moved 700 500\nframes 3\nstate\n");
		string[] positions = Host.lines(output, "ship position");
		float tilted = Host.number(positions[0], "ship position = ("), left = Host.number(positions[1], "ship position = ("), right = Host.number(positions[2], "ship position = (");
		Assert.Equal(0, tilted);
		Assert.True(left < 0, output);
		Assert.True(right > left, output);
	}

	[Fact]
	public void laneAssistPullsTheShipTowardItsLaneOnlyWhenOn()
	{
		// Tilt control is chosen, and the ship is tilted by 0.2 for 40 frames after entering
		// Lane6.
		string steer = "call Initializer setControlType true\ntrigger Lane6 Ship\ntilt 0.2\nframes 40\nstate\n";
		string output = Host.run(Host.startRun + steer);
		Assert.Contains("No contact", output);
		float without = Host.number(output, "ship position = (");
		float with = Host.number(Host.run(Host.startRun + "toggle LaneAssistToggle\n" + steer), "ship position = (");
		// With lane assist on, the ship ends more than one unit further along than without it.
		Assert.True(with > without + 1, with + " " + without);
	}

	[Fact]
	public void swipingOnTheSpeedometerChangesSpeedGaugeStarsAndBooster()
	{
		// A 150-pixel rightward swipe over the speedometer changes the speed, not the ship's
		// position. A later leftward swipe elsewhere steers the ship.
		string output = Host.run(Host.startRun + "call Speedometer onPointerEnter\ntouch began 500 500\ntouch moved 650 500\ntouch ended 650 500\nframes 2\nstate\nshow Speedometer/SpeedLight6\nshow Speedometer/SpeedLight7\nshow Star1\nshow Booster\nshow Stars\n"
			+ "touch began 500 800\ntouch moved 300 800\ntouch ended 300 800\nframes 2\nstate\n");
		// After the swipe, the speed stat must read 35.
		Assert.Equal("35", Host.last(output, "stat PLAYER_SPEED ="));
		string[] positions = Host.lines(output, "ship position");
		Assert.Equal(0, Host.number(positions[0], "ship position = ("));
		Assert.True(Host.number(positions[1], "ship position = (") < 0, output);
		Assert.Contains("SpeedLight6: active True", output);
		// Speed light 6 is lit and light 7 is not.
		Assert.Matches("SpeedLight6: [^\n]*\n  Image: [^\n]*enabled True", output);
		Assert.Matches("SpeedLight7: [^\n]*\n  Image: [^\n]*enabled False", output);
		Assert.Contains("Rigidbody: velocity (-0.88, 0.88, -7.00)", output);
		Assert.Contains("startSize 0.975", output);
		Assert.Contains("playbackSpeed 0.875", output);
	}

	[Fact]
	public void energyDrainsARechargeRefillsItAndEmptyEndsTheRun()
	{
		string generate = string.Concat(Enumerable.Repeat("trigger World/StartScene/LevelGenerationHandler Ship\nframes 20\n", 5));
		// 1000 frames drain energy, the platform trigger refills it, and 3000 more frames empty
		// it.
		string output = Host.run(Host.startRun + generate + "frames 1000\nstate\nshow EnergyMeter/EnergyLight9\ntrigger EnergyPlatform Ship\nframes 2\nstate\nshow EnergyHighlight/EnergyGlow\nshow EnergyMeter\nframes 3000\nstate\n");
		string[] energy = Host.lines(output, "stat PLAYER_ENERGY");
		// The first reading must be below full, so the top energy light is off.
		Assert.NotEqual("stat PLAYER_ENERGY = 10", energy[0]);
		Assert.Contains("EnergyLight9: active False", output);
		Assert.Equal("stat PLAYER_ENERGY = 10", energy[1]);
		Assert.Contains("Sound: ENERGY_REFILL plays", output);
		Assert.Contains("EnergyGlow: active True", output);
		// Just after the refill, the meter's scale starts with 1.0 or 1.1.
		Assert.Matches("EnergyMeter: [^\n]*scale \\(1\\.[01]", output);
		Assert.Equal("stat PLAYER_ENERGY = 0", energy[2]);
		Assert.Contains("Sound: ENERGY_EMPTY plays", output);
		// The last time scale printed must be 1.
		Assert.Equal("1", Host.last(output, "timeScale ="));
	}

	[Fact]
	public void aCrashEndsTheRunWithAnExplosionAndGlassSound()
	{
		string output = Host.run(Host.startRun + "collide Ship World/StartScene/EndPoint\nframes 60\nshow Explosion\nshow FailureButton\nshow FailureWindow\nstate\ncall PlayButton onTapped\ncall InfiniteButton onClick\nframes 630\nstate\n");
		Assert.Contains("Sound: GLASS_BREAK plays", output);
		Assert.Contains("Explosion: active True", output);
		// The first time-scale line after the crash must read 1.
		Assert.Equal("timeScale = 1", Host.lines(output, "timeScale =")[0]);
		// A run started a second after the crash counts one second a second: the old tick loop is stopped.
		Assert.Equal("10", Host.last(output, "stat PLAYER_TIME ="));
	}

	[Fact]
	public void runEndScoresSavesAndReportsANewHighScore()
	{
		string data = Host.newFolder();
		// Scores a 2400-frame run ending in a crash. The data folder keeps storage.json for the
		// second run below.
		string output = Host.run(Host.startRun + "frames 2400\ncollide Ship World/StartScene/EndPoint\nframes 5\n", data);
		System.Text.RegularExpressions.Match hit = System.Text.RegularExpressions.Regex.Match(output, @"Analytics: event Game / levelEndAction / level = 1 \[cd3=(\d+), cd2=(\d+), cd4=(\d+)\]");
		Assert.True(hit.Success, output);
		// The analytics line carries time as cd3, score as cd2 and distance as cd4. A distance of
		// 4500 after a time of 40 must give a score of 4460.
		int time = int.Parse(hit.Groups[1].Value), score = int.Parse(hit.Groups[2].Value), distance = int.Parse(hit.Groups[3].Value);
		Assert.Equal(distance - time, score);
		Assert.True(score > 0);
		Assert.Contains("Play Games: achievement ACH_FIRST_HIGH_SCORE_ID unlocked", output);
		Assert.Contains("Play Games: score " + score + " reported to LEADERBOARD_MAXIMUM_POINTS_ID", output);
		// The distance leaderboard gets the distance divided by 100 in integer arithmetic, so 4560
		// reports 45.
		Assert.Contains("Play Games: score " + distance / 100 + " reported to LEADERBOARD_LONGEST_DISTANCE_ID", output);
		Assert.Contains("Play Games: cloud slot 0 saved", output);
		string storage = File.ReadAllText(Path.Combine(data, "storage.json"));
		Assert.Contains("\"playerHighScore\": \"" + score + "\"", storage);
		Assert.Contains("\"lastHighScoreOffset\": \"0\"", storage);
		Assert.Contains("World1_success", storage);

		// A shorter run on the same data beats nothing. It reports no score, keeps the stored high
		// score, and raises lastHighScoreOffset from 0 to 1.
		output = Host.run(Host.startRun + "frames 300\ncollide Ship World/StartScene/EndPoint\nframes 5\nstate\n", data);
		Assert.DoesNotContain("reported to", output);
		Assert.Equal(score.ToString(), Host.last(output, "high score ="));
		Assert.Contains("\"lastHighScoreOffset\": \"1\"", File.ReadAllText(Path.Combine(data, "storage.json")));
	}

	[Fact]
	public void afterEnoughScenesAndSessionsTheHelpModeKeepsTheSystemAchievement()
	{
		string data = Host.newFolder();
		// Seeded with 100 generated scenes and 5 sessions, the run beats the stored score of 10
		// but must not unlock the system achievement.
		Host.seed(data, "{\"generatedSceneCount\":\"100\",\"sessionCount\":\"5\",\"playerHighScore\":\"10\",\"controlSelectNotFirstTime\":\"True\"}");
		string run = Host.boot + "call InfiniteButton onClick\nframes 2400\ncollide Ship World/StartScene/EndPoint\nframes 5\n";
		string output = Host.run(run, data);
		Assert.Contains("reported to LEADERBOARD_MAXIMUM_POINTS_ID", output);
		Assert.DoesNotContain("ACH_BEATING_THE_SYSTEM", output);

		data = Host.newFolder();
		Host.seed(data, "{\"playerHighScore\":\"10\",\"controlSelectNotFirstTime\":\"True\"}");
		// Without those counts, the same run unlocks it.
		Assert.Contains("ACH_BEATING_THE_SYSTEM_ID unlocked", Host.run(run, data));
	}

	[Fact]
	public void theBackButtonPausesAndResumesTheRun()
	{
		string output = Host.run(Host.startRun + "frames 100\nback\nframes 100\nstate\nshow Star1\nshow Booster\nframes 600\nstate\nback\nframes 600\nstate\n");
		// Each stat has three readings: after 100 paused frames, after 600 more paused frames, and
		// after the second back and 600 frames.
		string[] times = Host.lines(output, "stat PLAYER_TIME");
		string[] distances = Host.lines(output, "stat PLAYER_DISTANCE");
		string[] energies = Host.lines(output, "stat PLAYER_ENERGY");
		Assert.Equal(times[0], times[1]);
		Assert.Equal(distances[0], distances[1]);
		Assert.Equal(energies[0], energies[1]);
		// While paused, the ship has zero velocity and the light is off.
		Assert.Contains("Rigidbody: velocity (0.00, 0.00, 0.00)", output);
		Assert.Contains("Light: enabled False", output);
		Assert.NotEqual(times[1], times[2]);
		Assert.NotEqual(distances[1], distances[2]);
	}

	[Fact]
	public void thePlayButtonRestartsARun()
	{
		// The run is paused after 400 frames, and the play button then restarts it.
		string output = Host.run(Host.startRun + "show PlayButton/Restart\nframes 400\nback\nframes 10\ncall PlayButton onTapped\nframes 2\nstate\nshow Booster\n");
		Assert.Contains("Restart: active True", output);
		Assert.Contains("Light: enabled True", output);
		Assert.Contains("startSize 0.6,", output);
		Assert.Contains("Analytics: screen Restart", output);
		Assert.Equal("0", Host.last(output, "stat PLAYER_TIME ="));
		Assert.Equal("0", Host.last(output, "stat PLAYER_DISTANCE ="));
		// After the restart, time and distance return to 0 and energy to 10.
		Assert.Equal("10", Host.last(output, "stat PLAYER_ENERGY ="));
	}

	[Fact]
	public void theFirstRunOpensTheControlPanelWhereTiltIsPicked()
	{
		// The first run opens the control panel. The back command comes while the panel is open,
		// and tilt is then chosen and the panel closed.
		string output = Host.run(Host.boot + "call InfiniteButton onClick\nframes 300\nshow ControlPanel\nback\nframes 100\nstate\ncall Initializer setControlType true\ncall ControlPanel switchHighlight true\ncall ControlPanel setUIState false\nframes 100\nshow ControlPanel\ntilt -0.5\nframes 10\nstate\n");
		Assert.Contains("ControlPanel: active True", output);
		Assert.Contains("ControlPanel: active False", output);
		// The text after "stat PLAYER_TIME = " starts at index 19. The first reading, taken while
		// the panel is open, must be 0.
		Assert.Equal("0", output.Split('\n').First(line => line.StartsWith("stat PLAYER_TIME")).Substring(19));
		Assert.NotEqual("0", Host.last(output, "stat PLAYER_TIME ="));
		// A tilt of -0.5 under tilt control moves the ship below 0.
		Assert.True(Host.number(output, "ship position = (") < 0, output);
	}
}
