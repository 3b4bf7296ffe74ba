/*
 * Checks that startup opens activation when no user is stored, and the login page once a logged-in
 * user is saved in the local database.
 */
using System.Linq;
using dorlaLio.Models;
using PhoneHost;
using Xamarin.Forms;
using Xunit;

namespace dorlaLio.Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_OpensActivationWithoutStoredUser_AndLoginWithOne()
        {
            using (var phone = new Harness())
            {
                phone.Start();
                Harness.WaitFor<ActivationPage>();
                // Saving this user record makes the second Start go to login instead of
                // activation.
                App.Database.Save_User(new User { Agency_ID = 1, ACode = "AG001", ECode = "admin", Password = "secret", IsLogin = true });
                phone.Start();
                Harness.WaitFor<LoginPage>();
            }
        }
    }
}
