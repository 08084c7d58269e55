/*
 * Holds one entry's id, date, type and value; every field except the id is a string.
 */
namespace MyDoseCoach.UI.Pages
{
    public class DevEntryModel
    {
        public long tID { get; set; }
        public string Date { get; set; }
        public string Type { get; set; }
        public string Value { get; set; }
    }
}
