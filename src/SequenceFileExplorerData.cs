/*
 * Models the explorer's tree of rows as an abstract node class with four concrete kinds:
 * directories, .seq files, an insertion or empty placeholder line, and a browse-up line. Most grid
 * callbacks on a node look up the column for the given column id on MainForm.sMainForm and forward
 * the call with the node, so each column decides text, images, editability and values for each row
 * kind. A directory node builds its children from the file system in a fixed order: first the
 * browse-up line if there is one, then subdirectories that can be opened, then .seq files, then a
 * trailing placeholder line. Each directory node caches its child counts after the first read.
 */
using System;
using System.Collections.Generic;
using DragonNet;
using System.IO;
using NationalInstruments.TestStand.Interop.API;
using System.Windows.Forms;

namespace SequenceFileExplorer
{
    public abstract class SequenceFileExplorerData : Data
    {
        /// <summary>
        /// Set once by the constructor; non-directory rows read it to decide their insertion
        /// policy, and the placeholder line reads it to choose its label.
        /// </summary>
        private SequenceFileExplorerDirectoryData mParent;
        public abstract string Name { get; set; }
        public SequenceFileExplorerDirectoryData Parent { get { return this.mParent; } }

        /// <summary>
        /// The index is the row's position among its parent's children, as passed by
        /// CreateChildData.
        /// </summary>
        protected SequenceFileExplorerData(SequenceFileExplorerDirectoryData parentDirectory, int index)
        {
            this.Index = index;
            this.mParent = parentDirectory;
        }
        /// <summary>
        /// These capability flags default to false; subclasses override the ones they support, as
        /// the file row does for IsEditable.
        /// </summary>
        public virtual bool IsRenameable { get { return false; } }
        public virtual bool IsEditable { get { return false; } }
        public virtual bool IsDeletable { get { return false; } }
        public virtual bool AcceptsInsertions { get { return false; } }

        public override PEChildCreatePolicy GetChildCreationPolicy()
        {
            return PEChildCreatePolicy.UpFront;
        }
        public override void GetTextAttributes(TIWTextAttributes textAttr)
        {
            MainForm.sMainForm.GetColumn(textAttr.columnId).GetTextAttributes(this, textAttr);
        }
        public override void GetImages(TIWImageArgs args)
        {
            MainForm.sMainForm.GetColumn(args.columnId).GetImages(this, args);
        }
        /// <summary>
        /// A cell is read-only exactly when its column reports it as not editable for this row.
        /// </summary>
        public override bool GetReadOnly(int columnId)
        {
            return !MainForm.sMainForm.GetColumn(columnId).IsEditable(this);
        }
        public override bool GetEnabled(int columnId)
        {
            return MainForm.sMainForm.GetColumn(columnId).IsEnabled(this);
        }
        /// <summary>
        /// Returning true lets ExpandAll below recurse into every child; none of the classes shown
        /// here overrides it.
        /// </summary>
        public override bool CanExpandAll()
        {
            return true;
        }
        public override InputWindow CreateInputWindow(TIWCreate createStruct)
        {
            return MainForm.sMainForm.GetColumn(createStruct.columnId).CreateInputWindow(this, createStruct);
        }
        public override string GetStringValue(TIWValueArgs args)
        {
            return MainForm.sMainForm.GetColumn(args.columnId).GetStringValue(this, args);
        }
        public override long GetNumericValue(TIWValueArgs args)
        {
            return MainForm.sMainForm.GetColumn(args.columnId).GetNumericValue(this, args);
        }
        public override object GetObjectValue(TIWValueArgs args)
        {
            return MainForm.sMainForm.GetColumn(args.columnId).GetObjectValue(this, args);
        }
        /// <summary>
        /// When the new string equals the current value, this returns true without calling the
        /// column's setter; otherwise the column's setter decides. For example, an unchanged
        /// ProtectionChangesColumn cell returns true even though that column's setter always
        /// returns false.
        /// </summary>
        public override bool SetStringValue(TIWValueArgs args, string str)
        {
            return (MainForm.sMainForm.GetColumn(args.columnId).GetStringValue(this, args) == str) || (MainForm.sMainForm.GetColumn(args.columnId).SetStringValue(this, str, args));
        }
        public override bool SetNumericValue(TIWValueArgs args, long dwValue)
        {
            return (MainForm.sMainForm.GetColumn(args.columnId).GetNumericValue(this, args) == dwValue) || (MainForm.sMainForm.GetColumn(args.columnId).SetNumericValue(this, dwValue, args));
        }
        public override bool SetObjectValue(TIWValueArgs args, object itemData)
        {
            // The comparison is object reference equality, so an equal but distinct object still
            // reaches the column's setter.
            return (MainForm.sMainForm.GetColumn(args.columnId).GetObjectValue(this, args) == itemData) || (MainForm.sMainForm.GetColumn(args.columnId).SetObjectValue(this, itemData, args));
        }
        public override void InputWindowEvent(TIWEvent iwEvent)
        {
            MainForm.sMainForm.GetColumn(iwEvent.columnId).InputWindowEvent(this, iwEvent);
        }

        public override void GetContextMenu(TIWMenuAttributes menuAttr)
        {
            // Only one temporary menu exists at a time: the previous menu is disposed and cleared,
            // then a fresh one is built and stored on MainForm for this right-click.
            if (null != MainForm.sMainForm.TemporaryContextMenu)
            {
                MainForm.sMainForm.TemporaryContextMenu.Dispose();
                MainForm.sMainForm.TemporaryContextMenu = null;
            }
            MainForm.sMainForm.TemporaryContextMenu = new ContextMenu();
            MainForm.sMainForm.BuildContextMenu(MainForm.sMainForm.TemporaryContextMenu);
            menuAttr.menu = MainForm.sMainForm.TemporaryContextMenu;
        }

        /// <summary>
        /// Directories allow insertions only when AcceptsInsertions is true: an expanded directory
        /// takes items INTO itself and a collapsed one takes them BEFORE_AFTER. Other rows offer
        /// INTO_SIBLING when their parent accepts insertions.
        /// </summary>
        public override InsertionType GetInsertionPolicy(InsertionAttributes insertAttributes)
        {
            InsertionType insertionType = InsertionType.NONE;
            if (this is SequenceFileExplorerDirectoryData)
            {
                if (this.AcceptsInsertions)
                {
                    if (IsExpanded())
                        insertionType = InsertionType.INTO;
                    else
                        insertionType = InsertionType.BEFORE_AFTER;
                }
            }
            else
            {
                if (Parent.AcceptsInsertions)
                    insertionType = InsertionType.INTO_SIBLING;
            }
            // A sibling insertion on the first row becomes BEFORE_AFTER. For example, a file row
            // whose parent accepts insertions yields BEFORE_AFTER when GetRow() is 0 and
            // INTO_SIBLING when it is 3.
            if (insertionType == InsertionType.INTO_SIBLING)
            {
                if (0 == GetRow())
                    insertionType = InsertionType.BEFORE_AFTER;
            }
            return insertionType;
        }

        /// <summary>
        /// Sends the grid message to the sink for the editor kind the column reports for this row.
        /// The variable text cases pass three element kinds, such as IMAGE1, TEXT and BUTTON1 for
        /// IconTextButtonInputWindow.
        /// </summary>
        public override void MessageItem(ref TIWMsg msg)
        {
            switch (MainForm.sMainForm.GetColumn(msg.columnId).GetInputWindow(this))
            {
                case InputWindowType.LabelButtonInputWindow: LabelButtonInputWindow.GetSink().Message(ref msg); break;
                case InputWindowType.DropDownComboBoxInputWindow: DropDownComboBoxInputWindow.GetSink().Message(ref msg); break;
                case InputWindowType.IconTextInputWindow: VariableTextInputWindow.GetSink().Message(ref msg, new TIWElementArgs((short)TIWElementInfo.IMAGE1, (short)TIWElementInfo.TEXT, (short)TIWElementInfo.NONE)); break;
                case InputWindowType.IconIconTextInputWindow: VariableTextInputWindow.GetSink().Message(ref msg, new TIWElementArgs((short)TIWElementInfo.IMAGE2, (short)TIWElementInfo.TEXT, (short)TIWElementInfo.NONE)); break;
                case InputWindowType.IconTextButtonInputWindow: VariableTextInputWindow.GetSink().Message(ref msg, new TIWElementArgs((short)TIWElementInfo.IMAGE1, (short)TIWElementInfo.TEXT, (short)TIWElementInfo.BUTTON1)); break;
                case InputWindowType.ExpressionEditInputWindow: VariableTextInputWindow.GetSink().Message(ref msg, new TIWElementArgs((short)TIWElementInfo.NONE, (short)TIWElementInfo.TEXT, (short)TIWElementInfo.EDIT)); break;
                case InputWindowType.IconExpressionEditInputWindow: VariableTextInputWindow.GetSink().Message(ref msg, new TIWElementArgs((short)TIWElementInfo.IMAGE1, (short)TIWElementInfo.TEXT, (short)TIWElementInfo.EDIT)); break;
                case InputWindowType.CheckBoxInputWindow: CheckBoxInputWindow.GetSink().Message(ref msg); break;
                // None, TextInputWindow and any kind not listed above, such as
                // SingleLineTextInputWindow or VariableImageTextButtonInputWindow, go to the plain
                // text sink.
                case InputWindowType.None:
                case InputWindowType.TextInputWindow:
                default: TextInputWindow.GetSink().Message(ref msg); break;
            }
        }

        /// <summary>
        /// Empty by default; directory and file rows return their full path, which
        /// GetMatchingChildData compares against saved expansion state.
        /// </summary>
        public virtual string GetIdentifier()
        {
            return string.Empty;
        }

        /// <summary>
        /// A base row has no children to match, so it returns null.
        /// </summary>
        public virtual SequenceFileExplorerData GetMatchingChildData(MainForm.ExpandedState state)
        {
            return null;
        }

        /// <summary>
        /// Expands this row before reading its child count, then recurses depth-first into each
        /// child, so on a directory the whole folder subtree is walked. It always returns true.
        /// </summary>
        public override bool ExpandAll()
        {
            Expand();
            if (CanExpandAll())
            {
                int numChildren = GetNumChildren();
                for (int index = 0; index < numChildren; ++index)
                {
                    GetChild(index).ExpandAll();
                }
            }
            return true;
        }
    }

    public class SequenceFileExplorerDirectoryData : SequenceFileExplorerData
    {
        private DirectoryInfo mDirectoryInfo;
        public DirectoryInfo DirectoryInfo { get { return mDirectoryInfo; } }
        /// <summary>
        /// A value of -1 marks a count that has not been computed yet; each property fills its
        /// field on first read and returns the cached value afterwards.
        /// </summary>
        int mNumBrowseUpLines = -1;
        int mNumSubDirectories = -1;
        int mNumSequenceFiles = -1;

        public SequenceFileExplorerDirectoryData(SequenceFileExplorerDirectoryData parentDirectory, DirectoryInfo directoryInfo, int index)
            : base(parentDirectory, index)
        {
            mDirectoryInfo = directoryInfo;
        }

        public override bool IsEditable { get { return false; } }

        public override string Name
        {
            get
            {
                return DirectoryInfo.Name;
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public override string GetIdentifier()
        {
            return DirectoryInfo.FullName;
        }

        /// <summary>
        /// Finds the child whose full path equals the saved identifier, using case-sensitive
        /// ordinal string comparison. An empty identifier matches nothing, and a path that no child
        /// has also returns null.
        /// </summary>
        public override SequenceFileExplorerData GetMatchingChildData(MainForm.ExpandedState state)
        {
            if (state.Identifier != string.Empty)
            {
                int numChildren = GetNumChildren();
                for (int index = 0; index < numChildren; ++index)
                {
                    if ((GetChild(index) as SequenceFileExplorerData).GetIdentifier() == state.Identifier)
                        return GetChild(index) as SequenceFileExplorerData;
                }
            }
            return null;
        }

        public bool ContainsSequenceFiles()
        {
            return ContainsSequenceFiles(DirectoryInfo);
        }

        /// <summary>
        /// Searches depth-first: it checks this folder's files for a .seq extension in any letter
        /// case, then recurses into subdirectories. A folder whose files cannot be listed is still
        /// searched through its subdirectories, and UnauthorizedAccessException counts as no match.
        /// </summary>
        static bool ContainsSequenceFiles(DirectoryInfo directoryInfo)
        {
            try
            {
                foreach (FileInfo fileInfo in directoryInfo.GetFiles())
                {
                    if (string.Equals(fileInfo.Extension, ".seq", StringComparison.OrdinalIgnoreCase))
                        return true;
                }
            }
            catch (UnauthorizedAccessException)
            {
            }
            // Subdirectories are collected before recursing. One is kept only if listing its own
            // subdirectories succeeds, which is the same test NumSubDirectories and
            // CreateChildData apply.
            List<DirectoryInfo> subDirectories = new List<DirectoryInfo>();
            try
            {
                foreach (string subDirectoryPath in Directory.GetDirectories(directoryInfo.FullName))
                {
                    try
                    {
                        // The result is discarded; the call only serves as a probe that throws
                        // UnauthorizedAccessException for a folder that cannot be opened.
                        Directory.GetDirectories(subDirectoryPath);
                        subDirectories.Add(new DirectoryInfo(subDirectoryPath));
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
            }
            foreach (DirectoryInfo subDirectoryInfo in subDirectories)
            {
                if (ContainsSequenceFiles(subDirectoryInfo))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The value is 1 only for MainForm.sMainForm.Root when its folder has a parent, which puts
        /// one browse-up row at index 0. It is 0 for every other folder and for a drive root, where
        /// DirectoryInfo.Parent is null.
        /// </summary>
        public int NumBrowseUpLines
        {
            get
            {
                if (this.mNumBrowseUpLines == -1)
                {
                    if ((this == MainForm.sMainForm.Root) && (null != this.DirectoryInfo.Parent))
                        this.mNumBrowseUpLines = 1;
                    else
                        this.mNumBrowseUpLines = 0;
                }
                return this.mNumBrowseUpLines;
            }
        }

        /// <summary>
        /// Counts the subdirectories that pass the same readability probe, so the count matches the
        /// list CreateChildData builds. If the folder itself cannot be listed, 0 is cached.
        /// </summary>
        public int NumSubDirectories
        {
            get
            {
                int count = 0;
                if (this.mNumSubDirectories == -1)
                {
                    try
                    {
                        foreach (string subDirectoryPath in Directory.GetDirectories(this.mDirectoryInfo.FullName))
                        {
                            try
                            {
                                Directory.GetDirectories(subDirectoryPath);
                                count++;
                            }
                            catch (UnauthorizedAccessException) { }
                        }
                    }
                    catch (UnauthorizedAccessException) { }
                    this.mNumSubDirectories = count;
                }
                return this.mNumSubDirectories;
            }
        }

        /// <summary>
        /// Counts files whose extension is .seq in any letter case: A.SEQ counts and a.seq.bak does
        /// not. The field is set to 0 before enumerating, so an unreadable folder caches 0.
        /// </summary>
        public int NumSequenceFiles
        {
            get
            {
                if (mNumSequenceFiles == -1)
                {
                    mNumSequenceFiles = 0;
                    try
                    {
                        foreach (FileInfo fileInfo in mDirectoryInfo.GetFiles())
                        {
                            try
                            {
                                if (string.Equals(fileInfo.Extension, ".seq", StringComparison.OrdinalIgnoreCase))
                                    mNumSequenceFiles++;
                            }
                            catch (Exception) { }
                        }
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                }
                return this.mNumSequenceFiles;
            }
        }

        public override void QueryDragEffect(System.Windows.Forms.DragEventArgs drgEvent)
        {
            drgEvent.Effect = System.Windows.Forms.DragDropEffects.None;
        }

        /// <summary>
        /// The row count is subdirectories plus .seq files, plus one if AcceptsInsertions, plus one
        /// placeholder if that sum is zero, plus browse-up lines. For example, the root with 2
        /// folders and 3 files and no insertions gives 2+3 = 5, then +1 browse-up = 6; an empty
        /// non-root folder gives 1, the placeholder row.
        /// </summary>
        public override int GetNumChildren()
        {
            int numChildren = this.NumSubDirectories;
            numChildren += this.NumSequenceFiles;
            if (this.AcceptsInsertions)
                numChildren++;
            if (numChildren == 0)
                numChildren++;
            numChildren += this.NumBrowseUpLines;
            return numChildren;
        }

        /// <summary>
        /// Maps an index to a row kind with the same layout as GetNumChildren: browse-up lines
        /// first (B), then subdirectories (D), then .seq files, then the placeholder. With B=1 and
        /// D=2, index 0 is browse-up, 1 and 2 are folders, and 3 onward are files. In an empty
        /// non-root folder, index 0 falls through to the placeholder line.
        /// </summary>
        public override Data CreateChildData(int num)
        {
            if (num < NumBrowseUpLines)
                return new SequenceFileExplorerBrowseUpLine(this, num);
            if (num < NumSubDirectories + NumBrowseUpLines)
            {
                // The subdirectory list is rebuilt on each call using the same probe as
                // NumSubDirectories, and it is indexed by num minus the browse-up lines.
                List<DirectoryInfo> subDirectories = new List<DirectoryInfo>();
                foreach (string subDirectoryPath in Directory.GetDirectories(DirectoryInfo.FullName))
                {
                    try
                    {
                        Directory.GetDirectories(subDirectoryPath);
                        subDirectories.Add(new DirectoryInfo(subDirectoryPath));
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                }
                return new SequenceFileExplorerDirectoryData(this, subDirectories[num - NumBrowseUpLines], num);
            }
            if (num < NumSubDirectories + mNumSequenceFiles + NumBrowseUpLines)
            {
                // Walks the files again, counting only .seq entries, and returns the one whose
                // position among them equals num minus folders and browse-up rows. For example,
                // num 4 with B=1 and D=2 picks the second .seq file, at position 1.
                int numSeqFiles = 0;
                foreach (FileInfo fileInfo in mDirectoryInfo.GetFiles())
                {
                    try
                    {
                        if (string.Equals(fileInfo.Extension, ".seq", StringComparison.OrdinalIgnoreCase))
                        {
                            if (numSeqFiles == (num - (NumSubDirectories + NumBrowseUpLines)))
                                return new SequenceFileExplorerFileData(this, fileInfo, num);
                            numSeqFiles++;
                        }
                    }
                    catch (Exception) { }
                }
            }
            else
            {
                return new SequenceFileExplorerInsertionLine(this, num);
            }
            // Reached when an index in the file range finds no matching .seq file during the walk.
            return null;
        }
    }

    public class SequenceFileExplorerFileData : SequenceFileExplorerData
    {
        private FileInfo mFileInfo;
        public FileInfo FileInfo { get { return mFileInfo; } }

        public SequenceFileExplorerFileData(SequenceFileExplorerDirectoryData parentDirectory, FileInfo fileInfo, int index)
            : base(parentDirectory, index)
        {
            mFileInfo = fileInfo;
        }

        /// <summary>
        /// A file row is editable unless the file has the read-only attribute.
        /// </summary>
        public override bool IsEditable { get { return !FileInfo.IsReadOnly; } }
        public override bool IsRenameable { get { return false; } }
        public override bool IsDeletable { get { return false; } }

        public override string Name
        {
            get
            {
                return mFileInfo.Name;
            }
            set
            {
                // The old path is captured first because MoveTo repoints mFileInfo to the new
                // location. The new name is joined to the folder with a backslash. If MoveTo
                // throws, the change list is left untouched.
                string oldFullName = mFileInfo.FullName;
                mFileInfo.MoveTo(mFileInfo.Directory.FullName + @"\" + value);
                // Every change-list entry recorded under the old path, compared
                // case-insensitively, is moved to the new full path.
                foreach (ChangeListInfo info in MainForm.sMainForm.ChangeList)
                {
                    if (string.Equals(info.FilePath, oldFullName, StringComparison.OrdinalIgnoreCase))
                        info.FilePath = mFileInfo.FullName;
                }
            }
        }

        public override string GetIdentifier()
        {
            return FileInfo.FullName;
        }

        public override int GetNumChildren()
        {
            return 0;
        }

        public override Data CreateChildData(int num)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Binary and XML are always offered, in that order. INI is added only when the file was
        /// originally written in the INI format, so the array has two or three strings from
        /// Program.RString.
        /// </summary>
        public string[] GetSupportedFormats()
        {
            List<string> supportedFormats = new List<string>();
            supportedFormats.Add(Program.RString("BINARY"));
            supportedFormats.Add(Program.RString("XML"));
            if (MainForm.GetOriginalFileWritingFormat(this) == FileWritingFormats.FileWritingFormat_Ini)
                supportedFormats.Add(Program.RString("INI"));
            return supportedFormats.ToArray();
        }
    }

    public class SequenceFileExplorerInsertionLine : SequenceFileExplorerData
    {
        public SequenceFileExplorerInsertionLine(SequenceFileExplorerDirectoryData parentDirectory, int index) : base(parentDirectory, index)
        {
        }

        public override string Name
        {
            get
            {
                // The label depends on the parent: the insertion text when the parent accepts
                // insertions, otherwise the empty-line text shown as the placeholder in an empty
                // folder.
                if (Parent.AcceptsInsertions)
                    return Program.RString("INSERTION_LINE");
                return Program.RString("EMPTY_LINE");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public override int GetNumChildren()
        {
            return 0;
        }

        public override Data CreateChildData(int num)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }

    public class SequenceFileExplorerBrowseUpLine : SequenceFileExplorerData
    {
        public SequenceFileExplorerBrowseUpLine(SequenceFileExplorerDirectoryData parentDirectory, int index) : base(parentDirectory, index)
        {
        }

        public override string Name
        {
            get
            {
                // A fixed label from Program.RString; this row has no children.
                return Program.RString("BROWSE_UP_LINE");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public override int GetNumChildren()
        {
            return 0;
        }

        public override Data CreateChildData(int num)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
