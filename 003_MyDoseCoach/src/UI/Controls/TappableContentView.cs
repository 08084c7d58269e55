using System;
using Xamarin.Forms;

namespace MyDoseCoach.UI.Controls
{
    /// <summary>
    /// A ContentView whose OnClick is raised by a tap anywhere on it. The tap gesture is attached
    /// with the first handler, so a view nobody listens to is not tappable.
    /// </summary>
    public class TappableContentView : ContentView
    {
        public event EventHandler OnClick
        {
            add
            {
                if (onClick == null)
                    GestureRecognizers.Add(tap);
                onClick += value;
            }
            remove
            {
                onClick -= value;
                if (onClick == null)
                    GestureRecognizers.Remove(tap);
            }
        }

        private EventHandler onClick;
        private readonly TapGestureRecognizer tap = new TapGestureRecognizer();

        public TappableContentView()
        {
            tap.Tapped += (s, e) => onClick?.Invoke(this, e);
        }
    }
}
