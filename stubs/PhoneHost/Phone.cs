// Stands in for the phone (not part of the app): starts the app as the phone's MAUI platform would,
// gives it a window, answers its alerts through the user, and runs the user's commands.
using System.Diagnostics;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Hosting;

namespace PhoneHost;

public sealed class PhoneOptions
{
    /// <summary>Where the phone prints (screen, alerts, toasts, crashes); null prints nothing (see <see cref="Phone.Log"/>).</summary>
    public TextWriter? Out { get; set; } = Console.Out;

    /// <summary>null: alerts wait for <see cref="Phone.Answer"/> (the <c>ok</c>/<c>cancel</c> commands); true: the user presses the accept button (or the only one) at once; false: cancel.</summary>
    public bool? AutoAnswerAlerts { get; set; }

    /// <summary>The API server address given to the app through API_SERVER_URL; default: the variable as set, else http://127.0.0.1:5511/api/.</summary>
    public string? ApiServerUrl { get; set; }

    /// <summary>How long the app must have done nothing for it to count as settled.</summary>
    public TimeSpan Quiet { get; set; } = TimeSpan.FromMilliseconds(300);

    /// <summary>The longest wait for the app to settle after a command.</summary>
    public TimeSpan MaxSettle { get; set; } = TimeSpan.FromSeconds(15);
}

/// <summary>An alert the app is showing, waiting for the user.</summary>
public sealed record PendingAlert(Page Page, AlertArguments Arguments, TaskCompletionSource<bool> Answer)
{
    public override string ToString() => Phone.Describe(Arguments);
}

/// <summary>
/// The phone. One per process (MAUI keeps static state): <see cref="Start(PhoneOptions?)"/> builds the
/// app with <c>QuaneTor.MauiProgram.CreateMauiApp()</c>. All app objects live on <see cref="Ui"/>;
/// use <see cref="OnUi{T}(Func{T})"/> to touch them. The user's actions (<see cref="Do"/>, <see cref="Tap"/>, …)
/// wait until the app has settled.
/// </summary>
public sealed partial class Phone
{
    public const string AlertKey = "Microsoft.Maui.Controls.DisplayAlert";
    const string DefaultServer = "http://127.0.0.1:5511/api/";

    static readonly object startGate = new();
    static Phone? current;

    readonly PhoneOptions options;
    readonly object gate = new();
    readonly List<string> log = new();
    readonly List<PendingAlert> pendingAlerts = new();
    readonly List<string> alertLog = new();
    readonly List<Exception> crashes = new();
    int httpInFlight;
    HttpWatch? httpWatch;

    Phone(PhoneOptions options, UiThread ui, PlatformServices services)
    {
        this.options = options;
        Ui = ui;
        Services = services;
        AutoAnswerAlerts = options.AutoAnswerAlerts;
    }

    /// <summary>The phone started in this process, if any.</summary>
    public static Phone? Current => current;

    public UiThread Ui { get; }
    public PlatformServices Services { get; }
    public MauiApp MauiApp { get; private set; } = null!;
    public Application App { get; private set; } = null!;
    public Window Window { get; private set; } = null!;
    public Shell Shell { get; private set; } = null!;

    /// <summary>The folder holding the app's data and cache folders (fresh for each start).</summary>
    public string RootDirectory { get; private set; } = "";

    public bool? AutoAnswerAlerts { get; set; }

    /// <summary>Every line the phone printed, oldest first.</summary>
    public IReadOnlyList<string> Log { get { lock (gate) return log.ToArray(); } }

    /// <summary>Alerts shown so far, as "Title: Message [buttons]".</summary>
    public IReadOnlyList<string> AlertLog { get { lock (gate) return alertLog.ToArray(); } }

    /// <summary>Alerts on screen waiting for an answer, oldest first.</summary>
    public IReadOnlyList<PendingAlert> PendingAlerts { get { lock (gate) return pendingAlerts.ToArray(); } }

    /// <summary>Exceptions that would have crashed the app on a phone.</summary>
    public IReadOnlyList<Exception> Crashes { get { lock (gate) return crashes.ToArray(); } }

    public IReadOnlyList<string> Opened => Services.Opened;
    public string? ClipboardText => Services.ClipboardText;

    public bool Online
    {
        get => Services.Online;
        set => Services.Online = value;
    }

    /// <summary>Starts the app through QuaneTor.MauiProgram (once per process; later calls return the same phone).</summary>
    public static Phone Start(PhoneOptions? options = null) =>
        Start(QuaneTor.MauiProgram.CreateMauiApp, typeof(QuaneTor.App).Assembly, options);

    /// <summary>Starts the app that <paramref name="createApp"/> builds; <paramref name="appAssembly"/> declares the version.</summary>
    public static Phone Start(Func<MauiApp> createApp, Assembly appAssembly, PhoneOptions? options = null)
    {
        lock (startGate)
        {
            if (current != null)
                return current;
            options ??= new PhoneOptions();

            var server = options.ApiServerUrl ?? Environment.GetEnvironmentVariable("API_SERVER_URL");
            Environment.SetEnvironmentVariable("API_SERVER_URL", string.IsNullOrEmpty(server) ? DefaultServer : server);

            var version = appAssembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                .FirstOrDefault(a => a.Key == "ApplicationDisplayVersion")?.Value ?? "1.0";
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "phone-" + Guid.NewGuid().ToString("N")[..12])).FullName;

            var ui = new UiThread();
            var dispatcher = new UiDispatcher(ui);
            DispatcherProvider.SetCurrent(dispatcher); // before anything bindable is created
            var services = new PlatformServices(root, version);
            var phone = new Phone(options, ui, services) { RootDirectory = root };
            services.Report = phone.Say;
            services.Install(ui);
            ui.Crash += phone.ReportCrash;
            // An exception on a thread-pool thread ends the process, as on a phone; say so first.
            AppDomain.CurrentDomain.UnhandledException += (_, e) =>
            {
                if (e.ExceptionObject is Exception ex) phone.ReportCrash(ex);
            };
            phone.WatchHttp();
            phone.WatchOverlays();

            ui.Invoke(() => phone.Boot(createApp));
            current = phone;
            phone.Say($"[phone] started: app {version}, API_SERVER_URL={Environment.GetEnvironmentVariable("API_SERVER_URL")}, data {services.AppDataDirectory}");
            phone.Settle();
            return phone;
        }
    }

    void Boot(Func<MauiApp> createApp)
    {
        MauiApp = createApp();
        PlatformServices.InstallMainThread(Ui);
        App = (Application)MauiApp.Services.GetRequiredService<IApplication>();

        // IApplication.CreateWindow also adds the window to App.Windows (Shell.Current, MainPage need it).
        Window = (Window)((IApplication)App).CreateWindow(null);
        Shell = Window.Page as Shell ?? throw new InvalidOperationException($"The app's window page is {Window.Page?.GetType().Name ?? "null"}, not a Shell.");

        // The Window's handler carries the MauiContext whose services answer DisplayAlert (AlertManager
        // looks the keyed delegate up there); the Shell's handler makes the Window subscribe to alerts.
        var windowHandler = new NullElementHandler();
        windowHandler.SetMauiContext(new MauiContext(new HostServices(MauiApp.Services, OnAlert)));
        Window.Handler = windowHandler;
        Shell.Handler = new NullViewHandler();

        // Pages never get handlers here; a phone's page is platform-enabled once shown.
        App.PageAppearing += (_, page) => page.IsPlatformEnabled = true;

        // The platform creates the visible tab's page; do the same at start and after each navigation.
        Shell.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(Shell.CurrentState))
                RealizeCurrent();
        };
        RealizeCurrent();
        if (Microsoft.Maui.ApplicationModel.MainThread.IsMainThread)
            throw new InvalidOperationException("MainThread.IsMainThread should be false on the stand-in (BeginInvokeOnMainThread always posts).");
    }

    void RealizeCurrent()
    {
        if (Shell.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController content && content.Page == null)
            content.GetOrCreateContent();
    }

    // ---------------------------------------------------------------- running and settling

    /// <summary>Runs <paramref name="f"/> on the UI thread and returns its result (no settling).</summary>
    public T OnUi<T>(Func<T> f) => Ui.Invoke(f);

    public void OnUi(Action a) => Ui.Invoke(a);

    /// <summary>Runs an async <paramref name="f"/> on the UI thread, waits for it, then settles.</summary>
    public T OnUi<T>(Func<Task<T>> f)
    {
        var task = Ui.Invoke(f);
        var result = task.GetAwaiter().GetResult();
        Settle();
        return result;
    }

    /// <summary>Waits until the UI queue has been idle and no HTTP request in flight for <see cref="PhoneOptions.Quiet"/> (at most <see cref="PhoneOptions.MaxSettle"/>).</summary>
    public void Settle()
    {
        if (Ui.IsCurrent)
            throw new InvalidOperationException("Settle() waits for the UI thread; do not call it from there.");
        var watch = Stopwatch.StartNew();
        var quiet = (long)options.Quiet.TotalMilliseconds;
        while (watch.Elapsed < options.MaxSettle)
        {
            if (Ui.IsIdle && Volatile.Read(ref httpInFlight) == 0 && Ui.QuietMilliseconds >= quiet)
                return;
            Thread.Sleep(20);
        }
        Say($"[phone] the app is still busy after {options.MaxSettle.TotalSeconds:0} s");
    }

    /// <summary>A user action: runs on the UI thread; an exception from it crashes the app (reported), a faulted task is reported; then settles.</summary>
    void Act(Func<Task?> action)
    {
        Task? task = null;
        try
        {
            task = Ui.Invoke(action);
        }
        catch (Exception e)
        {
            ReportCrash(e);
        }
        if (task != null)
        {
            var watch = Stopwatch.StartNew();
            while (!task.IsCompleted && watch.Elapsed < options.MaxSettle && PendingAlerts.Count == 0)
                Thread.Sleep(20);
            if (task.IsFaulted)
                ReportCrash(task.Exception!.GetBaseException());
        }
        Settle();
    }

    // HttpClient's own events: RequestStop comes only once the response body has been read (or the
    // request failed), so a request counts as in flight until the app's await can go on.
    void WatchHttp() => httpWatch = new HttpWatch(this);

    sealed class HttpWatch(Phone phone) : System.Diagnostics.Tracing.EventListener
    {
        protected override void OnEventSourceCreated(System.Diagnostics.Tracing.EventSource source)
        {
            if (source.Name == "System.Net.Http")
                EnableEvents(source, System.Diagnostics.Tracing.EventLevel.Informational);
        }

        protected override void OnEventWritten(System.Diagnostics.Tracing.EventWrittenEventArgs e)
        {
            if (e.EventName == "RequestStart") Interlocked.Increment(ref phone.httpInFlight);
            else if (e.EventName == "RequestStop") Interlocked.Decrement(ref phone.httpInFlight);
            else return;
            phone.Ui.Touch();
        }
    }

    // ---------------------------------------------------------------- output

    /// <summary>Prints a line (and keeps it in <see cref="Log"/>).</summary>
    public void Say(string line)
    {
        lock (gate)
        {
            log.Add(line);
            options.Out?.WriteLine(line);
            options.Out?.Flush();
        }
    }

    void ReportCrash(Exception e)
    {
        if (e is TargetInvocationException { InnerException: { } inner })
            e = inner;
        lock (gate) crashes.Add(e);
        var where = e.StackTrace?.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Contains("QuaneTor."));
        Say($"[crash] {e.GetType().Name}: {e.Message}{(where != null ? "  (" + where + ")" : "")}");
    }

    // ---------------------------------------------------------------- alerts

    internal static string Describe(AlertArguments a)
    {
        var buttons = a.Accept != null ? $"{a.Accept}/{a.Cancel}" : a.Cancel;
        return $"{a.Title}: {a.Message} [{buttons}]";
    }

    Task<bool> OnAlert(Page page, AlertArguments a)
    {
        var text = Describe(a);
        lock (gate) alertLog.Add(text);
        Say($"[alert] {text}");
        if (AutoAnswerAlerts is bool press)
        {
            var result = press && a.Accept != null;
            Say($"[phone] pressed {(press ? a.Accept ?? a.Cancel : a.Cancel)}");
            return Task.FromResult(result);
        }
        var pending = new PendingAlert(page, a, new TaskCompletionSource<bool>());
        lock (gate) pendingAlerts.Add(pending);
        return pending.Answer.Task;
    }

    /// <summary>Answers the alert on top (the newest): accept presses the accept button, or the only button when there is none (DisplayAlert then returns false); otherwise cancel.</summary>
    public string Answer(bool accept, bool print = true)
    {
        PendingAlert? top;
        lock (gate)
        {
            top = pendingAlerts.LastOrDefault();
            if (top != null) pendingAlerts.Remove(top);
        }
        if (top == null)
        {
            Say("[phone] no alert is open");
            return print ? PrintScreen() : "";
        }
        var a = top.Arguments;
        Say($"[phone] pressed {(accept ? a.Accept ?? a.Cancel : a.Cancel)}");
        Act(() =>
        {
            top.Answer.TrySetResult(accept && a.Accept != null);
            return null;
        });
        return print ? PrintScreen() : "";
    }

    // ---------------------------------------------------------------- stand-in handlers and services

    sealed class NullElementHandler : ElementHandler<IElement, object>
    {
        public NullElementHandler() : base(new PropertyMapper<IElement, NullElementHandler>()) { }
        protected override object CreatePlatformElement() => new();
    }

    sealed class NullViewHandler : ViewHandler<IView, object>
    {
        public NullViewHandler() : base(new PropertyMapper<IView, NullViewHandler>()) { }
        protected override object CreatePlatformView() => new();
    }

    /// <summary>The app's services plus the phone's DisplayAlert answer (the keyed delegate MAUI's AlertManager looks up).</summary>
    sealed class HostServices(IServiceProvider inner, Func<Page, AlertArguments, Task<bool>> alert) : IKeyedServiceProvider
    {
        public object? GetService(Type serviceType) =>
            serviceType == typeof(IServiceProvider) || serviceType == typeof(IKeyedServiceProvider) ? this : inner.GetService(serviceType);

        public object? GetKeyedService(Type serviceType, object? serviceKey)
        {
            if (serviceType == typeof(Func<Page, AlertArguments, Task<bool>>) && Equals(serviceKey, AlertKey))
                return alert;
            return (inner as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);
        }

        public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
            GetKeyedService(serviceType, serviceKey)
            ?? throw new InvalidOperationException($"No keyed service {serviceType} for key {serviceKey}.");
    }
}
