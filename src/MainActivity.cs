/*
 * Declares the Android launcher activity for the MAUI app. It is reused when already on top, and
 * it handles rotation, theme and screen-size changes itself rather than being recreated.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.Core.Content;

namespace PACE
{
    [Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
    public class MainActivity : MauiAppCompatActivity
    {
   

    }
}
