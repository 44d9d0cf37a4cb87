using System;
using System.Windows.Forms;

namespace OpenHardwareMonitor.GUI
{
    /// <summary>
    /// A yes/no option shown by a check box. With a name it is kept in the settings, without
    /// one it only follows the box.
    /// </summary>
    public class UserOption
    {
        private String name;
        private Boolean value;
        private CheckBox control;
        private PersistentSettings settings;

        public event EventHandler Changed;

        public UserOption(String name, Boolean value, CheckBox control, PersistentSettings settings)
        {
            this.name = name;
            this.settings = settings;
            this.value = (name != null) ? settings.GetValue(name, value) : value;
            this.control = control;
            this.control.Checked = this.value;
            this.control.CheckedChanged += (sender, e) => Value = this.control.Checked;
        }

        public Boolean Value
        {
            get { return value; }
            set
            {
                if (this.value == value) return;
                this.value = value;
                if (name != null) settings.SetValue(name, value);
                control.Checked = value;
                if (Changed != null) Changed(this, EventArgs.Empty);
            }
        }
    }
}
