// Stand-in for Care Suite, the host program that loads plug-ins (not rebuilt here): the activation
// contract, the plug-in attributes, the tracer and the action reporting service, with only the
// members that the Selftest plug-in calls.
namespace Nokia.CareSuite
{
    /// <summary>
    /// A part that the host activates when it is shown and deactivates when it goes away.
    /// </summary>
    public interface IActivatable
    {
        /// <summary>
        /// Activates the part.
        /// </summary>
        void Activate();

        /// <summary>
        /// Deactivates the part.
        /// </summary>
        void Deactivate();
    }
}

namespace Nokia.RD.PlugIn.Attributes
{
    using System;

    /// <summary>
    /// Marks the class that the host creates as the plug-in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PlugInAttribute : Attribute
    {
    }

    /// <summary>
    /// Names the feature a plug-in gives and the resources of its display name and icon.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class FeatureAttribute : Attribute
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureAttribute"/> class.
        /// </summary>
        /// <param name="name">The feature's name.</param>
        /// <param name="resourceType">The resource class that holds the display name and the icon.</param>
        /// <param name="displayNameResource">The resource name of the display name.</param>
        /// <param name="iconResource">The resource name of the icon.</param>
        public FeatureAttribute(string name, Type resourceType, string displayNameResource, string iconResource)
        {
            this.Name = name;
            this.ResourceType = resourceType;
            this.DisplayNameResource = displayNameResource;
            this.IconResource = iconResource;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the feature's name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the resource class that holds the display name and the icon.
        /// </summary>
        public Type ResourceType { get; private set; }

        /// <summary>
        /// Gets the resource name of the display name.
        /// </summary>
        public string DisplayNameResource { get; private set; }

        /// <summary>
        /// Gets the resource name of the icon.
        /// </summary>
        public string IconResource { get; private set; }

        #endregion
    }

    /// <summary>
    /// Names the product adaptation a plug-in is written for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class FeatureImplementationAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureImplementationAttribute"/> class.
        /// </summary>
        /// <param name="name">The product adaptation's name.</param>
        public FeatureImplementationAttribute(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// Gets the product adaptation's name.
        /// </summary>
        public string Name { get; private set; }
    }
}

namespace Nokia.CareSuite.Diagnostics
{
    using System;

    /// <summary>
    /// Traces the errors of the class <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">The class that traces.</typeparam>
    public static class Tracer<T>
    {
        /// <summary>
        /// Writes an error out to the standard error stream.
        /// </summary>
        /// <param name="exception">The error.</param>
        public static void WriteError(Exception exception)
        {
            Console.Error.WriteLine("{0}: {1}: {2}", typeof(T).Name, exception.GetType().Name, exception.Message);
        }
    }
}

namespace Nokia.CareSuite.Reporting.ActionReporting
{
    using System;

    /// <summary>
    /// The outcome of a reported action.
    /// </summary>
    public enum ActionStatus
    {
        Successful,
        Failed
    }

    /// <summary>
    /// The service that records the actions a feature takes.
    /// </summary>
    public interface IActionReporting
    {
        /// <summary>
        /// Sends a report.
        /// </summary>
        /// <param name="report">The report.</param>
        void Send(ActionReport report);
    }

    /// <summary>
    /// A report of one action of a feature.
    /// </summary>
    public sealed class ActionReport
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionReport"/> class.
        /// </summary>
        /// <param name="feature">The feature's name.</param>
        /// <param name="action">The action.</param>
        /// <param name="status">The outcome.</param>
        /// <param name="product">The product; the plug-in gives none.</param>
        /// <param name="details">Further details; the plug-in gives none.</param>
        /// <param name="message">The message.</param>
        public ActionReport(string feature, string action, ActionStatus status, object product, object details, string message)
        {
            this.Feature = feature;
            this.Action = action;
            this.Status = status;
            this.Message = message;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the feature's name.
        /// </summary>
        public string Feature { get; private set; }

        /// <summary>
        /// Gets the action.
        /// </summary>
        public string Action { get; private set; }

        /// <summary>
        /// Gets the outcome.
        /// </summary>
        public ActionStatus Status { get; private set; }

        /// <summary>
        /// Gets the message.
        /// </summary>
        public string Message { get; private set; }

        #endregion
    }

    /// <summary>
    /// Action reporting that prints each report as one line.
    /// </summary>
    public sealed class ConsoleActionReporting : IActionReporting
    {
        /// <summary>
        /// Prints the report.
        /// </summary>
        /// <param name="report">The report.</param>
        public void Send(ActionReport report)
        {
            Console.WriteLine("{0} / {1}: {2}: {3}", report.Feature, report.Action, report.Status, report.Message);
        }
    }
}
