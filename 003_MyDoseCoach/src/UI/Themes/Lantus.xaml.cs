/*
 * Resource dictionary that fills itself from its paired XAML markup when constructed.
 */
using Xamarin.Forms;

namespace MyDoseCoach.UI.Themes
{
    public partial class Lantus : ResourceDictionary
    {
        public Lantus()
        {
            InitializeComponent();
        }
    }
}
