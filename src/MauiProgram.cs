/*
 * Builds the MAUI app with App as its root, enables the Community Toolkit and registers two fonts
 * under aliases.
 */
using Microsoft.Extensions.Logging;
using CommunityToolkit.Maui;

namespace PACE;

public static class MauiProgram
{
	public static MauiApp CreateMauiApp()
	{
		var builder = MauiApp.CreateBuilder();
		builder.UseMauiApp<App>().UseMauiCommunityToolkit()
			.ConfigureFonts(fonts =>
			{
				fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
				fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
			});


		return builder.Build();
	}
}
