/*
 * A fixed-size dialog that sends the typed licence key, the product title from pd and the machine
 * name to LicenseServer.Activate. It then shows the text that call returns in a message box
 * captioned with the same title.
 */
using System;
using System.Windows.Forms;
using Licensing;

namespace EmailRecoverySoftware
{
    /// <summary>Takes a licence key and sends it with the product to the licence server.</summary>
    public class ActivateSoftware : Form
    {
        /// <summary>
        /// Must be set before Activate is clicked, because its pd_title is both the product name
        /// sent to the server and the caption of the reply.
        /// </summary>
        public Product pd;
        public Lisense lc;

        private TextBox keyBox;

        public ActivateSoftware()
        {
            keyBox = new TextBox { Name = "keyBox", Left = 90, Top = 12, Width = 280 };
            var activateButton = new Button { Name = "activateButton", Text = "Activate", Left = 214, Top = 48 };
            activateButton.Click += OnActivateClick;
            var closeButton = new Button { Name = "closeButton", Text = "Close", Left = 295, Top = 48 };
            closeButton.Click += (s, e) => Close();
            Controls.AddRange(new Control[] { new Label { Text = "Licence key", Left = 12, Top = 15, Width = 75 }, keyBox, activateButton, closeButton });
            // Enter runs the same handler as the Activate button, and Escape closes the dialog
            // like the Close button.
            AcceptButton = activateButton;
            CancelButton = closeButton;
            ClientSize = new System.Drawing.Size(385, 85);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Text = "Activate";
        }

        private void OnActivateClick(object sender, EventArgs e)
        {
            // The key is sent exactly as typed, with no trimming and no check for empty text.
            MessageBox.Show(LicenseServer.Activate(pd.pd_title, keyBox.Text, Environment.MachineName), pd.pd_title);
        }
    }
}
