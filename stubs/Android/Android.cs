// Stand-in for Mono.Android and Android.Gms.Ads: only the members that the TorneVik.Droid files call,
// and what the launcher (stubs/Phone) uses to play the phone. No Android device or SDK is reached.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public bool MainLauncher { get; set; }
		public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
	}

	public class Activity : Content.Context
	{
		/// <summary>
		/// What Android does when it creates the activity; the launcher calls it.
		/// </summary>
		public void PerformCreate(OS.Bundle savedInstanceState) => OnCreate(savedInstanceState);

		protected virtual void OnCreate(OS.Bundle savedInstanceState) { }

		public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Content.PM.Permission[] grantResults) { }
	}

	public class AlertDialog
	{
		public class Builder
		{
			string title, message;

			public Builder(Content.Context context) { }

			public Builder SetTitle(string title) { this.title = title; return this; }

			public Builder SetMessage(string message) { this.message = message; return this; }

			public void Show() => Console.WriteLine($"dialog: {title} / {message}");
		}
	}
}

namespace Android.Content
{
	public class Context
	{
		public const string ConsumerIrService = "consumer_ir";

		public Res.Resources Resources { get; } = new Res.Resources();

		/// <summary>
		/// The phone's system services by name; the launcher fills it.
		/// </summary>
		public Dictionary<string, object> SystemServices { get; } = new Dictionary<string, object>();

		public object GetSystemService(string name) => SystemServices.TryGetValue(name, out var service) ? service : null;
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation { Unspecified, Landscape, Portrait }

	public enum Permission { Denied = -1, Granted = 0 }
}

namespace Android.Content.Res
{
	public class Resources
	{
		public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics();
	}
}

namespace Android.Util
{
	public class DisplayMetrics
	{
		public int WidthPixels { get; set; }
		public int HeightPixels { get; set; }
		public float Density { get; set; }
	}
}

namespace Android.Hardware
{
	public class ConsumerIrManager
	{
		public ConsumerIrManager(bool hasIrEmitter) { HasIrEmitter = hasIrEmitter; }

		public bool HasIrEmitter { get; }

		/// <summary>
		/// Prints each send: carrier in hertz, then the mark/space durations in microseconds.
		/// </summary>
		public void Transmit(int carrierFrequency, int[] pattern) => Console.WriteLine($"IR {carrierFrequency} Hz: {string.Join(" ", pattern)}");
	}
}

namespace Android.OS
{
	public class Bundle { }

	/// <summary>
	/// The UI loop: actions posted from any thread run one at a time on the thread that called Loop,
	/// until Quit.
	/// </summary>
	public static class Looper
	{
		static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

		public static Thread MainThread { get; private set; }

		public static void Post(Action action) => queue.Add(action);

		public static void Loop()
		{
			MainThread = Thread.CurrentThread;
			for (Action action; (action = queue.Take()) != null;)
				action();
		}

		public static void Quit() => queue.Add(null);
	}
}

namespace Android.Runtime
{
	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute { }

	public static class ResourceIdManager
	{
		public static void UpdateIdValues() { }
	}
}

namespace Android.Views
{
	public enum MotionEventActions { Down, Up, Move, Cancel }

	public class MotionEvent
	{
		readonly float x, y;

		public MotionEvent(MotionEventActions action, float x, float y) { ActionMasked = action; this.x = x; this.y = y; }

		public MotionEventActions ActionMasked { get; }

		public float GetX() => x;

		public float GetY() => y;
	}

	public class View
	{
		public event EventHandler<TouchEventArgs> Touch;

		public void DispatchTouchEvent(MotionEvent e) => Touch?.Invoke(this, new TouchEventArgs(e));

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs(MotionEvent e) { Event = e; }

			public MotionEvent Event { get; }
		}
	}

	public class ViewGroup : View { }
}

namespace Android.Gms.Ads
{
	/// <summary>
	/// The ad service: nothing to set up, as no ad network is reached here.
	/// </summary>
	public static class MobileAds
	{
		public static void Initialize(Content.Context context) { }
	}
}

// Named only in the Droid files' using lines.
namespace Android.Widget { class Placeholder { } }
namespace Android.Locations { class Placeholder { } }
namespace Java.Lang { class Placeholder { } }
