using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BELLERO;

namespace ShortcutEditor.Tests
{
    /// <summary>
    /// Answers the modal dialogs that the program opens while a test runs: a timer on the test's
    /// thread ticks inside the dialog's own message loop and hands each new modal form to the
    /// answer, which closes it. Every dialog seen is kept with the text it showed.
    /// </summary>
    sealed class Dialogs : IDisposable
    {
        readonly Timer timer = new Timer();
        readonly Func<Form, DialogResult?> answer;
        readonly HashSet<Form> handled = new HashSet<Form>();

        public readonly List<string> Seen = new List<string>();

        /// <param name="answer">null leaves the form open for now; the default answers OK</param>
        public Dialogs(Func<Form, DialogResult?> answer = null)
        {
            this.answer = answer ?? (f => DialogResult.OK);
            timer.Interval = 50;
            timer.Tick += Tick;
            timer.Start();
        }

        void Tick(object sender, EventArgs e)
        {
            foreach (var form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!form.Modal || handled.Contains(form) || !form.Visible)
                    continue;
                var result = answer(form);
                if (result == null)
                    continue;
                handled.Add(form);
                Seen.Add(form.GetType().Name + ": " + TextOf(form));
                form.DialogResult = result.Value;
            }
        }

        /// <summary>
        /// The texts of the form's labels, text boxes and list views, and FormError's exception.
        /// </summary>
        public static string TextOf(Control control)
        {
            var texts = new List<string>();
            foreach (Control c in control.Controls)
            {
                if ((c is Label || c is TextBox) && !string.IsNullOrEmpty(c.Text))
                    texts.Add(c.Text);
                var list = c as ListView;
                if (list != null)
                    foreach (ListViewItem item in list.Items)
                        texts.AddRange(item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
                var inner = TextOf(c);
                if (inner.Length > 0)
                    texts.Add(inner);
            }
            var error = control as FormError;
            if (error != null && error.Err != null)
                texts.Add(error.Err.ToString());
            return string.Join(" | ", texts);
        }

        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
        }
    }
}
