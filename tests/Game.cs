using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Solleren.Tests
{
	/// <summary>Runs the built host as a child process with a fresh data folder and an input script.</summary>
	public sealed class Game
	{
		public string Data { get; } = Path.Combine(Path.GetTempPath(), "solleren-test-" + Guid.NewGuid().ToString("N"));
		public string Output { get; private set; } = "";

		/// <summary>A saved state to begin from: PlayerPrefs lines of key, type and value.</summary>
		public Game Saved(params (string key, object value)[] prefs)
		{
			Directory.CreateDirectory(Data);
			File.WriteAllLines(Path.Combine(Data, "PlayerPrefs.txt"), prefs.Select(p =>
				p.key + "\t" + (p.value is int ? "int" : "string") + "\t" + p.value));
			return this;
		}

		/// <summary>A returning player whose tutorial has ended.</summary>
		public static Game Returning(params (string key, object value)[] prefs)
		{
			return new Game().Saved(prefs.Prepend(("IsTutorialEnded", "True")).ToArray());
		}

		public Game Run(string input, int seed = 1, params string[] options)
		{
			var info = new ProcessStartInfo("dotnet")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
				WorkingDirectory = AppContext.BaseDirectory,
			};
			foreach (var a in new[] { Path.Combine(AppContext.BaseDirectory, "example.dll"), "--data", Data, "--seed", seed.ToString() }.Concat(options))
				info.ArgumentList.Add(a);
			using var p = Process.Start(info);
			var stderr = p.StandardError.ReadToEndAsync();
			var stdout = p.StandardOutput.ReadToEndAsync();
			p.StandardInput.Write(input.Replace("\r", ""));
			p.StandardInput.Close();
			if (!p.WaitForExit(120000)) { p.Kill(); throw new TimeoutException(Output); }
			Output += stdout.Result + stderr.Result;
			return this;
		}

		public Dictionary<string, string> Prefs
		{
			get
			{
				return File.ReadAllLines(Path.Combine(Data, "PlayerPrefs.txt")).Select(l => l.Split('\t'))
					.ToDictionary(p => p[0], p => string.Join("\t", p.Skip(2)));
			}
		}

		/// <summary>What the last `screen` command printed, to the end of the output.</summary>
		public string LastScreen { get { return Output.Substring(Output.LastIndexOf("> screen")); } }

		public string Pref(string key) { return Prefs.TryGetValue(key, out var v) ? v : null; }

		/// <summary>Input that taps through the open talk, one line a second.</summary>
		public static string Talk(int taps)
		{
			return string.Concat(Enumerable.Repeat("click TalkEventCanvas(Clone) NextTalk\nwait 1\n", taps));
		}
	}
}
