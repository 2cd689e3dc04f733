/*
 * Starts the Windows Forms app with Form1; if building the form throws, ErrorResponder reports the
 * error and the program exits without a window.
 */
using System;
using System.Windows.Forms;
using ErrorReporting;

namespace GeneratorUniqueId
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Form1 form;
            try
            {
                form = new Form1();
            }
            catch
            {
                ErrorResponder.ReportErrorToUser();
                return;
            }
            Application.Run(form);
        }
    }
}
