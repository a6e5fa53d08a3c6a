using System;
using AMF.Common;
using O.BizControl.Spot;

namespace O.Menu.Trade.StrategyMonitor
{
    /// <summary>
    /// 成交面板参数配置
    /// </summary>
    /// <remarks>
    /// DealTreePanel's saved settings, read on load and saved on close under the tree's name. The
    /// properties are public and settable so that the XML serializer can write and read them.
    /// </remarks>
    [Serializable]
    public class DealTreeParamConfig : ParamConfigBase<DealTreeParamConfig>
    {
        /// <summary>
        /// 是否显示算法子母单
        /// </summary>
        public bool AllAlgo { get; set; } = false;

        /// <summary>
        /// 成交汇总方式
        /// </summary>
        /// <remarks>
        /// Defaults to the radio button the designer checks, so a first start shows that grouping.
        /// </remarks>
        public EntrustSumMode SumMode { get; set; } = EntrustSumMode.EntrustSerialNo;
    }
}
