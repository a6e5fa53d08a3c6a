// Stand-in for the trading server's cancel desk: answers a cancel-by-serial-number request order
// by order from the trading-server stand-in (TradingServer.Current.Cancel), as the service calls
// of AMF.Service.EQ and O.BizControl.Rzrq.DataBaseService return it.
using System.Collections.Generic;

namespace Stubs.Server
{
    internal sealed class OrderAnswer
    {
        public int EntrustSerialNo;
        public int ErrorNo;
        public string ErrorInfo;
    }

    internal sealed class CancelAnswer
    {
        public int ErrorNo;
        public string ErrorInfo = "";
        public List<OrderAnswer> Orders = new List<OrderAnswer>();
    }

    internal static class OrderDesk
    {
        /// <summary>The whole call failed (no server, nothing to cancel).</summary>
        public const int CallFailed = -1;
        /// <summary>The order is not on the server.</summary>
        public const int UnknownOrder = 1001;
        /// <summary>The order's status does not allow a cancel.</summary>
        public const int Refused = 1002;

        /// <summary>The SH/SZ calls get spot orders and, from the basket path, basket orders.</summary>
        public static readonly string[] SpotTables = { "SpotEntrust", "BulkEntrust" };

        public static readonly string[] MarginTables = { "RzrqEntrust" };

        /// <summary>
        /// Cancels each serial number in the first of the tables that holds it.
        /// </summary>
        public static CancelAnswer Cancel(List<int> serialNos, string[] tables)
        {
            CancelAnswer answer = new CancelAnswer();
            TradingServer server = TradingServer.Current;
            if (server == null || serialNos == null || serialNos.Count == 0)
            {
                answer.ErrorNo = CallFailed;
                answer.ErrorInfo = server == null ? "交易服务未连接" : "未指定委托序号";
                if (serialNos != null)
                {
                    foreach (int serialNo in serialNos)
                    {
                        answer.Orders.Add(new OrderAnswer { EntrustSerialNo = serialNo, ErrorNo = CallFailed, ErrorInfo = answer.ErrorInfo });
                    }
                }
                return answer;
            }
            foreach (int serialNo in serialNos)
            {
                OrderAnswer order = new OrderAnswer { EntrustSerialNo = serialNo, ErrorInfo = "" };
                string table = FindTable(server, tables, serialNo);
                if (table == null)
                {
                    order.ErrorNo = UnknownOrder;
                    order.ErrorInfo = "委托序号[" + serialNo + "]不存在";
                }
                else
                {
                    string reason = server.Cancel(table, serialNo);
                    if (reason != null)
                    {
                        order.ErrorNo = Refused;
                        order.ErrorInfo = reason;
                    }
                }
                answer.Orders.Add(order);
            }
            return answer;
        }

        private static string FindTable(TradingServer server, string[] tables, int serialNo)
        {
            foreach (string table in tables)
            {
                if (server.GetRows(table).Exists(r => TradingServer.ReadInt(r, "EntrustSerialNo") == serialNo))
                {
                    return table;
                }
            }
            return null;
        }
    }
}
