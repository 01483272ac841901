using Android;
using Microsoft.Maui.Graphics;
using PACE.Views;
using Plugin.LatestVersion;

namespace PACE.Tests;

public class AppTests
{
	const string Portal = "https://lms-portal.example/";
	const string Login = Portal + "login-mob.php";

	static Phone Start(bool online) => Phone.Start<MainApplication, MainActivity>(online);

	/// <summary>
	/// Gives null when no popup is open, because Popup is the top of the popup stack or null.
	/// </summary>
	static string Message(Phone phone) => phone.Popup?.FindByName<Label>("Message").Text;

	[Fact]
	public void PopupTitleIsRedForErrorsAndInternetElseGreen()
	{
		Assert.Equal(Colors.Red, new ModelPopup("Error", "m").FindByName<Label>("txtTitle").TextColor);
		Assert.Equal(Colors.Red, new ModelPopup("No Internet", "m").FindByName<Label>("txtTitle").TextColor);
		Assert.Equal(Colors.Green, new ModelPopup("Saved", "m").FindByName<Label>("txtTitle").TextColor);
	}

	[Fact]
	public void OnlineStartShowsTheLoginPage()
	{
		Assert.Equal(Login, Start(true).Url);
	}

	[Fact]
	public void OfflineStartShowsTheRedPopupOkClosesItAndBackLeavesUntilTheLoginPageLoads()
	{
		var phone = Start(false);
		// An offline start is expected to load no page at all, so Url stays null.
		Assert.Null(phone.Url);
		Assert.Equal("No Internet connection.", Message(phone));
		Assert.Equal(Colors.Red, phone.Popup.FindByName<Label>("txtTitle").TextColor);
		Assert.True(phone.Tap("Ok"));
		Assert.Null(phone.Popup);
		// False means the activity closes; once the network returns, the login page loads and Back
		// is then swallowed.
		Assert.False(phone.Back());
		phone.SetOnline(true);
		Assert.True(phone.Back());
	}

	[Fact]
	public void LosingTheNetworkShowsAPopupAndItsReturnLoadsTheLoginPage()
	{
		var phone = Start(true);
		phone.Open(Portal + "course.html");
		phone.SetOnline(false);
		Assert.Equal("Internet connection lost.", Message(phone));
		phone.Tap("Ok");
		phone.SetOnline(true);
		// The login page loads after reconnecting, even though the user was on course.html.
		Assert.Equal(Login, phone.Url);
	}

	[Fact]
	public void AfterAReconnectAnOfflineLinkPushesOnePopup()
	{
		var phone = Start(true);
		phone.SetOnline(false);
		phone.Tap("Ok");
		phone.SetOnline(true);
		phone.SetOnline(false);
		phone.Tap("Ok");
		phone.Open(Portal + "dashboard.html");
		// If two popups had been pushed, one would still be open after a single Ok.
		Assert.True(phone.Tap("Ok"));
		Assert.Null(phone.Popup);
	}

	[Fact]
	public void AnOfflineLinkIsCancelledAndSignUpStaysOutOfTheHistory()
	{
		var phone = Start(true);
		phone.SetOnline(false);
		phone.Tap("Ok");
		phone.Open(Portal + "course.html");
		// The app cancels the offline navigation, so Phone.Open returns early and the Url stays on
		// the login page.
		Assert.Equal(Login, phone.Url);
		Assert.Equal("No Internet connection.", Message(phone));
		phone.Tap("Ok");
		phone.SetOnline(true);
		phone.Open(Portal + "market-watch.html");
		phone.Open(Portal + "sign-up.html");
		Assert.True(phone.Back());
		Assert.Equal("Are you sure you want to exit?", phone.Alert.Message);
		phone.Tap("No");
	}

	[Fact]
	public void BackIsSwallowedOnLoginAsksToExitOnADashboardAndElseGoesBack()
	{
		var phone = Start(true);
		// Back on the login page is handled (true) but leaves the Url unchanged.
		Assert.True(phone.Back());
		Assert.Equal(Login, phone.Url);
		phone.Open(Portal + "dashboard.html");
		Assert.True(phone.Back());
		Assert.Equal("Are you sure you want to exit?", phone.Alert.Message);
		Assert.True(phone.Tap("No"));
		Assert.Null(phone.Alert);
		phone.Open(Portal + "course.html");
		Assert.True(phone.Back());
		// Back pops the phone's back history, returning to the page that was open before
		// course.html.
		Assert.Equal(Portal + "dashboard.html", phone.Url);
	}

	[Fact]
	public async Task AHigherVersionCodeAsksToUpdateAndUpdateOpensTheStore()
	{
		using var server = VersionServer.Start(5081, 2);
		var phone = Start(true);
		var done = VerTest(phone, 5081);
		// The alert appears only after the HTTP reply arrives, so this polls every 10 ms, about 10
		// s at most.
		for (int i = 0; phone.Alert == null && i < 1000; i++)
			await Task.Delay(10);
		Assert.Equal("New Version Available", phone.Alert.Title);
		Assert.True(phone.Tap("Update"));
		await done;
		Assert.True(CrossLatestVersion.Current.StorePageOpened);
	}

	[Fact]
	public async Task AnEqualVersionCodeOrAnUnreachableServerAsksNothing()
	{
		var phone = Start(true);
		using (VersionServer.Start(5082, 1))
			await VerTest(phone, 5082);
		// The listener was disposed above, so this second call finds no server.
		await VerTest(phone, 5082);
		Assert.Null(phone.Alert);
	}

	/// <summary>Calls verTest against the stand-in server; the task ends when verTest does.</summary>
	static Task VerTest(Phone phone, int port)
	{
		// Points verTest at the local server, on the port that the test started it on.
		Environment.SetEnvironmentVariable("PACE_VERSION_URL", $"http://127.0.0.1:{port}/server/version-control.php");
		var previous = SynchronizationContext.Current;
		var context = new CompletionContext();
		SynchronizationContext.SetSynchronizationContext(context);
		((MainPage)phone.Page).verTest();
		// The context is installed only while verTest starts, because an async void method
		// captures the current context on entry and reports its end there.
		SynchronizationContext.SetSynchronizationContext(previous);
		// A verTest that never ends fails with a timeout after 10 s rather than hanging the test.
		return context.Completed.Task.WaitAsync(TimeSpan.FromSeconds(10));
	}

	/// <summary>Tells when an async void method that started under it has ended.</summary>
	class CompletionContext : SynchronizationContext
	{
		public TaskCompletionSource Completed { get; } = new();

		/// <summary>
		/// TrySetResult does nothing if Post has already failed the task.
		/// </summary>
		public override void OperationCompleted() => Completed.TrySetResult();

		/// <summary>Runs the work at once; an exception that leaves verTest fails the task.</summary>
		public override void Post(SendOrPostCallback d, object state)
		{
			// Continuations run inline on whichever thread posts them, and an exception that
			// escapes verTest is posted here and faults Completed.
			try { d(state); }
			catch (Exception e) { Completed.TrySetException(e); }
		}
	}
}
