/*
 * Edits timer settings kept in the "定时设置" section of the INI file shared through 主窗口.iniFile. On
 * load, the saved mode picks a radio button, the stored values fill the controls, and the OK
 * handler writes every control back before closing. Cancel closes only through its designer
 * DialogResult and writes nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObraVex
{
    public class 定时设置 : Form
    {
        private Button btnCancel;
        private Button btnOK;
        private DateTimePicker dtpTime;
        private RadioButton rbEveryTime;
        private RadioButton rbOnlyOnce;
        private RadioButton rbEveryDay;
        private DateTimePicker dtpDateTime;
        private Label label2;
        private TextBox txtMinutes;
        private CheckBox cbIsLimit;
        private TextBox txtMaxNum;

        /// <summary>
        /// Constructor. Sets up designer layout and event handlers.
        /// </summary>
        public 定时设置()
        {
            InitializeComponent();

            // The OK button has no designer DialogResult, so the dialog closes only when this
            // handler sets one, after all writes are done.
            btnOK.Click += new EventHandler(BtnOK_Click);
            this.Load += new EventHandler(定时设置_Load);
        }

        /// <summary>
        /// Initialize UI controls and layout.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.dtpTime = new DateTimePicker();
            this.rbEveryTime = new RadioButton();
            this.rbOnlyOnce = new RadioButton();
            this.rbEveryDay = new RadioButton();
            this.dtpDateTime = new DateTimePicker();
            this.label2 = new Label();
            this.txtMinutes = new TextBox();
            this.cbIsLimit = new CheckBox();
            this.txtMaxNum = new TextBox();
            this.SuspendLayout();

            // btnCancel
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(207, 195);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(84, 28);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;

            // btnOK
            this.btnOK.Location = new Point(98, 195);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(86, 28);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;

            // dtpTime
            this.dtpTime.CustomFormat = "HH:mm";
            this.dtpTime.Format = DateTimePickerFormat.Custom;
            this.dtpTime.Location = new Point(158, 58);
            this.dtpTime.Name = "dtpTime";
            this.dtpTime.ShowUpDown = true;
            this.dtpTime.Size = new Size(80, 21);
            this.dtpTime.TabIndex = 2;

            // rbEveryTime
            this.rbEveryTime.AutoSize = true;
            this.rbEveryTime.Location = new Point(33, 97);
            this.rbEveryTime.Name = "rbEveryTime";
            this.rbEveryTime.Size = new Size(119, 16);
            this.rbEveryTime.TabIndex = 1;
            this.rbEveryTime.Text = "间隔时间重复运行";
            this.rbEveryTime.UseVisualStyleBackColor = true;

            // rbOnlyOnce
            this.rbOnlyOnce.AutoSize = true;
            this.rbOnlyOnce.Checked = true;
            this.rbOnlyOnce.Location = new Point(33, 26);
            this.rbOnlyOnce.Name = "rbOnlyOnce";
            this.rbOnlyOnce.Size = new Size(119, 16);
            this.rbOnlyOnce.TabIndex = 1;
            this.rbOnlyOnce.TabStop = true;
            this.rbOnlyOnce.Text = "指定时间运行一次";
            this.rbOnlyOnce.UseVisualStyleBackColor = true;

            // rbEveryDay
            this.rbEveryDay.AutoSize = true;
            this.rbEveryDay.Location = new Point(33, 60);
            this.rbEveryDay.Name = "rbEveryDay";
            this.rbEveryDay.Size = new Size(119, 16);
            this.rbEveryDay.TabIndex = 1;
            this.rbEveryDay.Text = "指定时间每天运行";
            this.rbEveryDay.UseVisualStyleBackColor = true;

            // dtpDateTime
            this.dtpDateTime.CustomFormat = "yyyy年MM月dd日 HH:mm:ss";
            this.dtpDateTime.Format = DateTimePickerFormat.Custom;
            this.dtpDateTime.Location = new Point(158, 24);
            this.dtpDateTime.Name = "dtpDateTime";
            this.dtpDateTime.Size = new Size(200, 21);
            this.dtpDateTime.TabIndex = 3;

            // label2
            this.label2.AutoSize = true;
            this.label2.Location = new Point(244, 99);
            this.label2.Name = "label2";
            this.label2.Size = new Size(29, 12);
            this.label2.TabIndex = 5;
            this.label2.Text = "分钟";

            // txtMinutes
            this.txtMinutes.Location = new Point(158, 95);
            this.txtMinutes.Name = "txtMinutes";
            this.txtMinutes.Size = new Size(80, 21);
            this.txtMinutes.TabIndex = 4;
            this.txtMinutes.Text = "20";

            // cbIsLimit
            this.cbIsLimit.AutoSize = true;
            this.cbIsLimit.Location = new Point(33, 144);
            this.cbIsLimit.Name = "cbIsLimit";
            this.cbIsLimit.Size = new Size(120, 16);
            this.cbIsLimit.TabIndex = 7;
            this.cbIsLimit.Text = "限定最大执行次数";
            this.cbIsLimit.UseVisualStyleBackColor = true;

            // txtMaxNum
            this.txtMaxNum.Location = new Point(158, 142);
            this.txtMaxNum.Name = "txtMaxNum";
            this.txtMaxNum.Size = new Size(80, 21);
            this.txtMaxNum.TabIndex = 8;
            this.txtMaxNum.Text = "100";

            // Form settings
            this.AutoScaleBaseSize = new Size(6, 14);
            this.BackColor = SystemColors.Control;
            this.ClientSize = new Size(398, 251);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.dtpTime);
            this.Controls.Add(this.rbEveryTime);
            this.Controls.Add(this.rbOnlyOnce);
            this.Controls.Add(this.rbEveryDay);
            this.Controls.Add(this.dtpDateTime);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtMinutes);
            this.Controls.Add(this.cbIsLimit);
            this.Controls.Add(this.txtMaxNum);
            this.Font = new Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ForeColor = SystemColors.ControlText;
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "定时设置";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "定时设置";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Load settings from INI when form loads
        /// </summary>
        private void 定时设置_Load(object sender, EventArgs e)
        {
            // Read timer method and set controls accordingly
            string method = 主窗口.iniFile.IniReadValue("定时设置", "定时方式");

            // An empty or unknown value falls to the default and selects the once-only mode;
            // "运行一次", which OK saves for that mode, also lands here.
            switch (method)
            {
                case "每天运行":
                    rbEveryDay.Checked = true;
                    break;

                case "间隔运行":
                    rbEveryTime.Checked = true;
                    break;

                default:
                    rbOnlyOnce.Checked = true;
                    break;
            }

            // BtnOK_Click saves all three values with the mode, so once a mode is saved each value
            // is loaded, whatever the mode; before that the designer defaults stay.
            if (method != "")
            {
                // If a stored time does not parse in the picker's custom format, setting Text
                // throws; the catch leaves the control's current value.
                try { this.dtpTime.Text = 主窗口.iniFile.IniReadValue("定时设置", "每天时间"); }
                catch { /* keep default */ }
                // The minutes text is loaded as stored, with no numeric check.
                try { this.txtMinutes.Text = 主窗口.iniFile.IniReadValue("定时设置", "间隔分钟"); }
                catch { /* keep default */ }
                try { this.dtpDateTime.Text = 主窗口.iniFile.IniReadValue("定时设置", "指定时间"); }
                catch { /* keep default */ }
            }

            // Max run count settings
            this.cbIsLimit.Checked = (主窗口.iniFile.IniReadValue("定时设置", "启用最大执行次数") == "是");
            this.txtMaxNum.Text = 主窗口.iniFile.IniReadValue("定时设置", "最大执行次数");

            // An empty read means the key is absent, so the designer default, overwritten just
            // above, is put back.
            if (this.txtMaxNum.Text == "")
            {
                this.txtMaxNum.Text = "100";
            }
        }

        /// <summary>
        /// Save settings to INI and close dialog (OK button)
        /// </summary>
        private void BtnOK_Click(object sender, EventArgs e)
        {
            // Determine schedule mode
            string scheduleMode = "";

            // If no radio button is checked, the empty mode is saved and the next load treats it
            // as never saved.
            if (this.rbOnlyOnce.Checked)
            {
                scheduleMode = "运行一次";
            }
            else if (this.rbEveryDay.Checked)
            {
                scheduleMode = "每天运行";
            }
            else if (this.rbEveryTime.Checked)
            {
                scheduleMode = "间隔运行";
            }

            // Save everything to INI
            主窗口.iniFile.IniWriteValue("定时设置", "定时方式", scheduleMode);
            // Each picker's Text uses its custom format, which is the format the load step parses
            // back.
            主窗口.iniFile.IniWriteValue("定时设置", "指定时间", dtpDateTime.Text);
            主窗口.iniFile.IniWriteValue("定时设置", "每天时间", dtpTime.Text);
            主窗口.iniFile.IniWriteValue("定时设置", "间隔分钟", txtMinutes.Text);
            主窗口.iniFile.IniWriteValue("定时设置", "启用最大执行次数", cbIsLimit.Checked ? "是" : "否");
            主窗口.iniFile.IniWriteValue("定时设置", "最大执行次数", txtMaxNum.Text);

            // Setting DialogResult closes a modal dialog and returns OK to the caller.
            this.DialogResult = DialogResult.OK;
        }
    }
}
