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
        ShowAlways,
        Never
    }

    public enum FilterMode
    {
        Default,
        Standard,
        Smart,
        Extended
    }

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
    public class TreeList : UserControl, ISupportInitialize
    {
        private class Node
        {
            public object Row;
            public string Key;
            public int Level;
            public bool HasChildren;
        }

        private readonly TreeListColumnCollection _columns;
        private readonly HashSet<string> _expanded = new HashSet<string>();
        private List<Node> _shown = new List<Node>();
        private object _dataSource;
        private bool _autoColumns;

        public TreeList()
        {
            Surface = new GridSurface(RowAt);
            Surface.CellPrefix = CellPrefix;
            Controls.Add(Surface);
            _columns = new TreeListColumnCollection(OnColumnsChanged);
            OptionsBehavior = new TreeListOptionsBehavior();
            OptionsFilter = new TreeListOptionsFilter();
            OptionsPrint = new TreeListOptionsPrint();
            OptionsSelection = new TreeListOptionsSelection(this);
            OptionsView = new TreeListOptionsView(this);
            Surface.DoubleClick += Surface_DoubleClick;
            Surface.KeyDown += Surface_KeyDown;
            Surface.MouseDown += delegate(object sender, MouseEventArgs e) { OnMouseDown(e); };
        }

        internal GridSurface Surface { get; private set; }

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

        public TreeListColumnCollection Columns
        {
            get { return _columns; }
        }

        public TreeListOptionsBehavior OptionsBehavior { get; private set; }

        public TreeListOptionsFilter OptionsFilter { get; private set; }

        public TreeListOptionsPrint OptionsPrint { get; private set; }

        public TreeListOptionsSelection OptionsSelection { get; private set; }

        public TreeListOptionsView OptionsView { get; private set; }

        public int FixedLineWidth { get; set; }

        public override ContextMenuStrip ContextMenuStrip
        {
            get { return base.ContextMenuStrip; }
            set
            {
                base.ContextMenuStrip = value;
                Surface.ContextMenuStrip = value;
            }
        }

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

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        private object RowAt(int index)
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
            Surface.SetColumns(ShownColumns());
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
            List<TreeListColumn> built = new List<TreeListColumn>();
            foreach (PropertyInfo property in properties)
            {
                TreeListColumn column = new TreeListColumn();
                column.Name = "col" + property.Name;
                column.FieldName = property.Name;
                column.Caption = ColumnAttributeProcessor.GetCaption(property);
                int width = ColumnAttributeProcessor.GetWidth(property);
                if (width > 0)
                {
                    column.Width = width;
                }
                column.VisibleIndex = built.Count;
                built.Add(column);
            }
            _columns.Clear();
            _columns.AddRange(built.ToArray());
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
            Surface.SetColumns(ShownColumns());
            Surface.ShowRows(_shown.Count, selected, focused);
        }

        private List<SurfaceColumn> ShownColumns()
        {
            List<TreeListColumn> ordered = new List<TreeListColumn>();
            foreach (TreeListColumn column in _columns)
            {
                if (!column.Visible)
                {
                    continue;
                }
                int at = ordered.FindIndex(c => c.VisibleIndex > column.VisibleIndex);
                ordered.Insert(at < 0 ? ordered.Count : at, column);
            }
            List<SurfaceColumn> result = new List<SurfaceColumn>();
            foreach (TreeListColumn column in ordered)
            {
                result.Add(new SurfaceColumn { FieldName = column.FieldName, Caption = column.Caption, Width = column.Width, Owner = column });
            }
            return result;
        }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListOptionsColumn
    {
        public bool AllowEdit { get; set; }
    }

    /// <summary>A column of a tree list: the row field it shows and how.</summary>
    public class TreeListColumn
    {
        private string _fieldName = string.Empty;
        private string _caption = string.Empty;
        private bool _visible;
        private int _visibleIndex = -1;
        private int _width = 75;

        public TreeListColumn()
        {
            OptionsColumn = new TreeListOptionsColumn();
        }

        internal TreeListColumnCollection Collection { get; set; }

        public string Name { get; set; }

        public TreeListOptionsColumn OptionsColumn { get; private set; }

        public string FieldName
        {
            get { return _fieldName; }
            set { _fieldName = value ?? string.Empty; Changed(); }
        }

        public string Caption
        {
            get { return _caption; }
            set { _caption = value ?? string.Empty; Changed(); }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                if (value && _visibleIndex < 0)
                {
                    _visibleIndex = Collection != null ? Collection.Count : 0;
                }
                else if (!value)
                {
                    _visibleIndex = -1;
                }
                Changed();
            }
        }

        public int VisibleIndex
        {
            get { return _visibleIndex; }
            set
            {
                _visibleIndex = value;
                _visible = value >= 0;
                Changed();
            }
        }

        public int Width
        {
            get { return _width; }
            set { _width = value; Changed(); }
        }

        private void Changed()
        {
            if (Collection != null)
            {
                Collection.OnChanged();
            }
        }
    }

    /// <summary>The columns of a tree list; the string indexer finds a column by FieldName.</summary>
    public class TreeListColumnCollection : IEnumerable<TreeListColumn>
    {
        private readonly List<TreeListColumn> _columns = new List<TreeListColumn>();
        private readonly Action _changed;

        internal TreeListColumnCollection(Action changed)
        {
            _changed = changed;
        }

        public int Count
        {
            get { return _columns.Count; }
        }

        public TreeListColumn this[int index]
        {
            get { return _columns[index]; }
        }

        public TreeListColumn this[string fieldName]
        {
            get { return _columns.Find(c => c.FieldName == fieldName); }
        }

        public void AddRange(TreeListColumn[] columns)
        {
            foreach (TreeListColumn column in columns)
            {
                column.Collection = this;
                _columns.Add(column);
            }
            OnChanged();
        }

        public void Clear()
        {
            foreach (TreeListColumn column in _columns)
            {
                column.Collection = null;
            }
            _columns.Clear();
            OnChanged();
        }

        internal void OnChanged()
        {
            if (_changed != null)
            {
                _changed();
            }
        }

        public IEnumerator<TreeListColumn> GetEnumerator()
        {
            return _columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _columns.GetEnumerator();
        }
    }
}
