// Stand-in for the vendor grid library (DevExpress.XtraGrid): a grid control whose main view
// shows the rows of its DataSource (a list) on a Windows Forms DataGridView. Row handles are the
// positions of the rows that pass CustomRowFilter; RowCellStyle colours each drawn cell.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AMF.BizControlWF.GridControls.Processor;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Stubs.Grid;

namespace DevExpress.Utils
{
    /// <summary>How a cell is drawn; an empty colour or a null font keeps the grid's own.</summary>
    public class AppearanceObject
    {
        /// <summary>
        /// Only these three settings exist in this stub, and only they are applied to a drawn cell.
        /// The library's appearance object carries many more, such as a second background colour
        /// and text options.
        /// </summary>
        public Font Font { get; set; }

        public Color ForeColor { get; set; }

        public Color BackColor { get; set; }
    }
}

namespace DevExpress.XtraGrid
{
    /// <summary>
    /// The grid: holds the DataSource and the views, and hosts the drawing surface.
    /// </summary>
    public class GridControl : SurfaceHost
    {
        private object _dataSource;
        private BaseView _mainView;
        private readonly ViewCollection _viewCollection = new ViewCollection();

        public GridControl()
        {
            Surface.DoubleClick += delegate(object sender, EventArgs e) { OnDoubleClick(e); };
            Surface.KeyDown += delegate(object sender, KeyEventArgs e) { OnKeyDown(e); };
        }

        /// <summary>The rows: a list (IList) of row objects.</summary>
        [DefaultValue(null)]
        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                GridView view = _mainView as GridView;
                if (view != null)
                {
                    view.OnDataSourceChanged();
                }
            }
        }

        public BaseView MainView
        {
            get { return _mainView; }
            set
            {
                _mainView = value;
                if (value != null && value.GridControl != this)
                {
                    value.GridControl = this;
                }
                if (value != null && !_viewCollection.Contains(value))
                {
                    _viewCollection.Add(value);
                }
            }
        }

        public ViewCollection ViewCollection
        {
            get { return _viewCollection; }
        }

        protected override object RowAt(int index)
        {
            GridView view = _mainView as GridView;
            return view != null ? view.GetRow(index) : null;
        }
    }

    public class ViewCollection : List<BaseView>
    {
    }
}

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>A column of a grid view: the row field it shows and how.</summary>
    public class GridColumn : ColumnBase
    {
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ShowFilterPanelMode
    {
        Default,
        Never
    }

    /// <summary>A view of a grid control.</summary>
    public abstract class BaseView : Component, ISupportInitialize
    {
        private GridControl _gridControl;

        public string Name { get; set; }

        public GridControl GridControl
        {
            get { return _gridControl; }
            set
            {
                if (_gridControl == value)
                {
                    return;
                }
                _gridControl = value;
                if (value != null && value.MainView != this)
                {
                    value.MainView = this;
                }
                OnGridControlChanged();
            }
        }

        protected virtual void OnGridControlChanged()
        {
        }

        /// <summary>Re-reads the rows of the DataSource and redraws.</summary>
        public abstract void RefreshData();

        /// <summary>
        /// BeginInit and EndInit do nothing in this stub. In the library they bracket the view's
        /// initialization.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>
    /// Raised for each row of the DataSource when the view refreshes: set Visible and Handled to
    /// decide whether the row is shown; a row not handled is shown.
    /// </summary>
    public class RowFilterEventArgs : EventArgs
    {
        public RowFilterEventArgs(int listSourceRow)
        {
            ListSourceRow = listSourceRow;
            Visible = true;
        }

        public int ListSourceRow { get; private set; }

        public bool Visible { get; set; }

        public bool Handled { get; set; }
    }

    public delegate void RowFilterEventHandler(object sender, RowFilterEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid
{
    using DevExpress.Utils;

    public class GridOptionsView
    {
        /// <summary>
        /// This value is stored only. The stub draws no filter panel, so Never and Default look the
        /// same.
        /// </summary>
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
    }

    /// <summary>Raised for each drawn cell; the colours and font set on Appearance are drawn.</summary>
    public class RowCellStyleEventArgs : EventArgs
    {
        public RowCellStyleEventArgs(int rowHandle, GridColumn column, object cellValue)
        {
            RowHandle = rowHandle;
            Column = column;
            CellValue = cellValue;
            // The appearance starts empty here, so a RowCellStyle handler that reads e.Appearance
            // sees no colours and no font. In the library it holds the settings the cell would be
            // drawn with.
            Appearance = new AppearanceObject();
        }

        public int RowHandle { get; private set; }

        public GridColumn Column { get; private set; }

        public object CellValue { get; private set; }

        public AppearanceObject Appearance { get; private set; }
    }

    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);

    /// <summary>
    /// The table view of a grid. Row handles 0..DataRowCount-1 are the rows that pass
    /// CustomRowFilter, in DataSource order; a row the filter hides has no handle.
    /// </summary>
    public class GridView : BaseView
    {
        private const int InvalidRowHandle = int.MinValue;

        private readonly ColumnCollection<GridColumn> _columns;
        private readonly GridOptionsView _optionsView = new GridOptionsView();
        private IList _source;
        private List<int> _visible = new List<int>();
        private bool _reloading;
        private Type _autoColumnsType;

        public GridView()
        {
            _columns = new ColumnCollection<GridColumn>(OnColumnsChanged);
        }

        public event RowFilterEventHandler CustomRowFilter;

        public event RowCellStyleEventHandler RowCellStyle;

        public ColumnCollection<GridColumn> Columns
        {
            get { return _columns; }
        }

        public GridOptionsView OptionsView
        {
            get { return _optionsView; }
        }

        /// <summary>Rows that pass the filter.</summary>
        public int DataRowCount
        {
            get { return _visible.Count; }
        }

        public int FocusedRowHandle
        {
            get
            {
                GridSurface surface = Surface;
                int focused = surface != null ? surface.FocusedRowIndex : -1;
                return focused >= 0 ? focused : InvalidRowHandle;
            }
            set
            {
                GridSurface surface = Surface;
                if (surface == null)
                {
                    return;
                }
                if (value >= 0 && value < _visible.Count)
                {
                    surface.SelectRows(new int[] { value }, value);
                }
                else
                {
                    surface.SelectRows(new int[0], -1);
                }
            }
        }

        private GridSurface Surface
        {
            get { return GridControl != null ? GridControl.Surface : null; }
        }

        public object GetRow(int rowHandle)
        {
            if (_source == null)
            {
                return null;
            }
            if (rowHandle >= 0 && rowHandle < _visible.Count)
            {
                int sourceRow = _visible[rowHandle];
                return sourceRow < _source.Count ? _source[sourceRow] : null;
            }
            return null;
        }

        /// <summary>The selected row handles, ascending.</summary>
        public int[] GetSelectedRows()
        {
            GridSurface surface = Surface;
            if (surface == null)
            {
                return new int[0];
            }
            return surface.SelectedRowIndexes().FindAll(h => h < _visible.Count).ToArray();
        }

        public GridHitInfo CalcHitInfo(Point point)
        {
            GridSurface surface = Surface;
            if (surface == null)
            {
                return new GridHitInfo(false, InvalidRowHandle);
            }
            Point local = new Point(point.X - surface.Left, point.Y - surface.Top);
            DataGridView.HitTestInfo hit = surface.HitTest(local.X, local.Y);
            bool inRow = (hit.Type == DataGridViewHitTestType.Cell || hit.Type == DataGridViewHitTestType.RowHeader)
                && hit.RowIndex >= 0 && hit.RowIndex < _visible.Count;
            return new GridHitInfo(inRow, inRow ? hit.RowIndex : InvalidRowHandle);
        }

        /// <summary>
        /// Runs CustomRowFilter over the DataSource again and redraws; the selected and focused
        /// rows stay selected when they are still shown.
        /// </summary>
        public override void RefreshData()
        {
            List<object> selected = SelectedObjects();
            object focused = GetRow(FocusedRowHandle);
            Reload();
            ShowRows(selected, focused);
        }

        internal void OnDataSourceChanged()
        {
            Reload();
            // A new DataSource starts on its first row, like a fresh grid.
            ShowRows(new List<object>(), null);
            FocusedRowHandle = 0;
        }

        /// <summary>The row objects now selected (for the controllers that keep the selection).</summary>
        internal List<object> SelectedObjects()
        {
            List<object> result = new List<object>();
            foreach (int handle in GetSelectedRows())
            {
                object row = GetRow(handle);
                if (row != null)
                {
                    result.Add(row);
                }
            }
            return result;
        }

        /// <summary>
        /// Selects the rows holding the given objects; when none of them is shown any more (the
        /// records were reloaded), selects the same row handles instead.
        /// </summary>
        internal void RestoreSelection(List<object> selected, object focused, int[] selectedHandles, int focusedHandle)
        {
            GridSurface surface = Surface;
            if (surface == null || _source == null)
            {
                return;
            }
            HashSet<object> shown = new HashSet<object>(ReferenceComparer.Instance);
            foreach (int sourceRow in _visible)
            {
                if (sourceRow < _source.Count && _source[sourceRow] != null)
                {
                    shown.Add(_source[sourceRow]);
                }
            }
            if ((focused != null && shown.Contains(focused)) || selected.Exists(o => shown.Contains(o)))
            {
                ShowRows(selected, focused);
                return;
            }
            List<int> handles = new List<int>();
            foreach (int handle in selectedHandles)
            {
                if (handle >= 0 && handle < _visible.Count)
                {
                    handles.Add(handle);
                }
            }
            int newFocused = focusedHandle >= 0 && focusedHandle < _visible.Count ? focusedHandle : (_visible.Count > 0 ? 0 : -1);
            if (handles.Count == 0 && newFocused >= 0)
            {
                handles.Add(newFocused);
            }
            surface.SelectRows(handles, newFocused);
        }

        protected override void OnGridControlChanged()
        {
            if (GridControl != null)
            {
                GridSurface surface = GridControl.Surface;
                surface.CellStyle = OnCellStyle;
                Reload();
                ShowRows(new List<object>(), null);
            }
        }

        private void OnColumnsChanged()
        {
            if (_columns.Count == 0)
            {
                _autoColumnsType = null;
            }
            GridSurface surface = Surface;
            if (surface == null || _reloading)
            {
                return;
            }
            List<object> selected = SelectedObjects();
            object focused = GetRow(FocusedRowHandle);
            surface.SetColumns(_columns.Shown());
            ShowRows(selected, focused);
        }

        private void Reload()
        {
            // Only an IList is read here. A source that is only an IListSource, such as a
            // DataTable, gives no rows and no columns in this stub, while the library binds to it.
            _source = GridControl != null ? GridControl.DataSource as IList : null;
            _reloading = true;
            try
            {
                PopulateColumns();
            }
            finally
            {
                _reloading = false;
            }
            List<int> visible = new List<int>();
            if (_source != null)
            {
                for (int i = 0; i < _source.Count; i++)
                {
                    RowFilterEventArgs args = new RowFilterEventArgs(i);
                    if (CustomRowFilter != null)
                    {
                        CustomRowFilter(this, args);
                    }
                    if (!args.Handled || args.Visible)
                    {
                        visible.Add(i);
                    }
                }
            }
            _visible = visible;
        }

        /// <summary>
        /// Builds the columns from the row type's [Browsable(true)] properties when the view has
        /// none, or has only the columns it built itself for another row type.
        /// </summary>
        private void PopulateColumns()
        {
            Type rowType = RowType(_source);
            if (rowType == null || rowType == _autoColumnsType)
            {
                return;
            }
            if (_columns.Count > 0 && _autoColumnsType == null)
            {
                return;
            }
            _columns.Build(ColumnAttributeProcessor.GetColumnProperties(rowType, false));
            _autoColumnsType = rowType;
        }

        internal static Type RowType(IList source)
        {
            if (source == null)
            {
                return null;
            }
            foreach (Type type in source.GetType().GetInterfaces())
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IList<>))
                {
                    return type.GetGenericArguments()[0];
                }
            }
            return source.Count > 0 && source[0] != null ? source[0].GetType() : null;
        }

        private void ShowRows(List<object> selected, object focused)
        {
            GridSurface surface = Surface;
            if (surface == null)
            {
                return;
            }
            surface.SetColumns(_columns.Shown());
            List<int> handles = new List<int>();
            int focusedHandle = -1;
            if (selected.Count > 0 || focused != null)
            {
                Dictionary<object, int> handleOf = new Dictionary<object, int>(ReferenceComparer.Instance);
                for (int h = 0; h < _visible.Count; h++)
                {
                    object row = _source[_visible[h]];
                    if (row != null && !handleOf.ContainsKey(row))
                    {
                        handleOf[row] = h;
                    }
                }
                int handle;
                foreach (object row in selected)
                {
                    if (handleOf.TryGetValue(row, out handle))
                    {
                        handles.Add(handle);
                    }
                }
                if (focused != null && handleOf.TryGetValue(focused, out handle))
                {
                    focusedHandle = handle;
                }
            }
            surface.ShowRows(_visible.Count, handles, focusedHandle);
        }

        private void OnCellStyle(int rowHandle, object column, object value, DataGridViewCellStyle style)
        {
            GridColumn gridColumn = column as GridColumn;
            if (RowCellStyle == null || gridColumn == null)
            {
                return;
            }
            RowCellStyleEventArgs args = new RowCellStyleEventArgs(rowHandle, gridColumn, value);
            RowCellStyle(this, args);
            if (!args.Appearance.ForeColor.IsEmpty)
            {
                style.ForeColor = args.Appearance.ForeColor;
                style.SelectionForeColor = args.Appearance.ForeColor;
            }
            if (!args.Appearance.BackColor.IsEmpty)
            {
                style.BackColor = args.Appearance.BackColor;
            }
            if (args.Appearance.Font != null)
            {
                style.Font = args.Appearance.Font;
            }
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>What lies under a point of the grid.</summary>
    public class GridHitInfo
    {
        public GridHitInfo(bool inRow, int rowHandle)
        {
            InRow = inRow;
            RowHandle = rowHandle;
        }

        /// <summary>True on a data row.</summary>
        public bool InRow { get; private set; }

        public int RowHandle { get; private set; }
    }
}

namespace Stubs.Grid
{
    /// <summary>Compares rows by reference (view models do not override Equals anyway).</summary>
    internal class ReferenceComparer : IEqualityComparer<object>
    {
        public static readonly ReferenceComparer Instance = new ReferenceComparer();

        public new bool Equals(object x, object y)
        {
            return ReferenceEquals(x, y);
        }

        public int GetHashCode(object obj)
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
    }
}
