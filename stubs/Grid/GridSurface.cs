// Stand-in for the vendor grid library (DevExpress.XtraGrid / DevExpress.XtraTreeList): the
// Windows Forms DataGridView that both the grid and the tree stand-ins draw on. It runs in virtual
// mode: the owner says how many rows there are and gives each cell's text and style on demand.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using AMF.BizControlWF.GridControls;
using AMF.BizControlWF.GridControls.Processor;
using AMF.ThemeWF.Skin;

namespace Stubs.Grid
{
    /// <summary>One shown column: field, caption, width and the owner's column object.</summary>
    internal class SurfaceColumn
    {
        public string FieldName;
        public string Caption;
        public int Width;
        public object Owner;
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
        public void SetColumns(List<SurfaceColumn> columns)
        {
            bool same = columns.Count == Columns.Count;
            for (int i = 0; same && i < columns.Count; i++)
            {
                DataGridViewColumn current = Columns[i];
                same = current.Tag == columns[i].Owner && current.Name == columns[i].FieldName
                    && current.HeaderText == columns[i].Caption
                    && (columns[i].Width <= 0 || current.Width == columns[i].Width);
            }
            if (same)
            {
                return;
            }
            RowCount = 0;
            Columns.Clear();
            foreach (SurfaceColumn column in columns)
            {
                DataGridViewTextBoxColumn added = new DataGridViewTextBoxColumn();
                added.Name = column.FieldName;
                added.HeaderText = column.Caption;
                added.Tag = column.Owner;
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
