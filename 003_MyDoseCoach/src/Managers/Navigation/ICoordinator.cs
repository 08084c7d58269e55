/*
 * Pops the navigation stack back to the page of a given type by removing the pages in between and
 * then popping the top.
 */
using System;
using Xamarin.Forms;

namespace MyDoseCoach.Managers.Navigation
{
    public interface ICoordinator
    {
        void Start();
        static async void PopToRoot(Type destination)
        {
            var firstPage = 0;
            var count = 0;

            for (int i = Application.Current.MainPage.Navigation.NavigationStack.Count - 2; i > 0; i--)
            {
                if (Application.Current.MainPage.Navigation.NavigationStack[i].GetType().Equals(destination))
                    break;
                else
                {
                    firstPage = i;
                    count++;
                }
            }
            // Removed pages shift later ones down, so index firstPage is removed count times; an
            // absent destination lands on the root.
            for (int i = 0; i < count; i++)
            {
                Application.Current.MainPage.Navigation.RemovePage(Application.Current.MainPage.Navigation.NavigationStack[firstPage]);
            }

            await Application.Current.MainPage.Navigation.PopAsync();
        }
    }
}
