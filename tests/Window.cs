using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DragonNet;

namespace SequenceFileExplorer.Tests
{
	/// <summary>
	/// The main window behind the licence, built but not shown, with what the tests read off it.
	/// </summary>
	public class Window : IDisposable
	{
		public readonly MainForm Form;
		public readonly WndPropertyPanel Panel;

		public Window()
		{
			Form = new MainForm();
			Panel = Form.WndPropertyPanel;
		}

		public void Dispose()
		{
			FormatConverter.FileConverted -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), Form, "FormatConverter_FileConverted");
			Form.Dispose();
		}

		public T Control<T>(string field)
		{
			return BehindLicence.Get<T>(Form, field);
		}

		public List<string> RowNames()
		{
			List<string> names = new List<string>();
			for (int row = 0; row < Panel.GetNumberOfLines(); row++)
				names.Add(((SequenceFileExplorerData)Panel.GetRowData(row)).Name);
			return names;
		}

		public int Row(string name)
		{
			return RowNames().IndexOf(name);
		}

		public SequenceFileExplorerData Data(string name)
		{
			return (SequenceFileExplorerData)Panel.GetRowData(Row(name));
		}

		/// What the panel shows in a cell, asked the way it paints.
		public TIWMsg Cell(string name, int column)
		{
			TIWMsg msg = new TIWMsg();
			msg.columnId = column;
			msg.data = Data(name);
			msg.data.MessageItem(ref msg);
			return msg;
		}

		public List<string> SelectedNames()
		{
			return Panel.SelectedRows.Select(row => ((SequenceFileExplorerData)Panel.GetRowData(row)).Name).OrderBy(name => name).ToList();
		}

		/// Selects only the named rows, focuses the first, and returns the context menu a right-click
		/// on it shows.
		public ContextMenu ContextMenuOn(params string[] names)
		{
			Panel.SelectedRows.Clear();
			foreach (string name in names)
				Panel.SelectedRows.SetRowHilite(Row(name), true, false);
			Panel.SetFocusCell(Row(names[0]), 0);
			TIWMenuAttributes menuAttributes = new TIWMenuAttributes(0);
			Data(names[0]).GetContextMenu(menuAttributes);
			return menuAttributes.menu;
		}

		public static MenuItem Item(Menu menu, string text)
		{
			return menu.MenuItems.Cast<MenuItem>().Single(item => item.Text == text);
		}

		public void PressOnPanel(Keys key)
		{
			BehindLicence.Call(Panel, "OnKeyDown", new KeyEventArgs(key));
		}

		/// Presses a shortcut key on the window; true when a menu item took it.
		public bool PressShortcut(Keys key)
		{
			Message message = Message.Create(Form.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
			return (bool)BehindLicence.Call(Form, "ProcessCmdKey", message, key);
		}
	}
}
