using DragonNet;

namespace SequenceFileExplorer
{
    //==========================================================================================
    //==========================================================================================
    // SequenceFileExplorerTextInputWindow: In-place edit input window used in the SFE.
    //==========================================================================================
    public class SequenceFileExplorerTextInputWindow : NationalInstruments.TestStand.TSDotNetControls.TextInputWindowEx
    {
        /// <summary>
        /// Set by CreateElement, which the base constructor can call, so the text box may already
        /// exist when the constructor body runs.
        /// </summary>
        private NationalInstruments.TestStand.TSDotNetControls.TextBoxEx mTextBox;
        public SequenceFileExplorerTextInputWindow(DragonNet.TIWCreate create, DragonNet.TIWEditorArgs args)
            : base(create, args)
        {
            // This assigns the context menu only where CreateElement has not already done so. The
            // field stays null if the base class never created the text box.
            if (mTextBox != null && mTextBox.TSContextMenu == null)
                mTextBox.TSContextMenu = new NationalInstruments.TestStand.TSUtils.TSContextMenu(mTextBox, Program.Engine, true);
        }

        /// <summary>
        /// We must override the CreateElement method in order to 
        /// create our own controls with TestStand Context menus.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public override System.Windows.Forms.Control CreateElement(ElementId id)
        {
            // we are only overriding the ElementId for the TextBox,
            // This is to ensure that the TextBox has expected properties and focus.
            if (id == ElementId.TextBox)
            {
                NationalInstruments.TestStand.TSDotNetControls.TextBoxEx textBox = base.CreateElement(id) as NationalInstruments.TestStand.TSDotNetControls.TextBoxEx;
                textBox.TSContextMenu = new NationalInstruments.TestStand.TSUtils.TSContextMenu(textBox, Program.Engine, true);

                // The text box is kept so the constructor can reach the one built during base
                // construction.
                mTextBox = textBox;
                return textBox;
            }
            return base.CreateElement(id);
        }
    }

    //==========================================================================================
    //==========================================================================================
    // SequenceFileExplorerVariableTextInputWindow: In-place edit input window used in the SFE.
    //==========================================================================================
    public class SequenceFileExplorerVariableTextInputWindow : NationalInstruments.TestStand.TSDotNetControls.VariableTextInputWindowEx
    {
        /// <summary>
        /// Same pattern as the plain text window: filled by CreateElement, possibly during base
        /// construction.
        /// </summary>
        private NationalInstruments.TestStand.TSDotNetControls.TextBoxEx mTextBox;
        public SequenceFileExplorerVariableTextInputWindow(TIWCreate create, TIWEditorArgs args, TIWElementArgs elements)
            : base(create, args, elements)
        {
            
            // Null when the base class did not create a text box element; a context menu that
            // CreateElement attached is kept.
            if (mTextBox != null && mTextBox.TSContextMenu == null)
                mTextBox.TSContextMenu = new NationalInstruments.TestStand.TSUtils.TSContextMenu(mTextBox, Program.Engine, true);
        }

        /// <summary>
        /// We must override the CreateElement method in order to 
        /// create our own controls with TestStand Context menus.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public override System.Windows.Forms.Control CreateElement(ElementId id)
        {
            // we are only overriding the ElementId for the TextBox,
            // This is to ensure that the TextBox has expected properties and focus.
            if (id == ElementId.TextBox)
            {
                NationalInstruments.TestStand.TSDotNetControls.TextBoxEx textBox = base.CreateElement(id) as NationalInstruments.TestStand.TSDotNetControls.TextBoxEx;
                textBox.TSContextMenu = new NationalInstruments.TestStand.TSUtils.TSContextMenu(textBox, Program.Engine, true);

                // The text box is kept so the constructor can reach it after base construction.
                mTextBox = textBox;
                return textBox;
            }
            return base.CreateElement(id);
        }
    }
}
