/*
 * Runs a window that shows a random quote from an XML quotes database held in a QuoteLib.QuoteDB,
 * with an options menu to add, modify, delete, import and save quotes. Settings for the file path,
 * show-on-resume and always-on-top are kept in the per-user registry, and the start-with-Windows
 * entry in the machine Run key. They are read once by the Load handler before the quotes file is
 * opened, and written back by SaveConfig whenever an option changes or the program exits.
 * UpdateForm is the shared refresh: it brings the window up, draws a new random quote and enables
 * the menu items that fit what is loaded. The Another Quote button, the file commands, the
 * resume-from-standby power message and a once-a-second timer all reach it; the timer drives the
 * delayed popup and turns minimizing into hiding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Quotes {
    /// <summary>
    /// The main and only window; it also owns the tray icon whose menu and double-click bring it
    /// back after it has been hidden.
    /// </summary>
    public class Quotes : Form {
        //System Constants
        const int WM_POWERBROADCAST = 0x0218;
        /// <summary>
        /// WParam value of WM_POWERBROADCAST that WndProc looks for, meaning the machine has
        /// resumed from standby or hibernation.
        /// </summary>
        const int PBT_APMRESUMESUSPEND = 0x0007;
        //Settings file constants
        const string QUOTES_CONFIG = "quotes.ini";

        //Local variables
        QuoteLib.QuoteDB myQuotes;
        /// <summary>
        /// The quote currently on screen, or null; it is replaced by random selection, add and
        /// modify.
        /// </summary>
        QuoteLib.Quote myQuote;
        /// <summary>
        /// Path of the quotes file that Save writes to and that SaveConfig stores as LoadFile; it
        /// changes only after a successful new, open or save-as.
        /// </summary>
        private string quotesFilename;
        /// <summary>
        /// Minute of the hour (0 to 59) at which the delayed popup should next fire; it is compared
        /// with DateTime.Now.Minute on every timer tick.
        /// </summary>
        int minuteDelay;
        /// <summary>
        /// Popup delay in minutes, replaced by the value from the ChangeQuoteDelay dialog.
        /// </summary>
        int delayTime = 59; //one minute is standard delay
        /// <summary>
        /// Second within the target minute from which the popup may fire, so the delay counts from
        /// the second it was set.
        /// </summary>
        int secondDelay;
        /// <summary>
        /// Set by the first Load so that later Load events do nothing.
        /// </summary>
        bool loaded;

        //The component container
        private System.ComponentModel.IContainer components = null;

        //Form controls
        private System.Windows.Forms.Button NextQuote;
        private System.Windows.Forms.Button Quit;
        private System.Windows.Forms.NotifyIcon SystemTrayIcon;
        private System.Windows.Forms.ContextMenuStrip SystrayMenu;
        private System.Windows.Forms.ToolStripMenuItem ShowMainWindow;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.Button HideButton;
        private System.Windows.Forms.ContextMenuStrip OptionsMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem addAQuoteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteThisQuoteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showWhenResumingToolStripMenuItem;
        private System.Windows.Forms.Label QuoteLabel;
        private System.Windows.Forms.Label AuthorLabel;
        private System.Windows.Forms.GroupBox SetBox;
        private System.Windows.Forms.Button OptionsButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem GetFileInformationtoolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openFileStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveQuotesStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem modifyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem startWithWindowsToolStripMenuItem;
        private System.Windows.Forms.Timer mainFormTimer;
        private System.Windows.Forms.ToolStripMenuItem changeQuoteAfterDelayToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem alwaysOnTopToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mergeToolStripMenuItem;

        #region System generated code
        /// <summary>
        /// The container owns the tray icon, menus and timer created in InitializeComponent, so
        /// disposing it releases all of them.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                // Under Mono a tray icon still shown here is removed again by its finalizer, which can hang shutdown.
                SystemTrayIcon.Visible = false;
                // Disposing the container also disposes the NotifyIcon, which removes it from the
                // tray.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and wires the controls. Defaults that the rest of the class depends on are set
        /// here: the timer is enabled with a 1000 ms interval, Show When Resuming and Always On Top
        /// start checked, the form is TopMost and hidden from the taskbar, Enter presses Another
        /// Quote and Esc presses Hide Window.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Quotes));
            this.NextQuote = new System.Windows.Forms.Button();
            this.Quit = new System.Windows.Forms.Button();
            this.SystemTrayIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.SystrayMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ShowMainWindow = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.HideButton = new System.Windows.Forms.Button();
            this.OptionsMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addAQuoteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.modifyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteThisQuoteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.startWithWindowsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showWhenResumingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.GetFileInformationtoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.newFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFileStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveQuotesStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.changeQuoteAfterDelayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alwaysOnTopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.QuoteLabel = new System.Windows.Forms.Label();
            this.AuthorLabel = new System.Windows.Forms.Label();
            this.SetBox = new System.Windows.Forms.GroupBox();
            this.OptionsButton = new System.Windows.Forms.Button();
            this.mainFormTimer = new System.Windows.Forms.Timer(this.components);
            this.mergeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SystrayMenu.SuspendLayout();
            this.OptionsMenuStrip.SuspendLayout();
            this.SetBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // NextQuote
            // 
            this.NextQuote.Location = new System.Drawing.Point(12, 188);
            this.NextQuote.Name = "NextQuote";
            this.NextQuote.Size = new System.Drawing.Size(120, 23);
            this.NextQuote.TabIndex = 0;
            this.NextQuote.Text = "Another Quote";
            this.NextQuote.UseVisualStyleBackColor = true;
            this.NextQuote.Click += new System.EventHandler(this.NextQuote_Click);
            // 
            // Quit
            // 
            this.Quit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Quit.Location = new System.Drawing.Point(390, 188);
            this.Quit.Name = "Quit";
            this.Quit.Size = new System.Drawing.Size(120, 23);
            this.Quit.TabIndex = 3;
            this.Quit.Text = "Quit";
            this.Quit.UseVisualStyleBackColor = true;
            this.Quit.Click += new System.EventHandler(this.Quit_Click);
            // 
            // SystemTrayIcon
            // 
            this.SystemTrayIcon.BalloonTipText = "Quotes";
            this.SystemTrayIcon.ContextMenuStrip = this.SystrayMenu;
            this.SystemTrayIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("SystemTrayIcon.Icon")));
            this.SystemTrayIcon.Text = "Quotes";
            this.SystemTrayIcon.Visible = true;
            this.SystemTrayIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.SystemTrayIcon_MouseDoubleClick);
            // 
            // SystrayMenu
            // 
            this.SystrayMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ShowMainWindow,
            this.exitToolStripMenuItem});
            this.SystrayMenu.Name = "SystrayMenu";
            this.SystrayMenu.ShowImageMargin = false;
            this.SystrayMenu.Size = new System.Drawing.Size(166, 48);
            this.SystrayMenu.Text = "Quotes System Tray Menu";
            // 
            // ShowMainWindow
            // 
            this.ShowMainWindow.Name = "ShowMainWindow";
            this.ShowMainWindow.Size = new System.Drawing.Size(165, 22);
            this.ShowMainWindow.Text = "Show Quotes Window";
            this.ShowMainWindow.Click += new System.EventHandler(this.ShowMainWindow_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // HideButton
            // 
            this.HideButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.HideButton.Location = new System.Drawing.Point(138, 188);
            this.HideButton.Name = "HideButton";
            this.HideButton.Size = new System.Drawing.Size(120, 23);
            this.HideButton.TabIndex = 1;
            this.HideButton.Text = "Hide Window";
            this.HideButton.UseVisualStyleBackColor = true;
            this.HideButton.Click += new System.EventHandler(this.HideButton_Click);
            // 
            // OptionsMenuStrip
            // 
            this.OptionsMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addAQuoteToolStripMenuItem,
            this.modifyToolStripMenuItem,
            this.deleteThisQuoteToolStripMenuItem,
            this.toolStripSeparator1,
            this.startWithWindowsToolStripMenuItem,
            this.showWhenResumingToolStripMenuItem,
            this.toolStripSeparator2,
            this.GetFileInformationtoolStripMenuItem,
            this.toolStripSeparator3,
            this.newFileToolStripMenuItem,
            this.openFileStripMenuItem,
            this.saveQuotesStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.mergeToolStripMenuItem,
            this.toolStripSeparator4,
            this.changeQuoteAfterDelayToolStripMenuItem,
            this.alwaysOnTopToolStripMenuItem,
            this.toolStripSeparator5,
            this.aboutToolStripMenuItem});
            this.OptionsMenuStrip.Name = "OptionsMenuStrip";
            this.OptionsMenuStrip.ShowCheckMargin = true;
            this.OptionsMenuStrip.ShowImageMargin = false;
            this.OptionsMenuStrip.Size = new System.Drawing.Size(313, 364);
            this.OptionsMenuStrip.Text = "Options Menu";
            // 
            // addAQuoteToolStripMenuItem
            // 
            this.addAQuoteToolStripMenuItem.Name = "addAQuoteToolStripMenuItem";
            this.addAQuoteToolStripMenuItem.Size = new System.Drawing.Size(312, 22);
            this.addAQuoteToolStripMenuItem.Text = "Add A Quote";
            this.addAQuoteToolStripMenuItem.Click += new System.EventHandler(this.addAQuoteToolStripMenuItem_Click);
            // 
            // modifyToolStripMenuItem
            // 
            this.modifyToolStripMenuItem.Name = "modifyToolStripMenuItem";
            this.modifyToolStripMenuItem.Size = new System.Drawing.Size(312, 22);
            this.modifyToolStripMenuItem.Text = "Modify This Quote";
            this.modifyToolStripMenuItem.Click += new System.EventHandler(this.modifyToolStripMenuItem_Click);
            // 
            // deleteThisQuoteToolStripMenuItem
            // 
            this.deleteThisQuoteToolStripMenuItem.Name = "deleteThisQuoteToolStripMenuItem";
            this.deleteThisQuoteToolStripMenuItem.Size = new System.Drawing.Size(312, 22);
            this.deleteThisQuoteToolStripMenuItem.Text = "Delete This Quote";
            this.deleteThisQuoteToolStripMenuItem.Click += new System.EventHandler(this.deleteThisQuoteToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(309, 6);
            // 
            // startWithWindowsToolStripMenuItem
            // 
            this.startWithWindowsToolStripMenuItem.CheckOnClick = true;
            this.startWithWindowsToolStripMenuItem.Name = "startWithWindowsToolStripMenuItem";
            this.startWithWindowsToolStripMenuItem.Size = new System.Drawing.Size(312, 22);
            this.startWithWindowsToolStripMenuItem.Text = "Start Quotes With Windows";
            this.startWithWindowsToolStripMenuItem.Click += new System.EventHandler(this.startWithWindowsToolStripMenuItem_Click);
            // 
            // showWhenResumingToolStripMenuItem
            // 
            this.showWhenResumingToolStripMenuItem.Checked = true;
            this.showWhenResumingToolStripMenuItem.CheckOnClick = true;
            this.showWhenResumingToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showWhenResumingToolStripMenuItem.Name = "showWhenResumingToolStripMenuItem";
            this.showWhenResumingToolStripMenuItem.Size = new System.Drawing.Size(312, 22);
            this.showWhenResumingToolStripMenuItem.Text = "Show When Resuming From Standby/Hibernate";
            this.showWhenResumingToolStripMenuItem.Click += new System.EventHandler(this.showWhenResumingToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(309, 6);
            // 
            // GetFileInformationtoolStripMenuItem
            // 
            this.GetFileInformationtoolStripMenuItem.Name = "GetFileInformationtoolStripMenuItem";
            this.GetFileInformationtoolStripMenuItem.Size = new System.Drawing.Size(312, 22);
            this.GetFileInformationtoolStripMenuItem.Text = "Get Quotes File Information";
            this.GetFileInformationtoolStripMenuItem.Click += new System.EventHandler(this.GetFileInformationtoolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(309, 6);
            // 
            // newFileToolStripMenuItem
            // 
            this.newFileToolStripMenuItem.Name = "newFileToolStripMenuItem";
            this.newFileToolStripMenuItem.Size = new System.Drawing.Size(312, 22);
            this.newFileToolStripMenuItem.Text = "New File";
            this.newFileToolStripMenuItem.Click += new System.EventHandler(this.newFileToolStripMenuItem_Click);
            // 
            // openFileStripMenuItem
            // 
            this.openFileStripMenuItem.Name = "openFileStripMenuItem";
            this.openFileStripMenuItem.Size = new System.Drawing.Size(312, 22);
            this.openFileStripMenuItem.Text = "Open File";
            this.openFileStripMenuItem.Click += new System.EventHandler(this.openFileStripMenuItem_Click);
            // 
            // saveQuotesStripMenuItem
            // 
            this.saveQuotesStripMenuItem.Name = "saveQuotesStripMenuItem";
            this.saveQuotesStripMenuItem.Size = new System.Drawing.Size(312, 22);
            this.saveQuotesStripMenuItem.Text = "Save File";
            this.saveQuotesStripMenuItem.Click += new System.EventHandler(this.saveQuotesStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(312, 22);
            this.saveAsToolStripMenuItem.Text = "Save File As";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(309, 6);
            // 
            // changeQuoteAfterDelayToolStripMenuItem
            // 
            this.changeQuoteAfterDelayToolStripMenuItem.CheckOnClick = true;
            this.changeQuoteAfterDelayToolStripMenuItem.Name = "changeQuoteAfterDelayToolStripMenuItem";
            this.changeQuoteAfterDelayToolStripMenuItem.Size = new System.Drawing.Size(312, 22);
            this.changeQuoteAfterDelayToolStripMenuItem.Text = "Popup With New Quote After Delay";
            this.changeQuoteAfterDelayToolStripMenuItem.Click += new System.EventHandler(this.changeQuoteAfterDelayToolStripMenuItem_Click);
            // 
            // alwaysOnTopToolStripMenuItem
            // 
            this.alwaysOnTopToolStripMenuItem.Checked = true;
            this.alwaysOnTopToolStripMenuItem.CheckOnClick = true;
            this.alwaysOnTopToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.alwaysOnTopToolStripMenuItem.Name = "alwaysOnTopToolStripMenuItem";
            this.alwaysOnTopToolStripMenuItem.Size = new System.Drawing.Size(312, 22);
            this.alwaysOnTopToolStripMenuItem.Text = "Always On Top";
            this.alwaysOnTopToolStripMenuItem.Click += new System.EventHandler(this.alwaysOnTopToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(309, 6);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(312, 22);
            this.aboutToolStripMenuItem.Text = "About Quotes";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // QuoteLabel
            // 
            this.QuoteLabel.AutoSize = true;
            this.QuoteLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.QuoteLabel.Location = new System.Drawing.Point(6, 16);
            this.QuoteLabel.MaximumSize = new System.Drawing.Size(488, 120);
            this.QuoteLabel.Name = "QuoteLabel";
            this.QuoteLabel.Size = new System.Drawing.Size(211, 19);
            this.QuoteLabel.TabIndex = 0;
            this.QuoteLabel.Text = "Unable To Load Quote File";
            // 
            // AuthorLabel
            // 
            this.AuthorLabel.AutoSize = true;
            this.AuthorLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular);
            this.AuthorLabel.Location = new System.Drawing.Point(7, 149);
            this.AuthorLabel.MaximumSize = new System.Drawing.Size(488, 18);
            this.AuthorLabel.MinimumSize = new System.Drawing.Size(100, 18);
            this.AuthorLabel.Name = "AuthorLabel";
            this.AuthorLabel.Size = new System.Drawing.Size(100, 18);
            this.AuthorLabel.TabIndex = 1;
            // 
            // SetBox
            // 
            this.SetBox.Controls.Add(this.AuthorLabel);
            this.SetBox.Controls.Add(this.QuoteLabel);
            this.SetBox.Location = new System.Drawing.Point(12, 12);
            this.SetBox.Name = "SetBox";
            this.SetBox.Size = new System.Drawing.Size(498, 170);
            this.SetBox.TabIndex = 4;
            this.SetBox.TabStop = false;
            this.SetBox.Text = "Quote From...";
            // 
            // OptionsButton
            // 
            this.OptionsButton.Location = new System.Drawing.Point(264, 188);
            this.OptionsButton.Name = "OptionsButton";
            this.OptionsButton.Size = new System.Drawing.Size(120, 23);
            this.OptionsButton.TabIndex = 2;
            this.OptionsButton.Text = "Options";
            this.OptionsButton.UseVisualStyleBackColor = true;
            this.OptionsButton.Click += new System.EventHandler(this.OptionsButton_Click);
            // 
            // mainFormTimer
            // 
            this.mainFormTimer.Enabled = true;
            this.mainFormTimer.Interval = 1000;
            this.mainFormTimer.Tick += new System.EventHandler(this.mainFormTimer_Tick);
            // 
            // mergeToolStripMenuItem
            // 
            this.mergeToolStripMenuItem.Name = "mergeToolStripMenuItem";
            this.mergeToolStripMenuItem.Size = new System.Drawing.Size(312, 22);
            this.mergeToolStripMenuItem.Text = "Import File";
            this.mergeToolStripMenuItem.Click += new System.EventHandler(this.mergeToolStripMenuItem_Click);
            // 
            // Quotes
            // 
            this.AcceptButton = this.NextQuote;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.HideButton;
            this.ClientSize = new System.Drawing.Size(524, 225);
            this.Controls.Add(this.SetBox);
            this.Controls.Add(this.NextQuote);
            this.Controls.Add(this.OptionsButton);
            this.Controls.Add(this.Quit);
            this.Controls.Add(this.HideButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(530, 250);
            this.MinimumSize = new System.Drawing.Size(530, 250);
            this.Name = "Quotes";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Quotes";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.Quotes_Load);
            this.SystrayMenu.ResumeLayout(false);
            this.OptionsMenuStrip.ResumeLayout(false);
            this.SetBox.ResumeLayout(false);
            this.SetBox.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        #region System callback methods

        public Quotes() {
            // Only builds the controls; settings and the quotes file are loaded later, in
            // Quotes_Load.
            InitializeComponent();
        }

        protected override void WndProc(ref Message m) {
            // The base handler runs first so normal message processing is unchanged; the resume
            // check is only an extra reaction to it.
            base.WndProc(ref m);
            if (WM_POWERBROADCAST == m.Msg && PBT_APMRESUMESUSPEND == m.WParam.ToInt32()
            && showWhenResumingToolStripMenuItem.Checked) {
                // UpdateForm itself draws another random quote, so the quote on screen is the one
                // it selects.
                if (myQuotes != null) myQuote = myQuotes.RandomSelect();
                UpdateForm();
            }
        }

        private void Quotes_Load(object sender, EventArgs e) { //Event: Loading
            // Windows raises Load once; Mono raises it again each time the window handle is
            // recreated, as a ShowInTaskbar change does, which would reload the file from disk.
            if (loaded) return;
            loaded = true;
            // Uses the registry version of LoadSettings; it fills quotesFilename and the option
            // check marks, falling back to default.xml when the registry cannot be read.
            LoadSettings(); //Load settings file
            
            try { //To refresh, try loading new file (NOTE: Could be different from what is saved) 
                // Any failure to read or parse the file lands in the catch, and myQuotes stays
                // null.
                myQuotes = QuoteLib.QuoteDB.LoadXml(quotesFilename); 
            } catch { //Unable to load new file, opening a new file or no file?
                DialogResult result = MessageBox.Show("Unable to open quote file '" + quotesFilename
                + "' as given in the Quotes configuration.\nWould you " +
                "like to create a new quotes file?\nSelecting no will require you to open an " +
                "existing one.", "Quotes Question", MessageBoxButtons.YesNo,
                MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                // If the user cancels the dialog that follows, myQuotes stays null and UpdateForm
                // shows the no-file message with the file-dependent menu items disabled.
                if (result == DialogResult.Yes) { //User opts to create new file over opening existing one
                    NewFile();
                } else { //User opts to open existing file instead
                    OpenFile();
                }
            }
            // Runs on every path, so the window shows either a quote or a message that explains
            // what to do next.
            UpdateForm(); //Update form with appropriate information
        }

        private void NextQuote_Click(object sender, EventArgs e) {
            // UpdateForm always draws a fresh random quote, so no other work is needed here.
            UpdateForm(); //Update on request
        }

        private void Quit_Click(object sender, EventArgs e) {
            SaveConfig(); //SaveConfig here ensures settings do not change upon program termination
            this.Close(); //Close & terminate app
        }

        /// <summary>
        /// Picks one of three states. With no database, every item that needs one is disabled. With
        /// a database but no quote from RandomSelect, only adding, file info, saving and import
        /// stay enabled. With a quote, everything is enabled. The first four lines bring the window
        /// to the front on every call, including timer and power-resume calls.
        /// </summary>
        private void UpdateForm() {
            this.Visible = true; //Show window on top
            ShowInTaskbar = true;
            WindowState = FormWindowState.Normal;
            TopMost = true;
            if (myQuotes == null) { //If the quote database file failed to load, say such on form
                QuoteLabel.Text = "There is no quotes file loaded.  Please open a file or create a new one from the options menu.";
                AuthorLabel.Text = "";
                SetBox.Text = "Quotes Message";
                NextQuote.Enabled = false;
                addAQuoteToolStripMenuItem.Enabled = false;
                deleteThisQuoteToolStripMenuItem.Enabled = false;
                GetFileInformationtoolStripMenuItem.Enabled = false;
                saveQuotesStripMenuItem.Enabled = false;
                saveAsToolStripMenuItem.Enabled = false;
                modifyToolStripMenuItem.Enabled = false;
                mergeToolStripMenuItem.Enabled = false;
            } else { //Database loaded, lets get a quote
                // A null result here is taken to mean that the database holds no quotes.
                myQuote = myQuotes.RandomSelect();
                if (myQuote == null) { //However if it fails to return a quote, no quotes exist
                    QuoteLabel.Text = "There are no quotes in the current file.  Click the Options button then select Add A Quote to add one.  You may also create a new file or open an existing one from the options menu.";
                    AuthorLabel.Text = "";
                    SetBox.Text = "Quotes Message";
                    NextQuote.Enabled = false;
                    addAQuoteToolStripMenuItem.Enabled = true;
                    deleteThisQuoteToolStripMenuItem.Enabled = false;
                    GetFileInformationtoolStripMenuItem.Enabled = true;
                    saveQuotesStripMenuItem.Enabled = true;
                    saveAsToolStripMenuItem.Enabled = true;
                    modifyToolStripMenuItem.Enabled = false;
                    mergeToolStripMenuItem.Enabled = true;
                } else { //Yep!  THere was a quote.  Simply set it!
                    QuoteLabel.Text = myQuote.GetQuote();
                    AuthorLabel.Text = myQuote.GetAuthor();
                    // The "Quote From " prefix is 11 characters; modifyToolStripMenuItem_Click
                    // strips exactly that many to recover the set name.
                    SetBox.Text = "Quote From " + myQuote.GetSet();
                    NextQuote.Enabled = true;
                    addAQuoteToolStripMenuItem.Enabled = true;
                    deleteThisQuoteToolStripMenuItem.Enabled = true;
                    GetFileInformationtoolStripMenuItem.Enabled = true;
                    saveQuotesStripMenuItem.Enabled = true;
                    saveAsToolStripMenuItem.Enabled = true;
                    modifyToolStripMenuItem.Enabled = true;
                    mergeToolStripMenuItem.Enabled = true;
                }
                // Focus goes to Another Quote in both loaded states, so Enter draws the next quote
                // straight away.
                NextQuote.Focus();
            }
        }

        private void ShowMainWindow_Click(object sender, EventArgs e) {
            // Same show sequence as UpdateForm, but it keeps the current quote instead of drawing
            // a new one.
            this.Visible = true; //Shows form on top
            ShowInTaskbar = true;
            WindowState = FormWindowState.Normal;
            TopMost = true;
            NextQuote.Focus();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e) {
            // Options are saved before closing, as the Quit button does.
            SaveConfig();
            this.Close();
        }

        private void SystemTrayIcon_MouseDoubleClick(object sender, MouseEventArgs e) {
            //Toggle the main form's visibility from the systray
            if (this.Visible) {
                // Hides in the same order as HideButton_Click, setting ShowInTaskbar before
                // Visible.
                ShowInTaskbar = false;
                this.Visible = false;
            } else {
                this.Visible = true;
                ShowInTaskbar = true;
                WindowState = FormWindowState.Normal;
                TopMost = true;
                NextQuote.Focus();
            }
        }

        private void HideButton_Click(object sender, EventArgs e) {
            // ShowInTaskbar goes first here and in the other hide paths: under Mono its change
            // recreates the window, and recreates it shown.
            ShowInTaskbar = false;
            this.Visible = false;
        }
        
        private void OptionsButton_Click(object sender, EventArgs e) {
            // Opens the options menu at an offset of 60 by 15 pixels from the button's top-left
            // corner.
            OptionsMenuStrip.Show(OptionsButton, 60, 15);
        }
        #endregion

        #region Reading and writing settings to files

        /// <summary>
        /// Expects exactly two lines in the format that SaveConfig(string) writes. Substring(20)
        /// skips "ResumeFromStandby = " (17 characters plus " = "), and Substring(13) skips
        /// "QuotesFile = " (10 plus 3). A missing file, a short line or a null from ReadLine throws
        /// and falls through to the defaults.
        /// </summary>
        private void LoadSettings(string filename) { //legacy method, reads from ini file
            //Note, all errors cause settings to be default
            TextReader reader = null;
            try {
                reader = new StreamReader(filename);
                string ResumeFromSleep = reader.ReadLine();
                ResumeFromSleep = ResumeFromSleep.Substring(20);
                // bool.Parse accepts "True" or "False" in any case, which matches the output of
                // bool.ToString used when saving.
                showWhenResumingToolStripMenuItem.Checked = bool.Parse(ResumeFromSleep);
                string file = reader.ReadLine();
                file = file.Substring(13);
                quotesFilename = file;
            } catch {
                MessageBox.Show("There was an error loading the quotes.ini configuration file.  Default " +
                    "settings will be used.", "Quotes Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                showWhenResumingToolStripMenuItem.Checked = true;
                quotesFilename = "default.xml";
            } finally {
                // Closes the reader on both success and error; reader stays null if the file could
                // not be opened.
                if (reader != null) reader.Close();
            }
        }

        /// <summary>
        /// Returns false when the file could not be written, after telling the user; the two lines
        /// written here are the ones LoadSettings(string) reads back.
        /// </summary>
        private bool SaveConfig(string filename) { //legacy method, save settings to ini file
            bool result = true;
            TextWriter writer = null;
            try {
                writer = new StreamWriter(filename);
                writer.WriteLine("ResumeFromStandby = " + showWhenResumingToolStripMenuItem.Checked);
                writer.WriteLine("QuotesFile = " + quotesFilename);
            } catch {
                MessageBox.Show("Error saving options to quotes.ini.  Settings have not been saved.", "Quotes Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                result = false;
            } finally {
                if (writer != null) writer.Close();
            }
            return result;
        }

        private void LoadSettings() { //New method, loads settings from registry
            // Two roots are used: the machine-wide Run key only tells whether a startup entry
            // named Quotes exists, while every option value comes from the per-user key.
            RegistryKey regLoad = Registry.LocalMachine; //For the startup registry entries
            RegistryKey regSave = Registry.CurrentUser; //For save data
            try {
                regLoad = regLoad.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", false);
                Object StartWithWindows = regLoad.GetValue("Quotes");
                if (StartWithWindows != null)
                    startWithWindowsToolStripMenuItem.Checked = true;
                // On a first run this key does not exist, OpenSubKey returns null, and the
                // GetValue call below throws into the catch, which creates the key.
                regSave = regSave.OpenSubKey("SOFTWARE\\AltaLia\\Quotes", false);
                // A missing value makes GetValue return null, so ToString throws and control goes
                // to the catch; the same holds for the two values read after it.
                string tempFile = regSave.GetValue("LoadFile", null).ToString();
                if (tempFile != null)
                    quotesFilename = tempFile;
                else
                    throw new Exception("Unable to read registry values");
                string showResume = regSave.GetValue("ShowOnResume", null).ToString();
                if (showResume != null)
                    showWhenResumingToolStripMenuItem.Checked = bool.Parse(showResume);
                else
                    throw new Exception("Unable to read registry values");
                string onTop = regSave.GetValue("OnTop", null).ToString();
                if (onTop != null) {
                    alwaysOnTopToolStripMenuItem.Checked = bool.Parse(onTop);
                    // Applied at once, so the form's TopMost follows the stored choice before the
                    // first UpdateForm.
                    TopMost = alwaysOnTopToolStripMenuItem.Checked;
                } regSave.Close();
            } catch { //If error, set registry settings to defaults, on the first run this occurs
                // Every failure above ends here, not only the first-run case, so one bad value
                // resets all settings.
                MessageBox.Show("Unable to read settings from the Windows registry, using default " +
                    "values.\nThis will happen the first time you run Quotes if " +
                    "another user installed it.", "Quotes Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                //First time user
                startWithWindowsToolStripMenuItem.Checked = true;
                showWhenResumingToolStripMenuItem.Checked = true;
                quotesFilename = "default.xml";
                alwaysOnTopToolStripMenuItem.Checked = true;
                RegistryKey firstUser = Registry.CurrentUser;
                // Writes the per-user defaults now, so the next start reads them without error.
                RegistryKey quoteKey = firstUser.CreateSubKey("SOFTWARE\\AltaLia\\Quotes");
                quoteKey.SetValue("OnTop", "True");
                quoteKey.SetValue("ShowOnResume", "True");
                quoteKey.SetValue("LoadFile", "default.xml");
                quoteKey.Close();
                firstUser.Close();
            } finally {
                // Closes the Run key opened at the start of the try.
                regLoad.Close();
            }
        }

        /// <summary>
        /// Writes the options to the per-user key, then the startup entry to the machine-wide Run
        /// key, which only an administrator may write; a failure there loses the startup entry alone.
        /// </summary>
        private void SaveConfig() { //New method, saves settings to registry
            RegistryKey regLoad = Registry.LocalMachine;
            RegistryKey regSave = Registry.CurrentUser;
            try {
                // A missing per-user key makes OpenSubKey return null, so SetValue throws and
                // nothing is saved.
                regSave = regSave.OpenSubKey("SOFTWARE\\AltaLia\\Quotes", true);
                regSave.SetValue("LoadFile", quotesFilename, RegistryValueKind.String);
                regSave.SetValue("ShowOnResume", showWhenResumingToolStripMenuItem.Checked.ToString(), RegistryValueKind.String);
                regSave.SetValue("OnTop", alwaysOnTopToolStripMenuItem.Checked.ToString(), RegistryValueKind.String);
                // The Run key is opened writable, which fails without administrator rights and
                // goes to the catch after the per-user values are already written.
                regLoad = regLoad.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
                if (startWithWindowsToolStripMenuItem.Checked) {
                    Microsoft.Win32.RegistryKey lm = Microsoft.Win32.Registry.LocalMachine;
                    lm = lm.OpenSubKey("SOFTWARE\\AltaLia\\Quotes", false);
                    // The startup command is built from the install directory stored in the
                    // machine-wide key, with Quotes.exe appended.
                    string temppath = lm.GetValue("Install_Dir").ToString();
                    lm.Close();
                    regLoad.SetValue("Quotes", temppath + "\\Quotes.exe", RegistryValueKind.String);
                } else {
                    // Passing false means no error is raised if no startup entry exists.
                    regLoad.DeleteValue("Quotes", false);
                }
            } catch {
                MessageBox.Show("Quotes was unable to save the settings to the Windows registry for an " +
                    "unknown reason.\nSettings changed since the program was started will be lost.", "Quotes Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            } finally {
                regLoad.Close();
                regSave.Close();
            }
        }
        #endregion

        private void deleteThisQuoteToolStripMenuItem_Click(object sender, EventArgs e) {
            DialogResult result = MessageBox.Show("Are you sure you want to delete this quote?", "Quotes Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            if (result == DialogResult.Yes) {
                // No quote is passed in, so the QuoteDB object decides which entry is removed; the
                // change stays in memory until the file is saved.
                myQuotes.DeleteQuote();
                MessageBox.Show("Quote deleted.\nRemember to save changes to make this permanent.", "Quotes Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Brings up a fresh random quote in place of the deleted one, or the empty-file
                // message if none remain.
                UpdateForm();
            } else {
                MessageBox.Show("Delete quote cancelled.", "Quotes Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void GetFileInformationtoolStripMenuItem_Click(object sender, EventArgs e) {
            // This item is enabled only when a database is loaded, so myQuotes is not null here.
            int no_of_quotes = myQuotes.GetNoOfQuotes();
            int no_of_sets = myQuotes.GetNoOfSets();
            int no_of_authors = myQuotes.GetNoOfAuthors();
            string categoryText = "category";
            string authorText = "author";
            switch (no_of_quotes) {
                case 0:
                    MessageBox.Show("There are no quotes in the current quotes file.", "Quotes Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
                case 1:
                    MessageBox.Show("There is 1 quote, over 1 category, from 1 author in the current quotes file.", "Quotes Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
                default:
                    // Example: 5 quotes, 1 set and 3 authors give "There are 5 quotes, over 1
                    // category, from 3 authors in the current quotes file."
                    if (no_of_sets > 1) categoryText = "categories";
                    if (no_of_authors > 1) authorText = "authors";
                    MessageBox.Show("There are " + no_of_quotes + " quotes, over " + no_of_sets + " " + categoryText + ", from " + no_of_authors + " " + authorText + " in the current quotes file.", "Quotes Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
            }
        }

        private void addAQuoteToolStripMenuItem_Click(object sender, EventArgs e) {
            AddQuote quoteEdit = new AddQuote();
            try {
                quoteEdit.TopMost = alwaysOnTopToolStripMenuItem.Checked;
                DialogResult result = quoteEdit.ShowDialog();
                // Any result other than Cancel counts as accepted.
                if (result != DialogResult.Cancel) {
                    string quote = quoteEdit.GetQuote();
                    string author = quoteEdit.GetAuthor();
                    string set = quoteEdit.GetSet();
                    // AddQuote returns the new quote, and it is drawn straight onto the labels
                    // rather than through UpdateForm, which would pick a random one.
                    myQuote = myQuotes.AddQuote(set, author, quote);
                    MessageBox.Show("Quote added to current quotes file.\nRemember this change is not saved until you save changed from the options menu.", "Quotes Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    QuoteLabel.Text = myQuote.GetQuote();
                    AuthorLabel.Text = myQuote.GetAuthor();
                    SetBox.Text = "Quote From " + myQuote.GetSet();
                    NextQuote.Enabled = true;
                    addAQuoteToolStripMenuItem.Enabled = true;
                    deleteThisQuoteToolStripMenuItem.Enabled = false;
                    GetFileInformationtoolStripMenuItem.Enabled = true;
                    saveQuotesStripMenuItem.Enabled = true;
                    saveAsToolStripMenuItem.Enabled = true;
                    modifyToolStripMenuItem.Enabled = false;
                    mergeToolStripMenuItem.Enabled = true;
                    // Same show sequence as UpdateForm, so the window comes forward with the new
                    // quote on it.
                    this.Visible = true;
                    ShowInTaskbar = true;
                    WindowState = FormWindowState.Normal;
                    TopMost = true;
                    NextQuote.Focus();
                } else {
                    MessageBox.Show("Add a quote cancelled.", "Quote Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            } catch {
                // Catches every exception from the dialog and from the database call alike.
                MessageBox.Show("Unable to add quote to quotes file.  Unknown error.", "Quotes Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e) {
            MessageBox.Show("Quotes v2,0\nPat Sample © 2008", "About Quotes", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void NewFile() { //Create a new file method
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Title = "Create A New Quotes File";
            fileDialog.AddExtension = true;
            fileDialog.CheckFileExists = false;
            fileDialog.CheckPathExists = false;
            fileDialog.Filter = "Quote Files (*.xml)|*.xml";
            fileDialog.CreatePrompt = false;
            fileDialog.DefaultExt = "*.xml";
            fileDialog.OverwritePrompt = true;
            fileDialog.RestoreDirectory = true;
            fileDialog.ValidateNames = true;
            // Cancel does nothing, so the current database and file name stay as they are.
            if (fileDialog.ShowDialog() == DialogResult.Cancel) {

            } else {
                try {
                    // The new, empty database is written to disk before it replaces the current
                    // one, so a failed save leaves the current database and file name in place.
                    QuoteLib.QuoteDB newQuotes = new QuoteLib.QuoteDB(1000);
                    newQuotes.SaveXml(fileDialog.FileName);
                    myQuotes = newQuotes;
                    quotesFilename = fileDialog.FileName;
                    UpdateForm();
                } catch {
                    MessageBox.Show("Error saving file.", "Quote Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }
        }

        private void OpenFile() { //Open a file
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Multiselect = false;
            fileDialog.ShowReadOnly = false;
            fileDialog.Title = "Open a Quotes File";
            fileDialog.AddExtension = true;
            fileDialog.CheckFileExists = true;
            fileDialog.CheckPathExists = true;
            fileDialog.Filter = "Quotes Files (*.xml)|*.xml";
            fileDialog.ValidateNames = true;
            fileDialog.RestoreDirectory = true;
            // Cancel leaves the current database untouched.
            if (fileDialog.ShowDialog() == DialogResult.Cancel) {

            } else {
                try {
                    // The new file name is adopted only after LoadXml succeeds; a failure keeps
                    // the previous database and path.
                    myQuotes = QuoteLib.QuoteDB.LoadXml(fileDialog.FileName);
                    quotesFilename = fileDialog.FileName;
                    UpdateForm();
                } catch {
                    MessageBox.Show("Error opening file.", "Quotes Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Returns true on success so the Save menu can confirm it; writes to quotesFilename
        /// without asking for a new name.
        /// </summary>
        private bool SaveFile() { //Save current file
            bool result = true;
            try {
                myQuotes.SaveXml(quotesFilename);
            } catch {
                MessageBox.Show("Error saving quotes database to " + quotesFilename + ".  " +
                    "Quotes database has not been saved.", "Quotes Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                result = false;
            }
            return result;
        }

        private void SaveFileAs() { //Save current file as...
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Title = "Save The Current Quotes File";
            fileDialog.AddExtension = true;
            fileDialog.CheckFileExists = false;
            fileDialog.CheckPathExists = false;
            fileDialog.Filter = "Quote Files (*.xml)|*.xml";
            fileDialog.CreatePrompt = false;
            fileDialog.DefaultExt = "*.xml";
            fileDialog.OverwritePrompt = true;
            fileDialog.RestoreDirectory = true;
            fileDialog.ValidateNames = true;
            if (fileDialog.ShowDialog() == DialogResult.Cancel) {

            } else {
                try {
                    // quotesFilename is updated only after a successful write, and it is not
                    // stored in the registry until the next SaveConfig call.
                    myQuotes.SaveXml(fileDialog.FileName);
                    quotesFilename = fileDialog.FileName;
                } catch {
                    MessageBox.Show("Error saving file.", "Quote Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }   
        }

        private void openFileStripMenuItem_Click(object sender, EventArgs e) {
            MessageBox.Show("Remember: Unsaved changes to the current file will be lost if you " +
                "open a new file.", "Quotes Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            OpenFile();
            // Stores the current file path in the registry so the next start opens it; this also
            // runs when the dialog was cancelled, rewriting the values already held.
            SaveConfig();
        }

        private void saveQuotesStripMenuItem_Click(object sender, EventArgs e) {
            DialogResult result = MessageBox.Show("Are you sure you want to save the current quotes file '" + quotesFilename + "'?", "Quotes Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            if (result == DialogResult.Yes) {
                if (SaveFile()) MessageBox.Show("Save completed successfully.", "Quotes Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            } else MessageBox.Show("Save cancelled.", "Quotes Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void newFileToolStripMenuItem_Click(object sender, EventArgs e) {
            MessageBox.Show("Remember: Unsaved changes to the current file will be lost if you " +
                "create a new file.", "Quotes Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            NewFile();
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e) {
            SaveFileAs();
        }

        private void modifyToolStripMenuItem_Click(object sender, EventArgs e) {
            modifyQuoteForm modQuote = new modifyQuoteForm();
            try {
                modQuote.SetQuote(QuoteLabel.Text);
                modQuote.SetAuthor(AuthorLabel.Text);
                // Removes the 11-character "Quote From " prefix to get the set name; this item is
                // enabled only while a real quote is shown, so the prefix is present.
                modQuote.SetSet(SetBox.Text.Substring(11));
                modQuote.TopMost = alwaysOnTopToolStripMenuItem.Checked;
                DialogResult result = modQuote.ShowDialog();
                if (result != DialogResult.Cancel) {
                    // ModifyQuote receives only the new values; which entry it changes is decided
                    // inside QuoteDB. The returned quote is then shown directly.
                    myQuote = myQuotes.ModifyQuote(modQuote.GetSet(), modQuote.GetAuthor(), modQuote.GetQuote());
                    MessageBox.Show("Quote updated.  Remember to save the file to keep changes after exiting Quotes.", "Quotes Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    QuoteLabel.Text = myQuote.GetQuote();
                    AuthorLabel.Text = myQuote.GetAuthor();
                    SetBox.Text = "Quote From " + myQuote.GetSet();
                } else {
                    MessageBox.Show("Modify quote cancelled.", "Quotes Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            } catch {
                MessageBox.Show("Unable to update quote to quotes file.  Unknown error.", "Quotes Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void startWithWindowsToolStripMenuItem_Click(object sender, EventArgs e) {
            // CheckOnClick has already toggled Checked before Click is raised, so SaveConfig
            // stores the new state.
            SaveConfig();
        }

        private void showWhenResumingToolStripMenuItem_Click(object sender, EventArgs e) {
            // Saves the new check state, which WndProc reads on every resume message.
            SaveConfig();
        }

        private void mainFormTimer_Tick(object sender, EventArgs e) {
            //Handle new quote popping up
            if (changeQuoteAfterDelayToolStripMenuItem.Checked &&
                DateTime.Now.Minute == minuteDelay &&
                DateTime.Now.Second >= secondDelay) {
                // UpdateForm draws its own random quote, so it chooses the quote that is shown.
                if (myQuotes != null) myQuote = myQuotes.RandomSelect();
                UpdateForm();
                // The next target is measured from the moment this popup fired, with one
                // subtraction of 60 to wrap past the hour.
                minuteDelay = DateTime.Now.Minute + delayTime;
                if (minuteDelay > 59 ) minuteDelay -= 60;
                secondDelay = DateTime.Now.Second;
            }
            //Handle minimize like hide (well actually yes, we're taking action)
            if (WindowState == FormWindowState.Minimized) {
                // The state is set back to Normal before hiding, so the window reopens at its
                // normal size.
                WindowState = FormWindowState.Normal;
                TopMost = true;
                ShowInTaskbar = false;
                this.Visible = false;
            }
        }

        private void changeQuoteAfterDelayToolStripMenuItem_Click(object sender, EventArgs e) {
            //Handle enabling the timer event
            if (changeQuoteAfterDelayToolStripMenuItem.Checked){
                ChangeQuoteDelay myQuoteDelay = new ChangeQuoteDelay();
                myQuoteDelay.TopMost = alwaysOnTopToolStripMenuItem.Checked;
                DialogResult result = myQuoteDelay.ShowDialog();
                if (result != DialogResult.Cancel) {
                    // The dialog's value is cast to int and used as whole minutes.
                    delayTime = (int) myQuoteDelay.getDelay();
                    // The first target is counted from now, using the same wrap as in
                    // mainFormTimer_Tick.
                    minuteDelay = DateTime.Now.Minute + delayTime;
                    if (minuteDelay > 59) minuteDelay -= 60;
                    secondDelay = DateTime.Now.Second;
                    mainFormTimer.Enabled = true;
                } else {
                    mainFormTimer.Enabled = false;
                    // Cancelling the dialog removes the check mark again, so the menu matches the
                    // disabled timer.
                    changeQuoteAfterDelayToolStripMenuItem.Checked = false;
                }
            } else {
                mainFormTimer.Enabled = false;
            }
        }

        private void alwaysOnTopToolStripMenuItem_Click(object sender, EventArgs e) {
            SaveConfig();
            // UpdateForm and the show handlers set TopMost to true regardless of this item, so it
            // mainly takes effect until the next time the window is shown.
            TopMost = alwaysOnTopToolStripMenuItem.Checked;
        }

        private void mergeFiles() { //Merge an external file into the current database
            // Stays null unless MergeFile succeeds, so myQuotes is replaced only by a completed
            // import.
            QuoteLib.QuoteDB mergedFile = null; //Set this in case merge fails
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Multiselect = false;
            fileDialog.ShowReadOnly = false;
            fileDialog.Title = "Select A Quotes File to Import Into the Current One";
            fileDialog.AddExtension = true;
            fileDialog.CheckFileExists = true;
            fileDialog.CheckPathExists = true;
            fileDialog.Filter = "Quotes Files (*.xml)|*.xml";
            fileDialog.ValidateNames = true;
            fileDialog.RestoreDirectory = true;
            if (fileDialog.ShowDialog() == DialogResult.Cancel) {

            } else {
                try {
                    // MergeFile returns the database used from now on; the import exists only in
                    // memory until the user saves, and the form is not refreshed here.
                    mergedFile = myQuotes.MergeFile(fileDialog.FileName);
                    MessageBox.Show("The requested file was successfully imported into the current Quotes file.\nPlease remember to save the changes made.", "Quotes Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    myQuotes = mergedFile;
                } catch {
                    MessageBox.Show("Error opening file.", "Quotes Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }  
        }

        private void mergeToolStripMenuItem_Click(object sender, EventArgs e) {
            mergeFiles();
        }
    }
}
