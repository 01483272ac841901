/*
 * Hosts the portal in a WebView and shows popups when connectivity is lost. The constructor checks
 * the network and subscribes to changes; when online it loads the mobile login page. Every
 * navigation is checked again: it is cancelled while offline, otherwise its URL becomes the
 * current URL and is added to a history list. The back button reads that state to decide whether
 * to stay put, ask to exit or step back in the WebView. verTest separately compares the build
 * number with a server version code.
 */
using Android.OS;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using Mopups.Pages;
using Mopups.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PACE.Views;
using Plugin.LatestVersion;
using System.Diagnostics.Metrics;
using Microsoft.Maui.Platform;
using static Microsoft.Maui.ApplicationModel.Permissions;
using Android.Webkit;


namespace PACE;

public partial class MainPage : ContentPage
{
	int count = 0;
    private string currentNavigatedUrl = "";
    /// <summary>
    /// Holds visited URLs in order, leaving out login and sign-up pages; nothing here removes
    /// entries.
    /// </summary>
    List<string> history = new List<string>();

    /// <summary>
    /// Set before the login and sign-up filter, so it can name the login page; it stays empty until
    /// the first navigation.
    /// </summary>
    private string currentUrl = "";

    public MainPage()
	{
		InitializeComponent();
        CheckInternetConnectivity();
        
    }
   

    /// <summary>
    /// Runs from the constructor without being awaited, so the page finishes building before any
    /// popup appears. The handler is attached before the first check, so a change during that check
    /// is seen.
    /// </summary>
    private async void CheckInternetConnectivity()
    {
        Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
        {
            this.LoadWebView();

        }
        else
        {
            await MopupService.Instance.PushAsync(new ModelPopup("Internet", "No Internet connection."), true);
        }
    }

    /// <summary>
    /// Each time the network comes back the login page is loaded again.
    /// </summary>
    async void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
    {
        if (e.NetworkAccess == NetworkAccess.Internet)
        {
            this.LoadWebView();
        }
        else
        {
            await MopupService.Instance.PushAsync(new ModelPopup("Internet", "Internet connection lost."), true);
        }
    }

    private async Task LoadWebView()
    {
        
        string url = Path.Combine("https://lms-portal.example", "login-mob.php");
        // The handler is attached once, however often the page is loaded, and before the load starts.
        webViewBrowser.Navigating -=  WebViewPage_Navigating;
        webViewBrowser.Navigating +=  WebViewPage_Navigating;
        webViewBrowser.Source = new UrlWebViewSource { Url = url };
    }

    private void WebViewPage_Navigating(object sender, WebNavigatingEventArgs e)
    {
        // Checked on every navigation, not only at load, so links tapped while offline are stopped
        // inside the page.
        if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
        {
            // Cancel the navigation and show an alert
            e.Cancel = true;
            // The handler is synchronous, so the cancel takes effect at once and the popup is
            // queued to run afterwards on the main thread.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await MopupService.Instance.PushAsync(new ModelPopup("Internet", "No Internet connection."), true);
            });
            return;
        }
        // A null URL becomes empty so the Contains checks here and in the back handler never run
        // on null.
        currentUrl = e.Url ?? "";
        // For example, a login-mob.php address updates currentUrl only, while a dashboard page is
        // also added to history.
        if (!(currentUrl.Contains("login-mob.php") || currentUrl.Contains("sign-up.html")))
        {
            history.Add(currentUrl);
        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true marks the press as handled, so on the login page back does nothing and
        // the app stays open.
        if (currentUrl.Contains("login-mob.php"))
        {
            return true;
        }else if (currentUrl.Contains("dashboard"))
        {
           
            // The override must return before the user answers, so the dialog is posted and true
            // is returned at once; choosing Yes ends the whole process.
            Device.BeginInvokeOnMainThread(async () =>
            { 
                bool answer = await DisplayAlert(null, "Are you sure you want to exit?", "Yes", "No");
                if (answer)
                {
                    Android.OS.Process.KillProcess(Android.OS.Process.MyPid());

                }
            });
            return true;
        }
        
        else if (webViewBrowser.CanGoBack)
        {
            // The last recorded page decides: market-watch asks to exit like the dashboard, and
            // any other page steps back.
            if (history.Count != 0)
            {
                var loadedUrl = history[history.Count - 1];
                    
                if (history.Count>1)
                {
                    var beforeUrl = history[history.Count - 2];

                }
                if (loadedUrl.Contains("/market-watch.html"))
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        bool answer = await DisplayAlert(null, "Are you sure you want to exit?", "Yes", "No");
                        if (answer)
                        {
                            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());

                        }
                    });
                    return true;
                }
                else
                {
                    webViewBrowser.GoBack();

                    return true;
                }
                
            }
            // Reached when the history is empty but the WebView still has pages behind it.
            webViewBrowser.GoBack();
            return true;
        }
        
        // When no page matched and there is nothing to go back to, MAUI's default back handling
        // applies.
        return base.OnBackButtonPressed();
    }

    protected override void  OnAppearing()
    {
       
        base.OnAppearing();

    }

    /// <summary>
    /// Compares the build number with the server's VersionCode. A build string that is not a
    /// number throws inside an async void; an unreachable server or a bad reply asks nothing.
    /// </summary>
    public async void verTest()
    {
        // Track records this launch, and it is called before CurrentBuild is read.
        VersionTracking.Track();
        string versionTrackBuild = VersionTracking.CurrentBuild;
        int currentBuild = Convert.ToInt32(versionTrackBuild);

        // The environment variable, when set, takes the place of the built-in endpoint.
        string url = Environment.GetEnvironmentVariable("PACE_VERSION_URL") ?? "https://app-updates.example/server/version-control.php";
        var client = new HttpClient();
        int latestVersionCode;
        try
        {
            var raw = await client.GetStringAsync(url);

            var result = JObject.Parse(raw);
            // Expects a JSON object such as {"VersionCode": 13}; if the field is missing,
            // SelectToken gives null and the exception is caught below.
            latestVersionCode = Convert.ToInt32(result.SelectToken("VersionCode").ToString());
        }
        catch (Exception)
        {
            return;
        }

        // For example, build 12 against server 13 shows the prompt, while 13 against 13 does
        // nothing.
        if (currentBuild< latestVersionCode)
        {

            // DisplayAlert returns true for its first button, labelled Cancel, and false for
            // Update.
            var answer = await DisplayAlert("New Version Available", "Please update app to new version continue working", "Cancel", "Update");
            if (answer)
            {
                // Both answers end by quitting the app; Update first opens the store listing.
                App.Current.Quit();
            }
            if (!answer)
            {
                await CrossLatestVersion.Current.OpenAppInStore();
                App.Current.Quit();
            }

        }

      
    }


}
