using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Solleren.Tests
{
	/// <summary>Runs the built host as a child process with a fresh data folder and an input script.</summary>
	public sealed class Game
	{
		public string Data { get; } = Path.Combine(Path.GetTempPath(), "solleren-test-" + Guid.NewGuid().ToString("N"));
		public string Output { get; private set; } = "";
		/// <summary>The locale the game runs in (LC_ALL), e.g. French, where "," is the decimal separator.</summary>
		public string Locale { get; set; }
		public const string French = "fr_FR.UTF-8";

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
			return Run(seed, options, output => input);
		}

		/// <summary>One run in steps: each step gets the output so far and gives the next input.</summary>
		public Game Run(int seed, string[] options, params Func<string, string>[] steps)
		{
			var info = new ProcessStartInfo("dotnet")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
				WorkingDirectory = AppContext.BaseDirectory,
			};
			if (Locale != null) info.Environment["LC_ALL"] = Locale;
			foreach (var a in new[] { Path.Combine(AppContext.BaseDirectory, "example.dll"), "--data", Data, "--seed", seed.ToString() }.Concat(options))
				info.ArgumentList.Add(a);
			using var p = Process.Start(info);
			var stderr = p.StandardError.ReadToEndAsync();
			var stdout = new StringBuilder();
			p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (stdout) stdout.Append(e.Data).Append('\n'); };
			p.BeginOutputReadLine();
			int commands = 0;
			var until = DateTime.Now.AddMinutes(2);
			for (int i = 0; i < steps.Length; i++)
			{
				string input;
				lock (stdout) input = steps[i](Output + stdout).Replace("\r", "");
				p.StandardInput.Write(input);
				if (i == steps.Length - 1) break;
				// The next step waits for `wait 0` to be echoed: by then every command before it has run.
				p.StandardInput.Write("wait 0\n");
				p.StandardInput.Flush();
				commands += (input + "wait 0").Split('\n').Count(l => l.Trim().Length > 0 && !l.Trim().StartsWith("#"));
				while (!p.HasExited && DateTime.Now < until && Regex.Matches(Snapshot(stdout), "^> ", RegexOptions.Multiline).Count < commands) Thread.Sleep(10);
			}
			p.StandardInput.Close();
			if (!p.WaitForExit(120000)) { p.Kill(); throw new TimeoutException(Output); }
			p.WaitForExit();
			Output += stdout + stderr.Result;
			return this;
		}

		static string Snapshot(StringBuilder b) { lock (b) return b.ToString(); }

		public Dictionary<string, string> Prefs
		{
			get
			{
				return File.ReadAllLines(Path.Combine(Data, "PlayerPrefs.txt")).Select(l => l.Split('\t'))
					.ToDictionary(p => p[0], p => string.Join("\t", p.Skip(2)));
			}
		}

		/// <summary>What the last `screen` command printed, to the end of the output.</summary>
		public string LastScreen { get { return LastScreenIn(Output); } }

		public static string LastScreenIn(string output) { return output.Substring(output.LastIndexOf("> screen")); }

		public string Pref(string key) { return Prefs.TryGetValue(key, out var v) ? v : null; }

		/// <summary>Input that taps through the open talk, one line a second.</summary>
		public static string Talk(int taps)
		{
			return string.Concat(Enumerable.Repeat("click TalkEventCanvas(Clone) NextTalk\nwait 1\n", taps));
		}
	}
}
