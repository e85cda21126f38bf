// Stand-in for AppSdk's Vip: starts a script runner program beside the application.
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace AppSdk
{
    public class Vip
    {
        /// <summary>
        /// Starts runnerFile from the startup folder; each value goes as its own quoted argument.
        /// </summary>
        public Process StartRun(string scriptPath, string handle, string runnerFile, bool isEnableRunnerLog, bool isOnlyCustomLog, bool isShowRun, string varConfigFileName)
        {
            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(Application.StartupPath, runnerFile));
            info.UseShellExecute = false;
            info.Arguments = "\"" + string.Join("\" \"", scriptPath, handle, isEnableRunnerLog, isOnlyCustomLog, isShowRun, varConfigFileName) + "\"";
            return Process.Start(info);
        }
    }
}
