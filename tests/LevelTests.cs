/*
 * Runs the example against seeded or reused data folders. The first test checks which window the
 * level menu opens at high scores of 2999 and 3000. The second checks that a level plays its
 * scenes in order, is won at the road end and stores its high score, and that a level that fails
 * early shows the failure window with no road event.
 */
using System.IO;
using Xunit;

public class LevelTests
{
	[Fact]
	public void theLevelWindowOpensFromAHighScoreOf3000AndTheInformationWindowBelow()
	{
		string data = Host.newFolder();
		Host.seed(data, "{\"playerHighScore\":\"2999\"}");
		string output = Host.run(Host.boot + "call LevelMainButton onClick\nframes 200\nshow InformationWindow\nshow LevelWindow\n", data);
		// Allowing 49 or 50 accepts a slide that stops just short of 50, while the other window
		// stays parked at -1950.
		Assert.Matches("InformationWindow: [^\n]*local \\(0\\.00, (49|50)\\.", output);
		Assert.Contains("LevelWindow: active True (in hierarchy True), position (0.00, -1950.00, 0.00)", output);

		Host.seed(data, "{\"playerHighScore\":\"3000\"}");
		output = Host.run(Host.boot + "call LevelMainButton onClick\nframes 200\nshow InformationWindow\nshow LevelWindow\n", data);
		Assert.Contains("InformationWindow: active True (in hierarchy True), position (0.00, -1950.00, 0.00)", output);
		Assert.Matches("LevelWindow: [^\n]*local \\(0\\.00, (49|50)\\.", output);
	}

	[Fact]
	public void aLevelRunsItsScenesInOrderAndTheRoadEndWinsIt()
	{
		string data = Host.newFolder();
		string output = Host.run(Host.boot + "call LevelButton2 onClick\nframes 5\ncall ControlPanel setUIState false\nframes 1500\ntrigger World/StartScene/LevelGenerationHandler Ship\nframes 5\ntrigger World/Level2_0/LevelGenerationHandler Ship\nframes 5\ntrigger World/Level2_1/LevelGenerationHandler Ship\nframes 5\nstate\ntrigger World/Level2_3/RoadEnd Ship\nframes 200\nvisible LevelButton2\nshow LevelButton2\nvisible LevelButton3\nshow LevelButton3\nshow FailureWindow\ncall InfiniteButton onClick\nframes 1200\ncollide Ship World/StartScene/EndPoint\nframes 5\n", data);
		// The last scenes line comes from state, and it lists Level2_2 and Level2_3 even though
		// only three generation handlers were triggered.
		Assert.Equal("StartScene Level2_0 Level2_1 Level2_2 Level2_3", Host.last(output, "scenes ="));
		Assert.DoesNotContain("Exception", output);
		Assert.Matches("Analytics: event Road / levelEndAction / road1 = 1 \\[cd3=\\d+, cd2=[1-9]", output);
		Assert.Matches("LevelButton2: [^\n]*\n  Toggle: isOn True", output);
		Assert.Matches("LevelButton3: [^\n]*\n  Toggle: isOn False", output);
		Assert.Contains("FailureWindow: active True (in hierarchy True), position (0.00, -1900.00, 0.00)", output);
		string storage = File.ReadAllText(Path.Combine(data, "storage.json"));
		// levelHighScores holds an escaped JSON object inside a string, with Level1 at 0 and
		// Level2 starting with a digit from 1 to 9.
		Assert.Matches("\"levelHighScores\": \"\\{\\\\\"Level1\\\\\":0,\\\\\"Level2\\\\\":[1-9]", storage);
		// The next infinite run's new high score is saved before the cloud save.
		Assert.Contains("\"playerHighScore\": \"" + Helpers.convertByteArrayToMap(File.ReadAllBytes(Path.Combine(data, "cloud", "slot0.bin")))["playerHighScore"] + "\"", storage);

		output = Host.run(Host.boot + "call LevelButton1 onClick\nframes 30\ncollide Ship World/StartScene/EndPoint\nframes 200\nshow FailureWindow\n", data);
		// Here the collision ends the run after 30 frames, and the failure window slides to about
		// 100.
		Assert.Matches("FailureWindow: [^\n]*local \\(0\\.00, (99|100)\\.", output);
		Assert.DoesNotContain("Analytics: event Road", output);
	}
}
