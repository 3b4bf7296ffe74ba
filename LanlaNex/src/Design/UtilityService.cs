/*
 * Formats one form pair with a trailing ampersand, or returns empty text when the value is null.
 */
namespace LanlaNex.Design
{
    public class UtilityService
    {
        public static string AddToPostParams(string paramKey, string paramValue)
        {
            if(paramValue != null)
            {
                return paramKey + "=" + paramValue + "&";
            }
            return "";
        }
    }
}
