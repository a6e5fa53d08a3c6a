// Stand-in for the client framework's equity trading service calls (AMF.Service.EQ): the cancel
// by order serial number calls and their input/output records. Each call is answered per order
// by the trading-server stand-in (Stubs.Server.TradingServer).
using System;
using System.Collections.Generic;
using Stubs.Server;

namespace AMF.Service.EQ
{
    /// <summary>
    /// One service function: Call sends the input and returns the server's answer.
    /// </summary>
    public class LSFunction<TInput, TOutput>
    {
        private readonly Func<TInput, TOutput> _call;

        public LSFunction(Func<TInput, TOutput> call)
        {
            _call = call;
        }

        public TOutput Call(TInput input)
        {
            return _call(input);
        }
    }

    public class LSControllerEQ
    {
        public LSControllerEQ()
        {
            // Plain SH/SZ orders; the basket path sends the serial numbers of its basket orders
            // through the same call.
            LS_沪深公共_按委托序号撤单 = CancelCall<LSINPUT_沪深公共_按委托序号撤单, LSOUTPUT_沪深公共_按委托序号撤单>(OrderDesk.SpotTables);
            LS_沪深公共_投资建议按委托序号撤单 = CancelCall<LSINPUT_沪深公共_投资建议按委托序号撤单, LSOUTPUT_沪深公共_投资建议按委托序号撤单>(OrderDesk.SpotTables);
            LS_港股通交易_港股通按委托序号撤单 = new LSFunction<LSINPUT_港股通交易_港股通按委托序号撤单, LSOUTPUT_港股通交易_港股通按委托序号撤单>(input =>
            {
                List<int> serialNos = new List<int>();
                foreach (hktrd_entrustserialno item in input.HktrdEntrustserialno)
                {
                    serialNos.Add(item.EntrustSerialNo);
                }
                CancelAnswer answer = OrderDesk.Cancel(serialNos, OrderDesk.SpotTables);
                LSOUTPUT_港股通交易_港股通按委托序号撤单 output = new LSOUTPUT_港股通交易_港股通按委托序号撤单();
                output.ErrorNo = answer.ErrorNo;
                output.ErrorInfo = answer.ErrorInfo;
                foreach (OrderAnswer order in answer.Orders)
                {
                    hktrd_sparamcancelout row = new hktrd_sparamcancelout();
                    row.EntrustSerialNo = order.EntrustSerialNo;
                    row.ErrorNo = order.ErrorNo;
                    row.ErrorInfo = order.ErrorInfo;
                    output.HktrdSparamcancelout.Add(row);
                }
                return output;
            });
            LS_融资融券公共_融资融券按委托序号撤单 = CancelCall<LSINPUT_融资融券公共_融资融券按委托序号撤单, LSOUTPUT_融资融券公共_融资融券按委托序号撤单>(OrderDesk.MarginTables);
        }

        public LSFunction<LSINPUT_沪深公共_按委托序号撤单, LSOUTPUT_沪深公共_按委托序号撤单> LS_沪深公共_按委托序号撤单 { get; private set; }

        public LSFunction<LSINPUT_沪深公共_投资建议按委托序号撤单, LSOUTPUT_沪深公共_投资建议按委托序号撤单> LS_沪深公共_投资建议按委托序号撤单 { get; private set; }

        public LSFunction<LSINPUT_港股通交易_港股通按委托序号撤单, LSOUTPUT_港股通交易_港股通按委托序号撤单> LS_港股通交易_港股通按委托序号撤单 { get; private set; }

        public LSFunction<LSINPUT_融资融券公共_融资融券按委托序号撤单, LSOUTPUT_融资融券公共_融资融券按委托序号撤单> LS_融资融券公共_融资融券按委托序号撤单 { get; private set; }

        /// <summary>A cancel by serial numbers, answered from the given order tables.</summary>
        private static LSFunction<TInput, TOutput> CancelCall<TInput, TOutput>(string[] tables)
            where TInput : LSCancelInput
            where TOutput : LSCancelOutput, new()
        {
            return new LSFunction<TInput, TOutput>(input =>
            {
                List<int> serialNos = input.QypubOsecupubserialno.ConvertAll(row => row.EntrustSerialNo);
                TOutput output = new TOutput();
                output.FillFrom(OrderDesk.Cancel(serialNos, tables));
                return output;
            });
        }
    }

    /// <summary>
    /// An order serial number sent to a cancel call.
    /// </summary>
    public class qypub_osecupubserialno
    {
        public int EntrustSerialNo { get; set; }
    }

    /// <summary>
    /// An order serial number sent to the Hong Kong connect cancel call.
    /// </summary>
    public class hktrd_entrustserialno
    {
        public int EntrustSerialNo { get; set; }
    }

    /// <summary>
    /// The answer for one order: ErrorNo 0 when the cancel was accepted, else the reason.
    /// </summary>
    public class qypub_osecupubcanentreturn
    {
        public int EntrustSerialNo { get; set; }

        public int ErrorNo { get; set; }

        public string ErrorInfo { get; set; }
    }

    /// <summary>
    /// The answer for one order of the Hong Kong connect cancel call.
    /// </summary>
    public class hktrd_sparamcancelout
    {
        public int EntrustSerialNo { get; set; }

        public int ErrorNo { get; set; }

        public string ErrorInfo { get; set; }
    }

    /// <summary>
    /// The shape shared by the cancel calls' inputs: the serial numbers of the orders.
    /// </summary>
    public abstract class LSCancelInput
    {
        protected LSCancelInput()
        {
            QypubOsecupubserialno = new List<qypub_osecupubserialno>();
        }

        public List<qypub_osecupubserialno> QypubOsecupubserialno { get; private set; }
    }

    /// <summary>
    /// The shape shared by the cancel answers: a call-level error (non-zero when the whole call
    /// failed) and one row per order sent.
    /// </summary>
    public abstract class LSCancelOutput
    {
        protected LSCancelOutput()
        {
            QypubOsecupubcanentreturn = new List<qypub_osecupubcanentreturn>();
        }

        public int ErrorNo { get; set; }

        public string ErrorInfo { get; set; }

        public List<qypub_osecupubcanentreturn> QypubOsecupubcanentreturn { get; private set; }

        internal void FillFrom(CancelAnswer answer)
        {
            ErrorNo = answer.ErrorNo;
            ErrorInfo = answer.ErrorInfo;
            foreach (OrderAnswer order in answer.Orders)
            {
                qypub_osecupubcanentreturn row = new qypub_osecupubcanentreturn();
                row.EntrustSerialNo = order.EntrustSerialNo;
                row.ErrorNo = order.ErrorNo;
                row.ErrorInfo = order.ErrorInfo;
                QypubOsecupubcanentreturn.Add(row);
            }
        }
    }

    public class LSINPUT_沪深公共_按委托序号撤单 : LSCancelInput
    {
    }

    public class LSOUTPUT_沪深公共_按委托序号撤单 : LSCancelOutput
    {
    }

    public class LSINPUT_沪深公共_投资建议按委托序号撤单 : LSCancelInput
    {
    }

    public class LSOUTPUT_沪深公共_投资建议按委托序号撤单 : LSCancelOutput
    {
    }

    public class LSINPUT_港股通交易_港股通按委托序号撤单
    {
        public LSINPUT_港股通交易_港股通按委托序号撤单()
        {
            HktrdEntrustserialno = new List<hktrd_entrustserialno>();
        }

        public List<hktrd_entrustserialno> HktrdEntrustserialno { get; private set; }
    }

    public class LSOUTPUT_港股通交易_港股通按委托序号撤单
    {
        public LSOUTPUT_港股通交易_港股通按委托序号撤单()
        {
            HktrdSparamcancelout = new List<hktrd_sparamcancelout>();
        }

        public int ErrorNo { get; set; }

        public string ErrorInfo { get; set; }

        public List<hktrd_sparamcancelout> HktrdSparamcancelout { get; private set; }
    }

    public class LSINPUT_融资融券公共_融资融券按委托序号撤单 : LSCancelInput
    {
    }

    public class LSOUTPUT_融资融券公共_融资融券按委托序号撤单 : LSCancelOutput
    {
    }

    /// <summary>
    /// The answer of the margin investment-advice cancel (O.BizControl.Rzrq.DataBaseService).
    /// </summary>
    public class LSOUTPUT_融资融券公共_投资建议按委托序号撤单 : LSCancelOutput
    {
    }
}
