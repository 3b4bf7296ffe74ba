using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;
using PhoneHost;
using SQLite;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace dorlaLio.Tests
{
    /// <summary>
    /// One phone and one fresh server stand-in for each test: the app runs on the test's thread as
    /// its main thread, against the server on a free loopback port, with an empty local database.
    /// </summary>
    public class Harness : IDisposable
    {
        static readonly Dictionary<FieldInfo, object> initialConstants =
            typeof(Constants).GetFields(BindingFlags.Public | BindingFlags.Static).ToDictionary(f => f, f => f.GetValue(null));

        [ModuleInitializer]
        internal static void UseTempAppData()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "dorlaLio-tests-" + Environment.ProcessId));
        }

        readonly WebApplication server;
        public string ServerUrl { get; }

        public Harness()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            foreach (var pair in initialConstants)
                pair.Key.SetValue(null, pair.Value);
            server = ServerStandIn.Program.Build(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
            server.Start();
            ServerUrl = server.Urls.First();
            Environment.SetEnvironmentVariable("DORLALIO_SERVER_URL", ServerUrl);
            Environment.SetEnvironmentVariable("PAYMENT_ACCESS_CODE", "AVDEMO0001");
            Environment.SetEnvironmentVariable("PAYMENT_MERCHANT_ID", "100001");
            PhoneHost.Program.ApplySettings();
            Phone.Output = TextWriter.Null;
            Phone.Init();
            App.IsUserLoggedIn = false;
            using (var db = new SQLiteConnection(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "TodoSQLite.db3")))
            {
                db.CreateTable<User>();
                db.CreateTable<Defaults>();
                db.DeleteAll<User>();
                db.DeleteAll<Defaults>();
            }
        }

        public void Dispose()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            server.StopAsync().Wait();
        }

        public App Start() => Phone.Show(new App());

        /// <summary>The page now shown: MainPage, or the main page's Detail, through navigation and tabs.</summary>
        public static Page Shown
        {
            get
            {
                Page page = Application.Current.MainPage;
                if (page is MasterDetailPage main)
                    page = main.Detail;
                while (page is NavigationPage navigation)
                    page = navigation.CurrentPage;
                return page;
            }
        }

        public static T WaitFor<T>() where T : Page
        {
            Assert.True(Phone.RunUntil(() => Shown is T), "expected " + typeof(T).Name + ", shown " + Shown?.GetType().Name);
            return (T)Shown;
        }

        public static void Settle(double seconds = 0.3)
        {
            Phone.RunUntil(() => false, seconds);
        }

        public static void WaitAlert(string message)
        {
            Assert.True(Phone.RunUntil(() => Phone.Alerts.Contains(message)), "no alert \"" + message + "\"; alerts: " + string.Join(" | ", Phone.Alerts));
        }

        public static T Named<T>(Element page, string name) where T : Element
        {
            var found = ((IElementController)page).Descendants().OfType<T>().FirstOrDefault(e => e.StyleId == name)
                ?? (page as Page)?.FindByName<T>(name);
            Assert.True(found != null, name + " not found on " + page.GetType().Name);
            return found;
        }

        public static void Tap(Element page, string button) => Named<Button>(page, button).SendClicked();

        public static void Toolbar(Page page, string text) => ((IMenuItemController)page.ToolbarItems.First(t => t.Text == text)).Activate();

        public static IEnumerable<T> All<T>(Element root) => ((IElementController)root).Descendants().OfType<T>();

        /// <summary>Logs in with the seeded account through LoginPage and waits for the home page.</summary>
        public App LogIn(bool remember = true)
        {
            App app = Start();
            if (Shown is ActivationPage)
                Activation(app, "IDoSwitch");
            var login = WaitFor<LoginPage>();
            Named<Entry>(login, "agentcodeEntry").Text = "AG001";
            Named<Entry>(login, "usernameEntry").Text = "admin";
            Named<Entry>(login, "passwordEntry").Text = "secret";
            Named<Switch>(login, "RememberSwitch").IsToggled = remember;
            Tap(login, "LoginButton");
            WaitFor<HomePage>();
            return app;
        }

        public static void Activation(App app, string choice)
        {
            var page = WaitFor<ActivationPage>();
            Named<Switch>(page, choice).IsToggled = true;
            Tap(page, "LoginButton");
        }

        public static NewMainPagePage Main => (NewMainPagePage)Application.Current.MainPage;
    }
}
