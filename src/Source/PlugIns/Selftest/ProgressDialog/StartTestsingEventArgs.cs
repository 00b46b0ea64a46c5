namespace Nokia.CareSuite.PlugIns.OmsiSelftest.ProgressDialog
{
    using System;

    /// <summary>
    /// Data for the Start testsing event.
    /// </summary>
    public sealed class StartTestsingEventArgs : EventArgs
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StartTestsingEventArgs"/> class.
        /// </summary>
        public StartTestsingEventArgs()
        {
        }

        #endregion
    }
}
