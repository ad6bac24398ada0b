/*
 * A fixed-size dialog with a caller-supplied title, a localized description and a button that
 * opens the program's help through Program.DisplayHelp.
 */
using System;
using NationalInstruments.TestStand.Interop.API;
using System.Windows.Forms;

namespace SequenceFileExplorer
{
    public partial class LinkToOnlineHelp : Form
    {
        public LinkToOnlineHelp(string title)
        {
            InitializeComponent();

            this.Text = title;

            // Replaces the designer's placeholder texts with localized resource strings.
            mDescriptionLabel.Text = Program.RString("ONLINE_HELP_DESCRIPTION");

            mOnlineHelpButton.Text = Program.RString("ONLINE_HELP_BUTTON");
            mOnlineHelpButton.Click += new EventHandler(mOnlineHelpButton_Click);
        }

        void mOnlineHelpButton_Click(object sender, EventArgs e)
        {
            Program.DisplayHelp();
        }
    }
}
