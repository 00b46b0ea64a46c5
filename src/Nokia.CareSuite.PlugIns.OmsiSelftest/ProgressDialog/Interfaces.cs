using System;
using System.Windows.Forms;

namespace Nokia.CareSuite.PlugIns.OmsiSelftest.ProgressDialog
{
    /// <summary>
    /// RunSelfTest starts a run. Progress is reported through SelfTestProgressChanged, and the
    /// final results through SelfTestFinishedChanged.
    /// </summary>
    public interface IOmsiSelftestProgressModel
    {
        /// <summary>
        /// Runs self test.
        /// </summary>
        void RunSelfTest();

        /// <summary>
        /// Notifies when 'self-test finished' statement is changed.
        /// </summary>
        event EventHandler<SelfTestsFinishedEventArgs> SelfTestFinishedChanged;

        /// <summary>
        /// Notifies when self-test progress percentage is changed.
        /// </summary>
        event EventHandler<SelfTestProgressChangedEventArgs> SelfTestProgressChanged;
    }

    /// <summary>
    /// ShowDialog is modal and returns only once the dialog is closed. CloseWorkerDialog is the
    /// call that ends it from code.
    /// </summary>
    public interface IOmsiSelftestProgressView
    {
        /// <summary>
        /// Shows dialog with self test progress.
        /// </summary>
        /// <returns><see cref="DialogResult"/> instance</returns>
        DialogResult ShowDialog();

        /// <summary>
        /// Updates dialog with provided current progress percentage value.
        /// </summary>
        /// <param name="currentPercentage">current progress percentage</param>
        void UpdateProgress(int currentPercentage);

        /// <summary>
        /// Closes dialog.
        /// </summary>
        void CloseWorkerDialog();
    }
}
