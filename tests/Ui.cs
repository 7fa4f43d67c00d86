using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Drives the program's windows on an STA thread, as a user would.</summary>
    internal static class Ui
    {
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        // What an answer threw: the windows are closed and Run throws it.
        private static Exception answerError;

        // Mono's WinForms keeps to one UI thread: every test's body runs on this one, in turn.
        private static readonly System.Collections.Concurrent.BlockingCollection<Action> work = new System.Collections.Concurrent.BlockingCollection<Action>();

        static Ui()
        {
            var thread = new Thread(() =>
            {
                foreach (Action action in work.GetConsumingEnumerable())
                {
                    action();
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>Runs body on the UI thread and rethrows what it, or an answer, throws.</summary>
        public static void Run(Action body)
        {
            Exception error = null;
            var finished = new ManualResetEventSlim();
            work.Add(() =>
            {
                answerError = null;
                try { body(); }
                catch (Exception e) { error = e; }
                error = answerError ?? error;
                foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                {
                    open.Close();
                }
                finished.Set();
            });
            Assert.True(finished.Wait(TimeSpan.FromSeconds(40)), "the UI thread did not finish");
            if (error != null)
            {
                throw new Exception(error.Message, error);
            }
        }

        /// <summary>
        /// Runs the whole program (Program.Main) on a thread of its own, for its Application.Run and
        /// Application.Exit are the thread's; what it or an answer throws is rethrown.
        /// </summary>
        public static void RunProgram(Action start)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                answerError = null;
                try { start(); }
                catch (Exception e) { error = e; }
                error = answerError ?? error;
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromSeconds(40)), "the program did not end");
            if (error != null)
            {
                throw new Exception(error.Message, error);
            }
        }

        /// <summary>Pumps messages until the condition holds.</summary>
        public static void WaitFor(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (answerError != null)
                {
                    throw answerError;
                }
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(20), "timed out; open: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + (f.GetType().Name == "MessageBoxForm" ? ":" + f.GetType().GetField("msgbox_text", Any).GetValue(f) : ""))));
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>Once a form that matches is the window on top (a modal one too), runs answer on it.</summary>
        public static void When(Func<Form, bool> match, Action<Form> answer)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Only the window on top answers: an answer never closes a window under a modal one.
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                form = form != null && match(form) ? form : null;
                if (form != null)
                {
                    timer.Stop();
                    try
                    {
                        answer(form);
                    }
                    catch (Exception error)
                    {
                        answerError = error;
                        foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                        {
                            open.Close();
                        }
                    }
                }
            };
            timer.Start();
        }

        public static void When<T>(Action<T> answer) where T : Form
        {
            When(f => f is T, f => answer((T)f));
        }

        /// <summary>Answers the next message box: gives its text to answer, then closes it.</summary>
        public static void WhenMessage(Action<string> answer)
        {
            When(f => f.GetType().Name == "MessageBoxForm", f =>
            {
                answer((string)f.GetType().GetField("msgbox_text", Any).GetValue(f));
                // A scan shows its message from its own thread: the box is closed on that thread.
                f.Invoke((MethodInvoker)f.Close);
            });
        }

        public static T Get<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, Any).GetValue(target);
        }

        public static void Set(object target, string name, object value)
        {
            target.GetType().GetField(name, Any).SetValue(target, value);
        }

        public static object Call(object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, Any).Invoke(target, args);
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>Clicks the item of the form's menu or tool strip that has this name.</summary>
        public static void Click(Form form, string itemName)
        {
            ToolStripItem item = form.Controls.OfType<ToolStrip>()
                .SelectMany(s => s.Items.Cast<ToolStripItem>().SelectMany(i => new[] { i }.Concat(i is ToolStripMenuItem ? ((ToolStripMenuItem)i).DropDownItems.Cast<ToolStripItem>() : new ToolStripItem[0])))
                .Single(i => i.Name == itemName);
            item.PerformClick();
        }
    }
}
