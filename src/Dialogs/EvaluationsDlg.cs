/*
 * A fixed-size trial notice. On Load it puts CurrentProduct's title into the caption and into a
 * line saying the product is not activated. Buy hands pd_buyurl to Process.Start, and Continue
 * evaluation or Escape only closes the dialog. CurrentProduct must be set before the dialog is
 * shown, because both the Load handler and the Buy click read it.
 */
using System;
using System.Windows.Forms;

namespace EmailRecoverySoftware
{
    /// <summary>Trial notice: the product's title, a Buy button and a way to go on.</summary>
    public class EvaluationsDlg : Form
    {
        public Product CurrentProduct;

        private Label titleLabel;

        public EvaluationsDlg()
        {
            titleLabel = new Label { Name = "titleLabel", Left = 12, Top = 12, Width = 360, Height = 40 };
            var buyButton = new Button { Name = "buyButton", Text = "Buy", Left = 200, Top = 70 };
            buyButton.Click += (s, e) => System.Diagnostics.Process.Start(CurrentProduct.pd_buyurl);
            var continueButton = new Button { Name = "continueButton", Text = "Continue evaluation", Left = 280, Top = 70, Width = 100 };
            continueButton.Click += (s, e) => Close();
            Controls.AddRange(new Control[] { titleLabel, buyButton, continueButton });
            CancelButton = continueButton;
            ClientSize = new System.Drawing.Size(400, 110);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            // The texts are filled on Load rather than in the constructor, since CurrentProduct is
            // still unset while the constructor runs.
            Load += (s, e) =>
            {
                Text = CurrentProduct.pd_title;
                titleLabel.Text = CurrentProduct.pd_title + " is not activated: this is the evaluation version.";
            };
        }
    }
}
