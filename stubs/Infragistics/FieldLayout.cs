// Plain stand-in for the Infragistics WPF data grid, which can't be had here.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using Infragistics.Windows.Controls;

namespace Infragistics.Windows.DataPresenter
{
    public enum FixedFieldLocation
    {
        Scrollable,
        Fixed
    }

    /// <summary>
    /// The fields of a grid's records, one per property, and how the grid orders and filters them.
    /// </summary>
    public class FieldLayout
    {
        public FieldCollection Fields { get; } = new FieldCollection();

        /// <summary>
        /// Sort priority in order; a description with IsGroupBy groups by its field.
        /// </summary>
        public ObservableCollection<FieldSortDescription> SortedFields { get; } = new ObservableCollection<FieldSortDescription>();

        /// <summary>
        /// A record shows when every condition of every filter accepts its value of that filter's field.
        /// </summary>
        public ObservableCollection<RecordFilter> RecordFilters { get; } = new ObservableCollection<RecordFilter>();
    }

    /// <summary>
    /// Fields by name; an unknown name throws KeyNotFoundException.
    /// </summary>
    public class FieldCollection : KeyedCollection<string, Field>
    {
        protected override string GetKeyForItem(Field item)
        {
            return item.Name;
        }
    }

    /// <summary>
    /// A column of the grid. Setting a value to what it holds changes and redraws nothing.
    /// </summary>
    public class Field
    {
        private readonly XamDataGrid owner;
        private int actualPosition;
        private Visibility visibility;
        private FixedFieldLocation fixedLocation;
        private double width = 150;

        internal Field(XamDataGrid owner, PropertyDescriptor descriptor, int position)
        {
            this.owner = owner;
            Descriptor = descriptor;
            actualPosition = position;
        }

        internal PropertyDescriptor Descriptor { get; }

        public string Name => Descriptor.Name;

        public int ActualPosition
        {
            get => actualPosition;
            set => Set(ref actualPosition, value, owner.Redraw);
        }

        public Visibility Visibility
        {
            get => visibility;
            set => Set(ref visibility, value, owner.Redraw);
        }

        public FixedFieldLocation FixedLocation
        {
            get => fixedLocation;
            set => Set(ref fixedLocation, value, owner.Redraw);
        }

        /// <summary>
        /// The width in pixels that the grid draws this field's column with.
        /// </summary>
        public double Width
        {
            get => width;
            set => Set(ref width, value, owner.UpdateWidths);
        }

        private static void Set<T>(ref T store, T value, Action changed)
        {
            if (!EqualityComparer<T>.Default.Equals(store, value))
            {
                store = value;
                changed();
            }
        }
    }

    public class FieldSortDescription
    {
        public ListSortDirection Direction { get; set; }

        public string FieldName { get; set; }

        public bool IsGroupBy { get; set; }
    }

    public class RecordFilter
    {
        public string FieldName { get; set; }

        public List<ICondition> Conditions { get; } = new List<ICondition>();
    }
}
