/*
 * A test page whose buttons cycle the app theme and UI language, open other test pages modally,
 * replace the root page, or show sample dialogs. The theme and culture handlers each keep a
 * counter field that advances on every click and wraps back to zero.
 */
using System;
using System.Globalization;
using System.Linq;
using MyDoseCoach.Resources.Localization;
using MyDoseCoach.UI.Themes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.Pages
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class TestPage : BaseTitlePage
  {
    private CultureInfo[] cultures;
    private int nextTheme;
    private int nextCulture;

    public TestPage()
    {
      InitializeComponent();
      // The neutral-culture list is read once here; the culture handler indexes into it on each
      // click.
      cultures = CultureInfo.GetCultures(CultureTypes.NeutralCultures);
    }

    private void Button_Clicked(object sender, EventArgs e)
    {
      // The counter is incremented before use, so the first click applies theme 1, and 3 wraps to
      // 0.
      nextTheme++;
      if (nextTheme == 4)
      {
        nextTheme = 0;
      }
      ThemesManager.ChangeTheme(nextTheme);
    }

    private void Button_Clicked_1(object sender, EventArgs e)
    {
      nextCulture++;
      // The index wraps to 0 when it reaches the array length; the first click selects index 1.
      if (nextCulture == cultures.Count())
      {
        nextCulture = 0;
      }
      Strings.Culture = cultures[nextCulture];
      CultureInfo.CurrentCulture = Strings.Culture;
      // The XAML is loaded again so the page's text picks up the newly set culture.
      InitializeComponent();
    }
    private void InfoButton_Clicked(object sender, EventArgs e)
    {
    }
    private void MainPage_Clicked(object sender, EventArgs e)
    {

      // This swaps the application's root page for a fresh navigation stack.
      Application.Current.MainPage = new NavigationPage(new MainPage());
    }

    private void Button_Clicked_2(object sender, EventArgs e)
    {
      Application.Current.MainPage.Navigation.PushModalAsync(new TestColors(), AnimateTransition);
    }
    private void newDose_Clicked(object sender, EventArgs e)
    {

    }
    private void newDose2_Clicked(object sender, EventArgs e)
    {

    }
    private void newDose3_Clicked(object sender, EventArgs e)
    {
    }

    private void Button_Clicked_3(object sender, EventArgs e)
    {
      Application.Current.MainPage.Navigation.PushModalAsync(new TestFonts(), AnimateTransition);
    }

    private async void Button_Clicked_4(object sender, EventArgs e)
    {
      var retVal = await App.DisplayAlert("OK", "Message", "accept", "Cancel");
      // The action dialog appears only when the alert returns true; its button runs ok.
      if (retVal)
        await App.DisplayActions("Title", "Hello", new ActionDialogButton("DisplayAlert", ok));
    }
    public void ok()
    {
      App.DisplayAlert("OK", "Message", "Cancel");
    }
  }
}
