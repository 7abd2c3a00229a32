// Stand-in for the Play Games sign-in service (a plain stand-in, not the service): sign-in succeeds,
// except for as many first tries as the environment variable PLAY_GAMES_REFUSALS says (for tests);
// scores, unlocked achievements and increments are kept in memory and printed; cloud slots are files
// in the cloud folder. Answers come on the next frame, as the service's do.
using System;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
		/// <summary>Set by the host: the folder that holds the cloud slots.</summary>
		public static string cloudFolder = "cloud";

		int refusals;
		bool signedIn;
		readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
		readonly Dictionary<string, double> progress = new Dictionary<string, double>();
		readonly Dictionary<int, byte[]> lastSeen = new Dictionary<int, byte[]>();

		PlayGamesPlatform()
		{
			int.TryParse(Environment.GetEnvironmentVariable("PLAY_GAMES_REFUSALS"), out refusals);
		}

		public void Authenticate(Action<bool> callback)
		{
			bool success = refusals-- <= 0;
			PlayGamesHelperObject.later(() => {
				signedIn = success;
				Console.WriteLine("Play Games: sign-in " + (success ? "succeeded" : "refused"));
				callback(success);
			});
		}

		public void ShowLeaderboardUI()
		{
			foreach (KeyValuePair<string, long> board in bestScores) Console.WriteLine("Play Games: leaderboard " + board.Key + " best " + board.Value);
			Console.WriteLine("Play Games: leaderboards shown" + (signedIn ? string.Empty : " (not signed in)"));
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (answer(callback)) {
				long best;
				if (!bestScores.TryGetValue(board, out best) || score > best) bestScores[board] = score;
				Console.WriteLine("Play Games: score " + score + " reported to " + board);
			}
		}

		public void ReportProgress(string achievement, double percent, Action<bool> callback)
		{
			if (answer(callback)) {
				progress[achievement] = Math.Max(percent, progress.ContainsKey(achievement) ? progress[achievement] : 0);
				Console.WriteLine("Play Games: achievement " + achievement + (percent >= 100 ? " unlocked" : " at " + percent));
			}
		}

		public void IncrementAchievement(string achievement, int steps, Action<bool> callback)
		{
			if (answer(callback)) {
				progress[achievement] = steps + (progress.ContainsKey(achievement) ? progress[achievement] : 0);
				Console.WriteLine("Play Games: achievement " + achievement + " incremented by " + steps + " to " + progress[achievement]);
			}
		}

		bool answer(Action<bool> callback)
		{
			bool ok = signedIn;
			if (!ok) Console.WriteLine("Play Games: not signed in");
			PlayGamesHelperObject.later(() => { if (callback != null) callback(ok); });
			return ok;
		}

		string slotFile(int slot) { return Path.Combine(cloudFolder, "slot" + slot + ".bin"); }

		public void LoadState(int slot, OnStateLoadedListener listener)
		{
			bool ok = signedIn;
			byte[] data = ok && File.Exists(slotFile(slot)) ? File.ReadAllBytes(slotFile(slot)) : null;
			if (ok) lastSeen[slot] = data;
			Console.WriteLine("Play Games: cloud slot " + slot + " loaded, " + (data == null ? "empty" : data.Length + " bytes"));
			PlayGamesHelperObject.later(() => listener.OnStateLoaded(ok, slot, data));
		}

		// Where the slot changed since this process last loaded or saved it, the listener merges first.
		public void UpdateState(int slot, byte[] data, OnStateLoadedListener listener)
		{
			if (!signedIn) {
				PlayGamesHelperObject.later(() => listener.OnStateSaved(false, slot));
				return;
			}
			byte[] stored = File.Exists(slotFile(slot)) ? File.ReadAllBytes(slotFile(slot)) : null;
			byte[] seen;
			lastSeen.TryGetValue(slot, out seen);
			if (stored != null && (seen == null || !((ReadOnlySpan<byte>)seen).SequenceEqual(stored))) {
				Console.WriteLine("Play Games: cloud slot " + slot + " conflict");
				data = listener.OnStateConflict(slot, data, stored);
			}
			Directory.CreateDirectory(cloudFolder);
			File.WriteAllBytes(slotFile(slot), data);
			lastSeen[slot] = data;
			Console.WriteLine("Play Games: cloud slot " + slot + " saved, " + data.Length + " bytes");
			PlayGamesHelperObject.later(() => listener.OnStateSaved(true, slot));
		}
	}

	/// <summary>Runs the service's answers on the frame after the call, from a hidden object of its own.</summary>
	public class PlayGamesHelperObject : MonoBehaviour
	{
		static readonly Queue<Action> queue = new Queue<Action>();
		static PlayGamesHelperObject instance;

		internal static void later(Action action)
		{
			if (!instance) {
				GameObject helper = new GameObject("PlayGamesHelperObject");
				DontDestroyOnLoad(helper);
				instance = helper.AddComponent<PlayGamesHelperObject>();
			}
			queue.Enqueue(action);
		}

		void Update()
		{
			for (int count = queue.Count; count > 0; count--) queue.Dequeue()();
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public interface OnStateLoadedListener
	{
		void OnStateLoaded(bool success, int slot, byte[] data);
		byte[] OnStateConflict(int slot, byte[] localData, byte[] serverData);
		void OnStateSaved(bool success, int slot);
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class TurnBasedMatch { }
	public class Invitation { }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public interface ISavedGameMetadata { }
}
