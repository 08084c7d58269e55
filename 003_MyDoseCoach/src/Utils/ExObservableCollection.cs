/*
 * Extends ObservableCollection with bulk loading: items are written to the inner Items list
 * silently, then a single Reset notification is raised instead of one event per item.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Collections.ObjectModel;

namespace MyDoseCoach.Utils
{
    public class ExObservableCollection<T> : ObservableCollection<T>
    {
        public ExObservableCollection() : base()
        { }

        public ExObservableCollection(IEnumerable<T> collection) : base(collection)
        { }

        public ExObservableCollection(List<T> list) : base(list)
        { }

        public void AddRange(IEnumerable<T> range)
        {
            foreach (var item in range)
            {
                Items.Add(item);
            }

            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// The clear is silent too, so replacing the contents raises only the one Reset from
        /// AddRange, even when the new range is empty.
        /// </summary>
        public void Reset(IEnumerable<T> range)
        {
            this.Items.Clear();
            AddRange(range);
        }
    }
}
