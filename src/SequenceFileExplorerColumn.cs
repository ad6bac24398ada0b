using System;
using DragonNet;
using System.Windows.Forms;
using NationalInstruments.TestStand.Interop.API;
using NationalInstruments.TestStand.TSUtils;
using System.IO;
using NationalInstruments.TestStand.TSDotNetControls;
using NationalInstruments.TestStand.Shared.TSDotNetLib.ThemeServices;

namespace SequenceFileExplorer
{
    //==========================================================================================
    //==========================================================================================
    // SequenceFileExplorerColumn: SFE Column base.
    //==========================================================================================
    public abstract class SequenceFileExplorerColumn
    {
        private DragonNet.HeaderManager.Column mColumn;

        public abstract InputWindowType GetInputWindow(SequenceFileExplorerData data);
        public abstract string GetStringValue(SequenceFileExplorerData data, TIWValueArgs args);
        public abstract long GetNumericValue(SequenceFileExplorerData data, TIWValueArgs args);
        public abstract object GetObjectValue(SequenceFileExplorerData data, TIWValueArgs args);
        public abstract bool SetStringValue(SequenceFileExplorerData data, string str, TIWValueArgs args);
        public abstract bool SetNumericValue(SequenceFileExplorerData data, long dwValue, TIWValueArgs args);
        public abstract bool SetObjectValue(SequenceFileExplorerData data, object itemData, TIWValueArgs args);

        public DragonNet.HeaderManager.Column Column
        {
            get { return mColumn; }
            set { mColumn = value; }
        }

        protected SequenceFileExplorerColumn(string name, int width, bool inPlaceEditable, int index)
        {
            // The 0 argument is passed to the header column as given.
            mColumn = new DragonNet.HeaderManager.Column(name, width, 0, inPlaceEditable, index);
        }

        /// <summary>
        /// Gets the formatting attributes for directories and insertion lines.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="textAttr">The formatting attributes to get</param>
        public virtual void GetTextAttributes(SequenceFileExplorerData data, TIWTextAttributes textAttr)
        {
            // Insertion lines show in italics, and folders and browse-up lines in bold. Every
            // other row resets to regular, so the style never carries over from another row.
            if (data is SequenceFileExplorerInsertionLine)
            {
                textAttr.fStyle = System.Drawing.FontStyle.Italic;
            }
            else if ( data is SequenceFileExplorerDirectoryData || data is SequenceFileExplorerBrowseUpLine )
            {
                textAttr.fStyle = System.Drawing.FontStyle.Bold;
            }
            else
            {
                textAttr.fStyle = System.Drawing.FontStyle.Regular;
            }
        }
        /// <summary>
        /// Is the field editable
        /// </summary>
        /// <param name="data">TL data</param>
        /// <returns>true if editable</returns>
        public virtual bool IsEditable (SequenceFileExplorerData data)
        {
            // not editable by default
            return false;
        }
        public virtual bool IsEnabled(SequenceFileExplorerData data)
        {
            // No file items are disabled.
            return true;
        }
        /// <summary>
        /// Gets the fields images
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="args">images to get</param>
        public virtual void GetImages(SequenceFileExplorerData data, TIWImageArgs args)
        {
            args.ImageList = null;
        }

        /// <summary>
        /// Creates the fields InputWindow based on the InputWindow type.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="createStruct">Contains the create data for the InputWindow</param>
        /// <returns></returns>
        public virtual InputWindow CreateInputWindow(SequenceFileExplorerData data, TIWCreate createStruct)
        {
            // The base class builds only a plain text editor; every other window type returns
            // null, so no editor opens.
            if (GetInputWindow(data) == InputWindowType.TextInputWindow)
            {
                TIWEditorArgs editorArgs = new TIWEditorArgs(false /* auto replace */, false /*precede with deletion*/, false /* All or none*/);
                return new SequenceFileExplorerTextInputWindow(createStruct, editorArgs);
            }

            return null;
        }

        /// <summary>
        /// Handles input window events; nothing to do by default.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="iwEvent">event that has occurred</param>
        public virtual void InputWindowEvent(SequenceFileExplorerData data, TIWEvent iwEvent)
        {
        }
    }
    //==========================================================================================
    //==========================================================================================
    // NameColumn: SFE Column Subclass
    //==========================================================================================
    public class NameColumn : SequenceFileExplorerColumn
    {
        public NameColumn(string name, int width, bool inPlaceEditable, int index)
            : base(name, width, inPlaceEditable, index)
        {
        }
        /// <summary>
        /// Create the NameColumns editable window.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="createStruct">Input Window create data</param>
        /// <returns></returns>
        public override InputWindow CreateInputWindow(SequenceFileExplorerData data, TIWCreate createStruct)
        {
            switch (GetInputWindow(data))
            {
                case InputWindowType.TextInputWindow:
                {
                    // Name edits use auto replace, unlike the base class's text window.
                    TIWEditorArgs editorArgs = new TIWEditorArgs(true /* auto replace */, false /*precede with deletion*/, false /* All or none*/);
                    return new SequenceFileExplorerTextInputWindow(createStruct, editorArgs);
                }
                case InputWindowType.IconTextInputWindow:
                {
                    TIWEditorArgs editorArgs = new TIWEditorArgs(true /* auto replace */, false /*precede with deletion*/, false /* All or none*/);
                    // One text element and no button; the case below differs only by adding a button.
                    TIWElementArgs elementArgs = new TIWElementArgs(1, 1 /* text edit element */, 0 /* no button */);
                    return new SequenceFileExplorerVariableTextInputWindow(createStruct, editorArgs, elementArgs);
                }
                case InputWindowType.IconTextButtonInputWindow:
                {
                    TIWEditorArgs editorArgs = new TIWEditorArgs(true /* auto replace */, false /*precede with deletion*/, false /* All or none*/);
                    TIWElementArgs elementArgs = new TIWElementArgs(1, 1 /* text edit element */, 1 /* button */);
                    return new SequenceFileExplorerVariableTextInputWindow(createStruct, editorArgs, elementArgs);
                }
                default:
                    return base.CreateInputWindow(data, createStruct);
            }
        }
        /// <summary>
        /// Determines if the NameColumn is editable
        /// </summary>
        /// <param name="data">TL data</param>
        /// <returns>true if editable</returns>
        public override bool IsEditable(SequenceFileExplorerData data)
        {
            // Renaming follows the data's own IsRenameable flag rather than the column setting.
            return data.IsRenameable;
        }
        /// <summary>
        /// Gets the InputWindow type of the particular SequenceFileExplorerData data.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override InputWindowType GetInputWindow(SequenceFileExplorerData data)
        {
            // Insertion lines get no editor in the name column.
            if (data is SequenceFileExplorerInsertionLine)
            {
                return InputWindowType.None;
            }

            return InputWindowType.IconTextInputWindow;
        }
        /// <summary>
        /// Gets the images for folders, browse-up lines and sequence files.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="args">Image argumesnts to get</param>
        public override void GetImages(SequenceFileExplorerData data, TIWImageArgs args)
        {            
            args.ImageList = TSImages.ImageList;
            // This stays -1 when the row type matches none of the cases or the icon key is
            // missing, and then no image is added.
            int index = -1;
            if (data is SequenceFileExplorerDirectoryData)
            {
                if (data.IsExpanded())
                {
                    index = TSImages.ImageList.Images.IndexOfKey("ni_folder_opened.ico");
                }
                else
                {
                    index = TSImages.ImageList.Images.IndexOfKey("ni_folder.ico");
                }
            }
            else if ( data is SequenceFileExplorerBrowseUpLine )
            {
                index = TSImages.ImageList.Images.IndexOfKey("ni_folder.ico");
            }
            else if (data is SequenceFileExplorerFileData)
            {
                index = TSImages.ImageList.Images.IndexOfKey("ni_seqfile.ico");
            }

            if (index != -1)
            {
                // Inserted at the front so this icon precedes any image already in the list.
                args.ImageIndices.Insert(0, index);
            }
        }
        /// <summary>
        /// Gets the name of the data.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="args">The value arguments</param>
        /// <returns>The out string</returns>
        public override string GetStringValue(SequenceFileExplorerData data, TIWValueArgs args)
        {
            return data.Name;
        }
        /// <summary>
        /// Derived. Not Applicable.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="args">The value arguments</param>
        /// <returns></returns>
        public override long GetNumericValue(SequenceFileExplorerData data, TIWValueArgs args)
        {
            return 0;
        }
        /// <summary>
        /// Derived. No Applicable. Icon is not an object column.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="args">The value arguments</param>
        /// <returns></returns>
        public override object GetObjectValue(SequenceFileExplorerData data, TIWValueArgs args)
        {
            return null;
        }
        /// <summary>
        /// Derived. Renames the SequenceFileExplorerFileData instance's (or its descendants's)
        /// filename
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="args">The value arguments - new name</param>
        /// <param name="args">Events/notifications, reserved</param>
        /// <returns></returns>
        public override bool SetStringValue(SequenceFileExplorerData data, string str, TIWValueArgs args)
        {
            // An empty string is accepted as success without renaming anything.
            if (str == string.Empty)
                // we are doing some default processing, so this is fine.
                return true;

            // The Name setter may throw. Its message is shown and false is returned, so the edit
            // is rejected.
            try
            {
                // change the actual name
                data.Name = str;
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Program.RString("INVALID_NAME"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            return false;
        }
        /// <summary>
        /// Derived. Non-Applicable.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="args">The value arguments</param>
        /// <returns></returns>
        public override bool SetNumericValue(SequenceFileExplorerData data, long dwValue, TIWValueArgs args)
        {
            return false;
        }
        /// <summary>
        /// Derived. Non-Applicable
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="args">The value arguments</param>
        /// <returns></returns>
        public override bool SetObjectValue(SequenceFileExplorerData data, object itemData, TIWValueArgs args)
        {
            return false;
        }
    }
    //==========================================================================================
    //==========================================================================================
    // FormatColumn: SFE Column Subclass
    //==========================================================================================
    public class FormatColumn : SequenceFileExplorerColumn
    {
        public FormatColumn(string name, int width, bool inPlaceEditable, int index)
            : base(name, width, inPlaceEditable, index)
        {
        }
        /// <summary>
        /// Create an editable input window for the FormatColumn
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="createStruct">Input Window create data</param>
        /// <returns></returns>
        public override InputWindow CreateInputWindow(SequenceFileExplorerData data, TIWCreate createStruct)
        {
            if (GetInputWindow(data) == InputWindowType.DropDownComboBoxInputWindow)
            {
                // Combo item i carries value i. GetObjectValue and SetObjectValue use 0 for
                // binary, 1 for XML and 2 for INI, so GetSupportedFormats must list formats in
                // that order.
                string[] formats = (data as SequenceFileExplorerFileData).GetSupportedFormats();
                ValuePair[] items = new ValuePair[formats.Length];
                for (int i = 0; i < formats.Length; i++)
                {
                    items[i] = new ValuePair(formats[i], i);
                }

                TIWDropListArgs iwArgs = new TIWDropListArgs(items);
                return new ComboBoxInputWindowEx(createStruct, iwArgs);
            }

            return base.CreateInputWindow(data, createStruct);
        }
        /// <summary>
        /// Overide the line text attributes of a SequenceFileExplorerFileData instance if it is in the list of files to be converted.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="textAttr">holds the output text attributes</param>
        public override void GetTextAttributes(SequenceFileExplorerData data, TIWTextAttributes textAttr)
        {
            SequenceFileExplorerFileData fileData = data as SequenceFileExplorerFileData;
            if (fileData != null)
            {
                // The text turns red when any pending change for this file sets a format; changes
                // that only alter protection or version leave it unchanged.
                foreach (ChangeListInfo change in MainForm.sMainForm.ChangeList)
                {
                    if (TSPath.PathEquals(change.FilePath, fileData.FileInfo.FullName) && change.Format != string.Empty)
                    {
                        textAttr.color = UITheme.ErrorTextForegroundColor;
                    }
                }
            }
            
            // The base call runs last and sets only the font style, so the color chosen above is
            // kept.
            base.GetTextAttributes(data, textAttr);
        }
        /// <summary>
        /// Determines if the FormatColumn is editable
        /// </summary>
        /// <param name="data">TL data</param>
        /// <returns>true if editable</returns>
        public override bool IsEditable(SequenceFileExplorerData data)
        {
            return data.IsEditable;
        }
        /// <summary>
        /// Gets the Input Window type to be used in the FormatColumn for a
        /// particular SequenceFileExplrorerData instance.
        /// </summary>
        /// <param name="data">The data object</param>
        /// <returns>The type of input window</returns>
        public override InputWindowType GetInputWindow(SequenceFileExplorerData data)
        {
            if (data is SequenceFileExplorerFileData)
            {
                return InputWindowType.DropDownComboBoxInputWindow;
            }

            return InputWindowType.None;
        }
        /// <summary>
        /// Gets the file format for a SequenceFileExplorerFileData instance (or its decendants)
        /// as a string value.
        /// </summary>
        /// <param name="data">data object</param>
        /// <param name="args">no-op</param>
        /// <returns></returns>
        public override string GetStringValue(SequenceFileExplorerData data, TIWValueArgs args)
        {
            SequenceFileExplorerFileData sfeFileData = data as SequenceFileExplorerFileData;
            if (sfeFileData != null)
            {
                FileWritingFormats format = MainForm.GetFileWritingFormat(sfeFileData);
                if (format == FileWritingFormats.FileWritingFormat_Binary)
                    return Program.RString("BINARY");
                else if (format == FileWritingFormats.FileWritingFormat_Xml)
                    return Program.RString("XML");
                else if (format == FileWritingFormats.FileWritingFormat_Ini)
                    return Program.RString("INI");
            }

            // Non-file rows and unknown formats show an empty cell.
            return string.Empty;
        }
        /// <summary>
        /// Derived
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="args">The value arguments</param>
        /// <param name="args">Results: Any notification messages</param>
        /// <returns> Did the value get set right or not? </returns>
        public override bool SetStringValue(SequenceFileExplorerData data, string str, TIWValueArgs args)
        {
            return false;
        }
        /// <summary>
        /// Derived. Non-applicable.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="args">no-op</param>
        /// <returns></returns>
        public override long GetNumericValue(SequenceFileExplorerData data, TIWValueArgs args)
        {
            return 0;
        }

         /// <summary>
        /// Derived. Non-applicable.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="args">The value arguments</param>
        /// <returns></returns>
        public override bool SetNumericValue(SequenceFileExplorerData data, long dwValue, TIWValueArgs args)
        {
            //None of the fields are setable using a number.
            return false;
        }
        /// <summary>
        /// Get the format of a particular file as an "object", which in this case is an
        /// integer we can use to cross-reference the GetSupportedFormats of the
        /// SequenceFileExplorerFileData class (and its descendants.)
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="args">no-op</param>
        /// <returns>the object</returns>
        public override object GetObjectValue(SequenceFileExplorerData data, TIWValueArgs args)
        {
            // Unknown formats map to index 0, the same as binary.
            FileWritingFormats format = MainForm.GetFileWritingFormat(data as SequenceFileExplorerFileData);
            if (format == FileWritingFormats.FileWritingFormat_Binary)
                return 0;
            else if (format == FileWritingFormats.FileWritingFormat_Xml)
                return 1;
            else if (format == FileWritingFormats.FileWritingFormat_Ini)
                return 2;

            return 0;
        }
        /// <summary>
        /// Sets the format of a particular file using an "object".  We use the
        /// arguments as an Integer associated with the index of the GetSupportedFormats
        /// array.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="args">The value arguments</param>
        /// <returns></returns>
        public override bool SetObjectValue(SequenceFileExplorerData data, object itemData, TIWValueArgs args)
        {
            SequenceFileExplorerFileData fileData = data as SequenceFileExplorerFileData;
            string format = string.Empty;

            // itemData is unboxed as int. A value outside 0 to 2 leaves format empty.
            if ((int)itemData == 0)
                format = "binary";
            else if ((int)itemData == 1)
                format = "xml";
            else if ((int)itemData == 2)
                format = "ini";

            try
            {
                // Check for possibly data-destructive format conversions and prompt
                // user if he/she wants to change the format.
                FileWritingFormats initialFormatEnum = Program.Engine.GetFileInformation(fileData.FileInfo.FullName).FileWritingFormat;
                FileWritingFormats requestedFormatEnum = FormatConverter.ConvertFormatStringToFormat(format);

                // Going from INI or XML to binary only triggers a warning; the change is still
                // recorded afterwards.
                if (initialFormatEnum == FileWritingFormats.FileWritingFormat_Ini ||
                    initialFormatEnum == FileWritingFormats.FileWritingFormat_Xml)
                {
                    if (requestedFormatEnum == FileWritingFormats.FileWritingFormat_Binary)
                    {
                        MessageBox.Show(Program.RString("TEXT_TO_BINARY_CAUTION"),
                            MiscUtil.RString(Program.Engine, "SEQ_FILE_CONVERTER", "SEQUENCE_FILE_CONVERTER"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                    }
                }
            }
            catch (Exception)
            {
                // the file may be protected, in which case this would throw an error... no-op
            }

            // The change is handed to the main form; this column does not write the file itself.
            MainForm.sMainForm.ChangeFormat(fileData, format);

            return true;
        }
    }

    //==========================================================================================
    //==========================================================================================
    // LastModifiedColumn: SFE Column Subclass
    //==========================================================================================
    public class LastModifiedColumn : SequenceFileExplorerColumn
    {
        public LastModifiedColumn(string name, int width, bool inPlaceEditable, int index)
            : base(name, width, inPlaceEditable, index)
        {
        }
        /// <summary>
        /// Determines if the LastModifiedColumn is editable
        /// </summary>
        /// <param name="data">TL data</param>
        /// <returns>true if editable</returns>
        public override bool IsEditable(SequenceFileExplorerData data)
        {
            // these columns cant be edited
            return false;
        }
        /// <summary>
        /// Conditional overriding of text attribute. For instance we want these fields to be red if
        /// the input file is scheduled to be modified.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="textAttr">Holds the output text attributes</param>
        public override void GetTextAttributes(SequenceFileExplorerData data, TIWTextAttributes textAttr)
        {
            SequenceFileExplorerFileData fileData = data as SequenceFileExplorerFileData;
            if (fileData != null)
            {
                // Any pending change for the file, of any kind, turns this cell red.
                foreach (ChangeListInfo change in MainForm.sMainForm.ChangeList)
                {
                    if (TSPath.PathEquals(change.FilePath, fileData.FileInfo.FullName))
                    {
                        textAttr.color = UITheme.ErrorTextForegroundColor;
                    }
                }
            }
            base.GetTextAttributes(data, textAttr);
        }
        /// <summary>
        /// Determines what InputWindows are allowed for LastModifiedColumn fields
        /// based on SequenceFileExplorerData type.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <returns>InputWindow</returns>
        public override InputWindowType GetInputWindow(SequenceFileExplorerData data)
        {
            if (data is SequenceFileExplorerFileData)
            {
                return InputWindowType.TextInputWindow;
            }

            return InputWindowType.None;
        }
        /// <summary>
        /// Gets the strings for LastModifyColumn of SequenceFileExplorerFileData derived 
        /// data.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="args">no-op</param>
        /// <returns></returns>
        public override string GetStringValue(SequenceFileExplorerData data, TIWValueArgs args)
        {
            SequenceFileExplorerFileData fileData = data as SequenceFileExplorerFileData;
            if (fileData != null)
            {
                string lastModified = MainForm.GetLastModified(fileData);
                // The read-only marker is appended to the date text, so it shows in the same cell.
                if (fileData.FileInfo.IsReadOnly)
                {
                    lastModified += " " + Program.RString("READ_ONLY");
                }
                return lastModified;
            }

            return string.Empty;
        }
        /// <summary>
        /// Derived. Non-applicable
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="args">no-op</param>
        /// <returns></returns>
        public override long GetNumericValue(SequenceFileExplorerData data, TIWValueArgs args)
        {
            return 0;
        }
        /// <summary>
        /// Derived. Non-applicable.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="args">The value arguments</param>
        /// <returns></returns>
        public override object GetObjectValue(SequenceFileExplorerData data, TIWValueArgs args)
        {
            return null;
        }
        /// <summary>
        /// Derived. Non-applicable.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="args">The value arguments</param>
        /// <returns></returns>
        public override bool SetStringValue(SequenceFileExplorerData data, string str, TIWValueArgs args)
        {
            // they are read only fields
            return false;
        }
        /// <summary>
        /// Derived. Non-applicable.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="args">The value arguments</param>
        /// <returns></returns>
        public override bool SetNumericValue(SequenceFileExplorerData data, long dwValue, TIWValueArgs args)
        {
            // they are read only - we'll never get to this point... should be caught by row editable.
            return false;
        }
        /// <summary>
        /// Derived. Non-applicable.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="args">The value arguments</param>
        /// <returns></returns>
        public override bool SetObjectValue(SequenceFileExplorerData data, object itemData, TIWValueArgs args)
        {
            // they are read only fields
            return false;
        }
    }

    //==========================================================================================
    //==========================================================================================
    // FormatVersionColumn: SFE Column Subclass
    //==========================================================================================
    public class FormatVersionColumn : SequenceFileExplorerColumn
    {
        public FormatVersionColumn(string name, int width, bool inPlaceEditable, int index)
            : base(name, width, inPlaceEditable, index)
        {
        }
        /// <summary>
        /// Determines if the FormatVersionColumn is editable
        /// </summary>
        /// <param name="data">TL data</param>
        /// <returns>true if editable</returns>
        public override bool IsEditable(SequenceFileExplorerData data)
        {
            return false;
        }
        /// <summary>
        /// Conditional overriding of text attribute. For instance we want these fields to be red if
        /// the input file is scheduled to be modified.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="textAttr">Holds the output text attributes</param>
        public override void GetTextAttributes(SequenceFileExplorerData data, TIWTextAttributes textAttr)
        {
            SequenceFileExplorerFileData fileData = data as SequenceFileExplorerFileData;
            if (fileData != null)
            {
                foreach (ChangeListInfo change in MainForm.sMainForm.ChangeList)
                {
                    // Red only when the file has a pending change and its version differs from the
                    // current file format version.
                    if ( TSPath.PathEquals(change.FilePath, fileData.FileInfo.FullName) && MainForm.GetFileFormatVersion(fileData) != MainForm.CurrentFileFormatVersion)
                    {
                        textAttr.color = UITheme.ErrorTextForegroundColor;
                    }
                }
            }
            base.GetTextAttributes(data, textAttr);
        }
        /// <summary>
        /// Determines what InputWindows is allowed for FormatVersionColumn
        /// SequenceFileExplorerData type.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <returns>InputWindow</returns>
        public override InputWindowType GetInputWindow(SequenceFileExplorerData data)
        {
            // A text window is reported for file rows, but IsEditable always returns false here,
            // so the value stays read-only.
            if (data is SequenceFileExplorerFileData)
            {
                return InputWindowType.TextInputWindow;
            }

            return InputWindowType.None;
        }

        /// <summary>
        /// Gets the strings for FormatVersionColumn of SequenceFileExplorerFileData
        /// derived data.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="args">no-op</param>
        /// <returns></returns>
        public override string GetStringValue(SequenceFileExplorerData data, TIWValueArgs args)
        {
            SequenceFileExplorerFileData fileData = data as SequenceFileExplorerFileData;
            if (fileData != null)
            {
                return MainForm.GetFormatVersion(fileData);
            }

            return string.Empty;
        }
        /// <summary>
        /// Derived. Non-applicable.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="args">no-op</param>
        /// <returns></returns>
        public override long GetNumericValue(SequenceFileExplorerData data, TIWValueArgs args)
        {
            return 0;
        }
        /// <summary>
        /// Derived. Non-applicable.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="args">The value arguments</param>
        /// <returns></returns>
        public override object GetObjectValue(SequenceFileExplorerData data, TIWValueArgs args)
        {
            return null;
        }
        /// <summary>
        /// Derived. Non-applicable.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="args">The value arguments</param>
        /// <returns></returns>
        public override bool SetStringValue(SequenceFileExplorerData data, string str, TIWValueArgs args)
        {
            // the format version is a read-only field
            return false;
        }
        /// <summary>
        /// Derived. Non-applicable.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="args">The value arguments</param>
        /// <returns></returns>
        public override bool SetNumericValue(SequenceFileExplorerData data, long dwValue, TIWValueArgs args)
        {
            // the format version is a read-only field
            return false;
        }
        /// <summary>
        /// Derived. Non-applicable.
        /// </summary>
        /// <param name="data">TL data</param>
        /// <param name="args">The value arguments</param>
        /// <returns></returns>
        public override bool SetObjectValue(SequenceFileExplorerData data, object itemData, TIWValueArgs args)
        {
            // the format version is a read-only field
            return false;
        }
    }
}
