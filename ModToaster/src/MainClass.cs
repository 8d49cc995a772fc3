using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace ModToaster {
    public class MainClass {
        [STAThread]
        static void Main() {
            // Check if ModToaster is already running
            // Listed by name, so that a process which exits while the list is read is skipped.
            Process[] AllProcess = Process.GetProcessesByName("ModToaster");
            Process CurrentProcess = Process.GetCurrentProcess();
            foreach (Process p in AllProcess) {
                // The current process is skipped by Id. Any other process named ModToaster, from
                // any user or session, blocks startup.
                if (p.Id != CurrentProcess.Id && p.ProcessName == "ModToaster") {
                    MessageBox.Show("ModToaster already running!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            // Reached only when no such other process was found.
            Application.Run(new MainForm());
        }
    }
}
