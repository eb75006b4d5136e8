// Stand-in for the DevExpress TreeList: nodes drawn as indented rows with check boxes and column
// values; a click toggles a check box or edits a cell through the repository item the owner gives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.Columns
{
    public class OptionsColumn
    {
        public bool ReadOnly { get; set; }
        public bool AllowEdit { get; set; } = true;
    }

    public class TreeListColumn : Component
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; }
        public int Width { get; set; } = 75;
        public int MinWidth { get; set; }
        public RepositoryItem ColumnEdit { get; set; }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        /// <summary>
        /// AppearanceCell and AppearanceHeader are never read when painting: cell text is always
        /// drawn left-aligned and headers centered, whatever TextOptions holds.
        /// </summary>
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
    }

    public class TreeListColumnCollection : List<TreeListColumn>
    {
        /// <summary>
        /// The column whose Name or FieldName is the given text.
        /// </summary>
        public TreeListColumn this[string name]
        {
            get { return this.FirstOrDefault(c => c.Name == name) ?? this.FirstOrDefault(c => c.FieldName == name); }
        }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        private readonly List<TreeListNode> _nodes = new List<TreeListNode>();
        private readonly TreeList _owner;

        internal TreeListNodes(TreeList owner)
        {
            _owner = owner;
        }

        public int Count { get { return _nodes.Count; } }
        public TreeListNode this[int index] { get { return _nodes[index]; } }

        public void Clear()
        {
            _nodes.Clear();
            _owner.Changed();
        }

        internal void Add(TreeListNode node)
        {
            _nodes.Add(node);
        }

        public IEnumerator<TreeListNode> GetEnumerator() { return _nodes.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return _nodes.GetEnumerator(); }
    }

    public class TreeListNode
    {
        private readonly Dictionary<TreeListColumn, object> _values = new Dictionary<TreeListColumn, object>();
        private CheckState _checkState;

        internal TreeListNode(TreeList owner, TreeListNode parent)
        {
            TreeList = owner;
            ParentNode = parent;
            Nodes = new TreeListNodes(owner);
        }

        public TreeList TreeList { get; }
        public TreeListNode ParentNode { get; }
        public TreeListNodes Nodes { get; }
        public object Tag { get; set; }
        public int Level { get { return ParentNode == null ? 0 : ParentNode.Level + 1; } }

        public CheckState CheckState
        {
            get { return _checkState; }
            set { _checkState = value; TreeList.Changed(); }
        }

        public bool Checked
        {
            get { return _checkState == CheckState.Checked; }
            set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
        }

        public object GetValue(object column)
        {
            TreeListColumn col = TreeList.FindColumn(column);
            object value;
            return col != null && _values.TryGetValue(col, out value) ? value : null;
        }

        public void SetValue(object column, object value)
        {
            TreeListColumn col = TreeList.FindColumn(column);
            if (col != null)
            {
                _values[col] = value;
                TreeList.Changed();
            }
        }
    }
}

namespace DevExpress.XtraTreeList
{
    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(TreeListNode node) { Node = node; }
        public TreeListNode Node { get; }
    }

    public class CellValueChangedEventArgs : NodeEventArgs
    {
        public CellValueChangedEventArgs(TreeListNode node, TreeListColumn column, object value) : base(node)
        {
            Column = column;
            Value = value;
        }

        public TreeListColumn Column { get; }
        public object Value { get; }
    }

    public class GetCustomNodeCellEditEventArgs : NodeEventArgs
    {
        public GetCustomNodeCellEditEventArgs(TreeListNode node, TreeListColumn column, RepositoryItem item) : base(node)
        {
            Column = column;
            RepositoryItem = item;
        }

        public TreeListColumn Column { get; }
        public RepositoryItem RepositoryItem { get; set; }
    }

    public class CustomDrawNodeCheckBoxEventArgs : NodeEventArgs
    {
        public CustomDrawNodeCheckBoxEventArgs(TreeListNode node) : base(node) { }
        public bool Handled { get; set; }
    }

    public delegate void NodeEventHandler(object sender, NodeEventArgs e);
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
    public delegate void GetCustomNodeCellEditEventHandler(object sender, GetCustomNodeCellEditEventArgs e);
    public delegate void CustomDrawNodeCheckBoxEventHandler(object sender, CustomDrawNodeCheckBoxEventArgs e);

    public class TreeListOptionsView
    {
        public bool ShowCheckBoxes { get; set; }
    }

    /// <summary>
    /// A tree of nodes shown as rows under column headers.
    /// </summary>
    public class TreeList : ScrollableControl, ISupportInitialize
    {
        private const int ROW_HEIGHT = 20;
        private const int INDENT = 16;
        private const int CHECK_SIZE = 13;
        private int _updating;
        private TreeListNode _editNode;
        private TreeListColumn _editColumn;
        private RepositoryItem _editItem;

        public TreeList()
        {
            Nodes = new TreeListNodes(this);
            AutoScroll = true;
            DoubleBuffered = true;
            BackColor = SystemColors.Window;
        }

        public TreeListColumnCollection Columns { get; } = new TreeListColumnCollection();
        public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();
        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
        public TreeListNodes Nodes { get; }
        /// <summary>
        /// FocusedNode and FocusedColumn are plain properties here, so setting them raises nothing,
        /// unlike TreeList, which raises FocusedNodeChanged and FocusedColumnChanged.
        /// </summary>
        public TreeListNode FocusedNode { get; set; }
        public TreeListColumn FocusedColumn { get; set; }
        public Control ActiveEditor { get; private set; }

        public event GetCustomNodeCellEditEventHandler CustomNodeCellEdit;
        public event GetCustomNodeCellEditEventHandler CustomNodeCellEditForEditing;
        public event NodeEventHandler AfterCheckNode;
        public event CustomDrawNodeCheckBoxEventHandler CustomDrawNodeCheckBox;
        public event CellValueChangedEventHandler CellValueChanged;
        public event CancelEventHandler ShowingEditor;

        public void BeginInit() { }
        public void EndInit() { }

        public void BeginUpdate() { _updating++; }

        public void EndUpdate()
        {
            _updating--;
            Changed();
        }

        /// <summary>
        /// Adds a node; values go to the columns by index.
        /// </summary>
        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode, object tag)
        {
            TreeListNode node = new TreeListNode(this, parentNode) { Tag = tag };
            object[] values = nodeData as object[] ?? new object[0];
            for (int i = 0; i < values.Length && i < Columns.Count; i++)
            {
                node.SetValue(Columns[i], values[i]);
            }
            (parentNode == null ? Nodes : parentNode.Nodes).Add(node);
            Changed();
            return node;
        }

        public void ClearNodes()
        {
            CloseEditor();
            Nodes.Clear();
        }

        internal TreeListColumn FindColumn(object column)
        {
            return column as TreeListColumn ?? Columns[Convert.ToString(column)];
        }

        internal void Changed()
        {
            if (_updating == 0)
            {
                AutoScrollMinSize = new Size(VisibleColumns().Sum(c => c.Width), (Rows().Count() + 1) * ROW_HEIGHT);
                Invalidate();
            }
        }

        private IEnumerable<TreeListColumn> VisibleColumns()
        {
            return Columns.Where(c => c.Visible);
        }

        private IEnumerable<TreeListNode> Rows()
        {
            return Flatten(Nodes);
        }

        /// <summary>
        /// Nodes have no expanded state in this stub, so every child is always listed and drawn. In
        /// TreeList nodes can be collapsed and expanded.
        /// </summary>
        private static IEnumerable<TreeListNode> Flatten(TreeListNodes nodes)
        {
            foreach (TreeListNode node in nodes)
            {
                yield return node;
                foreach (TreeListNode child in Flatten(node.Nodes))
                {
                    yield return child;
                }
            }
        }

        private bool HasCheckBox(TreeListNode node)
        {
            if (!OptionsView.ShowCheckBoxes)
            {
                return false;
            }
            CustomDrawNodeCheckBoxEventArgs e = new CustomDrawNodeCheckBoxEventArgs(node);
            CustomDrawNodeCheckBox?.Invoke(this, e);
            return !e.Handled;
        }

        private Rectangle CellBounds(int row, TreeListColumn column)
        {
            int x = AutoScrollPosition.X;
            foreach (TreeListColumn c in VisibleColumns())
            {
                if (c == column)
                {
                    break;
                }
                x += c.Width;
            }
            return new Rectangle(x, AutoScrollPosition.Y + (row + 1) * ROW_HEIGHT, column.Width, ROW_HEIGHT);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            List<TreeListNode> rows = Rows().ToList();
            foreach (TreeListColumn col in VisibleColumns())
            {
                Rectangle header = CellBounds(-1, col);
                ControlPaint.DrawButton(g, header, ButtonState.Normal);
                TextRenderer.DrawText(g, col.Caption, Font, header, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
                for (int r = 0; r < rows.Count; r++)
                {
                    Rectangle cell = CellBounds(r, col);
                    g.DrawRectangle(SystemPens.ControlLight, cell);
                    TreeListNode node = rows[r];
                    if (col == VisibleColumns().First())
                    {
                        int indent = node.Level * INDENT + 2;
                        if (HasCheckBox(node))
                        {
                            ControlPaint.DrawCheckBox(g, cell.X + indent, cell.Y + 3, CHECK_SIZE, CHECK_SIZE, node.Checked ? ButtonState.Checked : ButtonState.Normal);
                        }
                        cell = new Rectangle(cell.X + indent + CHECK_SIZE + 4, cell.Y, cell.Width - indent - CHECK_SIZE - 4, cell.Height);
                    }
                    GetCustomNodeCellEditEventArgs edit = new GetCustomNodeCellEditEventArgs(node, col, col.ColumnEdit);
                    CustomNodeCellEdit?.Invoke(this, edit);
                    object value = node.GetValue(col);
                    if (edit.RepositoryItem is RepositoryItemCheckEdit)
                    {
                        ControlPaint.DrawCheckBox(g, cell.X + (cell.Width - CHECK_SIZE) / 2, cell.Y + 3, CHECK_SIZE, CHECK_SIZE, Convert.ToBoolean(value) ? ButtonState.Checked : ButtonState.Normal);
                    }
                    else
                    {
                        TextRenderer.DrawText(g, Convert.ToString(value), Font, cell, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                    }
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            int row = (e.Y - AutoScrollPosition.Y) / ROW_HEIGHT - 1;
            List<TreeListNode> rows = Rows().ToList();
            // A click on the header row (row -1) does nothing here, so there is no sorting by
            // header click as TreeList offers.
            if (row < 0 || row >= rows.Count)
            {
                return;
            }
            TreeListNode node = rows[row];
            TreeListColumn col = VisibleColumns().FirstOrDefault(c => CellBounds(row, c).Contains(e.Location));
            if (col == null)
            {
                return;
            }
            Rectangle cell = CellBounds(row, col);
            int checkX = cell.X + node.Level * INDENT + 2;
            if (col == VisibleColumns().First() && HasCheckBox(node) && e.X >= checkX && e.X <= checkX + CHECK_SIZE)
            {
                ToggleNodeCheck(node);
                return;
            }
            FocusedNode = node;
            FocusedColumn = col;
            ShowEditor();
        }

        /// <summary>
        /// A user's click on a node's check box: toggles it and raises AfterCheckNode.
        /// </summary>
        public void ToggleNodeCheck(TreeListNode node)
        {
            // TreeList raises BeforeCheckNode first, and that event can cancel the change. This
            // stub has no such event: the only ways to block the toggle are disabling the control
            // or setting Handled in CustomDrawNodeCheckBox, which here also hides the box from
            // clicks.
            if (!Enabled || !HasCheckBox(node))
            {
                return;
            }
            node.Checked = !node.Checked;
            AfterCheckNode?.Invoke(this, new NodeEventArgs(node));
        }

        /// <summary>
        /// Opens the editor of the focused cell, unless ShowingEditor cancels it or the column
        /// cannot be edited; a check cell is toggled at once.
        /// </summary>
        public void ShowEditor()
        {
            CloseEditor();
            if (!Enabled || FocusedNode == null || FocusedColumn == null)
            {
                return;
            }
            CancelEventArgs showing = new CancelEventArgs();
            ShowingEditor?.Invoke(this, showing);
            if (showing.Cancel || FocusedColumn.OptionsColumn.ReadOnly || !FocusedColumn.OptionsColumn.AllowEdit)
            {
                return;
            }
            GetCustomNodeCellEditEventArgs e = new GetCustomNodeCellEditEventArgs(FocusedNode, FocusedColumn, FocusedColumn.ColumnEdit);
            CustomNodeCellEditForEditing?.Invoke(this, e);
            _editItem = e.RepositoryItem ?? new RepositoryItemTextEdit();
            _editNode = FocusedNode;
            _editColumn = FocusedColumn;
            // A check cell is flipped and posted at once, without an editor control. DevExpress
            // edits such a cell through an in-place check editor instead.
            if (_editItem is RepositoryItemCheckEdit)
            {
                Post(!Convert.ToBoolean(_editNode.GetValue(_editColumn)));
                _editItem = null;
                return;
            }
            Control editor = _editItem.CreateEditor(_editNode.GetValue(_editColumn));
            int row = Rows().ToList().IndexOf(_editNode);
            editor.Bounds = CellBounds(row, _editColumn);
            editor.KeyDown += (s, k) =>
            {
                if (k.KeyCode == Keys.Enter)
                {
                    PostEditor();
                    CloseEditor();
                }
                else if (k.KeyCode == Keys.Escape)
                {
                    CloseEditor();
                }
            };
            ComboBox combo = editor as ComboBox;
            if (combo != null)
            {
                combo.SelectionChangeCommitted += (s, a) => PostEditor();
            }
            editor.Leave += (s, a) =>
            {
                PostEditor();
                CloseEditor();
            };
            ActiveEditor = editor;
            Controls.Add(editor);
            editor.Focus();
        }

        /// <summary>
        /// Stores the editor's value in the cell: the item's EditValueChanging may change or cancel
        /// it, then CellValueChanged is raised.
        /// </summary>
        public void PostEditor()
        {
            if (ActiveEditor != null && _editItem != null)
            {
                Post(_editItem.GetEditorValue(ActiveEditor));
            }
        }

        private void Post(object value)
        {
            object old = _editNode.GetValue(_editColumn);
            if (Equals(Convert.ToString(old), Convert.ToString(value)))
            {
                return;
            }
            ChangingEventArgs changing = new ChangingEventArgs(old, value);
            _editItem.RaiseEditValueChanging(ActiveEditor ?? (object)this, changing);
            if (changing.Cancel)
            {
                return;
            }
            _editNode.SetValue(_editColumn, changing.NewValue);
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(_editNode, _editColumn, changing.NewValue));
        }

        public void CloseEditor()
        {
            Control editor = ActiveEditor;
            if (editor == null)
            {
                return;
            }
            ActiveEditor = null;
            _editItem = null;
            Controls.Remove(editor);
            editor.Dispose();
        }
    }
}
