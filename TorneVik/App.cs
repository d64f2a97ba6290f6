using Xamarin.Forms;

namespace TorneVik
{
    public class App : Application
    {
        /// <summary>
        /// Screen size in density-independent units and in pixels, and the density; the platform head
        /// sets them before the app is created.
        /// </summary>
        public static int ScreenHeightXf { get; set; }
        public static int ScreenWidthXf { get; set; }
        public static int ScreenWidthPx { get; set; }
        public static int ScreenHeightPx { get; set; }
        public static float Density { get; set; }

        public App()
        {
            MainPage = new MainPage();
        }
    }
}
