/*
 * Builds a small fixed dialog for the caller to show modally. textBox1 starts with the number
 * passed in and is public, so the caller can read the edited value after ShowDialog returns OK.
 */
using System.Windows.Forms;

namespace BellaRex
{
    /// <summary>
    /// Asks before a call: the number, editable, with OK (Enter) and Cancel (Esc).
    /// </summary>
    public class NumberForm : Form
    {
        public TextBox textBox1;

        public NumberForm(string number)
        {
            Text = "SoltaRia - Call";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new System.Drawing.Size(280, 80);

            var label1 = new Label { Text = "Number:", Left = 10, Top = 14, Width = 60 };
            textBox1 = new TextBox { Text = number, Left = 75, Top = 10, Width = 195 };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 114, Top = 45 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 195, Top = 45 };
            Controls.AddRange(new Control[] { label1, textBox1, ok, cancel });
            // AcceptButton makes Enter press OK even while the text box has focus. Each button
            // closes the form through its DialogResult.
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
