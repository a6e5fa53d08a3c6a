// Stand-in for the vendor grid library (DevExpress.XtraGrid / DevExpress.XtraTreeList): the
// Windows Forms DataGridView that both the grid and the tree stand-ins draw on, and the control and
// column code they share. The surface runs in virtual mode: the owner says how many rows there are
// and gives each cell's text and style on demand.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using AMF.BizControlWF.GridControls;
using AMF.BizControlWF.GridControls.Processor;
using AMF.ThemeWF.Skin;

namespace Stubs.Grid
{
    /// <summary>
    /// What the grid and the tree share: the surface they draw on, its context menu, and the
    /// designer's BeginInit / EndInit (nothing is deferred, so both do nothing).
    /// </summary>
    public abstract class SurfaceHost : UserControl, ISupportInitialize
    {
        protected SurfaceHost()
        {
            Surface = new GridSurface(index => RowAt(index));
            Controls.Add(Surface);
            Surface.MouseDown += delegate(object sender, MouseEventArgs e) { OnMouseDown(e); };
        }

        internal GridSurface Surface { get; private set; }

        public override ContextMenuStrip ContextMenuStrip
        {
            get { return base.ContextMenuStrip; }
            set
            {
                base.ContextMenuStrip = value;
                Surface.ContextMenuStrip = value;
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>The row object drawn at a surface row.</summary>
        protected abstract object RowAt(int index);
    }

    /// <summary>A column of the grid or the tree: the row field it shows and how.</summary>
    public abstract class ColumnBase
    {
        private string _fieldName = string.Empty;
        private string _caption = string.Empty;
        private bool _visible;
        private int _visibleIndex = -1;
        private int _width = 75;

        internal IColumnList Collection { get; set; }

        public string Name { get; set; }

        public string FieldName
        {
            get { return _fieldName; }
            set { _fieldName = value ?? string.Empty; Changed(); }
        }

        public string Caption
        {
            get { return _caption; }
            set { _caption = value ?? string.Empty; Changed(); }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                if (Collection != null)
                {
                    Collection.Chosen(_fieldName, value);
                }
                if (value && _visibleIndex < 0)
                {
                    _visibleIndex = Collection != null ? Collection.Count : 0;
                }
                else if (!value)
                {
                    _visibleIndex = -1;
                }
                Changed();
            }
        }

        public int VisibleIndex
        {
            get { return _visibleIndex; }
            set
            {
                _visibleIndex = value;
                _visible = value >= 0;
                Changed();
            }
        }

        public int Width
        {
            get { return _width; }
            set { _width = value; Changed(); }
        }

        private void Changed()
        {
            if (Collection != null)
            {
                Collection.OnChanged();
            }
        }
    }

    internal interface IColumnList
    {
        int Count { get; }

        void OnChanged();

        void Chosen(string fieldName, bool visible);
    }

    /// <summary>
    /// The columns of a grid view or a tree; the string indexer finds a column by FieldName. The
    /// visibility the code sets on a column is kept by field name, as a view's layout keeps it, and
    /// columns built again for rows of another type take it, until the code clears the columns.
    /// </summary>
    public class ColumnCollection<T> : IColumnList, IEnumerable<T> where T : ColumnBase, new()
    {
        private readonly List<T> _columns = new List<T>();
        private readonly Dictionary<string, bool> _chosenVisible = new Dictionary<string, bool>();
        private readonly Action _changed;

        internal ColumnCollection(Action changed)
        {
            _changed = changed;
        }

        public int Count
        {
            get { return _columns.Count; }
        }

        public T this[string fieldName]
        {
            get { return _columns.Find(c => c.FieldName == fieldName); }
        }

        public void AddRange(T[] columns)
        {
            foreach (T column in columns)
            {
                column.Collection = this;
                _columns.Add(column);
            }
            OnChanged();
        }

        /// <summary>Removes the columns; columns built again for the rows are all visible.</summary>
        public void Clear()
        {
            _chosenVisible.Clear();
            RemoveAll();
        }

        private void RemoveAll()
        {
            foreach (T column in _columns)
            {
                column.Collection = null;
            }
            _columns.Clear();
            OnChanged();
        }

        void IColumnList.OnChanged()
        {
            OnChanged();
        }

        void IColumnList.Chosen(string fieldName, bool visible)
        {
            _chosenVisible[fieldName] = visible;
        }

        private void OnChanged()
        {
            if (_changed != null)
            {
                _changed();
            }
        }

        /// <summary>Replaces the columns by one a property, captions and widths from its attributes.</summary>
        internal void Build(List<PropertyInfo> properties)
        {
            List<T> built = new List<T>();
            foreach (PropertyInfo property in properties)
            {
                T column = new T();
                column.Name = "col" + property.Name;
                column.FieldName = property.Name;
                column.Caption = ColumnAttributeProcessor.GetCaption(property);
                int width = ColumnAttributeProcessor.GetWidth(property);
                if (width > 0)
                {
                    column.Width = width;
                }
                column.VisibleIndex = built.Count;
                bool visible;
                if (_chosenVisible.TryGetValue(property.Name, out visible))
                {
                    column.Visible = visible;
                }
                built.Add(column);
            }
            RemoveAll();
            AddRange(built.ToArray());
        }

        /// <summary>The visible columns, in a stable order by VisibleIndex.</summary>
        internal List<ColumnBase> Shown()
        {
            List<ColumnBase> ordered = new List<ColumnBase>();
            foreach (T column in _columns)
            {
                if (column.Visible)
                {
                    int at = ordered.FindIndex(c => c.VisibleIndex > column.VisibleIndex);
                    ordered.Insert(at < 0 ? ordered.Count : at, column);
                }
            }
            return ordered;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _columns.GetEnumerator();
        }
    }

    internal class GridSurface : DataGridView
    {
        private readonly Func<int, object> _rowAt;
        private Font _boldFont;

        public GridSurface(Func<int, object> rowAt)
        {
            _rowAt = rowAt;
            VirtualMode = true;
            ReadOnly = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            AllowUserToOrderColumns = false;
            AutoGenerateColumns = false;
            RowHeadersVisible = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            MultiSelect = true;
            Dock = DockStyle.Fill;
            BorderStyle = BorderStyle.None;
            // The dark skin of the screen.
            BackgroundColor = Color.FromArgb(15, 15, 15);
            GridColor = Color.FromArgb(51, 51, 51);
            DefaultCellStyle.BackColor = Color.FromArgb(15, 15, 15);
            DefaultCellStyle.ForeColor = Color.FromArgb(221, 221, 221);
            DefaultCellStyle.SelectionBackColor = Color.FromArgb(60, 60, 60);
            DefaultCellStyle.SelectionForeColor = Color.FromArgb(255, 255, 255);
            ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(31, 31, 31);
            ColumnHeadersDefaultCellStyle.ForeColor = Color.FromArgb(221, 221, 221);
            EnableHeadersVisualStyles = false;
            CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
        }

        /// <summary>Extra text before a cell's text (the tree's indent and +/- sign).</summary>
        public Func<int, int, string> CellPrefix { get; set; }

        /// <summary>Lets the owner change a cell's style: (row, owner column, value, style).</summary>
        public Action<int, object, object, DataGridViewCellStyle> CellStyle { get; set; }

        /// <summary>
        /// Replaces the columns when the shown set differs from the current one.
        /// </summary>
        public void SetColumns(List<ColumnBase> columns)
        {
            bool same = columns.Count == Columns.Count;
            for (int i = 0; same && i < columns.Count; i++)
            {
                DataGridViewColumn current = Columns[i];
                same = current.Tag == columns[i] && current.Name == columns[i].FieldName
                    && current.HeaderText == columns[i].Caption
                    && (columns[i].Width <= 0 || current.Width == columns[i].Width);
            }
            if (same)
            {
                return;
            }
            RowCount = 0;
            Columns.Clear();
            foreach (ColumnBase column in columns)
            {
                DataGridViewTextBoxColumn added = new DataGridViewTextBoxColumn();
                added.Name = column.FieldName;
                added.HeaderText = column.Caption;
                added.Tag = column;
                added.SortMode = DataGridViewColumnSortMode.NotSortable;
                if (column.Width > 0)
                {
                    added.Width = column.Width;
                }
                Columns.Add(added);
            }
        }

        /// <summary>
        /// Shows rowCount rows, selects the given rows and puts the current cell on focused
        /// (-1 for none), then redraws.
        /// </summary>
        public void ShowRows(int rowCount, ICollection<int> selected, int focused)
        {
            if (Columns.Count == 0)
            {
                rowCount = 0;
            }
            if (RowCount != rowCount)
            {
                RowCount = rowCount;
            }
            SelectRows(selected, focused);
            Invalidate();
        }

        public void SelectRows(ICollection<int> selected, int focused)
        {
            if (focused >= 0 && focused < RowCount && Columns.Count > 0)
            {
                int column = FirstVisibleColumn();
                if (CurrentCell == null || CurrentCell.RowIndex != focused)
                {
                    CurrentCell = Rows[focused].Cells[column];
                }
            }
            else if (CurrentCell != null && RowCount == 0)
            {
                CurrentCell = null;
            }
            ClearSelection();
            foreach (int row in selected)
            {
                if (row >= 0 && row < RowCount)
                {
                    Rows[row].Selected = true;
                }
            }
        }

        public List<int> SelectedRowIndexes()
        {
            List<int> result = new List<int>();
            foreach (DataGridViewRow row in SelectedRows)
            {
                if (row.Index >= 0)
                {
                    result.Add(row.Index);
                }
            }
            result.Sort();
            return result;
        }

        public int FocusedRowIndex
        {
            get { return CurrentCell != null ? CurrentCell.RowIndex : -1; }
        }

        private int FirstVisibleColumn()
        {
            foreach (DataGridViewColumn column in Columns)
            {
                if (column.Visible)
                {
                    return column.Index;
                }
            }
            return 0;
        }

        protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            base.OnCellValueNeeded(e);
            object row = _rowAt(e.RowIndex);
            if (row == null || e.ColumnIndex < 0 || e.ColumnIndex >= Columns.Count)
            {
                e.Value = string.Empty;
                return;
            }
            string text = CellText(row, Columns[e.ColumnIndex].Name);
            if (CellPrefix != null)
            {
                text = CellPrefix(e.RowIndex, e.ColumnIndex) + text;
            }
            e.Value = text;
        }

        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            base.OnCellFormatting(e);
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.ColumnIndex >= Columns.Count)
            {
                return;
            }
            object row = _rowAt(e.RowIndex);
            if (row == null)
            {
                return;
            }
            string fieldName = Columns[e.ColumnIndex].Name;
            object value = SafeValue(row, fieldName);
            ApplyColumnAttributes(ColumnAttributeProcessor.FindProperty(row.GetType(), fieldName), value, e.CellStyle);
            if (CellStyle != null)
            {
                CellStyle(e.RowIndex, Columns[e.ColumnIndex].Tag, value, e.CellStyle);
            }
        }

        /// <summary>Colour and font from [ColumnColor], [ColumnFont] and [EntrustDirectionCellColor].</summary>
        private void ApplyColumnAttributes(PropertyInfo property, object value, DataGridViewCellStyle style)
        {
            if (property == null)
            {
                return;
            }
            ColumnColorAttribute color = ColumnAttributeProcessor.GetAttribute<ColumnColorAttribute>(property);
            if (color != null)
            {
                SetForeColor(style, OSkinManager.GetColor(color.ForeColor));
            }
            EntrustDirectionCellColorAttribute direction = ColumnAttributeProcessor.GetAttribute<EntrustDirectionCellColorAttribute>(property);
            if (direction != null && value != null)
            {
                // Direction 1 buys, 2 sells.
                string code = value.ToString();
                if (code == "1")
                {
                    SetForeColor(style, OSkinManager.GetColor(OSkinManager.ColorSetEnum.FGCOLOR_MULTIVAL_BUYQ1));
                }
                else if (code == "2")
                {
                    SetForeColor(style, OSkinManager.GetColor(OSkinManager.ColorSetEnum.FGCOLOR_MULTIVAL_SELLQ1));
                }
            }
            ColumnFontAttribute font = ColumnAttributeProcessor.GetAttribute<ColumnFontAttribute>(property);
            if (font != null && font.Bold)
            {
                if (_boldFont == null || _boldFont.FontFamily.Name != Font.FontFamily.Name || _boldFont.Size != Font.Size)
                {
                    _boldFont = new Font(Font, FontStyle.Bold);
                }
                style.Font = _boldFont;
            }
        }

        private static void SetForeColor(DataGridViewCellStyle style, Color color)
        {
            if (!color.IsEmpty)
            {
                style.ForeColor = color;
                style.SelectionForeColor = color;
            }
        }

        protected override void OnDataError(bool displayErrorDialogIfNoHandler, DataGridViewDataErrorEventArgs e)
        {
            // Cells are text shown read-only; a conversion problem only leaves the cell blank.
            e.ThrowException = false;
        }

        /// <summary>The text a row shows for its field, by the field's column attributes.</summary>
        public static string CellText(object row, string fieldName)
        {
            PropertyInfo property = ColumnAttributeProcessor.FindProperty(row.GetType(), fieldName);
            if (property == null)
            {
                return string.Empty;
            }
            object value = SafeValue(row, fieldName);
            return ColumnAttributeProcessor.FormatValue(property, value);
        }

        /// <summary>
        /// The field's value; a getter that fails leaves the cell empty instead of stopping the
        /// drawing of the whole grid.
        /// </summary>
        public static object SafeValue(object row, string fieldName)
        {
            try
            {
                return ColumnAttributeProcessor.GetValue(row, fieldName);
            }
            catch (TargetInvocationException)
            {
                return null;
            }
        }
    }
}
