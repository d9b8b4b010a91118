// Stands in for the phone (not part of the app): the platform services (MAUI Essentials) that the
// app reaches, installed through Essentials' internal static setters.
using System.Reflection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace PhoneHost;

/// <summary>The phone's platform services. Events the user would see go to <see cref="Report"/>.</summary>
public sealed class PlatformServices : IConnectivity, IAppInfo, IDeviceInfo, IFileSystem, ILauncher, IBrowser, IClipboard, IFilePicker
{
    readonly object gate = new();
    readonly List<string> opened = new();
    NetworkAccess access = NetworkAccess.Internet;
    string? clipboard;

    public PlatformServices(string rootDirectory, string appVersion)
    {
        AppDataDirectory = Directory.CreateDirectory(Path.Combine(rootDirectory, "data")).FullName;
        CacheDirectory = Directory.CreateDirectory(Path.Combine(rootDirectory, "cache")).FullName;
        VersionString = appVersion;
    }

    /// <summary>Receives lines such as "[open] https://…" and "[clipboard] …".</summary>
    public Action<string> Report { get; set; } = _ => { };

    /// <summary>Installs this object as every service below, and the UI thread as MainThread.</summary>
    public void Install(UiThread ui)
    {
        Set(typeof(Connectivity), "SetCurrent", this);
        Set(typeof(AppInfo), "SetCurrent", this);
        Set(typeof(DeviceInfo), "SetCurrent", this);
        Set(typeof(FileSystem), "SetCurrent", this);
        Set(typeof(Launcher), "SetDefault", this);
        Set(typeof(Browser), "SetDefault", this);
        Set(typeof(Clipboard), "SetDefault", this);
        Set(typeof(FilePicker), "SetDefault", this);
        InstallMainThread(ui);
        // Named font sizes (FontSize="Medium" in XAML) are answered by the platform.
        Microsoft.Maui.Controls.DependencyService.Register<Microsoft.Maui.Controls.Internals.IFontNamedSizeService, AndroidFontSizes>();
    }

    /// <summary>Android's named font sizes (in dp), as MAUI's Android platform answers them.</summary>
    public sealed class AndroidFontSizes : Microsoft.Maui.Controls.Internals.IFontNamedSizeService
    {
        public double GetNamedSize(Microsoft.Maui.Controls.NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            Microsoft.Maui.Controls.NamedSize.Micro => 10,
            Microsoft.Maui.Controls.NamedSize.Small => 14,
            Microsoft.Maui.Controls.NamedSize.Medium => 17,
            Microsoft.Maui.Controls.NamedSize.Large => 22,
            Microsoft.Maui.Controls.NamedSize.Body => 16,
            Microsoft.Maui.Controls.NamedSize.Caption => 12,
            Microsoft.Maui.Controls.NamedSize.Header => 96,
            Microsoft.Maui.Controls.NamedSize.Subtitle => 16,
            Microsoft.Maui.Controls.NamedSize.Title => 24,
            _ => 14,
        };
    }

    /// <summary>MainThread through the UI queue. MAUI's app builder installs its own (inline on the UI
    /// thread), so this is called again once the app is built.</summary>
    public static void InstallMainThread(UiThread ui)
    {
        // isMainThread is always false, so MainThread.BeginInvokeOnMainThread always posts to the
        // queue (deferred, as the app's carousel constructors expect).
        typeof(MainThread).GetMethod("SetCustomImplementation", BindingFlags.Static | BindingFlags.NonPublic)!
            .Invoke(null, [(Func<bool>)(() => false), (Action<Action>)ui.Post]);
    }

    static void Set(Type facade, string method, object implementation) =>
        facade.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [implementation]);

    // ---- network ----
    public bool Online
    {
        get { lock (gate) return access == NetworkAccess.Internet; }
        set
        {
            lock (gate) access = value ? NetworkAccess.Internet : NetworkAccess.None;
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(NetworkAccess, ConnectionProfiles));
        }
    }
    public NetworkAccess NetworkAccess { get { lock (gate) return access; } }
    public IEnumerable<ConnectionProfile> ConnectionProfiles => Online ? [ConnectionProfile.WiFi] : [];
    public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged;

    // ---- app info ----
    public string PackageName => "com.quanetor.app";
    public string Name => "QuaneTor";
    public string VersionString { get; }
    public Version Version => Version.TryParse(VersionString, out var v) ? v : new Version(1, 0);
    public string BuildString => "1";
    public void ShowSettingsUI() => Report("[settings] app settings opened");
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;

    // ---- device info ----
    public string Model => "Pixel 7";
    public string Manufacturer => "Google";
    string IDeviceInfo.Name => "Phone stand-in";
    string IDeviceInfo.VersionString => "14";
    Version IDeviceInfo.Version => new(14, 0);
    public DevicePlatform Platform => DevicePlatform.Android;
    public DeviceIdiom Idiom => DeviceIdiom.Phone;
    public DeviceType DeviceType => DeviceType.Physical;

    // ---- file system ----
    public string CacheDirectory { get; }
    public string AppDataDirectory { get; }
    public Task<Stream> OpenAppPackageFileAsync(string filename) =>
        Task.FromException<Stream>(new FileNotFoundException("No app package file here.", filename));
    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(false);

    // ---- launcher and browser ----
    /// <summary>Addresses the app opened (launcher or browser), oldest first.</summary>
    public IReadOnlyList<string> Opened { get { lock (gate) return opened.ToArray(); } }

    void Open(string address)
    {
        lock (gate) opened.Add(address);
        Report($"[open] {address}");
    }

    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
    public Task<bool> OpenAsync(Uri uri) { Open(uri.ToString()); return Task.FromResult(true); }
    public Task<bool> OpenAsync(OpenFileRequest request) { Open(request.File?.FullPath ?? "(file)"); return Task.FromResult(true); }
    public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) => OpenAsync(uri);

    // ---- clipboard ----
    public bool HasText { get { lock (gate) return !string.IsNullOrEmpty(clipboard); } }
    public string? ClipboardText { get { lock (gate) return clipboard; } }
    public event EventHandler<EventArgs>? ClipboardContentChanged;
    public Task SetTextAsync(string? text)
    {
        lock (gate) clipboard = text;
        Report($"[clipboard] {text}");
        ClipboardContentChanged?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }
    public Task<string?> GetTextAsync() => Task.FromResult(ClipboardText);

    // ---- file picker ----
    /// <summary>The files the picker returns (the <c>files</c> command); empty means the user cancels.</summary>
    public List<string> FilesToPick { get; } = new();

    public Task<FileResult?> PickAsync(PickOptions? options = null)
    {
        var files = Picked();
        return Task.FromResult<FileResult?>(files.FirstOrDefault());
    }

    public Task<IEnumerable<FileResult>?> PickMultipleAsync(PickOptions? options = null) =>
        Task.FromResult<IEnumerable<FileResult>?>(Picked());

    List<FileResult> Picked()
    {
        List<string> paths;
        lock (gate) paths = FilesToPick.ToList();
        Report(paths.Count == 0 ? "[picker] opened; no file chosen" : $"[picker] chose {string.Join(", ", paths)}");
        return paths.Select(p => new FileResult(Path.GetFullPath(p))).ToList();
    }
}
