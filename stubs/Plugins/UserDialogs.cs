// Stand-in for Acr.UserDialogs (not served here): the phone's loading overlay, with only the
// members that the app calls. It keeps whether the overlay shows and its title.
namespace Acr.UserDialogs
{
    public enum MaskType { Black, Clear, None }

    public interface IUserDialogs
    {
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new UserDialogs();

        public bool IsLoading { get; private set; }
        public string LoadingTitle { get; private set; }
        public MaskType? LoadingMask { get; private set; }

        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            IsLoading = true;
            LoadingTitle = title;
            LoadingMask = maskType;
        }

        public void HideLoading()
        {
            IsLoading = false;
        }
    }
}
