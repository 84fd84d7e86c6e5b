/*
 * Entry point that picks a mode from the Windows screensaver command-line switch: /c opens
 * OptionsForm, /s and no argument run OGLScr.Screensaver, and /p returns at once. Any other switch
 * shows an error.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace QuotesScreensaver
{
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length > 0)
            {
                // Lower-casing lets /C and /c match the same case.
                string arg = (args[0].ToLower(CultureInfo.InvariantCulture)).Trim();
                // Keeping two characters lets a switch with a suffix, such as "/c:5678", match its
                // case.
                if (arg.Length > 2) arg = arg.Substring(0, 2);
                switch (arg)
                {
                    case "/c":
                        Application.Run(new OptionsForm());
                        break;
                    // Preview mode returns without drawing anything.
                    case "/p":
                        break;
                    case "/s":
                        OGLScr.Screensaver();
                        break;
                    default:
                        MessageBox.Show("Invalid command line argument :" + arg, "Invalid Command Line Argument", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                }
            }
            else // defaults to regular screensaver
            {
                OGLScr.Screensaver();
            }
        }
    }
}
