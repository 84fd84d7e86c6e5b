/*
 * Collects three strings through a fixed-size modal form that stays on top. OK and Cancel close it
 * with their DialogResult, and Enter and Escape act as those two buttons. The getters are read
 * only after the form closes.
 */
using System;
using System.Windows.Forms;

namespace Quotes {
    /// <summary>
    /// Dialog asking for a quote, its author and its set (shown as the category). The caller
    /// reads the DialogResult of OK or Cancel and then the three getters.
    /// </summary>
    public class AddQuote : Form {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label quoteLabel;
        private System.Windows.Forms.Label authorLabel;
        private System.Windows.Forms.Label setLabel;
        /// <summary>
        /// These are protected rather than private so that modifyQuoteForm can put the current
        /// quote into the boxes before the dialog is shown.
        /// </summary>
        protected System.Windows.Forms.TextBox quoteText;
        protected System.Windows.Forms.TextBox authorText;
        protected System.Windows.Forms.TextBox setText;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;

        public AddQuote() {
            InitializeComponent();
        }

        /// <summary>
        /// Nothing is trimmed or checked here, so an empty or all-space field reaches the caller
        /// exactly as it was typed.
        /// </summary>
        public string GetQuote() {
            return quoteText.Text;
        }

        public string GetAuthor() {
            return authorText.Text;
        }

        public string GetSet() {
            return setText.Text;
        }

        #region System generated code
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.quoteLabel = new System.Windows.Forms.Label();
            this.authorLabel = new System.Windows.Forms.Label();
            this.setLabel = new System.Windows.Forms.Label();
            this.quoteText = new System.Windows.Forms.TextBox();
            this.authorText = new System.Windows.Forms.TextBox();
            this.setText = new System.Windows.Forms.TextBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // quoteLabel
            // 
            this.quoteLabel.AutoSize = true;
            this.quoteLabel.Location = new System.Drawing.Point(12, 9);
            this.quoteLabel.Name = "quoteLabel";
            this.quoteLabel.Text = "Quote:";
            // 
            // quoteText
            // 
            this.quoteText.Location = new System.Drawing.Point(15, 25);
            this.quoteText.Multiline = true;
            this.quoteText.Name = "quoteText";
            this.quoteText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.quoteText.Size = new System.Drawing.Size(400, 80);
            this.quoteText.TabIndex = 0;
            // 
            // authorLabel
            // 
            this.authorLabel.AutoSize = true;
            this.authorLabel.Location = new System.Drawing.Point(12, 113);
            this.authorLabel.Name = "authorLabel";
            this.authorLabel.Text = "Author:";
            // 
            // authorText
            // 
            this.authorText.Location = new System.Drawing.Point(15, 129);
            this.authorText.Name = "authorText";
            this.authorText.Size = new System.Drawing.Size(400, 20);
            this.authorText.TabIndex = 1;
            // 
            // setLabel
            // 
            this.setLabel.AutoSize = true;
            this.setLabel.Location = new System.Drawing.Point(12, 157);
            this.setLabel.Name = "setLabel";
            this.setLabel.Text = "Category:";
            // 
            // setText
            // 
            this.setText.Location = new System.Drawing.Point(15, 173);
            this.setText.Name = "setText";
            this.setText.Size = new System.Drawing.Size(400, 20);
            this.setText.TabIndex = 2;
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(259, 205);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 3;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(340, 205);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // AddQuote
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(427, 240);
            this.Controls.Add(this.quoteLabel);
            this.Controls.Add(this.quoteText);
            this.Controls.Add(this.authorLabel);
            this.Controls.Add(this.authorText);
            this.Controls.Add(this.setLabel);
            this.Controls.Add(this.setText);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddQuote";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Add A Quote";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
