/*
 * Header button styles for a page. The right side offers none, burger, exit, close or menu, and
 * the left side offers the same plus back.
 */
using MyDoseCoach.Managers.Amplitude;
using MyDoseCoach.Resources;
using MyDoseCoach.UI.Controls;
using MyDoseCoach.UI.Views;
using MyDoseCoach.Utils;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace MyDoseCoach.UI.Pages
{
    public enum RightButtonStyle
    {
        None,
        Burger,
        Exit,
        Close,
        Menu
    }

    public enum LeftButtonStyle
    {
        None,
        Burger,
        Back,
        Exit
        , Close
        , Menu
    }

}
