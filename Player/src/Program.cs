using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// Does the Unity player's part for the scene and no more: sets the application paths, builds
	/// the scene object with the start on it and runs frames until stopped (Ctrl+C, SIGTERM, or
	/// after the seconds given with --seconds).
	/// Usage: Player [persistentDataPath [temporaryCachePath]] [--seconds N]
	/// </summary>
	public static class Program
	{
		private static volatile bool m_stop;

		public static int Main(string[] args)
		{
			double seconds = double.PositiveInfinity;
			var paths = new System.Collections.Generic.List<string>();
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--seconds" && i + 1 < args.Length)
				{
					seconds = double.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture);
				}
				else
				{
					paths.Add(args[i]);
				}
			}
			string home = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".nortatec-adventures");
			Application.streamingAssetsPath = FindStreamingAssets();
			Application.persistentDataPath = Path.GetFullPath(paths.Count > 0 ? paths[0] : Path.Combine(home, "persistent"));
			Application.temporaryCachePath = Path.GetFullPath(paths.Count > 1 ? paths[1] : Path.Combine(home, "cache"));

			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; m_stop = true; };
			using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, context => { context.Cancel = true; m_stop = true; }))
			{
				var scene = new GameObject("Application");
				scene.AddComponent<ApplicationStart>();

				var clock = Stopwatch.StartNew();
				long frames = 0;
				while (!m_stop && clock.Elapsed.TotalSeconds < seconds)
				{
					PlayerLoop.RunFrame();
					frames++;
					int wait = (int)(frames * PlayerLoop.FrameTime * 1000 - clock.ElapsedMilliseconds);
					if (wait > 0)
					{
						Thread.Sleep(wait);
					}
				}
				UnityEngine.Object.DestroyImmediate(scene);
			}
			return 0;
		}

		/// <summary>The game's 002_Assets/StreamingAssets, found from the program's folder upwards.</summary>
		private static string FindStreamingAssets()
		{
			for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				string candidate = Path.Combine(dir.FullName, "002_Assets", "StreamingAssets");
				if (Directory.Exists(candidate))
				{
					return candidate;
				}
			}
			throw new DirectoryNotFoundException("002_Assets/StreamingAssets not found above " + AppContext.BaseDirectory);
		}
	}
}
