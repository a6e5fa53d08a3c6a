// Stand-in support for the outside libraries' dialogs (query, condition-cancel and amend dialogs):
// pickers filled from the caches, the OK / Cancel row, and sending an amendment to the
// trading-server stand-in. Internal: only the dialogs in this folder use it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using AMF.GlobalContext;

namespace Stubs.Dialogs
{
    /// <summary>One choice of a picker: the code handed back and the text shown.</summary>
    internal sealed class PickItem
    {
        public PickItem(string key, string text)
        {
            Key = key;
            Text = text;
        }

        public string Key { get; private set; }

        public string Text { get; private set; }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>The outcome of one amendment, as the result list shows it.</summary>
    internal sealed class AmendResult
    {
        [DisplayName("委托序号")]
        public int EntrustNo { get; set; }

        [DisplayName("证券代码")]
        public string ReportCode { get; set; }

        [DisplayName("新价格")]
        public double NewPrice { get; set; }

        [DisplayName("新数量")]
        public double NewAmount { get; set; }

        [DisplayName("错误号")]
        public int ErrorNo { get; set; }

        [DisplayName("结果信息")]
        public string ErrorInfo { get; set; }
    }

    internal static class DialogSupport
    {
        public const int DirectionDictionary = 610403;
        public const int StatusDictionary = 40102;
        public const int PriceTypeDictionary = 610088;

        private static AMF.Cache.IClientCacheReader Reader
        {
            get { return GContext.Get<AMF.Cache.IClientCacheReader>(); }
        }

        /// <summary>A combo box that only picks from its list.</summary>
        public static ComboBox NewPicker()
        {
            ComboBox box = new ComboBox();
            box.DropDownStyle = ComboBoxStyle.DropDownList;
            box.Width = 180;
            return box;
        }

        /// <summary>Fills a picker with "all" (empty key) and the entries of one dictionary.</summary>
        public static void FillDictionary(ComboBox box, int dictionaryNo, string allText)
        {
            box.Items.Clear();
            box.Items.Add(new PickItem(string.Empty, allText));
            AMF.Cache.IClientCacheReader reader = Reader;
            if (reader != null)
            {
                foreach (AMF.Cache.IDictionaryCache item in reader.Dictionary.FindAll(x => x.DictionaryNo == dictionaryNo))
                {
                    box.Items.Add(new PickItem(item.SubDicCode, item.SubDicCode + " " + item.SubDicName));
                }
            }
            box.SelectedIndex = 0;
        }

        /// <summary>
        /// Fills a picker with "all" (key "0") and the markets of the Market cache; a non-empty
        /// comma list keeps only the markets it names.
        /// </summary>
        public static void FillMarkets(ComboBox box, string marketNoList)
        {
            string current = SelectedKey(box);
            List<string> allowed = SplitList(marketNoList);
            box.Items.Clear();
            box.Items.Add(new PickItem("0", "全部"));
            AMF.Cache.IClientCacheReader reader = Reader;
            if (reader != null)
            {
                foreach (AMF.Cache.IMarketCache market in reader.Market.GetAll())
                {
                    string key = market.MarketNo.ToString(CultureInfo.InvariantCulture);
                    if (allowed.Count == 0 || allowed.Contains(key))
                    {
                        box.Items.Add(new PickItem(key, market.MarketName));
                    }
                }
            }
            Select(box, string.IsNullOrEmpty(current) ? "0" : current);
        }

        public static List<string> SplitList(string list)
        {
            List<string> result = new List<string>();
            if (!string.IsNullOrEmpty(list))
            {
                foreach (string part in list.Split(',', '|'))
                {
                    if (part.Trim().Length > 0)
                    {
                        result.Add(part.Trim());
                    }
                }
            }
            return result;
        }

        public static string SelectedKey(ComboBox box)
        {
            PickItem item = box.SelectedItem as PickItem;
            return item == null ? string.Empty : item.Key;
        }

        /// <summary>Selects the entry with this key; a key not in the list is added and selected.</summary>
        public static void Select(ComboBox box, string key)
        {
            key = key ?? string.Empty;
            foreach (object o in box.Items)
            {
                PickItem item = o as PickItem;
                if (item != null && item.Key == key)
                {
                    box.SelectedItem = item;
                    return;
                }
            }
            PickItem added = new PickItem(key, key);
            box.Items.Add(added);
            box.SelectedItem = added;
        }

        /// <summary>A labelled row of a simple field form.</summary>
        public static void AddField(TableLayoutPanel table, string label, Control field)
        {
            Label caption = new Label();
            caption.Text = label;
            caption.AutoSize = true;
            caption.Anchor = AnchorStyles.Left;
            field.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            table.Controls.Add(caption);
            table.Controls.Add(field);
        }

        public static TableLayoutPanel NewFieldTable()
        {
            TableLayoutPanel table = new TableLayoutPanel();
            table.ColumnCount = 2;
            table.Dock = DockStyle.Fill;
            table.Padding = new Padding(8);
            table.AutoSize = true;
            return table;
        }

        /// <summary>
        /// Adds the bottom row with OK (the form's AcceptButton, runs onOk) and Cancel (the
        /// form's CancelButton, closes with Cancel).
        /// </summary>
        public static Button AddOkCancel(Form form, EventHandler onOk)
        {
            FlowLayoutPanel bar = new FlowLayoutPanel();
            bar.Dock = DockStyle.Bottom;
            bar.FlowDirection = FlowDirection.RightToLeft;
            bar.Height = 36;
            Button cancel = new Button();
            cancel.Text = "取消";
            cancel.DialogResult = DialogResult.Cancel;
            Button ok = new Button();
            ok.Text = "确定";
            ok.Click += onOk;
            bar.Controls.Add(cancel);
            bar.Controls.Add(ok);
            form.Controls.Add(bar);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            return ok;
        }

        public static void SetupForm(Form form, string title, Size size)
        {
            form.Text = title;
            form.StartPosition = FormStartPosition.CenterParent;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.ShowInTaskbar = false;
            form.ClientSize = size;
        }

        /// <summary>A read-only grid for lists of rows.</summary>
        public static DataGridView NewGrid()
        {
            DataGridView grid = new DataGridView();
            grid.Dock = DockStyle.Fill;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.RowHeadersVisible = false;
            grid.AutoGenerateColumns = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            return grid;
        }

        public static DataGridViewTextBoxColumn AddColumn(DataGridView grid, string name, string caption, bool readOnly)
        {
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
            column.Name = name;
            column.HeaderText = caption;
            column.ReadOnly = readOnly;
            grid.Columns.Add(column);
            return column;
        }

        /// <summary>The dictionary name of an entrust direction, or its number when unknown.</summary>
        public static string DirectionName(int direction)
        {
            AMF.Cache.IClientCacheReader reader = Reader;
            string code = direction.ToString(CultureInfo.InvariantCulture);
            if (reader == null)
            {
                return code;
            }
            AMF.Cache.IDictionaryCache item = reader.Dictionary.GetPK(DirectionDictionary, code, false);
            return item == null || item.IsNull() ? code : item.SubDicName;
        }

        /// <summary>A direction is a sell when its dictionary name says so ("卖"), else a buy.</summary>
        public static bool IsSell(int direction)
        {
            return DirectionName(direction).Contains("卖");
        }

        /// <summary>
        /// Sends one amendment to the trading-server stand-in: the spot table when the serial
        /// number is a spot order of that code and market, else the margin table. The touched
        /// table's name is added to refreshTables.
        /// </summary>
        public static AmendResult Amend(int entrustNo, string reportCode, int marketNo, double price, double amount, ICollection<string> refreshTables)
        {
            string table = "SpotEntrust";
            AMF.Cache.IClientCacheReader reader = Reader;
            if (reader != null)
            {
                AMF.Cache.EquityCache.ISpotEntrustCache spot = reader.SpotEntrust.GetPK(entrustNo, false);
                bool isSpot = spot != null && !spot.IsNull() && spot.ReportCode == reportCode && spot.MarketNo == marketNo;
                if (!isSpot)
                {
                    AMF.Cache.EquityCache.IRzrqEntrustCache rzrq = reader.RzrqEntrust.GetPK(entrustNo, false);
                    if (rzrq != null && !rzrq.IsNull())
                    {
                        table = "RzrqEntrust";
                    }
                }
            }
            AmendResult result = new AmendResult();
            result.EntrustNo = entrustNo;
            result.ReportCode = reportCode;
            result.NewPrice = price;
            result.NewAmount = amount;
            Stubs.Server.TradingServer server = Stubs.Server.TradingServer.Current;
            string error = server == null
                ? "交易服务未启动"
                : server.Amend(table, entrustNo, (decimal)price, (decimal)amount);
            if (error == null)
            {
                result.ErrorNo = 0;
                result.ErrorInfo = "改单成功";
                if (!refreshTables.Contains(table))
                {
                    refreshTables.Add(table);
                }
            }
            else
            {
                result.ErrorNo = -1;
                result.ErrorInfo = "改单失败:" + error;
            }
            return result;
        }

        /// <summary>Reloads the named order tables from the server so the grids see the change.</summary>
        public static void Refresh(IEnumerable<string> tables)
        {
            AMF.Cache.IClientCacheReader reader = Reader;
            if (reader == null)
            {
                return;
            }
            foreach (string table in tables)
            {
                if (table == "SpotEntrust")
                {
                    reader.SpotEntrust.RefreshFromServer();
                }
                else if (table == "RzrqEntrust")
                {
                    reader.RzrqEntrust.RefreshFromServer();
                }
            }
        }

        /// <summary>
        /// Shows the amendment results; always when one failed, else only when showSuccess.
        /// With offerNoTipsAgain the form offers "don't show again"; answers false when ticked.
        /// </summary>
        public static bool ShowAmendResults(IWin32Window owner, List<AmendResult> results, bool showSuccess, bool offerNoTipsAgain)
        {
            bool failed = results.Exists(x => x.ErrorNo != 0);
            if (!failed && !showSuccess)
            {
                return showSuccess;
            }
            O.EquityCommon.ResultForm.ShowCustomInfo(owner, results, "改单结果", failed, "改单结果信息", "改单结果", "数量", offerNoTipsAgain);
            return showSuccess && !O.EquityCommon.ResultForm.IsNoTipsAgain;
        }

        public static bool TryParse(string text, out double value)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)
                || double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value);
        }
    }
}
