/*
 * Starts the built Example.dll under dotnet with a data folder and a cloud folder as arguments,
 * writes a script of commands to its input and returns everything it printed. The helpers then
 * pick lines and numbers out of that text. The assembly attribute makes xUnit run the tests one
 * after another.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the example as the player does: a process of its own, typed commands on its input.</summary>
static class Host
{
	public const string boot = "frames 250\n";
	/// <summary>
	/// A run start: the boot, then the infinite mode button, then setUIState false on the control
	/// panel.
	/// </summary>
	public const string startRun = boot + "call InfiniteButton onClick\nframes 5\ncall ControlPanel setUIState false\nframes 30\n";

	public static string newFolder()
	{
		// Each call makes a fresh folder named by a GUID without hyphens, so runs share no saved
		// data unless a test passes them the same folder.
		string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}

	public static string run(string commands, string data = null, string cloud = null, string refusals = null)
	{
		using (Process process = start(data ?? newFolder(), cloud, refusals)) {
			process.StandardInput.Write(commands);
			// Closing the input ends the script. The output is read to its end before waiting, so
			// a full output pipe cannot stall the child, and the wait gives up after two minutes.
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			Assert.True(process.WaitForExit(120000), "the example did not end");
			return output;
		}
	}

	public static Process start(string data, string cloud = null, string refusals = null)
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet") {
			RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
		};
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
		start.ArgumentList.Add(data);
		// Without a cloud folder, the slot files go under data/cloud.
		start.ArgumentList.Add(cloud ?? Path.Combine(data, "cloud"));
		if (refusals != null) start.Environment["PLAY_GAMES_REFUSALS"] = refusals;
		return Process.Start(start);
	}

	public static void seed(string data, string storageJson)
	{
		File.WriteAllText(Path.Combine(data, "storage.json"), storageJson);
	}

	/// <summary>Every line that starts with the given text.</summary>
	public static string[] lines(string output, string start)
	{
		return Array.FindAll(output.Split('\n'), line => line.StartsWith(start));
	}

	/// <summary>The value of the last line that starts with the given text.</summary>
	public static string last(string output, string start)
	{
		string[] found = lines(output, start);
		Assert.True(found.Length > 0, "no line " + start + " in\n" + output);
		// For the line high score = 1200 and the start high score =, the trimmed rest is 1200.
		return found[found.Length - 1].Substring(start.Length).Trim();
	}

	public static float number(string output, string start)
	{
		// For a last line ship position = (0.43, 0.00, 5.12) and that start, the rest begins with
		// 0.43, so the first match gives x.
		return float.Parse(System.Text.RegularExpressions.Regex.Match(last(output, start), "-?[0-9.]+").Value, System.Globalization.CultureInfo.InvariantCulture);
	}
}
