using System;
using System.Windows.Forms;

static class Program
{
    /// <summary>
    /// Starts the main window; a Form1 that ended itself while being built is not run, and one that
    /// Form1_Load ended (TerminateApp disposes it while Application.Run shows it) ends the program quietly.
    /// </summary>
    [STAThread]
    static void Main()
    {
        Form1 form = new Form1();
        if (!form.IsDisposed)
        {
            try
            {
                Application.Run(form);
            }
            catch (ObjectDisposedException) when (form.IsDisposed)
            {
            }
        }
    }
}
