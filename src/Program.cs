using System;
using System.Windows.Forms;

namespace ProjectGarriVia
{
    static class Program
    {
        private static KeyboardHook keyboardhook = new KeyboardHook(new KeyboardHookedEventHandler(HandleKeyboardHooked));

        static Program() { } // installs the hook before Main; .NET Framework 4 would otherwise wait for a read of keyboardhook

        private static void HandleKeyboardHooked(object sender, KeyboardHookedEventArgs e) // Process keystrokes here
        {
            if (e.KeyCode == Keys.F1 | e.KeyCode == Keys.F17)
            {
                MainForm.GetForm().Visible = !MainForm.GetForm().Visible;
                // Setting TopMost on and then off lifts the form above other windows without
                // leaving it pinned on top.
                MainForm.GetForm().TopMost = true;
                MainForm.GetForm().TopMost = false;
                MainForm.GetForm().Activate();
            }
        }

        [STAThread]
        static void Main()
        {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // The hotkey handler toggles this same GetForm instance, so it hides and shows the
                // main window.
                Application.Run(MainForm.GetForm());
        }
    }
}
