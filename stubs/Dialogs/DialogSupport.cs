// Stand-in support for the outside libraries' dialogs (query, condition-cancel and amend dialogs):
// pickers filled from the caches, the OK / Cancel row, list grids (also used by the strategy
// panels in stubs/Biz) and sending an amendment to the trading-server stand-in. Internal to the
// stand-ins.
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
        /// <summary>The order table amended (not a column: a field).</summary>
        internal string Table;

        /// <param name="error">null: done; else why not</param>
        public AmendResult(int entrustNo, string reportCode, double price, double amount, string error)
        {
            EntrustNo = entrustNo;
            ReportCode = reportCode;
            NewPrice = price;
            NewAmount = amount;
            ErrorNo = error == null ? 0 : -1;
            ErrorInfo = error == null ? "改单成功" : "改单失败:" + error;
        }

        [DisplayName("委托序号")]
        public int EntrustNo { get; private set; }

        [DisplayName("证券代码")]
        public string ReportCode { get; private set; }

        [DisplayName("新价格")]
        public double NewPrice { get; private set; }

        [DisplayName("新数量")]
        public double NewAmount { get; private set; }

        [DisplayName("错误号")]
        public int ErrorNo { get; private set; }

        [DisplayName("结果信息")]
        public string ErrorInfo { get; private set; }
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

        private static List<string> SplitList(string list)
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
        /// form's CancelButton, closes with Cancel). Without onOk there is only OK: it closes
        /// with OK and is the CancelButton too.
        /// </summary>
        public static Button AddOkCancel(Form form, EventHandler onOk)
        {
            FlowLayoutPanel bar = new FlowLayoutPanel();
            bar.Dock = DockStyle.Bottom;
            bar.FlowDirection = FlowDirection.RightToLeft;
            bar.Height = 36;
            Button ok = new Button();
            ok.Text = "确定";
            form.AcceptButton = ok;
            form.CancelButton = ok;
            if (onOk == null)
            {
                ok.DialogResult = DialogResult.OK;
            }
            else
            {
                ok.Click += onOk;
                Button cancel = new Button();
                cancel.Text = "取消";
                cancel.DialogResult = DialogResult.Cancel;
                bar.Controls.Add(cancel);
                form.CancelButton = cancel;
            }
            bar.Controls.Add(ok);
            form.Controls.Add(bar);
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

        /// <summary>A list grid: docked, full-row selection, no row headers, no rows added or deleted by the user.</summary>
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

        /// <summary>An editable tick column named "Selected".</summary>
        public static void AddCheckColumn(DataGridView grid)
        {
            DataGridViewCheckBoxColumn column = new DataGridViewCheckBoxColumn();
            column.Name = "Selected";
            column.HeaderText = "选择";
            grid.Columns.Add(column);
        }

        /// <summary>A check box docked at the bottom of a form.</summary>
        public static CheckBox NewCheck(string text, bool isChecked)
        {
            CheckBox box = new CheckBox();
            box.Text = text;
            box.Checked = isChecked;
            box.Dock = DockStyle.Bottom;
            return box;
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
        /// number is a spot order of that code and market, else the margin table.
        /// </summary>
        public static AmendResult Amend(int entrustNo, string reportCode, int marketNo, double price, double amount)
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
            Stubs.Server.TradingServer server = Stubs.Server.TradingServer.Current;
            string error = server == null
                ? "交易服务未启动"
                : server.Amend(table, entrustNo, (decimal)price, (decimal)amount);
            AmendResult result = new AmendResult(entrustNo, reportCode, price, amount, error);
            result.Table = table;
            return result;
        }

        /// <summary>
        /// Reloads the order tables the successful amendments changed, so the grids see the
        /// change, then shows the results: always when one failed, else only when showSuccess.
        /// With offerNoTipsAgain the form offers "don't show again"; answers false when ticked.
        /// </summary>
        public static bool FinishAmend(IWin32Window owner, List<AmendResult> results, bool showSuccess, bool offerNoTipsAgain)
        {
            AMF.Cache.IClientCacheReader reader = Reader;
            if (reader != null && results.Exists(x => x.ErrorNo == 0 && x.Table == "SpotEntrust"))
            {
                reader.SpotEntrust.RefreshFromServer();
            }
            if (reader != null && results.Exists(x => x.ErrorNo == 0 && x.Table == "RzrqEntrust"))
            {
                reader.RzrqEntrust.RefreshFromServer();
            }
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
