using System.Collections.ObjectModel;

namespace MyDoseCoach.UI.Models
{
    /// <summary>
    /// One group of the resources list: its rows, headed by LongName.
    /// </summary>
    public class ResourceSectionModel : ObservableCollection<ResourceCell>
    {
        public string LongName
        {
            get;
            private set;
        }

        public string ShortName
        {
            get;
            private set;
        }

        public ResourceSectionModel(string longName, string shortName)
        {
            LongName = longName;
            ShortName = shortName;
        }
    }
}
