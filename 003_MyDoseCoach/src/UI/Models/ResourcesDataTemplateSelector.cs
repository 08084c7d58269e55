using Xamarin.Forms;

namespace MyDoseCoach.UI.Models
{
    /// <summary>
    /// Picks the row template from the ResourceCell's type: SwitchTemplate for switch rows,
    /// TextTemplate for everything else.
    /// </summary>
    public class ResourcesDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TextTemplate { get; set; }

        public DataTemplate SwitchTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return (item as ResourceCell)?.Type == ResourceCell.ResourceCellType.SWITCH ? SwitchTemplate : TextTemplate;
        }
    }
}
