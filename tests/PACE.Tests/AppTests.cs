using Android;
using Microsoft.Maui.Graphics;
using PACE;
using PACE.Views;

namespace PACE.Tests;

public class AppTests
{
	static Phone Start(bool online) => Phone.Start<MainApplication, MainActivity>(online);

	[Fact]
	public void PopupTitleIsRedForErrorsAndInternetElseGreen()
	{
		Assert.Equal(Colors.Red, new ModelPopup("Error", "m").FindByName<Label>("txtTitle").TextColor);
		Assert.Equal(Colors.Red, new ModelPopup("No Internet", "m").FindByName<Label>("txtTitle").TextColor);
		Assert.Equal(Colors.Green, new ModelPopup("Saved", "m").FindByName<Label>("txtTitle").TextColor);
	}
}
