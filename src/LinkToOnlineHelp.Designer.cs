namespace SequenceFileExplorer
{
    partial class LinkToOnlineHelp
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinkToOnlineHelp));
            this.mDescriptionLabel = new System.Windows.Forms.Label();
            this.mOnlineHelpButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // mDescriptionLabel
            // 
            this.mDescriptionLabel.AutoSize = true;
            this.mDescriptionLabel.Location = new System.Drawing.Point(12, 27);
            this.mDescriptionLabel.Name = "mDescriptionLabel";
            this.mDescriptionLabel.Size = new System.Drawing.Size(80, 13);
            this.mDescriptionLabel.TabIndex = 0;
            this.mDescriptionLabel.Text = "DESCRIPTION";
            // 
            // mOnlineHelpButton
            // 
            this.mOnlineHelpButton.Location = new System.Drawing.Point(245, 22);
            this.mOnlineHelpButton.Name = "mOnlineHelpButton";
            this.mOnlineHelpButton.Size = new System.Drawing.Size(103, 23);
            this.mOnlineHelpButton.TabIndex = 1;
            this.mOnlineHelpButton.Text = "ONLINE_HELP";
            this.mOnlineHelpButton.UseVisualStyleBackColor = true;
            // 
            // LinkToOnlineHelp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(360, 63);
            this.Controls.Add(this.mOnlineHelpButton);
            this.Controls.Add(this.mDescriptionLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "LinkToOnlineHelp";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "TITLE";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label mDescriptionLabel;
        private System.Windows.Forms.Button mOnlineHelpButton;
    }
}
