/*
 * Shows and edits the settings that OGLScr.loadSettings reads from the same registry key: the
 * quotes file, the quote delay in seconds and the number of boxes. The constructor fills the
 * controls from the registry, openButton_Click lets the user pick a quotes file and test-load it,
 * and saveSettingsButton_Click writes all three values back as strings and closes the form. Cancel
 * closes without writing anything.
 */
using System;
using System.Windows.Forms;
using QuoteLib;
using Microsoft.Win32;

namespace QuotesScreensaver
{
    public class OptionsForm : System.Windows.Forms.Form
    {
        QuoteDB myQuotes;
        private System.Windows.Forms.NumericUpDown delayTime;
        private System.Windows.Forms.Button openButton;
        private System.Windows.Forms.Label selectedFile;
        private System.Windows.Forms.Button saveSettingsButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Label delayLabel;
        private System.Windows.Forms.Label fileOpenLabel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.NumericUpDown noOfBoxes;
        /// <summary>
        /// After the constructor this holds the registry value or the default name, so Save and the
        /// error path in openButton_Click have a path to use.
        /// </summary>
        private string quotesFilename = null;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent must run first, because the code below writes to the controls it
        /// creates.
        /// </summary>
        public OptionsForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // On any read failure the defaults 50 boxes and 15 seconds are written and shown.
            // The registry keeps the written values until Save is clicked.
            try
            {
                RegistryKey settingsKey = Registry.CurrentUser;
                settingsKey = settingsKey.OpenSubKey("SOFTWARE\\AltaLia\\QuotesScreensaver", false);

                // A missing value throws here, which goes to the catch block.
                String loadFileKey     = settingsKey.GetValue("LoadFile", null).ToString();
                if (loadFileKey != null)
                {
                    quotesFilename = loadFileKey;
                    // Long paths keep only their last 40 characters; for example, a 55-character
                    // path shows as "..." followed by characters 15 to 54.
                    if(quotesFilename.Length > 40) selectedFile.Text = "..." +quotesFilename.Substring(quotesFilename.Length-40);
                    else selectedFile.Text = quotesFilename;
                }

                String delayTimeKey    = (String)settingsKey.GetValue("DelayTime", null);
                if (delayTimeKey != null)
                {
                    // A value above the control's Maximum of 120 throws and goes to the catch
                    // block, as does a box count outside 10..500; the catch then replaces any
                    // values already shown.
                    delayTime.Value = (Int32.Parse(delayTimeKey));
                }

                String noOfBoxesKey    = (String)settingsKey.GetValue("noOfBoxes", null);
                if (noOfBoxesKey != null)
                {
                    noOfBoxes.Value = (Int32.Parse(noOfBoxesKey));
                }
                settingsKey.Close();
            }
            catch
            {
                RegistryKey settingsKey = Registry.CurrentUser;
                RegistryKey appKey = settingsKey.CreateSubKey("SOFTWARE\\AltaLia\\QuotesScreensaver");
                appKey.SetValue("noOfBoxes", "50");
                appKey.SetValue("DelayTime", "15");
                appKey.SetValue("LoadFile", "QuotesScreensaver.xml");
                appKey.Close();
                settingsKey.Close();
                quotesFilename = "QuotesScreensaver.xml";
                if(quotesFilename.Length > 40) selectedFile.Text = "..." +quotesFilename.Substring(quotesFilename.Length-40);
                else selectedFile.Text = quotesFilename;
                delayTime.Value = 15;
                noOfBoxes.Value = 50;

            }
        }

        private void openButton_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog myDialog = new OpenFileDialog();
            myDialog.Multiselect = false;
            myDialog.ShowReadOnly = false;
            myDialog.Title = "Open a Quotes File";
            myDialog.AddExtension = true;
            myDialog.CheckFileExists = true;
            myDialog.CheckPathExists = true;
            myDialog.Filter = "Quotes Files (*.xml)|*.xml";
            myDialog.ValidateNames = true;
            myDialog.RestoreDirectory = true;   // so later file access okay
            // Cancelling leaves the current selection unchanged.
            if( myDialog.ShowDialog() == DialogResult.Cancel) return;

            try
            {
                // The file is loaded before the path is taken, so a file that fails to load never
                // replaces the current selection.
                myQuotes = QuoteDB.LoadXml(myDialog.FileName);
                quotesFilename = myDialog.FileName;
                if(quotesFilename.Length > 40) selectedFile.Text = "..." +quotesFilename.Substring(quotesFilename.Length-40);
                else selectedFile.Text = quotesFilename;
            }
            catch
            {
                // The label shows the previous file again, which is still the one that will be
                // saved.
                MessageBox.Show("Error opening file.", "Quotes Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                if(quotesFilename.Length > 40) selectedFile.Text = "..." +quotesFilename.Substring(quotesFilename.Length-40);
                else selectedFile.Text = quotesFilename;
            }
        }

        /// <summary>
        /// The key exists here because the constructor either opened it or created it. Values are
        /// stored as strings, because OGLScr casts them to String before parsing.
        /// </summary>
        private void saveSettingsButton_Click(object sender, System.EventArgs e)
        {
            RegistryKey settingsKey = Registry.CurrentUser;
            settingsKey = settingsKey.OpenSubKey("SOFTWARE\\AltaLia\\QuotesScreensaver", true);
            settingsKey.SetValue("LoadFile", quotesFilename, RegistryValueKind.String);
            // The controls hold whole numbers, so for example 15 is written as "15", which
            // Int32.Parse reads back.
            settingsKey.SetValue("DelayTime", delayTime.Value.ToString(), RegistryValueKind.String);
            settingsKey.SetValue("noOfBoxes", noOfBoxes.Value.ToString(), RegistryValueKind.String);
            settingsKey.Close();
            Close();
        }

        /// <summary>
        /// Closes without writing anything to the registry.
        /// </summary>
        private void cancelButton_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsForm));
            this.delayTime = new System.Windows.Forms.NumericUpDown();
            this.openButton = new System.Windows.Forms.Button();
            this.selectedFile = new System.Windows.Forms.Label();
            this.saveSettingsButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.delayLabel = new System.Windows.Forms.Label();
            this.fileOpenLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.noOfBoxes = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.delayTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.noOfBoxes)).BeginInit();
            this.SuspendLayout();
            // 
            // delayTime
            // 
            this.delayTime.Location = new System.Drawing.Point(12, 142);
            this.delayTime.Maximum = new decimal(new int[] {
                                                               120,
                                                               0,
                                                               0,
                                                               0});
            this.delayTime.Name = "delayTime";
            this.delayTime.Size = new System.Drawing.Size(120, 20);
            this.delayTime.TabIndex = 0;
            this.delayTime.Value = new decimal(new int[] {
                                                              30,
                                                              0,
                                                              0,
                                                              0});
            // 
            // openButton
            // 
            this.openButton.Location = new System.Drawing.Point(12, 34);
            this.openButton.Name = "openButton";
            this.openButton.Size = new System.Drawing.Size(75, 23);
            this.openButton.TabIndex = 1;
            this.openButton.Text = "File Select";
            this.openButton.UseVisualStyleBackColor = true;
            this.openButton.Click += new System.EventHandler(this.openButton_Click);
            // 
            // selectedFile
            // 
            this.selectedFile.AutoSize = true;
            this.selectedFile.Location = new System.Drawing.Point(9, 92);
            this.selectedFile.Name = "selectedFile";
            this.selectedFile.Size = new System.Drawing.Size(85, 13);
            this.selectedFile.TabIndex = 2;
            this.selectedFile.Text = "No File Selected";
            // 
            // saveSettingsButton
            // 
            this.saveSettingsButton.Location = new System.Drawing.Point(12, 321);
            this.saveSettingsButton.Name = "saveSettingsButton";
            this.saveSettingsButton.Size = new System.Drawing.Size(75, 23);
            this.saveSettingsButton.TabIndex = 3;
            this.saveSettingsButton.Text = "Save";
            this.saveSettingsButton.UseVisualStyleBackColor = true;
            this.saveSettingsButton.Click += new System.EventHandler(this.saveSettingsButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(205, 321);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // delayLabel
            // 
            this.delayLabel.AutoSize = true;
            this.delayLabel.Location = new System.Drawing.Point(9, 125);
            this.delayLabel.Name = "delayLabel";
            this.delayLabel.Size = new System.Drawing.Size(120, 13);
            this.delayLabel.TabIndex = 6;
            this.delayLabel.Text = "Quote Delay (Seconds):";
            // 
            // fileOpenLabel
            // 
            this.fileOpenLabel.AutoSize = true;
            this.fileOpenLabel.Location = new System.Drawing.Point(9, 9);
            this.fileOpenLabel.Name = "fileOpenLabel";
            this.fileOpenLabel.Size = new System.Drawing.Size(197, 13);
            this.fileOpenLabel.TabIndex = 7;
            this.fileOpenLabel.Text = "Click this button to choose a Quotes file:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 75);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 13);
            this.label1.TabIndex = 8;
            this.label1.Text = "Current File:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(9, 234);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(262, 13);
            this.label5.TabIndex = 12;
            this.label5.Text = "Once you have set your options please click on Save.";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(9, 256);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(149, 13);
            this.label6.TabIndex = 13;
            this.label6.Text = "With the screensaver running:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(9, 269);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(265, 13);
            this.label7.TabIndex = 14;
            this.label7.Text = "Enter, Esc or a left mouse click closes the screensaver";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(9, 282);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(140, 13);
            this.label8.TabIndex = 15;
            this.label8.Text = "Space shows another quote";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(9, 180);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(91, 13);
            this.label9.TabIndex = 16;
            this.label9.Text = "Number of Boxes:";
            // 
            // noOfBoxes
            // 
            this.noOfBoxes.Location = new System.Drawing.Point(12, 197);
            this.noOfBoxes.Maximum = new decimal(new int[] {
                                                               500,
                                                               0,
                                                               0,
                                                               0});
            this.noOfBoxes.Minimum = new decimal(new int[] {
                                                               10,
                                                               0,
                                                               0,
                                                               0});
            this.noOfBoxes.Name = "noOfBoxes";
            this.noOfBoxes.Size = new System.Drawing.Size(120, 20);
            this.noOfBoxes.TabIndex = 17;
            this.noOfBoxes.Value = new decimal(new int[] {
                                                             25,
                                                             0,
                                                             0,
                                                             0});
            // 
            // OptionsForm
            // 
            this.AcceptButton = this.saveSettingsButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(292, 358);
            this.Controls.Add(this.noOfBoxes);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.fileOpenLabel);
            this.Controls.Add(this.selectedFile);
            this.Controls.Add(this.delayLabel);
            this.Controls.Add(this.openButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.delayTime);
            this.Controls.Add(this.saveSettingsButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(300, 468);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 350);
            this.Name = "OptionsForm";
            this.Text = "Quotes Screensaver Options";
            ((System.ComponentModel.ISupportInitialize)(this.delayTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.noOfBoxes)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
