/*
 * Defines a read-only grid column that shows, for sequence file rows, the text
 * MainForm.GetProtectionChanges computes, drawn in the theme's error text color. Other row kinds
 * get empty text and no input window. Numeric and object values are fixed at 0 and null, and every
 * setter declines the change by returning false.
 */
using DragonNet;
using NationalInstruments.TestStand.Interop.API;
using NationalInstruments.TestStand.Shared.TSDotNetLib.ThemeServices;

namespace SequenceFileExplorer
{
    public class ProtectionChangesColumn : SequenceFileExplorerColumn
    {
        public ProtectionChangesColumn(string name, int width, bool inPlaceEditable, int index) : base(name, width, inPlaceEditable, index)
        {
        }

        public override void GetTextAttributes(SequenceFileExplorerData data, TIWTextAttributes textAttr)
        {
            // The color is assigned before the base call, so the base implementation receives
            // attributes that already carry it.
            textAttr.color = UITheme.ErrorTextForegroundColor;
            base.GetTextAttributes(data, textAttr);
        }

        public override bool IsEditable(SequenceFileExplorerData data)
        {
            // Always false, so SequenceFileExplorerData.GetReadOnly reports every cell in this
            // column as read-only.
            return false;
        }

        public override InputWindowType GetInputWindow(SequenceFileExplorerData data)
        {
            // Only file rows report a text editor; MessageItem sends None to the same text sink.
            if (data is SequenceFileExplorerFileData)
                return InputWindowType.TextInputWindow;
            return InputWindowType.None;
        }

        public override string GetStringValue(SequenceFileExplorerData data, TIWValueArgs args)
        {
            SequenceFileExplorerFileData fileData = data as SequenceFileExplorerFileData;
            if (fileData != null)
                return MainForm.GetProtectionChanges(fileData);
            return string.Empty;
        }

        public override long GetNumericValue(SequenceFileExplorerData data, TIWValueArgs args)
        {
            return 0;
        }

        public override object GetObjectValue(SequenceFileExplorerData data, TIWValueArgs args)
        {
            return null;
        }

        /// <summary>
        /// False means the edit was not applied, but SequenceFileExplorerData.SetStringValue still
        /// returns true when the new string equals the current text.
        /// </summary>
        public override bool SetStringValue(SequenceFileExplorerData data, string str, TIWValueArgs args)
        {
            return false;
        }

        public override bool SetNumericValue(SequenceFileExplorerData data, long dwValue, TIWValueArgs args)
        {
            return false;
        }

        public override bool SetObjectValue(SequenceFileExplorerData data, object itemData, TIWValueArgs args)
        {
            return false;
        }
    }
}
