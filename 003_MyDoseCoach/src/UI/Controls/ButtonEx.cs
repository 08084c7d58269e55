using System;
using Xamarin.Forms;

namespace MyDoseCoach.UI.Controls
{
    /// <summary>
    /// Button that also reports its clicks as OnClick.
    /// </summary>
    public class ButtonEx : Button
    {
        public event EventHandler OnClick;

        public ButtonEx()
        {
            Clicked += (s, e) => OnClick?.Invoke(this, e);
        }
    }
}
