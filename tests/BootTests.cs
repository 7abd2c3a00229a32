/*
 * Each test starts the example as a process of its own through Host and checks what it prints: the
 * first boots with seeded storage and preferences, and the second saves settings in one start and
 * reads them back in the next from the same data folder.
 */
using System.IO;
using Xunit;

public class BootTests
{
	[Fact]
	public void bootShowsTheLogoThenRestoresSettingsAndSignsIn()
	{
		string data = Host.newFolder();
		Host.seed(data, "{\"controlType\":\"True\",\"laneAssist\":\"True\"}");
		// Writing player_volume as 0 straight into the preferences file starts the game with its
		// sound switched off.
		File.WriteAllText(Path.Combine(data, "playerprefs.json"), "{\"player_volume\":0}");
		// Here the logo camera zooms up to 60 from below; every other start zooms down from above.
		string output = Host.run("call LogoCamera set_fieldOfView 40\nframes 60\nshow LogoCamera\nframes 200\nshow LaneAssist\nshow ControlPanel/SensorHighlight\nshow SoundButton/SoundOff\nshow LogoCamera\n", data);
		Assert.Contains("LogoCamera: active True", output);
		Assert.Contains("no object LogoCamera", output);
		Assert.Contains("LaneAssist: active True", output);
		Assert.Contains("Image: color RGBA(1.000, 1.000, 1.000, 1.000), enabled True", output);
		Assert.Contains("SoundOff: active True", output);
		Assert.Contains("Sound: GAME_START plays", output);
		Assert.Contains("Push: initialised", output);
		Assert.Contains("Play Games: sign-in succeeded", output);
		Assert.Contains("Play Games: cloud slot 0 loaded", output);
	}

	[Fact]
	public void aValueSavedInOneStartIsReadInTheNext()
	{
		string data = Host.newFolder();
		// The first start toggles lane assist, sets the control type and taps the sound button,
		// and keeps all of them in this data folder.
		Host.run(Host.startRun + "toggle LaneAssistToggle\ncall Initializer setControlType true\ncall SoundButton onTap\n", data);
		string output = Host.run(Host.boot + "show LaneAssist\nshow LaneAssistToggle\nshow SoundButton/SoundOff\ncall InfiniteButton onClick\nframes 5\nshow ControlPanel\ntilt 0.5\nframes 10\nstate\n", data);
		Assert.Contains("LaneAssist: active True", output);
		Assert.Contains("isOn True", output);
		Assert.Contains("SoundOff: active True", output);
		// The stub prints muted whenever the listener volume is zero, so this line shows that the
		// sound-off choice lasted into the second start.
		Assert.Contains("Sound: SESSION_BACKGROUND_LOOP plays muted", output);
		Assert.Contains("ControlPanel: active False", output);
		// The first number after the prefix is the ship's x, which must be above zero after the
		// 0.5 tilt.
		Assert.True(Host.number(output, "ship position = (") > 0, output);
	}
}
