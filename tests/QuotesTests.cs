/*
 * Drives the Quotes main window end to end. Each test clears the per-user settings key and the Run
 * entry, works in a fresh temp directory holding a copy of the sample file, and starts the form
 * through Ui. The scripts click controls and call private handlers by name. Each Fill, Press and
 * File in a Ui chain lines up, in order, with one entry of ui.Seen, read as "title: text". That is
 * how the asserted indices are reached.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Tests {
    public class QuotesTests {
        const string Key = "SOFTWARE\\AltaLia\\Quotes";
        const string RunKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own GUID-named
        /// directory.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        readonly string file;

        public QuotesTests() {
            // The false argument makes a missing key no error, so a clean machine behaves like one
            // after earlier runs.
            Registry.CurrentUser.DeleteSubKeyTree(Key, false);
            // The Run entry lives under LocalMachine, so opening it for writing needs rights to
            // that hive. The false passed to DeleteValue likewise ignores an absent value.
            RegistryKey run = Registry.LocalMachine.OpenSubKey(RunKey, true);
            run.DeleteValue("Quotes", false);
            run.Close();
            Directory.CreateDirectory(dir);
            // With the working directory switched to dir, any relative path the program opens or
            // creates resolves inside dir.
            Environment.CurrentDirectory = dir;
            file = Path.Combine(dir, "quotes.xml");
            File.Copy(QuoteLibTests.Sample, file);
        }

        /// <summary>Settings as an earlier run saved them: the copied sample file, both options off.</summary>
        void Saved() {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(Key);
            key.SetValue("LoadFile", file);
            key.SetValue("ShowOnResume", "False");
            key.SetValue("OnTop", "False");
            key.Close();
        }

        static string Setting(string name) {
            // OpenSubKey yields null for an absent key, so this is only called after a run that
            // has written its settings.
            return (string)Registry.CurrentUser.OpenSubKey(Key).GetValue(name);
        }

        static void Run(Ui ui, Action<Quotes.Quotes> script) {
            // Ui.Main starts the real Quotes type, and the second lambda casts the form it
            // receives back to the concrete class for the script.
            ui.Run(() => Ui.Main(typeof(Quotes.Quotes)), form => script((Quotes.Quotes)form));
        }

        static string Text(Quotes.Quotes q, string control) {
            return ((Control)Ui.Get(q, control)).Text;
        }

        static ToolStripMenuItem Item(Quotes.Quotes q, string name) {
            return (ToolStripMenuItem)Ui.Get(q, name);
        }

        static void Click(Quotes.Quotes q, string name) {
            object control = Ui.Get(q, name);
            if (control is Button) ((Button)control).PerformClick();
            else ((ToolStripItem)control).PerformClick();
        }

        static int Count(string path) {
            return QuoteLib.QuoteDB.LoadXml(path).GetNoOfQuotes();
        }

        [Fact]
        public void FirstRunUsesTheDefaultsAndCreatesANewFile() {
            string created = Path.Combine(dir, "new.xml");
            // With no registry key, an error comes first. When default.xml cannot be opened, the
            // program asks to create a file; Yes plus the file name makes it create new.xml with
            // no quotes.
            Ui ui = new Ui().Press("OK").Press("Yes").File(created);
            Run(ui, q => {
                Assert.StartsWith("There are no quotes in the current file.", Text(q, "QuoteLabel"));
                Assert.False(Item(q, "modifyToolStripMenuItem").Enabled);
                Click(q, "Quit");
            });
            Assert.StartsWith("Quotes Error: Unable to read settings from the Windows registry", ui.Seen[0]);
            Assert.StartsWith("Quotes Question: Unable to open quote file 'default.xml'", ui.Seen[1]);
            Assert.Equal(0, Count(created));
            Assert.Equal(created + "|True|True", Setting("LoadFile") + "|" + Setting("ShowOnResume") + "|" + Setting("OnTop"));
        }

        [Fact]
        public void FirstRunWithNoFileOpenedOffersNoFileJobs() {
            // Answering No to the create question leaves the window with no database. Seen[4] is
            // the error the add handler reports when it is called anyway.
            Ui ui = new Ui().Press("OK").Press("No").Press("Cancel").Press("OK").Press("OK").Fill("1");
            Run(ui, q => {
                Assert.StartsWith("There is no quotes file loaded.", Text(q, "QuoteLabel"));
                Assert.False(Item(q, "addAQuoteToolStripMenuItem").Enabled);
                Assert.False(Item(q, "saveQuotesStripMenuItem").Enabled);
                // The handler is called directly because its menu item is disabled, and
                // PerformClick does nothing on a disabled ToolStripItem.
                Ui.Call(q, "addAQuoteToolStripMenuItem_Click", null, EventArgs.Empty);
                Click(q, "changeQuoteAfterDelayToolStripMenuItem");
                // The current minute with second 0 makes the next tick find the delay already up,
                // so the pop-up path runs with no quotes loaded.
                Ui.Set(q, "minuteDelay", DateTime.Now.Minute);
                Ui.Set(q, "secondDelay", 0);
                Ui.Call(q, "mainFormTimer_Tick", null, EventArgs.Empty);
                Click(q, "Quit");
            });
            Assert.Equal("Quotes Error: Unable to add quote to quotes file.  Unknown error.", ui.Seen[4]);
        }

        [Fact]
        public void LaterRunsOpenTheSavedFileAndOptions() {
            Saved();
            Ui ui = new Ui();
            Run(ui, q => {
                Assert.StartsWith("Quote From ", Text(q, "SetBox"));
                Assert.False(Item(q, "showWhenResumingToolStripMenuItem").Checked);
                Assert.False(Item(q, "alwaysOnTopToolStripMenuItem").Checked);
                Assert.False(Item(q, "startWithWindowsToolStripMenuItem").Checked);
                string before = Text(q, "QuoteLabel");
                Click(q, "NextQuote");
                Assert.NotEqual(before, Text(q, "QuoteLabel"));
                Click(q, "Quit");
            });
            Assert.Empty(ui.Seen);
        }

        [Fact]
        public void HideShowAndMinimiseMoveTheWindowToTheTray() {
            Saved();
            NotifyIcon icon = null;
            Run(new Ui(), q => {
                object quotes = Ui.Get(q, "myQuotes");
                icon = (NotifyIcon)Ui.Get(q, "SystemTrayIcon");
                Click(q, "HideButton");
                Assert.False(q.Visible || Ui.OnScreen(q));
                // Each double-click on the tray icon toggles the window: the first brings it back
                // to the taskbar and screen, the second hides it again.
                Ui.Call(q, "SystemTrayIcon_MouseDoubleClick", null, null);
                Assert.True(q.Visible && q.ShowInTaskbar && Ui.OnScreen(q));
                Ui.Call(q, "SystemTrayIcon_MouseDoubleClick", null, null);
                Assert.False(q.Visible || Ui.OnScreen(q));
                Click(q, "ShowMainWindow");
                Assert.True(q.Visible && Ui.OnScreen(q));
                q.WindowState = FormWindowState.Minimized;
                // The assignment alone does not hide the window, so the test polls until it is
                // gone. It also expects the state to be back to Normal for the next show.
                Assert.True(Ui.WaitFor(() => !q.Visible && !Ui.OnScreen(q)), "minimising did not hide the window");
                Assert.Equal(FormWindowState.Normal, q.WindowState);
                Assert.Same(quotes, Ui.Get(q, "myQuotes"));
                Item(q, "showWhenResumingToolStripMenuItem").Checked = true;
                // Exit is expected to save the option just checked and to hide the tray icon.
                Click(q, "exitToolStripMenuItem");
            });
            Assert.Equal("True", Setting("ShowOnResume"));
            Assert.False(icon.Visible, "the tray icon is still shown after Exit");
        }

        [Fact]
        public void AResumeShowsANewQuoteOnlyWhenAskedFor() {
            Saved();
            Run(new Ui(), q => {
                Message resume = Message.Create(q.Handle, 0x0218, (IntPtr)7, IntPtr.Zero);
                Click(q, "HideButton");
                // The same resume message goes straight to WndProc twice. With the option off, the
                // hidden window stays hidden; once the option is clicked on, the window is shown.
                Ui.Call(q, "WndProc", resume);
                Assert.False(q.Visible);
                Click(q, "showWhenResumingToolStripMenuItem");
                Ui.Call(q, "WndProc", resume);
                Assert.True(q.Visible);
                Click(q, "Quit");
            });
            Assert.Equal("True", Setting("ShowOnResume"));
        }

        [Fact]
        public void StartWithWindowsWritesAndRemovesTheRunEntry() {
            Saved();
            // The expected Run value is the Install_Dir value under LocalMachine plus Quotes.exe,
            // so that value must already exist.
            string installDir = (string)Registry.LocalMachine.OpenSubKey(Key).GetValue("Install_Dir");
            object entry = null;
            Run(new Ui(), q => {
                Click(q, "startWithWindowsToolStripMenuItem");
                entry = Registry.LocalMachine.OpenSubKey(RunKey).GetValue("Quotes");
                Click(q, "startWithWindowsToolStripMenuItem");
                Click(q, "Quit");
            });
            Assert.Equal(installDir + "\\Quotes.exe", entry);
            Assert.Null(Registry.LocalMachine.OpenSubKey(RunKey).GetValue("Quotes"));
        }

        [Fact]
        public void AddModifyAndDeleteChangeTheQuotesUntilSaved() {
            Saved();
            // The answers run in click order. Seen[3] is the note after the cancelled add, Seen[7]
            // the note after the cancelled modify, Seen[9] the note after the refused delete, and
            // Seen[13] the note after the save.
            Ui ui = new Ui().Fill("Well begun is half done.", "Aristotle", "Philosophy").Press("OK")
                .Press("Cancel").Press("OK")
                .Fill("Edited text", "Edited author", "Edited set").Press("OK")
                .Press("Cancel").Press("OK")
                .Press("No").Press("OK")
                .Press("Yes").Press("OK")
                .Press("Yes").Press("OK");
            string shown = null;
            Run(ui, q => {
                Click(q, "addAQuoteToolStripMenuItem");
                Assert.Equal("Well begun is half done.|Aristotle|Quote From Philosophy", Text(q, "QuoteLabel") + "|" + Text(q, "AuthorLabel") + "|" + Text(q, "SetBox"));
                Assert.False(Item(q, "modifyToolStripMenuItem").Enabled, "Modify would edit the quote shown before the added one");
                Click(q, "addAQuoteToolStripMenuItem");
                Click(q, "NextQuote");
                // Substring(11) drops the eleven-character "Quote From " prefix, so shown matches
                // the fields as the modify dialog lists them.
                shown = Text(q, "QuoteLabel") + "|" + Text(q, "AuthorLabel") + "|" + Text(q, "SetBox").Substring(11);
                Click(q, "modifyToolStripMenuItem");
                Assert.Equal("Edited text|Edited author|Quote From Edited set", Text(q, "QuoteLabel") + "|" + Text(q, "AuthorLabel") + "|" + Text(q, "SetBox"));
                Click(q, "modifyToolStripMenuItem");
                Click(q, "deleteThisQuoteToolStripMenuItem");
                Click(q, "deleteThisQuoteToolStripMenuItem");
                // The count is still 6 before the save: adds, edits and deletes stay in memory
                // until then.
                Assert.Equal(6, Count(file));
                Click(q, "saveQuotesStripMenuItem");
                Click(q, "Quit");
            });
            Assert.Equal("Quote Information: Add a quote cancelled.", ui.Seen[3]);
            Assert.Equal("Modify This Quote: " + shown, ui.Seen[4]);
            Assert.Equal("Modify This Quote: Edited text|Edited author|Edited set", ui.Seen[6]);
            Assert.Equal("Quotes Information: Modify quote cancelled.", ui.Seen[7]);
            Assert.Equal("Quotes Information: Delete quote cancelled.", ui.Seen[9]);
            Assert.Equal("Quotes Information: Save completed successfully.", ui.Seen[13]);
            // One quote was added and the edited quote deleted, so the saved file is back to 6
            // quotes and holds no edited text.
            Assert.Equal(6, Count(file));
            Assert.DoesNotContain("Edited", File.ReadAllText(file));
        }

        [Fact]
        public void FileMenuOpensSavesImportsAndCreatesFiles() {
            Saved();
            string bad = Path.Combine(dir, "bad.xml"), other = Path.Combine(dir, "other.xml"), created = Path.Combine(dir, "new.xml");
            File.WriteAllText(bad, "<QuoteDB/>");
            Ui ui = new Ui().Press("OK").File(bad).Press("OK")
                .File(other).Press("No").Press("OK")
                .File(file).Press("OK").Press("OK")
                .File(Path.Combine(bad, "new.xml")).Press("OK").Press("OK").Press("OK").Press("Cancel")
                .Press("OK").File(created).Press("OK");
            Run(ui, q => {
                string shown = Text(q, "QuoteLabel");
                Click(q, "openFileStripMenuItem");
                Assert.Equal(shown, Text(q, "QuoteLabel"));
                Click(q, "saveAsToolStripMenuItem");
                Click(q, "saveQuotesStripMenuItem");
                Click(q, "mergeToolStripMenuItem");
                Click(q, "newFileToolStripMenuItem");
                Click(q, "GetFileInformationtoolStripMenuItem");
                Click(q, "newFileToolStripMenuItem");
                Click(q, "newFileToolStripMenuItem");
                Assert.StartsWith("There are no quotes in the current file.", Text(q, "QuoteLabel"));
                Click(q, "GetFileInformationtoolStripMenuItem");
                Click(q, "Quit");
            });
            Assert.Equal("Quotes Error: Error opening file.", ui.Seen[2]);
            Assert.Equal("Quotes Question: Are you sure you want to save the current quotes file '" + other + "'?", ui.Seen[4]);
            Assert.Equal("Quotes Information: Save cancelled.", ui.Seen[5]);
            // 12 is the 6 shown quotes merged with the same 6 again from the copied file. Sets and
            // authors are counted as distinct values, so they stay at 3 and 5.
            Assert.Equal("Quotes Information: There are 12 quotes, over 3 categories, from 5 authors in the current quotes file.", ui.Seen[11]);
            Assert.Equal("Quotes Information: There are no quotes in the current quotes file.", ui.Seen[16]);
            Assert.Equal(6, Count(other));
            Assert.Equal(0, Count(created));
            Assert.Equal(created, Setting("LoadFile"));
        }

        [Fact]
        public void PopupAfterDelayPopsANewQuoteEveryDelay() {
            Saved();
            // Waiting until before second 58 keeps the minute from rolling over between the click
            // and the asserts that compute it from DateTime.Now.
            Ui.WaitFor(() => DateTime.Now.Second < 58);
            Ui ui = new Ui().Fill("5").Press("Cancel");
            Run(ui, q => {
                Timer timer = (Timer)Ui.Get(q, "mainFormTimer");
                Click(q, "changeQuoteAfterDelayToolStripMenuItem");
                Assert.True(timer.Enabled);
                // The next pop-up minute is the current minute plus the 5 filled in, wrapped past
                // 59: at minute 57 it is 2.
                Assert.Equal((DateTime.Now.Minute + 5) % 60, Ui.Get(q, "minuteDelay"));
                Click(q, "HideButton");
                Ui.Set(q, "minuteDelay", DateTime.Now.Minute);
                Ui.Set(q, "secondDelay", DateTime.Now.Second);
                Ui.Call(q, "mainFormTimer_Tick", null, EventArgs.Empty);
                Assert.True(q.Visible, "no pop-up when the delay was up");
                Assert.Equal((DateTime.Now.Minute + 5) % 60, Ui.Get(q, "minuteDelay"));
                Click(q, "changeQuoteAfterDelayToolStripMenuItem");
                Assert.False(timer.Enabled);
                Click(q, "changeQuoteAfterDelayToolStripMenuItem");
                Assert.False(timer.Enabled || Item(q, "changeQuoteAfterDelayToolStripMenuItem").Checked);
                Click(q, "Quit");
            });
            // The dialog is recorded with its starting value of 1, before the 5 is filled in.
            Assert.Equal("Popup With New Quote After Delay: 1", ui.Seen[0]);
        }

        [Fact]
        public void AlwaysOnTopAndAboutQuotes() {
            Saved();
            Ui ui = new Ui().Press("OK");
            Run(ui, q => {
                Click(q, "alwaysOnTopToolStripMenuItem");
                Assert.True(q.TopMost);
                Click(q, "aboutToolStripMenuItem");
                Click(q, "Quit");
            });
            Assert.Equal("True", Setting("OnTop"));
            Assert.Equal("About Quotes: Quotes v2,0\nPat Sample \u00a9 2008", ui.Seen[0]);
        }
    }
}
