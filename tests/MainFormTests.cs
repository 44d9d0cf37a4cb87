/*
 * Drives MainForm end to end through its private fields, which are read and set by reflection. The
 * sensor file, the shutdown log and the .cfg are reset around each test. Each test builds the form
 * with Start and advances it with Pump, then checks the log box text, control state, tray icon
 * name and written files. The tests share environment variables, files in the working directory
 * and the current user's Run key, so they must not run in parallel. A reading changes only when
 * SetGpuLoad rewrites the file and a later tick reads it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using OpenHardwareMonitor.GUI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WatchdogGPU.Tests
{
    /// <summary>
    /// Each test starts MainForm as Program does, with the stand-ins of stubs/ in place (the
    /// README's test command), and runs its message loop, and so its 1000 ms timer, by Pump.
    /// </summary>
    public class MainFormTests : IDisposable
    {
        private String gpuFile = Path.GetFullPath("gpus-test.txt");
        private String shutdownFile = Path.GetFullPath("shutdown-test.log");
        /// <summary>
        /// The tests find the form's saved options in this .cfg beside the executable; deleting it
        /// before and after each test makes the form start from defaults.
        /// </summary>
        private String cfgFile = Path.ChangeExtension(Application.ExecutablePath, ".cfg");
        private MainForm form;

        public MainFormTests()
        {
            // The file is written before the variable points at it, so a form built in any test
            // finds two well-formed GPU lines at 60% load.
            SetGpuLoad(60);
            Environment.SetEnvironmentVariable("GPU_SENSORS_FILE", gpuFile);
            // The reboot tests look in this file for the shutdown command line.
            Environment.SetEnvironmentVariable("SHUTDOWN_LOG", shutdownFile);
            File.Delete(cfgFile);
            File.Delete(shutdownFile);
            // The log file name is relative, so it lands in the working directory; deleting it
            // leaves only this test's output.
            File.Delete("WatchdogGPU.log");
        }

        public void Dispose()
        {
            if (form != null && !form.IsDisposed) form.Close();
            File.Delete(cfgFile);
        }

        [Fact]
        public void StartShowsWindowAndTrayIconUnlessStartMinimized()
        {
            Start();
            Assert.True(form.Visible);
            Assert.True(TrayIcon.Visible);

            // Checking the box saves Start Minimized, so the second form built by Start stays
            // hidden while the tray icon still shows.
            Field<CheckBox>("startMinCheckbox").Checked = true;
            Start();
            Assert.False(form.Visible);
            Assert.True(TrayIcon.Visible);
        }

        [Fact]
        public void SensorLogShowsUptimeCpuAndEachGpuAndGoesToTheLogFile()
        {
            Start();
            // The first tick can come up to a second after Start, so the test pumps until both GPU
            // lines are counted before checking the rest.
            Assert.True(Pump(() => Log.Contains("GPU count: 2")), Log);
            Assert.Matches(@"Uptime: \d+d \d\d:\d\d:\d\d", Log);
            Assert.Matches(@"CPU load: \d+%", Log);
            Assert.Contains("/nvidiagpu/0: GeForce Test; 65 °C; 60%; core: 1500; memory: 4000", Log);
            Assert.Contains("/atigpu/0: Radeon Test; 58 °C; 60%; core: 1340; memory: 2000", Log);
            // The same line reaches the file because saving the log is on by default.
            Assert.Contains("/atigpu/0: Radeon Test; 58 °C", File.ReadAllText("WatchdogGPU.log"));
        }

        [Fact]
        public void LogBoxKeepsTheLast1000Lines()
        {
            Start();
            // saveToLog is private, so reflection reaches it; 1010 lines are 10 more than the box
            // keeps.
            MethodInfo saveToLog = typeof(MainForm).GetMethod("saveToLog", BindingFlags.Instance | BindingFlags.NonPublic);
            for (int i = 0; i < 1010; i++)
                saveToLog.Invoke(form, new Object[] { "line " + i });
            Assert.True(Pump(() => Log.Contains("line 1009")));
            Pump(() => false, 1);
            Assert.InRange(Field<TextBox>("textDataBox").Lines.Length, 1000, 1001);
        }

        [Fact]
        public void FahrenheitIsSavedAndLoggedOnTheNextTick()
        {
            Start();
            Assert.True(Pump(() => Log.Contains("GPU count: 2")));
            // Checking the radio button alone switches the unit; within 3 s a tick must log 65 °C
            // as 149 °F and 58 °C as 136 °F, with the .4 of 136.4 dropped.
            Field<RadioButton>("fahrenheitRadioButton").Checked = true;
            Assert.True(Pump(() => Log.Contains("GeForce Test; 149 °F") && Log.Contains("Radeon Test; 136 °F"), 3), Log);
            Assert.Contains("<add key=\"TemperatureUnit\" value=\"1\" />", File.ReadAllText(cfgFile));
        }

        [Fact]
        public void GpuLoadArmsCountsDownRebootsSoftAndCancels()
        {
            Start();
            // 85% load arms the watch, which is logged as Target detected, and the tray switches
            // to the plain icon.
            SetGpuLoad(85);
            Assert.True(Pump(() => Log.Contains("Target detected")), Log);
            Assert.Equal("smallicon.ico", Field<String>(Tray, "iconName"));

            // Load falling to 30% after arming raises the alert: the soft countdown turns red, the
            // tray icon turns red, and the hard countdown starts moving off 900.
            SetGpuLoad(30);
            Assert.True(Pump(() => Log.Contains("Alert!")), Log);
            Assert.Equal(Color.Red, Field<Label>("rebootSoftCountdownLabel").ForeColor);
            Assert.Equal("smallicon_red.ico", Field<String>(Tray, "iconName"));
            Assert.True(Pump(() => Field<Label>("rebootHardCountdownLabel").Text != "900"));

            // The 3 min soft countdown runs out when its last tick lies 200 s back.
            FieldInfo rebootTimer = typeof(MainForm).GetField("rebootTimer", BindingFlags.Instance | BindingFlags.NonPublic);
            rebootTimer.SetValue(form, (int)rebootTimer.GetValue(form) - 200);
            Assert.True(Pump(() => Log.Contains("Soft Reboot!") && File.Exists(shutdownFile)), Log);
            // The flags of shutdown.exe force applications closed and restart with no delay.
            Assert.Contains("shutdown.exe -f -r -t 0", File.ReadAllText(shutdownFile));
            // The hard countdown started near 900 and cannot have run out yet, so only the soft
            // reboot may appear.
            Assert.DoesNotContain("Hard Reboot!", Log);

            SetGpuLoad(85);
            // Load back at 85% after the soft reboot clears the alert.
            Assert.True(Pump(() => Log.Contains("Alert canceled")), Log);
        }

        [Fact]
        public void RebootNowAsksFirstAndThenRunsShutdown()
        {
            Start();
            // The answer is set up before the click because PerformClick stays inside the modal
            // question until AnswerDialog's timer closes it.
            AnswerDialog(DialogResult.No);
            Field<Button>("rebootSoftButton").PerformClick();
            // Two seconds with no shutdown file show that answering No cancels the reboot.
            Pump(() => false, 2);
            Assert.False(File.Exists(shutdownFile));

            AnswerDialog(DialogResult.Yes);
            Field<Button>("rebootSoftButton").PerformClick();
            Assert.True(Pump(() => File.Exists(shutdownFile)));
            Assert.Contains("shutdown.exe -f -r -t 0", File.ReadAllText(shutdownFile));
        }

        [Fact]
        public void DelayBarsSetLabelsAndCountdownsAndBadStoredDelaysFallBack()
        {
            // 99 lies outside the delay bars' range, so the form must fall back to 3 and 5
            // minutes.
            File.WriteAllText(cfgFile, "<settings><add key=\"rebootSoftDelay\" value=\"99\" /><add key=\"rebootHardDelay\" value=\"99\" /></settings>");
            Start();
            Assert.Equal("3 min.", Field<Label>("rebootSoftLabel").Text);
            Assert.Equal("5 min.", Field<Label>("rebootHardLabel").Text);

            // Moving the hard bar to 1 updates its label, resets the hard countdown to 60 s and
            // saves the delay at once.
            Field<TrackBar>("rebootHardDelayBar").Value = 1;
            Assert.Equal("1 min.", Field<Label>("rebootHardLabel").Text);
            Assert.Equal("60", Field<Label>("rebootHardCountdownLabel").Text);
            Assert.Contains("<add key=\"rebootHardDelay\" value=\"1\" />", File.ReadAllText(cfgFile));
        }

        [Fact]
        public void OptionsComeBackFromTheCfgAndSaveLogOffWritesNoLogFile()
        {
            Start();
            Field<CheckBox>("saveLogCheckBox").Checked = false;
            Field<CheckBox>("soundCheckBox").Checked = false;
            // Every option is moved away from its default, so the second form can show these
            // values only if they came back from the .cfg.
            Field<TrackBar>("rebootSoftDelayBar").Value = 7;
            Field<TrackBar>("rebootHardDelayBar").Value = 12;
            Field<RadioButton>("fahrenheitRadioButton").Checked = true;
            Start();
            // The first form has already written a log file; deleting it means any file found
            // later comes from the second form.
            File.Delete("WatchdogGPU.log");
            Assert.False(Field<CheckBox>("saveLogCheckBox").Checked);
            Assert.False(Field<CheckBox>("soundCheckBox").Checked);
            Assert.Equal(7, Field<TrackBar>("rebootSoftDelayBar").Value);
            Assert.Equal("12 min.", Field<Label>("rebootHardLabel").Text);
            Assert.True(Field<RadioButton>("fahrenheitRadioButton").Checked);
            Assert.True(Pump(() => Log.Contains("GPU count: 2")));
            // With saving off, a full tick writes to the box but not to the file.
            Assert.False(File.Exists("WatchdogGPU.log"));
        }

        [Fact]
        public void RunOnStartupWritesAndRemovesTheRunValue()
        {
            Start();
            Assert.True(Field<CheckBox>("startupCheckbox").Visible);
            Field<CheckBox>("startupCheckbox").Checked = true;
            // The value written is the quoted executable path, the same text StartupManager
            // compares against when it reads.
            Assert.Equal("\"" + Application.ExecutablePath + "\"", RunValue());
            Field<CheckBox>("startupCheckbox").Checked = false;
            // Unchecking deletes the value, so reading it gives null.
            Assert.Null(RunValue());
        }

        [Fact]
        public void TrayMenuHidesShowsStopsStartsWatchingAndExits()
        {
            Start();
            // Items 0, 1 and 4 are Hide/Show, Stop/Start and Exit; item 3 is the separator.
            Menu.MenuItemCollection items = TrayIcon.ContextMenu.MenuItems;
            items[0].PerformClick();
            Assert.False(form.Visible);
            items[0].PerformClick();
            Assert.True(form.Visible);

            items[1].PerformClick();
            Assert.True(Pump(() => Log.Contains("Stop Watching")));
            Assert.Equal("Start", Field<Button>("rebootStopButton").Text);
            Assert.Equal("smallicon_grey.ico", Field<String>(Tray, "iconName"));
            // While stopped, 85% load must not arm anything within 3 s; after Start the same load
            // is picked up.
            SetGpuLoad(85);
            Pump(() => false, 3);
            Assert.DoesNotContain("Target detected", Log);

            items[1].PerformClick();
            Assert.True(Pump(() => Log.Contains("Start Watching")));
            Assert.True(Pump(() => Log.Contains("Target detected")));

            items[4].PerformClick();
            // Exit disposes the form, closes the computer so that its hardware list is empty, and
            // saves the .cfg.
            Assert.True(form.IsDisposed);
            Assert.Empty(Field<OpenHardwareMonitor.Hardware.Computer>("computer").Hardware);
            Assert.True(File.Exists(cfgFile));
        }

        [Fact]
        public void WatchdogIsFoundGetsTheHeartbeatAndIsSoughtAgainWhenLost()
        {
            StringBuilder output = new StringBuilder();
            Process watchdog = new Process();
            // The port path is passed as the process's argument, and its output is read line by
            // line on another thread, which is why every access to output takes the lock.
            watchdog.StartInfo = new ProcessStartInfo("watchdog", "/dev/ttyUSB7") { UseShellExecute = false, RedirectStandardOutput = true };
            watchdog.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
            watchdog.Start();
            watchdog.BeginOutputReadLine();
            Func<String, Boolean> printed = text => { lock (output) return output.ToString().Contains(text); };
            try
            {
                // The form is built only after the process prints watchdog on, so the first port
                // scan can find it.
                Assert.True(Pump(() => printed("watchdog on")));
                Start();
                Assert.True(Pump(() => Field<Label>("connectPortNameLabel").Text == "Connected: /dev/ttyUSB7"), Log);
                Assert.True(Field<Label>("serialPortOkLabel").Visible);
                Assert.True(Field<Button>("rescanButton").Visible);
                Assert.False(Field<Button>("buyNowButton").Visible);
                // After connecting, the form sends the 900 s delay and the sound setting, and both
                // appear in the process output.
                Assert.True(Pump(() => printed("delay 900 s") && printed("sound on")), output.ToString());

                Field<CheckBox>("soundCheckBox").Checked = false;
                Assert.True(Pump(() => printed("sound off")), output.ToString());
                AnswerDialog(DialogResult.Yes);
                Field<Button>("rebootHardButton").PerformClick();
                // Confirming the hard reboot button makes the process print hard reboot.
                Assert.True(Pump(() => printed("hard reboot")), output.ToString());

                // Ending the process with SIGTERM breaks the connection, and within 20 s the form
                // must show its not-found state again with an empty port label.
                Process.Start("kill", "-TERM " + watchdog.Id).WaitForExit();
                Assert.True(Pump(() => Field<Button>("buyNowButton").Visible && !Field<Label>("serialPortOkLabel").Visible));
                Assert.Equal("", Field<Label>("connectPortNameLabel").Text);
            }
            finally
            {
                if (!watchdog.HasExited) watchdog.Kill();
                // The port path is removed whether the test passed or failed, so the next run
                // starts without it.
                File.Delete("/dev/ttyUSB7");
            }
        }

        private void Start()
        {
            // The previous form is closed first, so only one form ticks and holds a tray icon at a
            // time.
            if (form != null && !form.IsDisposed) form.Close();
            form = new MainForm();
        }

        private void SetGpuLoad(int load)
        {
            // Both lines carry the same load, so one value drives both GPUs; each line is
            // vendor;name;temperature;load;core clock;memory clock.
            File.WriteAllText(gpuFile, "nvidia;GeForce Test;65;" + load + ";1500;4000\nati;Radeon Test;58;" + load + ";1340;2000\n");
        }

        private String Log
        {
            get { return Field<TextBox>("textDataBox").Text; }
        }

        private SystemTray Tray
        {
            get { return Field<SystemTray>("systemTray"); }
        }

        private NotifyIcon TrayIcon
        {
            get { return Field<NotifyIcon>(Tray, "mainIcon"); }
        }

        private static Object RunValue()
        {
            // Reads the value that StartupManager writes, and gives null when it is absent.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
                return key.GetValue("WatchdogGPU");
        }

        /// <summary>
        /// The next modal dialog, such as the "Reboot ??" question, gets this answer.
        /// </summary>
        private static void AnswerDialog(DialogResult answer)
        {
            // A WinForms timer ticks on the UI thread, even inside the nested loop of a modal
            // dialog, so it can answer the dialog that blocks the caller.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += (sender, e) =>
            {
                foreach (Form open in Application.OpenForms)
                {
                    if (open.Modal)
                    {
                        // The timer is disposed before answering, so it closes only one dialog;
                        // until a modal form appears it keeps polling every 100 ms.
                        timer.Dispose();
                        // Setting DialogResult on a modal form closes it and makes ShowDialog
                        // return that answer.
                        open.DialogResult = answer;
                        return;
                    }
                }
            };
            timer.Start();
        }

        private T Field<T>(String name)
        {
            return Field<T>(form, name);
        }

        private static T Field<T>(Object owner, String name)
        {
            // Reads a private instance field by name; a misspelled name makes GetField return
            // null, and this line then throws NullReferenceException.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>
        /// Runs the message loop until the condition holds, at most for the given seconds.
        /// </summary>
        private static Boolean Pump(Func<Boolean> until, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!until())
            {
                // Returns false once the deadline passes, so Pump(() => false, n) is a plain
                // n-second wait that keeps the form's timer running.
                if (DateTime.Now > end) return false;
                // DoEvents runs pending timer ticks and UI messages on this thread, and the short
                // sleep keeps the loop from spinning.
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }
    }
}
