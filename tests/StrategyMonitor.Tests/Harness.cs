/*
 * Drives the strategy monitor screen from tests on the WinForms message loop. Screen.StartServer
 * gives each server a copy of the sample data in a new temp folder. Screen.Open then shows a form
 * that hosts the view and pumps messages so the view can load, and the Get, Invoke and Controls
 * helpers reach non-public fields, non-public methods and nested controls. Modal.Run watches for
 * modal forms with a timer while an action runs, and it closes each form through a caller-supplied
 * answer, recording the form's text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using O.Menu.Trade.StrategyMonitor;
using Stubs.Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StrategyMonitor.Tests
{
    /// <summary>
    /// Opens the screen as the Host does: a fresh server stand-in loaded from a copy of the sample
    /// data, a settings folder of its own, StrategyMonitorView docked in a shown form.
    /// </summary>
    internal sealed class Screen : IDisposable
    {
        public Form Form;
        public StrategyMonitorView View;

        /// <summary>A new server and, unless kept, a new settings folder.</summary>
        public static void StartServer(bool keepSettings = false)
        {
            // A Guid in "N" format gives a unique folder name of 32 hex digits, so no test reads
            // the data or settings left by another.
            string dir = Path.Combine(Path.GetTempPath(), "smtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string data = Path.Combine(dir, "data.xml");
            // sample-data.xml must be in the test output directory or File.Copy throws; the server
            // is handed only the copy.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-data.xml"), data);
            // With keepSettings the variable is left as it is, so whatever settings folder it
            // already names, for example the one from the previous StartServer, stays in effect
            // for the new server.
            if (!keepSettings)
            {
                Environment.SetEnvironmentVariable("STRATEGYMONITOR_SETTINGS", Path.Combine(dir, "settings"));
            }
            StubServices.Start(data);
        }

        /// <summary>
        /// Pass false after calling StartServer yourself, for example with keepSettings, so that
        /// Open does not replace that server.
        /// </summary>
        public static Screen Open(bool newServer = true)
        {
            if (newServer)
            {
                StartServer();
            }
            Screen screen = new Screen();
            screen.Form = new Form { Width = 1200, Height = 800 };
            screen.View = new StrategyMonitorView { Dock = DockStyle.Fill };
            screen.Form.Controls.Add(screen.View);
            // The form is shown before pumping; the 300 ms pump lets handle creation, timers and
            // posted calls run before the test inspects the view.
            screen.Form.Show();
            Pump(300);
            return screen;
        }

        public StrategyMonitorPanel Panel
        {
            // The private field is read by name through Get, so renaming it in the view makes this
            // throw MissingFieldException.
            get { return Get<StrategyMonitorPanel>(View, "_strategyMonitorpanel"); }
        }

        public EntrustStrategyPanel Entrusts
        {
            get { return Panel.GcEntrustDetail; }
        }

        public DealTreePanel Deals
        {
            get { return Get<DealTreePanel>(Panel, "gcDeal"); }
        }

        /// <summary>Clicks the strategy row with this scheme code in the strategy list.</summary>
        public void ClickStrategy(string schemeCode)
        {
            // A row matches when any of its cells, converted to a string, equals the code, and the
            // first match wins. The current cell moves to column 0 and the grid's protected
            // OnCellClick is called, so the handlers of a real click fire.
            O.BizControl.Spot.StrategyMonitorPanel list = Panel.SpotstrategyMonitorPanel;
            // Controls searches depth-first, so this is the first grid found under the list
            // control.
            DataGridView grid = Controls<DataGridView>(list).First();
            foreach (DataGridViewRow row in grid.Rows)
            {
                if (row.Cells.Cast<DataGridViewCell>().Any(c => Convert.ToString(c.Value) == schemeCode))
                {
                    grid.CurrentCell = row.Cells[0];
                    Invoke(grid, "OnCellClick", new DataGridViewCellEventArgs(0, row.Index));
                    Pump(300);
                    return;
                }
            }
            throw new InvalidOperationException("no strategy row " + schemeCode);
        }

        public void Dispose()
        {
            // The 50 ms pump lets the close and dispose messages be processed before the next test
            // opens its form.
            Form.Close();
            Form.Dispose();
            Pump(50);
        }

        public static T Get<T>(object owner, string field)
        {
            // Base types are walked because GetField with NonPublic finds private fields declared
            // on that exact type only. The first match, starting from the runtime type, wins.
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null)
                {
                    return (T)f.GetValue(owner);
                }
            }
            throw new MissingFieldException(owner.GetType().Name, field);
        }

        public static object Invoke(object owner, string method, params object[] args)
        {
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                // Overloads are matched on name and parameter count only, not on types; among
                // candidates with the same count, the first one GetMethods returns is called.
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                if (m != null)
                {
                    // An exception thrown inside the method reaches the caller wrapped in
                    // TargetInvocationException.
                    return m.Invoke(owner, args);
                }
            }
            throw new MissingMethodException(owner.GetType().Name, method);
        }

        /// <summary>
        /// Pre-order walk: a control is yielded before its children, and the walk continues inside
        /// matching controls, so nested matches are returned too.
        /// </summary>
        public static IEnumerable<T> Controls<T>(Control root) where T : Control
        {
            foreach (Control c in root.Controls)
            {
                if (c is T)
                {
                    yield return (T)c;
                }
                foreach (T inner in Controls<T>(c))
                {
                    yield return inner;
                }
            }
        }

        /// <summary>Runs the message loop for a while (timers, posted calls).</summary>
        public static void Pump(int milliseconds)
        {
            // DoEvents runs at least once even for 0 ms, with a 10 ms sleep after each round.
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            do
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            while (DateTime.Now < end);
        }

        public static bool WaitFor(Func<bool> condition, int milliseconds = 5000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            // The condition is checked before any pumping, so an already true condition returns at
            // once. A timeout returns false rather than throwing.
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }
    }

    /// <summary>
    /// Plays the user at modal dialogs: while an action runs, every modal form that opens is handed
    /// to the answer, which may fill its fields and returns how to close it (OK presses the form's
    /// AcceptButton when it has one). The texts of the forms seen are kept.
    /// </summary>
    internal sealed class Modal
    {
        public readonly List<Form> Seen = new List<Form>();
        public readonly List<string> Texts = new List<string>();

        public static Modal Run(Action action, Func<Form, DialogResult> answer)
        {
            Modal modal = new Modal();
            HashSet<Form> handled = new HashSet<Form>();
            // A WinForms timer ticks on the UI thread only while messages are pumped, that is
            // inside a ShowDialog loop or Screen.Pump. The handled set keeps a form from being
            // answered again on a later tick.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // The open forms are copied to a list because answering can close forms and change
                // OpenForms during the loop.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!form.Modal || !form.Visible || handled.Contains(form))
                    {
                        continue;
                    }
                    handled.Add(form);
                    // Answered through BeginInvoke: a modal form opened inside a Tick handler
                    // would stop this timer's ticks under Mono.
                    form.BeginInvoke((Action)(() =>
                    {
                        modal.Seen.Add(form);
                        modal.Texts.Add(TextOf(form));
                        DialogResult result = answer(form);
                        // An OK answer clicks the AcceptButton so the dialog's own handler decides
                        // the outcome; otherwise setting DialogResult closes the modal form with
                        // that result.
                        if (result == DialogResult.OK && form.AcceptButton != null)
                        {
                            form.AcceptButton.PerformClick();
                        }
                        else
                        {
                            form.DialogResult = result;
                        }
                    }));
                }
            };
            timer.Start();
            try
            {
                action();
                // The pump after the action lets queued BeginInvoke answers and dialogs that open
                // late be handled before the timer stops.
                Screen.Pump(200);
            }
            finally
            {
                // The timer is stopped and disposed even when the action throws.
                timer.Stop();
                timer.Dispose();
            }
            return modal;
        }

        /// <summary>Says yes: OK on a dialog (its AcceptButton), Yes on a message box.</summary>
        public static DialogResult Yes(Form form)
        {
            // A form without an AcceptButton gets Yes, which Run sets as that form's DialogResult.
            return form.AcceptButton != null ? DialogResult.OK : DialogResult.Yes;
        }

        public string AllText
        {
            // One line for each form, in the order the forms were answered.
            get { return string.Join("\n", Texts); }
        }

        private static string TextOf(Form form)
        {
            List<string> parts = new List<string> { form.Text };
            // Besides the title, this collects every string field declared on the form's own
            // classes up to, but not including, Form. It also collects each nested control's Text
            // and each grid cell's formatted value. Null and empty parts are dropped before the
            // space join.
            for (Type t = form.GetType(); t != null && t != typeof(Form); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.FieldType == typeof(string))
                    {
                        parts.Add((string)f.GetValue(form));
                    }
                }
            }
            foreach (Control c in Screen.Controls<Control>(form))
            {
                parts.Add(c.Text);
                DataGridView grid = c as DataGridView;
                if (grid != null)
                {
                    foreach (DataGridViewRow row in grid.Rows)
                    {
                        parts.AddRange(row.Cells.Cast<DataGridViewCell>().Select(x => Convert.ToString(x.FormattedValue)));
                    }
                }
            }
            return string.Join(" ", parts.Where(p => !string.IsNullOrEmpty(p)));
        }
    }
}
