// Stand-in for the outside library's result dialog (O.EquityCommon.ResultForm) and the cancel
// result row it lists (EntrustDialog): a modal form that lists the rows handed in, with an optional
// "don't show again" check read back through ResultForm.IsNoTipsAgain.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Stubs.Dialogs;

namespace O.EquityCommon
{
    /// <summary>One row of the cancel results.</summary>
    public class EntrustDialog
    {
        [DisplayName("委托序号")]
        public int Id { get; set; }

        [DisplayName("委托批号")]
        public int EntrustBatchNo { get; set; }

        [DisplayName("证券代码")]
        public string ReportCode { get; set; }

        [DisplayName("证券名称")]
        public string StockName { get; set; }

        [DisplayName("委托方向")]
        public int EntrustDirection { get; set; }

        [DisplayName("未成交数量")]
        public double Value { get; set; }

        [DisplayName("委托价格")]
        public double Price { get; set; }

        [DisplayName("资产单元")]
        public int AssetId { get; set; }

        [DisplayName("基金")]
        public int FundId { get; set; }

        [DisplayName("组合")]
        public int ComboId { get; set; }

        [DisplayName("错误号")]
        public int ErrorNo { get; set; }

        [DisplayName("结果信息")]
        public string ErrorInfo { get; set; }
    }

    /// <summary>The result dialog: a list of result rows, one OK button.</summary>
    public class ResultForm : Form
    {
        private readonly CheckBox _chkNoTipsAgain = DialogSupport.NewCheck("不再提示", false);

        private ResultForm(IList rows, Type rowType, string title, bool isWarning, string contents, string caption, string countLabel, bool showNoTipsAgain)
        {
            DialogSupport.SetupForm(this, title, new Size(720, 360));
            FormBorderStyle = FormBorderStyle.Sizable;

            Label header = new Label();
            header.Dock = DockStyle.Top;
            header.Height = 24;
            header.Text = caption;
            // The library is handed either a colour name or a line of text here.
            Color color = Color.FromName(contents ?? string.Empty);
            if (color.IsKnownColor)
            {
                header.ForeColor = color;
            }
            else if (!string.IsNullOrEmpty(contents) && contents != caption)
            {
                header.Text = caption + "  " + contents;
            }
            if (isWarning)
            {
                header.ForeColor = Color.Red;
            }

            DataGridView grid = DialogSupport.NewGrid();
            grid.ReadOnly = true;
            RowGrid.Fill(grid, rows, rowType, null, null);

            Label count = new Label();
            count.Dock = DockStyle.Bottom;
            count.Height = 20;
            count.Text = countLabel + ": " + rows.Count;

            _chkNoTipsAgain.Visible = showNoTipsAgain;

            Controls.Add(grid);
            Controls.Add(header);
            Controls.Add(count);
            Controls.Add(_chkNoTipsAgain);
            DialogSupport.AddOkCancel(this, null);
        }

        /// <summary>Whether the user ticked "don't show again" in the last result form shown.</summary>
        public static bool IsNoTipsAgain { get; set; }

        /// <summary>Shows the rows modally; IsNoTipsAgain is set when the form closes.</summary>
        public static void ShowCustomInfo<T>(IWin32Window owner, List<T> list, string title, bool isWarning, string contents, string caption, string countLabel, bool showNoTipsAgain)
        {
            IsNoTipsAgain = false;
            using (ResultForm form = new ResultForm(list ?? new List<T>(), typeof(T), title, isWarning, contents, caption, countLabel, showNoTipsAgain))
            {
                form.ShowDialog(owner);
                IsNoTipsAgain = showNoTipsAgain && form._chkNoTipsAgain.Checked;
            }
        }
    }
}

namespace Stubs.Dialogs
{
    /// <summary>Fills a grid with one column per public readable property of the row type.</summary>
    internal static class RowGrid
    {
        public static void Fill(DataGridView grid, IList rows, Type rowType, ICollection<string> exclude,
            Action<int, object, PropertyInfo, DataGridViewCell> eachCell)
        {
            grid.Columns.Clear();
            grid.Rows.Clear();
            List<PropertyInfo> shown = new List<PropertyInfo>();
            foreach (PropertyInfo property in rowType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                if (exclude != null && exclude.Contains(property.Name))
                {
                    continue;
                }
                DisplayNameAttribute display = (DisplayNameAttribute)Attribute.GetCustomAttribute(property, typeof(DisplayNameAttribute));
                DialogSupport.AddColumn(grid, property.Name, display == null ? property.Name : display.DisplayName, true);
                shown.Add(property);
            }
            for (int r = 0; r < rows.Count; r++)
            {
                object row = rows[r];
                int index = grid.Rows.Add();
                for (int c = 0; c < shown.Count; c++)
                {
                    object value = row == null ? null : shown[c].GetValue(row, null);
                    DataGridViewCell cell = grid.Rows[index].Cells[c];
                    cell.Value = value == null ? string.Empty : value.ToString();
                    if (eachCell != null)
                    {
                        eachCell(r, row, shown[c], cell);
                    }
                }
            }
        }
    }
}
