namespace Nokia.CareSuite.PlugIns.OmsiSelftest.ProgressDialog
{
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Selftest progress dialog.
    /// </summary>
    public sealed partial class OmsiSelftestProgressView
    {
        #region Fields

        private IContainer components;

        private UI.Controls.PlugInStatus selfTestStatus;

        #endregion

        #region Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// Is true if managed resources should be disposed; otherwise is false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(OmsiSelftestProgressView));
            this.selfTestStatus = new UI.Controls.PlugInStatus();
            this.SuspendLayout();

            // 
            // selfTestStatus
            // 
            this.selfTestStatus.AutoSize = true;
            this.selfTestStatus.Dock = DockStyle.Bottom;
            this.selfTestStatus.Location = new System.Drawing.Point(0, 30);
            this.selfTestStatus.Name = "selfTestStatus";
            this.selfTestStatus.Padding = new Padding(10);
            this.selfTestStatus.Size = new System.Drawing.Size(344, 92);
            this.selfTestStatus.TabIndex = 2;

            // 
            // OmsiSelftestProgressView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(344, 122);
            this.Controls.Add(this.selfTestStatus);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "OmsiSelftestProgressView";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Selftests";
            this.Shown += this.OmsiSelftestProgressShow;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
