namespace Nokia.CareSuite.PlugIns.OmsiSelftest
{
    using System.Collections.Generic;

    using Nokia.CareSuite.Reporting.ActionReporting;

    /// <summary>
    /// Presenter for the Selftest feature.
    /// </summary>
    internal sealed class OmsiSelftestPresenter : IActivatable
    {
        #region Fields

        private readonly IOmsiSelftestModel model;

        private readonly IOmsiSelftestView view;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OmsiSelftestPresenter"/> class.
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        /// <param name="model">
        /// The model.
        /// </param>
        public OmsiSelftestPresenter(IOmsiSelftestView view, IOmsiSelftestModel model)
        {
            this.view = view;
            this.model = model;
            // Subscribed in the constructor, before Activate, so the event that model.Activate
            // raises synchronously is already received.
            this.model.SelfTestAvailableChanged += this.HandleModelAvailabilityChange;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The activate.
        /// </summary>
        public void Activate()
        {
            this.model.Activate();
        }

        /// <summary>
        /// Deactivates the feature.
        /// </summary>
        public void Deactivate()
        {
            this.model.Deactivate();
        }

        /// <summary>
        /// Displays the Selftests results.
        /// </summary>
        /// <param name="selftestsResults">
        /// The selftests results.
        /// </param>
        public void ProcessSelftestsResults(List<SelftestInfo> selftestsResults)
        {
            // Null means the run or the parsing of its result failed. An empty list is reported as
            // a completed run with no tests.
            if (selftestsResults == null)
            {
                this.view.InformUserAboutFailure(Properties.Resources.SelftestsFailureCommunicate);
                this.WriteToActionReporting(ActionStatus.Failed, "Selftests could not be finished");
            }
            else
            {
                var passedSelftestsNames = new List<TestName>();
                var failedSelftestsNames = new List<TestName>();

                for (int i = 0; i < selftestsResults.Count; i++)
                {
                    // Every status other than Passed is listed as failed.
                    if (selftestsResults[i].TestStatus == Status.Passed)
                    {
                        passedSelftestsNames.Add(new TestName { Name = selftestsResults[i].Name });
                    }
                    else
                    {
                        failedSelftestsNames.Add(new TestName { Name = selftestsResults[i].Name });
                    }
                }

                // Reported as Successful whenever a result list exists, even if some tests failed.
                // The status records that the run finished, not the test outcome.
                this.WriteToActionReporting(ActionStatus.Successful, "Selftests completed.");
                this.DisplaySelftestsResults(passedSelftestsNames, failedSelftestsNames);
            }
        }

        #endregion

        #region Methods

        internal void HandleSelftestsButtonClicked()
        {
            // Uses the PhoneSelfTest created on the last connected-and-ready state of the model.
            this.view.ShowProgressDialog(this.model.PhoneSelfTest);
        }

        private void InformUserAboutPhoneSelftestsSupport(bool areSelftestsSupported)
        {
            this.view.SetSelftestsControlsAvailability(areSelftestsSupported);
        }

        private void HandleModelAvailabilityChange(object sender, SelfTestAvailableChangedEventArgs e)
        {
            if (e.IsSelfTestAvailable)
            {
                this.InformUserAboutPhoneSelftestsSupport(true);
            }
            else
            {
                this.InformUserAboutPhoneSelftestsSupport(false);
                // Earlier results are cleared only when self tests become unavailable.
                this.view.ClearPreviousTestResults();
            }
        }

        private void DisplaySelftestsResults(
            List<TestName> passedSelftestsNames, 
            List<TestName> failedSelftestsNames)
        {
            this.view.DisplaySelftestsResults(passedSelftestsNames, failedSelftestsNames);
        }

        private void WriteToActionReporting(ActionStatus status, string message)
        {
            this.model.ActionReporting.Send(new ActionReport(OmsiSelftest.Properties.Resources.Feature_DisplayName, "Selftests", status, null, null, message));
        }

        #endregion
    }
}
