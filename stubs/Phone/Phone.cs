// The launcher: plays the Android phone with an IR emitter that these machines lack. It gives the
// activity a 1080 x 2160 px screen at density 2.625 and an IR emitter (none with --no-ir), runs
// MainActivity.OnCreate, runs the UI loop on the main thread, and turns the gestures read from
// standard input, one a line, into MotionEvents on the view that holds the page's grid grd.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.Content;
using Android.Hardware;
using Android.OS;
using Android.Views;
using TorneVik;
using TorneVik.Droid;
using Xamarin.Forms;

public static class Phone
{
	public const string Gestures = "gestures: swipe up|down|left|right, tap, double, hold, corner, wait MS";

	static void Main(string[] args)
	{
		new Thread(() =>
		{
			Start(!args.Contains("--no-ir"));
			Console.WriteLine(Screen());
			for (string line; (line = Console.ReadLine()) != null;)
			{
				Console.WriteLine("> " + line);
				Console.WriteLine(Gesture(line) ? Screen() : Gestures);
			}
			Looper.Quit();
		}).Start();
		Looper.Loop();
	}

	/// <summary>
	/// Runs the action on the UI loop and waits for it.
	/// </summary>
	public static void OnUi(Action action)
	{
		Exception error = null;
		using (var done = new ManualResetEventSlim())
		{
			Looper.Post(() => { try { action(); } catch (Exception e) { error = e; } finally { done.Set(); } });
			done.Wait();
		}
		if (error != null)
			ExceptionDispatchInfo.Throw(error);
	}

	public static void Start(bool hasIrEmitter) => OnUi(() =>
	{
		var activity = new MainActivity();
		activity.Resources.DisplayMetrics.WidthPixels = 1080;
		activity.Resources.DisplayMetrics.HeightPixels = 2160;
		activity.Resources.DisplayMetrics.Density = 2.625f;
		activity.SystemServices[Context.ConsumerIrService] = new ConsumerIrManager(hasIrEmitter);
		activity.PerformCreate(null);
	});

	/// <summary>
	/// Performs one gesture line; false when the line is none.
	/// </summary>
	public static bool Gesture(string line)
	{
		float x = App.ScreenWidthXf / 2f, y = App.ScreenHeightXf / 2f, dx = App.ScreenWidthXf / 3f, dy = App.ScreenHeightXf / 4f;
		var words = line.Split(' ');
		switch (line)
		{
			case "swipe up": Swipe(x, y, x, y - dy); break;
			case "swipe down": Swipe(x, y, x, y + dy); break;
			case "swipe left": Swipe(x, y, x - dx, y); break;
			case "swipe right": Swipe(x, y, x + dx, y); break;
			case "tap": Swipe(x, y, x, y); break;
			case "double": Swipe(x, y, x, y); Swipe(x, y, x, y); break;
			case "hold": Swipe(x, y, x, y, 3200); break;
			case "corner": Swipe(10, 10, 10, 10); break;
			default:
				if (words.Length != 2 || words[0] != "wait" || !int.TryParse(words[1], out var ms))
					return false;
				Thread.Sleep(ms);
				break;
		}
		return true;
	}

	/// <summary>
	/// A finger down, held for holdMs, moved and lifted; points in dp within the touch view.
	/// </summary>
	public static void Swipe(float x0, float y0, float x1, float y1, int holdMs = 0)
	{
		Touch(MotionEventActions.Down, x0, y0);
		Thread.Sleep(holdMs);
		Touch(MotionEventActions.Move, x1, y1);
		Touch(MotionEventActions.Up, x1, y1);
	}

	static void Touch(MotionEventActions action, float x, float y) => OnUi(() =>
		Xamarin.Forms.Platform.Android.Platform.GetView(Application.Current.MainPage.FindByName<Grid>("grd"))
			.DispatchTouchEvent(new MotionEvent(action, x * App.Density, y * App.Density)));

	/// <summary>
	/// What the screen shows: visible labels with their colour, visible images, and the ad banner.
	/// </summary>
	public static string Screen()
	{
		var shown = new List<string>();
		OnUi(() => Walk(Application.Current.MainPage, shown));
		return "screen: " + string.Join(" | ", shown);
	}

	static void Walk(Element element, List<string> shown)
	{
		if (element is VisualElement visual && !visual.IsVisible)
			return;
		if (element is Label label)
			shown.Add($"\"{label.Text}\" {label.TextColor.ToHex()}");
		if (element is Image image)
			shown.Add(((FileImageSource)image.Source).File);
		if (element is MyAds.MyAdsBanner)
			shown.Add("banner");
		foreach (var child in ((IElementController)element).LogicalChildren)
			Walk(child, shown);
	}
}
