/*
 * Code-behind for a XAML resource dictionary; construction loads its markup-defined resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Themes
{
    public partial class Neutral : ResourceDictionary
    {
        public Neutral()
        {
            InitializeComponent();
        }
    }
}
