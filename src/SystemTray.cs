/*
 * Wraps one NotifyIcon and turns its menu clicks and balloon clicks into plain events, so the
 * owner decides what Hide/Show, Stop/Start, Show Log and Exit do. Visibility has two layers:
 * IsMainIconEnabled is the overall switch, and VisibleMainTray can only show or hide within it.
 * SetIcon loads an icon from a resource stream by name and keeps track of which one is current.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using OpenHardwareMonitor.Hardware;

namespace OpenHardwareMonitor.GUI
{
    /// <summary>
    /// The tray icon with its menu and balloon. The icons are embedded in the program under
    /// their file names.
    /// </summary>
    public class SystemTray : IDisposable
    {
        private NotifyIcon mainIcon = new NotifyIcon();
        private String iconName;
        private Boolean mainIconEnabled = false;

        public event EventHandler HideShowCommand;
        public event EventHandler StopStartCommand;
        public event EventHandler ShowLogCommand;
        public event EventHandler ExitCommand;
        public event EventHandler BalloonTipClicked;

        public SystemTray(Computer computer, PersistentSettings settings, UnitManager unitManager)
        {
            mainIcon.Text = "Watchdog GPU";
            mainIcon.ContextMenu = new ContextMenu(new MenuItem[] {
                new MenuItem("Hide/Show", (sender, e) => Raise(HideShowCommand)),
                new MenuItem("Stop/Start", (sender, e) => Raise(StopStartCommand)),
                new MenuItem("Show Log", (sender, e) => Raise(ShowLogCommand)),
                new MenuItem("-"),
                new MenuItem("Exit", (sender, e) => Raise(ExitCommand))
            });
            mainIcon.BalloonTipClicked += (sender, e) => Raise(BalloonTipClicked);
        }

        public Boolean IsMainIconEnabled
        {
            get { return mainIconEnabled; }
            set
            {
                mainIconEnabled = value;
                mainIcon.Visible = value;
            }
        }

        /// <summary>
        /// Hiding and showing the icon again takes away a balloon that is still shown.
        /// </summary>
        public void VisibleMainTray(Boolean visible)
        {
            // Showing is blocked while the icon is disabled; for example VisibleMainTray(true)
            // with mainIconEnabled false keeps it hidden.
            mainIcon.Visible = visible && mainIconEnabled;
        }

        public void SetIcon(String fileName)
        {
            // Repeated calls with the same name return here, so the resource is not reloaded and
            // no icon is replaced.
            if (fileName == iconName) return;
            Icon old = mainIcon.Icon;
            mainIcon.Icon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream(fileName));
            iconName = fileName;
            // The old icon is disposed only after the new one is in place, so the NotifyIcon never
            // holds a disposed icon.
            if (old != null) old.Dispose();
        }

        public void ShowBalloonTip(String text)
        {
            mainIcon.ShowBalloonTip(10000, "Watchdog GPU", text, ToolTipIcon.Warning);
        }

        public void Dispose()
        {
            mainIcon.Dispose();
        }

        private void Raise(EventHandler handler)
        {
            // An event with no subscriber is ignored rather than throwing.
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }
}
