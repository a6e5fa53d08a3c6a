// Stand-in for the vendor tree library (DevExpress.XtraTreeList): a tree list that shows the rows
// of its DataSource (a list) as parent and child rows, linked by KeyFieldName / ParentFieldName,
// on a Windows Forms DataGridView. A parent row shows "+" (collapsed) or "-" (expanded) before its
// first cell; double-click or the Right / Left keys open and close it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using AMF.BizControlWF.GridControls.Processor;
using DevExpress.XtraTreeList.Columns;
using Stubs.Grid;

namespace DevExpress.XtraTreeList
{
    public enum ShowFilterPanelMode
    {
        Default,
        Never
    }

    public enum FilterMode
    {
        Default,
        Smart
    }

    /// <summary>
    /// These flags, like those of TreeListOptionsFilter and TreeListOptionsPrint, are stored only,
    /// and nothing in this stub reads them. The library uses them for row height, editing,
    /// filtering and printing.
    /// </summary>
    public class TreeListOptionsBehavior
    {
        public bool AutoNodeHeight { get; set; }

        public bool Editable { get; set; }

        public bool EnableFiltering { get; set; }
    }

    public class TreeListOptionsFilter
    {
        public FilterMode FilterMode { get; set; }
    }

    public class TreeListOptionsPrint
    {
        public bool AutoRowHeight { get; set; }

        public bool AutoWidth { get; set; }

        public bool PrintHorzLines { get; set; }

        public bool PrintVertLines { get; set; }
    }

    public class TreeListOptionsSelection
    {
        private readonly TreeList _owner;
        /// <summary>
        /// MultiSelect starts true in this stub. In the library its default is false.
        /// </summary>
        private bool _multiSelect = true;

        internal TreeListOptionsSelection(TreeList owner)
        {
            _owner = owner;
        }

        public bool EnableAppearanceFocusedCell { get; set; }

        public bool MultiSelect
        {
            get { return _multiSelect; }
            set
            {
                _multiSelect = value;
                _owner.Surface.MultiSelect = value;
            }
        }
    }

    public class TreeListOptionsView
    {
        private readonly TreeList _owner;

        internal TreeListOptionsView(TreeList owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Of the view options, only ShowIndicator reaches the drawing surface. The others are
        /// stored only and change nothing in this stub.
        /// </summary>
        public bool AutoWidth { get; set; }

        public bool EnableAppearanceEvenRow { get; set; }

        public bool EnableAppearanceOddRow { get; set; }

        public bool ShowFocusedFrame { get; set; }

        public bool ShowHorzLines { get; set; }

        public bool ShowVertLines { get; set; }

        public bool ShowIndicator
        {
            get { return _owner.Surface.RowHeadersVisible; }
            set { _owner.Surface.RowHeadersVisible = value; }
        }

        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
    }

    /// <summary>
    /// The tree list. Rows whose ParentFieldName value is empty or names no row are top rows;
    /// the others are shown under the row whose KeyFieldName value they name.
    /// </summary>
    public class TreeList : SurfaceHost
    {
        private class Node
        {
            public object Row;
            public string Key;
            public int Level;
            public bool HasChildren;
        }

        private readonly ColumnCollection<TreeListColumn> _columns;
        private readonly HashSet<string> _expanded = new HashSet<string>();
        private List<Node> _shown = new List<Node>();
        private object _dataSource;
        private bool _autoColumns;

        public TreeList()
        {
            Surface.CellPrefix = CellPrefix;
            _columns = new ColumnCollection<TreeListColumn>(OnColumnsChanged);
            OptionsBehavior = new TreeListOptionsBehavior();
            OptionsFilter = new TreeListOptionsFilter();
            OptionsPrint = new TreeListOptionsPrint();
            OptionsSelection = new TreeListOptionsSelection(this);
            OptionsView = new TreeListOptionsView(this);
            Surface.DoubleClick += Surface_DoubleClick;
            Surface.KeyDown += Surface_KeyDown;
        }

        [DefaultValue(null)]
        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                RefreshDataSource();
            }
        }

        public string KeyFieldName { get; set; }

        public string ParentFieldName { get; set; }

        public ColumnCollection<TreeListColumn> Columns
        {
            get { return _columns; }
        }

        public TreeListOptionsBehavior OptionsBehavior { get; private set; }

        public TreeListOptionsFilter OptionsFilter { get; private set; }

        public TreeListOptionsPrint OptionsPrint { get; private set; }

        public TreeListOptionsSelection OptionsSelection { get; private set; }

        public TreeListOptionsView OptionsView { get; private set; }

        /// <summary>
        /// This value is stored only and changes nothing in this stub.
        /// </summary>
        public int FixedLineWidth { get; set; }

        /// <summary>Whether a double-click on a parent row opens or closes it.</summary>
        protected virtual bool ExpandOnDoubleClick
        {
            get { return true; }
        }

        /// <summary>
        /// Reads the DataSource again and redraws; open rows stay open and the selected rows stay
        /// selected (both by key).
        /// </summary>
        public void RefreshDataSource()
        {
            List<string> selected = new List<string>();
            foreach (int index in Surface.SelectedRowIndexes())
            {
                if (index < _shown.Count)
                {
                    selected.Add(_shown[index].Key);
                }
            }
            int focusedIndex = Surface.FocusedRowIndex;
            string focused = focusedIndex >= 0 && focusedIndex < _shown.Count ? _shown[focusedIndex].Key : null;
            IList source = _dataSource as IList;
            PopulateColumns(source);
            _shown = Flatten(source);
            ShowNodes(selected, focused);
        }

        protected override object RowAt(int index)
        {
            return index >= 0 && index < _shown.Count ? _shown[index].Row : null;
        }

        private string CellPrefix(int rowIndex, int columnIndex)
        {
            if (columnIndex != 0 || rowIndex < 0 || rowIndex >= _shown.Count)
            {
                return string.Empty;
            }
            Node node = _shown[rowIndex];
            string indent = new string(' ', node.Level * 4);
            if (!node.HasChildren)
            {
                return indent + (node.Level > 0 ? "  " : string.Empty);
            }
            return indent + (_expanded.Contains(node.Key) ? "- " : "+ ");
        }

        private string KeyOf(object row, string fieldName)
        {
            object value = GridSurface.SafeValue(row, fieldName);
            return value == null ? string.Empty : value.ToString();
        }

        private List<Node> Flatten(IList source)
        {
            List<Node> result = new List<Node>();
            if (source == null)
            {
                return result;
            }
            HashSet<string> keys = new HashSet<string>();
            foreach (object row in source)
            {
                if (row != null)
                {
                    keys.Add(KeyOf(row, KeyFieldName));
                }
            }
            List<object> roots = new List<object>();
            Dictionary<string, List<object>> children = new Dictionary<string, List<object>>();
            foreach (object row in source)
            {
                if (row == null)
                {
                    continue;
                }
                string parent = KeyOf(row, ParentFieldName);
                if (string.IsNullOrEmpty(parent) || !keys.Contains(parent) || parent == KeyOf(row, KeyFieldName))
                {
                    roots.Add(row);
                    continue;
                }
                List<object> list;
                if (!children.TryGetValue(parent, out list))
                {
                    list = new List<object>();
                    children[parent] = list;
                }
                list.Add(row);
            }
            HashSet<string> visited = new HashSet<string>();
            foreach (object row in roots)
            {
                AddNode(result, row, 0, children, visited);
            }
            return result;
        }

        private void AddNode(List<Node> result, object row, int level, Dictionary<string, List<object>> children, HashSet<string> visited)
        {
            string key = KeyOf(row, KeyFieldName);
            List<object> list;
            bool hasChildren = children.TryGetValue(key, out list) && !visited.Contains(key);
            result.Add(new Node { Row = row, Key = key, Level = level, HasChildren = hasChildren });
            if (!hasChildren)
            {
                return;
            }
            visited.Add(key);
            if (_expanded.Contains(key))
            {
                foreach (object child in list)
                {
                    AddNode(result, child, level + 1, children, visited);
                }
            }
        }

        private void ShowNodes(List<string> selectedKeys, string focusedKey)
        {
            Surface.SetColumns(_columns.Shown());
            Dictionary<string, int> indexOf = new Dictionary<string, int>();
            for (int i = 0; i < _shown.Count; i++)
            {
                if (!indexOf.ContainsKey(_shown[i].Key))
                {
                    indexOf[_shown[i].Key] = i;
                }
            }
            List<int> selected = new List<int>();
            int index;
            foreach (string key in selectedKeys)
            {
                if (indexOf.TryGetValue(key, out index))
                {
                    selected.Add(index);
                }
            }
            int focused = focusedKey != null && indexOf.TryGetValue(focusedKey, out index) ? index : -1;
            Surface.ShowRows(_shown.Count, selected, focused);
        }

        private void Toggle(int rowIndex, bool? open)
        {
            if (rowIndex < 0 || rowIndex >= _shown.Count || !_shown[rowIndex].HasChildren)
            {
                return;
            }
            string key = _shown[rowIndex].Key;
            bool isOpen = _expanded.Contains(key);
            bool wantOpen = open ?? !isOpen;
            if (wantOpen == isOpen)
            {
                return;
            }
            if (wantOpen)
            {
                _expanded.Add(key);
            }
            else
            {
                _expanded.Remove(key);
            }
            _shown = Flatten(_dataSource as IList);
            ShowNodes(new List<string> { key }, key);
        }

        private void Surface_DoubleClick(object sender, EventArgs e)
        {
            if (ExpandOnDoubleClick)
            {
                Toggle(Surface.FocusedRowIndex, null);
            }
            OnDoubleClick(e);
        }

        private void Surface_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Add)
            {
                Toggle(Surface.FocusedRowIndex, true);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Subtract)
            {
                Toggle(Surface.FocusedRowIndex, false);
                e.Handled = true;
            }
            OnKeyDown(e);
        }

        /// <summary>
        /// Builds columns from the rows' [Browsable(true)] / [TreeBrowsable(true)] properties when
        /// the tree has no columns of its own.
        /// </summary>
        private void PopulateColumns(IList source)
        {
            if (source == null || (_columns.Count > 0 && !_autoColumns))
            {
                return;
            }
            Type rowType = source.Count > 0 && source[0] != null ? source[0].GetType() : DevExpress.XtraGrid.Views.Grid.GridView.RowType(source);
            List<PropertyInfo> properties = ColumnAttributeProcessor.GetColumnProperties(rowType, true);
            if (properties.Count == 0 || (_autoColumns && _columns.Count == properties.Count))
            {
                return;
            }
            _columns.Build(properties);
            _autoColumns = true;
        }

        private void OnColumnsChanged()
        {
            if (_columns.Count == 0)
            {
                _autoColumns = false;
            }
            List<int> selected = Surface.SelectedRowIndexes();
            int focused = Surface.FocusedRowIndex;
            Surface.SetColumns(_columns.Shown());
            Surface.ShowRows(_shown.Count, selected, focused);
        }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListOptionsColumn
    {
        /// <summary>
        /// This value is stored only, and nothing in this stub reads it.
        /// </summary>
        public bool AllowEdit { get; set; }
    }

    /// <summary>A column of a tree list: the row field it shows and how.</summary>
    public class TreeListColumn : ColumnBase
    {
        public TreeListColumn()
        {
            OptionsColumn = new TreeListOptionsColumn();
        }

        public TreeListOptionsColumn OptionsColumn { get; private set; }
    }
}
