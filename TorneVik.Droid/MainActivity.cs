/*
 * Android launcher activity that stores the consumer IR service in the static mCIR used by
 * IrBlaster_Android. It records the screen size on App in both pixels and density-independent
 * units. It then initialises ads, Xamarin.Essentials and Xamarin.Forms before loading the shared
 * App.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Xamarin.Forms;
using Android.Hardware;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.Locations;

namespace TorneVik.Droid
{
	[Activity(Label = "TorneVik", Icon = "@mipmap/icon", Theme = "@style/MainTheme", MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait)]
	public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
	{
		/// <summary>
		/// Shared with IrBlaster_Android; it is left null when the device reports no IR emitter.
		/// </summary>
		public static ConsumerIrManager mCIR;
		protected override void OnCreate(Bundle savedInstanceState)
		{
			try
			{
				mCIR = (ConsumerIrManager)GetSystemService(Context.ConsumerIrService);
				if (!mCIR.HasIrEmitter)
				{
					Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
					builder.SetTitle("Your device doesn't have IR Emitter");
					builder.SetMessage("App cannot function as expected!");
					builder.Show();
					// Cleared after the warning so that IrBlaster_Android's Transmit method sends
					// nothing.
					mCIR = null;
				}
			}
			catch (Exception ex)
			{

			}
			// Dividing pixels by density gives the units Forms layout uses; for example, 1080 px
			// at density 2.625 is 411.
			App.ScreenHeightXf = (int)(Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density);
			App.ScreenWidthXf = (int)(Resources.DisplayMetrics.WidthPixels / Resources.DisplayMetrics.Density);
			App.ScreenWidthPx = Resources.DisplayMetrics.WidthPixels;
			App.ScreenHeightPx = Resources.DisplayMetrics.HeightPixels;
			App.Density = Resources.DisplayMetrics.Density;
			base.OnCreate(savedInstanceState);

			MobileAds.Initialize(this);

			Xamarin.Essentials.Platform.Init(this, savedInstanceState);
			global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
			LoadApplication(new App());
		}
		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
		{
			// Forwards the permission results so Xamarin.Essentials can complete any permission
			// requests it has pending.
			Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
			base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
		}
	}
}
