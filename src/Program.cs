/*
 * Starts the WinForms message loop on an STA thread, with 主窗口 as the main form.
 */
using System;
using System.Windows.Forms;

namespace ObraVex
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new 主窗口());
        }
    }
}
