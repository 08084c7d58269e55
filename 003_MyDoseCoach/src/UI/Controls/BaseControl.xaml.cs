/*
 * A Frame whose content comes from its paired XAML, loaded in the constructor.
 */
using Xamarin.Forms;

namespace MyDoseCoach.UI.Controls
{
    public partial class BaseControl : Frame
    {
        public BaseControl()
        {
            InitializeComponent();
        }
    }
}
