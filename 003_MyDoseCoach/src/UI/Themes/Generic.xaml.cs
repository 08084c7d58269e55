/*
 * Resource dictionary whose constructor loads its entries from the paired XAML markup.
 */
using Xamarin.Forms;

namespace MyDoseCoach.UI.Themes
{
    public partial class Generic : ResourceDictionary
    {
        public Generic()
        {
            InitializeComponent();
        }
    }
}
