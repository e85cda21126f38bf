using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The tests share the startup folder, its RunConfig.ini and one UI thread at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObraVex.Tests
{
    /// <summary>
    /// Ways into the program's windows as a user or a runner reaches them.
    /// </summary>
    static class Ui
    {
        public static string StartupDir
        {
            get { return Application.StartupPath; }
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static string Log(WorkControl work)
        {
            return Find<RichTextBox>(work, "txtLog").Text;
        }

        public static Form Host(WorkControl work)
        {
            Form form = new Form();
            work.Dock = DockStyle.Fill;
            form.Controls.Add(work);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Writes folder/script.vg2 under the startup folder.
        /// </summary>
        public static void Script(string folder, string text = "")
        {
            string dir = Path.Combine(StartupDir, folder);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "script.vg2"), text);
        }

        public static void WaitFor(Func<bool> done, int seconds = 15)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Runs action from a WinForms timer, so it runs inside a modal dialog or a run's loop.
        /// </summary>
        public static void After(int milliseconds, Action action)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = milliseconds };
            timer.Tick += (s, e) => { timer.Dispose(); action(); };
            timer.Start();
        }

        /// <summary>
        /// The command lines of the live runners started from the startup folder, by process id.
        /// </summary>
        public static Dictionary<int, string> Runners()
        {
            Dictionary<int, string> runners = new Dictionary<int, string>();
            foreach (string dir in Directory.GetDirectories("/proc"))
            {
                int pid;
                string commandLine;
                try
                {
                    commandLine = File.ReadAllText(Path.Combine(dir, "cmdline")).Replace('\0', ' ');
                }
                catch (IOException)
                {
                    continue;
                }
                if (int.TryParse(Path.GetFileName(dir), out pid) && commandLine.Contains(StartupDir) && commandLine.Contains("Runner.exe"))
                {
                    runners[pid] = commandLine;
                }
            }
            return runners;
        }
    }

    /// <summary>
    /// A WorkControl that receives a runner's WM_COPYDATA message through its window procedure.
    /// </summary>
    class MessageWorkControl : WorkControl
    {
        public void Receive(string text)
        {
            COPYDATASTRUCT data = new COPYDATASTRUCT { lpData = text, cbData = text.Length + 1 };
            IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(data));
            try
            {
                Marshal.StructureToPtr(data, lParam, false);
                Message message = Message.Create(Handle, 0x004A, IntPtr.Zero, lParam);
                WndProc(ref message);
            }
            finally
            {
                Marshal.DestroyStructure(lParam, typeof(COPYDATASTRUCT));
                Marshal.FreeHGlobal(lParam);
            }
        }
    }
}
