// Stand-in for the Mopups package, which is not served here: a popup page, its scale animation's
// settings (kept, not played: there is no screen), and the service that keeps the stack of shown popups.
using Microsoft.Maui.Controls;
using Mopups.Animations;
using Mopups.Pages;

namespace Mopups.Pages
{
	public class PopupPage : ContentPage
	{
		public bool CloseWhenBackgroundIsClicked { get; set; } = true;
		public ScaleAnimation Animation { get; set; }
	}
}

namespace Mopups.Animations
{
	public enum MoveAnimationOptions { Center, Right }

	public class ScaleAnimation
	{
		public uint DurationIn { get; set; }
		public Easing EasingIn { get; set; }
		public MoveAnimationOptions PositionIn { get; set; }
		public MoveAnimationOptions PositionOut { get; set; }
		public double ScaleIn { get; set; }
		public double ScaleOut { get; set; }
	}
}

namespace Mopups.Services
{
	public class MopupService
	{
		readonly List<PopupPage> popupStack = new();

		public static MopupService Instance { get; } = new();

		public IReadOnlyList<PopupPage> PopupStack => popupStack;

		public Task PushAsync(PopupPage page, bool animate = true)
		{
			lock (popupStack)
				popupStack.Add(page);
			return Task.CompletedTask;
		}

		public Task PopAsync(bool animate = true)
		{
			lock (popupStack)
				popupStack.RemoveAt(popupStack.Count - 1);
			return Task.CompletedTask;
		}
	}
}
