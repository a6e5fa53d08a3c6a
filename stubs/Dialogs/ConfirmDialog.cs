// Stand-in for the outside library's confirm dialog (O.EquityCommon.ConfirmDialog<T> and its event
// arguments): lists the rows handed in, one column per public property, raising the row-style and
// display-text events for every cell; OK / Cancel, and a "confirm again next time" check read back
// as NeedConfrim.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Stubs.Dialogs;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>
    /// The grid library's display-text arguments, as the confirm dialog hands them out (kept with
    /// the dialog: the grid stand-in itself raises no such event).
    /// </summary>
    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        public CustomColumnDisplayTextEventArgs(GridColumn column, string displayText)
        {
            Column = column;
            DisplayText = displayText;
        }

        public GridColumn Column { get; private set; }

        public string DisplayText { get; set; }
    }
}

namespace O.EquityCommon
{
    /// <summary>Style of one cell of the confirm dialog: the grid's arguments and the row shown.</summary>
    public class DialogRowCellStyleArgs : EventArgs
    {
        public DialogRowCellStyleArgs(RowCellStyleEventArgs eventArgs, object rowData)
        {
            EventArgs = eventArgs;
            RowData = rowData;
        }

        public RowCellStyleEventArgs EventArgs { get; private set; }

        public object RowData { get; private set; }
    }

    /// <summary>Text of one cell of the confirm dialog: the grid's arguments and the row shown.</summary>
    public class DialogCustomColumnDisplayTextArgs : EventArgs
    {
        public DialogCustomColumnDisplayTextArgs(CustomColumnDisplayTextEventArgs eventArgs, object rowData)
        {
            EventArgs = eventArgs;
            RowData = rowData;
        }

        public CustomColumnDisplayTextEventArgs EventArgs { get; private set; }

        public object RowData { get; private set; }
    }

    /// <summary>Asks the user to confirm the rows listed.</summary>
    public class ConfirmDialog<T> : Form
    {
        private readonly List<T> _rows;
        private readonly DataGridView _grid = DialogSupport.NewGrid();
        private readonly Label _summary = new Label();
        private readonly CheckBox _chkConfirmAgain = DialogSupport.NewCheck("下次继续确认", true);
        private readonly Button _ok;

        /// <param name="list">the rows to confirm</param>
        /// <param name="titleOrLayout">the title, or the path of a layout file (*.xml)</param>
        public ConfirmDialog(List<T> list, string titleOrLayout)
        {
            _rows = list ?? new List<T>();
            string title = titleOrLayout ?? string.Empty;
            if (title.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
            {
                title = "确认";
            }
            DialogSupport.SetupForm(this, title, new Size(760, 360));
            FormBorderStyle = FormBorderStyle.Sizable;
            _grid.ReadOnly = true;

            _summary.Dock = DockStyle.Top;
            _summary.Height = 22;

            Controls.Add(_grid);
            Controls.Add(_summary);
            Controls.Add(_chkConfirmAgain);
            _ok = DialogSupport.AddOkCancel(this, OnOk);
            Noun = string.Empty;
            Unit = string.Empty;
        }

        /// <summary>"true": the OK button has the focus when the dialog opens.</summary>
        public string Active { get; set; }

        /// <summary>What the rows are, shown above the list.</summary>
        public string Noun { get; set; }

        /// <summary>Label of the row count, shown above the list.</summary>
        public string Unit { get; set; }

        /// <summary>Properties of the rows not shown as columns.</summary>
        public string[] ExcludeFieldName { get; set; }

        /// <summary>False when the user unticked "confirm again next time".</summary>
        public bool NeedConfrim
        {
            get { return _chkConfirmAgain.Checked; }
            set { _chkConfirmAgain.Checked = value; }
        }

        public event EventHandler<DialogRowCellStyleArgs> DialogRowCellStyle;

        public event EventHandler<DialogCustomColumnDisplayTextArgs> DialogCustomColumnDisplayText;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _summary.Text = (Noun + " " + Unit).Trim() + ": " + _rows.Count;
            RowGrid.Fill(_grid, _rows, typeof(T), ExcludeFieldName, OnCell);
            if (string.Equals(Active, "true", StringComparison.OrdinalIgnoreCase))
            {
                ActiveControl = _ok;
            }
        }

        private void OnCell(int rowIndex, object row, PropertyInfo property, DataGridViewCell cell)
        {
            GridColumn column = new GridColumn();
            column.FieldName = property.Name;
            column.Caption = _grid.Columns[cell.ColumnIndex].HeaderText;
            object value = row == null ? null : property.GetValue(row, null);

            EventHandler<DialogCustomColumnDisplayTextArgs> textHandler = DialogCustomColumnDisplayText;
            if (textHandler != null)
            {
                CustomColumnDisplayTextEventArgs textArgs = new CustomColumnDisplayTextEventArgs(column, Convert.ToString(cell.Value));
                textHandler(this, new DialogCustomColumnDisplayTextArgs(textArgs, row));
                cell.Value = textArgs.DisplayText;
            }

            EventHandler<DialogRowCellStyleArgs> styleHandler = DialogRowCellStyle;
            if (styleHandler != null)
            {
                RowCellStyleEventArgs styleArgs = new RowCellStyleEventArgs(rowIndex, column, value);
                styleHandler(this, new DialogRowCellStyleArgs(styleArgs, row));
                if (styleArgs.Appearance.Font != null)
                {
                    cell.Style.Font = styleArgs.Appearance.Font;
                }
                if (!styleArgs.Appearance.ForeColor.IsEmpty)
                {
                    cell.Style.ForeColor = styleArgs.Appearance.ForeColor;
                }
            }
        }

        private void OnOk(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }
    }
}
