// Stand-ins for two packages that are not served here: CommunityToolkit.Maui, whose setup has
// nothing to register for this app, and Plugin.LatestVersion, whose store is not here: opening the
// app's store page is recorded, and the phone shows it.
namespace CommunityToolkit.Maui
{
	public static class AppBuilderExtensions
	{
		public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
	}
}

namespace Plugin.LatestVersion
{
	public class CrossLatestVersion
	{
		public static CrossLatestVersion Current { get; } = new();

		public bool StorePageOpened { get; internal set; }

		public Task OpenAppInStore()
		{
			StorePageOpened = true;
			return Task.CompletedTask;
		}
	}
}
