/*
 * A WinForms user control that starts external runner processes for a script folder, caps how many
 * run at once, and logs to a rich text box. RunScript checks the script and runner executable,
 * then loops, starting a runner whenever fewer than RunFormNum are alive, until the run count is
 * reached or bIsStop is set. Live runners are kept in dicWorkprocess by process id; pro_Exited
 * removes them on the UI thread and raises CallBack once the last one ends. Stop kills every
 * runner and clears Firefox profile data. WM_COPYDATA messages sent to the control's handle are
 * parsed in DefWndProc.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Diagnostics;

namespace ObraVex
{
    public partial class WorkControl : UserControl
    {
        /// <summary>
        /// Mirrors the Win32 COPYDATASTRUCT layout; GetLParam copies the unmanaged block field by
        /// field, so the field order and types must stay as they are.
        /// </summary>
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            /// <summary>
            /// The text arrives as a single-byte ANSI string, so the sender must write it in that
            /// encoding.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        private const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// Passed to each new runner and changed by the check box, so the choice only applies to
        /// runners started afterwards.
        /// </summary>
        private bool isShowRun = true;
        /// <summary>
        /// Upper bound on runners alive at once, compared with dicWorkprocess.Count before each
        /// start.
        /// </summary>
        private int runFormNum = 1;
        private int threadInterval = 500;
        private bool isHiddenButton = false;
        /// <summary>
        /// Target number of started runners, where 0 means no limit; RunScript overwrites it from
        /// the numeric box.
        /// </summary>
        private int runNum = 1;
        private bool isEnableRunnerLog = true;
        /// <summary>
        /// Root folder for per-runner profile folders; filled in WorkControl_Load from
        /// RunConfig.ini.
        /// </summary>
        private string strFirefoxProfileDir = "";
        /// <summary>
        /// Counts runners started in the current run, not runners that have finished.
        /// </summary>
        private int currRunNum = 0;
        /// <summary>
        /// Keyed by process id as text; filled by RunScript, emptied by pro_Exited and Stop.
        /// </summary>
        private Dictionary<string, Process> dicWorkprocess = new Dictionary<string, Process>();
        /// <summary>
        /// Set by Stop and checked by RunScript, StartGroup and Delay so their DoEvents loops can
        /// end early.
        /// </summary>
        private bool bIsStop = false;
        private bool isOnlyCustomLog = false;
        /// <summary>
        /// When false, Stop also wipes the shared DefaultProfile cache and storage folders.
        /// </summary>
        private bool bIsIndependentCookie = false;

        public WorkControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Folder holding script.vg2, relative to the application folder unless given as an
        /// absolute path.
        /// </summary>
        [Category("\t运行")]
        [DisplayName("ScriptPath")]
        [Description("脚本路径：绑定需要执行的脚本")]
        [Editor(typeof(Editor), typeof(UITypeEditor))]
        public string ScriptPath { get; set; }

        [Category("\t运行")]
        [Description("显示运行窗口：运行时是否默认显示运行窗口")]
        [DisplayName("IsShowRun")]
        public bool IsShowRun
        {
            get { return isShowRun; }
            set
            {
                isShowRun = value;
                // Setting Checked raises cbIsShowForm_CheckedChanged, which also shows or hides
                // runners that are already running.
                cbIsShowForm.Checked = value;
            }
        }


        /// <summary>
        /// With 0 or less, no runner ever starts and RunScript keeps looping until Stop is called.
        /// </summary>
        [Description("线程数：最多同时运行多少个脚本运行器")]
        [Category("\t运行")]
        [DisplayName("RunFormNum")]
        public int RunFormNum
        {
            get { return runFormNum; }
            set { runFormNum = value; }
        }

        /// <summary>
        /// After each start, RunScript waits this long while still pumping messages; Stop cuts the
        /// wait short.
        /// </summary>
        [DisplayName("ThreadInterval")]
        [Category("\t运行")]
        [Description("线程间隔时间：每个线程任务启动后至少等待多长时间才启动其他线程，单位：毫秒")]
        public int ThreadInterval
        {
            get { return threadInterval; }
            set { threadInterval = value; }
        }

        [Description("运行次数:剩余运行次数")]
        [DisplayName("RunNum")]
        [Category("\t运行")]
        public int RunNum
        {
            get { return runNum; }
            set
            {
                runNum = value;
                // NumericUpDown throws when the value is outside its Minimum and Maximum, so a
                // negative count fails here.
                numRunNum.Value = value;
            }
        }

        [Description("隐藏按钮栏：不显示控件按钮，仅显示一个运行日志窗口")]
        [DisplayName("IsHiddenButton")]
        [Category("\t运行")]
        public bool IsHiddenButton
        {
            get { return isHiddenButton; }
            set
            {
                isHiddenButton = value;
                // Only the button panel is hidden; the log box docked with Fill takes the freed
                // width.
                panelButtons.Visible = !value;
            }
        }

        [Category("\t运行")]
        [Description("显示运行器日志：是否在脚本运行器中显示日志")]
        [DisplayName("IsEnableRunnerLog")]
        public bool IsEnableRunnerLog
        {
            get { return isEnableRunnerLog; }
            set { isEnableRunnerLog = value; }
        }

        [Category("\t运行")]
        [Description("只显示自定义日志：只显示用户在脚本步骤“自定义日志”中设置的日志，不显示其他步骤的运行日志")]
        [DisplayName("IsOnlyCustomLog")]
        public bool IsOnlyCustomLog
        {
            get { return isOnlyCustomLog; }
            set { isOnlyCustomLog = value; }
        }

        public string ProgressBarName { get; set; }

        /// <summary>
        /// Raised with null sender and null arguments once a counted run has finished.
        /// </summary>
        [Category("\t运行")]
        [Description("任务执行完毕后回调的方法")]
        [DisplayName("CallBack")]
        public event EventHandler CallBack;

        /// <summary>
        /// 传给运行窗口的变量参数
        /// </summary>
        public Dictionary<string, string> stringDic { get; set; }

        /// <summary>
        /// 传给运行窗口的变量参数
        /// </summary>
        public Dictionary<string, int> intDic { get; set; }

        /// <summary>
        /// 传给运行窗口的变量参数
        /// </summary>
        public Dictionary<string, List<string>> listDic { get; set; }

        /// <summary>
        /// 传给运行窗口的变量参数
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> rowDic { get; set; }

        public string TempScriptPath { get; set; }

        #region 接口
        /// <summary>
        /// Returns after the last runner has been started, not when the runners finish.
        /// </summary>
        public void Start()
        {
            RunScript(ScriptPath);
        }

        public void Start(string scriptPath)
        {
            RunScript(scriptPath);
        }

        /// <summary>
        /// Shares its whole behavior with the Stop button.
        /// </summary>
        public void Stop()
        {
            btnStop_Click(null, null);
        }

        /// <summary>
        /// 设置所有的runform所有显示或隐藏
        /// </summary>
        /// <param name="isShow">true:显示false:隐藏</param>
        public void ShowRunForm(bool isShow)
        {
            // Commands are sent to each runner's main window. A runner that has exited or has no
            // window only causes an ignored error. The loops go over a copy, as runners that exit
            // or a Stop during DoEvents change dicWorkprocess.
            if (isShow)
            {
                foreach (var item in new Dictionary<string, Process>(dicWorkprocess))
                {
                    try
                    {
                        AppSdk.CurrTasks.SendCommand(item.Value.MainWindowHandle, "showform");
                    }
                    catch
                    {
                    }
                    Application.DoEvents();
                }
            }
            else
            {
                foreach (var item in new Dictionary<string, Process>(dicWorkprocess))
                {
                    try
                    {
                        AppSdk.CurrTasks.SendCommand(item.Value.MainWindowHandle, "hiddenform");
                    }
                    catch
                    {
                    }

                    Application.DoEvents();
                }
            }

        }

        #endregion

        /// <summary>
        /// Blocks the caller while it pumps messages with DoEvents, so the form stays responsive
        /// and Stop can be clicked during the loop.
        /// </summary>
        private void RunScript(string scriptPath)
        {
            if (string.IsNullOrEmpty(scriptPath))
            {
                txtLog.AppendText("执行失败，脚本路径不能为空！\r\n");
                return;
            }
            // Path.Combine drops the startup folder when scriptPath is rooted, so StartGroup's
            // full paths work unchanged.
            string strSeqFilePath = Path.Combine(Application.StartupPath, scriptPath, "script.vg2");
            if (!File.Exists(strSeqFilePath))
            {
                txtLog.AppendText("执行失败，找不到脚本文件：" + strSeqFilePath + "\r\n");
                return;
            }
            // Resetting the stop flag lets a new run start after an earlier Stop.
            bIsStop = false;
            currRunNum = 0;
            // The numeric box wins over the field, so a value set through RunNum only counts
            // because its setter also updates the box.
            runNum = (int)numRunNum.Value;
            // The file is split on the marker; for example text ending in "[wbtype]nowb" yields
            // two parts with "nowb" and selects EMRunner.exe, while a trailing newline after nowb
            // keeps ERunner.exe.
            string[] strRunWb = (File.ReadAllText(strSeqFilePath, Encoding.UTF8) ?? "").Split(new string[] { "[wbtype]" }, StringSplitOptions.None);
            string strRunnerFile = "ERunner.exe";//兼容 ERunner
            if (strRunWb.Length == 2 && strRunWb[1] == "nowb")
            {
                strRunnerFile = "EMRunner.exe";
            }
            string strExcuteName = Application.StartupPath + "\\" + strRunnerFile;
            if (!File.Exists(strExcuteName))
            {
                txtLog.AppendText("运行失败，缺少 " + strRunnerFile + " 文件\r\n");
                return;
            }
            btnStart.Enabled = false;
            btnStop.Enabled = true;
            bool isEnableVars = false;
            // Decided once per run; a variable file is written only when at least one dictionary
            // has entries.
            if ((this.stringDic != null && this.stringDic.Count > 0) || (this.intDic != null && this.intDic.Count > 0) || (this.listDic != null && this.listDic.Count > 0) || (this.rowDic != null && this.rowDic.Count > 0))
            {
                isEnableVars = true;
            }

            AppSdk.Vip vip = new AppSdk.Vip();

            // Example: RunNum 3 and RunFormNum 2 start two runners, wait until one exits, start
            // the third, and then leave the loop with currRunNum at 3.
            while (runNum == 0 || currRunNum < runNum)
            {
                if (bIsStop)
                {
                    return;
                }
                // When the limit is reached, this pass only pumps messages, so an exiting runner
                // (removed in pro_Exited) frees a slot.
                if (runFormNum > dicWorkprocess.Count)
                {
                    string strVarConfigFileName = "";

                    if (isEnableVars)
                    {
                        // Every started runner gets its own freshly written file name.
                        strVarConfigFileName = SaveVarConfig();
                    }
                    // The control's window handle is passed as text; WM_COPYDATA messages sent to
                    // that handle arrive in DefWndProc.
                    Process pro = vip.StartRun(scriptPath, this.Handle.ToString(), strRunnerFile, isEnableRunnerLog, isOnlyCustomLog, isShowRun, strVarConfigFileName);
                    // With the control as SynchronizingObject, Exited is raised on the UI thread,
                    // so pro_Exited can touch controls and dicWorkprocess directly.
                    pro.SynchronizingObject = this;
                    pro.EnableRaisingEvents = true;
                    pro.Exited += new EventHandler(pro_Exited);
                    // The key must match what pro_Exited and DelCache build from the same process
                    // id.
                    dicWorkprocess.Add(pro.Id.ToString(), pro);
                    currRunNum++;
                    Delay(threadInterval);
                }
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Waits by polling every 10 ms with DoEvents, so the UI keeps running; returns early once
        /// Stop sets bIsStop.
        /// </summary>
        private void Delay(int Millisecond)
        {
            DateTime startTime = System.DateTime.Now;
            while (startTime.AddMilliseconds(Millisecond) > System.DateTime.Now && !bIsStop)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Same wait as Delay, but it runs for the full time even after Stop.
        /// </summary>
        private void Delay2(int Millisecond)
        {
            DateTime startTime = System.DateTime.Now;
            while (startTime.AddMilliseconds(Millisecond) > System.DateTime.Now)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// 保存变量信息到配置文件
        /// </summary>
        /// <returns>返回配置文件的名称</returns>
        private string SaveVarConfig()
        {
            // Becomes true only when some dictionary has entries, so all-null or all-empty input
            // returns an empty name and writes nothing.
            bool isNeedSave = false;
            XmlDocument newDoc = new XmlDocument();
            XmlElement varRoot = newDoc.CreateElement("Variables");
            newDoc.AppendChild(varRoot);
            if (this.stringDic != null && this.stringDic.Count > 0)
            {
                foreach (var item in this.stringDic)
                {
                    XmlElement varElement = newDoc.CreateElement("Variable");
                    varElement.SetAttribute("VarName", item.Key);
                    // The VarType text tells the reader of the file which kind of value follows.
                    varElement.SetAttribute("VarType", "文本");
                    XmlElement elemValue = newDoc.CreateElement("VarValue");
                    varElement.AppendChild(elemValue);
                    elemValue.InnerText = item.Value;
                    varRoot.AppendChild(varElement);
                }
                isNeedSave = true;
            }
            if (this.intDic != null && this.intDic.Count > 0)
            {
                foreach (var item in this.intDic)
                {
                    XmlElement varElement = newDoc.CreateElement("Variable");
                    varElement.SetAttribute("VarName", item.Key);
                    varElement.SetAttribute("VarType", "计数器");
                    XmlElement elemValue = newDoc.CreateElement("VarValue");
                    varElement.AppendChild(elemValue);
                    elemValue.InnerText = item.Value.ToString();
                    varRoot.AppendChild(varElement);
                }
                isNeedSave = true;
            }
            if (this.listDic != null && this.listDic.Count > 0)
            {
                foreach (var item in this.listDic)
                {
                    XmlElement varElement = newDoc.CreateElement("Variable");
                    varElement.SetAttribute("VarName", item.Key);
                    varElement.SetAttribute("VarType", "集合");
                    // A null list still writes the Variable element, only without a VarValue
                    // child.
                    if (item.Value != null)
                    {
                        XmlElement elemValue = newDoc.CreateElement("VarValue");
                        varElement.AppendChild(elemValue);
                        foreach (var citem in item.Value)
                        {
                            XmlElement elemValueObj = newDoc.CreateElement("Value");
                            elemValueObj.InnerText = citem;
                            elemValue.AppendChild(elemValueObj);
                        }

                    }
                    varRoot.AppendChild(varElement);
                }
                isNeedSave = true;
            }
            // Each row becomes Column elements with the column name in an attribute and the cell
            // in the text.
            if (this.rowDic != null && this.rowDic.Count > 0)
            {
                foreach (var item in this.rowDic)
                {
                    XmlElement varElement = newDoc.CreateElement("Variable");
                    varElement.SetAttribute("VarName", item.Key);
                    varElement.SetAttribute("VarType", "表格行");
                    if (item.Value != null)
                    {
                        XmlElement elemValue = newDoc.CreateElement("VarValue");
                        varElement.AppendChild(elemValue);
                        foreach (var citem in item.Value)
                        {
                            XmlElement elemColumn = newDoc.CreateElement("Column");
                            elemColumn.SetAttribute("Name", citem.Key);
                            elemColumn.InnerText = citem.Value;
                            elemValue.AppendChild(elemColumn);
                        }
                    }
                    varRoot.AppendChild(varElement);
                }
                isNeedSave = true;
            }
            if (isNeedSave)
            {
                // Only the GUID without extension is returned, so the reader must add ".xml" and
                // look in the local application data folder.
                string strVarConfigFileName = System.Guid.NewGuid().ToString();
                string strPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), strVarConfigFileName + ".xml");
                newDoc.Save(strPath);
                return strVarConfigFileName;
            }
            return "";
        }

        public void StartGroup(string strGroupName)
        {
            // A group is a folder under SData whose subfolders are script folders.
            string strGroupPath = Path.Combine(Application.StartupPath, "SData", strGroupName);
            if (!Directory.Exists(strGroupPath))
            {
                txtLog.AppendText("分组：" + strGroupPath + " 不存在。\r\n");
                return;
            }
            string[] scriptPaths = Directory.GetDirectories(strGroupPath);
            foreach (var item in scriptPaths)
            {
                // A Stop during one script's loop also ends the group, since RunScript returns and
                // this check sees the flag.
                if (bIsStop)
                {
                    return;
                }
                string strSeqFilePath = Path.Combine(item, "script.vg2");
                if (File.Exists(strSeqFilePath))
                {
                    // Each call returns once its runners are started, so the next script begins
                    // while earlier runners may still be alive; they share dicWorkprocess and so
                    // share the RunFormNum limit, while currRunNum and runNum are reset for every
                    // script.
                    RunScript(item);
                }
                Application.DoEvents();
            }
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            this.Start();
        }

        void pro_Exited(object sender, EventArgs e)
        {
            // The id is read before Close, which releases the Process object's resources.
            Process pro = (Process)sender;
            string pid = pro.Id.ToString();
            if (dicWorkprocess.ContainsKey(pid))
            {
                dicWorkprocess.Remove(pid);
            }
            pro.Close();
            txtLog.AppendText("退出进程" + pid + "\r\n");

            // Finishing is reported only when no runner is left and the run count is reached. An
            // endless run (RunNum 0) never finishes here; only Stop ends it.
            if (dicWorkprocess.Count == 0 && runNum != 0 && currRunNum >= runNum)
            {
                btnStart.Enabled = true;
                btnStop.Enabled = false;
                txtLog.AppendText("运行完毕\r\n");
                if (CallBack != null)
                {
                    CallBack(null, null);
                }
            }
        }

        protected override void DefWndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_COPYDATA:
                    {
                        // LParam points to the sender's structure, which is only valid while the
                        // message is being handled, so it is copied out here.
                        COPYDATASTRUCT cdata = (COPYDATASTRUCT)m.GetLParam(typeof(COPYDATASTRUCT));
                        // The text is expected as three parts joined by "[§]": the action name is
                        // the second part and its data the third; any other count is ignored.
                        string[] strArray = cdata.lpData.Split(new string[] { "[§]" }, StringSplitOptions.None);
                        if (strArray.Length == 3)
                        {
                            string strActionType = strArray[1];
                            string strData = strArray[2];
                            switch (strActionType)
                            {
                                case "clearcache":
                                    // Deleting can take several seconds of retries, so it runs on
                                    // its own thread to keep the message loop free.
                                    Thread thread = new Thread(DelCache);
                                    thread.Start(strData);
                                    // Returning here skips both EditCtrlAttr and the base handler.
                                    return;
                                default:
                                    break;
                            }
                            try
                            {
                                // Other actions get the whole raw text and dwData; any error is
                                // written to the log instead of escaping the message handler.
                                AppSdk.CtrlSet.EditCtrlAttr(this, cdata.lpData, cdata.dwData);
                            }
                            catch (Exception ex)
                            {
                                this.txtLog.AppendText(ex.Message);
                            }
                        }

                        // WM_COPYDATA is handled entirely here and never reaches base.DefWndProc.
                        break;
                    }
                default:
                    {
                        base.DefWndProc(ref m);
                        break;
                    }
            }
        }

        /// <summary>
        /// Deletes the profile folder named after a runner's process id, called both for clearcache
        /// messages and for every runner on Stop.
        /// </summary>
        private void DelCache(object pid)
        {
            string strPid = pid.ToString();
            string strPidDir = Path.Combine(strFirefoxProfileDir, strPid);
            // The path check keeps deletion inside the profile root; data such as "..\x" resolves
            // outside it and is skipped.
            if (!String.IsNullOrEmpty(strPid) && IsUnderFolder(strFirefoxProfileDir, strPidDir))
            {
                // Up to five tries: each one finds the folder, waits one second, and deletes it; a
                // failed delete tries again, success ends the loop, and a missing folder ends each
                // try at once.
                for (int i = 0; i < 5; i++)
                {
                    if (Directory.Exists(strPidDir))
                    {
                        Thread.Sleep(1000);
                        try
                        {
                            Directory.Delete(strPidDir, true);
                        }
                        catch
                        {
                            continue;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Example: base C:\P and path C:\P\123 give true; C:\P2 gives false because it lacks the
        /// "C:\P\" prefix; C:\P itself gives false because it is not longer than the base.
        /// </summary>
        private static bool IsUnderFolder(string baseDir, string path)
        {
            try
            {
                // An empty base falls back to the current folder; the added separator stops a
                // sibling like C:\P2 from matching C:\P.
                string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string fullPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                return fullPath.Length > fullBase.Length && fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                // Invalid path text makes GetFullPath throw, which counts as not inside.
                return false;
            }
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            // Set first so the run loops and Delay stop at their next check.
            bIsStop = true;
            foreach (var item in dicWorkprocess)
            {
                string strPid = item.Key;
                Thread thread = new Thread(DelCache);
                thread.Start(strPid);
                // Kill and Close errors are ignored, as a runner may already have exited.
                try
                {
                    item.Value.Kill();
                    item.Value.Close();
                }
                catch
                {
                }
            }
            // Cleared after the loop, since removing entries while enumerating the dictionary
            // would throw.
            dicWorkprocess.Clear();
            //清理
            if (!bIsIndependentCookie)
            {
                // The shared profile's cache and storage are emptied and then recreated as empty
                // folders.
                string strcache2 = Path.Combine(strFirefoxProfileDir, "DefaultProfile", "cache2", "entries");
                if (Directory.Exists(strcache2))
                {
                    try
                    {
                        Directory.Delete(strcache2, true);
                    }
                    catch
                    {
                    }
                    if (!Directory.Exists(strcache2))
                    {
                        Directory.CreateDirectory(strcache2);
                    }
                }
                string strstorage = Path.Combine(strFirefoxProfileDir, "DefaultProfile", "storage", "default");
                if (Directory.Exists(strstorage))
                {
                    try
                    {
                        Directory.Delete(strstorage, true);
                    }
                    catch
                    {
                    }
                    if (!Directory.Exists(strstorage))
                    {
                        Directory.CreateDirectory(strstorage);
                    }
                }
            }
            btnStart.Enabled = true;
            btnStop.Enabled = false;
        }


        /// <summary>
        /// Runs after the designer and property values are applied, so it syncs the UI with fields
        /// set before loading.
        /// </summary>
        private void WorkControl_Load(object sender, EventArgs e)
        {
            cbIsShowForm.Checked = isShowRun;
            panelButtons.Visible = !isHiddenButton;

            // Replacing the dictionaries drops any variables set before Load.
            stringDic = new Dictionary<string, string>();
            intDic = new Dictionary<string, int>();
            listDic = new Dictionary<string, List<string>>();
            rowDic = new Dictionary<string, Dictionary<string, string>>();

            AppSdk.IniFile ini = new AppSdk.IniFile(Application.StartupPath + "\\Configuration\\RunConfig.ini");
            // A missing or unparsable value leaves bIsIndependentCookie false.
            bool.TryParse(ini.IniReadValue("FirefoxProfile", "IsIndependentCookie"), out bIsIndependentCookie);
            string strCustomProfilePath = ini.IniReadValue("FirefoxProfile", "CustomProfilePath");
            if (string.IsNullOrEmpty(strCustomProfilePath))
            {
                strFirefoxProfileDir = Path.Combine(Application.StartupPath, "FirefoxProfile");
            }
            else
            {
                strFirefoxProfileDir = Path.Combine(strCustomProfilePath, "FirefoxProfile");
            }

            // This path is always built from the application folder, even when CustomProfilePath
            // points elsewhere.
            string strstorage = Path.Combine(Application.StartupPath, "FirefoxProfile", "DefaultProfile", "storage", "default");
            if (Directory.Exists(strstorage))
            {
                try
                {
                    Directory.Delete(strstorage, true);
                }
                catch
                {
                }
            }
        }

        private void cbIsShowForm_CheckedChanged(object sender, EventArgs e)
        {
            // The new value is used by later starts, and ShowRunForm applies it to runners already
            // running.
            isShowRun = cbIsShowForm.Checked;
            this.ShowRunForm(isShowRun);
        }

    }
}
