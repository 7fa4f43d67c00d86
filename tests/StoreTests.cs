/*
 * Checks how the main window opens Outlook stores through FolderSourceTests.Open. A PST built with
 * Aspose must load into a tree with message counts, list a folder, show a message, and export to
 * BIN files and to a PST. A file that is not a store must end with an error message and an empty
 * tree.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aspose.Email.Outlook;
using Aspose.Email.Outlook.Pst;
using Xunit;
using MainForm = EmailRecoverySoftware.EmailRecoverySoftware;

namespace Tests
{
    /// <summary>OST and PST stores of the stand-in: load, list, view and export.</summary>
    public class StoreTests
    {
        [Fact]
        public void PstLoadsANestedTreeWithCountsListsAndShowsAMessageAndExportsIt()
        {
            string folder = MailData.NewFolder();
            string pst = Path.Combine(folder, "mail.pst");
            // The store holds Inbox with two messages, a Projects folder under Inbox with one
            // message, and an empty Tasks folder of class IPF.Task.
            using (var store = PersonalStorage.Create(pst))
            {
                var inbox = store.RootFolder.AddSubFolder("Inbox");
                inbox.AddMessage(new MapiMessage { Subject = "One", Body = "first", SenderEmailAddress = "ann@example.com", DisplayTo = "bob@example.com" });
                inbox.AddMessage(new MapiMessage { Subject = "Two", Body = "second", SenderEmailAddress = "ann@example.com" });
                inbox.AddSubFolder("Projects").AddMessage(new MapiMessage { Subject = "Three", Body = "third" });
                store.RootFolder.AddSubFolder("Tasks", "IPF.Task");
            }
            string output = MailData.NewFolder(), pstOutput = MailData.NewFolder();
            Ui.Run(() =>
            {
                MainForm main = MainWindowTests.ShowMainWindow();
                FolderSourceTests.Open(main, 2, pst, folder + "-temp");
                TreeNode root = Ui.Get<TreeView>(main, "folderTreeView").Nodes.Cast<TreeNode>().Single();
                Assert.Equal("mail.pst", root.Text);
                // A folder holding messages shows its count in brackets, while the empty Tasks
                // folder shows its name alone; Tasks uses image index 4.
                Assert.Equal(new[] { "Inbox [2]", "Tasks" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal(4, root.Nodes[1].ImageIndex);
                TreeNode projects = root.Nodes[0].Nodes.Cast<TreeNode>().Single();
                Assert.Equal("Projects [1]", projects.Text);
                // Folders start checked, so Projects is already checked without a click.
                Assert.True(projects.Checked);

                // Select must list Inbox's two messages, and selecting the second one puts its
                // subject in the subject box.
                ListView list = FolderSourceTests.Select(main, root.Nodes[0], 2);
                list.Items[1].Selected = true;
                Assert.Equal("Two", Ui.Get<TextBox>(main, "subjectText").Text);

                // Unchecking Inbox and Tasks leaves Projects as the only checked folder, so the
                // BIN export writes just its one message.
                root.Nodes[0].Checked = false;
                root.Nodes[1].Checked = false;
                string done = null;
                Ui.When<EmailRecoverySoftware.SaveostpstOptions>(dialog =>
                {
                    Ui.Find<ComboBox>(dialog, "formatBox").Text = "BIN";
                    Ui.Find<TextBox>(dialog, "destinationBox").Text = output;
                    Ui.WhenMessage(text => { done = text; Ui.When<EmailRecoverySoftware.SaveostpstOptions>(d => d.Close()); });
                    Ui.Find<Button>(dialog, "startButton").PerformClick();
                });
                Ui.Click(main, "saveMenuItem");
                Assert.Equal("Export is done.", done);
                // The same store is then exported again as PST, into a separate folder.
                ExportTests.Export(main, "PST", pstOutput);
                main.Close();
            });
            // The lone BIN file is named after the subject of Projects' message, with the count 1.
            Assert.Equal("Three_1.bin", Path.GetFileName(Directory.GetFiles(output).Single()));
            Assert.Equal("mail.pst", Path.GetFileName(Directory.GetFiles(pstOutput).Single()));
        }

        [Fact]
        public void AFileThatIsNotAStoreEndsWithAMessageAndAnEmptyTree()
        {
            string ost = Path.Combine(MailData.NewFolder(), "broken.ost");
            File.WriteAllText(ost, "not a store");
            Ui.Run(() =>
            {
                MainForm main = MainWindowTests.ShowMainWindow();
                string error = null;
                // Registered before Open, because the error box comes up while the file is being
                // loaded.
                Ui.WhenMessage(text => error = text);
                // Open's return value is compared with the fixed string 204470.
                Assert.Equal("204470", FolderSourceTests.Open(main, 1, ost, ost + "-temp"));
                Assert.Contains("Not a mail store", error);
                Assert.Empty(Ui.Get<TreeView>(main, "folderTreeView").Nodes);
                main.Close();
            });
        }
    }
}
