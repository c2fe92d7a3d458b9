using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Autorun.Tests
{
    /// <summary>
    /// Drives the manager's controls as a user would: raises their events and answers the modal
    /// boxes they open.
    /// </summary>
    static class Ui
    {
        /// <summary>Raises a control's event through its protected On... method.</summary>
        public static void Raise(Control control, string method)
        {
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(EventArgs) }, null)
                .Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>The first control of that type under root, or the one of that name.</summary>
        public static T Find<T>(Control root, string name = null) where T : Control
        {
            foreach (Control child in root.Controls)
            {
                if (child is T && (name == null || child.Name == name))
                    return (T)child;
                T found = Find<T>(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Clicks the button of that caption on the next modal box or dialog that opens, once fill
        /// has set its controls, and returns the box's text as it was seen.
        /// </summary>
        public static Func<string> Answer(string caption, Type dialog = null, Action<Form> fill = null)
        {
            string seen = null;
            Thread answer = new Thread(() =>
            {
                DateTime end = DateTime.Now.AddSeconds(30);
                while (DateTime.Now < end)
                {
                    foreach (Form form in Application.OpenForms)
                    {
                        if (!form.Modal || !form.Visible || (dialog != null && !dialog.IsInstanceOfType(form)))
                            continue;
                        form.Invoke(new MethodInvoker(() =>
                        {
                            if (fill != null)
                                fill(form);
                            seen = Describe(form);
                            // a message box draws its text itself
                            foreach (FieldInfo field in form.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                                if (field.FieldType == typeof(string))
                                    seen += "|" + field.GetValue(form);
                            foreach (Button button in Buttons(form))
                                if (button.Text.Replace("&", "") == caption)
                                    button.PerformClick();
                            if (form.Visible)
                                form.Close();
                        }));
                        return;
                    }
                    Thread.Sleep(100);
                }
            });
            answer.IsBackground = true;
            answer.Start();
            return () => { answer.Join(); return seen; };
        }

        static string Describe(Control control)
        {
            string text = control.Text;
            foreach (Control child in control.Controls)
                text += "|" + Describe(child);
            return text;
        }

        static System.Collections.Generic.IEnumerable<Button> Buttons(Control root)
        {
            foreach (Control child in root.Controls)
            {
                if (child is Button)
                    yield return (Button)child;
                foreach (Button button in Buttons(child))
                    yield return button;
            }
        }
    }
}
