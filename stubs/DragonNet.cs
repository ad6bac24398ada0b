// Stand-in for the tree-list panel control (the DragonNet namespace), which is not to be had here:
// a small working replacement of WndPropertyPanel, Data and the input windows, drawn by hand on a
// WinForms control. Rows are the visible tree under RootObject (the root is expanded and is no row);
// every cell is read from its row's Data each time the panel paints.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DragonNet
{
	public enum PEChildCreatePolicy { UpFront, OnDemand }
	public enum InsertionType { NONE, INTO, BEFORE_AFTER, INTO_SIBLING }
	public enum EditMode { Display, Edit }
	public enum ElementId { TextBox, Image, Button }
	public enum TIWElementInfo : short { NONE = 0, IMAGE1 = 1, IMAGE2 = 2, TEXT = 3, BUTTON1 = 4, EDIT = 5 }
	public enum TIWEventType { Opened, ButtonClicked, Closed }

	/// CellFocus: a plain click or key moved the focus cell; Toggle: a Ctrl+click.
	public enum SelectionChangeContext { CellFocus, Toggle }

	public class InsertionAttributes
	{
	}

	public class TIWValueArgs
	{
		public int columnId;
		public TIWValueArgs(int columnId) { this.columnId = columnId; }
	}

	public class TIWTextAttributes
	{
		public int columnId;
		public FontStyle fStyle = FontStyle.Regular;
		public Color color = Color.Empty;
		public TIWTextAttributes(int columnId) { this.columnId = columnId; }
	}

	public class TIWImageArgs
	{
		public int columnId;
		public ImageList ImageList;
		public List<int> ImageIndices = new List<int>();
		public TIWImageArgs(int columnId) { this.columnId = columnId; }
	}

	public class TIWMenuAttributes
	{
		public int columnId;
		public ContextMenu menu;
		public TIWMenuAttributes(int columnId) { this.columnId = columnId; }
	}

	public class TIWEvent
	{
		public int columnId;
		public TIWEventType type;
		public TIWEvent(int columnId, TIWEventType type) { this.columnId = columnId; this.type = type; }
	}

	/// What an input window is created for: the row's data, its column and the panel.
	public class TIWCreate
	{
		public int columnId;
		public Data data;
		public TIWCreate(int columnId, Data data) { this.columnId = columnId; this.data = data; }
	}

	/// A request for what one cell shows; the sink of the cell's input window type fills it in.
	public struct TIWMsg
	{
		public int columnId;
		public Data data;
		public string text;
		public ImageList imageList;
		public List<int> imageIndices;
		public FontStyle style;
		public Color color;
		public bool enabled;
	}

	public class TIWEditorArgs
	{
		public bool autoReplace, precedeWithDeletion, allOrNone;
		public TIWEditorArgs(bool autoReplace, bool precedeWithDeletion, bool allOrNone)
		{
			this.autoReplace = autoReplace;
			this.precedeWithDeletion = precedeWithDeletion;
			this.allOrNone = allOrNone;
		}
	}

	/// The elements of a variable text window, left to right: image, text, button; 0 is none.
	public class TIWElementArgs
	{
		public short left, middle, right;
		public TIWElementArgs(short left, short middle, short right) { this.left = left; this.middle = middle; this.right = right; }
	}

	public class ValuePair
	{
		public string text;
		public object value;
		public ValuePair(string text, object value) { this.text = text; this.value = value; }
	}

	public class TIWDropListArgs
	{
		public ValuePair[] items;
		public TIWDropListArgs(ValuePair[] items) { this.items = items; }
	}

	public class SelectionChangedEventArgs : EventArgs
	{
		private SelectionChangeContext mContext;
		private int mLastRowChanged;
		public SelectionChangedEventArgs(SelectionChangeContext context, int lastRowChanged) { mContext = context; mLastRowChanged = lastRowChanged; }
		public SelectionChangeContext ChangeContext { get { return mContext; } }
		public int LastRowChanged { get { return mLastRowChanged; } }
	}

	public delegate void SelectionChangeEventHandler(object sender, SelectionChangedEventArgs e);

	public class HeaderManager
	{
		public class Column
		{
			public string Name;
			public int Width;
			public bool InPlaceEditable;
			public int Index;
			public Column(string name, int width, int flags, bool inPlaceEditable, int index)
			{
				Name = name;
				Width = width;
				InPlaceEditable = inPlaceEditable;
				Index = index;
			}
		}
	}

	//==========================================================================================
	// Data: one node of the tree. Children are created once and kept.
	//==========================================================================================
	public class Data
	{
		private Data mParent;
		private Data[] mChildren;
		private bool mExpanded;
		internal WndPropertyPanel mPanel;

		public int Index { get; set; }

		public Data GetParentData() { return mParent; }

		public virtual int GetNumChildren() { return 0; }
		public virtual Data CreateChildData(int num) { return null; }
		public virtual PEChildCreatePolicy GetChildCreationPolicy() { return PEChildCreatePolicy.OnDemand; }
		public virtual void GetTextAttributes(TIWTextAttributes textAttr) { }
		public virtual void GetImages(TIWImageArgs args) { }
		public virtual bool GetReadOnly(int columnId) { return true; }
		public virtual bool GetEnabled(int columnId) { return true; }
		public virtual bool CanExpandAll() { return false; }
		public virtual InputWindow CreateInputWindow(TIWCreate createStruct) { return null; }
		public virtual string GetStringValue(TIWValueArgs args) { return string.Empty; }
		public virtual long GetNumericValue(TIWValueArgs args) { return 0; }
		public virtual object GetObjectValue(TIWValueArgs args) { return null; }
		public virtual bool SetStringValue(TIWValueArgs args, string str) { return false; }
		public virtual bool SetNumericValue(TIWValueArgs args, long dwValue) { return false; }
		public virtual bool SetObjectValue(TIWValueArgs args, object itemData) { return false; }
		public virtual void InputWindowEvent(TIWEvent iwEvent) { }
		public virtual void GetContextMenu(TIWMenuAttributes menuAttr) { }
		public virtual InsertionType GetInsertionPolicy(InsertionAttributes insertAttributes) { return InsertionType.NONE; }
		public virtual void QueryDragEffect(DragEventArgs drgEvent) { drgEvent.Effect = DragDropEffects.None; }
		public virtual void MessageItem(ref TIWMsg msg) { TextInputWindow.GetSink().Message(ref msg); }

		public virtual bool ExpandAll()
		{
			Expand();
			for (int i = 0; CanExpandAll() && i < GetNumChildren(); i++)
			{
				Data child = GetChild(i);
				if (child != null)
					child.ExpandAll();
			}
			return true;
		}

		public Data GetChild(int index)
		{
			if (mChildren == null)
			{
				mChildren = new Data[GetNumChildren()];
				if (GetChildCreationPolicy() == PEChildCreatePolicy.UpFront)
				{
					for (int i = 0; i < mChildren.Length; i++)
						CreateChild(i);
				}
			}
			if (index < 0 || index >= mChildren.Length)
				return null;
			if (mChildren[index] == null)
				CreateChild(index);
			return mChildren[index];
		}

		private void CreateChild(int index)
		{
			Data child = CreateChildData(index);
			if (child != null)
			{
				child.mParent = this;
				child.mPanel = mPanel;
			}
			mChildren[index] = child;
		}

		public IEnumerable<Data> GetCreatedChildren()
		{
			List<Data> created = new List<Data>();
			if (mChildren != null)
			{
				foreach (Data child in mChildren)
				{
					if (child != null)
						created.Add(child);
				}
			}
			return created;
		}

		public bool IsLeaf() { return GetNumChildren() == 0; }
		public bool IsExpanded() { return mExpanded; }

		public void Expand()
		{
			if (mExpanded || IsLeaf())
				return;
			mExpanded = true;
			if (mPanel != null)
				mPanel.TreeChanged();
		}

		public void Collapse()
		{
			if (!mExpanded || mParent == null)
				return;
			mExpanded = false;
			if (mPanel != null)
				mPanel.TreeChanged();
		}

		/// The row among the panel's visible rows, -1 when not shown.
		public int GetRow()
		{
			return mPanel == null ? -1 : mPanel.RowOf(this);
		}

		internal int Depth
		{
			get
			{
				int depth = -1;
				for (Data data = mParent; data != null; data = data.mParent)
					depth++;
				return depth;
			}
		}

		internal void MakeRoot(WndPropertyPanel panel)
		{
			mParent = null;
			mPanel = panel;
			mExpanded = true;
		}
	}

	//==========================================================================================
	// Sinks: fill a cell's TIWMsg from the row's Data, for each input window type.
	//==========================================================================================
	public class InputWindowSink
	{
		/// The sinks are stateless, so every input window type hands out this one.
		internal static readonly InputWindowSink Shared = new InputWindowSink();

		public void Message(ref TIWMsg msg)
		{
			Fill(ref msg, false);
		}

		public void Message(ref TIWMsg msg, TIWElementArgs elements)
		{
			Fill(ref msg, elements.left != (short)TIWElementInfo.NONE);
		}

		private static void Fill(ref TIWMsg msg, bool images)
		{
			msg.text = msg.data.GetStringValue(new TIWValueArgs(msg.columnId));
			TIWTextAttributes attributes = new TIWTextAttributes(msg.columnId);
			msg.data.GetTextAttributes(attributes);
			msg.style = attributes.fStyle;
			msg.color = attributes.color;
			msg.enabled = msg.data.GetEnabled(msg.columnId);
			if (images)
			{
				TIWImageArgs imageArgs = new TIWImageArgs(msg.columnId);
				msg.data.GetImages(imageArgs);
				msg.imageList = imageArgs.ImageList;
				msg.imageIndices = imageArgs.ImageIndices;
			}
		}
	}

	public static class LabelButtonInputWindow
	{
		public static InputWindowSink GetSink() { return InputWindowSink.Shared; }
	}

	public static class CheckBoxInputWindow
	{
		public static InputWindowSink GetSink() { return InputWindowSink.Shared; }
	}

	//==========================================================================================
	// Input windows: placed over a cell by StartEditing. Enter or leaving commits, Esc cancels.
	//==========================================================================================
	public abstract class InputWindow : UserControl
	{
		private TIWCreate mCreate;
		private EditMode mEditMode = EditMode.Edit;

		internal event EventHandler EditEnded;

		protected InputWindow(TIWCreate create)
		{
			mCreate = create;
		}

		protected Data RowData { get { return mCreate.data; } }
		protected TIWValueArgs ValueArgs { get { return new TIWValueArgs(mCreate.columnId); } }
		protected bool IsReadOnly { get { return mCreate.data.GetReadOnly(mCreate.columnId); } }

		public EditMode GetEditMode()
		{
			return mEditMode;
		}

		protected abstract void Commit();

		protected void RaiseEvent(TIWEventType type)
		{
			mCreate.data.InputWindowEvent(new TIWEvent(mCreate.columnId, type));
		}

		/// Ends editing once; commits first unless cancelled or read-only.
		public void EndEdit(bool commit)
		{
			if (mEditMode != EditMode.Edit)
				return;
			mEditMode = EditMode.Display;
			if (commit && !IsReadOnly)
				Commit();
			RaiseEvent(TIWEventType.Closed);
			if (EditEnded != null)
				EditEnded(this, EventArgs.Empty);
		}

		protected void HookKeys(Control element)
		{
			element.KeyDown += delegate(object sender, KeyEventArgs e)
			{
				if (e.KeyCode == Keys.Escape || e.KeyCode == Keys.Return)
				{
					e.Handled = e.SuppressKeyPress = true;
					EndEdit(e.KeyCode == Keys.Return);
				}
			};
			element.Leave += delegate { EndEdit(true); };
		}
	}

	public class TextInputWindow : InputWindow
	{
		private TextBox mTextBox;

		public static InputWindowSink GetSink() { return InputWindowSink.Shared; }

		public TextInputWindow(TIWCreate create, TIWEditorArgs args)
			: this(create, args, null)
		{
		}

		protected TextInputWindow(TIWCreate create, TIWEditorArgs args, TIWElementArgs elements)
			: base(create)
		{
			// The elements are built here, during construction, through the overridable
			// CreateElement.
			mTextBox = (TextBox)CreateElement(ElementId.TextBox);
			mTextBox.Text = RowData.GetStringValue(ValueArgs);
			mTextBox.ReadOnly = IsReadOnly;
			mTextBox.Dock = DockStyle.Fill;
			HookKeys(mTextBox);
			Controls.Add(mTextBox);
			if (elements != null && elements.left != (short)TIWElementInfo.NONE)
			{
				TIWImageArgs imageArgs = new TIWImageArgs(create.columnId);
				RowData.GetImages(imageArgs);
				PictureBox image = (PictureBox)CreateElement(ElementId.Image);
				if (imageArgs.ImageList != null && imageArgs.ImageIndices.Count > 0)
					image.Image = imageArgs.ImageList.Images[imageArgs.ImageIndices[0]];
				Controls.Add(image);
			}
			if (elements != null && elements.right != (short)TIWElementInfo.NONE)
			{
				Button button = (Button)CreateElement(ElementId.Button);
				button.Click += delegate { RaiseEvent(TIWEventType.ButtonClicked); };
				Controls.Add(button);
			}
		}

		public virtual Control CreateElement(ElementId id)
		{
			if (id == ElementId.Image)
			{
				PictureBox image = new PictureBox();
				image.Dock = DockStyle.Left;
				image.Width = 18;
				image.SizeMode = PictureBoxSizeMode.CenterImage;
				return image;
			}
			if (id == ElementId.Button)
			{
				Button button = new Button();
				button.Dock = DockStyle.Right;
				button.Width = 22;
				button.Text = "...";
				return button;
			}
			return new TextBox();
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			mTextBox.Focus();
		}

		protected override void Commit()
		{
			RowData.SetStringValue(ValueArgs, mTextBox.Text);
		}
	}

	public class VariableTextInputWindow : TextInputWindow
	{
		public VariableTextInputWindow(TIWCreate create, TIWEditorArgs args, TIWElementArgs elements)
			: base(create, args, elements)
		{
		}
	}

	public class DropDownComboBoxInputWindow : InputWindow
	{
		private ComboBox mComboBox = new ComboBox();
		private ValuePair[] mItems;
		private int mInitialIndex = -1;

		public static InputWindowSink GetSink() { return InputWindowSink.Shared; }

		public DropDownComboBoxInputWindow(TIWCreate create, TIWDropListArgs args)
			: base(create)
		{
			mItems = args.items;
			mComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			mComboBox.Dock = DockStyle.Fill;
			object current = RowData.GetObjectValue(ValueArgs);
			for (int i = 0; i < mItems.Length; i++)
			{
				mComboBox.Items.Add(mItems[i].text);
				if (object.Equals(mItems[i].value, current))
					mInitialIndex = i;
			}
			mComboBox.SelectedIndex = mInitialIndex;
			mComboBox.Enabled = !IsReadOnly;
			mComboBox.SelectionChangeCommitted += delegate { EndEdit(true); };
			HookKeys(mComboBox);
			Controls.Add(mComboBox);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			mComboBox.Focus();
		}

		protected override void Commit()
		{
			// Only a value other than the one the cell started with is set.
			if (mComboBox.SelectedIndex >= 0 && mComboBox.SelectedIndex != mInitialIndex)
				RowData.SetObjectValue(ValueArgs, mItems[mComboBox.SelectedIndex].value);
		}
	}

	//==========================================================================================
	// WndPropertyPanel: the tree-list control.
	//==========================================================================================
	public class WndPropertyPanel : Control
	{
		private const int GlyphWidth = 14;
		private const int IndentWidth = 16;

		private Data mRoot;
		private List<Data> mRows = new List<Data>();
		private Dictionary<Data, int> mRowOf = new Dictionary<Data, int>();
		private bool mRowsDirty = true;
		private List<HeaderManager.Column> mColumns = new List<HeaderManager.Column>();
		private SelectedIndices mSelection;
		private Data mFocusData;
		private int mFocusColumn;
		private Data mAnchor;
		private int mUpdateDepth;
		private int mTopRow;
		private bool mSuppressDoubleClick;
		private int mLastClickedRow = -1;
		private InputWindow mInputWindow;
		private VScrollBar mScrollBar = new VScrollBar();
		private Dictionary<FontStyle, Font> mFonts = new Dictionary<FontStyle, Font>();

		public event SelectionChangeEventHandler SelectedRowChanging;
		public event SelectionChangeEventHandler SelectedRowChanged;

		public WndPropertyPanel()
		{
			mSelection = new SelectedIndices(this);
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.Selectable, true);
			MultiSelect = true;
			HeaderStyle = ColumnHeaderStyle.Nonclickable;
			mScrollBar.Dock = DockStyle.Right;
			mScrollBar.Visible = false;
			mScrollBar.Scroll += delegate { SetTopRow(mScrollBar.Value); };
			Controls.Add(mScrollBar);
		}

		public ColumnHeaderStyle HeaderStyle { get; set; }
		public bool MultiSelect { get; set; }
		public bool AutomaticStateHandling { get; set; }
		public AutoSizeMode AutoSizeMode { get; set; }

		public List<HeaderManager.Column> Columns
		{
			get { return mColumns; }
		}

		public SelectedIndices SelectedRows
		{
			get { return mSelection; }
		}

		public object RootObject
		{
			get { return mRoot; }
			set
			{
				CloseInputWindow(false);
				mRoot = value as Data;
				if (mRoot != null)
					mRoot.MakeRoot(this);
				mSelection.ClearItems();
				mFocusData = mAnchor = null;
				mTopRow = 0;
				TreeChanged();
			}
		}

		public Point ScrollPosition
		{
			get { return new Point(0, mTopRow); }
			set { SetTopRow(value.Y); }
		}

		public object FirstSelectedItem
		{
			get { return GetRowData(mSelection.FirstSelectedRow); }
		}

		public int FocusCellRow
		{
			get { return mFocusData == null ? -1 : RowOf(mFocusData); }
		}

		public int FocusCellColumnIndex
		{
			get { return mFocusColumn; }
		}

		public void SetFocusCell(int row, int column)
		{
			Data data = GetRowData(row);
			if (data == null)
				return;
			mFocusData = data;
			mFocusColumn = Math.Max(0, Math.Min(column, mColumns.Count - 1));
			EnsureVisible(row);
			Redraw();
		}

		public int GetNumberOfLines()
		{
			EnsureRows();
			return mRows.Count;
		}

		public Data GetRowData(int row)
		{
			EnsureRows();
			return row >= 0 && row < mRows.Count ? mRows[row] : null;
		}

		public InputWindow GetInputWindowFocus()
		{
			return mInputWindow;
		}

		/// <summary>
		/// Opens the cell's input window from its Data's CreateInputWindow over the cell.
		/// </summary>
		public void StartEditing(int row, int column)
		{
			CloseInputWindow(true);
			Data data = GetRowData(row);
			if (data == null || column < 0 || column >= mColumns.Count)
				return;
			SetFocusCell(row, column);
			InputWindow window = data.CreateInputWindow(new TIWCreate(column, data));
			if (window == null)
				return;
			mInputWindow = window;
			Rectangle cell = CellBounds(row, column);
			window.Bounds = new Rectangle(cell.X, cell.Y, cell.Width, Math.Max(cell.Height, window.PreferredSize.Height));
			window.EditEnded += delegate { CloseInputWindow(false); };
			Controls.Add(window);
			window.BringToFront();
			window.Focus();
			data.InputWindowEvent(new TIWEvent(column, TIWEventType.Opened));
		}

		private void CloseInputWindow(bool commit)
		{
			InputWindow window = mInputWindow;
			if (window == null)
				return;
			mInputWindow = null;
			window.EndEdit(commit);
			Controls.Remove(window);
			if (IsHandleCreated)
				BeginInvoke((MethodInvoker)window.Dispose);
			else
				window.Dispose();
			Focus();
			Redraw();
		}

		public class AutoUpdate : IDisposable
		{
			private WndPropertyPanel mPanel;

			public AutoUpdate(WndPropertyPanel panel)
			{
				mPanel = panel;
				mPanel.mUpdateDepth++;
			}

			public void Dispose()
			{
				if (mPanel == null)
					return;
				if (--mPanel.mUpdateDepth == 0)
					mPanel.Redraw();
				mPanel = null;
			}
		}

		/// <summary>
		/// The selected rows, kept as their Data so that expanding and collapsing moves them along.
		/// Enumerates row numbers in order.
		/// </summary>
		public class SelectedIndices : IEnumerable<int>
		{
			private WndPropertyPanel mPanel;
			private List<Data> mItems = new List<Data>();

			internal SelectedIndices(WndPropertyPanel panel)
			{
				mPanel = panel;
			}

			internal bool Contains(Data data) { return mItems.Contains(data); }
			internal void ClearItems() { mItems.Clear(); }
			internal void Prune(Dictionary<Data, int> visible) { mItems.RemoveAll(delegate(Data data) { return !visible.ContainsKey(data); }); }

			public int Count
			{
				get { mPanel.EnsureRows(); return mItems.Count; }
			}

			public bool MultipleRowsSelected
			{
				get { return Count > 1; }
			}

			public int FirstSelectedRow
			{
				get
				{
					List<int> rows = Rows();
					return rows.Count > 0 ? rows[0] : -1;
				}
			}

			/// Takes every highlight off; raises SelectedRowChanged when there was one.
			public void Clear()
			{
				bool hadSelection = mItems.Count > 0;
				mItems.Clear();
				mPanel.Redraw();
				if (hadSelection)
					mPanel.OnSelectedRowChanged(new SelectionChangedEventArgs(SelectionChangeContext.CellFocus, -1));
			}

			/// Highlights a row or takes its highlight off; notify raises SelectedRowChanged.
			public void SetRowHilite(int row, bool hilite, bool notify)
			{
				Data data = mPanel.GetRowData(row);
				if (data == null)
					return;
				if (hilite && !mItems.Contains(data))
					mItems.Add(data);
				else if (!hilite)
					mItems.Remove(data);
				mPanel.Redraw();
				if (notify)
					mPanel.OnSelectedRowChanged(new SelectionChangedEventArgs(SelectionChangeContext.CellFocus, row));
			}

			public SelectedIndicesClone Clone()
			{
				return new SelectedIndicesClone(Rows());
			}

			private List<int> Rows()
			{
				mPanel.EnsureRows();
				List<int> rows = mItems.ConvertAll(delegate(Data data) { return mPanel.RowOf(data); });
				rows.Sort();
				return rows;
			}

			public IEnumerator<int> GetEnumerator() { return Rows().GetEnumerator(); }
			IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
		}

		public class SelectedIndicesClone : IEnumerable<int>
		{
			private List<int> mRows;
			internal SelectedIndicesClone(List<int> rows) { mRows = rows; }
			public IEnumerator<int> GetEnumerator() { return mRows.GetEnumerator(); }
			IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
		}

		//--------------------------------------------------------------------------------------
		// Rows
		//--------------------------------------------------------------------------------------
		internal void TreeChanged()
		{
			mRowsDirty = true;
			Redraw();
		}

		internal int RowOf(Data data)
		{
			EnsureRows();
			int row;
			return mRowOf.TryGetValue(data, out row) ? row : -1;
		}

		internal void EnsureRows()
		{
			if (!mRowsDirty)
				return;
			mRowsDirty = false;
			mRows.Clear();
			mRowOf.Clear();
			if (mRoot != null)
				AddRows(mRoot);
			mSelection.Prune(mRowOf);
		}

		private void AddRows(Data parent)
		{
			int count = parent.GetNumChildren();
			for (int i = 0; i < count; i++)
			{
				Data child = parent.GetChild(i);
				if (child == null)
					continue;
				mRowOf[child] = mRows.Count;
				mRows.Add(child);
				if (child.IsExpanded())
					AddRows(child);
			}
		}

		private void Redraw()
		{
			if (mUpdateDepth > 0)
				return;
			EnsureRows();
			int visible = VisibleRowCount;
			mScrollBar.Visible = mRows.Count > visible;
			mScrollBar.Maximum = Math.Max(0, mRows.Count - 1);
			mScrollBar.LargeChange = Math.Max(1, visible);
			SetTopRow(mTopRow);
			Invalidate();
		}

		private void SetTopRow(int row)
		{
			int top = Math.Max(0, Math.Min(row, mRows.Count - VisibleRowCount));
			if (mInputWindow != null && top != mTopRow)
				CloseInputWindow(true);
			mTopRow = top;
			if (mScrollBar.Value != top && top <= mScrollBar.Maximum)
				mScrollBar.Value = top;
			Invalidate();
		}

		private void EnsureVisible(int row)
		{
			if (row < mTopRow)
				SetTopRow(row);
			else if (row >= mTopRow + VisibleRowCount)
				SetTopRow(row - VisibleRowCount + 1);
		}

		//--------------------------------------------------------------------------------------
		// Layout and painting
		//--------------------------------------------------------------------------------------
		private int RowHeight { get { return Math.Max(Font.Height + 4, 18); } }
		private int HeaderHeight { get { return HeaderStyle == ColumnHeaderStyle.None ? 0 : RowHeight + 2; } }
		private int VisibleRowCount { get { return Math.Max(1, (ClientSize.Height - HeaderHeight) / RowHeight); } }

		private int RowAt(int y)
		{
			if (y < HeaderHeight)
				return -1;
			int row = mTopRow + (y - HeaderHeight) / RowHeight;
			return row < GetNumberOfLines() ? row : -1;
		}

		private int ColumnAt(int x)
		{
			int left = 0;
			for (int i = 0; i < mColumns.Count; i++)
			{
				left += mColumns[i].Width;
				if (x < left)
					return i;
			}
			return mColumns.Count - 1;
		}

		private int TextIndent(Data data)
		{
			return data.Depth * IndentWidth + GlyphWidth + 4;
		}

		private Rectangle CellBounds(int row, int column)
		{
			int left = 0;
			for (int i = 0; i < column; i++)
				left += mColumns[i].Width;
			Rectangle cell = new Rectangle(left, HeaderHeight + (row - mTopRow) * RowHeight, mColumns[column].Width, RowHeight);
			if (column == 0)
			{
				int indent = TextIndent(mRows[row]);
				cell.X += indent;
				cell.Width -= indent;
			}
			return cell;
		}

		private Font FontFor(FontStyle style)
		{
			Font font;
			if (!mFonts.TryGetValue(style, out font))
				mFonts[style] = font = new Font(Font, style);
			return font;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.Clear(BackColor);
			EnsureRows();
			int left = 0;
			if (HeaderStyle != ColumnHeaderStyle.None)
			{
				foreach (HeaderManager.Column column in mColumns)
				{
					Rectangle header = new Rectangle(left, 0, column.Width, HeaderHeight);
					g.FillRectangle(SystemBrushes.Control, header);
					g.DrawRectangle(SystemPens.ControlDark, header.X, header.Y, header.Width - 1, header.Height - 1);
					TextRenderer.DrawText(g, column.Name, Font, new Rectangle(header.X + 4, header.Y, header.Width - 8, header.Height), ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
					left += column.Width;
				}
			}
			for (int row = mTopRow; row < mRows.Count && row < mTopRow + VisibleRowCount + 1; row++)
				PaintRow(g, row);
		}

		private void PaintRow(Graphics g, int row)
		{
			Data data = mRows[row];
			bool selected = mSelection.Contains(data);
			int top = HeaderHeight + (row - mTopRow) * RowHeight;
			if (selected)
				g.FillRectangle(SystemBrushes.Highlight, 0, top, ClientSize.Width, RowHeight);
			int left = 0;
			for (int column = 0; column < mColumns.Count; column++)
			{
				int width = mColumns[column].Width;
				int x = left + 2;
				TIWMsg msg = new TIWMsg();
				msg.columnId = column;
				msg.data = data;
				data.MessageItem(ref msg);
				if (column == 0)
				{
					x = left + data.Depth * IndentWidth + 2;
					if (!data.IsLeaf())
					{
						Rectangle box = new Rectangle(x, top + (RowHeight - 9) / 2, 8, 8);
						Pen pen = selected ? SystemPens.HighlightText : SystemPens.ControlDarkDark;
						g.DrawRectangle(pen, box);
						g.DrawLine(pen, box.Left + 2, box.Top + 4, box.Right - 2, box.Top + 4);
						if (!data.IsExpanded())
							g.DrawLine(pen, box.Left + 4, box.Top + 2, box.Left + 4, box.Bottom - 2);
					}
					x = left + TextIndent(data);
				}
				if (msg.imageList != null && msg.imageIndices != null)
				{
					foreach (int image in msg.imageIndices)
					{
						msg.imageList.Draw(g, x, top + (RowHeight - 16) / 2, image);
						x += 18;
					}
				}
				Color color = !msg.enabled ? SystemColors.GrayText : !msg.color.IsEmpty ? msg.color : selected ? SystemColors.HighlightText : ForeColor;
				Rectangle text = new Rectangle(x, top, Math.Max(0, left + width - x - 2), RowHeight);
				TextRenderer.DrawText(g, msg.text, FontFor(msg.style), text, color, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
				if (data == mFocusData && column == mFocusColumn && Focused)
					ControlPaint.DrawFocusRectangle(g, new Rectangle(left, top, width, RowHeight));
				left += width;
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			Redraw();
		}

		protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
		protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }

		//--------------------------------------------------------------------------------------
		// Selection by the user
		//--------------------------------------------------------------------------------------
		protected virtual void OnSelectedRowChanged(SelectionChangedEventArgs e)
		{
			if (SelectedRowChanged != null)
				SelectedRowChanged(this, e);
		}

		/// Moves the focus cell and changes the selection as a click or key does, then raises
		/// SelectedRowChanging (which may adjust it) and SelectedRowChanged.
		private void UserSelect(int row, int column, bool toggle, bool range)
		{
			Data data = GetRowData(row);
			if (data == null)
				return;
			SelectionChangeContext context = SelectionChangeContext.CellFocus;
			if (toggle && MultiSelect)
			{
				context = SelectionChangeContext.Toggle;
				mSelection.SetRowHilite(row, !mSelection.Contains(data), false);
				mAnchor = data;
			}
			else if (range && MultiSelect && mAnchor != null && RowOf(mAnchor) >= 0)
			{
				int from = Math.Min(row, RowOf(mAnchor)), to = Math.Max(row, RowOf(mAnchor));
				mSelection.ClearItems();
				for (int i = from; i <= to; i++)
					mSelection.SetRowHilite(i, true, false);
			}
			else
			{
				mSelection.ClearItems();
				mSelection.SetRowHilite(row, true, false);
				mAnchor = data;
			}
			SetFocusCell(row, column);
			SelectionChangedEventArgs e = new SelectionChangedEventArgs(context, row);
			if (SelectedRowChanging != null)
				SelectedRowChanging(this, e);
			OnSelectedRowChanged(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
			int row = RowAt(e.Y);
			int column = ColumnAt(e.X);
			// A second click only makes a double-click on the row the first one hit.
			mSuppressDoubleClick = e.Clicks > 1 && row != mLastClickedRow;
			mLastClickedRow = row;
			if (e.Y < HeaderHeight)
				return;
			if (row < 0)
			{
				if (e.Button == MouseButtons.Right && mRoot != null)
				{
					mFocusData = null;
					ShowContextMenu(mRoot, column, e.Location);
				}
				return;
			}
			Data data = mRows[row];
			int glyphLeft = data.Depth * IndentWidth;
			if (e.Button == MouseButtons.Left && column == 0 && !data.IsLeaf() && e.X >= glyphLeft && e.X < glyphLeft + GlyphWidth + 2)
			{
				mSuppressDoubleClick = true;
				if (e.Clicks == 1)
					ToggleExpanded(data);
				return;
			}
			if (e.Button == MouseButtons.Right)
			{
				if (mSelection.Contains(data))
					SetFocusCell(row, column);
				else
					UserSelect(row, column, false, false);
				ShowContextMenu(data, column, e.Location);
				return;
			}
			if (e.Button != MouseButtons.Left)
				return;
			bool clickOnFocusCell = data == mFocusData && column == mFocusColumn && mSelection.Count == 1 && mSelection.Contains(data);
			UserSelect(row, column, (ModifierKeys & Keys.Control) != 0, (ModifierKeys & Keys.Shift) != 0);
			// A second single click on an editable focus cell opens its input window.
			if (clickOnFocusCell && e.Clicks == 1 && ModifierKeys == Keys.None && !data.GetReadOnly(column))
				StartEditing(row, column);
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			if (!mSuppressDoubleClick)
				base.OnDoubleClick(e);
		}

		private void ShowContextMenu(Data data, int column, Point location)
		{
			TIWMenuAttributes menuAttributes = new TIWMenuAttributes(column);
			data.GetContextMenu(menuAttributes);
			if (menuAttributes.menu != null && menuAttributes.menu.MenuItems.Count > 0)
				menuAttributes.menu.Show(this, location);
		}

		private void ToggleExpanded(Data data)
		{
			if (data.IsExpanded())
			{
				data.Collapse();
				if (mFocusData != null && RowOf(mFocusData) < 0)
					mFocusData = data;
			}
			else
				data.Expand();
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			SetTopRow(mTopRow - Math.Sign(e.Delta) * 3);
		}

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right:
				case Keys.Home: case Keys.End: case Keys.PageUp: case Keys.PageDown: case Keys.Return:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			int count = GetNumberOfLines();
			int row = FocusCellRow;
			if (count == 0 || e.Handled)
				return;
			int? target = null;
			switch (e.KeyCode)
			{
				case Keys.Up: target = row - 1; break;
				case Keys.Down: target = row + 1; break;
				case Keys.PageUp: target = row - VisibleRowCount; break;
				case Keys.PageDown: target = row + VisibleRowCount; break;
				case Keys.Home: target = 0; break;
				case Keys.End: target = count - 1; break;
				case Keys.F2:
					if (row >= 0)
						StartEditing(row, mFocusColumn);
					return;
				case Keys.Right:
				case Keys.Left:
					Data data = GetRowData(row);
					if (data != null && !data.IsLeaf() && data.IsExpanded() != (e.KeyCode == Keys.Right))
						ToggleExpanded(data);
					else if (data != null && e.KeyCode == Keys.Left && data.GetParentData() != mRoot)
						target = RowOf(data.GetParentData());
					break;
			}
			if (target == null)
				return;
			UserSelect(Math.Max(0, Math.Min(target.Value, count - 1)), mFocusColumn, false, e.Shift);
			e.Handled = true;
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			base.OnDragOver(e);
			Data data = GetRowData(RowAt(PointToClient(new Point(e.X, e.Y)).Y));
			if (data != null)
				data.QueryDragEffect(e);
			else
				e.Effect = DragDropEffects.None;
		}
	}
}
