/*
 * WinForms plug-in area for running phone self-tests and showing which passed and which failed.
 * The constructor builds a model from the injected services and hands it, with this view, to a
 * presenter. Button clicks and activation go to that presenter, which calls back through the
 * IOmsiSelftestView methods. Most of those methods can be called off the UI thread, so they
 * re-enter themselves through Invoke before touching controls. ShowProgressDialog blocks on a
 * modal dialog and then passes that dialog's results back to the presenter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Nokia.CareSuite.PlugIns.OmsiSelftest.ProgressDialog;
using Nokia.CareSuite.ProductAdaptation;
using Nokia.CareSuite.Reporting.ActionReporting;
using Nokia.Omsi.Module.v20;
using Nokia.RD.PlugIn.Attributes;
using Resources = Nokia.CareSuite.PlugIns.OmsiSelftest.Properties.Resources;

namespace Nokia.CareSuite.PlugIns.OmsiSelftest
{
    /// <summary>
    /// Represents a selftest plugin area and operations on it.
    /// </summary>
    [PlugIn]
    [Feature("Selftest", typeof(Resources), "Feature_DisplayName", "Selftest")]
    [FeatureImplementation("OMSI")]
    public sealed class OmsiSelftestView : UI.Controls.PlugInArea, IOmsiSelftestView, IActivatable
    {
        /// <summary>
        /// Created once in the constructor with this view and a new model, so each view has its own
        /// presenter and model.
        /// </summary>
        private readonly OmsiSelftestPresenter presenter;

        private System.ComponentModel.IContainer components;
        private UI.Controls.CareSuitePanel testInformationPanel;
        private UI.Controls.CareSuitePanel testResultsPanel;
        private UI.Controls.Plugin.Section passedSelftestsResultsSection;
        private UI.Controls.Plugin.Section failedSelftestsResultsSection;
        private UI.Controls.CareSuiteButton selftestButton;
        private DataGridView passedSelftestsNamesGridView;
        private DataGridView failedSelftestsNamesGridView;
        private DataGridViewTextBoxColumn passedTestNameColumn;
        private DataGridViewTextBoxColumn failedTestNameColumn;
        private Panel runSelfTestsPanel;
        private UI.Controls.PlugInOverview plugInOverview;

        public OmsiSelftestView(IOmsi omsi, IActionReporting actionReporting)
        {
            // Runs first so every control exists before the presenter that holds this view is
            // built.
            InitializeComponent();
            PlugInName = Resources.Feature_DisplayName;

            IOmsiSelftestModel omsiSelftestModel = new OmsiSelftestModel(omsi, actionReporting);

            presenter = new OmsiSelftestPresenter(this, omsiSelftestModel);
        }

        /// <summary>
        /// Sets selftests controls availability.
        /// </summary>
        /// <param name="areSelftestsSupported">selftests availability indicator</param>
        public void SetSelftestsControlsAvailability(bool areSelftestsSupported)
        {
            // When called from another thread, the same method is re-run synchronously on the UI
            // thread and this call returns, so the body runs only on the thread that owns the
            // controls.
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)delegate { SetSelftestsControlsAvailability(areSelftestsSupported); });
                return;
            }

            // The button state and the overview text always change together, so a disabled button
            // comes with the not-available message.
            if (areSelftestsSupported)
            {
                selftestButton.Enabled = true;
                plugInOverview.OverviewText = Resources.SelftestsAvailable;
            }
            else
            {
                selftestButton.Enabled = false;
                plugInOverview.OverviewText = Resources.SelftestsNotAvailable;
            }
        }

        /// <summary>
        /// Shows the progress dialog.
        /// </summary>
        /// <param name="phoneSelfTest"> <see cref="PhoneSelfTest"/> instance.</param>
        public void ShowProgressDialog(PhoneSelfTest phoneSelfTest)
        {
            // ShowDialog is modal and returns only when the dialog closes. The results are read
            // before the using block disposes the dialog, then handed to the presenter. This
            // method has no InvokeRequired check.
            using (var progressView = new ProgressDialog.OmsiSelftestProgressView(phoneSelfTest))
            {
                progressView.ShowDialog();
                presenter.ProcessSelftestsResults(progressView.GetSelftestsResults());
            }
        }

        /// <summary>
        /// Displays self tests results.
        /// </summary>
        /// <param name="passedSelftestsNames"> List of passed selftests names.</param>
        /// <param name="failedSelftestsNames"> List of failed selftests names.</param>
        public void DisplaySelftestsResults(List<TestName> passedSelftestsNames, List<TestName> failedSelftestsNames)
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)delegate { DisplaySelftestsResults(passedSelftestsNames, failedSelftestsNames); });
                return;
            }

            // Each header shows a count followed by a resource text. For example, 3 passed and 1
            // failed give "3 " and "1 " before the passed and failed texts.
            passedSelftestsResultsSection.Header.Text = string.Format("{0} {1}", passedSelftestsNames.Count, Resources.SelftestsPassed);
            failedSelftestsResultsSection.Header.Text = string.Format("{0} {1}", failedSelftestsNames.Count, Resources.SelftestsFailed);
            
            // Only the failed section is opened automatically, so failures are visible at once.
            // The passed section keeps its current state, which is collapsed after
            // ClearPreviousTestResults.
            if (failedSelftestsNames.Count > 0)
            {
                failedSelftestsResultsSection.IsExpanded = true;
            }

            // FillResultGrid clears each grid first, so a repeated call replaces earlier rows
            // instead of adding to them.
            FillResultGrid(passedSelftestsNamesGridView, passedSelftestsNames);
            FillResultGrid(failedSelftestsNamesGridView, failedSelftestsNames);
        }

        /// <summary>
        /// Clears grid view rows.
        /// </summary>
        public void ClearPreviousTestResults()
        {
            if (InvokeRequired)
            {
                // A parameterless method, so the method group can be cast to MethodInvoker
                // directly.
                Invoke((MethodInvoker)ClearPreviousTestResults);
                return;
            }

            passedSelftestsNamesGridView.Rows.Clear();
            failedSelftestsNamesGridView.Rows.Clear();
            passedSelftestsResultsSection.IsExpanded = false;
            failedSelftestsResultsSection.IsExpanded = false;
        }

        /// <summary>
        /// Displays user about failure.
        /// </summary>
        /// <param name="message">message to inform user about failure</param>
        public void InformUserAboutFailure(string message)
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker) delegate { InformUserAboutFailure(message); });
                return;
            }
            // Writes the same overview text that SetSelftestsControlsAvailability sets, so
            // whichever call runs last decides the message shown.
            plugInOverview.OverviewText = message;
        }

        void IActivatable.Activate()
        {
            if (InvokeRequired)
            {
                // Activate is implemented explicitly, so the cast to IActivatable is needed to
                // name it as a delegate.
                Invoke((MethodInvoker)((IActivatable)this).Activate);
                return;
            }

            // The presenter is activated first. Then old results are removed and both headers go
            // back to their initial texts, dropping the counts written by DisplaySelftestsResults.
            presenter.Activate();
            ClearPreviousTestResults();
            passedSelftestsResultsSection.Header.Text = "Passed tests results";
            failedSelftestsResultsSection.Header.Text = "Failed tests results";
        }

        void IActivatable.Deactivate()
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)((IActivatable)this).Deactivate);
                return;
            }

            presenter.Deactivate();
        }

        private void HandleSelftestsButtonClicked(object sender, EventArgs e)
        {
            presenter.HandleSelftestsButtonClicked();
        }

        /// <summary>
        /// Adds one row per TestName, with the name in the first cell. An empty sequence leaves the
        /// grid empty.
        /// </summary>
        private void FillResultGrid(DataGridView gridView, IEnumerable<TestName> results)
        {
            gridView.Rows.Clear();

            foreach (var result in results)
            {
                var row = new DataGridViewRow();
                // Builds cells that match the grid's columns; without this the row has no cell at
                // index 0 to assign.
                row.CreateCells(gridView);

                row.Cells[0].Value = result.Name;

                gridView.Rows.Add(row);
            }
        }

        /// <summary>
        /// components can be null, because InitializeComponent never assigns it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. panel1 and careSuiteButtonPanel are inherited from PlugInArea. Both
        /// result sections dock to the top and start collapsed, the overview sits above them, and
        /// the run button docks right in a bottom panel, with its Click wired to
        /// HandleSelftestsButtonClicked.
        /// </summary>
        private void InitializeComponent()
        {
            testInformationPanel = new UI.Controls.CareSuitePanel();
            testResultsPanel = new UI.Controls.CareSuitePanel();
            failedSelftestsResultsSection = new UI.Controls.Plugin.Section();
            failedSelftestsNamesGridView = new DataGridView();
            failedTestNameColumn = new DataGridViewTextBoxColumn();
            passedSelftestsResultsSection = new UI.Controls.Plugin.Section();
            passedSelftestsNamesGridView = new DataGridView();
            passedTestNameColumn = new DataGridViewTextBoxColumn();
            plugInOverview = new UI.Controls.PlugInOverview();
            runSelfTestsPanel = new Panel();
            selftestButton = new UI.Controls.CareSuiteButton();
            panel1.SuspendLayout();
            testInformationPanel.SuspendLayout();
            testResultsPanel.SuspendLayout();
            failedSelftestsResultsSection.InternalPanel.SuspendLayout();
            failedSelftestsResultsSection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)failedSelftestsNamesGridView).BeginInit();
            passedSelftestsResultsSection.InternalPanel.SuspendLayout();
            passedSelftestsResultsSection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)passedSelftestsNamesGridView).BeginInit();
            runSelfTestsPanel.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.Controls.Add(testInformationPanel);
            panel1.Size = new Size(618, 335);
            // 
            // careSuiteButtonPanel
            // 
            careSuiteButtonPanel.Location = new Point(0, 363);
            careSuiteButtonPanel.Size = new Size(618, 55);
            // 
            // testInformationPanel
            // 
            testInformationPanel.BackColor = Color.White;
            testInformationPanel.Controls.Add(testResultsPanel);
            testInformationPanel.Controls.Add(plugInOverview);
            testInformationPanel.Controls.Add(runSelfTestsPanel);
            testInformationPanel.Dock = DockStyle.Fill;
            testInformationPanel.Location = new Point(40, 30);
            testInformationPanel.Name = "testInformationPanel";
            testInformationPanel.Size = new Size(538, 275);
            testInformationPanel.TabIndex = 1;
            // 
            // testResultsPanel
            // 
            testResultsPanel.BackColor = Color.White;
            testResultsPanel.Controls.Add(failedSelftestsResultsSection);
            testResultsPanel.Controls.Add(passedSelftestsResultsSection);
            testResultsPanel.Dock = DockStyle.Fill;
            testResultsPanel.Location = new Point(0, 62);
            testResultsPanel.Name = "testResultsPanel";
            testResultsPanel.Size = new Size(538, 173);
            testResultsPanel.TabIndex = 0;
            // 
            // failedSelftestsResultsSection
            // 
            failedSelftestsResultsSection.BackColor = Color.White;
            failedSelftestsResultsSection.Dock = DockStyle.Top;
            failedSelftestsResultsSection.Header.BackColor = Color.Transparent;
            failedSelftestsResultsSection.Header.Font = new Font("Nokia Standard Multiscript", 11.25f);
            failedSelftestsResultsSection.Header.ForeColor = SystemColors.ControlText;
            failedSelftestsResultsSection.Header.LineColor = Color.Black;
            failedSelftestsResultsSection.Header.Text = "Failed tests results";
            failedSelftestsResultsSection.InternalPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            failedSelftestsResultsSection.InternalPanel.BackColor = Color.Transparent;
            failedSelftestsResultsSection.InternalPanel.Controls.Add(failedSelftestsNamesGridView);
            failedSelftestsResultsSection.InternalPanel.Margin = new Padding(0);
            failedSelftestsResultsSection.InternalPanel.Name = "InternalPanel";
            failedSelftestsResultsSection.IsExpanded = false;
            failedSelftestsResultsSection.Location = new Point(0, 23);
            failedSelftestsResultsSection.Name = "failedSelftestsResultsSection";
            failedSelftestsResultsSection.Padding = new Padding(3);
            failedSelftestsResultsSection.RightToLeft = RightToLeft.No;
            failedSelftestsResultsSection.SectionStyle = UI.Controls.Buttons.HeaderSectionStyle.Expandable;
            failedSelftestsResultsSection.Size = new Size(538, 23);
            failedSelftestsResultsSection.TabIndex = 1;
            // 
            // failedSelftestsNamesGridView
            // 
            failedSelftestsNamesGridView.AllowUserToAddRows = false;
            failedSelftestsNamesGridView.AllowUserToDeleteRows = false;
            failedSelftestsNamesGridView.BackgroundColor = Color.White;
            failedSelftestsNamesGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            failedSelftestsNamesGridView.Columns.AddRange(new DataGridViewColumn[] { failedTestNameColumn });
            failedSelftestsNamesGridView.Dock = DockStyle.Fill;
            failedSelftestsNamesGridView.Location = new Point(0, 0);
            failedSelftestsNamesGridView.Name = "failedSelftestsNamesGridView";
            failedSelftestsNamesGridView.ReadOnly = true;
            failedSelftestsNamesGridView.RowHeadersVisible = false;
            failedSelftestsNamesGridView.Size = new Size(532, 0);
            failedSelftestsNamesGridView.TabIndex = 8;
            // 
            // failedTestNameColumn
            // 
            failedTestNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            failedTestNameColumn.HeaderText = "Test Name";
            failedTestNameColumn.Name = "failedTestNameColumn";
            failedTestNameColumn.ReadOnly = true;
            // 
            // passedSelftestsResultsSection
            // 
            passedSelftestsResultsSection.BackColor = Color.Transparent;
            passedSelftestsResultsSection.Dock = DockStyle.Top;
            passedSelftestsResultsSection.Header.BackColor = Color.Transparent;
            passedSelftestsResultsSection.Header.Font = new Font("Nokia Standard Multiscript", 11.25f);
            passedSelftestsResultsSection.Header.ForeColor = SystemColors.ControlText;
            passedSelftestsResultsSection.Header.LineColor = Color.Black;
            passedSelftestsResultsSection.Header.Text = "Passed tests results";
            passedSelftestsResultsSection.InternalPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            passedSelftestsResultsSection.InternalPanel.BackColor = Color.Transparent;
            passedSelftestsResultsSection.InternalPanel.Controls.Add(passedSelftestsNamesGridView);
            passedSelftestsResultsSection.InternalPanel.Margin = new Padding(0);
            passedSelftestsResultsSection.InternalPanel.Name = "InternalPanel";
            passedSelftestsResultsSection.IsExpanded = false;
            passedSelftestsResultsSection.Location = new Point(0, 0);
            passedSelftestsResultsSection.Name = "passedSelftestsResultsSection";
            passedSelftestsResultsSection.Padding = new Padding(3);
            passedSelftestsResultsSection.SectionStyle = UI.Controls.Buttons.HeaderSectionStyle.Expandable;
            passedSelftestsResultsSection.Size = new Size(538, 23);
            passedSelftestsResultsSection.TabIndex = 0;
            // 
            // passedSelftestsNamesGridView
            // 
            passedSelftestsNamesGridView.AllowUserToAddRows = false;
            passedSelftestsNamesGridView.AllowUserToDeleteRows = false;
            passedSelftestsNamesGridView.BackgroundColor = Color.White;
            passedSelftestsNamesGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            passedSelftestsNamesGridView.Columns.AddRange(new DataGridViewColumn[] { passedTestNameColumn });
            passedSelftestsNamesGridView.Dock = DockStyle.Fill;
            passedSelftestsNamesGridView.Location = new Point(0, 0);
            passedSelftestsNamesGridView.Name = "passedSelftestsNamesGridView";
            passedSelftestsNamesGridView.ReadOnly = true;
            passedSelftestsNamesGridView.RowHeadersVisible = false;
            passedSelftestsNamesGridView.Size = new Size(532, 0);
            passedSelftestsNamesGridView.TabIndex = 8;
            // 
            // passedTestNameColumn
            // 
            passedTestNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            passedTestNameColumn.HeaderText = "Test Name";
            passedTestNameColumn.Name = "passedTestNameColumn";
            passedTestNameColumn.ReadOnly = true;
            // 
            // plugInOverview
            // 
            plugInOverview.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            plugInOverview.BackColor = Color.Transparent;
            plugInOverview.Dock = DockStyle.Top;
            plugInOverview.Location = new Point(0, 0);
            plugInOverview.Margin = new Padding(0);
            plugInOverview.Name = "plugInOverview";
            plugInOverview.NoteText = "Some information here";
            plugInOverview.OverviewText = "Some information here";
            plugInOverview.Size = new Size(538, 62);
            plugInOverview.TabIndex = 6;
            plugInOverview.WarningVisible = false;
            // 
            // runSelfTestsPanel
            // 
            runSelfTestsPanel.Controls.Add(selftestButton);
            runSelfTestsPanel.Dock = DockStyle.Bottom;
            runSelfTestsPanel.Location = new Point(0, 235);
            runSelfTestsPanel.Name = "runSelfTestsPanel";
            runSelfTestsPanel.Size = new Size(538, 40);
            runSelfTestsPanel.TabIndex = 5;
            // 
            // selftestButton
            // 
            selftestButton.BackColor = Color.Transparent;
            selftestButton.Dock = DockStyle.Right;
            selftestButton.Location = new Point(461, 0);
            selftestButton.Name = "selftestButton";
            selftestButton.Size = new Size(77, 40);
            selftestButton.TabIndex = 0;
            selftestButton.Text = "Run tests";
            selftestButton.UseVisualStyleBackColor = true;
            selftestButton.Click += new EventHandler(HandleSelftestsButtonClicked);
            // 
            // OmsiSelftestView
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "OmsiSelftestView";
            Size = new Size(618, 418);
            panel1.ResumeLayout(false);
            testInformationPanel.ResumeLayout(false);
            testResultsPanel.ResumeLayout(false);
            failedSelftestsResultsSection.InternalPanel.ResumeLayout(false);
            failedSelftestsResultsSection.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)failedSelftestsNamesGridView).EndInit();
            passedSelftestsResultsSection.InternalPanel.ResumeLayout(false);
            passedSelftestsResultsSection.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)passedSelftestsNamesGridView).EndInit();
            runSelfTestsPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
