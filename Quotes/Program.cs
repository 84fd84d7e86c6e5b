using System;
using System.Windows.Forms;

namespace Quotes {
    static class Program {
        /// <summary>
        /// The main entry point: runs the Quotes window until it is closed.
        /// </summary>
        [STAThread]
        static void Main() {
            Application.EnableVisualStyles();
            Quotes quotes = new Quotes();
            // Load ends in UpdateForm, which sets ShowInTaskbar. Under Mono that change recreates
            // the window while it is still being created, and the half-made window is painted
            // after it closes; set before the first show, it leaves UpdateForm nothing to change.
            quotes.ShowInTaskbar = true;
            Application.Run(quotes);
        }
    }
}
