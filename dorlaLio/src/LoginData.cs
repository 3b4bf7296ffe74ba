/*
 * Holds the username and password entered for a login.
 */
namespace dorlaLio
{
	public class LoginData
	{
        public string Username { get; set; }
        public string Password { get; set; }        

    }
}
