using MyDoseCoach.Extensions;
using MyDoseCoach.Resources.Localization;
using MyDoseCoach.Utils;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace MyDoseCoach.Models
{
    /// <summary>
    /// ModelType is fixed when the item is built, so list templates can be chosen by type.
    /// </summary>
    public abstract class BaseHistoryItem
    {
        /// <summary>
        /// Encapsules the basic information about the items that can be added to a HistoryItem
        /// </summary>
        /// <param name="modelType"></param>
        public BaseHistoryItem(HistoryItemType modelType)
        {
            this.ModelType = modelType;
        }

        /// <summary>
        /// Date on which this item was recorded
        /// </summary>
        public DateTime Date { get; set; }

        public HistoryItemType ModelType { get; private set; }

        public enum HistoryItemType
        {
            /// <summary>
            /// Members are matched by name, so spelling changes affect any code that switches on
            /// them.
            /// </summary>
            CarePlan,
            Insulin,
            LBS,
            FBG,
            NoInfo,
            NewDoseCycle
        }
    }

    public class CarePlanHistoryItem : BaseHistoryItem
    {
        /// <summary>
        /// This class is a helper to create a label within the history collection
        /// </summary>
        public CarePlanHistoryItem() : base(HistoryItemType.CarePlan)
        {

        }

        public string MedicineName { get; set; }

        public DateTime FBGTime { get; set; }

        public DateTime DosingTime { get; set; }

        public string Text
        {
            get
            {
                // The localized format takes five arguments in this order: date, time, medicine,
                // reading time and dosing time.
                var value = string.Format(Strings.HISTORY_LIST_ACTIVATION, Date.ToShortDateString().ToStringCulture(), Date.ToShortTimeString().ToStringCulture(), this.MedicineName, FBGTime.ToShortTimeString().ToStringCulture(), DosingTime.ToShortTimeString().ToStringCulture());
                // Wrapped in HTML, so the format string and the medicine name end up inside
                // markup.
                return $"<p style=\"font-size:14px ;font-family: 'HelveticaNeue-Light', 'Helvetica Neue Light', 'Helvetica Neue', Helvetica, Arial, 'Lucida Grande', sans-serif;text-align: center\" > {value}</p>";
            }
        }
    }

    public class FBGHistoryItem : BaseHistoryItem
    {
        public FBGHistoryItem() : base(HistoryItemType.FBG)
        {

        }

        /// <summary>
        /// Displayable value of the fbg item
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Unit Of Measure of the fbg item
        /// </summary>
        public string UM { get; set; }
    }

    /// <summary>
    /// Every group starts with one NoInfoHistoryItem placeholder, so a group is never empty even
    /// before items are added.
    /// </summary>
    public class HistoryItemsGroup : List<BaseHistoryItem>
    {
        /// <summary>
        /// The format is captured once per group, when the group is created.
        /// </summary>
        private string dateFormat = CultureRegionHelper.HistoryDateFormat;

        /// <summary>
        /// This object is an helper to containeraze items that were recorded on the same date
        /// </summary>
        public HistoryItemsGroup(DateTime dateStart, DateTime? dateStop) : base(new List<BaseHistoryItem>() { new NoInfoHistoryItem() })
        {
            this.DateStart = dateStart;
            this.DateStop = dateStop;
        }

        /// <summary>
        /// Date on which the items were recorded
        /// </summary>
        public DateTime DateStart { get; set; }
        /// <summary>
        /// contains the end of the group (DateTime.Now)
        /// </summary>
        public DateTime? DateStop { get; set; }

        /// <summary>
        /// The header shows only the start date when DateStop is null, and otherwise shows "start -
        /// stop".
        /// </summary>
        public string Header => $"{this.DateStart.ToString(dateFormat).ToStringCulture()}{(DateStop.HasValue ? " - " + this.DateStop.Value.ToString(dateFormat).ToStringCulture() : "")}";
    }

    public class InsulinHistoryItem : BaseHistoryItem
    {
        public InsulinHistoryItem() : base(HistoryItemType.Insulin)
        {
        }

        /// <summary>
        /// Recorded value of the medicine
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// Unit Of Measure
        /// </summary>
        public string UM { get; set; }

        /// <summary>
        /// Color for the recorded value
        /// </summary>
        public Color ValueColor { get; set; }

        /// <summary>
        /// Recommended value according to algorithm
        /// </summary>
        public double RecommendedValue { get; set; }

        /// <summary>
        /// Unit Of Measure
        /// </summary>
        public string RecommendedUM { get; set; }

        /// <summary>
        /// Zero, negative and NaN values all show "--", because the negated comparison fails for
        /// each of them.
        /// </summary>
        public string DisplayRecommendedValue => !(this.RecommendedValue > 0) ? "--" : this.RecommendedValue.ToStringCulture();
    }

    public class LBSHistoryItem : BaseHistoryItem
    {
        public LBSHistoryItem() : base(HistoryItemType.LBS)
        {

        }

        /// <summary>
        /// Date on which the drug was recorded
        /// </summary>
        public DateTime RecordedDate { get; set; }

        /// <summary>
        /// Recommended value
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Unit Of Measure
        /// </summary>
        public string UM { get; set; }
    }

    public class NewDoseCycleHistoryItem : BaseHistoryItem
    {
        /// <summary>
        /// This class is a helper to create a label within the history collection
        /// </summary>
        public NewDoseCycleHistoryItem() : base(HistoryItemType.NewDoseCycle)
        {

        }
    }

    public class NoInfoHistoryItem : BaseHistoryItem
    {
        /// <summary>
        /// This class is a helper to create a label within the history collection
        /// </summary>
        public NoInfoHistoryItem() : base(HistoryItemType.NoInfo)
        {

        }
    }
}
