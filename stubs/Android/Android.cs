// Stand-in for the Android API names that the app's files use; there is no Android here.
namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ActivityAttribute : Attribute
	{
		public string Theme { get; set; }
		public bool MainLauncher { get; set; }
		public Content.PM.LaunchMode LaunchMode { get; set; }
		public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ApplicationAttribute : Attribute
	{
	}
}

namespace Android.Content.PM
{
	public enum LaunchMode { SingleTop = 1 }

	[Flags]
	public enum ConfigChanges { Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800, Density = 0x1000 }
}

namespace Android.OS
{
	public static class Process
	{
		public static int MyPid() => Environment.ProcessId;

		public static void KillProcess(int pid) => System.Diagnostics.Process.GetProcessById(pid).Kill();
	}
}

namespace Android.Runtime
{
	public enum JniHandleOwnership { DoNotTransfer }
}

// The app's files only name these two namespaces in usings; each holds a placeholder.
namespace Android.Webkit
{
	class WebViewEngine { }
}

namespace AndroidX.Core.Content
{
	class ContextCompat { }
}

namespace _Microsoft.Android.Resource.Designer
{
	public class ResourceConstant
	{
	}
}
