// Stand-in for the margin business library's trading service (O.BizControl.Rzrq.DataBaseService):
// cancels margin orders by serial number, answered per order by the trading-server stand-in.
using System.Collections.Generic;
using AMF.Service.EQ;
using Stubs.Server;

namespace O.BizControl.Rzrq
{
    public class DataBaseService
    {
        private static readonly DataBaseService _instance = new DataBaseService();

        private DataBaseService()
        {
        }

        public static DataBaseService GetInstance
        {
            get { return _instance; }
        }

        public LSOUTPUT_融资融券公共_融资融券按委托序号撤单 CancelByEntrustSerialNo(List<int> entrustSerialNos)
        {
            LSOUTPUT_融资融券公共_融资融券按委托序号撤单 output = new LSOUTPUT_融资融券公共_融资融券按委托序号撤单();
            output.FillFrom(OrderDesk.Cancel(entrustSerialNos, OrderDesk.MarginTables));
            return output;
        }

        /// <summary>
        /// Investment-advice margin orders live in the same margin order table.
        /// </summary>
        public LSOUTPUT_融资融券公共_投资建议按委托序号撤单 CancelAdvByEntrustSerialNo(List<int> entrustSerialNos)
        {
            LSOUTPUT_融资融券公共_投资建议按委托序号撤单 output = new LSOUTPUT_融资融券公共_投资建议按委托序号撤单();
            output.FillFrom(OrderDesk.Cancel(entrustSerialNos, OrderDesk.MarginTables));
            return output;
        }
    }
}
