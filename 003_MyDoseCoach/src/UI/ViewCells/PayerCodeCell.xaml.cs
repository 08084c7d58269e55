/*
 * Holds one license row for a list: callers construct the cell, then call SetupCell to fill its
 * number, formatted validity dates and status color.
 */
using MyDoseCoach.Managers.Network.Models;
using MyDoseCoach.Utils;
using MyDoseCoach.Resources.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyDoseCoach.UI.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayerCodeCell : ViewCell
    {
        public string LicenseNumber {get;set;}
        public string ValidFrom {get;set;}
        public string ValidTo { get;set; }
        
        public Color StatusColor { get; set; }
        
        public PayerCodeCell()
        {
            InitializeComponent();
        }

        public void SetupCell(LicensePOCO license)
        {
            LicenseNumber = license.License;
            // DateTime.Parse uses the current culture and throws on a null or unparseable date,
            // leaving ValidFrom and ValidTo unset.
            var startDate = System.DateTime.Parse(license.ActivationDate);
            var endDate = System.DateTime.Parse(license.ExpirationDate);
            ValidFrom = TimeUtils.GetShortDateForServer(startDate);
            ValidTo = TimeUtils.GetShortDateForServer(endDate);
            // A true Status shows green; false shows dark gray.
            StatusColor = license.Status ? Color.Green : Color.DarkGray;
        }
    }
}
