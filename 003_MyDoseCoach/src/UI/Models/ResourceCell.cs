/*
 * Models one row of a list: either a plain text row with a tap handler, or a switch row that also
 * carries a toggle handler. Setting IsToggled updates the stored value, notifies bindings through
 * PropertyChanged and then forwards the new value to the row's OnToggle callback. The constructor
 * that takes a toggle handler decides whether the switch accepts input.
 */
using System.ComponentModel;

using Xamarin.Forms;

namespace MyDoseCoach.UI.Models
{
    public class ResourceCell : INotifyPropertyChanged
    {
        private bool _isToggled;

        public enum ResourceCellType
        {
            TEXT, SWITCH
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ResourceCellType Type
        {
            get;
            private set;
        }

        public string Title
        {
            get;
            private set;
        }

        public bool SwitchInputTransparent
        {
            get;
            set;
        }

        public System.EventHandler OnItemTapped
        {
            get;
            private set;
        }

        public System.EventHandler<ToggledEventArgs> OnToggle
        {
            get;
            private set;
        }

        public bool IsToggled
        {
            get
            {
                return _isToggled;
            }

            set
            {
                // There is no equality check, so every assignment raises PropertyChanged and calls
                // OnToggle, even when the value is unchanged. Notification comes before the
                // callback.
                _isToggled = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsToggled)));
                OnToggle?.Invoke(this, new ToggledEventArgs(value));
            }
        }

        public ResourceCell(string title, System.EventHandler onItemTapped)
        {
            Type = ResourceCellType.TEXT;
            Title = title;
            OnItemTapped = onItemTapped;
        }

        public ResourceCell(string title, System.EventHandler onItemTapped, System.EventHandler<ToggledEventArgs> onToggle)
        {
            Type = ResourceCellType.SWITCH;
            Title = title;
            OnItemTapped = onItemTapped;
            OnToggle = onToggle;
            // A switch row built with a null toggle handler is marked input-transparent, so its
            // switch ignores user input.
            SwitchInputTransparent = onToggle is null;
        }
    }
}
