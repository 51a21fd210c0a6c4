// Stand-in for Android.OS.Environment: the device's storage lives in DEVICE_DIR (default ./device),
// the shared storage ("sdcard") in DEVICE_DIR/sdcard and the app's private data in DEVICE_DIR/data.
namespace Android.OS
{
    public static class Environment
    {
        public static readonly string DeviceDirectory = System.IO.Path.GetFullPath(System.Environment.GetEnvironmentVariable("DEVICE_DIR") ?? "device");
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(System.IO.Path.Combine(DeviceDirectory, "sdcard"));
        public static Java.IO.File DataDirectory => new Java.IO.File(System.IO.Path.Combine(DeviceDirectory, "data"));
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = path; }
        public string AbsolutePath { get; }
    }
}
