/*
 * Relays touches on an Android view to the shared TouchEffect. OnAttached picks the element's
 * native control, or its container when it has none, and subscribes OnTouch only if the element
 * carries a TorneVik.TouchEffect. OnTouch turns each down, move, up or cancel MotionEvent into a
 * TouchActionEventArgs, divides its pixel position by App.Density, and hands it to that effect's
 * OnTouchAction.
 */
using System.Linq;
using Android.Views;
using TouchTracking;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ResolutionGroupName("TorneVik")]
[assembly: ExportEffect(typeof(TorneVik.Droid.TouchEffect), "TouchEffect")]

namespace TorneVik.Droid
{
	/// <summary>
	/// Android side of TorneVik.TouchEffect: the view's MotionEvents become TouchAction events, located
	/// in dp relative to the view.
	/// </summary>
	public class TouchEffect : PlatformEffect
	{
		Android.Views.View view;
		TorneVik.TouchEffect formsEffect;

		protected override void OnAttached()
		{
			view = Control ?? Container;
			formsEffect = Element.Effects.OfType<TorneVik.TouchEffect>().FirstOrDefault();
			if (view != null && formsEffect != null)
				view.Touch += OnTouch;
		}

		protected override void OnDetached()
		{
			if (view != null)
				view.Touch -= OnTouch;
		}

		void OnTouch(object sender, Android.Views.View.TouchEventArgs args)
		{
			TouchActionType type;
			switch (args.Event.ActionMasked)
			{
				case MotionEventActions.Down: type = TouchActionType.Pressed; break;
				case MotionEventActions.Move: type = TouchActionType.Moved; break;
				case MotionEventActions.Up: type = TouchActionType.Released; break;
				case MotionEventActions.Cancel: type = TouchActionType.Cancelled; break;
				default: return;
			}
			// Pixels become dp, so a touch at 525 px on a density-2.625 screen arrives as 200.
			var location = new TouchTrackingPoint(args.Event.GetX() / App.Density, args.Event.GetY() / App.Density);
			formsEffect.OnTouchAction(Element, new TouchActionEventArgs(type, location));
		}
	}
}
