// Stand-in for OMSI, the phone service, and the phone behind it (a device, not rebuilt here): a
// simulated phone described by an XML file (see phone.xml), read each time the phone is asked.
// Only the members that the Selftest plug-in calls, plus Connect and Disconnect.
namespace Nokia.CareSuite.ProductAdaptation
{
    using System;

    using Nokia.Omsi;

    /// <summary>
    /// The phone service that the host hands to a plug-in.
    /// </summary>
    public interface IOmsi
    {
        /// <summary>
        /// Raised when the phone is connected or disconnected.
        /// </summary>
        event EventHandler<OmsiStateChangedEventArgs> StateChanged;

        /// <summary>
        /// Gets the number of the current connection.
        /// </summary>
        int ConnectionId { get; }

        /// <summary>
        /// Gets a value indicating whether a phone is connected.
        /// </summary>
        bool IsProductConnected { get; }

        /// <summary>
        /// Gets a value indicating whether the phone is ready.
        /// </summary>
        bool IsReady { get; }

        /// <summary>
        /// Gets the module that the phone's functions run on.
        /// </summary>
        /// <returns>The module.</returns>
        object GetModule();

        /// <summary>
        /// Gets the connection to the phone.
        /// </summary>
        /// <returns>The connection.</returns>
        Connection GetConnection();

        /// <summary>
        /// Gets the phone's information.
        /// </summary>
        /// <returns>The phone's information, read when asked.</returns>
        PhoneInfo GetPhoneInfo();
    }

    /// <summary>
    /// The state of the phone service.
    /// </summary>
    public sealed class OmsiState
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OmsiState"/> class.
        /// </summary>
        /// <param name="connectionId">The number of the connection.</param>
        /// <param name="isProductConnected">Whether a phone is connected.</param>
        /// <param name="isReady">Whether the phone is ready.</param>
        public OmsiState(int connectionId, bool isProductConnected, bool isReady)
        {
            this.ConnectionId = connectionId;
            this.IsProductConnected = isProductConnected;
            this.IsReady = isReady;
        }

        /// <summary>
        /// Gets the number of the connection.
        /// </summary>
        public int ConnectionId { get; private set; }

        /// <summary>
        /// Gets a value indicating whether a phone is connected.
        /// </summary>
        public bool IsProductConnected { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the phone is ready.
        /// </summary>
        public bool IsReady { get; private set; }
    }

    /// <summary>
    /// Data for <see cref="IOmsi.StateChanged"/>.
    /// </summary>
    public sealed class OmsiStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OmsiStateChangedEventArgs"/> class.
        /// </summary>
        /// <param name="oldState">The state before.</param>
        /// <param name="newState">The state now.</param>
        public OmsiStateChangedEventArgs(OmsiState oldState, OmsiState newState)
        {
            this.OldState = oldState;
            this.NewState = newState;
        }

        /// <summary>
        /// Gets the state before.
        /// </summary>
        public OmsiState OldState { get; private set; }

        /// <summary>
        /// Gets the state now.
        /// </summary>
        public OmsiState NewState { get; private set; }
    }

    /// <summary>
    /// The simulated phone: connected and ready while a phone file is given.
    /// </summary>
    public sealed class SimulatedPhone : IOmsi
    {
        #region Fields

        private Connection connection;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SimulatedPhone"/> class.
        /// </summary>
        /// <param name="phoneFile">The phone's file; null for no phone.</param>
        public SimulatedPhone(string phoneFile)
        {
            if (phoneFile != null)
            {
                this.connection = new Connection(phoneFile);
                this.ConnectionId = 1;
            }
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Raised when the phone is connected or disconnected.
        /// </summary>
        public event EventHandler<OmsiStateChangedEventArgs> StateChanged;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the number of the current connection.
        /// </summary>
        public int ConnectionId { get; private set; }

        /// <summary>
        /// Gets a value indicating whether a phone is connected.
        /// </summary>
        public bool IsProductConnected
        {
            get { return this.connection != null; }
        }

        /// <summary>
        /// Gets a value indicating whether the phone is ready.
        /// </summary>
        public bool IsReady
        {
            get { return this.connection != null; }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Connects the phone that a file describes.
        /// </summary>
        /// <param name="phoneFile">The phone's file.</param>
        public void Connect(string phoneFile)
        {
            this.ChangeConnection(new Connection(phoneFile));
        }

        /// <summary>
        /// Disconnects the phone.
        /// </summary>
        public void Disconnect()
        {
            this.ChangeConnection(null);
        }

        /// <summary>
        /// Gets the module that the phone's functions run on: the simulated phone itself.
        /// </summary>
        /// <returns>The module.</returns>
        public object GetModule()
        {
            return this;
        }

        /// <summary>
        /// Gets the connection to the phone.
        /// </summary>
        /// <returns>The connection.</returns>
        public Connection GetConnection()
        {
            return this.connection;
        }

        /// <summary>
        /// Gets the phone's information.
        /// </summary>
        /// <returns>The phone's information, read when asked.</returns>
        public PhoneInfo GetPhoneInfo()
        {
            return new PhoneInfo(this.connection);
        }

        #endregion

        #region Methods

        private OmsiState GetState()
        {
            return new OmsiState(this.ConnectionId, this.IsProductConnected, this.IsReady);
        }

        private void ChangeConnection(Connection newConnection)
        {
            OmsiState oldState = this.GetState();
            if (this.connection != null)
            {
                this.connection.Close();
            }

            this.connection = newConnection;
            if (newConnection != null)
            {
                this.ConnectionId++;
            }

            EventHandler<OmsiStateChangedEventArgs> handler = this.StateChanged;
            if (handler != null)
            {
                handler(this, new OmsiStateChangedEventArgs(oldState, this.GetState()));
            }
        }

        #endregion
    }
}

namespace Nokia.Omsi
{
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using System.Xml;

    using Nokia.Omsi.Data;

    /// <summary>
    /// A connection to the simulated phone: reads the phone's file while it is open.
    /// </summary>
    public sealed class Connection
    {
        #region Fields

        private readonly string phoneFile;

        private volatile bool closed;

        #endregion

        #region Constructors and Destructors

        internal Connection(string phoneFile)
        {
            this.phoneFile = phoneFile;
        }

        #endregion

        #region Methods

        internal void Close()
        {
            this.closed = true;
        }

        internal void ThrowIfClosed()
        {
            if (this.closed)
            {
                throw new IOException("The phone was disconnected.");
            }
        }

        internal XmlElement ReadPhone()
        {
            this.ThrowIfClosed();
            var document = new XmlDocument();
            document.Load(this.phoneFile);
            return document.DocumentElement;
        }

        #endregion
    }

    /// <summary>
    /// The phone's information, read asynchronously as a device answers.
    /// </summary>
    public sealed class PhoneInfo
    {
        #region Fields

        private readonly Connection connection;

        #endregion

        #region Constructors and Destructors

        internal PhoneInfo(Connection connection)
        {
            this.connection = connection;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Begins to read the phone's information; the callback runs on another thread.
        /// </summary>
        /// <param name="refresh">Whether to read again what was read before; the simulated phone always reads.</param>
        /// <param name="callback">Called when the read ends.</param>
        /// <param name="state">The caller's state.</param>
        /// <returns>The read.</returns>
        public IAsyncResult BeginRead(bool refresh, AsyncCallback callback, object state)
        {
            return AsyncOperation.Begin(this.Read, callback, state);
        }

        /// <summary>
        /// Ends a read and gives its result, or throws what failed it.
        /// </summary>
        /// <param name="refresh">As given to <see cref="BeginRead"/>.</param>
        /// <param name="asyncResult">The read.</param>
        /// <returns>The phone's information.</returns>
        public PhoneInformationResult EndRead(bool refresh, IAsyncResult asyncResult)
        {
            return AsyncOperation.End<PhoneInformationResult>(asyncResult);
        }

        #endregion

        #region Methods

        private PhoneInformationResult Read()
        {
            bool selftestSupported = this.connection.ReadPhone().GetAttribute("selftestSupported") == "true";
            return new PhoneInformationResult(new PhoneInformation(new SupportedFunctions(selftestSupported)));
        }

        #endregion
    }

    /// <summary>
    /// Data for the progress of a phone's operation.
    /// </summary>
    public sealed class ProgressEventArgs : EventArgs
    {
        internal ProgressEventArgs(int totalActionProgress)
        {
            this.TotalActionProgress = totalActionProgress;
        }

        /// <summary>
        /// Gets the progress of the whole operation, from 0 to 100.
        /// </summary>
        public int TotalActionProgress { get; private set; }
    }

    /// <summary>
    /// Runs an operation of the phone on another thread, in the Begin/End form.
    /// </summary>
    internal static class AsyncOperation
    {
        internal static IAsyncResult Begin<T>(Func<T> operation, AsyncCallback callback, object state)
        {
            Task<T> task = Task.Factory.StartNew(taskState => operation(), state);
            if (callback != null)
            {
                task.ContinueWith(finished => callback(finished));
            }

            return task;
        }

        internal static T End<T>(IAsyncResult asyncResult)
        {
            return ((Task<T>)asyncResult).GetAwaiter().GetResult();
        }
    }
}

namespace Nokia.Omsi.Data
{
    /// <summary>
    /// The result of reading the phone's information.
    /// </summary>
    public sealed class PhoneInformationResult
    {
        internal PhoneInformationResult(PhoneInformation phoneInformation)
        {
            this.PhoneInformation = phoneInformation;
        }

        /// <summary>
        /// Gets the phone's information.
        /// </summary>
        public PhoneInformation PhoneInformation { get; private set; }
    }

    /// <summary>
    /// The phone's information.
    /// </summary>
    public sealed class PhoneInformation
    {
        internal PhoneInformation(SupportedFunctions supportedFunctions)
        {
            this.SupportedFunctions = supportedFunctions;
        }

        /// <summary>
        /// Gets the functions that the phone supports.
        /// </summary>
        public SupportedFunctions SupportedFunctions { get; private set; }
    }

    /// <summary>
    /// The functions that the phone supports.
    /// </summary>
    public sealed class SupportedFunctions
    {
        internal SupportedFunctions(bool selftestSupported)
        {
            this.SelftestSupported = selftestSupported;
        }

        /// <summary>
        /// Gets a value indicating whether the phone runs self-tests.
        /// </summary>
        public bool SelftestSupported { get; private set; }
    }
}

namespace Nokia.Omsi.Module.v20
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Xml;

    /// <summary>
    /// The phone's self-tests.
    /// </summary>
    public sealed class PhoneSelfTest
    {
        #region Constants

        private const int PauseMilliseconds = 200;

        #endregion

        #region Fields

        private readonly Connection connection;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PhoneSelfTest"/> class.
        /// </summary>
        /// <param name="module">The module that the self-tests run on.</param>
        /// <param name="connection">The connection to the phone.</param>
        public PhoneSelfTest(object module, Connection connection)
        {
            this.connection = connection;
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Raised after each self-test.
        /// </summary>
        public event EventHandler<ProgressEventArgs> ProgressEvent;

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Begins to run the self-tests; the callback runs on another thread.
        /// </summary>
        /// <param name="callback">Called when the run ends.</param>
        /// <param name="state">The caller's state.</param>
        /// <returns>The run.</returns>
        public IAsyncResult BeginRun(AsyncCallback callback, object state)
        {
            return AsyncOperation.Begin(this.Run, callback, state);
        }

        /// <summary>
        /// Ends a run and gives its result, or throws what failed it.
        /// </summary>
        /// <param name="asyncResult">The run.</param>
        /// <returns>The result.</returns>
        public PhoneSelfTestResult EndRun(IAsyncResult asyncResult)
        {
            return AsyncOperation.End<PhoneSelfTestResult>(asyncResult);
        }

        #endregion

        #region Methods

        private PhoneSelfTestResult Run()
        {
            XmlElement selfTests = this.connection.ReadPhone()["SelfTests"];
            if (selfTests == null)
            {
                throw new InvalidDataException("The phone has no self-tests.");
            }

            int count = selfTests.ChildNodes.Count;
            for (int i = 1; i <= count; i++)
            {
                Thread.Sleep(PauseMilliseconds);
                EventHandler<ProgressEventArgs> handler = this.ProgressEvent;
                if (handler != null)
                {
                    handler(this, new ProgressEventArgs(100 * i / count));
                }
            }

            this.connection.ThrowIfClosed();
            XmlElement fullResult = new XmlDocument().CreateElement("SelfTestResult");
            fullResult.AppendChild(fullResult.OwnerDocument.ImportNode(selfTests, true));
            return new PhoneSelfTestResult(fullResult);
        }

        #endregion
    }

    /// <summary>
    /// The result of a self-test run.
    /// </summary>
    public sealed class PhoneSelfTestResult
    {
        internal PhoneSelfTestResult(XmlNode fullResult)
        {
            this.FullResult = fullResult;
        }

        /// <summary>
        /// Gets the whole result: one element with a child per self-test, its first attribute the
        /// test's name and its text "Passed" or not.
        /// </summary>
        public XmlNode FullResult { get; private set; }
    }
}
