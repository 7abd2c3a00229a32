/*
 * Runs whole-game scenarios. Each test appends script commands to Host.boot or Host.startRun,
 * passes the script to Host.run and checks the text it returns. Host.lines returns whole lines
 * that start with a prefix. Host.last and Host.number read the value after a prefix. The
 * assertions therefore compare printed stats, scene lists, log lines and object dumps.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class MiscTests
{
	[Fact]
	public void theLeaderboardButtonSignsInFirstWhereNeeded()
	{
		// Two taps three frames apart. The assertions expect one refused sign-in, a later
		// successful one, and two shown leaderboards with two matching analytics events.
		string output = Host.run(Host.boot + "call LeaderboardButton onTap\nframes 3\ncall LeaderboardButton onTap\n", null, null, "1");
		Assert.Contains("Play Games: sign-in refused", output);
		int signIn = output.IndexOf("Play Games: sign-in succeeded"), shown = output.IndexOf("Play Games: leaderboards shown");
		// IndexOf finds first occurrences, so the first shown leaderboard must come after the
		// first successful sign-in. The signIn > 0 check also fails when the line is missing and
		// IndexOf returns -1.
		Assert.True(signIn > 0 && shown > signIn, output);
		Assert.Equal(2, Regex.Matches(output, "leaderboards shown").Count);
		Assert.Equal(2, Regex.Matches(output, "Analytics: event Progress Check / View LeaderBoard").Count);
	}

	[Fact]
	public void theLinkButtonOpensItsAddressAndTheQuitButtonEndsTheGame()
	{
		string output = Host.run(Host.boot + "call LinkButton onTap\ncall QuitButton onTap\nstate\n");
		Assert.Contains("OpenURL: https://example.com/", output);
		Assert.Contains("Analytics: event Social / social button pressed / LinkButton = 1", output);
		Assert.Contains("Analytics: session end", output);
		// The later state command must leave no echo, so nothing in the script runs after the
		// quit.
		Assert.DoesNotContain("> state", output);
	}

	[Fact]
	public void tutorialModeGeneratesTutorialScenesAndLeavesTheirStretchOutOfTheDistance()
	{
		// Tutorial mode is set on both WorldProgressionManager and World before 600 frames and one
		// generation trigger; this must yield the start scene plus three World0 scenes. With both
		// flags cleared, the next trigger must add a World1 or World2 scene.
		string output = Host.run(Host.boot + "call WorldProgressionManager setTutorialMode true\ncall InfiniteButton onClick\nframes 5\ncall ControlPanel setUIState false\ncall World setTutorialMode true\nframes 600\ntrigger World/StartScene/LevelGenerationHandler Ship\nframes 2\nstate\ncall World setTutorialMode false\ncall WorldProgressionManager setTutorialMode false\ntrigger World/StartScene/LevelGenerationHandler Ship\nframes 200\nstate\n");
		string[] scenes = Host.lines(output, "scenes =");
		Assert.Equal("scenes = StartScene World0 World0 World0", scenes[0]);
		Assert.Matches("World0 World[12]$", scenes[1]);
		// The distance stat stays below 0.5, so the tutorial stretch adds nothing to it.
		Assert.True(Host.number(output, "stat PLAYER_DISTANCE =") < 0.5, output);
	}

	[Fact]
	public void theExplorerPathAndTheLevelGateReachTheirTargets()
	{
		// The ship passes HiddenPath and Level1_0, which is then made invisible before Level1_1 is
		// entered. Afterwards only StartScene and Level1_2 may remain.
		string output = Host.run(Host.boot + "call LevelButton1 onClick\nframes 5\ncall ControlPanel setUIState false\ntrigger World/StartScene/LevelGenerationHandler Ship\nframes 3\ntrigger HiddenPath Ship\ntrigger World/Level1_0 Ship\nshow World/Level1_0/Bonus\ninvisible World/Level1_0\ntrigger World/Level1_1 Ship\nframes 2\nstate\n");
		Assert.Contains("Play Games: achievement ACH_THE_EXPLORER_ID incremented by 100 to 100", output);
		Assert.Contains("Bonus: active True", output);
		Assert.Contains("deactivating", output);
		Assert.Equal("StartScene Level1_2", Host.last(output, "scenes ="));
	}

	[Fact]
	public void theLevelSelectorRampsItsLevelNumbersUpTheDifficulties()
	{
		string output = Host.run(Host.boot + string.Concat(Enumerable.Repeat("call LevelSelector getNextScene\n", 30)));
		int[] levels = Regex.Matches(output, "getNextScene returned (-?\\d+)").Select(match => int.Parse(match.Groups[1].Value)).ToArray();
		Assert.Equal(30, levels.Length);
		// The first four values stay in 0..19. Every value keeps its last two digits in that
		// range, so 215 passes as 15. Past the tenth call, some value must reach 200 or more.
		Assert.All(levels.Take(4), level => Assert.InRange(level, 0, 19));
		Assert.All(levels, level => Assert.InRange(level % 100, 0, 19));
		Assert.Contains(levels.Skip(10), level => level >= 200);
		// No call may return the same value as the call before it.
		for (int i = 1; i < levels.Length; i++) Assert.NotEqual(levels[i - 1], levels[i]);
	}

	[Fact]
	public void hintsLoopAndTheEnergyIconGlowsWhenLow()
	{
		// Finger is sampled eight times, 100 frames apart, and Phone twice, 40 frames apart. The
		// script then continues with the part of Host.startRun after Host.boot and runs 2400
		// frames before dumping the energy icon and background.
		string output = Host.run(Host.boot + string.Concat(Enumerable.Repeat("frames 100\nshow Finger\n", 8)) + "show Phone\nframes 40\nshow Phone\n" + Host.startRun.Substring(Host.boot.Length) + "frames 2400\nshow EnergyMeter/EnergyIcon\nshow EnergyMeter/EnergyBackground\n");
		float[] finger = Regex.Matches(output, "Finger: [^\n]*local \\((-?[0-9.]+)").Select(match => float.Parse(match.Groups[1].Value)).ToArray();
		// The first local coordinate of Finger must pass both -90 and 90, so the hint sweeps from
		// side to side.
		Assert.True(finger.Min() < -90 && finger.Max() > 90, output);
		float[] phone = Regex.Matches(output, "Phone: [^\n]*rotation \\(-?[0-9.]+, -?[0-9.]+, (-?[0-9.]+)").Select(match => float.Parse(match.Groups[1].Value)).ToArray();
		Assert.NotEqual(phone[0], phone[1]);
		Assert.DoesNotMatch("EnergyIcon: [^\n]*\n  Image: color RGBA\\(1\\.000, 1\\.000, 1\\.000", output);
		Assert.Matches("EnergyBackground: [^\n]*\n  Image: color RGBA\\(0\\.535, 0\\.008, 1\\.000", output);
	}

	[Fact]
	public void starsFollowTheShipAndResetWhenPassed()
	{
		string output = Host.run(Host.startRun + "tilt 1\ncall Initializer setControlType true\nframes 30\nshow Stars\nstate\nframes 60\nshow Star1\ntrigger Star1 Ship\nshow Star1\n");
		// After 30 frames of tilting, Stars must share the ship's first position coordinate.
		Assert.Equal(Host.number(output, "ship position = ("), Host.number(output, "Stars: active True (in hierarchy True), position ("));
		// Some Star1 line must show a third local coordinate below 20 or negative. After the ship
		// triggers the star, that coordinate must read 50.00.
		Assert.Matches("Star1: [^\n]*local \\(-?[0-9.]+, [0-9.]+, (1?[0-9]\\.|-)", output);
		Assert.Matches("Star1: [^\n]*local \\(-?[0-9.]+, [0-9.]+, 50\\.00\\)", output);
	}
}
