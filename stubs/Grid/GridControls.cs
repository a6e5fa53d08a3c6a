// Stand-in for the client framework's grid library (AMF.BizControlWF.GridControls): the framework's
// grid, grid view, tree list and tree column over the vendor grid stand-ins, and the pager that the
// deal tree shows when its rows are cut into pages.
using System;
using System.Drawing;
using System.Windows.Forms;
using AMF.BaseControlWF;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;

namespace AMF.BizControlWF.GridControls
{
    /// <summary>The framework's grid: the vendor grid plus its header and bottom line settings.</summary>
    public class OGridControl : GridControl
    {
        public Color BottomLineColor { get; set; }

        public bool IsDrawBottomLine { get; set; }

        public Color HeaderLineColor { get; set; }

        public Color HeaderLineColor2 { get; set; }

        public bool IsDrawHeaderLine { get; set; }

        public bool IsDrawHeaderLine2 { get; set; }

        public bool UseDisabledStatePainter { get; set; }
    }

    /// <summary>The framework's grid view.</summary>
    public class OGridView : GridView
    {
        /// <summary>Name under which the view's layout is known.</summary>
        public string GridViewName { get; set; }

        public bool IsCustomSort { get; set; }

        /// <summary>The find box bound to the view (none in this screen).</summary>
        public Control OFindControlView { get; set; }

        /// <summary>Run after each RefreshData.</summary>
        public Action RefreshDataAction { get; set; }

        public override void RefreshData()
        {
            base.RefreshData();
            if (RefreshDataAction != null)
            {
                RefreshDataAction();
            }
        }
    }

    /// <summary>The framework's tree list.</summary>
    public class OTreeList : TreeList
    {
        public OTreeList()
        {
            NodeDoubleClickExpaned = true;
        }

        /// <summary>Name under which the tree's layout is known.</summary>
        public string TreeListName { get; set; }

        public bool NodeDoubleClick { get; set; }

        /// <summary>Whether a double-click on a parent row opens or closes it.</summary>
        public bool NodeDoubleClickExpaned { get; set; }

        public bool RestoreNodeData { get; set; }

        public bool SetFocusedNoded { get; set; }

        public bool UseDisabledStatePainter { get; set; }

        protected override bool ExpandOnDoubleClick
        {
            get { return NodeDoubleClickExpaned; }
        }
    }

    /// <summary>The framework's tree column.</summary>
    public class OTreeListColumn : TreeListColumn
    {
        public bool IsCustomImageColumn { get; set; }
    }

    /// <summary>
    /// Pager: head link, left button, current page and page count texts, right button, tail link.
    /// It only raises the clicks; the owner changes the page and sets the texts.
    /// </summary>
    public class PageControl : OUserControl
    {
        private readonly LinkLabel _head = new LinkLabel();
        private readonly Button _left = new Button();
        private readonly Label _current = new Label();
        private readonly Label _count = new Label();
        private readonly Button _right = new Button();
        private readonly LinkLabel _tail = new LinkLabel();

        public PageControl()
        {
            _head.Text = "首页";
            _left.Text = "<";
            _right.Text = ">";
            _tail.Text = "尾页";
            Control[] parts = new Control[] { _head, _left, _current, _count, _right, _tail };
            int[] widths = new int[] { 36, 28, 60, 60, 28, 36 };
            int x = 0;
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i].Location = new Point(x, 6);
                parts[i].Size = new Size(widths[i], 22);
                x += widths[i] + 2;
                Controls.Add(parts[i]);
            }
            _current.TextAlign = ContentAlignment.MiddleCenter;
            _count.TextAlign = ContentAlignment.MiddleCenter;
            _head.LinkClicked += delegate(object sender, LinkLabelLinkClickedEventArgs e)
            {
                if (PageHeadLinkClicked != null)
                {
                    PageHeadLinkClicked(this, e);
                }
            };
            _tail.LinkClicked += delegate(object sender, LinkLabelLinkClickedEventArgs e)
            {
                if (PageTailLinkClicked != null)
                {
                    PageTailLinkClicked(this, e);
                }
            };
            _left.Click += delegate(object sender, EventArgs e)
            {
                if (PageLeftClicked != null)
                {
                    PageLeftClicked(this, e);
                }
            };
            _right.Click += delegate(object sender, EventArgs e)
            {
                if (PageRightClicked != null)
                {
                    PageRightClicked(this, e);
                }
            };
        }

        public event LinkLabelLinkClickedEventHandler PageHeadLinkClicked;

        public event EventHandler PageLeftClicked;

        public event EventHandler PageRightClicked;

        public event LinkLabelLinkClickedEventHandler PageTailLinkClicked;

        /// <summary>Text of the current page, e.g. "第2页".</summary>
        public string PageCurrent
        {
            get { return _current.Text; }
            set { _current.Text = value ?? string.Empty; }
        }

        /// <summary>Text of the page count, e.g. "共3页".</summary>
        public string PageCount
        {
            get { return _count.Text; }
            set { _count.Text = value ?? string.Empty; }
        }
    }
}
