/*
 * Keeps the single running app in a static field, picks the start page by whether a stored user
 * exists, and offers static helpers that replace the whole MainPage. The one-argument constructor
 * handles a return from payment. It reads an order id from the page name into Constants and, for
 * "fromPaymentPage", shows a HomePage inside the current NewMainPagePage. It therefore needs
 * CurrentApp to be set already and its MainPage to be a NewMainPagePage.
 */
using Xamarin.Forms;
using System.Threading;
namespace dorlaLio
{
    public class App : Application
    {
        static Application app;
        public static Application CurrentApp {
            get { return app; }
        }
		public static CancellationTokenSource CancellationToken { get; set; }
		public static bool IsUserLoggedIn { get; set; }
		public static TodoItemManager TodoManager { get; set; }
		public int ResumeAtTodoId { get; set; }

        static TodoItemDatabase database;
		
		Label _label = new Label();

		public App(string PageName)
		{
			string PayOrderId = "";
			if (PageName.Contains("_"))
			{
				// For "fromPaymentPage_42" this gives order id "42" and page "fromPaymentPage";
				// any segments after a second underscore are dropped.
				PayOrderId = PageName.Split('_')[1];
				PageName = PageName.Split('_')[0];
				Constants.PayOrderId = PayOrderId;
			}
			if (PageName == "fromPaymentPage")
			{
                HomePage home = new HomePage();
                (CurrentApp.MainPage as NewMainPagePage).Detail = home;
                home.RaiseAlert();
            }
        }

        public App()
        {
            app = this;
			TodoManager = new TodoItemManager(new RestService());

            // A saved user goes straight to login; otherwise activation runs first, with either
            // page wrapped in a NavigationPage.
            if (Database.Get_User() != null)
            {
                MainPage = new NavigationPage(new LoginPage());
            }
            else
            {
                MainPage = new NavigationPage(new ActivationPage());
            }
        }
        
        public static void GoToRoot()
        {
            App.CurrentApp.MainPage = new NewMainPagePage();
        }

        /// <summary>
        /// Unlike the start-up page, this LoginPage is set without a NavigationPage around it.
        /// </summary>
        public static void GoToLogin()
        {
            App.CurrentApp.MainPage = new LoginPage();
        }


        /// <summary>
        /// The database is created on first access and then reused for the life of the process.
        /// </summary>
        public static TodoItemDatabase Database
        {
            get
            {
                if (database == null)
                {
                    database = new TodoItemDatabase();
                }
                return database;
            }
        }
        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
