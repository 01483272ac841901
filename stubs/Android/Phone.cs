// Stand-in for the phone that runs the app: it starts the application and its launcher activity,
// and plays the device: the main thread, the network, the installed app's version, preferences,
// and the screen, with its alerts, the top popup and the WebView's browser engine.
using System.Reflection;
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Mopups.Pages;
using Mopups.Services;
using Plugin.LatestVersion;

namespace Android;

public class Phone : IDispatcherProvider, IDispatcher, IConnectivity, IAppInfo, IPreferences
{
	readonly Dictionary<(string, string), object> preferences = new();
	readonly Stack<string> backHistory = new();
	readonly Assembly app;
	bool online;
	WebView web;

	Phone(bool online, Assembly app)
	{
		this.online = online;
		this.app = app;
		Services = new ServiceCollection()
			.AddSingleton<IConnectivity>(this)
			.AddSingleton<IAppInfo>(this)
			.AddSingleton<IPreferences>(this)
			.AddKeyedSingleton<Func<Page, AlertArguments, Task<bool>>>("Microsoft.Maui.Controls.DisplayAlert", ShowAlert)
			.BuildServiceProvider();
	}

	public static Phone Current { get; private set; }

	public IServiceProvider Services { get; }

	public Page Page { get; private set; }

	public string Url { get; private set; }

	public AlertArguments Alert { get; private set; }

	public PopupPage Popup => MopupService.Instance.PopupStack.LastOrDefault();

	/// <summary>Starts the app as Android does: the application first, then the launcher activity.</summary>
	public static Phone Start<TApplication, TActivity>(bool online)
		where TApplication : MauiApplication where TActivity : MauiAppCompatActivity, new()
	{
		Current = new Phone(online, typeof(TApplication).Assembly);
		DispatcherProvider.SetCurrent(Current);
		while (MopupService.Instance.PopupStack.Count > 0)
			MopupService.Instance.PopAsync(false);
		CrossLatestVersion.Current.StorePageOpened = false;
		((TApplication)Activator.CreateInstance(typeof(TApplication), IntPtr.Zero, JniHandleOwnership.DoNotTransfer)).OnCreate();
		new TActivity().OnCreate();
		return Current;
	}

	internal void Show(Page page)
	{
		Page = page;
		web = page.GetVisualTreeDescendants().OfType<WebView>().First();
		web.PropertyChanged += (sender, e) =>
		{
			if (e.PropertyName == WebView.SourceProperty.PropertyName)
				LoadSource();
		};
		((IWebViewController)web).GoBackRequested += (sender, e) =>
		{
			Url = backHistory.Pop();
			((IWebViewController)web).CanGoBack = backHistory.Count > 0;
		};
		LoadSource();
	}

	void LoadSource()
	{
		if (web.Source is UrlWebViewSource source)
			Open(source.Url);
	}

	/// <summary>The WebView goes to a URL, as when the user follows a link; the page may cancel it.</summary>
	public void Open(string url)
	{
		var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, url);
		((IWebViewController)web).SendNavigating(args);
		if (args.Cancel)
			return;
		if (Url != null)
			backHistory.Push(Url);
		Url = url;
		((IWebViewController)web).CanGoBack = backHistory.Count > 0;
	}

	public void SetOnline(bool online)
	{
		this.online = online;
		ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(NetworkAccess, ConnectionProfiles));
	}

	/// <summary>The Back key; false means the activity closes.</summary>
	public bool Back() => Page.SendBackButtonPressed();

	/// <summary>Taps a button on the open alert, else on the top popup; false when there is none.</summary>
	public bool Tap(string text)
	{
		var alert = Alert;
		if (alert != null)
		{
			if (text != alert.Accept && text != alert.Cancel)
				return false;
			Alert = null;
			alert.SetResult(text == alert.Accept);
			return true;
		}
		var button = Popup?.GetVisualTreeDescendants().OfType<Button>().FirstOrDefault(b => b.Text == text);
		((IButton)button)?.Clicked();
		return button != null;
	}

	public string Screen()
	{
		var screen = $"page: {Url ?? "(blank)"}\n";
		if (Popup is PopupPage popup)
		{
			var title = popup.FindByName<Label>("txtTitle");
			var colour = typeof(Colors).GetFields().FirstOrDefault(f => title.TextColor.Equals(f.GetValue(null)))?.Name ?? title.TextColor.ToHex();
			screen += $"popup: {title.Text} ({colour}): {popup.FindByName<Label>("Message").Text}\n";
		}
		if (Alert is AlertArguments alert)
			screen += $"alert: {alert.Title ?? "(no title)"}: {alert.Message} [{alert.Accept}] [{alert.Cancel}]\n";
		if (CrossLatestVersion.Current.StorePageOpened)
			screen += "store: the app's store page is open\n";
		return screen;
	}

	Task<bool> ShowAlert(Page page, AlertArguments alert)
	{
		Alert = alert;
		return alert.Result.Task;
	}

	// The main thread: the phone runs one command at a time, so work for it runs at once.
	public IDispatcher GetForCurrentThread() => this;
	public bool IsDispatchRequired => false;
	public bool Dispatch(Action action)
	{
		action();
		return true;
	}
	public bool DispatchDelayed(TimeSpan delay, Action action)
	{
		Task.Delay(delay).ContinueWith(_ => action());
		return true;
	}
	public IDispatcherTimer CreateTimer() => throw new NotSupportedException("The phone has no timers.");

	public NetworkAccess NetworkAccess => online ? NetworkAccess.Internet : NetworkAccess.None;
	public IEnumerable<ConnectionProfile> ConnectionProfiles => online ? [ConnectionProfile.WiFi] : [];
	public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

	// The installed app: its name and the versions that its project file sets.
	public string PackageName => app.GetName().Name;
	public string Name => app.GetName().Name;
	public string VersionString => Metadata("ApplicationDisplayVersion");
	public Version Version => new(VersionString);
	public string BuildString => Metadata("ApplicationVersion");
	public void ShowSettingsUI() { }
	public AppTheme RequestedTheme => AppTheme.Light;
	public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
	public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
	string Metadata(string key) => app.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == key).Value;

	public bool ContainsKey(string key, string sharedName) => preferences.ContainsKey((sharedName, key));
	public void Remove(string key, string sharedName) => preferences.Remove((sharedName, key));
	public void Clear(string sharedName)
	{
		foreach (var key in preferences.Keys.Where(k => k.Item1 == sharedName).ToList())
			preferences.Remove(key);
	}
	public void Set<T>(string key, T value, string sharedName) => preferences[(sharedName, key)] = value;
	public T Get<T>(string key, T defaultValue, string sharedName) => preferences.TryGetValue((sharedName, key), out var value) ? (T)value : defaultValue;
}
