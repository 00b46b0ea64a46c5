namespace Nokia.CareSuite.PlugIns.OmsiSelftest.ProgressDialog
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using Nokia.CareSuite.UI.Controls;
    using Nokia.CareSuite.UI.Controls.Dialogs;
    using Nokia.Omsi.Module.v20;

    /// <summary>
    /// Selftest progress dialog.
    /// </summary>
    public sealed partial class OmsiSelftestProgressView : WorkerDialog, IOmsiSelftestProgressView
    {
        #region Fields

        private readonly OmsiSelftestProgressPresenter presenter;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OmsiSelftestProgressView"/> class.
        /// </summary>
        /// <param name="phoneSelfTest">
        /// The phone self test.
        /// </param>
        public OmsiSelftestProgressView(PhoneSelfTest phoneSelfTest)
        {
            // Controls must exist before the presenter is built, because the presenter can call
            // back into the view.
            this.InitializeComponent();
            this.presenter = new OmsiSelftestProgressPresenter(this, new OmsiSelftestProgressModel(phoneSelfTest));
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Updates the progress bar with the current percentage.
        /// </summary>
        /// <param name="currentPercentage">
        /// The current percentage.
        /// </param>
        public void UpdateProgress(int currentPercentage)
        {
            // Progress and finish events arrive on the self test callback thread. Invoke runs the
            // update on the UI thread and blocks the caller until it is done.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => this.UpdateProgress(currentPercentage)));
                return;
            }

            // ProgressBar.Value throws if it lies outside Minimum..Maximum when assigned. The
            // expected range is 0 to 100.
            this.selfTestStatus.ProgressBar.Value = currentPercentage;
            this.selfTestStatus.ProgressBar.Maximum = 100;
        }

        /// <summary>
        /// Close the worker dialog.
        /// </summary>
        public void CloseWorkerDialog()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.CloseWorkerDialog));
                return;
            }

            // Calls the WorkerDialog implementation directly. Calling this method again would
            // recurse.
            base.CloseWorkerDialog();
        }

        /// <summary>
        /// Gets the selftest results
        /// </summary>
        /// <returns>
        /// The self test progress result as a <see cref="List"/>.
        /// </returns>
        public List<SelftestInfo> GetSelftestsResults()
        {
            return this.presenter.GetSelftestsResults();
        }

        #endregion

        #region Explicit Interface Methods

        /// <summary>
        /// Shows the dialog modally.
        /// </summary>
        /// <returns>
        /// The <see cref="DialogResult"/>.
        /// </returns>
        DialogResult IOmsiSelftestProgressView.ShowDialog()
        {
            // Exposes the modal Form.ShowDialog through the view interface.
            return this.ShowDialog();
        }

        #endregion

        #region Methods

        private void OmsiSelftestProgressShow(object sender, EventArgs e)
        {
            // Testing starts on Shown, so the run begins only once the modal dialog is visible.
            // Closing it on completion returns control from ShowDialog.
            this.presenter.HandleProgressViewStartTesting(this, new StartTestsingEventArgs());
        }

        #endregion
    }
}
