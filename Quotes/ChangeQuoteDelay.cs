/*
 * Shows a modal spin box for a minute count and hands its value back through getDelay once the
 * dialog has closed. The control's Minimum and Maximum keep the value between 1 and 59, and it
 * starts at 1.
 */
using System;
using System.Windows.Forms;

namespace Quotes {
    /// <summary>
    /// Dialog asking for the pop-up delay in whole minutes. The caller adds the delay to the
    /// current minute and wraps once past 59, so the choice runs from 1 to 59.
    /// </summary>
    public class ChangeQuoteDelay : Form {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label delayLabel;
        private System.Windows.Forms.NumericUpDown delayMinutes;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;

        public ChangeQuoteDelay() {
            InitializeComponent();
        }

        /// <summary>
        /// The value comes back as a decimal, the NumericUpDown's own type, so a caller doing
        /// minute arithmetic must convert it first.
        /// </summary>
        public decimal getDelay() {
            return delayMinutes.Value;
        }

        #region System generated code
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.delayLabel = new System.Windows.Forms.Label();
            this.delayMinutes = new System.Windows.Forms.NumericUpDown();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.delayMinutes)).BeginInit();
            this.SuspendLayout();
            // 
            // delayLabel
            // 
            this.delayLabel.AutoSize = true;
            this.delayLabel.Location = new System.Drawing.Point(12, 9);
            this.delayLabel.Name = "delayLabel";
            this.delayLabel.Text = "Popup with a new quote every (minutes):";
            // 
            // delayMinutes
            // 
            this.delayMinutes.Location = new System.Drawing.Point(15, 28);
            this.delayMinutes.Maximum = new decimal(new int[] {
            59,
            0,
            0,
            0});
            this.delayMinutes.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.delayMinutes.Name = "delayMinutes";
            this.delayMinutes.Size = new System.Drawing.Size(120, 20);
            this.delayMinutes.TabIndex = 0;
            this.delayMinutes.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(96, 62);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(177, 62);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // ChangeQuoteDelay
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(264, 97);
            this.Controls.Add(this.delayLabel);
            this.Controls.Add(this.delayMinutes);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangeQuoteDelay";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Popup With New Quote After Delay";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.delayMinutes)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
