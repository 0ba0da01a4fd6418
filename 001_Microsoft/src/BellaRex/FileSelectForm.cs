using System.IO;
using System.Windows.Forms;

namespace BellaRex
{
    /// <summary>
    /// Asks before a fax: the fax number, the caller id (one of the account's fax numbers) and the
    /// file to send. label3 shows the file's name; its Tag holds the full path.
    /// </summary>
    public class FileSelectForm : Form
    {
        /// <summary>
        /// The account's fax numbers, fetched when null; login sets it to null.
        /// </summary>
        public static string[] FAX_NUMBERS;

        public TextBox textBox1;
        public ComboBox comboBox1;
        public Label label3;

        public FileSelectForm(string number)
        {
            if (FAX_NUMBERS == null)
                FAX_NUMBERS = new QuavaNorFaxAPI2().GetNumberList();

            Text = "SoltaRia - Fax";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new System.Drawing.Size(330, 140);

            var label1 = new Label { Text = "Fax to:", Left = 10, Top = 14, Width = 70 };
            textBox1 = new TextBox { Text = number, Left = 85, Top = 10, Width = 235 };
            var label2 = new Label { Text = "Caller id:", Left = 10, Top = 44, Width = 70 };
            comboBox1 = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Left = 85, Top = 40, Width = 235, DataSource = FAX_NUMBERS };
            var browse = new Button { Text = "Browse...", Left = 10, Top = 70 };
            label3 = new Label { Text = "No file chosen", Left = 90, Top = 75, Width = 230 };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 164, Top = 105 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 245, Top = 105 };
            browse.Click += delegate
            {
                using (var dialog = new OpenFileDialog())
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        label3.Text = Path.GetFileName(dialog.FileName);
                        label3.Tag = dialog.FileName;
                    }
                }
            };
            Controls.AddRange(new Control[] { label1, textBox1, label2, comboBox1, browse, label3, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
