// Stand-in for Care Suite's controls (the host program, not rebuilt here): plain Windows Forms
// controls with only the members that the Selftest plug-in calls.
namespace Nokia.CareSuite.UI.Controls
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The area a plug-in fills: its content panel above the host's button panel.
    /// </summary>
    public class PlugInArea : UserControl
    {
        #region Fields

        /// <summary>
        /// The panel that holds the plug-in's content.
        /// </summary>
        protected readonly Panel panel1;

        /// <summary>
        /// The panel for the host's buttons, at the bottom.
        /// </summary>
        protected readonly Panel careSuiteButtonPanel;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PlugInArea"/> class.
        /// </summary>
        public PlugInArea()
        {
            this.panel1 = new Panel { Dock = DockStyle.Fill, Padding = new Padding(40, 30, 40, 30) };
            this.careSuiteButtonPanel = new Panel { Dock = DockStyle.Bottom };
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.careSuiteButtonPanel);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the plug-in's name.
        /// </summary>
        public string PlugInName { get; set; }

        #endregion
    }

    /// <summary>
    /// Care Suite's panel.
    /// </summary>
    public class CareSuitePanel : Panel
    {
    }

    /// <summary>
    /// Care Suite's button.
    /// </summary>
    public class CareSuiteButton : Button
    {
    }

    /// <summary>
    /// The overview text of a plug-in, with a note shown as a warning.
    /// </summary>
    public class PlugInOverview : UserControl
    {
        #region Fields

        private readonly Label overviewLabel = new Label { Dock = DockStyle.Fill };

        private readonly Label noteLabel = new Label { Dock = DockStyle.Bottom, ForeColor = Color.DarkRed, Visible = false };

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PlugInOverview"/> class.
        /// </summary>
        public PlugInOverview()
        {
            this.Controls.Add(this.overviewLabel);
            this.Controls.Add(this.noteLabel);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the overview text.
        /// </summary>
        public string OverviewText
        {
            get { return this.overviewLabel.Text; }
            set { this.overviewLabel.Text = value; }
        }

        /// <summary>
        /// Sets the note text.
        /// </summary>
        public string NoteText
        {
            set { this.noteLabel.Text = value; }
        }

        /// <summary>
        /// Sets a value indicating whether the note shows as a warning.
        /// </summary>
        public bool WarningVisible
        {
            set { this.noteLabel.Visible = value; }
        }

        #endregion
    }

    /// <summary>
    /// The status of a running operation: a progress bar.
    /// </summary>
    public class PlugInStatus : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlugInStatus"/> class.
        /// </summary>
        public PlugInStatus()
        {
            this.ProgressBar = new ProgressBar { Dock = DockStyle.Top };
            this.Controls.Add(this.ProgressBar);
        }

        /// <summary>
        /// Gets the progress bar.
        /// </summary>
        public ProgressBar ProgressBar { get; private set; }
    }
}

namespace Nokia.CareSuite.UI.Controls.Buttons
{
    /// <summary>
    /// How a section's header behaves.
    /// </summary>
    public enum HeaderSectionStyle
    {
        Expandable
    }
}

namespace Nokia.CareSuite.UI.Controls.Plugin
{
    using System.Drawing;
    using System.Windows.Forms;

    using Nokia.CareSuite.UI.Controls.Buttons;

    /// <summary>
    /// A section with a header; clicking the header opens or closes the section's panel.
    /// </summary>
    public class Section : UserControl
    {
        #region Constants

        private const int InternalPanelHeight = 120;

        #endregion

        #region Fields

        private bool isExpanded;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Section"/> class.
        /// </summary>
        public Section()
        {
            this.Header = new SectionHeader { Dock = DockStyle.Top, Height = 17 };
            this.InternalPanel = new Panel { Dock = DockStyle.Fill, Visible = false };
            this.Header.Click += (sender, e) => this.IsExpanded = !this.IsExpanded;
            this.Controls.Add(this.InternalPanel);
            this.Controls.Add(this.Header);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the header.
        /// </summary>
        public SectionHeader Header { get; private set; }

        /// <summary>
        /// Gets the panel that the section opens and closes.
        /// </summary>
        public Panel InternalPanel { get; private set; }

        /// <summary>
        /// Gets or sets how the header behaves.
        /// </summary>
        public HeaderSectionStyle SectionStyle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the section is open.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return this.isExpanded;
            }

            set
            {
                this.isExpanded = value;
                this.InternalPanel.Visible = value;
                this.Height = this.Padding.Vertical + this.Header.Height + (value ? InternalPanelHeight : 0);
            }
        }

        #endregion
    }

    /// <summary>
    /// A section's header: its text over a line.
    /// </summary>
    public class SectionHeader : Label
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SectionHeader"/> class.
        /// </summary>
        public SectionHeader()
        {
            this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Gets or sets the colour of the line under the text.
        /// </summary>
        public Color LineColor { get; set; }

        /// <summary>
        /// Paints the text and the line under it.
        /// </summary>
        /// <param name="e">The paint data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var pen = new Pen(this.LineColor))
            {
                e.Graphics.DrawLine(pen, 0, this.Height - 1, this.Width, this.Height - 1);
            }
        }
    }
}

namespace Nokia.CareSuite.UI.Controls.Dialogs
{
    using System.Windows.Forms;

    /// <summary>
    /// A dialog shown while work runs.
    /// </summary>
    public class WorkerDialog : Form
    {
        /// <summary>
        /// Closes the dialog.
        /// </summary>
        public void CloseWorkerDialog()
        {
            this.Close();
        }
    }
}
