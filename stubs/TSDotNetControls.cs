// Stand-in for the engine's .NET input-window controls (the ...TSDotNetControls namespace): the text
// and drop-down windows of the tree-list panel stand-in, with a text box that carries the engine's
// context menu.
using System.Windows.Forms;
using DragonNet;
using NationalInstruments.TestStand.TSUtils;

namespace NationalInstruments.TestStand.TSDotNetControls
{
	public class TextBoxEx : TextBox
	{
		private TSContextMenu mTSContextMenu;

		public TSContextMenu TSContextMenu
		{
			get { return mTSContextMenu; }
			set
			{
				mTSContextMenu = value;
				ContextMenu = value;
			}
		}
	}

	public class TextInputWindowEx : TextInputWindow
	{
		public TextInputWindowEx(TIWCreate create, TIWEditorArgs args)
			: base(create, args)
		{
		}

		public override Control CreateElement(ElementId id)
		{
			return id == ElementId.TextBox ? new TextBoxEx() : base.CreateElement(id);
		}
	}

	public class VariableTextInputWindowEx : VariableTextInputWindow
	{
		public VariableTextInputWindowEx(TIWCreate create, TIWEditorArgs args, TIWElementArgs elements)
			: base(create, args, elements)
		{
		}

		public override Control CreateElement(ElementId id)
		{
			return id == ElementId.TextBox ? new TextBoxEx() : base.CreateElement(id);
		}
	}

	public class ComboBoxInputWindowEx : DropDownComboBoxInputWindow
	{
		public ComboBoxInputWindowEx(TIWCreate create, TIWDropListArgs args)
			: base(create, args)
		{
		}
	}
}
