/*
 * Checks the main window from start to end: starting through Program.Main, the title and the
 * commands, activation, the About form, the four web links, and the two ways to quit. Most tests
 * build the window with ShowMainWindow inside Ui.Run. The tests tagged Program run Program.Main
 * itself through Ui.RunProgram, because Main returns only when Application.Run ends. Each dialog's
 * answer is registered with Ui.When before the click that opens it, because the assertions after a
 * click expect the dialog to be closed by the time the click returns.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EmailRecoverySoftware;
using Xunit;
using MainForm = EmailRecoverySoftware.EmailRecoverySoftware;

namespace Tests
{
    /// <summary>Start, licence state, Activate, About, links and Quit/Exit.</summary>
    public class MainWindowTests
    {
        /// <summary>Runs Program.Main; continue closes the evaluation dialog and then acts on the main window.</summary>
        private static void StartProgram(Action<MainForm, EvaluationsDlg> then)
        {
            // Registered before Main is invoked, because Main does not return until the program
            // ends. Single fails unless exactly one main window is open when the evaluation dialog
            // comes on top.
            Ui.When<EvaluationsDlg>(dialog =>
            {
                MainForm main = Application.OpenForms.OfType<MainForm>().Single();
                then(main, dialog);
            });
            // Program is found by name and its non-public static Main is invoked with no
            // arguments. The call returns only when the program ends, so the continuation passed
            // in must lead to closing the main window.
            typeof(MainForm).Assembly.GetType("EmailRecoverySoftware.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        /// <summary>Builds the window as Program.Main does, past the evaluation dialog.</summary>
        internal static MainForm ShowMainWindow()
        {
            var main = new MainForm();
            bool evaluated = false;
            // Registered before Show, because showing the window brings up the evaluation dialog.
            // WaitFor pumps messages until the answer has closed it, so the caller gets the window
            // with no dialog over it.
            Ui.When<EvaluationsDlg>(dialog => { dialog.Close(); evaluated = true; });
            main.Show();
            Ui.WaitFor(() => evaluated);
            return main;
        }

        [Fact, Trait("Category", "Program")]
        public void StartShowsTheTrialTitleTheEvaluationDialogAndEveryCommand()
        {
            Ui.RunProgram(() => StartProgram((main, dialog) =>
            {
                Product product = Ui.Get<Product>(main, "product");
                // The title is pd_title, then the literal 236288, then pd_version, with nothing
                // between them.
                Assert.Equal(product.pd_title + "236288" + product.pd_version, main.Text);
                Assert.Contains(product.pd_title, Ui.Find<Label>(dialog, "titleLabel").Text);
                var tree = Ui.Get<TreeView>(main, "folderTreeView");
                Assert.True(tree.CheckBoxes);
                Assert.Equal(15, tree.ImageList.Images.Count);
                foreach (string item in new[] { "openMenuItem", "refreshMenuItem", "exportMenuItem", "saveMenuItem", "exitMenuItem", "helpMenuItem", "supportMenuItem", "buyMenuItem", "activateMenuItem", "registerMenuItem", "aboutLinkMenuItem" })
                {
                    // Searches the top-level items of every tool strip, plus the drop-down items
                    // of its menu items one level deep. SingleOrDefault throws if two items share
                    // a name, and NotNull fails if no item has it.
                    Assert.NotNull(main.Controls.OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>().Concat(s.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.Cast<ToolStripItem>()))).SingleOrDefault(i => i.Name == item));
                }
                // The dialog is closed first, so that the main window is on top when the quit
                // answer fires; the click ends Application.Run, which lets Main and RunProgram's
                // thread return.
                dialog.Close();
                Ui.When<MainForm>(window => Ui.Click(window, "quitButton"));
            }));
        }

        [Fact]
        public void ActivateSendsTheKeyAndShowsTheRefusal()
        {
            Ui.Run(() =>
            {
                MainForm main = ShowMainWindow();
                string answer = null;
                Ui.When<ActivateSoftware>(dialog =>
                {
                    Ui.Find<TextBox>(dialog, "keyBox").Text = "AAAA-BBBB-CCCC";
                    // Registered before the activate click, because that click brings up the
                    // message box.
                    Ui.WhenMessage(text =>
                    {
                        answer = text;
                        // Once the message box is closed the activation dialog is on top again, so
                        // a further answer closes it too.
                        Ui.When<ActivateSoftware>(d => d.Close());
                    });
                    Ui.Find<Button>(dialog, "activateButton").PerformClick();
                });
                Ui.Click(main, "activateMenuItem");
                Assert.StartsWith("Activation refused", answer);
                // After a refused key, WcWr3dm1Sd, called by reflection with no arguments, must
                // return false.
                Assert.False((bool)Ui.Call(main, "WcWr3dm1Sd"));
                main.Close();
            });
        }

        [Fact]
        public void AboutShowsItsResourcesAndTheAssemblysCompanyAndCopyright()
        {
            Ui.Run(() =>
            {
                MainForm main = ShowMainWindow();
                Form about = null;
                string description = null, company = null, copyright = null;
                System.Drawing.Image logo = null;
                // The About form is matched by its type name, and each value is read before the
                // form is closed.
                Ui.When(f => f.GetType().Name == "AboutForm", f =>
                {
                    about = f;
                    description = Ui.Find<TextBox>(f, "descriptionTextBox").Text;
                    logo = Ui.Find<PictureBox>(f, "logoPictureBox").Image;
                    copyright = Ui.Find<Label>(f, "copyrightLabel").Text;
                    company = Ui.Find<Label>(f, "companyLabel").Text;
                    f.Close();
                });
                // In this window registerMenuItem is the command that brings up the About form.
                Ui.Click(main, "registerMenuItem");
                Assert.NotNull(about);
                Assert.False(string.IsNullOrEmpty(description));
                Assert.NotNull(logo);
                var assembly = typeof(MainForm).Assembly;
                Assert.Equal(assembly.GetCustomAttribute<AssemblyCompanyAttribute>().Company, company);
                Assert.Equal(assembly.GetCustomAttribute<AssemblyCopyrightAttribute>().Copyright, copyright);
                main.Close();
            });
        }

        [Fact]
        public void LinksHandTheProductsAddressesToTheShell()
        {
            string folder = Path.Combine(Path.GetTempPath(), "links-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Ui.Run(() =>
            {
                MainForm main = ShowMainWindow();
                Product product = Ui.Get<Product>(main, "product");
                // Each address is a script that leaves a file named after it when the shell runs it.
                Func<string, string> address = name =>
                {
                    string script = Path.Combine(folder, name + ".sh");
                    File.WriteAllText(script, "#!/bin/sh\ntouch '" + Path.Combine(folder, name + ".opened") + "'\n");
                    // The script is marked executable and the test waits for chmod to finish, so
                    // the shell can run the script as soon as a link is clicked.
                    System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
                    return script;
                };
                // The product's address fields are replaced before any click, so each link hands
                // the shell a script path and not the product's real address.
                product.pd_helpurl = address("help");
                product.pd_support_url = address("support");
                product.pd_buyurl = address("buy");
                product.pd_about_url = address("about");
                foreach (string item in new[] { "helpMenuItem", "supportMenuItem", "buyMenuItem", "aboutLinkMenuItem" })
                {
                    Ui.Click(main, item);
                }
                // The scripts may run after their clicks have returned, so this waits, up to
                // WaitFor's 20 seconds, until all four marker files exist.
                Ui.WaitFor(() => new[] { "help", "support", "buy", "about" }.All(n => File.Exists(Path.Combine(folder, n + ".opened"))));
                main.Close();
            });
        }

        [Fact, Trait("Category", "Program")]
        public void QuitAndExitEndTheProgram()
        {
            // Each command gets a fresh program run, and RunProgram fails if that run has not
            // ended within 40 seconds.
            foreach (string item in new[] { "quitButton", "exitMenuItem" })
            {
                Ui.RunProgram(() => StartProgram((main, dialog) =>
                {
                    dialog.Close();
                    Ui.When<MainForm>(window => Ui.Click(window, item));
                }));
            }
        }
    }
}
