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
            // Load always ends in UpdateForm, which sets ShowInTaskbar. Under Mono that change
            // recreates the window and raises Load once more while the first Load still runs,
            // so the first-run questions would come twice; setting it before the first show
            // leaves nothing for UpdateForm to change.
            quotes.ShowInTaskbar = true;
            Application.Run(quotes);
        }
    }
}
