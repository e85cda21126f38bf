// Stand-in for AppSdk's CurrTasks: sends a command to a runner's window as WM_COPYDATA through
// user32. Where there is no user32 (Mono on Linux) the call throws and the caller ignores it.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace AppSdk
{
    public class CurrTasks
    {
        private struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        private const int WM_COPYDATA = 0x004A;

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        public static void SendCommand(IntPtr hWnd, string command)
        {
            COPYDATASTRUCT data = new COPYDATASTRUCT();
            data.lpData = command;
            data.cbData = Encoding.Default.GetByteCount(command) + 1;
            SendMessage(hWnd, WM_COPYDATA, IntPtr.Zero, ref data);
        }
    }
}
