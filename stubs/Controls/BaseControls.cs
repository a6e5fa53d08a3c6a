// Stand-in for the client framework's base controls (AMF.BaseControlWF): thin Windows Forms
// subclasses that take their look from the dark skin, and the style enums the designer code sets.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AMF.ThemeWF.Skin;

namespace AMF.BaseControlWF
{
    public enum PnlBackColorEnum
    {
        黑色满 = 0,
        TopWhite = 1
    }

    public enum ORadioButtonStyle
    {
        Default = 0,
        底色选中 = 1,
        TradeWhite = 2
    }

    public enum RadioBtnStyleEnum
    {
        Default = 0,
        TopMenu = 1
    }

    public enum OCheckBoxColorStyle
    {
        Default = 0,
        TopWhite = 1
    }

    public enum OBorderColorStyle
    {
        深灰_TabHeader = 0,
        TopComtainLine = 1
    }

    public enum SeparateDirection
    {
        Horizontal = 0,
        Vertical = 1
    }

    public enum EButtonTypeH28
    {
        线白_灰底 = 0,
        撤单镶边 = 1
    }

    public class OPanel : Panel, ISkinControl
    {
        private PnlBackColorEnum backColorStyle;

        public OPanel()
        {
            ((ISkinControl)this).ApplySkin();
        }

        public PnlBackColorEnum BackColorStyle
        {
            get { return backColorStyle; }
            set
            {
                backColorStyle = value;
                ((ISkinControl)this).ApplySkin();
            }
        }

        void ISkinControl.ApplySkin()
        {
            BackColor = backColorStyle == PnlBackColorEnum.TopWhite ? OSkinManager.TopBack : OSkinManager.PanelBack;
            ForeColor = OSkinManager.Text;
        }
    }

    public class ORadioButton : RadioButton, ISkinControl
    {
        private ORadioButtonStyle radioStyle;
        private RadioBtnStyleEnum backColorStyle;

        public ORadioButton()
        {
            ForeColor = OSkinManager.Text;
        }

        /// <summary>底色选中: the checked button gets a lighter background; TradeWhite: the checked
        /// button's text is highlighted.</summary>
        public ORadioButtonStyle RadioStyle
        {
            get { return radioStyle; }
            set
            {
                radioStyle = value;
                ((ISkinControl)this).ApplySkin();
            }
        }

        public RadioBtnStyleEnum BackColorStyle
        {
            get { return backColorStyle; }
            set
            {
                backColorStyle = value;
                ((ISkinControl)this).ApplySkin();
            }
        }

        protected override void OnCheckedChanged(System.EventArgs e)
        {
            ((ISkinControl)this).ApplySkin();
            base.OnCheckedChanged(e);
        }

        void ISkinControl.ApplySkin()
        {
            if (backColorStyle == RadioBtnStyleEnum.TopMenu)
            {
                BackColor = OSkinManager.TopBack;
            }
            if (radioStyle == ORadioButtonStyle.底色选中)
            {
                BackColor = Checked ? OSkinManager.Selected : Color.Transparent;
            }
            ForeColor = radioStyle == ORadioButtonStyle.TradeWhite && Checked ? OSkinManager.Highlight : OSkinManager.Text;
        }
    }

    public class OCheckBox : CheckBox, ISkinControl
    {
        private OCheckBoxColorStyle checkBoxColorStyle;

        public OCheckBox()
        {
            ((ISkinControl)this).ApplySkin();
        }

        public OCheckBoxColorStyle CheckBoxColorStyle
        {
            get { return checkBoxColorStyle; }
            set
            {
                checkBoxColorStyle = value;
                ((ISkinControl)this).ApplySkin();
            }
        }

        void ISkinControl.ApplySkin()
        {
            if (checkBoxColorStyle == OCheckBoxColorStyle.TopWhite)
            {
                BackColor = OSkinManager.TopBack;
            }
            ForeColor = OSkinManager.Text;
        }
    }

    /// <summary>A one-pixel separator line, drawn along SeparateDirection through the middle.</summary>
    public class OSeparateLabel : Label, ISkinControl
    {
        private SeparateDirection separateDirection;
        private OBorderColorStyle separateLine3;
        private bool useBorderColorStyle;

        public OSeparateLabel()
        {
            AutoSize = false;
        }

        public SeparateDirection SeparateDirection
        {
            get { return separateDirection; }
            set
            {
                separateDirection = value;
                Invalidate();
            }
        }

        public OBorderColorStyle SeparateLine3
        {
            get { return separateLine3; }
            set
            {
                separateLine3 = value;
                Invalidate();
            }
        }

        /// <summary>True: the line takes the skin colour of SeparateLine3; false: the ForeColor.</summary>
        public bool UseBorderColorStyle
        {
            get { return useBorderColorStyle; }
            set
            {
                useBorderColorStyle = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Color line = ForeColor;
            if (useBorderColorStyle)
            {
                line = separateLine3 == OBorderColorStyle.TopComtainLine ? Color.FromArgb(64, 64, 64) : OSkinManager.Border;
            }
            using (Pen pen = new Pen(line))
            {
                if (separateDirection == SeparateDirection.Vertical)
                {
                    int x = Width / 2;
                    e.Graphics.DrawLine(pen, x, 0, x, Height);
                }
                else
                {
                    int y = Height / 2;
                    e.Graphics.DrawLine(pen, 0, y, Width, y);
                }
            }
        }

        void ISkinControl.ApplySkin()
        {
            Invalidate();
        }
    }

    /// <summary>A flat 28-pixel-high button; EButtonType picks its colours, RadioStyle its marks.</summary>
    public class OFlatButtonH28 : Button, ISkinControl
    {
        private EButtonTypeH28 buttonType;
        private HSUCF.Controls.RadioStyle radioStyle;

        public OFlatButtonH28()
        {
            FlatStyle = FlatStyle.Flat;
            Height = 28;
            ((ISkinControl)this).ApplySkin();
        }

        public EButtonTypeH28 EButtonType
        {
            get { return buttonType; }
            set
            {
                buttonType = value;
                ((ISkinControl)this).ApplySkin();
            }
        }

        public HSUCF.Controls.RadioStyle RadioStyle
        {
            get { return radioStyle; }
            set
            {
                radioStyle = value;
                Invalidate();
            }
        }

        protected override bool ShowFocusCues
        {
            get { return (radioStyle & HSUCF.Controls.RadioStyle.NoSelected) == 0 && base.ShowFocusCues; }
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            if ((radioStyle & HSUCF.Controls.RadioStyle.LeftPoint) != 0)
            {
                HSUCF.Helper.DrawHelper.DrawLeftPoint(pevent.Graphics, ForeColor, ClientRectangle);
            }
            if ((radioStyle & HSUCF.Controls.RadioStyle.RightArrow) != 0)
            {
                HSUCF.Helper.DrawHelper.DrawRightArrow(pevent.Graphics, ForeColor, ClientRectangle);
            }
        }

        void ISkinControl.ApplySkin()
        {
            if (buttonType == EButtonTypeH28.撤单镶边)
            {
                BackColor = OSkinManager.PanelBack;
                ForeColor = OSkinManager.Highlight;
                FlatAppearance.BorderColor = OSkinManager.Highlight;
            }
            else
            {
                BackColor = OSkinManager.Border;
                ForeColor = OSkinManager.Text;
                FlatAppearance.BorderColor = Color.FromArgb(128, 128, 128);
            }
            Invalidate();
        }
    }

    public class OContextMenuStrip : ContextMenuStrip
    {
        public OContextMenuStrip(IContainer container)
            : base(container)
        {
        }
    }

    /// <summary>A tab control; MenuName2/MenuName3 name the menus it belongs to.</summary>
    public class OTabControl : TabControl, ISupportInitialize
    {
        public OTabControl()
        {
            DrawMode = TabDrawMode.OwnerDrawFixed;
            SizeMode = TabSizeMode.Fixed;
            ItemSize = new Size(90, 26);
        }

        public string MenuName2 { get; set; }

        public string MenuName3 { get; set; }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout(false);
        }

        /// <summary>Draws the tab headers in the dark skin, the selected one highlighted.</summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            bool selected = e.Index == SelectedIndex;
            using (Brush back = new SolidBrush(selected ? OSkinManager.Selected : OSkinManager.TopBack))
            {
                e.Graphics.FillRectangle(back, e.Bounds);
            }
            if (e.Index >= 0 && e.Index < TabPages.Count)
            {
                TextRenderer.DrawText(e.Graphics, TabPages[e.Index].Text, Font, e.Bounds,
                    selected ? OSkinManager.Highlight : OSkinManager.Text,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            base.OnDrawItem(e);
        }
    }

    /// <summary>
    /// A split container whose panels may shrink to _minSize. The designer's collapse settings
    /// (no panel, expanded) and share (0: none) leave the splitter where it is put.
    /// </summary>
    public class OSplitContainer : System.Windows.Forms.SplitContainer
    {
        private int minSize;

        public int _minSize
        {
            get { return minSize; }
            set
            {
                minSize = value < 0 ? 0 : value;
                Panel1MinSize = minSize;
                Panel2MinSize = minSize;
            }
        }

        public double percentPanel1 { get; set; }

        public HSUCF.Controls.SplitContainer.CollapsePanel CollapsePanel { get; set; }

        public HSUCF.Controls.SplitContainer.hsSpliterPanelState SpliterPanelState { get; set; }

        public new bool DoubleBuffered
        {
            get { return base.DoubleBuffered; }
            set { base.DoubleBuffered = value; }
        }
    }
}
