/*
 * Drives a Windows Forms program inside the test process, from its own entry point and on this
 * thread. Press, File and Fill queue canned dialog answers in the order the dialogs will appear.
 * Run then starts the program with two polling timers, one answering dialogs and one running the
 * script. It rethrows the first recorded failure and asserts that every queued answer was used.
 * The assembly attribute runs tests one at a time, so Application.OpenForms only ever holds one
 * program's forms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests {
    /// <summary>
    /// Plays the user of a program started through its own Main on this thread: one timer answers
    /// each modal dialog with the next queued answer (an unexpected one is cancelled and fails the
    /// test), another runs the script once the main window is up and no dialog is open. Seen keeps
    /// every dialog as "caption: text", or for the program's own dialogs "caption: field|field".
    /// </summary>
    class Ui {
        /// <summary>
        /// Lets one flag set reach private, public, instance and static members alike in the
        /// reflection helpers.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// Consumed front to back, one answer per dialog, by the answering timer.
        /// </summary>
        readonly Queue<Action<Form>> answers = new Queue<Action<Form>>();
        /// <summary>
        /// An answer runs later through BeginInvoke, so the dialog stays open for more ticks; this
        /// set stops it being recorded or answered twice.
        /// </summary>
        readonly HashSet<Form> answered = new HashSet<Form>();
        public readonly List<string> Seen = new List<string>();
        /// <summary>The folder of the test assembly, where the build copied the sample quotes file.</summary>
        public static readonly string Dir = System.IO.Path.GetDirectoryName(typeof(Ui).Assembly.Location);

        public Ui Press(string button) {
            answers.Enqueue(f => Click(f, button));
            return this;
        }

        public Ui File(string path) {
            answers.Enqueue(f => {
                // The editable combo box is the file name box; a Save button marks a save dialog,
                // otherwise Open is pressed.
                f.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                Click(f, f.Controls.OfType<Button>().Any(b => b.Text == "Save") ? "Save" : "Open");
            });
            return this;
        }

        public Ui Fill(params string[] values) {
            answers.Enqueue(f => {
                Control[] fields = Fields(f);
                for (int i = 0; i < values.Length; i++) {
                    // Values go to fields by position in tab order; a numeric field takes the
                    // parsed decimal, so "3" becomes 3m.
                    if (fields[i] is NumericUpDown) ((NumericUpDown)fields[i]).Value = decimal.Parse(values[i]);
                    else fields[i].Text = values[i];
                }
                Click(f, "OK");
            });
            return this;
        }

        public void Run(Action main, Action<Form> script) {
            Exception failure = null;
            // Resetting the deadline to MaxValue makes the timeout fire only once; closing forms
            // newest first shuts dialogs before their owners so main can return.
            DateTime deadline = DateTime.Now.AddSeconds(30);
            Timer answerer = new Timer();
            answerer.Interval = 50;
            answerer.Tick += delegate {
                if (DateTime.Now > deadline) {
                    deadline = DateTime.MaxValue;
                    failure = new TimeoutException("still running; seen: " + string.Join(" / ", Seen.ToArray()));
                    foreach (Form f in Application.OpenForms.Cast<Form>().Reverse().ToArray()) f.Close();
                }
                // The last matching open form is the newest dialog, the one on top.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !answered.Contains(f));
                if (dialog == null) return;
                answered.Add(dialog);
                FieldInfo text = dialog.GetType().GetField("msgbox_text", Any);
                Seen.Add(dialog.Text + ": " + (text != null ? text.GetValue(dialog)
                    : string.Join("|", Fields(dialog).Select(c => c.Text).ToArray())));
                // Only the first failure is kept, and the dialog is still dismissed with Cancel,
                // else OK, so the program can go on to exit.
                if (answers.Count == 0) failure = failure ?? new Exception("unexpected dialog: " + Seen[Seen.Count - 1]);
                Action<Form> answer = answers.Count > 0 ? answers.Dequeue() : (f => Click(f, "Cancel", "OK"));
                // Posting the answer lets it run after this tick returns, inside the dialog's own
                // message loop.
                dialog.BeginInvoke(answer, dialog);
            };
            Timer driver = new Timer();
            driver.Interval = 50;
            driver.Tick += delegate {
                Form window = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !f.Modal && f.Visible);
                // Waiting until no modal form is open keeps the script from racing with startup
                // dialogs.
                if (window == null || Application.OpenForms.Cast<Form>().Any(f => f.Modal)) return;
                // Stopped first so the script runs once even when it pumps messages through
                // WaitFor.
                driver.Stop();
                try {
                    script(window);
                } catch (Exception e) {
                    failure = e;
                    // Closing the main window ends the message loop, so main returns and Run can
                    // report the failure.
                    window.Close();
                }
            };
            answerer.Start();
            driver.Start();
            try {
                // The timers only tick while main's message loop runs; main returns when the
                // program exits.
                main();
            } finally {
                answerer.Dispose();
                driver.Dispose();
            }
            if (failure != null) throw new Exception("script failed", failure);
            Assert.Empty(answers);
        }

        /// <summary>Whether the window is on screen, as the X server has it (Mono's XplatUI).</summary>
        public static bool OnScreen(Form form) {
            // Reads an internal static type by reflection; taking Handle creates the window handle
            // if it does not yet exist.
            Type xplatui = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI");
            return (bool)xplatui.GetMethod("IsVisible", Any).Invoke(null, new object[] { form.Handle });
        }

        /// <summary>Lets the program run (its own timers included) until the condition holds, at most 5 s.</summary>
        public static bool WaitFor(Func<bool> condition) {
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!condition() && DateTime.Now < end) {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            // Checked once more so a condition met on the last pass still counts; false means 5 s
            // passed without it.
            return condition();
        }

        static Control[] Fields(Form f) {
            return f.Controls.Cast<Control>().Where(c => c is TextBox || c is NumericUpDown).OrderBy(c => c.TabIndex).ToArray();
        }

        static void Click(Form f, params string[] texts) {
            // Searches the form and one level of child containers, and strips the & mnemonic so
            // "&OK" matches "OK".
            Button button = f.Controls.OfType<Button>().Concat(f.Controls.Cast<Control>().SelectMany(c => c.Controls.OfType<Button>()))
                .First(b => texts.Contains(b.Text.Replace("&", "")));
            button.PerformClick();
        }

        public static object Get(object target, string name) {
            // A Type target means a static field, read with a null instance.
            return Member(target, name).GetValue(target as Type == null ? target : null);
        }

        public static void Set(object target, string name, object value) {
            Member(target, name).SetValue(target as Type == null ? target : null, value);
        }

        public static object Call(object target, string name, params object[] args) {
            Type type = target as Type ?? target.GetType();
            return type.GetMethod(name, Any).Invoke(target as Type == null ? target : null, args);
        }

        static FieldInfo Member(object target, string name) {
            return (target as Type ?? target.GetType()).GetField(name, Any);
        }

        public static void Main(Type program, params string[] args) {
            MethodInfo main = program.Assembly.EntryPoint;
            // Supports entry points declared with or without a string[] parameter.
            main.Invoke(null, main.GetParameters().Length == 0 ? null : new object[] { args });
        }
    }
}
