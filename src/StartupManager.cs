/*
 * Keeps the log-in start flag in step with the registry. The constructor reads the value once,
 * which gives both the current state and IsAvailable, depending on whether the key could be
 * opened. The Startup setter writes or deletes the value before it updates the cached flag.
 * CreateSubKey opens the key and creates it if it is absent.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace OpenHardwareMonitor.GUI
{
    /// <summary>
    /// Starts the program at log-in through a value in the current user's Run key that points
    /// at the executable.
    /// </summary>
    public class StartupManager
    {
        private const String runKeyName = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private Boolean startup = false;

        public StartupManager()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(runKeyName))
                {
                    // Equals with the null of a missing value gives false, so startup counts as on
                    // only when the stored text matches Command exactly, quotes included; a value
                    // pointing at another path counts as off.
                    startup = Command.Equals(key.GetValue(Application.ProductName));
                }
                IsAvailable = true;
            }
            catch (Exception)
            {
                // Any failure to open or read the key hides the feature and leaves startup false.
                IsAvailable = false;
            }
        }

        public Boolean IsAvailable { get; private set; }

        /// <summary>
        /// A change that the registry refuses throws InvalidOperationException.
        /// </summary>
        public Boolean Startup
        {
            get { return startup; }
            set
            {
                try
                {
                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey(runKeyName))
                    {
                        if (value)
                            key.SetValue(Application.ProductName, Command);
                        else
                            key.DeleteValue(Application.ProductName, false);
                    }
                    // Reached only after the registry change went through, so a refused change
                    // keeps the old cached state.
                    startup = value;
                }
                catch (Exception e)
                {
                    throw new InvalidOperationException("The Run key could not be changed.", e);
                }
            }
        }

        private static String Command
        {
            get { return "\"" + Application.ExecutablePath + "\""; }
        }
    }
}
