/*
 * Drives the Selftest plug-in end to end with xUnit. Each test writes a phone description to a
 * temporary XML file, builds a SimulatedPhone from it and opens the host window. It then pumps
 * Windows messages until the overview text, the run button and the result grids reach the expected
 * state. The test instance itself is passed into the window, so reports sent through
 * IActionReporting.Send collect in the reports list. xUnit creates one instance per test and calls
 * Dispose afterwards, closing the window and deleting the temporary files; the last theory drives
 * the progress model directly and never opens a window.
 */
namespace Nokia.CareSuite.PlugIns.OmsiSelftest.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    using Nokia.CareSuite.PlugIns.OmsiSelftest.ProgressDialog;
    using Nokia.CareSuite.PlugIns.OmsiSelftest.Properties;
    using Nokia.CareSuite.ProductAdaptation;
    using Nokia.CareSuite.Reporting.ActionReporting;
    using Nokia.CareSuite.UI.Controls;
    using Nokia.CareSuite.UI.Controls.Plugin;
    using Nokia.Omsi.Module.v20;

    using SelftestHost;

    using Xunit;

    /// <summary>
    /// The Selftest plug-in's features, run in the example host's window with the simulated phone;
    /// the test takes the reports that the plug-in sends.
    /// </summary>
    public sealed class OmsiSelftestTests : IActionReporting, IDisposable
    {
        #region Fields

        /// <summary>
        /// Filled by IActionReporting.Send in arrival order; Assert.Single requires exactly one
        /// report per run.
        /// </summary>
        private readonly List<ActionReport> reports = new List<ActionReport>();

        /// <summary>
        /// Temporary phone files created by PhoneFile, deleted in Dispose.
        /// </summary>
        private readonly List<string> files = new List<string>();

        /// <summary>
        /// Phone behind the open window, set by Open; tests connect and disconnect it to change the
        /// plug-in's availability.
        /// </summary>
        private SimulatedPhone phone;

        /// <summary>
        /// Stays null unless Open runs, so Dispose only closes it when a window was created.
        /// </summary>
        private Form window;

        #endregion

        #region Properties

        /// <summary>
        /// Find throws when no control, or more than one, carries the name plugInOverview.
        /// </summary>
        private string Overview
        {
            get { return this.Find<PlugInOverview>("plugInOverview").OverviewText; }
        }

        private Button RunTestsButton
        {
            get { return this.Find<Button>("selftestButton"); }
        }

        #endregion

        #region Public Methods and Operators

        [Fact]
        public void PlugInLoadsInTheHost()
        {
            this.Open(this.PhoneFile("<SelfTest name=\"ST_LCD_TEST\">Passed</SelfTest>"));

            Assert.Equal("Selftest", this.window.Text);
            Assert.Equal(Resources.Selftest.Size, this.window.Icon.Size);
            // The overview is updated after the window is shown, so it is polled rather than read
            // once.
            WaitFor(() => this.Overview == Resources.SelftestsAvailable);
            Assert.True(this.RunTestsButton.Enabled);
            Assert.Equal("Passed tests results", this.Find<Section>("passedSelftestsResultsSection").Header.Text);
            Assert.Equal("Failed tests results", this.Find<Section>("failedSelftestsResultsSection").Header.Text);
        }

        [Fact]
        public void AvailabilityFollowsThePhone()
        {
            string supportedPhone = this.PhoneFile("<SelfTest name=\"ST_LCD_TEST\">Passed</SelfTest>");
            // Phone file with selftestSupported="false" and no tests; supportedPhone is written
            // first so both reconnects reuse it.
            this.Open(this.PhoneFile(string.Empty, "false"));
            WaitFor(() => this.Overview == Resources.SelftestsNotAvailable);
            Assert.False(this.RunTestsButton.Enabled);

            this.phone.Connect(supportedPhone);
            WaitFor(() => this.Overview == Resources.SelftestsAvailable);
            Assert.True(this.RunTestsButton.Enabled);
            // Empty callback: the run completes without touching the dialog.
            this.RunTests(progressBar => { });
            Assert.Equal(new[] { "ST_LCD_TEST" }, this.Names("passedSelftestsNamesGridView"));

            this.phone.Disconnect();
            // These assertions run as soon as Disconnect returns, with no pumping, so overview,
            // button and passed grid must already be reset.
            Assert.Equal(Resources.SelftestsNotAvailable, this.Overview);
            Assert.False(this.RunTestsButton.Enabled);
            Assert.Empty(this.Names("passedSelftestsNamesGridView"));

            ((IActivatable)this.window.Controls[0]).Deactivate();
            // With the plug-in control deactivated, reconnecting must leave the button disabled
            // for a full half-second of pumping.
            this.phone.Connect(supportedPhone);
            Assert.False(Pump(() => this.RunTestsButton.Enabled, 500));
            Assert.Equal(Resources.SelftestsNotAvailable, this.Overview);
        }

        [Fact]
        public void RunShowsPassedAndFailedTests()
        {
            this.Open(this.PhoneFile(
                "<SelfTest name=\"ST_LCD_TEST\">Passed</SelfTest><SelfTest name=\"ST_CAMERA_TEST\">Failed</SelfTest>"
                + "<SelfTest name=\"ST_KEYBOARD_TEST\">Passed</SelfTest>"));
            WaitFor(() => this.RunTestsButton.Enabled && this.Overview == Resources.SelftestsAvailable);

            int progress = 0;
            this.RunTests(progressBar => progress = Math.Max(progress, progressBar.Value));

            Assert.InRange(progress, 1, 100);
            // Two Passed entries and one Failed entry turn the default headers into "2 Passed" and
            // "1 Failed"; grid rows keep the file's order.
            Assert.Equal("2 Passed", this.Find<Section>("passedSelftestsResultsSection").Header.Text);
            Assert.Equal("1 Failed", this.Find<Section>("failedSelftestsResultsSection").Header.Text);
            Assert.Equal(new[] { "ST_LCD_TEST", "ST_KEYBOARD_TEST" }, this.Names("passedSelftestsNamesGridView"));
            Assert.Equal(new[] { "ST_CAMERA_TEST" }, this.Names("failedSelftestsNamesGridView"));
            Assert.True(this.Find<Section>("failedSelftestsResultsSection").IsExpanded);
            ActionReport report = Assert.Single(this.reports);
            Assert.Equal(ActionStatus.Successful, report.Status);
            Assert.Equal("Selftest", report.Feature);
            Assert.Equal("Selftests completed.", report.Message);
        }

        /// <summary>
        /// The first case has an entry without a name attribute. The second disconnects the phone
        /// while the dialog is open. Both expect the communication-failure overview and one Failed
        /// report.
        /// </summary>
        [Theory]
        [InlineData("<SelfTest name=\"ST_LCD_TEST\">Passed</SelfTest><SelfTest>Passed</SelfTest>", false)]
        [InlineData("<SelfTest name=\"ST_LCD_TEST\">Passed</SelfTest><SelfTest name=\"ST_KEYBOARD_TEST\">Passed</SelfTest>", true)]
        public void FailedRunIsReported(string selfTests, bool disconnectDuringRun)
        {
            this.Open(this.PhoneFile(selfTests));
            WaitFor(() => this.Overview == Resources.SelftestsAvailable);

            this.RunTests(
                progressBar =>
                    {
                        // IsReady limits the disconnect to the first tick on which the phone is
                        // still ready.
                        if (disconnectDuringRun && this.phone.IsReady)
                        {
                            this.phone.Disconnect();
                        }
                    });

            Assert.Equal(Resources.SelftestsFailureCommunicate, this.Overview);
            ActionReport report = Assert.Single(this.reports);
            Assert.Equal(ActionStatus.Failed, report.Status);
            Assert.Equal("Selftests could not be finished", report.Message);
        }

        /// <summary>
        /// The first case expects an entry with only an id and uppercase PASSED to read as Passed,
        /// and "Not run" to read as Failed. An empty SelfTests element gives an empty list, which
        /// joins to "". A leading XML comment gives null results.
        /// </summary>
        [Theory]
        [InlineData("<SelfTest id=\"ST_LCD_TEST\">PASSED</SelfTest><SelfTest name=\"ST_CAMERA_TEST\" id=\"2\">Not run</SelfTest>", "ST_LCD_TEST:Passed ST_CAMERA_TEST:Failed")]
        [InlineData("", "")]
        [InlineData("<!-- no test --><SelfTest name=\"ST_LCD_TEST\">Passed</SelfTest>", null)]
        public async Task ProgressModelReadsTheResult(string selfTests, string expected)
        {
            var connectedPhone = new SimulatedPhone(this.PhoneFile(selfTests));
            var model = new OmsiSelftestProgressModel(new PhoneSelfTest(connectedPhone.GetModule(), connectedPhone.GetConnection()));
            var finished = new TaskCompletionSource<List<SelftestInfo>>();
            // SetResult throws if called twice, so a second finished notification would fail the
            // test.
            model.SelfTestFinishedChanged += (sender, e) => finished.SetResult(e.TestResults);

            model.RunSelfTest();

            List<SelftestInfo> results = await finished.Task;
            // Results flatten to "Name:Status" pairs joined by spaces; null stays null, so it is
            // told apart from an empty list.
            Assert.Equal(expected, results == null ? null : string.Join(" ", results.Select(result => result.Name + ":" + result.TestStatus)));
        }

        void IActionReporting.Send(ActionReport report)
        {
            this.reports.Add(report);
        }

        public void Dispose()
        {
            if (this.window != null)
            {
                this.window.Close();
            }

            this.files.ForEach(File.Delete);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Calls DoEvents about every 10 ms until the condition holds or the time is up. The
        /// condition is checked once more at the end, so it counts even if it turns true at the
        /// deadline; 500 ms allows roughly 50 rounds.
        /// </summary>
        private static bool Pump(Func<bool> until, int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!until() && watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }

            return until();
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Ten-second limit, so a stuck UI fails the test instead of hanging it.
            Assert.True(Pump(condition, 10000), "The condition was not met in time.");
        }

        /// <summary>
        /// Wraps the fragment, unescaped, in a Phone root; PhoneFile("", "false") writes &lt;Phone
        /// selftestSupported="false"&gt;&lt;SelfTests&gt;&lt;/SelfTests&gt;&lt;/Phone&gt;.
        /// </summary>
        private string PhoneFile(string selfTests, string selftestSupported = "true")
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, string.Format("<Phone selftestSupported=\"{0}\"><SelfTests>{1}</SelfTests></Phone>", selftestSupported, selfTests));
            this.files.Add(file);
            return file;
        }

        private void Open(string phoneFile)
        {
            // Overwrites phone and window, so each test calls it once at most.
            this.phone = new SimulatedPhone(phoneFile);
            this.window = Program.CreateWindow(this.phone, this);
            this.window.Show();
        }

        private T Find<T>(string name) where T : Control
        {
            // Searches nested controls too; Single throws if the name is missing or repeated.
            return (T)this.window.Controls.Find(name, true).Single();
        }

        private IEnumerable<object> Names(string gridName)
        {
            // Returns the value of each row's first cell, in grid order.
            return this.Find<DataGridView>(gridName).Rows.Cast<DataGridViewRow>().Select(row => row.Cells[0].Value);
        }

        /// <summary>
        /// Clicks "Run tests"; the progress dialog runs the tests and closes itself. While the
        /// dialog is open, <paramref name="whileOpen"/> is called with its progress bar now and then.
        /// </summary>
        private void RunTests(Action<ProgressBar> whileOpen)
        {
            // A Windows Forms timer raises Tick on the UI thread, so the handler can read the
            // dialog's progress bar. It is started before the click so ticks occur while the
            // dialog is open; the using block stops it once PerformClick returns.
            using (var timer = new System.Windows.Forms.Timer { Interval = 20 })
            {
                timer.Tick += (sender, e) =>
                    {
                        foreach (OmsiSelftestProgressView dialog in Application.OpenForms.OfType<OmsiSelftestProgressView>())
                        {
                            // The cast fails if the dialog has no control named selfTestStatus of
                            // type PlugInStatus.
                            whileOpen(((PlugInStatus)dialog.Controls["selfTestStatus"]).ProgressBar);
                        }
                    };
                timer.Start();
                this.RunTestsButton.PerformClick();
            }
        }

        #endregion
    }
}
