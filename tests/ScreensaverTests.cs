/*
 * Tests the screensaver's settings loading, keys, options dialog and command line by reaching its
 * static members through Ui. The last test starts the built screensaver under mono as a separate
 * process. The constructor clears the per-user key, runs from the test output directory and resets
 * quotesFilename, because static fields keep their values from one test to the next.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using QuotesScreensaver;
using Xunit;

namespace Tests {
    public class ScreensaverTests {
        const string Key = "SOFTWARE\\AltaLia\\QuotesScreensaver";
        /// <summary>
        /// Both types are looked up by name from OptionsForm's assembly, because the tests use them
        /// only through named members.
        /// </summary>
        static readonly Type Program = typeof(OptionsForm).Assembly.GetType("QuotesScreensaver.Program");
        static readonly Type Screen = typeof(OptionsForm).Assembly.GetType("QuotesScreensaver.OGLScr");

        public ScreensaverTests() {
            Registry.CurrentUser.DeleteSubKeyTree(Key, false);
            Environment.CurrentDirectory = Ui.Dir;
            Ui.Set(Screen, "quotesFilename", "QuotesScreensaver.xml");
        }

        static void WriteSettings(string boxes, string delay, string file) {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(Key);
            key.SetValue("noOfBoxes", boxes);
            key.SetValue("DelayTime", delay);
            key.SetValue("LoadFile", file);
            key.Close();
        }

        static string Setting(string name) {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(Key);
            return key == null ? null : (string)key.GetValue(name);
        }

        [Fact]
        public void LoadSettingsWritesTheDefaultsOnTheFirstRunAndReadsTheKeyLater() {
            // On a cleared key, loadSettings is expected to write the defaults 50, 15 and the
            // sample file name, and to load the sample's 6 quotes.
            Ui.Call(Screen, "loadSettings");
            Assert.Equal("50|15|QuotesScreensaver.xml", Setting("noOfBoxes") + "|" + Setting("DelayTime") + "|" + Setting("LoadFile"));
            Assert.Equal(6, ((QuoteLib.QuoteDB)Ui.Get(Screen, "myQuotes")).GetNoOfQuotes());

            // A file holding a single quote makes the loaded current quote known exactly.
            string file = Path.GetTempFileName();
            QuoteLib.QuoteDB db = new QuoteLib.QuoteDB(1);
            db.AddQuote("Set", "Author", "The only quote");
            db.SaveXml(file);
            WriteSettings("12", "7", file);
            Ui.Call(Screen, "loadSettings");
            Assert.Equal(12, Ui.Get(Screen, "noOfBoxes"));
            Assert.Equal(7, Ui.Get(Screen, "delayTime"));
            Assert.Equal("The only quote", ((QuoteLib.Quote)Ui.Get(Screen, "myQuote")).GetQuote());
        }

        [Fact]
        public void SpaceShowsAnotherQuoteAndDigitsSetTheSpeed() {
            Ui.Call(Screen, "loadSettings");
            Ui.Set(Screen, "moveTimer", new System.Timers.Timer(60000));
            for (int i = 0; i < 5; i++) {
                object before = Ui.Get(Screen, "myQuote");
                // anotherQuote is reset before each space, so the assert shows that this press set
                // it.
                Ui.Set(Screen, "anotherQuote", false);
                Ui.Call(Screen, "Keyboard", (byte)' ', 0, 0);
                Assert.NotSame(before, Ui.Get(Screen, "myQuote"));
                Assert.True((bool)Ui.Get(Screen, "anotherQuote"));
            }
            // Expected speed for each digit key: 0 gives 20, 1 gives 0, and 2 to 9 rise from 0.25
            // to 10.
            float[] speeds = { 20f, 0f, 0.25f, 0.5f, 1f, 2f, 3f, 5f, 7f, 10f };
            for (int digit = 0; digit <= 9; digit++) {
                Ui.Call(Screen, "Keyboard", (byte)('0' + digit), 0, 0);
                Assert.Equal(speeds[digit], Ui.Get(Screen, "speed"));
            }
        }

        [Fact]
        public void OptionsSaveWritesWhatTheScreensaverReads() {
            // The delay is saved as 20 and then changed to 99 in the dialog, so the checks show
            // that Save writes the new value and loadSettings reads it back.
            WriteSettings("40", "20", "QuotesScreensaver.xml");
            Ui ui = new Ui().File(QuoteLibTests.Sample);
            ui.Run(() => Ui.Main(Program, "/c"), form => {
                Assert.Equal("QuotesScreensaver.xml", ((Label)Ui.Get(form, "selectedFile")).Text);
                Assert.Equal(40m, ((NumericUpDown)Ui.Get(form, "noOfBoxes")).Value);
                ((Button)Ui.Get(form, "openButton")).PerformClick();
                ((NumericUpDown)Ui.Get(form, "delayTime")).Value = 99;
                ((Button)Ui.Get(form, "saveSettingsButton")).PerformClick();
            });
            Assert.Equal("40|99|" + QuoteLibTests.Sample, Setting("noOfBoxes") + "|" + Setting("DelayTime") + "|" + Setting("LoadFile"));
            Ui.Call(Screen, "loadSettings");
            Assert.Equal(99, Ui.Get(Screen, "delayTime"));
        }

        [Fact]
        public void OptionsRefuseAFileThatDoesNotLoadAndCancelSavesNothing() {
            string bad = Path.GetTempFileName();
            File.WriteAllText(bad, "not a quotes file");
            // The plain-text file is refused with an error. Cancel leaves the 300 unsaved, so the
            // key keeps the default 50 written when the cleared key was read.
            Ui ui = new Ui().File(bad).Press("OK");
            ui.Run(() => Ui.Main(Program, "/c"), form => {
                ((Button)Ui.Get(form, "openButton")).PerformClick();
                Assert.Equal("QuotesScreensaver.xml", ((Label)Ui.Get(form, "selectedFile")).Text);
                ((NumericUpDown)Ui.Get(form, "noOfBoxes")).Value = 300;
                ((Button)Ui.Get(form, "cancelButton")).PerformClick();
            });
            Assert.Equal("Quotes Error: Error opening file.", ui.Seen[1]);
            Assert.Equal("50", Setting("noOfBoxes"));
        }

        [Fact]
        public void PreviewReturnsAtOnceAndAnUnknownArgumentIsRefused() {
            // /p runs on the test thread and must return without showing anything, while an
            // unknown switch produces one message.
            Ui.Main(Program, "/p");
            Ui ui = new Ui().Press("OK");
            ui.Run(() => Ui.Main(Program, "/x"), null);
            Assert.Equal("Invalid Command Line Argument: Invalid command line argument :/x", ui.Seen[0]);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(47)] // a panel that leaves the 1024-pixel screen 20 pixels of room
        public void TheBuiltScreensaverKeepsDrawingUntilItIsEnded(int lines) {
            // With 0 lines no settings are written, so the screensaver starts from its defaults.
            if (lines > 0) {
                string file = Path.GetTempFileName();
                QuoteLib.QuoteDB db = new QuoteLib.QuoteDB(1);
                db.AddQuote("Set", "Author", "A tall quote" + new string('\n', lines));
                db.SaveXml(file);
                WriteSettings("50", "15", file);
            }
            // config is the name of Ui.Dir's parent directory, the build configuration, so the
            // screensaver is started from the matching build.
            string config = Path.GetFileName(Path.GetDirectoryName(Ui.Dir));
            ProcessStartInfo start = new ProcessStartInfo("mono", "QuotesScreensaver.exe /s");
            start.WorkingDirectory = Path.GetFullPath(Path.Combine(Ui.Dir, "../../../../QuotesScreensaver/bin", config, "net48"));
            start.UseShellExecute = false;
            start.RedirectStandardError = true;
            Process saver = Process.Start(start);
            // Still running after 4 seconds counts as success. The process is then killed and its
            // standard error is checked for "not found".
            Assert.False(saver.WaitForExit(4000), "the screensaver ended by itself");
            saver.Kill();
            saver.WaitForExit();
            Assert.DoesNotContain("not found", saver.StandardError.ReadToEnd());
        }
    }
}
