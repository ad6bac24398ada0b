/*
 * Names the kinds of cell editor a column can report; MessageItem in SequenceFileExplorerData
 * dispatches cell messages by this value.
 */
namespace SequenceFileExplorer
{
    public enum InputWindowType
    {
        /// <summary>
        /// MessageItem sends this to the plain text sink, as it does TextInputWindow.
        /// </summary>
        None = 0,
        TextInputWindow = 1,
        SingleLineTextInputWindow = 2,
        IconTextInputWindow = 3,
        IconIconTextInputWindow = 4,
        LabelButtonInputWindow = 5,
        DropDownComboBoxInputWindow = 6,
        CheckBoxInputWindow = 7,
        IconTextButtonInputWindow = 8,
        VariableImageTextButtonInputWindow = 9,
        ExpressionEditInputWindow = 10,
        IconExpressionEditInputWindow = 11,
    }
}
