/*
 * Code-behind for a XAML resource dictionary whose resources load on construction.
 */
using Xamarin.Forms;

namespace MyDoseCoach.UI.Themes
{
	public partial class Toujeo : ResourceDictionary
	{

        public Toujeo()
		{
			// Fills this dictionary from its XAML; without this call it stays empty.
			InitializeComponent ();
		}

	}
}
