/*
 * A XAML-compiled content page that only loads its markup-defined layout.
 */
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace dorlaLio
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EmailTabPage : ContentPage
	{
		public EmailTabPage ()
		{
			// Must run before any control named in the XAML is accessed.
			InitializeComponent ();
		}
	}
}
