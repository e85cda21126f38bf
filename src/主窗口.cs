/*
 * Main window of the program: a WorkControl bound to the "Script" folder fills the form below a
 * top button that opens 定时设置 as a modal dialog. iniFile names Configuration/RunConfig.ini beside
 * the executable.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace ObraVex
{
    public class 主窗口 : Form
    {
        /// <summary>
        /// The settings file that WorkControl and 定时设置 read.
        /// </summary>
        public static AppSdk.IniFile iniFile = new AppSdk.IniFile(Path.Combine(Application.StartupPath, "Configuration", "RunConfig.ini"));

        private WorkControl workControl;
        private Button btnTimerSettings;

        public 主窗口()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.workControl = new WorkControl();
            this.btnTimerSettings = new Button();
            this.SuspendLayout();

            // workControl
            this.workControl.Dock = DockStyle.Fill;
            this.workControl.Name = "workControl";
            this.workControl.ScriptPath = "Script";
            this.workControl.TabIndex = 0;

            // btnTimerSettings
            this.btnTimerSettings.Dock = DockStyle.Top;
            this.btnTimerSettings.Name = "btnTimerSettings";
            this.btnTimerSettings.Size = new System.Drawing.Size(524, 30);
            this.btnTimerSettings.TabIndex = 1;
            this.btnTimerSettings.Text = "定时设置";
            this.btnTimerSettings.UseVisualStyleBackColor = true;
            this.btnTimerSettings.Click += new EventHandler(this.btnTimerSettings_Click);

            // Form settings
            this.ClientSize = new System.Drawing.Size(524, 304);
            this.Controls.Add(this.workControl);
            this.Controls.Add(this.btnTimerSettings);
            this.Name = "主窗口";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "ObraVex";
            this.ResumeLayout(false);
        }

        private void btnTimerSettings_Click(object sender, EventArgs e)
        {
            using (定时设置 dialog = new 定时设置())
            {
                // The dialog is modal and owned by this form, and the using block disposes it once
                // ShowDialog returns.
                dialog.ShowDialog(this);
            }
        }
    }
}
