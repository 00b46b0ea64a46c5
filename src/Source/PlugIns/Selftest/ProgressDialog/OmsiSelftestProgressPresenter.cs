namespace Nokia.CareSuite.PlugIns.OmsiSelftest.ProgressDialog
{
    using System.Collections.Generic;

    /// <summary>
    /// Presenter for the selftest progress dialog.
    /// </summary>
    public sealed class OmsiSelftestProgressPresenter
    {
        #region Fields

        private readonly IOmsiSelftestProgressModel model;

        private readonly IOmsiSelftestProgressView view;

        private List<SelftestInfo> selftestsResults;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OmsiSelftestProgressPresenter"/> class.
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        /// <param name="model">
        /// The model.
        /// </param>
        public OmsiSelftestProgressPresenter(IOmsiSelftestProgressView view, IOmsiSelftestProgressModel model)
        {
            this.view = view;
            this.model = model;
            // The finished handler stays attached for the presenter's lifetime. The progress
            // handler is attached only while a run is going.
            this.model.SelfTestFinishedChanged += this.HandleModelSelftestsFinished;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The get selftests results.
        /// </summary>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        public List<SelftestInfo> GetSelftestsResults()
        {
            // Null until a run finishes, and also after a failed run.
            return this.selftestsResults;
        }

        /// <summary>
        /// The handle progress view start testing.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="args">
        /// The args.
        /// </param>
        public void HandleProgressViewStartTesting(object sender, StartTestsingEventArgs args)
        {
            // Attached before RunSelfTest so that no progress event is missed. It is detached
            // again in HandleModelSelftestsFinished.
            this.model.SelfTestProgressChanged += this.HandleSelftestProgressed;
            this.model.RunSelfTest();
        }

        #endregion

        #region Methods

        private void HandleModelSelftestsFinished(object sender, SelfTestsFinishedEventArgs e)
        {
            this.model.SelfTestProgressChanged -= this.HandleSelftestProgressed;
            // Results are stored before the dialog closes, so they are available once ShowDialog
            // returns.
            this.selftestsResults = e.TestResults;
            this.view.CloseWorkerDialog();
        }

        private void HandleSelftestProgressed(object sender, SelfTestProgressChangedEventArgs e)
        {
            this.view.UpdateProgress(e.ProgressPercentage);
        }

        #endregion
    }
}
