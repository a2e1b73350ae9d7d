using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ISO14443A.Tests
{
    /// <summary>Drives the program's forms as a user would, on the device stand-in's card.</summary>
    static class Forms
    {
        /// <summary>The modal forms and message boxes that the last Click or Raise answered.</summary>
        public static readonly List<Form> Answered = new List<Form>();

        /// <summary>The texts of the message boxes that the last Click or Raise answered.</summary>
        public static string[] Messages()
        {
            // The box text is read through reflection from the private msgbox_text field of
            // MessageBox's nested MessageBoxForm; this fails with a null reference if that type or
            // field is absent.
            FieldInfo text = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic)
                .GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            // Only message boxes are counted; other modal forms in Answered are skipped.
            return Answered.Where(text.DeclaringType.IsInstanceOfType).Select(box => (string)text.GetValue(box)).ToArray();
        }

        /// <summary>Puts a new card of this kind in the stand-in's field.</summary>
        public static void Card(string kind)
        {
            // The variable must be set before InitModule, which then puts that kind of card in the
            // field.
            Environment.SetEnvironmentVariable("DEVICEAPI_CARD", kind);
            Assert.True(CeReader.RFID_14443A.InitModule());
        }

        public static T Get<T>(Form form, string field)
        {
            // Looked up by name on the concrete form type; a renamed field gives a null reference
            // here.
            return (T)form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        public static string Text(Form form, string field)
        {
            return Get<Control>(form, field).Text;
        }

        public static void Set(Form form, string field, string text)
        {
            Get<Control>(form, field).Text = text;
        }

        /// <summary>Clicks a button; a message box that the click opens is answered with OK.</summary>
        public static void Click(Form form, string button)
        {
            Answering(form, () => Get<Button>(form, button).PerformClick());
        }

        /// <summary>Runs a wired handler that no button starts (focus, key), answering its message boxes.</summary>
        public static void Raise(Form form, string handler, EventArgs args = null)
        {
            MethodInfo method = form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance);
            // Handlers get a null sender.
            Answering(form, () => method.Invoke(form, new object[] { null, args ?? EventArgs.Empty }));
        }

        static void Answering(Form form, Action act)
        {
            // Cleared on every call, so Messages reports only this action.
            Answered.Clear();
            // The WinForms timer ticks on the UI thread through the message loop that a modal
            // dialog runs, so it fires while act() is still blocked inside ShowDialog.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Works on a copy, because setting DialogResult closes forms and changes OpenForms
                // during the loop.
                foreach (Form open in new List<Form>(EnumerateOpenForms()))
                {
                    // Skips the driven form and any modeless form, such as Help, so those stay
                    // open.
                    if (open != form && open.Modal)
                    {
                        // A dialog still open on a later tick is recorded once.
                        if (!Answered.Contains(open)) Answered.Add(open);
                        open.DialogResult = DialogResult.OK;
                    }
                }
            };
            timer.Start();
            try
            {
                act();
            }
            finally
            {
                // Disposed even if act() throws, so no later tick can answer another test's
                // dialogs.
                timer.Dispose();
            }
        }

        static IEnumerable<Form> EnumerateOpenForms()
        {
            foreach (Form open in Application.OpenForms)
            {
                yield return open;
            }
        }

        public static T Show<T>(T form) where T : Form
        {
            form.Show();
            // Lets Load and the first paint run before the test touches any control.
            Application.DoEvents();
            return form;
        }
    }
}
