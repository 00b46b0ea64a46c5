namespace SelftestHost
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Resources;
    using System.Windows.Forms;

    using Nokia.CareSuite;
    using Nokia.CareSuite.ProductAdaptation;
    using Nokia.CareSuite.Reporting.ActionReporting;
    using Nokia.RD.PlugIn.Attributes;

    /// <summary>
    /// Example host: does Care Suite's part for the Selftest plug-in and no more.
    /// </summary>
    public static class Program
    {
        #region Constants

        private const string PlugInAssemblyFile = "Nokia.CareSuite.PlugIns.OmsiSelftest.dll";

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Shows the plug-in with the simulated phone that the first argument's file describes;
        /// with no argument, no phone is connected.
        /// </summary>
        /// <param name="args">The phone's file, if any.</param>
        [STAThread]
        public static void Main(string[] args)
        {
            Application.Run(CreateWindow(new SimulatedPhone(args.FirstOrDefault()), new ConsoleActionReporting()));
        }

        /// <summary>
        /// Finds the plug-in in its assembly and puts it in a window titled and iconed from its
        /// feature; the plug-in is activated when the window is shown and deactivated when it closes.
        /// </summary>
        /// <param name="omsi">The phone service.</param>
        /// <param name="actionReporting">The action reporting service.</param>
        /// <returns>The window.</returns>
        public static Form CreateWindow(IOmsi omsi, IActionReporting actionReporting)
        {
            Assembly assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, PlugInAssemblyFile));
            Type plugInType = assembly.GetTypes().First(type => type.IsDefined(typeof(PlugInAttribute), false));
            var feature = plugInType.GetCustomAttribute<FeatureAttribute>();
            var resources = new ResourceManager(feature.ResourceType);
            var plugIn = (Control)Activator.CreateInstance(plugInType, omsi, actionReporting);
            var window = new Form
                {
                    Text = resources.GetString(feature.DisplayNameResource),
                    Icon = (Icon)resources.GetObject(feature.IconResource),
                    ClientSize = plugIn.Size
                };
            plugIn.Dock = DockStyle.Fill;
            window.Controls.Add(plugIn);
            window.Shown += (sender, e) => ((IActivatable)plugIn).Activate();
            window.FormClosed += (sender, e) => ((IActivatable)plugIn).Deactivate();
            return window;
        }

        #endregion
    }
}
