/*
 * Tracks whether the connected phone supports the selftest and reports it through
 * SelfTestAvailableChanged. Activate subscribes to the omsi state changes and then replays the
 * current state at once, so listeners get a first value without waiting for a change. When the
 * product is connected and ready, the handler starts an asynchronous phone info read and builds a
 * PhoneSelfTest, and the read's callback raises the event with the selftest-supported flag. In any
 * other state the event is raised with false. Deactivate only removes the subscription.
 */
namespace Nokia.CareSuite.PlugIns.OmsiSelftest
{
    using System;

    using Nokia.CareSuite.Diagnostics;
    using Nokia.CareSuite.ProductAdaptation;
    using Nokia.CareSuite.Reporting.ActionReporting;
    using Nokia.Omsi;
    using Nokia.Omsi.Data;
    using Nokia.Omsi.Module.v20;

    using OmsiStateChangedEventArgs =
        Nokia.CareSuite.ProductAdaptation.OmsiStateChangedEventArgs;

    /// <summary>
    /// Model for the Selftest.
    /// </summary>
    internal sealed class OmsiSelftestModel : IOmsiSelftestModel, IActivatable
    {
        #region Fields

        private readonly IOmsi omsi;

        /// <summary>
        /// Kept in a field so the asynchronous callback can call EndRead on the same object that
        /// began the read; it is replaced on each connected-and-ready state.
        /// </summary>
        private PhoneInfo phoneInfo;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OmsiSelftestModel"/> class.
        /// </summary>
        /// <param name="omsi">
        /// The omsi.
        /// </param>
        /// <param name="actionReporting">
        /// The action Reporting.
        /// </param>
        public OmsiSelftestModel(IOmsi omsi, IActionReporting actionReporting)
        {
            this.omsi = omsi;
            this.ActionReporting = actionReporting;
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Called when the supported status of the test is changed.
        /// </summary>
        public event EventHandler<SelfTestAvailableChangedEventArgs> SelfTestAvailableChanged;

        #endregion

        #region Explicit Interface Properties

        /// <summary>
        /// Gets or sets the action reporting.
        /// </summary>
        public IActionReporting ActionReporting { get; set; }

        /// <summary>
        /// Gets or sets the phone self test. It is used for showing the dialog.
        /// </summary>
        public PhoneSelfTest PhoneSelfTest { get; set; }

        #endregion

        #region Explicit Interface Methods

        /// <summary>
        /// The activate.
        /// </summary>
        public void Activate()
        {
            this.omsi.StateChanged += this.HandleOmsiStateChanged;
            var state = new OmsiState(this.omsi.ConnectionId, this.omsi.IsProductConnected, this.omsi.IsReady);
            // No old state exists at activation, so null is passed; the handler reads only
            // NewState.
            var args = new OmsiStateChangedEventArgs(null, state);
            this.HandleOmsiStateChanged(this.omsi, args);
        }

        /// <summary>
        /// The deactivate.
        /// </summary>
        public void Deactivate()
        {
            this.omsi.StateChanged -= this.HandleOmsiStateChanged;
        }

        #endregion

        #region Methods

        private PhoneSelfTest GetSelfTest()
        {
            return new PhoneSelfTest(this.omsi.GetModule(), this.omsi.GetConnection());
        }

        private void HandleOmsiStateChanged(object sender, OmsiStateChangedEventArgs e)
        {
            if (e.NewState.IsProductConnected && e.NewState.IsReady)
            {
                this.phoneInfo = this.omsi.GetPhoneInfo();
                this.phoneInfo.BeginRead(false, this.HandlePhoneInfoRead, null);
                // Assigned straight after starting the read, so PhoneSelfTest is set even when the
                // read later reports the selftest as unsupported or fails.
                this.PhoneSelfTest = this.GetSelfTest();
            }
            else
            {
                // Raised with false for every disconnected or not-ready state, including the
                // replay done by Activate.
                this.OnSelftestAvailableChanged(new SelfTestAvailableChangedEventArgs(false));
            }
        }

        private void HandlePhoneInfoRead(IAsyncResult asyncResult)
        {
            try
            {
                // Any failure in EndRead or in reading the result is only traced below, so no
                // availability event is raised for that read.
                PhoneInformationResult result = this.phoneInfo.EndRead(false, asyncResult);
                this.OnSelftestAvailableChanged(
                    new SelfTestAvailableChangedEventArgs(result.PhoneInformation.SupportedFunctions.SelftestSupported));
            }
            catch (Exception e)
            {
                Tracer<OmsiSelftestModel>.WriteError(e);
            }
        }

        private void OnSelftestAvailableChanged(SelfTestAvailableChangedEventArgs e)
        {
            // Copying to a local keeps the null check and the call on the same delegate even if a
            // handler is removed in between.
            EventHandler<SelfTestAvailableChangedEventArgs> handler = this.SelfTestAvailableChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion
    }
}
