// Stand-in for the trading server behind the client's caches and services: one in-memory server
// loaded from one XML data file, <Server><Operator .../><SpotEntrust EntrustSerialNo="1" .../>...</Server>,
// an element a row, the element name the table name, the attributes the record's fields. It serves
// the cache tables (Stubs.Cache), the quotation service, and order cancels and amendments.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Stubs.Cache;

namespace Stubs.Server
{
    public sealed class TradingServer
    {
        /// <summary>Order statuses that refuse a cancel or an amendment.</summary>
        private static readonly char[] RefusedStatuses = { '0', '5', '7', '8', '9' };

        private static readonly string[] OrderTables = { "SpotEntrust", "RzrqEntrust", "BulkEntrust" };

        private readonly object _lock = new object();
        private readonly Dictionary<string, List<Dictionary<string, string>>> _tables =
            new Dictionary<string, List<Dictionary<string, string>>>();
        private ClientCacheReader _cacheReader;
        private QuotationServiceStub _quotation;

        private TradingServer()
        {
        }

        /// <summary>The server loaded last.</summary>
        public static TradingServer Current { get; private set; }

        /// <summary>Reads the XML data file and makes the result the current server.</summary>
        public static TradingServer Load(string path)
        {
            XDocument doc = XDocument.Load(path);
            TradingServer server = new TradingServer();
            foreach (XElement element in doc.Root.Elements())
            {
                Dictionary<string, string> row = new Dictionary<string, string>();
                foreach (XAttribute attribute in element.Attributes())
                {
                    row[attribute.Name.LocalName] = attribute.Value;
                }
                string table = element.Name.LocalName;
                List<Dictionary<string, string>> rows;
                if (!server._tables.TryGetValue(table, out rows))
                {
                    rows = new List<Dictionary<string, string>>();
                    server._tables[table] = rows;
                }
                rows.Add(row);
            }
            Dictionary<string, string> op = server.GetRows("Operator").FirstOrDefault() ?? new Dictionary<string, string>();
            server.OperatorNo = ReadInt(op, "OperatorNo");
            server.CombiEnable = ReadBool(op, "CombiEnable");
            server.OpenTradeCommonRights = ReadBool(op, "OpenTradeCommonRights");
            Current = server;
            return server;
        }

        public int OperatorNo { get; private set; }

        public bool CombiEnable { get; private set; }

        public bool OpenTradeCommonRights { get; private set; }

        /// <summary>True when a Right row grants the operator this asset and combi.</summary>
        public bool HasAssetCombiRight(int assetId, int combiId)
        {
            return GetRows("Right").Any(r => ReadInt(r, "AssetId") == assetId && ReadInt(r, "CombiId") == combiId);
        }

        public AMF.Cache.IClientCacheReader CacheReader
        {
            get { return Reader; }
        }

        public AMF.Cache.EquityCache.IClientCacheReader EquityCacheReader
        {
            get { return Reader; }
        }

        public AMF.QuotationService.IQuotationService Quotation
        {
            get
            {
                lock (_lock)
                {
                    if (_quotation == null)
                    {
                        _quotation = new QuotationServiceStub(this);
                    }
                    return _quotation;
                }
            }
        }

        private ClientCacheReader Reader
        {
            get
            {
                lock (_lock)
                {
                    if (_cacheReader == null)
                    {
                        _cacheReader = new ClientCacheReader(this);
                    }
                    return _cacheReader;
                }
            }
        }

        /// <summary>A copy of the rows of a table (empty when the data file has none).</summary>
        public List<Dictionary<string, string>> GetRows(string table)
        {
            lock (_lock)
            {
                List<Dictionary<string, string>> rows;
                if (!_tables.TryGetValue(table, out rows))
                {
                    return new List<Dictionary<string, string>>();
                }
                return rows.ConvertAll(r => new Dictionary<string, string>(r));
            }
        }

        /// <summary>Cancels an order: null when done (status '9', '8' when part was filled), else the reason.</summary>
        public string Cancel(string table, int entrustSerialNo)
        {
            lock (_lock)
            {
                Dictionary<string, string> row;
                string reason = FindCancellable(table, entrustSerialNo, "撤单", out row);
                if (reason != null)
                {
                    return reason;
                }
                // Basket orders carry their filled amount as BusinAmount, the others as TotalDealAmount.
                double left = ReadDouble(row, "EntrustAmount") - Filled(row);
                row["CancelAmount"] = Format(left < 0 ? 0 : left);
                row["EntrustStatus"] = Filled(row) > 0 ? "8" : "9";
                return null;
            }
        }

        /// <summary>Changes price and amount of an order: null when done, else the reason.</summary>
        public string Amend(string table, int entrustSerialNo, decimal newPrice, decimal newAmount)
        {
            lock (_lock)
            {
                Dictionary<string, string> row;
                string reason = FindCancellable(table, entrustSerialNo, "改单", out row);
                if (reason != null)
                {
                    return reason;
                }
                if (newPrice < 0 || newAmount <= 0)
                {
                    return "委托价格或数量无效";
                }
                if ((double)newAmount < Filled(row))
                {
                    return "委托数量小于已成交数量";
                }
                row["EntrustPrice"] = newPrice.ToString(CultureInfo.InvariantCulture);
                row["EntrustAmount"] = newAmount.ToString(CultureInfo.InvariantCulture);
                row["EntrustBalance"] = (newPrice * newAmount).ToString(CultureInfo.InvariantCulture);
                return null;
            }
        }

        private string FindCancellable(string table, int entrustSerialNo, string action, out Dictionary<string, string> row)
        {
            row = null;
            List<Dictionary<string, string>> rows;
            if (!OrderTables.Contains(table) || !_tables.TryGetValue(table, out rows))
            {
                return "委托序号[" + entrustSerialNo + "]不存在";
            }
            row = rows.Find(r => ReadInt(r, "EntrustSerialNo") == entrustSerialNo);
            if (row == null)
            {
                return "委托序号[" + entrustSerialNo + "]不存在";
            }
            string status;
            row.TryGetValue("EntrustStatus", out status);
            if (string.IsNullOrEmpty(status) || RefusedStatuses.Contains(status[0]))
            {
                return "委托序号[" + entrustSerialNo + "]当前状态[" + StatusName(status) + "]不允许" + action;
            }
            return null;
        }

        private string StatusName(string status)
        {
            List<Dictionary<string, string>> rows;
            if (_tables.TryGetValue("Dictionary", out rows))
            {
                Dictionary<string, string> entry = rows.Find(r => ReadInt(r, "DictionaryNo") == 40102
                    && r.ContainsKey("SubDicCode") && r["SubDicCode"] == status && r.ContainsKey("SubDicName"));
                if (entry != null)
                {
                    return entry["SubDicName"];
                }
            }
            return status;
        }

        private static double Filled(Dictionary<string, string> row)
        {
            return ReadDouble(row, "TotalDealAmount") + ReadDouble(row, "BusinAmount");
        }

        internal static int ReadInt(Dictionary<string, string> row, string name)
        {
            string text;
            int value;
            return row.TryGetValue(name, out text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        internal static double ReadDouble(Dictionary<string, string> row, string name)
        {
            string text;
            double value;
            return row.TryGetValue(name, out text) && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        private static bool ReadBool(Dictionary<string, string> row, string name)
        {
            string text;
            return row.TryGetValue(name, out text) && (text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase));
        }

        private static string Format(double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
