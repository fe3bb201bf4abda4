// Plain stand-in for the Infragistics WPF data grid, which can't be had here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter.Events;

[assembly: XmlnsDefinition("http://infragistics.com/DataPresenter", "Infragistics.Windows.DataPresenter")]

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// Shows its records plainly in one ScrollViewer: a row of labels, one per visible field, fixed
    /// fields first, then the filtered and sorted records, with a line naming each group's value.
    /// The context menus of labels and values change the grid and raise its events; a change made
    /// in code redraws the grid and raises nothing.
    /// </summary>
    public class XamDataGrid : ContentControl
    {
        private readonly Grid panel = new Grid();
        private readonly List<Field> shown = new List<Field>();
        private IEnumerable dataSource;

        public XamDataGrid()
        {
            Content = new ScrollViewer { HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, Content = panel };
        }

        public event EventHandler<SortedEventArgs> Sorted;

        public event EventHandler<GroupedEventArgs> Grouped;

        public event EventHandler<FieldPositionChangedEventArgs> FieldPositionChanged;

        public event EventHandler<RecordFilterChangedEventArgs> RecordFilterChanged;

        public List<FieldLayout> FieldLayouts { get; } = new List<FieldLayout>();

        /// <summary>
        /// The records; the first one's properties give FieldLayouts[0] one field each, in order.
        /// </summary>
        public IEnumerable DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                // Only one field layout is built, from the first record's properties, and later
                // changes to the source collection itself are not watched. The real grid can hold
                // several layouts and tracks a source that raises collection-change notifications.
                FieldLayouts.Clear();
                object first = value == null ? null : value.Cast<object>().FirstOrDefault();
                if (first != null)
                {
                    FieldLayout layout = new FieldLayout();
                    foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(first))
                    {
                        layout.Fields.Add(new Field(this, property, layout.Fields.Count));
                    }
                    layout.SortedFields.CollectionChanged += delegate { Redraw(); };
                    layout.RecordFilters.CollectionChanged += delegate { Redraw(); };
                    FieldLayouts.Add(layout);
                }
                Redraw();
            }
        }

        internal void Redraw()
        {
            panel.Children.Clear();
            panel.RowDefinitions.Clear();
            panel.ColumnDefinitions.Clear();
            shown.Clear();
            if (FieldLayouts.Count == 0)
            {
                return;
            }
            // Only FieldLayouts[0] is drawn. Every record's elements are rebuilt on each redraw,
            // without the record virtualization the real grid uses.
            FieldLayout layout = FieldLayouts[0];
            shown.AddRange(layout.Fields.Where(f => f.Visibility == Visibility.Visible)
                .OrderBy(f => f.FixedLocation == FixedFieldLocation.Scrollable).ThenBy(f => f.ActualPosition));
            AddRow();
            foreach (Field field in shown)
            {
                panel.ColumnDefinitions.Add(new ColumnDefinition());
                Place(new LabelPresenter(field, LabelMenu(field)), shown.IndexOf(field), 1);
            }
            UpdateWidths();

            List<FieldSortDescription> groups = layout.SortedFields.Where(d => d.IsGroupBy).ToList();
            IOrderedEnumerable<object> records = dataSource.Cast<object>()
                .Where(r => layout.RecordFilters.All(f => f.Conditions.All(c => c.IsMatch(layout.Fields[f.FieldName].Descriptor.GetValue(r)))))
                .OrderBy(r => 0);
            foreach (FieldSortDescription description in groups.Concat(layout.SortedFields.Where(d => !d.IsGroupBy)))
            {
                Func<object, object> key = r => layout.Fields[description.FieldName].Descriptor.GetValue(r);
                records = description.Direction == ListSortDirection.Ascending ? records.ThenBy(key) : records.ThenByDescending(key);
            }

            object[] last = groups.Select(g => new object()).ToArray();
            foreach (object record in records)
            {
                bool changed = false;
                for (int i = 0; i < groups.Count; i++)
                {
                    object value = layout.Fields[groups[i].FieldName].Descriptor.GetValue(record);
                    changed = changed || !Equals(last[i], value);
                    last[i] = value;
                    if (changed)
                    {
                        AddRow();
                        TextBlock line = new TextBlock { Text = groups[i].FieldName + ": " + value, FontWeight = FontWeights.Bold, Margin = new Thickness(4 + 16 * i, 4, 0, 0) };
                        Place(line, 0, Math.Max(1, shown.Count));
                    }
                }
                AddRow();
                foreach (Field field in shown)
                {
                    object value = field.Descriptor.GetValue(record);
                    TextBlock cell = new TextBlock { Text = Convert.ToString(value), Padding = new Thickness(5, 1, 5, 1) };
                    cell.ContextMenu = Menu(Item("Filter to " + cell.Text, () => Filter(field, value)), Item("Clear filter", () => Filter(field, null)));
                    Place(cell, shown.IndexOf(field), 1);
                }
            }
        }

        internal void UpdateWidths()
        {
            for (int i = 0; i < shown.Count; i++)
            {
                panel.ColumnDefinitions[i].Width = new GridLength(shown[i].Width);
            }
        }

        private void AddRow()
        {
            panel.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        }

        private void Place(UIElement element, int column, int span)
        {
            Grid.SetRow(element, panel.RowDefinitions.Count - 1);
            Grid.SetColumn(element, column);
            Grid.SetColumnSpan(element, span);
            panel.Children.Add(element);
        }

        private ContextMenu LabelMenu(Field field)
        {
            bool grouped = FieldLayouts[0].SortedFields.Any(d => d.IsGroupBy && d.FieldName == field.Name);
            bool isFixed = field.FixedLocation != FixedFieldLocation.Scrollable;
            return Menu(
                Item("Sort ascending", () => Sort(field, ListSortDirection.Ascending, grouped)),
                Item("Sort descending", () => Sort(field, ListSortDirection.Descending, grouped)),
                Item(grouped ? "Ungroup" : "Group by", () => Group(field, !grouped)),
                Item("Move left", () => Move(field, -1)),
                Item("Move right", () => Move(field, 1)),
                Item("Hide", () => ChangePosition(() => field.Visibility = Visibility.Collapsed)),
                Item(isFixed ? "Unfix" : "Fix", () => ChangePosition(() => field.FixedLocation = isFixed ? FixedFieldLocation.Scrollable : FixedFieldLocation.Fixed)));
        }

        private static ContextMenu Menu(params MenuItem[] items)
        {
            return new ContextMenu { ItemsSource = items };
        }

        private static MenuItem Item(string header, Action action)
        {
            MenuItem item = new MenuItem { Header = header };
            item.Click += delegate { action(); };
            return item;
        }

        /// <summary>
        /// The field becomes the only plain sort; a grouped field stays grouped.
        /// </summary>
        private void Sort(Field field, ListSortDirection direction, bool grouped)
        {
            RemoveWhere(FieldLayouts[0].SortedFields, d => d.FieldName == field.Name || !d.IsGroupBy);
            AddDescription(field, direction, grouped);
            // Only the Sorted event is raised here, after the change and with empty arguments. The
            // real grid also raises a Sorting event before the change.
            Sorted?.Invoke(this, new SortedEventArgs());
        }

        private void Group(Field field, bool group)
        {
            RemoveWhere(FieldLayouts[0].SortedFields, d => d.FieldName == field.Name);
            if (group)
            {
                AddDescription(field, ListSortDirection.Ascending, true);
            }
            Grouped?.Invoke(this, new GroupedEventArgs());
        }

        private void AddDescription(Field field, ListSortDirection direction, bool groupBy)
        {
            FieldLayouts[0].SortedFields.Add(new FieldSortDescription { FieldName = field.Name, Direction = direction, IsGroupBy = groupBy });
        }

        /// <summary>
        /// Swaps the field's position with its visible neighbour's.
        /// </summary>
        private void Move(Field field, int step)
        {
            int index = shown.IndexOf(field) + step;
            if (index >= 0 && index < shown.Count)
            {
                Field other = shown[index];
                int position = other.ActualPosition;
                ChangePosition(() =>
                {
                    other.ActualPosition = field.ActualPosition;
                    field.ActualPosition = position;
                });
            }
        }

        private void ChangePosition(Action change)
        {
            change();
            FieldPositionChanged?.Invoke(this, new FieldPositionChangedEventArgs());
        }

        /// <summary>
        /// Puts a new filter for the field in place of the one it had: to the value, or none for null.
        /// </summary>
        private void Filter(Field field, object value)
        {
            RemoveWhere(FieldLayouts[0].RecordFilters, f => f.FieldName == field.Name);
            RecordFilter filter = new RecordFilter { FieldName = field.Name };
            if (value != null)
            {
                filter.Conditions.Add(new EqualCondition(value));
            }
            FieldLayouts[0].RecordFilters.Add(filter);
            RecordFilterChanged?.Invoke(this, new RecordFilterChangedEventArgs(filter));
        }

        private static void RemoveWhere<T>(ObservableCollection<T> items, Func<T, bool> match)
        {
            foreach (T item in items.Where(match).ToList())
            {
                items.Remove(item);
            }
        }
    }

    /// <summary>
    /// A field's label; dragging its right edge sets the field's width.
    /// </summary>
    public class LabelPresenter : Label
    {
        public LabelPresenter(Field field, ContextMenu menu)
        {
            Field = field;
            Content = field.Name;
            ContextMenu = menu;
            Background = Brushes.WhiteSmoke;
            BorderBrush = Brushes.Gray;
            BorderThickness = new Thickness(0, 0, 1, 1);
        }

        public Field Field { get; }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (e.GetPosition(this).X > ActualWidth - 5)
            {
                e.Handled = CaptureMouse();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            double x = e.GetPosition(this).X;
            if (IsMouseCaptured)
            {
                Field.Width = Math.Max(20, x);
            }
            Cursor = IsMouseCaptured || x > ActualWidth - 5 ? Cursors.SizeWE : null;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            ReleaseMouseCapture();
        }
    }
}
