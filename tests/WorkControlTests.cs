/*
 * Exercises WorkControl through its buttons, its public methods and the runner messages it
 * receives. Runners are real processes started from the startup folder; each stays alive about two
 * seconds and then exits, and Ui.Runners finds the live ones through /proc. The tests cover run
 * counts and concurrency, per-runner variable files, stopping an endless run, group runs, logged
 * errors, clearcache and other messages, and the profile settings read when the control loads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace ObraVex.Tests
{
    public class WorkControlTests
    {
        [Fact]
        public void StartButton_RunsRunNumRunners_NoMoreThanRunFormNumAlive_ThenReportsDone()
        {
            Ui.Script("Script");
            using (主窗口 window = new 主窗口())
            {
                window.Show();
                WorkControl work = Ui.Find<WorkControl>(window, "workControl");
                work.RunNum = 3;
                work.RunFormNum = 2;
                // Start is synchronous: PerformClick returns only after the last runner has been
                // launched, and the elapsed-time check relies on that.
                work.ThreadInterval = 100;
                int callbacks = 0;
                // The test counts CallBack to show that it fires once per finished run, not once
                // per runner.
                work.CallBack += (s, e) => callbacks++;

                Stopwatch watch = Stopwatch.StartNew();
                Ui.Find<Button>(work, "btnStart").PerformClick();
                // The third runner can only start once one of the first two exits, after two seconds.
                Assert.True(watch.ElapsedMilliseconds > 1500, "started " + watch.ElapsedMilliseconds + " ms");

                Ui.WaitFor(() => Ui.Log(work).Contains("运行完毕"));
                // Each exiting runner logs 退出进程 followed by digits, so three matches mean that
                // every runner started and exited.
                Assert.Equal(3, Regex.Matches(Ui.Log(work), "退出进程\\d+").Count);
                Assert.Equal(1, callbacks);
                Assert.True(Ui.Find<Button>(work, "btnStart").Enabled);
            }
        }

        [Fact]
        public void Start_GivesEachRunnerItsOwnVariableFile()
        {
            Ui.Script("Script");
            // Each runner's variable file is written as .xml into LocalApplicationData. Files that
            // were already there are excluded, so only this run's two are counted.
            string appData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Mono names this folder even where it does not exist yet.
            Directory.CreateDirectory(appData);
            string[] before = Directory.GetFiles(appData, "*.xml");
            WorkControl work = new WorkControl { ScriptPath = "Script", RunFormNum = 2, ThreadInterval = 100 };
            using (Ui.Host(work))
            {
                work.RunNum = 2;
                // The test fills one entry in each variable dictionary. The XML must carry it as
                // 文本 for strings, 计数器 for ints, 集合 for lists (one Value per item) and 表格行 for rows
                // (one Column per key).
                work.stringDic["网址"] = "http://localhost/";
                work.intDic["页数"] = 5;
                work.listDic["关键词"] = new List<string> { "甲", "乙" };
                work.rowDic["账号"] = new Dictionary<string, string> { { "用户", "张三" } };

                work.Start();
                // The listing is taken right after Start returns, while both runners are still
                // alive, so their command lines can be matched.
                string[] files = Directory.GetFiles(appData, "*.xml").Except(before).ToArray();
                List<string> runners = Ui.Runners().Values.ToList();
                Assert.Equal(2, files.Length);
                foreach (string file in files)
                {
                    string name = Path.GetFileNameWithoutExtension(file);
                    // Each file's name must appear in some ERunner.exe command line, which ties
                    // the file to a runner.
                    Assert.Contains(runners, r => r.Contains("ERunner.exe") && r.Contains(name));
                    XmlDocument doc = new XmlDocument();
                    doc.Load(file);
                    File.Delete(file);
                    Assert.Equal("http://localhost/", doc.SelectSingleNode("/Variables/Variable[@VarName='网址'][@VarType='文本']/VarValue").InnerText);
                    Assert.Equal("5", doc.SelectSingleNode("/Variables/Variable[@VarName='页数'][@VarType='计数器']/VarValue").InnerText);
                    Assert.Equal(2, doc.SelectNodes("/Variables/Variable[@VarName='关键词'][@VarType='集合']/VarValue/Value").Count);
                    Assert.Equal("张三", doc.SelectSingleNode("/Variables/Variable[@VarName='账号'][@VarType='表格行']/VarValue/Column[@Name='用户']").InnerText);
                }
                // Waits for the run to finish before the host form is disposed.
                Ui.WaitFor(() => Ui.Log(work).Contains("运行完毕"));
            }
        }

        [Fact]
        public void StopButton_EndsEndlessRun_KillsRunners_AndClearsProfiles()
        {
            Ui.Script("Script");
            string profile = Path.Combine(Ui.StartupDir, "FirefoxProfile");
            string entries = Path.Combine(profile, "DefaultProfile", "cache2", "entries");
            string storage = Path.Combine(profile, "DefaultProfile", "storage", "default");
            // The first runner exits after two seconds, before the second starts at three.
            WorkControl work = new WorkControl { ScriptPath = "Script", ThreadInterval = 3000 };
            using (Ui.Host(work))
            {
                // RunNum 0 makes the run endless, so only Stop ends it, and CallBack must not
                // fire.
                work.RunNum = 0;
                int callbacks = 0;
                work.CallBack += (s, e) => callbacks++;
                // Puts one folder under cache2/entries and one under storage/default so the test
                // can check that Stop empties both.
                Directory.CreateDirectory(Path.Combine(entries, "e"));
                Directory.CreateDirectory(Path.Combine(storage, "s"));
                List<string> runnerDirs = new List<string>();
                string logAtStop = null;
                bool buttonsShowRunning = false;
                // At 3.5 s the first runner has exited and the second, started at 3 s, is alive.
                // The tick snapshots the log and the buttons, makes a FirefoxProfile/<pid> folder
                // for each live runner, then calls Stop.
                Ui.After(3500, () =>
                {
                    logAtStop = Ui.Log(work);
                    buttonsShowRunning = !Ui.Find<Button>(work, "btnStart").Enabled && Ui.Find<Button>(work, "btnStop").Enabled;
                    foreach (int pid in Ui.Runners().Keys)
                    {
                        runnerDirs.Add(Directory.CreateDirectory(Path.Combine(profile, pid.ToString())).FullName);
                    }
                    work.Stop();
                });

                // Start blocks while the endless run loops; the timer tick fires inside that loop,
                // and Start returns only after Stop.
                work.Start();
                Assert.Contains("退出进程", logAtStop);
                Assert.True(buttonsShowRunning);
                Assert.Equal(0, callbacks);
                // The one-second limit means Stop kills the runners rather than waiting for them
                // to exit.
                Ui.WaitFor(() => Ui.Runners().Count == 0, 1);
                Assert.True(Ui.Find<Button>(work, "btnStart").Enabled);
                Assert.Empty(Directory.GetFileSystemEntries(entries));
                Assert.Empty(Directory.GetFileSystemEntries(storage));
                // Exactly one runner was alive at the tick, as the timing above predicts.
                Assert.Single(runnerDirs);
                // The runner's profile folder may vanish only after Start returns, so the check
                // polls.
                Ui.WaitFor(() => !Directory.Exists(runnerDirs[0]));
            }
        }

        [Fact]
        public void ShowRunFormBox_GoesOverTheRunners_WhileTheyExit()
        {
            Ui.Script("Script");
            WorkControl work = new WorkControl { ScriptPath = "Script", RunFormNum = 2, ThreadInterval = 100 };
            using (Ui.Host(work))
            {
                work.RunNum = 2;
                work.Start();
                // Both runners exit meanwhile; their Exited events wait for the next message pump.
                Thread.Sleep(3000);
                // Unchecking the box walks the runners while their exits are still queued. The
                // test requires that the run still reaches 运行完毕 and that IsShowRun follows the
                // box.
                Ui.Find<CheckBox>(work, "cbIsShowForm").Checked = false;
                Ui.WaitFor(() => Ui.Log(work).Contains("运行完毕"));
                Assert.False(work.IsShowRun);
            }
        }

        [Fact]
        public void StartGroup_RunsEachScriptFolderOfTheGroupInTurn()
        {
            // Group 组一 under SData holds two folders with script.vg2 and one without. Only the two
            // produce runners, hence two 退出进程 lines.
            Ui.Script("SData/组一/甲");
            Ui.Script("SData/组一/乙");
            Directory.CreateDirectory(Path.Combine(Ui.StartupDir, "SData", "组一", "无脚本"));
            // ScriptPath is left unset, because StartGroup takes its folders from SData/<group>
            // under the startup folder.
            WorkControl work = new WorkControl { ThreadInterval = 100 };
            using (Ui.Host(work))
            {
                work.StartGroup("组一");
                Ui.WaitFor(() => Ui.Log(work).Contains("运行完毕"));
                Assert.Equal(2, Regex.Matches(Ui.Log(work), "退出进程").Count);
            }
        }

        [Fact]
        public void RunErrors_AreLogged_AndStartNothing()
        {
            Directory.CreateDirectory(Path.Combine(Ui.StartupDir, "NoScript"));
            // A script containing this text needs EMRunner.exe, so moving that file away makes
            // Start log the missing-runner error.
            Ui.Script("NoWb", "打开网页[wbtype]nowb");
            string emRunner = Path.Combine(Ui.StartupDir, "EMRunner.exe");
            WorkControl work = new WorkControl();
            using (Ui.Host(work))
            {
                // Each call fails before any runner starts and adds its message to the log instead
                // of throwing.
                work.Start("");
                work.Start("NoScript");
                File.Move(emRunner, emRunner + ".moved");
                try
                {
                    work.Start("NoWb");
                }
                finally
                {
                    File.Move(emRunner + ".moved", emRunner);
                }
                work.StartGroup("没有的分组");

                string log = Ui.Log(work);
                Assert.Contains("执行失败，脚本路径不能为空！", log);
                Assert.Contains("执行失败，找不到脚本文件：" + Path.Combine(Ui.StartupDir, "NoScript", "script.vg2"), log);
                Assert.Contains("运行失败，缺少 EMRunner.exe 文件", log);
                Assert.Contains("分组：" + Path.Combine(Ui.StartupDir, "SData", "没有的分组") + " 不存在。", log);
                // btnStart stays enabled after every failed start.
                Assert.True(Ui.Find<Button>(work, "btnStart").Enabled);
            }
        }

        [Fact]
        public void ClearCacheMessage_DeletesTheRunnerFolder_NeverOneOutsideTheProfileDir()
        {
            string runnerDir = Directory.CreateDirectory(Path.Combine(Ui.StartupDir, "FirefoxProfile", "4242")).FullName;
            string outside = Directory.CreateDirectory(Path.Combine(Ui.StartupDir, "outside")).FullName;
            MessageWorkControl work = new MessageWorkControl();
            using (Ui.Host(work))
            {
                // Messages are "type[§]command[§]argument". "../outside" points outside
                // FirefoxProfile and must leave that folder alone, while 4242 names
                // FirefoxProfile/4242, which gets deleted.
                work.Receive("x[§]clearcache[§]../outside");
                work.Receive("x[§]clearcache[§]4242");
                // The deletion may finish later, so the check polls.
                Ui.WaitFor(() => !Directory.Exists(runnerDir));
                Assert.True(Directory.Exists(outside));
            }
        }

        [Fact]
        public void OtherMessages_GoToEditCtrlAttr_WhichLogsItsError()
        {
            MessageWorkControl work = new MessageWorkControl();
            using (Ui.Host(work))
            {
                // Messages other than clearcache reach CtrlSet.EditCtrlAttr, which sets Text on
                // every Label in the host form, label1 among them.
                work.Receive("Label[§]Text[§]已改");
                Assert.Equal("已改", Ui.Find<Label>(work, "label1").Text);
                // A message that lacks its value part leaves the log empty.
                work.Receive("Label[§]Text");
                Assert.Equal("", Ui.Log(work));
                // An unknown property makes EditCtrlAttr throw an ArgumentException naming it, and
                // WorkControl writes that text to the log.
                work.Receive("Label[§]NoSuchProperty[§]1");
                Assert.Contains("NoSuchProperty", Ui.Log(work));
            }
        }

        [Fact]
        public void Load_ReadsProfileSettings_AndClearsStartupStorage()
        {
            string custom = Path.Combine(Ui.StartupDir, "Custom");
            string customEntries = Directory.CreateDirectory(Path.Combine(custom, "FirefoxProfile", "DefaultProfile", "cache2", "entries", "e")).FullName;
            string runnerDir = Directory.CreateDirectory(Path.Combine(custom, "FirefoxProfile", "77")).FullName;
            string storage = Path.Combine(Ui.StartupDir, "FirefoxProfile", "DefaultProfile", "storage", "default");
            Directory.CreateDirectory(Path.Combine(storage, "s"));
            // With IsIndependentCookie True, CustomProfilePath moves the profile folders under
            // Custom/FirefoxProfile.
            主窗口.iniFile.IniWriteValue("FirefoxProfile", "IsIndependentCookie", "True");
            主窗口.iniFile.IniWriteValue("FirefoxProfile", "CustomProfilePath", custom);
            try
            {
                MessageWorkControl work = new MessageWorkControl();
                using (Ui.Host(work))
                {
                    // Loading the control has already removed storage under the startup folder's
                    // FirefoxProfile, even with the custom path set.
                    Assert.False(Directory.Exists(storage));
                    work.Stop();
                    // After Stop the custom profile's cache entries are still present.
                    Assert.True(Directory.Exists(customEntries));
                    // clearcache 77 resolves inside the custom profile folder, not the default
                    // one.
                    work.Receive("x[§]clearcache[§]77");
                    Ui.WaitFor(() => !Directory.Exists(runnerDir));
                }
            }
            finally
            {
                // Resets both keys, even on failure, so later tests see the default profile again.
                主窗口.iniFile.IniWriteValue("FirefoxProfile", "IsIndependentCookie", "False");
                主窗口.iniFile.IniWriteValue("FirefoxProfile", "CustomProfilePath", "");
            }
        }
    }
}
