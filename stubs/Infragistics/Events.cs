// Plain stand-in for the Infragistics WPF data grid, which can't be had here.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
    public class SortedEventArgs : EventArgs
    {
    }

    public class GroupedEventArgs : EventArgs
    {
    }

    public class FieldPositionChangedEventArgs : EventArgs
    {
    }

    public class RecordFilterChangedEventArgs : EventArgs
    {
        public RecordFilterChangedEventArgs(RecordFilter recordFilter)
        {
            RecordFilter = recordFilter;
        }

        /// <summary>
        /// The grid's filter for the field whose filter the user changed.
        /// </summary>
        public RecordFilter RecordFilter { get; }
    }
}
