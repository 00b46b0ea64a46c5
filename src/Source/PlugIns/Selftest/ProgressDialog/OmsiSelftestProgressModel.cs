/*
 * Runs a phone selftest asynchronously and turns its XML result into a list of SelftestInfo.
 * RunSelfTest hooks the self test's progress events, which are forwarded as
 * SelfTestProgressChanged, and then begins the run with HandleSelfTestRun as the completion
 * callback. That callback parses the result and makes one entry for each child of the root
 * element. It names the entry from the child's first attribute and marks it Passed when the
 * child's text contains "passed" in any letter case. SelfTestFinishedChanged is raised from a
 * finally block, so it fires after every completed run, carrying the list or null.
 */
namespace Nokia.CareSuite.PlugIns.OmsiSelftest.ProgressDialog
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;

    using Nokia.CareSuite.Diagnostics;
    using Nokia.Omsi;
    using Nokia.Omsi.Data;
    using Nokia.Omsi.Module.v20;

    /// <summary>
    /// Model for the selftest progress dialog.
    /// </summary>
    public sealed class OmsiSelftestProgressModel : IOmsiSelftestProgressModel
    {
        #region Fields

        private readonly PhoneSelfTest phoneSelfTest;

        /// <summary>
        /// Replaced on each completion; null means no usable result, either because the root
        /// element was missing or because parsing threw.
        /// </summary>
        private List<SelftestInfo> testResults;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OmsiSelftestProgressModel"/> class.
        /// </summary>
        /// <param name="phoneSelfTest">
        /// The phone self test.
        /// </param>
        public OmsiSelftestProgressModel(PhoneSelfTest phoneSelfTest)
        {
            this.phoneSelfTest = phoneSelfTest;
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Called when the self test is finished.
        /// </summary>
        public event EventHandler<SelfTestsFinishedEventArgs> SelfTestFinishedChanged;

        /// <summary>
        /// Called when the progress of the selftest changes.
        /// </summary>
        public event EventHandler<SelfTestProgressChangedEventArgs> SelfTestProgressChanged;

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Runs the self test..
        /// </summary>
        public void RunSelfTest()
        {
            // Subscribed before BeginRun so that progress reported early in the run is not missed.
            this.phoneSelfTest.ProgressEvent += this.OnProgressChanged;
            this.phoneSelfTest.BeginRun(this.HandleSelfTestRun, null);
        }

        #endregion

        #region Methods

        private void HandleSelfTestRun(IAsyncResult asyncResult)
        {
            try
            {
                PhoneSelfTestResult result = this.phoneSelfTest.EndRun(asyncResult);
                // InnerXml leaves out the outer result element, so the parsed document's root is
                // its inner content; content without exactly one root element makes Load throw,
                // which ends in the catch with a null result.
                XmlReader reader = XmlReader.Create(new StringReader(result.FullResult.InnerXml));
                var xmlDocument = new XmlDocument();
                xmlDocument.Load(reader);
                this.testResults = new List<SelftestInfo>();
                if (xmlDocument.DocumentElement != null)
                {
                    int childnodesCount = xmlDocument.DocumentElement.ChildNodes.Count;
                    for (int i = 0; i < childnodesCount; i++)
                    {
                        var selftestInfo = new SelftestInfo();
                        XmlNode childNode = xmlDocument.DocumentElement.ChildNodes[i];
                        if (childNode == null)
                        {
                            // Any exception thrown inside the loop discards the partial list,
                            // because the catch sets testResults to null.
                            throw new InvalidOperationException("Child node not found or attributes are null");
                        }

                        XmlAttributeCollection xmlAttributes = childNode.Attributes;
                        // Non-element children such as text nodes have null Attributes, so a
                        // single such child makes the whole result null.
                        if (xmlAttributes == null)
                        {
                            throw new InvalidOperationException("Child node does not posess Arguments");
                        }

                        // The name is taken from the first attribute by position, whatever that
                        // attribute is called; an element with no attributes throws here.
                        selftestInfo.Name = xmlAttributes[0].InnerText;

                        // Example: inner text "Test PASSED" lowercases to "test passed", which
                        // contains "passed" and gives Passed; "Error" gives Failed.
                        selftestInfo.TestStatus =
                            childNode.InnerText.ToLower().Contains("passed")
                                ? Status.Passed
                                : Status.Failed;

                        this.testResults.Add(selftestInfo);
                    }
                }
                else
                {
                    // A missing root element is reported the same way as a failure, with null
                    // instead of an empty list.
                    this.testResults = null;
                }
            }
            catch (Exception exception)
            {
                this.testResults = null;
                Tracer<OmsiSelftestModel>.WriteError(exception);
            }
            finally
            {
                // The presenter closes the dialog when this event arrives, so raising it in
                // finally keeps the dialog from staying open after an error.
                this.OnSelfTestsFinishedChanged(new SelfTestsFinishedEventArgs(this.testResults));
            }
        }

        private void OnSelfTestsFinishedChanged(SelfTestsFinishedEventArgs e)
        {
            // Copying to a local keeps the null check and the invocation on the same delegate.
            EventHandler<SelfTestsFinishedEventArgs> handler = this.SelfTestFinishedChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnProgressChanged(object sender, ProgressEventArgs args)
        {
            // TotalActionProgress is passed on unchanged; the view uses it as the progress bar
            // value, with a maximum of 100.
            var progressEventArgs = new SelfTestProgressChangedEventArgs(args.TotalActionProgress);
            EventHandler<SelfTestProgressChangedEventArgs> handler = this.SelfTestProgressChanged;
            if (handler != null)
            {
                handler(this, progressEventArgs);
            }
        }

        #endregion
    }
}
