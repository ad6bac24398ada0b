using System;
using System.Windows.Forms;
using System.Drawing;
using NationalInstruments.TestStand.Interop.API;

namespace SequenceFileExplorer
{	
	public class ConverterOptionsDialog : Form
	{	
		public ComboBox VersionComboBox
		{
			get { return mVersionComboBox; }
		}
		
		public ComboBox IncrementOptionsComboBox
		{
			get { return mIncrementOptionsComboBox; }
		}
		
		public ComboBox ResolutionComboBox
		{
			get { return mResolutionComboBox; }
		}
		
		public ConverterOptionsDialog()
		{
			InitializeComponent();
			
			// Localize strings
			Text = Program.RString("OPTIONS_DIALOG_TITLE");
			mOkButton.Text = Program.RString("OK_BUTTON");
			mCancelButton.Text = Program.RString("CANCEL_BUTTON");
			mResolutionLabel.Text = Program.RString("RESOLUTION_LABEL_TEXT");
			mVersionLabel.Text = Program.RString("VERSION_LABEL_TEXT");
			mIncrementLabel.Text = Program.RString("INCREMENT_LABEL_TEXT");
			
			// Setup User Controls
			mVersionComboBox.Items.Add(Program.RString("VERSION_MAJOR"));
			mVersionComboBox.Items.Add(Program.RString("VERSION_MINOR"));
			mVersionComboBox.Items.Add(Program.RString("VERSION_REVISION"));
			mVersionComboBox.Items.Add(Program.RString("VERSION_BUILD"));
			
			mIncrementOptionsComboBox.Items.Add(Program.RString("OPTION_INCREMENT_AUTO"));
			mIncrementOptionsComboBox.Items.Add(Program.RString("OPTION_INCREMENT_PROMPT"));
			mIncrementOptionsComboBox.Items.Add(Program.RString("OPTION_INCREMENT_NO_INCREMENT"));
			
			mResolutionComboBox.Items.Add(Program.RString("OPTION_RESOLVE_PROMPT"));
			mResolutionComboBox.Items.Add(Program.RString("OPTION_RESOLVE_REPLACE"));
			mResolutionComboBox.Items.Add(Program.RString("OPTION_RESOLVE_ERROR"));

			// Set defaults to match current conversion options
			if (FormatConverter.ConversionOptions.VersionToAutoIncrement == TypeVersionAutoIncrement.VersionAutoIncrement_None)
			{
				mVersionComboBox.Enabled = false;
				mVersionLabel.Enabled = false;
				
				mVersionComboBox.SelectedIndex = 0;
				
				if (FormatConverter.ConversionOptions.ModifiedTypesOptions == 4)
					mIncrementOptionsComboBox.SelectedIndex = 2;
				else
					mIncrementOptionsComboBox.SelectedIndex = 1;
			}
			
			else
			{
				mVersionComboBox.Enabled = true;
				mVersionLabel.Enabled = true;
				
				mIncrementOptionsComboBox.SelectedIndex = 0;
				
				if (FormatConverter.ConversionOptions.VersionToAutoIncrement == TypeVersionAutoIncrement.VersionAutoIncrement_Build)
					mVersionComboBox.SelectedIndex = 3;
				else if (FormatConverter.ConversionOptions.VersionToAutoIncrement == TypeVersionAutoIncrement.VersionAutoIncrement_Revision)
					mVersionComboBox.SelectedIndex = 2;
				else if (FormatConverter.ConversionOptions.VersionToAutoIncrement == TypeVersionAutoIncrement.VersionAutoIncrement_Minor)
					mVersionComboBox.SelectedIndex = 1;
				else
					mVersionComboBox.SelectedIndex = 0;
			}
			
			if (FormatConverter.ConversionOptions.ConflictHandler == TypeConflictHandlerTypes.ConflictHandler_Prompt)
				mResolutionComboBox.SelectedIndex = 0;
			else if (FormatConverter.ConversionOptions.ConflictHandler == TypeConflictHandlerTypes.ConflictHandler_Replace)
				mResolutionComboBox.SelectedIndex = 1;
			else
				mResolutionComboBox.SelectedIndex = 2;
			
			// Register event handlers
			mIncrementOptionsComboBox.SelectedIndexChanged += mIncrementOptionsComboBox_SelectedIndexChanged;
			KeyDown += ConverterOptionsDialog_HandleKey;
			mOkButton.KeyDown += ConverterOptionsDialog_HandleKey;
		}
		
		// // // // // // //
		// Event Handlers
		// // // // // // //
		void mIncrementOptionsComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (mIncrementOptionsComboBox.SelectedIndex == 0)
			{
				mVersionComboBox.Enabled = true;
				mVersionLabel.Enabled = true;
			}
			
			else
			{
				mVersionComboBox.Enabled = false;
				mVersionLabel.Enabled = false;
			}
		}
		
		void ConverterOptionsDialog_HandleKey(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
				DialogResult = DialogResult.Cancel;

			else if (e.KeyCode == Keys.Enter)
				DialogResult = DialogResult.OK;
		}
		
		// // // // // // //
		// Generated Code
		// // // // // // //
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			this.mIncrementLabel = new System.Windows.Forms.Label();
			this.mResolutionLabel = new System.Windows.Forms.Label();
			this.mIncrementOptionsComboBox = new System.Windows.Forms.ComboBox();
			this.mVersionComboBox = new System.Windows.Forms.ComboBox();
			this.mVersionLabel = new System.Windows.Forms.Label();
			this.mResolutionComboBox = new System.Windows.Forms.ComboBox();
			this.mGroupBox1 = new System.Windows.Forms.GroupBox();
			this.mGroupBox2 = new System.Windows.Forms.GroupBox();
			this.mCancelButton = new System.Windows.Forms.Button();
			this.mOkButton = new System.Windows.Forms.Button();
			this.mGroupBox1.SuspendLayout();
			this.mGroupBox2.SuspendLayout();
			this.SuspendLayout();
			//
			// mIncrementLabel
			//
			this.mIncrementLabel.Location = new System.Drawing.Point(6, 16);
			this.mIncrementLabel.Name = "mIncrementLabel";
			this.mIncrementLabel.Size = new System.Drawing.Size(323, 44);
			this.mIncrementLabel.TabIndex = 1;
			this.mIncrementLabel.Text = "INCREMENT_LABEL_TEXT";
			//
			// mResolutionLabel
			//
			this.mResolutionLabel.Location = new System.Drawing.Point(6, 16);
			this.mResolutionLabel.Name = "mResolutionLabel";
			this.mResolutionLabel.Size = new System.Drawing.Size(344, 44);
			this.mResolutionLabel.TabIndex = 6;
			this.mResolutionLabel.Text = "RESOLUTION_LABEL_TEXT";
			//
			// mIncrementOptionsComboBox
			//
			this.mIncrementOptionsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.mIncrementOptionsComboBox.FormattingEnabled = true;
			this.mIncrementOptionsComboBox.Location = new System.Drawing.Point(9, 63);
			this.mIncrementOptionsComboBox.Name = "mIncrementOptionsComboBox";
			this.mIncrementOptionsComboBox.Size = new System.Drawing.Size(341, 21);
			this.mIncrementOptionsComboBox.TabIndex = 2;
			//
			// mVersionComboBox
			//
			this.mVersionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.mVersionComboBox.FormattingEnabled = true;
			this.mVersionComboBox.Location = new System.Drawing.Point(246, 90);
			this.mVersionComboBox.Name = "mVersionComboBox";
			this.mVersionComboBox.Size = new System.Drawing.Size(104, 21);
			this.mVersionComboBox.TabIndex = 4;
			//
			// mVersionLabel
			//
			this.mVersionLabel.AutoSize = true;
			this.mVersionLabel.Location = new System.Drawing.Point(6, 90);
			this.mVersionLabel.Name = "mVersionLabel";
			this.mVersionLabel.Size = new System.Drawing.Size(159, 13);
			this.mVersionLabel.TabIndex = 3;
			this.mVersionLabel.Text = "VERSION_INCREMENT_TEXT";
			//
			// mResolutionComboBox
			//
			this.mResolutionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.mResolutionComboBox.FormattingEnabled = true;
			this.mResolutionComboBox.Location = new System.Drawing.Point(9, 63);
			this.mResolutionComboBox.Name = "mResolutionComboBox";
			this.mResolutionComboBox.Size = new System.Drawing.Size(341, 21);
			this.mResolutionComboBox.TabIndex = 7;
			//
			// mGroupBox1
			//
			this.mGroupBox1.Controls.Add(this.mVersionLabel);
			this.mGroupBox1.Controls.Add(this.mVersionComboBox);
			this.mGroupBox1.Controls.Add(this.mIncrementOptionsComboBox);
			this.mGroupBox1.Controls.Add(this.mIncrementLabel);
			this.mGroupBox1.Location = new System.Drawing.Point(12, 12);
			this.mGroupBox1.Name = "mGroupBox1";
			this.mGroupBox1.Size = new System.Drawing.Size(356, 129);
			this.mGroupBox1.TabIndex = 0;
			this.mGroupBox1.TabStop = false;
			//
			// mGroupBox2
			//
			this.mGroupBox2.Controls.Add(this.mResolutionComboBox);
			this.mGroupBox2.Controls.Add(this.mResolutionLabel);
			this.mGroupBox2.Location = new System.Drawing.Point(12, 147);
			this.mGroupBox2.Name = "mGroupBox2";
			this.mGroupBox2.Size = new System.Drawing.Size(356, 99);
			this.mGroupBox2.TabIndex = 5;
			this.mGroupBox2.TabStop = false;
			//
			// mCancelButton
			//
			this.mCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.mCancelButton.Location = new System.Drawing.Point(293, 252);
			this.mCancelButton.Name = "mCancelButton";
			this.mCancelButton.Size = new System.Drawing.Size(75, 23);
			this.mCancelButton.TabIndex = 9;
			this.mCancelButton.Text = "CANCEL";
			this.mCancelButton.UseVisualStyleBackColor = true;
			//
			// mOkButton
			//
			this.mOkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.mOkButton.Location = new System.Drawing.Point(212, 252);
			this.mOkButton.Name = "mOkButton";
			this.mOkButton.Size = new System.Drawing.Size(75, 23);
			this.mOkButton.TabIndex = 8;
			this.mOkButton.Text = "OK";
			this.mOkButton.UseVisualStyleBackColor = true;
			//
			// ConverterOptionsDialog
			//
			this.AcceptButton = this.mOkButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.mCancelButton;
			this.ClientSize = new System.Drawing.Size(380, 287);
			this.Controls.Add(this.mOkButton);
			this.Controls.Add(this.mCancelButton);
			this.Controls.Add(this.mGroupBox2);
			this.Controls.Add(this.mGroupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(386, 315);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(386, 315);
			this.Name = "ConverterOptionsDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "OPTIONS_DIALOG_TITLE";
			this.mGroupBox1.ResumeLayout(false);
			this.mGroupBox1.PerformLayout();
			this.mGroupBox2.ResumeLayout(false);
			this.ResumeLayout(false);
	
		}
		
		
		// Designer Variables
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label mIncrementLabel;
		private System.Windows.Forms.Label mResolutionLabel;
		private System.Windows.Forms.ComboBox mIncrementOptionsComboBox;
		private System.Windows.Forms.ComboBox mVersionComboBox;
		private System.Windows.Forms.Label mVersionLabel;
		private System.Windows.Forms.ComboBox mResolutionComboBox;
		private System.Windows.Forms.GroupBox mGroupBox1;
		private System.Windows.Forms.GroupBox mGroupBox2;
		private System.Windows.Forms.Button mCancelButton;
		private System.Windows.Forms.Button mOkButton;
	}
}
