namespace ObraVex
{
    partial class WorkControl
    {
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.CheckBox cbIsShowForm;
        private System.Windows.Forms.RichTextBox txtLog;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.NumericUpDown numRunNum;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;

        private void InitializeComponent()
        {
            this.btnStart = new System.Windows.Forms.Button();
            this.cbIsShowForm = new System.Windows.Forms.CheckBox();
            this.txtLog = new System.Windows.Forms.RichTextBox();
            this.btnStop = new System.Windows.Forms.Button();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.numRunNum = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRunNum)).BeginInit();
            this.SuspendLayout();
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(19, 22);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(101, 35);
            this.btnStart.TabIndex = 0;
            this.btnStart.Text = "开始运行";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // cbIsShowForm
            // 
            this.cbIsShowForm.AutoSize = true;
            this.cbIsShowForm.Location = new System.Drawing.Point(19, 130);
            this.cbIsShowForm.Name = "cbIsShowForm";
            this.cbIsShowForm.Size = new System.Drawing.Size(119, 19);
            this.cbIsShowForm.TabIndex = 1;
            this.cbIsShowForm.Text = "显示运行窗口";
            this.cbIsShowForm.UseVisualStyleBackColor = true;
            this.cbIsShowForm.CheckedChanged += new System.EventHandler(this.cbIsShowForm_CheckedChanged);
            // 
            // txtLog
            // 
            this.txtLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtLog.Location = new System.Drawing.Point(0, 0);
            this.txtLog.Name = "txtLog";
            this.txtLog.Size = new System.Drawing.Size(373, 274);
            this.txtLog.TabIndex = 2;
            this.txtLog.Text = "";
            // 
            // btnStop
            // 
            this.btnStop.Location = new System.Drawing.Point(19, 73);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(101, 35);
            this.btnStop.TabIndex = 0;
            this.btnStop.Text = "停止运行";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.numRunNum);
            this.panelButtons.Controls.Add(this.label2);
            this.panelButtons.Controls.Add(this.label1);
            this.panelButtons.Controls.Add(this.btnStart);
            this.panelButtons.Controls.Add(this.btnStop);
            this.panelButtons.Controls.Add(this.cbIsShowForm);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelButtons.Location = new System.Drawing.Point(373, 0);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(151, 274);
            this.panelButtons.TabIndex = 3;
            // 
            // numRunNum
            // 
            this.numRunNum.Location = new System.Drawing.Point(14, 189);
            this.numRunNum.Maximum = new decimal(new int[] {
            -727379968,
            232,
            0,
            0});
            this.numRunNum.Name = "numRunNum";
            this.numRunNum.Size = new System.Drawing.Size(120, 25);
            this.numRunNum.TabIndex = 0;
            this.numRunNum.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 167);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(67, 15);
            this.label1.TabIndex = 2;
            this.label1.Text = "循环次数";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.SystemColors.GrayText;
            this.label2.Location = new System.Drawing.Point(15, 224);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(90, 15);
            this.label2.TabIndex = 2;
            this.label2.Text = "0为无限循环";
            // 
            // WorkControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtLog);
            this.Controls.Add(this.panelButtons);
            this.Name = "WorkControl";
            this.Size = new System.Drawing.Size(524, 274);
            this.Load += new System.EventHandler(this.WorkControl_Load);
            this.panelButtons.ResumeLayout(false);
            this.panelButtons.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRunNum)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
