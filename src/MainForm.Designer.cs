namespace OpenHardwareMonitor.GUI
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.startMinCheckbox = new System.Windows.Forms.CheckBox();
            this.startupCheckbox = new System.Windows.Forms.CheckBox();
            this.serialPortOkLabel = new System.Windows.Forms.Label();
            this.serialPortErrorLabel = new System.Windows.Forms.Label();
            this.serialPortSearchLabel = new System.Windows.Forms.Label();
            this.rescanButton = new System.Windows.Forms.Button();
            this.buyNowButton = new System.Windows.Forms.Button();
            this.celsiusRadioButton = new System.Windows.Forms.RadioButton();
            this.fahrenheitRadioButton = new System.Windows.Forms.RadioButton();
            this.connectPortNameLabel = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.saveLogCheckBox = new System.Windows.Forms.CheckBox();
            this.watchdogPanel = new System.Windows.Forms.Panel();
            this.rebootStopButton = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.rebootSoftButton = new System.Windows.Forms.Button();
            this.rebootSoftLabel = new System.Windows.Forms.Label();
            this.rebootSoftCountdownLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.rebootSoftDelayBar = new System.Windows.Forms.TrackBar();
            this.panel2 = new System.Windows.Forms.Panel();
            this.rebootHardButton = new System.Windows.Forms.Button();
            this.rebootHardLabel = new System.Windows.Forms.Label();
            this.rebootHardCountdownLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.rebootHardDelayBar = new System.Windows.Forms.TrackBar();
            this.soundCheckBox = new System.Windows.Forms.CheckBox();
            this.textDataBox = new System.Windows.Forms.TextBox();
            this.panel1.SuspendLayout();
            this.watchdogPanel.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rebootSoftDelayBar)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rebootHardDelayBar)).BeginInit();
            this.SuspendLayout();
            // 
            // timer
            // 
            this.timer.Interval = 1000;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // startMinCheckbox
            // 
            this.startMinCheckbox.Location = new System.Drawing.Point(141, 10);
            this.startMinCheckbox.Name = "startMinCheckbox";
            this.startMinCheckbox.Size = new System.Drawing.Size(100, 17);
            this.startMinCheckbox.TabIndex = 4;
            this.startMinCheckbox.Text = "Start Minimized";
            this.startMinCheckbox.UseVisualStyleBackColor = true;
            // 
            // startupCheckbox
            // 
            this.startupCheckbox.AutoSize = true;
            this.startupCheckbox.Location = new System.Drawing.Point(6, 10);
            this.startupCheckbox.Name = "startupCheckbox";
            this.startupCheckbox.Size = new System.Drawing.Size(147, 17);
            this.startupCheckbox.TabIndex = 5;
            this.startupCheckbox.Text = "Run On Windows Startup";
            this.startupCheckbox.UseVisualStyleBackColor = true;
            // 
            // serialPortOkLabel
            // 
            this.serialPortOkLabel.BackColor = System.Drawing.Color.Transparent;
            this.serialPortOkLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.serialPortOkLabel.ForeColor = System.Drawing.Color.Green;
            this.serialPortOkLabel.Location = new System.Drawing.Point(467, 4);
            this.serialPortOkLabel.Margin = new System.Windows.Forms.Padding(0);
            this.serialPortOkLabel.Name = "serialPortOkLabel";
            this.serialPortOkLabel.Size = new System.Drawing.Size(157, 14);
            this.serialPortOkLabel.TabIndex = 7;
            this.serialPortOkLabel.Text = "USB Watchdog detected";
            this.serialPortOkLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.serialPortOkLabel.Visible = false;
            // 
            // serialPortErrorLabel
            // 
            this.serialPortErrorLabel.BackColor = System.Drawing.SystemColors.Control;
            this.serialPortErrorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.serialPortErrorLabel.ForeColor = System.Drawing.Color.Red;
            this.serialPortErrorLabel.Location = new System.Drawing.Point(455, 10);
            this.serialPortErrorLabel.Name = "serialPortErrorLabel";
            this.serialPortErrorLabel.Size = new System.Drawing.Size(165, 14);
            this.serialPortErrorLabel.TabIndex = 8;
            this.serialPortErrorLabel.Text = "USB Watchdog not found!";
            this.serialPortErrorLabel.Visible = false;
            // 
            // serialPortSearchLabel
            // 
            this.serialPortSearchLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.serialPortSearchLabel.ForeColor = System.Drawing.Color.Teal;
            this.serialPortSearchLabel.Location = new System.Drawing.Point(455, 10);
            this.serialPortSearchLabel.Name = "serialPortSearchLabel";
            this.serialPortSearchLabel.Size = new System.Drawing.Size(165, 14);
            this.serialPortSearchLabel.TabIndex = 9;
            this.serialPortSearchLabel.Text = "Search USB Watchdog...";
            // 
            // rescanButton
            // 
            this.rescanButton.Location = new System.Drawing.Point(624, 4);
            this.rescanButton.Margin = new System.Windows.Forms.Padding(0);
            this.rescanButton.Name = "rescanButton";
            this.rescanButton.Size = new System.Drawing.Size(58, 27);
            this.rescanButton.TabIndex = 20;
            this.rescanButton.Text = "ReScan";
            this.rescanButton.UseVisualStyleBackColor = true;
            this.rescanButton.Click += new System.EventHandler(this.rescanButton_Click);
            // 
            // buyNowButton
            // 
            this.buyNowButton.Location = new System.Drawing.Point(624, 4);
            this.buyNowButton.Margin = new System.Windows.Forms.Padding(0);
            this.buyNowButton.Name = "buyNowButton";
            this.buyNowButton.Size = new System.Drawing.Size(58, 27);
            this.buyNowButton.TabIndex = 21;
            this.buyNowButton.Text = "Buy Now";
            this.buyNowButton.UseVisualStyleBackColor = true;
            this.buyNowButton.Click += new System.EventHandler(this.buyNowButton_Click);
            // 
            // celsiusRadioButton
            // 
            this.celsiusRadioButton.AutoSize = true;
            this.celsiusRadioButton.Location = new System.Drawing.Point(301, 10);
            this.celsiusRadioButton.Name = "celsiusRadioButton";
            this.celsiusRadioButton.Size = new System.Drawing.Size(58, 17);
            this.celsiusRadioButton.TabIndex = 22;
            this.celsiusRadioButton.TabStop = true;
            this.celsiusRadioButton.Text = "Celsius";
            this.celsiusRadioButton.UseVisualStyleBackColor = true;
            this.celsiusRadioButton.CheckedChanged += new System.EventHandler(this.celsiusRadioButton_CheckedChanged);
            // 
            // fahrenheitRadioButton
            // 
            this.fahrenheitRadioButton.AutoSize = true;
            this.fahrenheitRadioButton.Location = new System.Drawing.Point(362, 10);
            this.fahrenheitRadioButton.Name = "fahrenheitRadioButton";
            this.fahrenheitRadioButton.Size = new System.Drawing.Size(75, 17);
            this.fahrenheitRadioButton.TabIndex = 23;
            this.fahrenheitRadioButton.TabStop = true;
            this.fahrenheitRadioButton.Text = "Fahrenheit";
            this.fahrenheitRadioButton.UseVisualStyleBackColor = true;
            this.fahrenheitRadioButton.CheckedChanged += new System.EventHandler(this.fahrenheitRadioButton_CheckedChanged);
            // 
            // connectPortNameLabel
            // 
            this.connectPortNameLabel.BackColor = System.Drawing.Color.Transparent;
            this.connectPortNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.connectPortNameLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.connectPortNameLabel.Location = new System.Drawing.Point(519, 16);
            this.connectPortNameLabel.Margin = new System.Windows.Forms.Padding(0);
            this.connectPortNameLabel.Name = "connectPortNameLabel";
            this.connectPortNameLabel.Size = new System.Drawing.Size(105, 14);
            this.connectPortNameLabel.TabIndex = 24;
            this.connectPortNameLabel.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.serialPortOkLabel);
            this.panel1.Controls.Add(this.saveLogCheckBox);
            this.panel1.Controls.Add(this.startMinCheckbox);
            this.panel1.Controls.Add(this.startupCheckbox);
            this.panel1.Controls.Add(this.fahrenheitRadioButton);
            this.panel1.Controls.Add(this.celsiusRadioButton);
            this.panel1.Controls.Add(this.buyNowButton);
            this.panel1.Controls.Add(this.rescanButton);
            this.panel1.Controls.Add(this.serialPortErrorLabel);
            this.panel1.Controls.Add(this.serialPortSearchLabel);
            this.panel1.Controls.Add(this.connectPortNameLabel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 398);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(684, 34);
            this.panel1.TabIndex = 25;
            // 
            // saveLogCheckBox
            // 
            this.saveLogCheckBox.AutoSize = true;
            this.saveLogCheckBox.Location = new System.Drawing.Point(238, 10);
            this.saveLogCheckBox.Name = "saveLogCheckBox";
            this.saveLogCheckBox.Size = new System.Drawing.Size(68, 17);
            this.saveLogCheckBox.TabIndex = 25;
            this.saveLogCheckBox.Text = "Save log";
            this.saveLogCheckBox.UseVisualStyleBackColor = true;
            // 
            // watchdogPanel
            // 
            this.watchdogPanel.Controls.Add(this.rebootStopButton);
            this.watchdogPanel.Controls.Add(this.panel3);
            this.watchdogPanel.Controls.Add(this.panel2);
            this.watchdogPanel.Controls.Add(this.soundCheckBox);
            this.watchdogPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.watchdogPanel.Location = new System.Drawing.Point(0, 369);
            this.watchdogPanel.Name = "watchdogPanel";
            this.watchdogPanel.Size = new System.Drawing.Size(684, 29);
            this.watchdogPanel.TabIndex = 31;
            // 
            // rebootStopButton
            // 
            this.rebootStopButton.BackColor = System.Drawing.Color.PaleGreen;
            this.rebootStopButton.Location = new System.Drawing.Point(645, 3);
            this.rebootStopButton.Name = "rebootStopButton";
            this.rebootStopButton.Size = new System.Drawing.Size(37, 23);
            this.rebootStopButton.TabIndex = 43;
            this.rebootStopButton.Text = "Start";
            this.rebootStopButton.UseVisualStyleBackColor = false;
            this.rebootStopButton.Click += new System.EventHandler(this.rebootStopButton_Click);
            // 
            // panel3
            // 
            this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel3.Controls.Add(this.rebootSoftButton);
            this.panel3.Controls.Add(this.rebootSoftLabel);
            this.panel3.Controls.Add(this.rebootSoftCountdownLabel);
            this.panel3.Controls.Add(this.label2);
            this.panel3.Controls.Add(this.rebootSoftDelayBar);
            this.panel3.Location = new System.Drawing.Point(128, 3);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(255, 24);
            this.panel3.TabIndex = 42;
            // 
            // rebootSoftButton
            // 
            this.rebootSoftButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.rebootSoftButton.Location = new System.Drawing.Point(204, 0);
            this.rebootSoftButton.Name = "rebootSoftButton";
            this.rebootSoftButton.Size = new System.Drawing.Size(47, 20);
            this.rebootSoftButton.TabIndex = 35;
            this.rebootSoftButton.Text = "Now";
            this.rebootSoftButton.UseVisualStyleBackColor = true;
            this.rebootSoftButton.Click += new System.EventHandler(this.rebootSoftButton_Click);
            // 
            // rebootSoftLabel
            // 
            this.rebootSoftLabel.AutoSize = true;
            this.rebootSoftLabel.Location = new System.Drawing.Point(139, 3);
            this.rebootSoftLabel.Name = "rebootSoftLabel";
            this.rebootSoftLabel.Size = new System.Drawing.Size(35, 13);
            this.rebootSoftLabel.TabIndex = 40;
            this.rebootSoftLabel.Text = "3 min.";
            this.rebootSoftLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // rebootSoftCountdownLabel
            // 
            this.rebootSoftCountdownLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.rebootSoftCountdownLabel.Location = new System.Drawing.Point(169, 3);
            this.rebootSoftCountdownLabel.Margin = new System.Windows.Forms.Padding(0);
            this.rebootSoftCountdownLabel.Name = "rebootSoftCountdownLabel";
            this.rebootSoftCountdownLabel.Size = new System.Drawing.Size(35, 13);
            this.rebootSoftCountdownLabel.TabIndex = 41;
            this.rebootSoftCountdownLabel.Text = "1200";
            this.rebootSoftCountdownLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(1, 4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(67, 13);
            this.label2.TabIndex = 36;
            this.label2.Text = "Soft Reboot:";
            // 
            // rebootSoftDelayBar
            // 
            this.rebootSoftDelayBar.Location = new System.Drawing.Point(63, 1);
            this.rebootSoftDelayBar.Maximum = 20;
            this.rebootSoftDelayBar.Minimum = 1;
            this.rebootSoftDelayBar.Name = "rebootSoftDelayBar";
            this.rebootSoftDelayBar.Size = new System.Drawing.Size(80, 45);
            this.rebootSoftDelayBar.TabIndex = 39;
            this.rebootSoftDelayBar.TickStyle = System.Windows.Forms.TickStyle.None;
            this.rebootSoftDelayBar.Value = 3;
            this.rebootSoftDelayBar.ValueChanged += new System.EventHandler(this.rebootSoftDelayBar_ValueChanged);
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel2.Controls.Add(this.rebootHardButton);
            this.panel2.Controls.Add(this.rebootHardLabel);
            this.panel2.Controls.Add(this.rebootHardCountdownLabel);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.rebootHardDelayBar);
            this.panel2.Location = new System.Drawing.Point(387, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(255, 24);
            this.panel2.TabIndex = 41;
            // 
            // rebootHardButton
            // 
            this.rebootHardButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.rebootHardButton.Location = new System.Drawing.Point(204, 0);
            this.rebootHardButton.Name = "rebootHardButton";
            this.rebootHardButton.Size = new System.Drawing.Size(47, 20);
            this.rebootHardButton.TabIndex = 35;
            this.rebootHardButton.Text = "Now";
            this.rebootHardButton.UseVisualStyleBackColor = true;
            this.rebootHardButton.Click += new System.EventHandler(this.rebootHardButton_Click);
            // 
            // rebootHardLabel
            // 
            this.rebootHardLabel.AutoSize = true;
            this.rebootHardLabel.Location = new System.Drawing.Point(140, 3);
            this.rebootHardLabel.Name = "rebootHardLabel";
            this.rebootHardLabel.Size = new System.Drawing.Size(35, 13);
            this.rebootHardLabel.TabIndex = 40;
            this.rebootHardLabel.Text = "5 min.";
            this.rebootHardLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // rebootHardCountdownLabel
            // 
            this.rebootHardCountdownLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.rebootHardCountdownLabel.Location = new System.Drawing.Point(170, 3);
            this.rebootHardCountdownLabel.Name = "rebootHardCountdownLabel";
            this.rebootHardCountdownLabel.Size = new System.Drawing.Size(35, 13);
            this.rebootHardCountdownLabel.TabIndex = 41;
            this.rebootHardCountdownLabel.Text = "1200";
            this.rebootHardCountdownLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(1, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(71, 13);
            this.label1.TabIndex = 36;
            this.label1.Text = "Hard Reboot:";
            // 
            // rebootHardDelayBar
            // 
            this.rebootHardDelayBar.Location = new System.Drawing.Point(63, 1);
            this.rebootHardDelayBar.Maximum = 20;
            this.rebootHardDelayBar.Minimum = 1;
            this.rebootHardDelayBar.Name = "rebootHardDelayBar";
            this.rebootHardDelayBar.Size = new System.Drawing.Size(80, 45);
            this.rebootHardDelayBar.TabIndex = 39;
            this.rebootHardDelayBar.TickStyle = System.Windows.Forms.TickStyle.None;
            this.rebootHardDelayBar.Value = 15;
            this.rebootHardDelayBar.ValueChanged += new System.EventHandler(this.rebootHardDelayBar_ValueChanged);
            // 
            // soundCheckBox
            // 
            this.soundCheckBox.AutoSize = true;
            this.soundCheckBox.Location = new System.Drawing.Point(7, 7);
            this.soundCheckBox.Name = "soundCheckBox";
            this.soundCheckBox.Size = new System.Drawing.Size(133, 17);
            this.soundCheckBox.TabIndex = 0;
            this.soundCheckBox.Text = "USB Watchdog sound";
            this.soundCheckBox.UseVisualStyleBackColor = true;
            this.soundCheckBox.CheckedChanged += new System.EventHandler(this.soundCheckBox_CheckedChanged);
            // 
            // textDataBox
            // 
            this.textDataBox.BackColor = System.Drawing.SystemColors.Window;
            this.textDataBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textDataBox.Location = new System.Drawing.Point(0, 0);
            this.textDataBox.Multiline = true;
            this.textDataBox.Name = "textDataBox";
            this.textDataBox.ReadOnly = true;
            this.textDataBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textDataBox.Size = new System.Drawing.Size(684, 369);
            this.textDataBox.TabIndex = 32;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(684, 432);
            this.Controls.Add(this.textDataBox);
            this.Controls.Add(this.watchdogPanel);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Watchdog GPU";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.watchdogPanel.ResumeLayout(false);
            this.watchdogPanel.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rebootSoftDelayBar)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rebootHardDelayBar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.CheckBox startMinCheckbox;
        private System.Windows.Forms.CheckBox startupCheckbox;
        private System.Windows.Forms.Label serialPortOkLabel;
        private System.Windows.Forms.Label serialPortErrorLabel;
        private System.Windows.Forms.Label serialPortSearchLabel;
        private System.Windows.Forms.Button rescanButton;
        private System.Windows.Forms.Button buyNowButton;
        private System.Windows.Forms.RadioButton celsiusRadioButton;
        private System.Windows.Forms.RadioButton fahrenheitRadioButton;
        private System.Windows.Forms.Label connectPortNameLabel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel watchdogPanel;
        private System.Windows.Forms.TextBox textDataBox;
        private System.Windows.Forms.CheckBox soundCheckBox;
        private System.Windows.Forms.Button rebootHardButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox saveLogCheckBox;
        private System.Windows.Forms.TrackBar rebootHardDelayBar;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label rebootHardLabel;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label rebootSoftLabel;
        private System.Windows.Forms.Button rebootSoftButton;
        private System.Windows.Forms.TrackBar rebootSoftDelayBar;
        private System.Windows.Forms.Label rebootSoftCountdownLabel;
        private System.Windows.Forms.Label rebootHardCountdownLabel;
        private System.Windows.Forms.Button rebootStopButton;
    }
}
