// Stand-in for MAUI's Android base classes, whose Android build is not served here. The phone
// (Phone.cs) creates the application and then the activity, and their OnCreate starts the app as
// MAUI does on Android, with handlers that only hold the MauiContext.
using Android;
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Handlers;

namespace Microsoft.Maui
{
	public abstract class MauiApplication : IPlatformApplication
	{
		protected MauiApplication(IntPtr handle, JniHandleOwnership ownership)
		{
		}

		public IServiceProvider Services { get; private set; }

		public IApplication Application { get; private set; }

		protected abstract MauiApp CreateMauiApp();

		public virtual void OnCreate()
		{
			IPlatformApplication.Current = this;
			var mauiApp = CreateMauiApp();
			Services = mauiApp.Services;
			foreach (var service in Services.GetServices<IMauiInitializeService>())
				service.Initialize(Phone.Current.Services);
			Application = Services.GetRequiredService<IApplication>();
		}
	}

	public abstract class MauiAppCompatActivity
	{
		protected internal virtual void OnCreate()
		{
			var context = new MauiContext(Phone.Current.Services);
			var window = (Window)IPlatformApplication.Current.Application.CreateWindow(new ActivationState(context));
			window.Handler = new WindowHandler(context);
			window.Page.Handler = new PageHandler(context);
			((IWindow)window).Created();
			((IWindow)window).Activated();
			Phone.Current.Show(window.Page);
		}

		class WindowHandler : ElementHandler<IWindow, object>
		{
			public WindowHandler(IMauiContext context) : base(ElementMapper) => SetMauiContext(context);

			protected override object CreatePlatformElement() => new();
		}

		class PageHandler : ViewHandler<IView, object>
		{
			public PageHandler(IMauiContext context) : base(ViewMapper) => SetMauiContext(context);

			protected override object CreatePlatformView() => new();
		}
	}
}
