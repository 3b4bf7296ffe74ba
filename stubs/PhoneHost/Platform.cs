// Stand-in for a Xamarin.Forms phone platform (Android), which can't run here: it does the
// platform's part and no more. Platform services and device info for Xamarin.Forms, one main
// thread with a single-threaded synchronization context, Application.Properties kept in memory,
// each DisplayAlert printed and answered as a user taps its first button, and each page that
// becomes MainPage or Detail printed. Nothing is drawn.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    /// <summary>The phone's UI thread: callbacks posted to it run one at a time, in order.</summary>
    public class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        public Thread Thread { get; } = Thread.CurrentThread;

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread)
                d(state);
            else
            {
                var done = new ManualResetEventSlim();
                queue.Add(() => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }
        }

        /// <summary>Runs the next callback, waiting up to the timeout for one; false when none came.</summary>
        public bool RunOne(TimeSpan timeout)
        {
            if (!queue.TryTake(out Action action, timeout))
                return false;
            try
            {
                action();
            }
            catch (Exception e)
            {
                Phone.Log("UNHANDLED: " + e);
            }
            return true;
        }
    }

    class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => Thread.CurrentThread != Phone.Main.Thread;
        /// <summary>
        /// RequestedTheme is fixed at Light in this stub, whereas Xamarin.Forms on Android reports
        /// the device's light or dark setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => Phone.Main.Post(_ => action(), null);
        public Ticker CreateTicker() => new TimerTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        /// <summary>
        /// Every color name gives Color.Default here, whereas the Android platform looks the name
        /// up among its system colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;
        /// <summary>
        /// Every native size is 0 by 0 in this stub, whereas the Android platform measures the
        /// view's native renderer.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
        /// <summary>
        /// This stub throws, whereas Xamarin.Forms on Android returns the app's isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("No isolated storage on the headless phone.");
        public void OpenUriAction(Uri uri) => Phone.Log("OPEN URI: " + uri);
        public void QuitApplication() => Phone.Close();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Body: return 16;
                default: return 14;
            }
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
                return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => BeginInvokeOnMainThread(() => { if (!callback()) timer.Dispose(); }), null, interval, interval);
        }
    }

    class TimerTicker : Ticker
    {
        Timer timer;

        protected override void EnableTimer() =>
            timer = new Timer(_ => Phone.Main.Post(s => SendSignals(), null), null, 16, 16);

        protected override void DisableTimer() => timer?.Dispose();
    }

    class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    class PropertiesDeserializer : IDeserializer
    {
        /// <summary>
        /// Properties live only in this static dictionary for the life of the process, whereas the
        /// Android deserializer writes them to a file in isolated storage, so here they are lost
        /// when the process ends.
        /// </summary>
        static IDictionary<string, object> saved = new Dictionary<string, object>();

        public Task<IDictionary<string, object>> DeserializePropertiesAsync() => Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>(saved));

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            saved = new Dictionary<string, object>(properties);
            return Task.CompletedTask;
        }
    }

    public static class Phone
    {
        public static MainThread Main { get; private set; }
        public static bool Closed { get; private set; }
        public static List<string> Alerts { get; } = new List<string>();
        public static TextWriter Output { get; set; } = Console.Out;

        public static void Log(string line) => Output.WriteLine(line);

        /// <summary>Makes the calling thread the phone's main thread and sets up the platform.</summary>
        public static void Init()
        {
            Main = new MainThread();
            SynchronizationContext.SetSynchronizationContext(Main);
            Closed = false;
            Alerts.Clear();
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            DependencyService.Register<IDeserializer, PropertiesDeserializer>();
            Devices.Register();
            MessagingCenter.Unsubscribe<Page, AlertArguments>(typeof(Phone), Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Phone), Page.AlertSignalName, (page, alert) =>
            {
                Alerts.Add(alert.Message);
                Log("ALERT [" + alert.Title + "] " + alert.Message + " -> " + (alert.Accept ?? alert.Cancel));
                // Android shows a dialog and completes the task only when the user taps; here the
                // result is set at once, true whenever an accept button exists and false
                // otherwise.
                alert.SetResult(alert.Accept != null);
            });
        }

        /// <summary>Shows the app as the platform does: its pages come alive and each page shown is printed.</summary>
        public static T Show<T>(T app) where T : Application
        {
            app.DescendantAdded += (s, e) => Enable(e.Element);
            app.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) Shown(app.MainPage); };
            Shown(app.MainPage);
            return app;
        }

        static void Enable(Element element)
        {
            if (element is VisualElement visual)
                visual.IsPlatformEnabled = true;
        }

        static void Shown(Page page)
        {
            if (page == null)
                return;
            Log("PAGE " + Describe(page));
            Enable(page);
            foreach (Element element in ((IElementController)page).Descendants())
                Enable(element);
            if (page is MasterDetailPage main)
            {
                Log("DETAIL " + Describe(main.Detail));
                main.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(MasterDetailPage.Detail)) Log("DETAIL " + Describe(main.Detail)); };
            }
        }

        public static string Describe(Page page)
        {
            while (page is NavigationPage navigation && navigation.CurrentPage != null)
                page = navigation.CurrentPage;
            return page == null ? "(none)" : page.GetType().Name + " \"" + page.Title + "\"";
        }

        /// <summary>Runs the main thread until the condition holds; false when it did not within the timeout.</summary>
        public static bool RunUntil(Func<bool> condition, double timeoutSeconds = 15)
        {
            var end = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            while (!condition())
            {
                if (Closed || DateTime.UtcNow > end)
                    return condition();
                Main.RunOne(TimeSpan.FromMilliseconds(20));
            }
            return true;
        }

        public static void Close()
        {
            Closed = true;
            Log("APP CLOSED");
        }
    }
}
