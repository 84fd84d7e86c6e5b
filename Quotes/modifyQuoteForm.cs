using System;

namespace Quotes {
    /// <summary>
    /// The Add A Quote dialog with its three fields filled from the shown quote before
    /// ShowDialog; the inherited getters return the edited text.
    /// </summary>
    public class modifyQuoteForm : AddQuote {
        public modifyQuoteForm() {
            this.Name = "modifyQuoteForm";
            this.Text = "Modify This Quote";
        }

        public void SetQuote(string quote) {
            quoteText.Text = quote;
        }

        public void SetAuthor(string author) {
            authorText.Text = author;
        }

        public void SetSet(string set) {
            setText.Text = set;
        }
    }
}
