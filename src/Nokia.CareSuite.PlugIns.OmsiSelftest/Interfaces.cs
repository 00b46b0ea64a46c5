using System.Collections.Generic;
using Nokia.CareSuite.Reporting.ActionReporting;
using Nokia.Omsi.Module.v20;

namespace Nokia.CareSuite.PlugIns.OmsiSelftest
{
    /// <summary>
    /// Interface for Omsi Selftest feature.
    /// </summary>
    internal interface IOmsiSelftestModel : IActivatable
    {
        /// <summary>
        /// An <see cref="IActionReporting"/> property.
        /// </summary>
        IActionReporting ActionReporting { get; set; }

        /// <summary>
        /// A <see cref="PhoneSelfTest"/> property.
        /// </summary>
        PhoneSelfTest PhoneSelfTest { get; set; }

        /// <summary>
        /// Notifies when Self-Test Feature Support availability is changed.
        /// </summary>
        event System.EventHandler<SelfTestAvailableChangedEventArgs> SelfTestAvailableChanged;
    }

    /// <summary>
    /// Interface for Omsi Selftest Feature.
    /// </summary>
    internal interface IOmsiSelftestView
    {
        /// <summary>
        /// Displays self tests results.
        /// </summary>
        /// <param name="passedSelftestsNames"> List of passed selftests names.</param>
        /// <param name="failedSelftestsNames"> List of failed selftests names.</param>
        void DisplaySelftestsResults(List<TestName> passedSelftestsNames, List<TestName> failedSelftestsNames);

        /// <summary>
        /// Sets selftests controls availability.
        /// </summary>
        /// <param name="areSelftestsSupported">selftests availability indicator</param>
        void SetSelftestsControlsAvailability(bool areSelftestsSupported);

        /// <summary>
        /// Clears grid view rows.
        /// </summary>
        void ClearPreviousTestResults();

        /// <summary>
        /// Displays user about failure.
        /// </summary>
        /// <param name="message">message to inform user about failure</param>
        void InformUserAboutFailure(string message);

        /// <summary>
        /// Shows the progress dialog.
        /// </summary>
        /// <param name="phoneSelfTest"> <see cref="PhoneSelfTest"/> instance.</param>
        void ShowProgressDialog(PhoneSelfTest phoneSelfTest);
    }

    /// <summary>
    /// Represents a single self-test.
    /// </summary>
    public sealed class SelftestInfo
    {
        /// <summary>
        /// Name of the self-test
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Flag, indicating it the self-test passed or not.
        /// </summary>
        public Status TestStatus { get; set; }
    }

    /// <summary>
    /// Self test status.
    /// </summary>
    public enum Status
    {
        /// <summary>
        /// Failed is the first member, so it is the default value: a SelftestInfo whose TestStatus
        /// is never set reads as Failed, not Passed.
        /// </summary>
        Failed,
        /// <summary>
        /// Reordering these members changes which status an unset TestStatus takes, and changes any
        /// numeric value that is stored or compared.
        /// </summary>
        Passed
    }
}
