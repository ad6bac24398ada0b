using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace SequenceFileExplorer
{
	public class DetailsDialog : Form
	{
		public ListView ChangesListView
		{
			get { return mChangesListView; }
		}
		
		public ListView ExcludedListView
		{
			get { return mExcludedListView; }
		}
		
		public RichTextBox WarningTextBox
		{
			get { return mWarningTextBox; }
		}
		
		public DetailsDialog(bool okCancel, bool showExcluded)
		{
			InitializeComponent();
            
            // Localize strings
			mOkButton.Text = Program.RString("OK_BUTTON");
			mOkButton2.Text = Program.RString("OK_BUTTON");
			mCancelButton.Text = Program.RString("CANCEL_BUTTON");
			mOptionsButton.Text = Program.RString("OPTIONS_BUTTON");
			mChangesListViewChangesColumn.Text = Program.RString("CHANGES_COLUMN");
			mChangesListViewNameColumn.Text = Program.RString("NAME_COLUMN");
			mExcludedListViewNameColumn.Text = Program.RString("NAME_COLUMN");
			mExcludedFilesLabel.Text = Program.RString("FILES_EXCLUDED");
			mModifiedFilesLabel.Text = Program.RString("FILES_TO_CHANGE");
			
			// Show item tool tips for columns in the list view
			mChangesListView.ShowItemToolTips = true;
			mExcludedListView.ShowItemToolTips = true;
			
			// Configure buttons and title for view-only or confirmation mode
			if (!okCancel)
			{
				AcceptButton = mOkButton2;
				mOkButton.Visible = false;
				mOkButton2.Visible = true;
				mCancelButton.Visible = false;
				Text = Program.RString("VIEW_CHANGES_TITLE");
			}
			
			else
			{
				AcceptButton = mOkButton;
				mOkButton.Visible = true;
				mOkButton2.Visible = false;
				mCancelButton.Visible = true;
				Text = Program.RString("CONFIRM_APPLY_CHANGES");
			}
			
			// Resize changes list if not showing excluded list
			if (!showExcluded)
			{
				mExcludedFilesLabel.Visible = false;
				mExcludedListView.Visible = false;
				mChangesListView.Height += mExcludedListView.Height + mExcludedFilesLabel.Height;
			}
			
			// Register event handlers
			mChangesListView.KeyDown += DetailsDialog_HandleKey;
			KeyDown += DetailsDialog_HandleKey;
			mWarningTextBox.KeyDown += DetailsDialog_HandleKey;
			mExcludedListView.KeyDown += DetailsDialog_HandleKey;
			mOkButton.KeyDown += DetailsDialog_HandleKey;
			mOkButton2.KeyDown += DetailsDialog_HandleKey;
			mOptionsButton.Click += mOptionsButton_Click;
		}
		
		// // // // // //
		// Event Handlers
		// // // // // //
		void mOptionsButton_Click(object sender, EventArgs e)
		{
            ConverterOptionsDialog dlg = new ConverterOptionsDialog();
            
            if (dlg.ShowDialog() == DialogResult.OK)
	        	FormatConverter.ConversionOptions.UpdateFromOptionsDialog(dlg);
            dlg.Dispose();
		}
		
		public void SetNumberModified(int numberModified)
		{
			mModifiedFilesLabel.Text = Program.RString("FILES_TO_CHANGE") + " (" + numberModified.ToString() + ")";
		}
		
		public void SetNumberExcluded(int numberExcluded)
		{
			mExcludedFilesLabel.Text = Program.RString("FILES_EXCLUDED") + " (" + numberExcluded.ToString() + ")";
		}
		
		void DetailsDialog_HandleKey(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
				DialogResult = DialogResult.Cancel;

			else if (e.KeyCode == Keys.Enter)
				DialogResult = DialogResult.OK;
		}
		
		// // // // // //
		// Generated Code
		// // // // // //
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DetailsDialog));
			this.mOkButton = new System.Windows.Forms.Button();
			this.mCancelButton = new System.Windows.Forms.Button();
			this.mChangesListView = new System.Windows.Forms.ListView();
			this.mChangesListViewNameColumn = new System.Windows.Forms.ColumnHeader();
			this.mChangesListViewChangesColumn = new System.Windows.Forms.ColumnHeader();
			this.mWarningTextBox = new System.Windows.Forms.RichTextBox();
			this.mExcludedListView = new System.Windows.Forms.ListView();
			this.mExcludedListViewNameColumn = new System.Windows.Forms.ColumnHeader();
			this.mModifiedFilesLabel = new System.Windows.Forms.Label();
			this.mExcludedFilesLabel = new System.Windows.Forms.Label();
			this.mOptionsButton = new System.Windows.Forms.Button();
			this.mOkButton2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// mOkButton
			//
			this.mOkButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.mOkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.mOkButton.Location = new System.Drawing.Point(290, 398);
			this.mOkButton.Name = "mOkButton";
			this.mOkButton.Size = new System.Drawing.Size(75, 23);
			this.mOkButton.TabIndex = 2;
			this.mOkButton.Text = "OK_BUTTON";
			this.mOkButton.UseVisualStyleBackColor = true;
			//
			// mCancelButton
			//
			this.mCancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.mCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.mCancelButton.Location = new System.Drawing.Point(371, 398);
			this.mCancelButton.Name = "mCancelButton";
			this.mCancelButton.Size = new System.Drawing.Size(75, 23);
			this.mCancelButton.TabIndex = 3;
			this.mCancelButton.Text = "CANCEL_BUTTON";
			this.mCancelButton.UseVisualStyleBackColor = true;
			//
			// mChangesListView
			//
			this.mChangesListView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.mChangesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
									this.mChangesListViewNameColumn,
									this.mChangesListViewChangesColumn});
			this.mChangesListView.Location = new System.Drawing.Point(12, 29);
			this.mChangesListView.Name = "mChangesListView";
			this.mChangesListView.Size = new System.Drawing.Size(434, 191);
			this.mChangesListView.TabIndex = 4;
			this.mChangesListView.UseCompatibleStateImageBehavior = false;
			this.mChangesListView.View = System.Windows.Forms.View.Details;
			//
			// mChangesListViewNameColumn
			//
			this.mChangesListViewNameColumn.Text = "FILE_NAME";
			this.mChangesListViewNameColumn.Width = 270;
			//
			// mChangesListViewChangesColumn
			//
			this.mChangesListViewChangesColumn.Text = "CHANGES";
			this.mChangesListViewChangesColumn.Width = 150;
			//
			// mWarningTextBox
			//
			this.mWarningTextBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left 
									| System.Windows.Forms.AnchorStyles.Right;
			this.mWarningTextBox.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.mWarningTextBox.Location = new System.Drawing.Point(12, 332);
			this.mWarningTextBox.Name = "mWarningTextBox";
			this.mWarningTextBox.ReadOnly = true;
			this.mWarningTextBox.Size = new System.Drawing.Size(434, 60);
			this.mWarningTextBox.TabIndex = 5;
			this.mWarningTextBox.Text = "";
			//
			// mExcludedListView
			//
			this.mExcludedListView.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left 
									| System.Windows.Forms.AnchorStyles.Right;
			this.mExcludedListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
									this.mExcludedListViewNameColumn});
			this.mExcludedListView.Location = new System.Drawing.Point(12, 248);
			this.mExcludedListView.Name = "mExcludedListView";
			this.mExcludedListView.Size = new System.Drawing.Size(434, 78);
			this.mExcludedListView.TabIndex = 6;
			this.mExcludedListView.UseCompatibleStateImageBehavior = false;
			this.mExcludedListView.View = System.Windows.Forms.View.Details;
			//
			// mExcludedListViewNameColumn
			//
			this.mExcludedListViewNameColumn.Text = "FILE_NAME";
			this.mExcludedListViewNameColumn.Width = 420;
			//
			// mModifiedFilesLabel
			//
			this.mModifiedFilesLabel.AutoSize = true;
			this.mModifiedFilesLabel.Location = new System.Drawing.Point(12, 11);
			this.mModifiedFilesLabel.Name = "mModifiedFilesLabel";
			this.mModifiedFilesLabel.Size = new System.Drawing.Size(94, 13);
			this.mModifiedFilesLabel.TabIndex = 7;
			this.mModifiedFilesLabel.Text = "MODIFIED_FILES";
			//
			// mExcludedFilesLabel
			//
			this.mExcludedFilesLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.mExcludedFilesLabel.AutoSize = true;
			this.mExcludedFilesLabel.Location = new System.Drawing.Point(12, 230);
			this.mExcludedFilesLabel.Name = "mExcludedFilesLabel";
			this.mExcludedFilesLabel.Size = new System.Drawing.Size(100, 13);
			this.mExcludedFilesLabel.TabIndex = 8;
			this.mExcludedFilesLabel.Text = "EXCLUDED_FILES";
			//
			// mOptionsButton
			//
			this.mOptionsButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.mOptionsButton.Location = new System.Drawing.Point(12, 398);
			this.mOptionsButton.Name = "mOptionsButton";
			this.mOptionsButton.Size = new System.Drawing.Size(75, 23);
			this.mOptionsButton.TabIndex = 9;
			this.mOptionsButton.Text = "OPTIONS_BUTTON";
			this.mOptionsButton.UseVisualStyleBackColor = true;
			//
			// mOkButton2
			//
			this.mOkButton2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.mOkButton2.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.mOkButton2.Location = new System.Drawing.Point(371, 398);
			this.mOkButton2.Name = "mOkButton2";
			this.mOkButton2.Size = new System.Drawing.Size(75, 23);
			this.mOkButton2.TabIndex = 10;
			this.mOkButton2.Text = "OK_BUTTON";
			this.mOkButton2.UseVisualStyleBackColor = true;
			this.mOkButton2.Visible = false;
			//
			// DetailsDialog
			//
			this.AcceptButton = this.mOkButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(458, 432);
			this.ShowIcon = false;
			this.Controls.Add(this.mOptionsButton);
			this.Controls.Add(this.mExcludedFilesLabel);
			this.Controls.Add(this.mModifiedFilesLabel);
			this.Controls.Add(this.mExcludedListView);
			this.Controls.Add(this.mWarningTextBox);
			this.Controls.Add(this.mChangesListView);
			this.Controls.Add(this.mCancelButton);
			this.Controls.Add(this.mOkButton);
			this.Controls.Add(this.mOkButton2);
			this.MinimumSize = new System.Drawing.Size(200, 300);
			this.Name = "DetailsDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DETAILS_DIALOG_TITLE";
			this.ResumeLayout(false);
			this.PerformLayout();
	
		}
		
		// Designer Variables
		private System.ComponentModel.IContainer components = null;
		private Button mOkButton;
		private Button mCancelButton;
		private ListView mChangesListView;
		private ColumnHeader mChangesListViewNameColumn;
		private ColumnHeader mChangesListViewChangesColumn;
		private RichTextBox mWarningTextBox;
		private ListView mExcludedListView;
		private Label mModifiedFilesLabel;
		private Label mExcludedFilesLabel;
		private ColumnHeader mExcludedListViewNameColumn;
		private Button mOptionsButton;
		private Button mOkButton2;
	}
}
