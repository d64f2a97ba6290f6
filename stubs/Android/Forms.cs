// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init, FormsAppCompatActivity (whose LoadApplication
// acts as a minimal renderer) and PlatformEffect, on top of the real Xamarin.Forms core from NuGet.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
	public static class Forms
	{
		/// <summary>
		/// Hands Forms the platform services and registers the assemblies' effects and dependencies.
		/// </summary>
		public static void Init(Context activity, Bundle bundle)
		{
			Device.PlatformServices = new AndroidPlatformServices();
			DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
			// No renderer attribute types are passed, unlike Forms.Init on Android, so no
			// renderers are registered.
			Registrar.RegisterAll(Array.Empty<Type>());
		}

		class SystemResourcesProvider : ISystemResourcesProvider
		{
			public IResourceDictionary GetSystemResources() => new ResourceDictionary();
		}

		class AndroidPlatformServices : IPlatformServices
		{
			public bool IsInvokeRequired => Thread.CurrentThread != Looper.MainThread;

			public OSAppTheme RequestedTheme => OSAppTheme.Light;

			public string RuntimePlatform => Device.Android;

			public void BeginInvokeOnMainThread(Action action) => Looper.Post(action);

			public Ticker CreateTicker() => new LooperTicker();

			public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

			public string GetHash(string input) => throw new NotSupportedException();

			public string GetMD5Hash(string input) => throw new NotSupportedException();

			public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14; // Android's default text size, for every named size

			public Color GetNamedColor(string name) => throw new NotSupportedException();

			public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

			public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

			public void OpenUriAction(Uri uri) => throw new NotSupportedException();

			/// <summary>
			/// This throws, whereas Xamarin.Forms on Android runs the callback on the main thread
			/// at each interval.
			/// </summary>
			public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();

			public void QuitApplication() => Looper.Quit();

			public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
		}

		/// <summary>
		/// Animation frames, about 60 a second, posted to the UI loop.
		/// </summary>
		class LooperTicker : Ticker
		{
			Timer timer;

			protected override void EnableTimer() => timer = new Timer(_ => Looper.Post(() => SendSignals()), null, 0, 16);

			protected override void DisableTimer() => timer?.Dispose();
		}
	}
}

namespace Xamarin.Forms.Platform.Android
{
	public class FormsAppCompatActivity : global::Android.App.Activity
	{
		/// <summary>
		/// Stands in for the renderers: every element of the page gets a view, and its effects attach.
		/// </summary>
		protected void LoadApplication(Application application) => Platform.Render(application.MainPage);
	}

	public static class Platform
	{
		static readonly ConditionalWeakTable<Element, global::Android.Views.View> views = new ConditionalWeakTable<Element, global::Android.Views.View>();

		public static global::Android.Views.View GetView(Element element) => views.TryGetValue(element, out var view) ? view : null;

		internal static void Render(Element element)
		{
			var view = element is Layout ? new global::Android.Views.ViewGroup() : new global::Android.Views.View();
			views.AddOrUpdate(element, view);
			element.EffectControlProvider = new EffectControlProvider(view);
			foreach (var child in ((IElementController)element).LogicalChildren)
				Render(child);
		}

		class EffectControlProvider : IEffectControlProvider
		{
			readonly global::Android.Views.View view;

			public EffectControlProvider(global::Android.Views.View view) { this.view = view; }

			public void RegisterEffect(Effect effect)
			{
				if (effect is PlatformEffect platformEffect)
				{
					// A non-layout element gets a null Container here, whereas on Android each
					// renderer supplies one.
					platformEffect.SetContainer(view as global::Android.Views.ViewGroup);
					platformEffect.SetControl(view is global::Android.Views.ViewGroup ? null : view);
				}
			}
		}
	}

	public abstract class PlatformEffect : PlatformEffect<global::Android.Views.ViewGroup, global::Android.Views.View>
	{
	}
}
