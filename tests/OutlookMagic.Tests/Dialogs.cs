using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace OutlookMagic.Tests
{
    /// <summary>
    /// Answers each modal dialog as a user would: a WinForms timer, started before the dialog,
    /// notes what the dialog says and clicks the button that the answer names.
    /// </summary>
    internal sealed class Dialogs : IDisposable
    {
        readonly Timer m_Timer = new Timer() { Interval = 100 };
        internal readonly List<string> Said = new List<string>();

        internal Dialogs(Func<Form, string> answer)
        {
            m_Timer.Tick += delegate
            {
                foreach (Form form in new ArrayList(Application.OpenForms))
                {
                    if (!form.Modal || !form.Visible)
                    {
                        continue;
                    }
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    Said.Add(form.Text + ": " + (text == null ? "" : text.GetValue(form)));
                    string button = answer(form);
                    foreach (Control control in form.Controls)
                    {
                        if (control is Button && control.Text == button)
                        {
                            ((Button)control).PerformClick();
                            break;
                        }
                    }
                }
            };
            m_Timer.Start();
        }

        public void Dispose()
        {
            m_Timer.Dispose();
        }

        /// <summary>A private field of the window, as the designer made it.</summary>
        internal static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }
    }
}
