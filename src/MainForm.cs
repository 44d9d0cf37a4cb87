/*
 * Main window of a GPU load watchdog that talks to a USB serial device. A one-second timer runs
 * the same sequence on every tick. First SendData_Get_Json reads GPU and CPU sensors and advances
 * a load-based countdown state machine. Then SendData refreshes the sensors, services the serial
 * link and writes a periodic log block. Last, rebootCountdown counts down and may start a soft
 * reboot. Serial discovery starts one probe thread per port name, and ports that pass a byte
 * handshake join serialPortListOk. The UI thread and the probe threads share both port lists under
 * _lockListSerialPort, and probe threads change controls only through BeginInvoke.
 */
using OpenHardwareMonitor.WMI;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Serialization;
using OpenHardwareMonitor.Hardware;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using System.IO.Ports;
using System.Timers;

namespace OpenHardwareMonitor.GUI 
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Moves the mouse pointer to screen coordinates; used by LeftMouseClick.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool SetCursorPos(Int32 x, Int32 y);

        /// <summary>
        /// Injects mouse button events at the current pointer position; LeftMouseClick sends a left
        /// down followed by a left up.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern void mouse_event(Int32 dwFlags, Int32 dx, Int32 dy, Int32 cButtons, Int32 dwExtraInfo);

        /// <summary>
        /// Milliseconds since the system started, as a 64-bit count; UpTime turns it into a
        /// TimeSpan.
        /// </summary>
        [DllImport("kernel32")]
        private static extern ulong GetTickCount64();

        /// <summary>
        /// Passed to Computer and SystemTray but never loaded from or saved to disk in this class.
        /// </summary>
        public PersistentSettings settings;
        /// <summary>
        /// The persisted settings: loaded from the executable's path with a .cfg extension and
        /// written back by SaveConfiguration. It holds the user options and both reboot delays.
        /// </summary>
        public PersistentSettings settings2; 
        private UnitManager unitManager;
        /// <summary>
        /// Its Startup value seeds the auto-start checkbox, and IsAvailable decides whether that
        /// checkbox is shown.
        /// </summary>
        private StartupManager startupManager = new StartupManager();
        private Hardware.Computer computer;
        /// <summary>
        /// Passed to computer.Accept so that every sensor value is refreshed before it is read.
        /// </summary>
        private UpdateVisitor updateVisitor = new UpdateVisitor();       
        private SystemTray systemTray;        
        private UserOption startMinimized;
        private UserOption autoStart;
        private UserOption soundOn;
        private UserOption saveLog;
        /// <summary>
        /// Stays null on the platforms excluded in the constructor, so SendData checks it before
        /// calling Update.
        /// </summary>
        private WmiProvider wmiProvider;

        /*USB port input*/
        private List<Thread> serialPortList = new List<Thread>();
        /// <summary>
        /// Devices that passed the handshake, each with its open port. checkSerialPort writes to
        /// every entry on each tick, and rescanButton_Click clears the list.
        /// </summary>
        private List<checkSerialPort_obj> serialPortListOk = new List<checkSerialPort_obj>();
        /// <summary>
        /// Guards serialPortList and serialPortListOk, which the UI thread and the probe threads
        /// both change.
        /// </summary>
        private Object _lockListSerialPort = new Object();
        /// <summary>
        /// A plain re-entry flag, not a lock: checkSerialPort returns at once while it is set and
        /// clears it on each path out.
        /// </summary>
        private Boolean _lockSearchCheck = false;
        /// <summary>
        /// Makes the "Search USB Watchdog..." log line appear once per search phase. It is set
        /// again whenever a device is connected.
        /// </summary>
        private Boolean firstSearchCheck = true;
        /// <summary>
        /// Per-port record shared between the search code and its probe thread. serialPort is
        /// assigned only after a successful handshake.
        /// </summary>
        class checkSerialPort_obj
        {
            public String portName;
            public Thread myThread;
            public SerialPort serialPort;
            /// <summary>
            /// Counts sends to this port; checkSerialPort wraps it back to 0 once it reaches 22.
            /// </summary>
            public int requestCount;
        }
        /// <summary>
        /// One snapshot of the readings built by SendData_Get_Json. Despite its name,
        /// gpuTemperature holds a full text line per GPU: identifier, name, temperature, load and
        /// clocks.
        /// </summary>
        public class serialDataHash
        {
            public List<String> gpuTemperature;
            public int gpuCount;
            public int cpuLoad;
        }
        /// <summary>
        /// Set by the hard-reboot countdown or the hard "Now" button. It is consumed on the next
        /// checkSerialPort call, which clears it whether or not a device is connected.
        /// </summary>
        private Boolean rebootHardNow = false;
        /// <summary>
        /// Set by the soft-reboot countdown or the soft "Now" button; rebootCountdown acts on it in
        /// the same tick it is seen.
        /// </summary>
        private Boolean rebootSoftNow = false;
        /// <summary>
        /// Flipped on every search round, so the search label and the "not found" label take turns
        /// being shown while no device answers.
        /// </summary>
        private Boolean serialPortErrorSearch = true;
        /// <summary>
        /// Starts true so that the first send to a device also includes the sound byte.
        /// </summary>
        private Boolean soundOnChanged = true;
        /// <summary>
        /// Starts at 8, so SendData writes its first log block on the fourth tick and then one
        /// every 11 ticks.
        /// </summary>
        private int delayCount = 8;

        /// <summary>
        /// Runs once per tick on the UI thread. With at least one connected device it sends the
        /// current data to each device and drops ports that fail or are closed. Otherwise, if no
        /// probe threads are still running, it starts a fresh search with one thread per port name.
        /// </summary>
        private void checkSerialPort() {
            if (_lockSearchCheck) return;
            _lockSearchCheck = true;
            // A second snapshot, taken for the serial send. Calling it also advances the countdown
            // state machine again within the same tick.
            serialDataHash dataHash = SendData_Get_Json();
            Program.runCountTick++;
            // Keeps the shared tick counter bounded: after it passes 100 it restarts at 10, so
            // once it has wrapped it stays between 10 and 100.
            if (Program.runCountTick > 100) Program.runCountTick = 10;
            if (serialPortListOk.Count > 0)
            {
                firstSearchCheck = true;    //if find USB watchdog
                _lockSearchCheck = true;
                // Failed ports are collected here and removed after the loop, because
                // serialPortListOk cannot be changed while foreach walks it.
                List<checkSerialPort_obj> serialPortListDel = new List<checkSerialPort_obj>();           
                try
                {
                    foreach (checkSerialPort_obj sp in serialPortListOk)
                    {
                        try
                        {
                            SendData_start(sp.serialPort, dataHash);

                            sp.requestCount++;
                            // SendData_start closes a port whose first write fails, so a closed
                            // port here marks a device that has gone away.
                            if (!sp.serialPort.IsOpen)
                                serialPortListDel.Add(sp);

                            if (rebootHardNow)
                            {
                                // The byte 255 is written to each connected device once per
                                // hard-reboot request, after the normal data for this tick.
                                byte[] buff = { 255 };
                                try
                                {
                                    sp.serialPort.Write(buff, 0, buff.Length);
                                }
                                catch (Exception) { }
                            }

                            if (sp.requestCount >= 22) sp.requestCount = 0;                            
                        }
                        catch (Exception)
                        {
                            serialPortListDel.Add(sp);
                        }
                    }
                }
                catch (Exception) { }
                // For each dropped port: close it, end its thread, remove it from both lists, and
                // set the search flag so the next search round starts with the "not found" label.
                foreach (checkSerialPort_obj sp in serialPortListDel)
                {
                    try { sp.serialPort.Close(); }
                    catch (Exception) { }
                    try { sp.myThread.Abort(); }
                    catch (Exception) { }
                    lock (_lockListSerialPort)
                    {
                        serialPortListOk.Remove(sp);
                        serialPortList.Remove(sp.myThread);
                    }
                    serialPortErrorSearch = true;
                }
                serialPortListDel.Clear();
                _lockSearchCheck = false;
                // Clearing here means a hard-reboot request is sent at most once, to all devices
                // that are connected on this tick.
                rebootHardNow = false;
            }
            else
            { //search USB watchdog
                lock (_lockListSerialPort)
                {
                    // Probe threads from an earlier round are still running, so this round waits
                    // until all of them have removed themselves.
                    if (serialPortList.Count > 0)
                    {
                        _lockSearchCheck = false;
                        return;
                    }
                }

                serialPortErrorSearch = !serialPortErrorSearch; 

                rebootHardNow = false;
                if (firstSearchCheck) {
                    saveToLog("Search USB Watchdog...");
                    saveToLogSplitter();
                    firstSearchCheck = false;
                }
                lock (_lockListSerialPort)
                {
                    if (serialPortListOk.Count == 0)
                    {
                        serialPortSearchLabel.Visible = true;
                        serialPortErrorLabel.Visible = false;
                        serialPortOkLabel.Visible = false;
                        rescanButton.Visible = false;
                        buyNowButton.Visible = true;
                        connectPortNameLabel.Text = "";
                    }
                }
                // An empty list means no serial ports at all, so the labels are set directly here.
                // In that case the foreach below starts no threads.
                String[] ports = SerialPort.GetPortNames();
                if (ports.Length == 0)
                {       
                    if (serialPortErrorSearch)
                    {
                        serialPortSearchLabel.Visible = false;
                        serialPortErrorLabel.Visible = true;
                    }
                    else
                    {
                        serialPortSearchLabel.Visible = true;
                        serialPortErrorLabel.Visible = false;
                    }
                    serialPortOkLabel.Visible = false;
                    rescanButton.Visible = false;
                    buyNowButton.Visible = true;
                    connectPortNameLabel.Text = "";
                }
                foreach (var port in ports)
                {
                    // Each probe opens and tests its port on its own thread, so a slow or silent
                    // port cannot stall the timer tick.
                    Thread myThread = new Thread(checkSerialPort_start);
                    checkSerialPort_obj _sp = new checkSerialPort_obj();
                    _sp.portName = port;
                    _sp.myThread = myThread;
                    _sp.requestCount = 0;
                    lock (_lockListSerialPort)
                    {
                        // The thread is listed before it starts, so the check at the top of the
                        // search branch already sees it as in flight.
                        serialPortList.Add(myThread);
                    }
                    myThread.Start(_sp);
                }
                _lockSearchCheck = false;
            }
        }

        /// <summary>
        /// This probe runs on its own thread per port at 9600 baud. It writes 128 and expects
        /// exactly 3 bytes: 129, then 9 or 0, then 0 or 3. It then writes 227, 9 and expects
        /// exactly 2 bytes: 228 or 9, then 0. Each reply is awaited for up to the ReadTimeout
        /// before BytesToRead is checked.
        /// </summary>
        private void checkSerialPort_start(object obj)
        {
            // On success the port is left open and handed to serialPortListOk, and this thread
            // stays in serialPortList until checkSerialPort drops the port. On any failure the
            // port is closed and the thread removes itself; the last thread to leave shows the
            // search or error labels.
            checkSerialPort_obj _sp = (checkSerialPort_obj)obj;
            SerialPort checkingSerialPort = new SerialPort();
            checkingSerialPort.BaudRate = 9600;
            checkingSerialPort.Parity = Parity.None;
            checkingSerialPort.StopBits = StopBits.One;
            checkingSerialPort.DataBits = 8;
            checkingSerialPort.Handshake = Handshake.None;
            checkingSerialPort.PortName = _sp.portName;
            // These limits apply to Read and Write, and ReadTimeout also to the wait for each reply.
            checkingSerialPort.ReadTimeout = 3000;
            checkingSerialPort.WriteTimeout = 3000;

            Boolean portOpened = false;
            try 
            {
                // Fails when the port is missing or already in use; that path shows the labels and
                // ends the thread without sending anything.
                checkingSerialPort.Open();
                portOpened = true;
            }
            catch (Exception)
            {
                portOpened = false;
                lock (_lockListSerialPort)
                {
                    serialPortList.Remove(_sp.myThread);
                }
                lock (_lockListSerialPort)
                {
                    // Only the last probe thread to finish may show the failure labels, and only
                    // if no other probe has shown the OK label in the meantime.
                    if (serialPortList.Count == 0)
                    {
                        if (!serialPortOkLabel.Visible)
                        {
                            try
                            {
                                if (serialPortErrorSearch)
                                {
                                    serialPortSearchLabel.BeginInvoke((MethodInvoker)(() => serialPortSearchLabel.Visible = false));
                                    serialPortErrorLabel.BeginInvoke((MethodInvoker)(() => serialPortErrorLabel.Visible = true));
                                }
                                else
                                { 
                                    serialPortSearchLabel.BeginInvoke((MethodInvoker)(() => serialPortSearchLabel.Visible = true));
                                    serialPortErrorLabel.BeginInvoke((MethodInvoker)(() => serialPortErrorLabel.Visible = false));
                                }
                                serialPortOkLabel.BeginInvoke((MethodInvoker)(() => serialPortOkLabel.Visible = false));
                                rescanButton.BeginInvoke((MethodInvoker)(() => rescanButton.Visible = false));
                                buyNowButton.BeginInvoke((MethodInvoker)(() => buyNowButton.Visible = true));
                                connectPortNameLabel.BeginInvoke((MethodInvoker)(() => connectPortNameLabel.Text = ""));
                            }
                            catch (Exception) { }
                        }                       
                    }
                }                    
                    
                lock (_lockListSerialPort)
                {
                    try
                    {
                        // The probe ends by aborting its own thread. The lock is held so that no
                        // other code changes the lists during the abort.
                        _sp.myThread.Abort();
                    }
                    catch (Exception) { }
                }
                return;
            } 
            if (portOpened)
            {
                try
                {
                    byte[] buffGet = { 128 };
                    try
                    {
                        checkingSerialPort.Write(buffGet, 0, buffGet.Length);
                    }
                    catch (Exception) { }
                    // Polls every 50 ms until 3 bytes are waiting or ReadTimeout (3000 ms) has
                    // passed. With a full 3-second wait that is at most 60 sleeps.
                    for (int waited = 0; waited < checkingSerialPort.ReadTimeout && checkingSerialPort.BytesToRead < 3; waited += 50)
                        Thread.Sleep(50);
                    int recCount = checkingSerialPort.BytesToRead;
                    // Any other byte count, including extra bytes, fails the probe and falls
                    // through to close the port.
                    if (recCount == 3)
                    {
                        byte[] recBuff1 = new byte[recCount];
                        try
                        {
                            checkingSerialPort.Read(recBuff1, 0, recCount);
                        }
                        catch (Exception) { }

                        // Accepted first replies are 129 followed by 9 or 0, then 0 or 3. For
                        // example, 129, 9, 3 passes, while 129, 1, 0 fails on the second byte.
                        if ((recBuff1[0] == 129) && ((recBuff1[1] == 9) || (recBuff1[1] == 0)) && ((recBuff1[2] == 0) || (recBuff1[2] == 3)))
                        {
                            byte[] buffGet2 = { 227, 9 };
                            try
                            {
                                checkingSerialPort.Write(buffGet2, 0, buffGet2.Length);
                            }
                            catch (Exception) { }

                            for (int waited = 0; waited < checkingSerialPort.ReadTimeout && checkingSerialPort.BytesToRead < 2; waited += 50)
                                Thread.Sleep(50);
                            recCount = checkingSerialPort.BytesToRead;
                            // The second reply must be exactly two bytes; anything else fails the
                            // probe just as in the first step.
                            if (recCount == 2)
                            {
                                byte[] recBuff2 = new byte[recCount];
                                try
                                {
                                    checkingSerialPort.Read(recBuff2, 0, recCount);
                                }
                                catch (Exception) { }

                                if (((recBuff2[0] == 228) || (recBuff2[0] == 9)) && (recBuff2[1] == 0))
                                {
                                    // The device gets a full data send before it joins the list,
                                    // so its first delay byte does not wait for the next tick.
                                    serialDataHash dataHash = SendData_Get_Json();
                                    SendData_start(checkingSerialPort, dataHash);

                                    _sp.serialPort = checkingSerialPort;
                                    lock (_lockListSerialPort)
                                    {
                                        serialPortListOk.Add(_sp);
                                    }

                                    try
                                    {
                                        serialPortSearchLabel.BeginInvoke((MethodInvoker)(() => serialPortSearchLabel.Visible = false));
                                        serialPortErrorLabel.BeginInvoke((MethodInvoker)(() => serialPortErrorLabel.Visible = false));
                                        serialPortOkLabel.BeginInvoke((MethodInvoker)(() => serialPortOkLabel.Visible = true));
                                        rescanButton.BeginInvoke((MethodInvoker)(() => rescanButton.Visible = true));
                                        buyNowButton.BeginInvoke((MethodInvoker)(() => buyNowButton.Visible = false));
                                        // Only connected ports reach this point; the return below
                                        // skips closing the port and removing the thread from
                                        // serialPortList.
                                        connectPortNameLabel.BeginInvoke((MethodInvoker)(() => connectPortNameLabel.Text = "Connected: " + _sp.portName));

                                        saveToLog("Connected: " + _sp.portName);
                                        saveToLogSplitter();
                                    }
                                    catch (Exception) { }
                                    return;
                                }
                            }
                        }
                    }   
                    try
                    {
                        checkingSerialPort.Close();
                    }
                    catch (Exception) { }
                }
                catch (System.TimeoutException)
                {
                    try
                    {
                        checkingSerialPort.Close();
                    }
                    catch (Exception) { }
                }
            }

            lock (_lockListSerialPort)
            {
                serialPortList.Remove(_sp.myThread);
            }
            lock (_lockListSerialPort)
            {
                if (serialPortList.Count == 0)
                {
                    if (!serialPortOkLabel.Visible)
                    {
                        try
                        {
                            if (serialPortErrorSearch)
                            {
                                serialPortSearchLabel.BeginInvoke((MethodInvoker)(() => serialPortSearchLabel.Visible = false));
                                serialPortErrorLabel.BeginInvoke((MethodInvoker)(() => serialPortErrorLabel.Visible = true));
                            }
                            else
                            {
                                serialPortSearchLabel.BeginInvoke((MethodInvoker)(() => serialPortSearchLabel.Visible = true));
                                serialPortErrorLabel.BeginInvoke((MethodInvoker)(() => serialPortErrorLabel.Visible = false));
                            }
                            serialPortOkLabel.BeginInvoke((MethodInvoker)(() => serialPortOkLabel.Visible = false));
                            rescanButton.BeginInvoke((MethodInvoker)(() => rescanButton.Visible = false));
                            buyNowButton.BeginInvoke((MethodInvoker)(() => buyNowButton.Visible = true));
                            connectPortNameLabel.BeginInvoke((MethodInvoker)(() => connectPortNameLabel.Text = ""));
                        }
                        catch (Exception) { }
                    }                    
                }                
            }
            
            // Reached after every failed probe path, so each failing probe thread ends by aborting
            // itself.
            lock (_lockListSerialPort)
            {
                try
                {
                    _sp.myThread.Abort();
                }
                catch (Exception) { }
            }   
        }

        /// <summary>
        /// Builds the form and its services in an order the code relies on. saveLog must exist
        /// before rebootStopShow and the delay-bar handlers log anything, and systemTray must exist
        /// before rebootCountdown sets its icon. The timer is started early, but its ticks are only
        /// handled once the constructor has returned.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            
            settings = new PersistentSettings();
            settings2 = new PersistentSettings();
            // Settings are read from a file beside the executable, with .cfg replacing the .exe
            // extension. SaveConfiguration writes to the same path.
            settings2.Load(Path.ChangeExtension(Application.ExecutablePath, ".cfg"));
            
            unitManager = new UnitManager(settings2);
            BufferedGraphicsManager.Current.MaximumBuffer =
                Screen.PrimaryScreen.Bounds.Size;
            Font = SystemFonts.MessageBoxFont;

            // The hardware layer gets the in-memory settings object, not the one loaded from the
            // .cfg file.
            computer = new Hardware.Computer(settings);
            
            systemTray = new SystemTray(computer, settings, unitManager);
            // Tray commands are routed to the same handlers as the form's buttons;
            // StopStartCommand toggles watching exactly as the Start/Stop button does.
            systemTray.HideShowCommand += hideShowClick;
            systemTray.StopStartCommand += rebootStopButton_Click;
            systemTray.ShowLogCommand += showLogClick;
            systemTray.ExitCommand += exitClick;
            systemTray.BalloonTipClicked += forceFormShow;
            systemTray.IsMainIconEnabled = true;

            // For PlatformID.Unix and the raw value 128, no WMI provider is created.
            switch (Environment.OSVersion.Platform) {
                case PlatformID.Unix:
                case (PlatformID)128:
                    break;
                default:
                    wmiProvider = new WmiProvider(computer);
                    break;
            }

            computer.Open();
            timer.Enabled = true;

            soundOn = new UserOption("soundCheckBox", true, soundCheckBox, settings2);
            soundOn.Changed += (sender, e) => SaveConfiguration();

            saveLog = new UserOption("saveLogCheckBox", true, saveLogCheckBox, settings2);
            saveLog.Changed += (sender, e) => SaveConfiguration();

            startMinimized = new UserOption("startMinCheckbox", false, startMinCheckbox, 
                settings2);
            startMinimized.Changed += (sender, e) => SaveConfiguration();

            try
            {
                // Setting Value fires rebootSoftDelayBar_ValueChanged when the stored number
                // differs from the current one. TrackBar throws ArgumentOutOfRangeException for
                // values outside 1..20, and the catch then falls back to 3.
                rebootSoftDelayBar.Value = settings2.GetValue("rebootSoftDelay", 3);
            }
            catch (Exception)
            {
                rebootSoftDelayBar.Value = 3;
            }
            rebootSoftLabel.Text = rebootSoftDelayBar.Value.ToString() + " min.";
            // Countdowns are kept in seconds. For example, a 3-minute delay gives 180.
            rebootCountdownSoft = rebootSoftDelayBar.Value * 60;

            try
            {
                // The hard-delay fallback in the catch is 5, while the GetValue default here is
                // 15.
                rebootHardDelayBar.Value = settings2.GetValue("rebootHardDelay", 15);
            }
            catch (Exception)
            {
                rebootHardDelayBar.Value = 5;
            }
            rebootHardLabel.Text = rebootHardDelayBar.Value.ToString() + " min.";
            rebootCountdownHard = rebootHardDelayBar.Value * 60;
            // rebootStop is still false here, so this logs "Start Watching" and shows the Stop
            // button.
            rebootStopShow();

            autoStart = new UserOption(null, startupManager.Startup, startupCheckbox, 
                settings2);
            autoStart.Changed += (sender, e) => 
            {
                try
                {
                    startupManager.Startup = autoStart.Value;
                }
                catch (InvalidOperationException)
                {
                    MessageBox.Show("Updating the auto-startup option failed.", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // After a failed change, the checkbox is set back to the real startup state
                    // reported by startupManager.
                    autoStart.Value = startupManager.Startup;
                }
            };
          
            // Only CPU and GPU sensors are enabled; SendData_Get_Json reads only GPU and CPU
            // hardware.
            computer.MainboardEnabled = false;
            computer.NetworkEnabled = false;
            computer.CPUEnabled = true;
            computer.RAMEnabled = false;
            computer.GPUEnabled = true;
            computer.HDDEnabled = false;

            
            // Setting Checked fires the CheckedChanged handlers, which also set the unit and save
            // the configuration.
            celsiusRadioButton.Checked = unitManager.TemperatureUnit == TemperatureUnit.Celsius;
            fahrenheitRadioButton.Checked = !celsiusRadioButton.Checked;
            
            lock (_lockListSerialPort)
            {
                serialPortListOk.Clear();
            }

            // Fills in sensor values once before the first tick reads them.
            computer.Accept(updateVisitor);

            startupCheckbox.Visible = startupManager.IsAvailable;
            
            if (!startMinCheckbox.Checked)
                Show();
            // Reading Handle creates the window handle even when the form starts hidden, so
            // BeginInvoke calls from saveToLog and the probe threads have a handle to post to.
            IntPtr h = this.Handle;
            // At logoff or shutdown, hardware access is closed and settings are saved, because
            // FormClosed may not run then.
            Microsoft.Win32.SystemEvents.SessionEnded += (a, e) =>
            {
                computer.Close();
                SaveConfiguration();
            };
        }

        /// <summary>
        /// Safe to call from probe threads: the file append runs on the calling thread, while the
        /// text box update is posted to the UI thread. The log file name is relative, so it is
        /// resolved against the current directory.
        /// </summary>
        private void saveToLog(String text)
        {
            String timeStr = DateTime.Now.ToString();
            if (saveLog.Value)
            {
                System.IO.File.AppendAllText("WatchdogGPU.log", timeStr + " : " + text + Environment.NewLine);
            }
            try
            {
                // If no handle exists yet, BeginInvoke throws. The catch then drops the on-screen
                // line, but the file line has already been written.
                textDataBox.BeginInvoke((MethodInvoker)(() => textDataBox.AppendText(timeStr + " : " + text + Environment.NewLine)));
                textDataBox.BeginInvoke((MethodInvoker)(() => cutTextLog()));
            }
            catch (Exception) { }
        }

        private void saveToLogSplitter()
        {
            saveToLog("-----------------------------");
        }

        /// <summary>
        /// Keeps the on-screen log bounded. Once it passes 1000 lines, it keeps the 1000 lines that
        /// start at the second, which drops the oldest line. It then adds the trailing newline back
        /// and scrolls to the end.
        /// </summary>
        private void cutTextLog()
        {
            const int logMax = 1000;
            if (textDataBox.Lines.Length > logMax)
            {
                string[] lines = textDataBox.Text.Split(
                    new string[] { Environment.NewLine }, 
                    StringSplitOptions.None);
                textDataBox.Text = string.Join(Environment.NewLine, lines, 1, logMax);
                textDataBox.AppendText(Environment.NewLine);
                textDataBox.SelectionStart = textDataBox.Text.Length;
                textDataBox.ScrollToCaret();
            }
        }

        private void exitClick(Object sender, EventArgs e)
        {
            Close();           
        }

        /// <summary>
        /// Returns the highest temperature reading over all devices of a type and their
        /// sub-hardware. It starts from 0, so it returns 0 when no device or sensor exists and
        /// never returns a negative value.
        /// </summary>
        private float MaxTemp(OpenHardwareMonitor.Hardware.Computer computer, HardwareType type)
        {
            var devices = computer.Hardware.Where(x => x.HardwareType == type).ToArray();

            if (devices.Any())
            {
                float value = 0;
                foreach (IHardware device in devices)
                {
                    var temps = device.Sensors.Where(x => x.SensorType == SensorType.Temperature).ToArray();
                    if (temps.Any())
                    {
                        try
                        {
                            // Max throws if any matching sensor has no value; the catch then skips
                            // this device's own sensors. The sub-hardware loop below has no such
                            // catch.
                            var tempvalue = temps.Max(x => x.Value.Value);
                            value = Math.Max(tempvalue, value);
                        }
                        catch (Exception) { }
                    }

                    foreach (var subdevice in device.SubHardware)
                    {
                        temps = subdevice.Sensors.Where(x => x.SensorType == SensorType.Temperature).ToArray();

                        if (temps.Any())
                        {
                            var tempvalue = temps.Max(x => x.Value.Value);
                            value = Math.Max(tempvalue, value);
                        }
                    }
                }

                return value;
            }

            return 0;
        }

        /// <summary>
        /// Averages the named Load sensors per device, then averages across the devices that have
        /// them. For example, two CPUs with "CPU Total" at 40 and 60 give 50. With no match it
        /// returns 0.
        /// </summary>
        private float UsageInPercent(OpenHardwareMonitor.Hardware.Computer computer, HardwareType type, String Name)
        {
            int item_count = 0;
            float value = 0.0f;
            var devices = computer.Hardware.Where(device => device.HardwareType == type).ToArray();

            if (devices.Count() > 0)
            {
                foreach (IHardware device in devices)
                {
                    var temps = device.Sensors.Where(x => x.Name == Name && x.SensorType == SensorType.Load).ToArray();
                    
                    if (temps.Count() != 0 )
                    {
                        item_count += 1;
                        value += temps.Average(temp => temp.Value.Value);
                    }
                }
            }
            // Dividing by item_count rather than the device count means devices without the sensor
            // do not drag the average down.
            return item_count > 0 ? value / item_count : 0;
        }

        /// <summary>
        /// Sums every matching sensor across all devices of the type. It returns -1 when none
        /// match, which tells "no sensor" apart from a true sum of 0.
        /// </summary>
        private float HardwareTotalSum(OpenHardwareMonitor.Hardware.Computer computer, HardwareType type, String Name, SensorType sType)
        {
            float value = -1;
            var devices = computer.Hardware.Where(device => device.HardwareType == type).ToArray();

            if (devices.Count() > 0)
            {
                foreach (IHardware device in devices)
                {
                    var temps = device.Sensors.Where(x => x.Name == Name && x.SensorType == sType).ToArray();

                    if (temps.Count() > 0)
                    {
                        if (value < 0) value = 0;
                        value += temps.Sum(x => x.Value.Value);
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Highest matching sensor across devices. is_value picks between the current reading
        /// (true) and each sensor's recorded Max (false). It returns 0 when none match.
        /// </summary>
        private float HardwareMaxValue(OpenHardwareMonitor.Hardware.Computer computer, HardwareType type, String Name, SensorType sType, bool is_value)
        {
            float value = 0;
            var devices = computer.Hardware.Where(device => device.HardwareType == type).ToArray();

            if (devices.Count() > 0)
            {
                foreach (IHardware device in devices)
                {
                    var temps = device.Sensors.Where(x => x.Name == Name && x.SensorType == sType).ToArray();

                    if (temps.Count() > 0)
                    {
                        if (is_value)
                        {
                            var tempvalue = temps.Max(x => x.Value.Value);
                            value = Math.Max(tempvalue, value);
                        }                            
                        else 
                        {
                            var tempvalue = temps.Max(x => x.Max.Value);
                            value = Math.Max(tempvalue, value);
                        }
                    }                    
                    
                }
            }
            return value;
        }

        /// <summary>
        /// Same averaging as the named overload, but over every Load sensor of each device,
        /// whatever its name.
        /// </summary>
        private float UsageInPercent(OpenHardwareMonitor.Hardware.Computer computer, HardwareType type)
        {
            int item_count = 0;
            float value = 0.0f;
            var devices = computer.Hardware.Where(x => x.HardwareType == type).ToArray();

            if (devices.Count() > 0)
            {
                foreach (IHardware device in devices)
                {
                    var temps = device.Sensors.Where(x => x.SensorType == SensorType.Load).ToArray();
                    if (temps.Count() != 0 )
                    {
                        item_count += 1;
                        value += temps.Average(temp => temp.Value.Value);
                    }
                }
            }
            return item_count > 0 ? value / item_count : 0;
        }

        /// <summary>
        /// Called every tick after the snapshot is taken, so the snapshot logged here holds values
        /// from the update before this tick's Accept. Exceptions from checkSerialPort are swallowed
        /// so that the periodic log still runs.
        /// </summary>
        public void SendData(serialDataHash dataHash)
        {
            computer.Accept(updateVisitor);
            try
            {
                checkSerialPort();
            }
            catch (Exception) { }

            if (wmiProvider != null) wmiProvider.Update();

            // Combined with the ++ below, this fires on every 11th call. The unit handlers set
            // delayCount to 999 so that the next call logs at once.
            if (delayCount > 10)
            {
                delayCount = 0;
                SendData_show(dataHash);
            }
            delayCount++;
        }

        /// <summary>
        /// Writes one log block: uptime, CPU load, GPU count, then one line per GPU. The uptime
        /// part is in its own try so that a failure there does not stop the rest.
        /// </summary>
        public void SendData_show(serialDataHash dataHash)
        {
            try
            {
                TimeSpan uptime = UpTime();
                // For example, 2 days, 3 hours, 4 minutes and 5 seconds is written as "Uptime: 2d
                // 03:04:05".
                saveToLog(String.Format("Uptime: {0}d {1:d2}:{2:d2}:{3:d2}", uptime.Days, uptime.Hours, uptime.Minutes, uptime.Seconds));
                saveToLogSplitter();
            }
            catch (Exception) { };
            saveToLog("CPU load: " + dataHash.cpuLoad.ToString() + "%");
            saveToLog("GPU count: " + dataHash.gpuCount.ToString());
            saveToLogSplitter();
            //GPU Temperature & Clock
            if (dataHash.gpuTemperature.Count > 0)
            {
                foreach (String s in dataHash.gpuTemperature)
                {
                    saveToLog(s);
                }
                saveToLogSplitter();
            }
        }

        public static TimeSpan UpTime() {
            return TimeSpan.FromMilliseconds(GetTickCount64());
        }

        /// <summary>
        /// State 1 means high GPU load has been seen (armed); state 2 means load has since dropped
        /// and the countdowns are running.
        /// </summary>
        private int rebootCountdownGo = 0; //0 - Nothing, 1 - Ready, 2 - Count
        private int rebootCountdownSoft = 0;
        private int rebootCountdownHard = 0;
        /// <summary>
        /// Unix time in whole seconds at the last countdown step, used to subtract real elapsed
        /// time rather than counting ticks.
        /// </summary>
        private int rebootTimer = 0;
        /// <summary>
        /// Toggled by the Start/Stop button. While it is set, SendData_Get_Json does not arm the
        /// state machine from state 0.
        /// </summary>
        private Boolean rebootStop = false;

        /// <summary>
        /// Runs at the end of each tick and after settings changes. It sets the tray icon and label
        /// colours for the current state. In state 2 it subtracts the elapsed seconds and raises
        /// the reboot flags when a countdown goes below zero.
        /// </summary>
        private void rebootCountdown()
        {
            if (rebootCountdownGo == 1)
            {
                systemTray.SetIcon("smallicon.ico");
                rebootSoftCountdownLabel.ForeColor = Color.Green;
                rebootHardCountdownLabel.ForeColor = Color.Green;
            }
            else if (rebootCountdownGo == 2)
            {
                systemTray.SetIcon("smallicon_red.ico");
                rebootSoftCountdownLabel.ForeColor = Color.Red;
                rebootHardCountdownLabel.ForeColor = Color.Red;

                int timerNow = (int)DateTime.Now.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
                // Elapsed time is measured against the wall clock. For example, if rebootTimer was
                // 1000 and now is 1002, both countdowns drop by 2 even if ticks were delayed.
                rebootCountdownHard -= timerNow - rebootTimer;
                rebootCountdownSoft -= timerNow - rebootTimer;
                rebootTimer = (int)DateTime.Now.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;

                if (rebootCountdownHard < 0)
                {
                    saveToLog("#####################");
                    saveToLog("##### Hard Reboot! #####");
                    saveToLog("#####################");
                    saveToLogSplitter();
                    // After firing, the hard countdown restarts at 30 seconds, so a further
                    // request follows if the state stays at 2.
                    rebootCountdownHard = 30;
                    rebootHardNow = true;
                }
                if (rebootCountdownSoft < 0)
                {
                    saveToLog("#####################");
                    saveToLog("##### Soft Reboot! #####");
                    saveToLog("#####################");
                    saveToLogSplitter();
                    rebootCountdownSoft = 30;
                    rebootSoftNow = true;
                }
            }
            else
            {
                if (rebootStop)
                {
                    systemTray.SetIcon("smallicon_grey.ico");
                }
                else
                {
                    systemTray.SetIcon("smallicon_orange.ico");
                }

                rebootSoftCountdownLabel.ForeColor = SystemColors.ControlText;
                rebootHardCountdownLabel.ForeColor = SystemColors.ControlText;
            }
            rebootSoftCountdownLabel.Text = rebootCountdownSoft.ToString();
            rebootHardCountdownLabel.Text = rebootCountdownHard.ToString();

            if (rebootSoftNow) { 
                    // Starts an immediate forced restart of the machine through the system
                    // shutdown tool. The flag is cleared right after so the command is issued
                    // once.
                    Process.Start("shutdown.exe", "-f -r -t 0");
                    rebootSoftNow = false;
                }

        }

        /// <summary>
        /// Sends one tick's data to one device. First it writes the hard delay as a single byte;
        /// then, when needed, it writes a sound byte. It runs on the UI thread from checkSerialPort
        /// and on a probe thread after a successful handshake.
        /// </summary>
        public void SendData_start(SerialPort _serialPort, serialDataHash dataHash)
        {
            int rebootHardDelay = settings2.GetValue("rebootHardDelay", 15);
            // The delay bar's range of 1..20 gives bytes from 6 to 120; for example, 15 minutes
            // gives 90. Convert.ToByte throws OverflowException for a stored value above 42, since
            // 43 * 6 exceeds 255.
            byte send_number = Convert.ToByte(rebootHardDelay * 6);

            byte[] buff1 = { send_number };
            try
            {
                _serialPort.Write(buff1, 0, buff1.Length);
            }
            catch (Exception)
            {
                // A port that takes no byte is lost. Closing it lets checkSerialPort, which
                // drops a port that is not open, start the search again.
                _serialPort.Close();
            }

            Boolean updateSound = false;
            // While counting, a sound byte is added on even seconds below 10, on multiples of 10
            // below 60, and on multiples of 30 above that. For example, 900 qualifies but 905 does
            // not.
            if (rebootCountdownGo == 2)
            {
                if (rebootCountdownHard < 10)
                {
                    if (rebootCountdownHard % 2 == 0) updateSound = true;
                }
                else if (rebootCountdownHard < 60)
                {
                    if (rebootCountdownHard % 10 == 0) updateSound = true;
                }
                else
                {
                    if (rebootCountdownHard % 30 == 0) updateSound = true;
                }
            }
            if (soundOnChanged || updateSound)
            {
                // Byte 243 when the sound option is on, 244 when it is off.
                byte isSound = 243;
                if (!soundOn.Value) isSound = 244;
                byte[] buff2 = { isSound };
                try
                {
                    _serialPort.Write(buff2, 0, buff2.Length);
                }
                catch (Exception) { }
                if (updateSound && (rebootCountdownHard > 10))
                {
                        // Blocks the calling thread for half a second, then writes the delay byte
                        // and the sound byte again. This is done only while more than 10 seconds
                        // remain.
                        Thread.Sleep(500);
                        try
                        {
                            _serialPort.Write(buff1, 0, buff1.Length);
                        }
                        catch (Exception) { }
                        try
                        {
                            _serialPort.Write(buff2, 0, buff2.Length);
                        }
                        catch (Exception) { }
                }
                // Cleared after the first port that gets this send, so with several devices only
                // that one receives the sound byte triggered by a setting change.
                soundOnChanged = false;
            }
        }


        /// <summary>
        /// Builds a snapshot from the current sensor values and advances the countdown state
        /// machine from the highest GPU core load. It is called both by timer_Tick and inside
        /// checkSerialPort, so the state can advance twice per tick.
        /// </summary>
        public serialDataHash SendData_Get_Json()
        {
            serialDataHash dataHash = new serialDataHash();
            dataHash.gpuTemperature = new List<string>();
            dataHash.gpuCount = 0;
            dataHash.cpuLoad = 0;

            // The highest "GPU Core" Load percentage across NVIDIA and AMD cards.
            int gpuLoadMax = 0;

            //GPU sensor
            var gpuDevicesNV = computer.Hardware.Where(x => x.HardwareType == HardwareType.GpuNvidia).ToArray();
            if (gpuDevicesNV.Count() > 0)
            {
                foreach (IHardware gpuDevice in gpuDevicesNV)
                {
                    String tempStr = "";
                    String loadStr = "";
                    var sensors = gpuDevice.Sensors.Where(x => (x.Name == "GPU Core") && (x.SensorType == SensorType.Temperature)).ToArray();
                    foreach (var temp in sensors)
                    {
                        // Only the last matching sensor's value is kept. The value is converted to
                        // Fahrenheit when that unit is selected.
                        tempStr = String.Format("{0:d} °C", (int)temp.Value);
                        if (unitManager.TemperatureUnit == TemperatureUnit.Fahrenheit)
                        {
                            tempStr = String.Format("{0:D} °F", (int)UnitManager.CelsiusToFahrenheit((int)temp.Value));
                        }
                    }
                    sensors = gpuDevice.Sensors.Where(x => (x.Name == "GPU Core") && (x.SensorType == SensorType.Load)).ToArray();
                    foreach (var temp in sensors)
                    {
                        loadStr = temp.Value.ToString() + "%";
                        // Load values are truncated to int when stored; for example, 70.9 is
                        // stored as 70, which does not pass the later > 70 test.
                        if (temp.Value > gpuLoadMax) gpuLoadMax = (int)temp.Value;
                    }
                    sensors = gpuDevice.Sensors.Where(x => (x.Name == "GPU Core") && (x.SensorType == SensorType.Clock)).ToArray();
                    foreach (var temp in sensors)
                    {
                        loadStr += "; core: " + ((int)temp.Value).ToString();
                    }
                    sensors = gpuDevice.Sensors.Where(x => (x.Name == "GPU Memory") && (x.SensorType == SensorType.Clock)).ToArray();
                    foreach (var temp in sensors)
                    {
                        loadStr += "; memory: " + ((int)temp.Value).ToString();
                    }
                    // For example, a line might read as the identifier, then ": name; 65 °C; 40%;
                    // core: 1500; memory: 7000". Fields whose sensors are missing are left empty.
                    String addString = gpuDevice.Identifier + ": " + gpuDevice.Name + "; " + tempStr + "; " + loadStr;
                    dataHash.gpuTemperature.Add(addString);
                }
            }

            // The AMD loop builds its lines and updates gpuLoadMax exactly as the NVIDIA loop
            // above does.
            var gpuDevicesAMD = computer.Hardware.Where(x => x.HardwareType == HardwareType.GpuAti).ToArray();
            if (gpuDevicesAMD.Count() > 0)
            {
                foreach (IHardware gpuDevice in gpuDevicesAMD)
                {
                    String tempStr = "";
                    String loadStr = "";
                    var sensors = gpuDevice.Sensors.Where(x => (x.Name == "GPU Core") && (x.SensorType == SensorType.Temperature)).ToArray();
                    foreach (var temp in sensors)
                    {
                        tempStr = String.Format("{0:d} °C", (int)temp.Value);
                        if (unitManager.TemperatureUnit == TemperatureUnit.Fahrenheit)
                        {
                            tempStr = String.Format("{0:D} °F", (int)UnitManager.CelsiusToFahrenheit((int)temp.Value));
                        }
                    }
                    sensors = gpuDevice.Sensors.Where(x => (x.Name == "GPU Core") && (x.SensorType == SensorType.Load)).ToArray();
                    foreach (var temp in sensors)
                    {
                        loadStr = temp.Value.ToString() + "%";
                        if (temp.Value > gpuLoadMax) gpuLoadMax = (int)temp.Value;
                    }
                    sensors = gpuDevice.Sensors.Where(x => (x.Name == "GPU Core") && (x.SensorType == SensorType.Clock)).ToArray();
                    foreach (var temp in sensors)
                    {
                        loadStr += "; core: " + ((int)temp.Value).ToString();
                    }
                    sensors = gpuDevice.Sensors.Where(x => (x.Name == "GPU Memory") && (x.SensorType == SensorType.Clock)).ToArray();
                    foreach (var temp in sensors)
                    {
                        loadStr += "; memory: " + ((int)temp.Value).ToString();
                    }
                    String addString = gpuDevice.Identifier + ": " + gpuDevice.Name + "; " + tempStr + "; " + loadStr;
                    dataHash.gpuTemperature.Add(addString);
                }
            }

            dataHash.gpuCount = gpuDevicesNV.Count() + gpuDevicesAMD.Count();
            dataHash.cpuLoad = (int)UsageInPercent(computer, HardwareType.CPU, "CPU Total");

            if (rebootCountdownGo == 0 && rebootStop == false)
            {
                // Arms the watchdog once any GPU core load goes above 70 percent while watching is
                // on.
                if (gpuLoadMax > 70)
                {
                    rebootCountdownGo = 1;
                    saveToLog("######################");
                    saveToLog("##### Target detected #####");
                    saveToLog("######################");
                    saveToLogSplitter();
                }
            }
            else if (rebootCountdownGo == 1)
            {
                // Starts the countdown when load falls below 50 percent after being armed. Loads
                // between 50 and 70 leave the state unchanged.
                if (gpuLoadMax < 50)
                {
                    rebootCountdownGo = 2;
                    rebootTimer = (int)DateTime.Now.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
                    saveToLog("#####################");
                    saveToLog("#####        Alert!        #####");
                    saveToLog("#####################");
                    saveToLogSplitter();
                    // Shows the label of the shorter delay. For example, with 900 seconds hard and
                    // 180 soft, the soft label "3 min." is shown.
                    systemTray.ShowBalloonTip("Alert!\nTime to reboot: " + ((rebootCountdownHard > rebootCountdownSoft) ? rebootSoftLabel.Text : rebootHardLabel.Text));
                }
                // While armed, both countdowns are reset to full on every call, including the call
                // that moves to state 2, so counting starts from the full delays.
                rebootCountdownHard = rebootHardDelayBar.Value * 60;
                rebootCountdownSoft = rebootSoftDelayBar.Value * 60;
            }
            else if (rebootCountdownGo == 2)
            {
                // Load rising above 70 again cancels the countdown and returns to armed; the
                // countdowns are refilled on the next call in state 1.
                if (gpuLoadMax > 70)
                {
                    rebootCountdownGo = 1;
                    saveToLog("#####################");
                    saveToLog("##### Alert canceled #####");
                    saveToLog("#####################");
                    saveToLogSplitter();

                    systemTray.VisibleMainTray(false);
                    systemTray.VisibleMainTray(true);                    
                }
            }
            return dataHash;
        }
        
        private void timer_Tick(object sender, EventArgs e)
        {
            // Order matters: the snapshot and state change come first, then the serial and log
            // work, then the countdown that may reboot.
            serialDataHash dataHash = SendData_Get_Json();
            SendData(dataHash);
            rebootCountdown();
        }

        /// <summary>
        /// Writes settings2 to the .cfg file. Access-denied and I/O failures show a message box;
        /// other exceptions reach the caller.
        /// </summary>
        public void SaveConfiguration()
        {
            String applicationFilePath = Path.ChangeExtension(Application.ExecutablePath, ".cfg");
            try
            {
                settings2.Save(applicationFilePath);
            }
            catch (UnauthorizedAccessException)
            {
                MessageBox.Show("Access to the path '" + applicationFilePath + "' is denied. " + 
                                "The current settings could not be saved.", 
                                "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (IOException)
            {
                MessageBox.Show("The path '" + applicationFilePath + "' is not writeable. " + 
                                "The current settings could not be saved.", 
                                "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void MainForm_Load(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// The timer is stopped before the hardware is closed so no later tick reads closed
        /// sensors. Settings are saved before the tray is disposed.
        /// </summary>
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
                Visible = false; // hide form until program closes to remove "flicker"
                systemTray.IsMainIconEnabled = false;
                timer.Enabled = false;
                computer.Close();
                SaveConfiguration();
                systemTray.Dispose();
        }

        private void SysTrayHideShow()
        {
                this.Visible = !this.Visible;
                if (this.Visible)
                        this.Activate();
        }
        
        /// <summary>
        /// Moves the pointer to the given point. When isClick is true it also presses and releases
        /// the left button there.
        /// </summary>
        public static void LeftMouseClick(int xpos, int ypos, bool isClick)
        {
            SetCursorPos(xpos, ypos);
            int MOUSEEVENTF_LEFTDOWN = 0x02;
            int MOUSEEVENTF_LEFTUP = 0x04;
            if (isClick)
            {
                mouse_event(MOUSEEVENTF_LEFTDOWN, xpos, ypos, 0, 0);
                mouse_event(MOUSEEVENTF_LEFTUP, xpos, ypos, 0, 0);
            }
        }

        /// <summary>
        /// Raises the form after a balloon tip click. It makes the form topmost for a moment, sends
        /// a synthetic click 50 pixels right and 5 down from its top-left corner, moves the pointer
        /// back without clicking, then restores the topmost setting.
        /// </summary>
        private void forceFormShow(object sender, System.EventArgs e)
        {
            this.Visible = true;
            Boolean isTopMost = this.TopMost;
            this.TopMost = true;
            int xCursor = Cursor.Position.X;
            int yCursor = Cursor.Position.Y;
            LeftMouseClick(this.Location.X + 50, this.Location.Y + 5, true);
            LeftMouseClick(xCursor, yCursor, false);
            this.Activate();
            this.TopMost = isTopMost;
            rebootStopButton.Focus();
        }

        protected override void WndProc(ref Message m)
        {
            // 0x0112 is WM_SYSCOMMAND. Minimize and close requests are not passed to base.WndProc,
            // so only Close() from exitClick actually closes the form.
            if (m.Msg == 0x0112 && m.WParam.ToInt64() == 0xF020L)
            {
                // user has clicked the minimise button, so we hide to the tray instead
                SysTrayHideShow();
            }
            else if (m.Msg == 0x0112 && m.WParam.ToInt64() == 0xF060L)
            {
                // This is the user clicking the close button, so we want to hide instead.
                SysTrayHideShow();
            }
            else
                base.WndProc(ref m);
        }
        
        private void hideShowClick(Object sender, EventArgs e)
        {
                SysTrayHideShow();
        }
        
        private void showLogClick(Object sender, EventArgs e)
        {
            try
            {
                // Opens the log through the shell's file association, using the same relative name
                // that saveToLog writes to.
                System.Diagnostics.Process.Start("WatchdogGPU.log");
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }       

        /// <summary>
        /// Closes every connected port and empties both lists. The next tick then finds no devices
        /// and no probe threads and starts a new search.
        /// </summary>
        private void rescanButton_Click(object sender, EventArgs e)
        {
            rescanButton.Visible = false;
            lock (_lockListSerialPort)
            {
                try
                {
                    foreach (var sp in serialPortListOk)
                    {
                        try { sp.serialPort.Close(); }
                        catch (Exception) { }
                        try { sp.myThread.Abort(); }
                        catch (Exception) { }
                    }
                    serialPortList.Clear();
                    serialPortListOk.Clear();
                }
                catch (Exception) { }
            }
        }

        private void buyNowButton_Click(object sender, EventArgs e)
        {
            // Opens a web page in the shell's default handler.
            System.Diagnostics.Process.Start("https://www.vendor.example/watchdog_buy.html");
        }

        /// <summary>
        /// The handler does not read Checked. CheckedChanged also fires when a radio button is
        /// cleared, so switching units runs both handlers.
        /// </summary>
        private void celsiusRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            unitManager.TemperatureUnit = TemperatureUnit.Celsius;
            // A value above 10 makes the next SendData log a block at once, so the new unit shows
            // up without waiting.
            delayCount = 999;
            SaveConfiguration();
        }

        private void fahrenheitRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            unitManager.TemperatureUnit = TemperatureUnit.Fahrenheit;
            delayCount = 999;
            SaveConfiguration();
        }

        private void soundCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Asks SendData_start to send the sound byte on its next call, as 243 or 244 depending
            // on the checkbox.
            soundOnChanged = true;
        }

        private void rebootDelayCombobox_SelectedIndexChanged(object sender, EventArgs e)
        {
            
        }

        private void rebootHardButton_Click(object sender, EventArgs e)
        {
            rebootHardLabel.Focus();
            DialogResult Result = MessageBox.Show("Reboot ??", "Hard Reboot", MessageBoxButtons.YesNo);

            if (Result == DialogResult.Yes)
            {
                // Sent as byte 255 on the next tick only if a device is connected; the search
                // branch of checkSerialPort clears the flag otherwise.
                rebootHardNow = true;
            }
        }

        private void rebootSoftButton_Click(object sender, EventArgs e)
        {
            rebootHardLabel.Focus();
            DialogResult Result = MessageBox.Show("Reboot ??", "Soft Reboot", MessageBoxButtons.YesNo);

            if (Result == DialogResult.Yes)
            {
                // rebootCountdown sees this on the next tick and starts the restart.
                rebootSoftNow = true;
            }
        }

        /// <summary>
        /// Refreshes both minute labels and refills both countdowns, in seconds, from the bars. For
        /// example, a bar at 5 gives 300.
        /// </summary>
        private void rebootValuesLabel()
        {
            rebootHardLabel.Text = rebootHardDelayBar.Value.ToString() + " min.";
            rebootSoftLabel.Text = rebootSoftDelayBar.Value.ToString() + " min.";
            rebootCountdownHard = rebootHardDelayBar.Value * 60;
            rebootCountdownSoft = rebootSoftDelayBar.Value * 60;
        }

        /// <summary>
        /// Any delay change disarms the watchdog by returning to state 0. It then refills the
        /// countdowns, saves, and updates the labels and tray icon.
        /// </summary>
        private void rebootHardDelayBar_ValueChanged(object sender, EventArgs e)
        {
            settings2.SetValue("rebootHardDelay", rebootHardDelayBar.Value);
            rebootCountdownGo = 0;
            rebootValuesLabel();
            SaveConfiguration();
            rebootCountdown();
        }

        private void rebootSoftDelayBar_ValueChanged(object sender, EventArgs e)
        {
            settings2.SetValue("rebootSoftDelay", rebootSoftDelayBar.Value);
            rebootCountdownGo = 0;
            rebootValuesLabel();
            SaveConfiguration();
            rebootCountdown();
        }

        /// <summary>
        /// Shared by the button and the tray's stop/start command.
        /// </summary>
        private void rebootStopButton_Click(object sender, EventArgs e)
        {
            rebootStop = !rebootStop;
            rebootStopShow();
        }

        /// <summary>
        /// Logs and shows the new watching state. Stopping also returns the state machine to 0.
        /// Both cases refill the countdowns and refresh the icon, which is grey when stopped and
        /// orange when idle.
        /// </summary>
        private void rebootStopShow()
        {
            saveToLog("######################");
            if (rebootStop)
            {
                rebootCountdownGo = 0;
                rebootStopButton.BackColor = Color.PaleGreen;
                rebootStopButton.Text = "Start";
                saveToLog("##### Stop Watching #####");

                // The tray icon is hidden and shown again, the same pair of calls used when an
                // alert is cancelled.
                systemTray.VisibleMainTray(false);
                systemTray.VisibleMainTray(true);

            }
            else
            {
                rebootStopButton.BackColor = Color.Pink;
                rebootStopButton.Text = "Stop";
                saveToLog("##### Start Watching #####");
            }
            saveToLog("######################");
            saveToLogSplitter();
            rebootValuesLabel();
            rebootCountdown();
        }
    }
}
