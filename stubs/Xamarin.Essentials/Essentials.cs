// Stand-in for the Android side of Xamarin.Essentials, which the NuGet's netstandard build lacks (it
// throws): Preferences kept in a file, Vibration, Platform.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Xamarin.Essentials
{
	public static class Preferences
	{
		static readonly object gate = new object();

		/// <summary>
		/// The file named by XAMARIN_ESSENTIALS_PREFERENCES, else xamarin-essentials.preferences in the
		/// user's local data folder; one key=value a line.
		/// </summary>
		static string FilePath => Environment.GetEnvironmentVariable("XAMARIN_ESSENTIALS_PREFERENCES")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "xamarin-essentials.preferences");

		public static bool Get(string key, bool defaultValue) => bool.Parse(Get(key, defaultValue.ToString()));

		public static int Get(string key, int defaultValue) => int.Parse(Get(key, defaultValue.ToString()));

		public static string Get(string key, string defaultValue)
		{
			lock (gate)
				return Read().TryGetValue(key, out var value) ? value : defaultValue;
		}

		public static void Set(string key, bool value) => Set(key, value.ToString());

		public static void Set(string key, int value) => Set(key, value.ToString());

		public static void Set(string key, string value)
		{
			lock (gate)
			{
				var all = Read();
				all[key] = value;
				File.WriteAllLines(FilePath, all.Select(p => p.Key + "=" + p.Value));
			}
		}

		static Dictionary<string, string> Read() => File.Exists(FilePath)
			? File.ReadAllLines(FilePath).Select(l => l.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1])
			: new Dictionary<string, string>();
	}

	public static class Vibration
	{
		public static void Vibrate(double duration) => Console.WriteLine($"vibrate {duration} ms");
	}

	public static class Platform
	{
		public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle) { }

		public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
	}
}
