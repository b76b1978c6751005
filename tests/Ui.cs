using System;
using System.Linq;
using System.Windows.Forms;

namespace DIO.Tests
{
    // Drives a form the way a user does: every step runs on a tick of a Windows Forms timer of its
    // own, armed before the step runs, so a step that clicks into a handler's wait loop is followed
    // by the next step inside that loop. A step that returns false is tried again on the next tick.
    static class Ui
    {
        const int Patience = 500;

        public static int MessageBoxesClosed;

        // Runs the form as its Main does; returns whether it closed before the steps ran out.
        public static bool Run(Form form, params Func<bool>[] steps)
        {
            Exception error = null;
            int next = 0, tries = 0;
            bool closedByTest = false, closed = false;
            Timer timer = null;
            Action arm = null;
            arm = () =>
            {
                Timer own = timer = new Timer { Interval = 20 };
                own.Tick += (s, e) =>
                {
                    own.Dispose();
                    int i = next++;
                    if (i == steps.Length)
                    {
                        // Mono can tick inside a closing form's Dispose; a second Close there loses the quit.
                        if (!closed)
                        {
                            closedByTest = true;
                            form.Close();
                        }
                        return;
                    }
                    arm();
                    bool done;
                    try
                    {
                        done = steps[i]();
                    }
                    catch (Exception ex)
                    {
                        error = error ?? ex;
                        done = true;
                    }
                    if (done || ++tries >= Patience)
                        tries = 0;
                    else
                        next = i;
                };
                own.Start();
            };
            System.Threading.ThreadExceptionEventHandler onError = (s, e) => error = error ?? e.Exception;
            MessageBoxesClosed = 0;
            form.FormClosed += (s, e) => closed = true;
            Application.ThreadException += onError;
            arm();
            // A form closed while a handler's wait loop still spins never ends Run: fail the run instead.
            System.Threading.TimerCallback hung = _ =>
            {
                Console.Error.WriteLine(form.GetType().Assembly.GetName().Name + ": the message loop still runs after 60 s");
                Environment.Exit(1);
            };
            using (new System.Threading.Timer(hung, null, 60000, System.Threading.Timeout.Infinite))
                Application.Run(form);
            timer.Dispose();
            Application.ThreadException -= onError;
            if (error != null)
                throw new Exception("A step or handler failed", error);
            return !closedByTest;
        }

        public static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        public static string Text(Form form, string name)
        {
            return Find<Control>(form, name).Text;
        }

        public static bool Click(Form form, string name)
        {
            Find<Button>(form, name).PerformClick();
            return true;
        }

        // Closes the message box that the form opened with its own button; false while none is open.
        public static bool CloseMessageBox(Form form)
        {
            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form && f.Visible);
            if (box == null)
                return false;
            box.Controls.OfType<Button>().Single().PerformClick();
            MessageBoxesClosed++;
            return true;
        }
    }
}
