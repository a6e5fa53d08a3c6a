// Stand-in for the client framework's theme library (AMF.ThemeWF.Skin): one dark skin, the colours
// and fonts the screen asks for, and the registry that applies the skin to a control tree.
using System.Drawing;
using System.Windows.Forms;

namespace AMF.ThemeWF.Skin
{
    public enum SkinNameEnum
    {
        Black = 0
    }

    /// <summary>Implemented by the stand-in controls that take their colours from the skin.</summary>
    internal interface ISkinControl
    {
        void ApplySkin();
    }

    public static class OSkinManager
    {
        public enum ColorSetEnum
        {
            Default = 0,
            DefaultForeColor,
            GridForeColor,
            Text5,
            ColorSet_110,
            ColorSet_111,
            ColorSet_Value1,
            ColorSet_Value2,
            ColorSet_Value3,
            ReportCodeFontColor,
            EntrustCueGridCellColor,
            EntrustMonitorViewRespectingBuyEntryPointSellFontColor,
            FGCOLOR_MULTIVAL_DETAIL_GB,
            FGCOLOR_MULTIVAL_SA,
            FGCOLOR_MULTIVAL_SELLQ1,
            FGCOLOR_MULTIVAL_BUYQ1,
            FGCOLOR_MULTIVAL_BIDQ1,
            AuxSub2,
            AuxSub3,
            Active2,
            Active4
        }

        // The dark skin's base colours, shared by the stand-in controls.
        internal static readonly Color Background = Color.FromArgb(15, 15, 15);
        internal static readonly Color PanelBack = Color.FromArgb(20, 20, 20);
        internal static readonly Color TopBack = Color.FromArgb(31, 31, 31);
        internal static readonly Color Selected = Color.FromArgb(60, 60, 60);
        internal static readonly Color Border = Color.FromArgb(51, 51, 51);
        internal static readonly Color Text = Color.FromArgb(221, 221, 221);
        internal static readonly Color Highlight = Color.FromArgb(255, 153, 0);

        private static readonly Color Yellow = Color.FromArgb(255, 204, 0);
        private static readonly Color Red = Color.FromArgb(255, 70, 70);
        private static readonly Color Green = Color.FromArgb(0, 200, 80);
        private static readonly Color Cyan = Color.FromArgb(0, 204, 255);

        /// <summary>The skin in use; this stand-in has only the dark one.</summary>
        public static SkinNameEnum SkinName
        {
            get { return SkinNameEnum.Black; }
        }

        /// <summary>
        /// The colour of a colour-set entry in the current skin; Default gives Color.Empty, which
        /// means "keep the grid's own colour".
        /// </summary>
        public static Color GetColor(ColorSetEnum colorSet)
        {
            switch (colorSet)
            {
                case ColorSetEnum.DefaultForeColor:
                    return Text;
                case ColorSetEnum.GridForeColor:
                    return Color.FromArgb(200, 200, 200);
                case ColorSetEnum.Text5:
                    return Color.FromArgb(160, 160, 160);
                case ColorSetEnum.ColorSet_110:
                case ColorSetEnum.ReportCodeFontColor:
                case ColorSetEnum.EntrustCueGridCellColor:
                case ColorSetEnum.FGCOLOR_MULTIVAL_DETAIL_GB:
                case ColorSetEnum.AuxSub3:
                    return Yellow;
                case ColorSetEnum.ColorSet_111:
                case ColorSetEnum.FGCOLOR_MULTIVAL_SA:
                case ColorSetEnum.AuxSub2:
                    return Color.FromArgb(235, 235, 235);
                case ColorSetEnum.ColorSet_Value1:
                case ColorSetEnum.FGCOLOR_MULTIVAL_BIDQ1:
                case ColorSetEnum.Active4:
                    return Cyan;
                case ColorSetEnum.ColorSet_Value2:
                case ColorSetEnum.Active2:
                    return Highlight;
                case ColorSetEnum.ColorSet_Value3:
                    return Color.FromArgb(150, 200, 120);
                case ColorSetEnum.EntrustMonitorViewRespectingBuyEntryPointSellFontColor:
                case ColorSetEnum.FGCOLOR_MULTIVAL_SELLQ1:
                    return Green;
                case ColorSetEnum.FGCOLOR_MULTIVAL_BUYQ1:
                    return Red;
                default:
                    return Color.Empty;
            }
        }

        /// <summary>Named colours of the skin.</summary>
        public static class ColorAdapter
        {
            public static Color 交易状态文字_正在进行中
            {
                get { return Yellow; }
            }

            public static Color 交易状态文字_完成
            {
                get { return Green; }
            }

            public static Color 交易状态文字_停用拒绝
            {
                get { return Red; }
            }
        }

        /// <summary>Shared fonts of the skin.</summary>
        public static class FontPools
        {
            private static Font microsoftYaHei10;

            public static Font MicrosoftYaHei10
            {
                get
                {
                    if (microsoftYaHei10 == null)
                    {
                        microsoftYaHei10 = new Font("微软雅黑", 9F);
                    }
                    return microsoftYaHei10;
                }
            }
        }
    }

    /// <summary>Applies the skin to a control and everything in it.</summary>
    public class SkinRegisterControl
    {
        private static readonly SkinRegisterControl instance = new SkinRegisterControl();

        public static SkinRegisterControl Instance
        {
            get { return instance; }
        }

        /// <summary>Puts a control under the skin: its tree gets the current skin's colours.</summary>
        public void Register(Control control)
        {
            ChangeSkin(control);
        }

        public static void ChangeSkin(Control control)
        {
            if (control == null)
            {
                return;
            }
            ISkinControl skinControl = control as ISkinControl;
            if (skinControl != null)
            {
                skinControl.ApplySkin();
            }
            foreach (Control child in control.Controls)
            {
                ChangeSkin(child);
            }
            control.Invalidate();
        }
    }
}
