using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows;


namespace SynchronizedXamDataGrids
{
    /// <summary>
    /// This is a partial class for the MainWindow class in the SynchronizedXamDataGrids project.
    /// Note that this code is intended to be used with the sample MainWindow.xaml file.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Set in the Loaded handlers; each stays null until its grid has loaded and a viewer is found,
        /// and SetViewerOffset mirrors no scroll to a null one.
        /// </summary>
        private ScrollViewer scrollViewer1;
        private ScrollViewer scrollViewer2;

        #region Constructor

        /// <summary>
        /// Default constructor which performs the InitializeComponent, then hands both grids the
        /// records of Employees.xml, which is copied beside the program.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            DataSet data = new DataSet();
            data.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Employees.xml"), XmlReadMode.InferTypedSchema);
            xamDataGrid1.DataSource = data.Tables[0].DefaultView;
            xamDataGrid2.DataSource = data.Tables[0].DefaultView;
        }

        #endregion Constructor

        #region Private Methods

        #region Event Handlers

        /// <summary>
        /// A new RecordFilter is built for the other grid rather than handing over the one in the
        /// event; it takes the place of that grid's filter for the same field.
        /// </summary>
        private void xamDataGrid1_RecordFilterChanged(object sender, RecordFilterChangedEventArgs e)
        {
            RecordFilter rf = new RecordFilter();
            rf.FieldName = e.RecordFilter.FieldName;
            foreach(Infragistics.Windows.Controls.ICondition c in e.RecordFilter.Conditions)
            {
                rf.Conditions.Add(c);
            }
            xamDataGrid2.FieldLayouts[0].RecordFilters.Remove(xamDataGrid2.FieldLayouts[0].RecordFilters.FirstOrDefault(f => f.FieldName == rf.FieldName));
            xamDataGrid2.FieldLayouts[0].RecordFilters.Add(rf);
        }

        private void xamDataGrid2_RecordFilterChanged(object sender, RecordFilterChangedEventArgs e)
        {
            RecordFilter rf = new RecordFilter();
            rf.FieldName = e.RecordFilter.FieldName;
            foreach (Infragistics.Windows.Controls.ICondition c in e.RecordFilter.Conditions)
            {
                rf.Conditions.Add(c);
            }
            xamDataGrid1.FieldLayouts[0].RecordFilters.Remove(xamDataGrid1.FieldLayouts[0].RecordFilters.FirstOrDefault(f => f.FieldName == rf.FieldName));
            xamDataGrid1.FieldLayouts[0].RecordFilters.Add(rf);
        }

        /// <summary>
        /// Positions are looked up by field name, so both grids need a first field layout with the
        /// same field names; a name missing from the source grid fails the lookup.
        /// </summary>
        private void xamDataGrid1_FieldPositionChanged(object sender, FieldPositionChangedEventArgs e)
        {
            foreach(Field field in xamDataGrid2.FieldLayouts[0].Fields)
            {
                field.ActualPosition = xamDataGrid1.FieldLayouts[0].Fields[field.Name].ActualPosition;
                field.Visibility = xamDataGrid1.FieldLayouts[0].Fields[field.Name].Visibility;
                field.FixedLocation = xamDataGrid1.FieldLayouts[0].Fields[field.Name].FixedLocation;
            }
        }

        /// <summary>
        /// Both directions copy Visibility and FixedLocation as well, so hiding or pinning a column
        /// in either grid shows up in the other.
        /// </summary>
        private void xamDataGrid2_FieldPositionChanged(object sender, FieldPositionChangedEventArgs e)
        {
            foreach (Field field in xamDataGrid1.FieldLayouts[0].Fields)
            {
                field.ActualPosition = xamDataGrid2.FieldLayouts[0].Fields[field.Name].ActualPosition;
                field.Visibility = xamDataGrid2.FieldLayouts[0].Fields[field.Name].Visibility;
                field.FixedLocation = xamDataGrid2.FieldLayouts[0].Fields[field.Name].FixedLocation;
            }
        }

        /// <summary>
        /// Grouping is stored in SortedFields with IsGroupBy set, so grouping and sorting share
        /// this copy: the target list is cleared and rebuilt in source order, which keeps sort
        /// priority.
        /// </summary>
        private void xamDataGrid1_Grouped(object sender, GroupedEventArgs e)
        {
            xamDataGrid2.FieldLayouts[0].SortedFields.Clear();
            foreach (FieldSortDescription desc in xamDataGrid1.FieldLayouts[0].SortedFields)
            {
                // Each description is copied into a new FieldSortDescription instead of adding the
                // source object to the second grid's collection.
                FieldSortDescription sd = new FieldSortDescription();
                sd.Direction = desc.Direction;
                sd.FieldName = desc.FieldName;
                sd.IsGroupBy = desc.IsGroupBy;
                xamDataGrid2.FieldLayouts[0].SortedFields.Add(sd);
            }
        }

        private void xamDataGrid1_Sorted(object sender, SortedEventArgs e)
        {
            xamDataGrid2.FieldLayouts[0].SortedFields.Clear();
            foreach (FieldSortDescription desc in xamDataGrid1.FieldLayouts[0].SortedFields)
            {
                FieldSortDescription sd = new FieldSortDescription();
                sd.Direction = desc.Direction;
                sd.FieldName = desc.FieldName;
                sd.IsGroupBy = desc.IsGroupBy;
                xamDataGrid2.FieldLayouts[0].SortedFields.Add(sd);
            }
        }

        private void xamDataGrid2_Grouped(object sender, GroupedEventArgs e)
        {
            xamDataGrid1.FieldLayouts[0].SortedFields.Clear();
            foreach (FieldSortDescription desc in xamDataGrid2.FieldLayouts[0].SortedFields)
            {
                FieldSortDescription sd = new FieldSortDescription();
                sd.Direction = desc.Direction;
                sd.FieldName = desc.FieldName;
                sd.IsGroupBy = desc.IsGroupBy;
                xamDataGrid1.FieldLayouts[0].SortedFields.Add(sd);
            }
        }

        private void xamDataGrid2_Sorted(object sender, SortedEventArgs e)
        {
            xamDataGrid1.FieldLayouts[0].SortedFields.Clear();
            foreach (FieldSortDescription desc in xamDataGrid2.FieldLayouts[0].SortedFields)
            {
                FieldSortDescription sd = new FieldSortDescription();
                sd.Direction = desc.Direction;
                sd.FieldName = desc.FieldName;
                sd.IsGroupBy = desc.IsGroupBy;
                xamDataGrid1.FieldLayouts[0].SortedFields.Add(sd);
            }
        }

        /// <summary>
        /// Loaded is used because the ScrollViewer exists only after the grid's template is
        /// applied; if none is found, scrolling of this grid is simply not mirrored.
        /// </summary>
        private void xamDataGrid1_Loaded(object sender, RoutedEventArgs e)
        {
            ScrollViewer viewer = Utilities.GetDescendantFromType(xamDataGrid1, typeof(ScrollViewer), true) as ScrollViewer;
            if (viewer != null)
            {
                scrollViewer1 = viewer;
                viewer.ScrollChanged += new ScrollChangedEventHandler(ScrollViewer_ScrollChanged);
            }
        }

        private void xamDataGrid2_Loaded(object sender, RoutedEventArgs e)
        {
            ScrollViewer viewer = Utilities.GetDescendantFromType(xamDataGrid2, typeof(ScrollViewer), true) as ScrollViewer;
            if (viewer != null)
            {
                scrollViewer2 = viewer;
                viewer.ScrollChanged += new ScrollChangedEventHandler(ScrollViewer_ScrollChanged);
            }
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Either viewer's scroll is copied to the other; the copy raises ScrollChanged again,
            // and SetViewerOffset stops that echo once both offsets match.
            if (sender == scrollViewer1)
                SetViewerOffset(scrollViewer2, e.HorizontalOffset);
            else
                SetViewerOffset(scrollViewer1, e.HorizontalOffset);
        }

        private void SetViewerOffset(ScrollViewer viewer, double offset)
        {
            // The equality check keeps the two viewers from scrolling each other back and forth;
            // dropping it would re-enter this handler with every copied offset.
            if (viewer != null && viewer.HorizontalOffset != offset) viewer.ScrollToHorizontalOffset(offset);
        }

        /// <summary>
        /// A label that changes size gives its width to the field of the same name in the other
        /// grid, so that the columns stay lined up; that grid's label then calls back with the
        /// same width, which changes nothing.
        /// </summary>
        private void LabelSizeChanged(object sender, SizeChangedEventArgs e)
        {
            LabelPresenter label = (LabelPresenter)sender;
            xamDataGrid2.FieldLayouts[0].Fields[label.Field.Name].Width = e.NewSize.Width;
        }

        private void LabelSizeChanged2(object sender, SizeChangedEventArgs e)
        {
            LabelPresenter label = (LabelPresenter)sender;
            xamDataGrid1.FieldLayouts[0].Fields[label.Field.Name].Width = e.NewSize.Width;
        }
        #endregion Event Handlers
        #endregion Private Methods
    }
}
