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

        public static void TapText(Element page, string text) => All<Button>(page).First(b => b.Text == text).SendClicked();

        /// <summary>Runs the phone until the condition holds, failing with the alerts shown so far.</summary>
        public static void Until(Func<bool> condition, string what)
        {
            Assert.True(Phone.RunUntil(condition), what + "; alerts: " + string.Join(" | ", Phone.Alerts));
        }

        public static void Toolbar(Page page, string text) => ((IMenuItemController)page.ToolbarItems.First(t => t.Text == text)).Activate();

        public static IEnumerable<T> All<T>(Element root) => ((IElementController)root).Descendants().OfType<T>();

        /// <summary>Logs in with the seeded account through LoginPage and waits for the home page.</summary>
        public App LogIn(bool remember = true)
        {
            App app = Start();
            if (Shown is ActivationPage)
                Activation("IDoSwitch");
            var login = WaitFor<LoginPage>();
            Named<Entry>(login, "agentcodeEntry").Text = "AG001";
            Named<Entry>(login, "usernameEntry").Text = "admin";
            Named<Entry>(login, "passwordEntry").Text = "secret";
            Named<Switch>(login, "RememberSwitch").IsToggled = remember;
            Tap(login, "LoginButton");
            WaitFor<HomePage>();
            return app;
        }

        public static void Activation(string choice)
        {
            var page = WaitFor<ActivationPage>();
            Named<Switch>(page, choice).IsToggled = true;
            Tap(page, "LoginButton");
        }

        public static T Await<T>(System.Threading.Tasks.Task<T> task)
        {
            Assert.True(Phone.RunUntil(() => task.IsCompleted), "call did not finish");
            return task.Result;
        }

        /// <summary>The first invitation page: turns on the given types and source, then Next.</summary>
        public static void Invite(string[] types, string source)
        {
            Main.NavigateTo(new belvoMextionFirstPage());
            var first = WaitFor<belvoMextionFirstPage>();
            foreach (string type in new[] { "SMSSwitch", "VoiceSwitch", "EmailSwitch" })
                Named<Switch>(first, type).IsToggled = types.Contains(type);
            Named<Switch>(first, source).IsToggled = true;
            Tap(first, "NextButton");
        }

        /// <summary>The tab page of the given type inside the tabbed page now shown.</summary>
        public static T Tab<T>() where T : Page
        {
            var tabs = (TabbedPage)Shown;
            return tabs.Children.Cast<NavigationPage>().Select(n => n.CurrentPage).OfType<T>().Single();
        }

        /// <summary>Category page: a new category name, then Next to the message page.</summary>
        public static void NewCategory(string name)
        {
            var categories = WaitFor<belvoMextionContactsCBookPage>();
            Named<Entry>(categories, "NewCategoryEntry").Text = name;
            Tap(categories, "NextButton");
            WaitFor<belvoMextionThirdPage>();
        }

        /// <summary>From the category page, Back to the list tab of the given type, and "All" there.</summary>
        public static T BackToListAll<T>() where T : Page
        {
            Tap(WaitFor<belvoMextionContactsCBookPage>(), "BackButton");
            WaitFor<belvoMextionSecondPage>();
            var list = Tab<T>();
            Toolbar(list, "All");
            return list;
        }

        /// <summary>Contact book page: every category, then Next to the message page.</summary>
        public static void AllCategories()
        {
            var book = WaitFor<belvoMextionContactBookPage>();
            Until(() => Named<ListView>(book, "lstView").ItemsSource != null, "categories loaded");
            Toolbar(book, "All");
            Tap(book, "NextButton");
            WaitFor<belvoMextionThirdPage>();
        }

        public static void Message(string text)
        {
            var message = Tab<TextSMS3TabPage>();
            Named<Editor>(message, "MessageEntry").Text = text;
            Tap(message, "NextButton");
        }

        /// <summary>Final page: waits for the balance, picks the first sender id when asked, sends.</summary>
        public static belvoMextionFinalPage Send(string expectedAlert, bool pickSender = true)
        {
            var final = WaitFor<belvoMextionFinalPage>();
            Until(() => pickSender ? Named<Picker>(final, "SenderIdPicker").Items.Count > 0 : Named<Label>(final, "VoiceSMSReqLabel").Text != "", "balance loaded");
            if (pickSender)
                Named<Picker>(final, "SenderIdPicker").SelectedIndex = 0;
            Tap(final, "NextButton");
            WaitAlert(expectedAlert);
            WaitFor<HomePage>();
            return final;
        }

        /// <summary>Invites by typed numbers: adds each number by hand on TextSMSTypePage, then Next.</summary>
        public static void TypeNumbers(string[] types, params string[] numbers)
        {
            Invite(types, "ByTypeNumbersSwitch");
            var typed = WaitFor<TextSMSTypePage>();
            foreach (string number in numbers)
            {
                Toolbar(typed, "New");
                Named<Entry>(typed, "EnteredName").Text = number;
                TapText(typed, "OK");
            }
            Tap(typed, "NextButton");
        }

        /// <summary>Activates a new mobile from ActivationPage with the OTP that the server sent, ending logged in.</summary>
        public void ActivateNewMobile(string mobile)
        {
            Start();
            Activation("IDoNotSwitch");
            EnterMobile(mobile);
            WaitFor<Activation3Page>();
            EnterOtp(Constants.OTP);
            WaitFor<HomePage>();
        }

        /// <summary>Activation2Page: types the mobile and taps Next.</summary>
        public static void EnterMobile(string mobile)
        {
            var page = WaitFor<Activation2Page>();
            Named<Entry>(page, "MobileEntry").Text = mobile;
            Tap(page, "NextButton");
        }

        /// <summary>Activation3Page: types the OTP and taps Activate.</summary>
        public static void EnterOtp(string otp)
        {
            var page = WaitFor<Activation3Page>();
            Named<Entry>(page, "MobileEntry").Text = otp;
            Tap(page, "NextButton");
        }

        /// <summary>Sends a text SMS to typed numbers, now or scheduled for tomorrow, through the pages.</summary>
        public static void SendTyped(bool schedule, params string[] numbers)
        {
            TypeNumbers(new[] { "SMSSwitch" }, numbers);
            NewCategory("Typed");
            Message("Hello from the tests");
            if (schedule)
            {
                var final = WaitFor<belvoMextionFinalPage>();
                Named<Switch>(final, "ScheduleSwitch").IsToggled = true;
                Named<DatePicker>(final, "ScheduleDatePicker").Date = DateTime.Today.AddDays(1);
            }
            Send("Text SMS messages send successfully");
        }

        public static bool Loading => ((Acr.UserDialogs.UserDialogs)Acr.UserDialogs.UserDialogs.Instance).IsLoading;

        public static NewMainPagePage Main => (NewMainPagePage)Application.Current.MainPage;
    }
}
