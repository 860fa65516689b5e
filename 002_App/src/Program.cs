using System;
using System.Windows.Forms;

static class Program
{
    /// <summary>Starts the main window; a Form1 that ended itself while being built is not run.</summary>
    [STAThread]
    static void Main()
    {
        Form1 form = new Form1();
        if (!form.IsDisposed)
        {
            Application.Run(form);
        }
    }
}
