// Stand-in for the client's quotation service (AMF.QuotationService): quotes answered from the
// <Quote MarketNo= ReportCode= LastPrice= BidPrice1= AskPrice1= /> rows of the trading-server stand-in.
using System.Collections.Generic;
using System.Globalization;
using Stubs.Server;

namespace AMF.QuotationService
{
    /// <summary>One quote of a security.</summary>
    public class QuoteInfo
    {
        public decimal LastPrice { get; set; }
        public decimal BidPrice1 { get; set; }
        public decimal AskPrice1 { get; set; }
    }

    public interface IQuotationService
    {
        /// <summary>The quote of a security, null when the server has none.</summary>
        QuoteInfo GetQuote(int marketNo, string reportCode);
    }
}

namespace Stubs.Server
{
    internal sealed class QuotationServiceStub : AMF.QuotationService.IQuotationService
    {
        private readonly TradingServer _server;

        public QuotationServiceStub(TradingServer server)
        {
            _server = server;
        }

        public AMF.QuotationService.QuoteInfo GetQuote(int marketNo, string reportCode)
        {
            Dictionary<string, string> row = _server.GetRows("Quote").Find(r =>
                TradingServer.ReadInt(r, "MarketNo") == marketNo && r.ContainsKey("ReportCode") && r["ReportCode"] == reportCode);
            if (row == null)
            {
                return null;
            }
            return new AMF.QuotationService.QuoteInfo
            {
                LastPrice = ReadDecimal(row, "LastPrice"),
                BidPrice1 = ReadDecimal(row, "BidPrice1"),
                AskPrice1 = ReadDecimal(row, "AskPrice1")
            };
        }

        private static decimal ReadDecimal(Dictionary<string, string> row, string name)
        {
            string text;
            decimal value;
            return row.TryGetValue(name, out text) && decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0m;
        }
    }
}
