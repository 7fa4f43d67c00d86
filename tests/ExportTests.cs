/*
 * Exercises the Export menu from start to end: a source folder is opened with
 * FolderSourceTests.Open, tree nodes are checked, the ExportOptionsBase dialog is filled and
 * started, and the files written are inspected afterwards. The Export helper is shared with
 * EdbTests. One test sends an EML folder to a PST store, which is read both as a zip archive of
 * .msg entries and through Aspose.Email's PersonalStorage. The other sends MBOX and MSG folders to
 * one .bin file per message, named from the cleaned subject and the message's position.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using EmailRecoverySoftware;
using Xunit;
using MainForm = EmailRecoverySoftware.EmailRecoverySoftware;

namespace Tests
{
    /// <summary>Export of MBOX, EML and MSG folders through OnExportClick's hand-over.</summary>
    public class ExportTests
    {
        /// <summary>Checks the tree's nodes, clicks Export, chooses the output and waits for "done".</summary>
        internal static void Export(MainForm main, string format, string destination, params TreeNode[] nodes)
        {
            // With no nodes given, the existing check states alone decide what is exported;
            // EdbTests relies on this.
            foreach (TreeNode node in nodes)
            {
                node.Checked = true;
            }
            string done = null;
            Ui.When<ExportOptionsBase>(dialog =>
            {
                // The format is set through the combo box's text, so it must match one of its
                // entries, such as "PST" or "BIN".
                Ui.Find<ComboBox>(dialog, "formatBox").Text = format;
                Ui.Find<TextBox>(dialog, "destinationBox").Text = destination;
                Ui.WhenMessage(text =>
                {
                    done = text;
                    // The options dialog is closed only from inside the handler for the finishing
                    // message, so it stays open for the whole export.
                    Ui.When<ExportOptionsBase>(d => d.Close());
                });
                Ui.Find<Button>(dialog, "startButton").PerformClick();
            });
            Ui.Click(main, "exportMenuItem");
            // done stays null if no finishing message arrives, and the test fails here.
            Assert.Equal("Export is done.", done);
        }

        [Fact]
        public void EmlFolderExportsToAStoreCappedAt30AMessageKeepingItsParts()
        {
            string root = MailData.NewFolder();
            // Writes 32 files named 00.eml to 31.eml; the D2 format makes name order match number
            // order. Only message 0 gets an attachment, a.txt.
            for (int i = 0; i < 32; i++)
            {
                File.WriteAllText(Path.Combine(root, i.ToString("D2") + ".eml"), MailData.Eml("Message " + i, "body " + i, i == 0 ? "a.txt" : null));
            }
            string output = MailData.NewFolder();
            Ui.Run(() =>
            {
                MainForm main = MainWindowTests.ShowMainWindow();
                FolderSourceTests.Open(main, 5, root, root + "-temp");
                Export(main, "PST", output, Ui.Get<TreeView>(main, "folderTreeView").Nodes[0]);
                main.Close();
            });
            // The store is expected to be named after the source folder plus ".pst".
            string store = Path.Combine(output, new DirectoryInfo(root).Name + ".pst");
            // The .pst file is expected to also open as a zip archive holding one .msg entry per
            // exported message: 30 of the 32.
            using (var zip = ZipFile.OpenRead(store))
            {
                Assert.Equal(30, zip.Entries.Count(e => e.FullName.EndsWith(".msg")));
            }
            using (var storage = Aspose.Email.Outlook.Pst.PersonalStorage.FromFile(store))
            {
                var folder = storage.RootFolder.GetSubFolders().Single();
                // The first stored message is expected to be Message 0, the one with the
                // attachment.
                var first = storage.ExtractMessage(folder.GetContents()[0]);
                Assert.Equal("Message 0", first.Subject);
                Assert.Equal("ann@example.com", first.SenderEmailAddress);
                Assert.Contains("bob@example.com", first.DisplayTo);
                // Trim allows for line breaks around the body text.
                Assert.Equal("body 0", first.Body.Trim());
                Assert.Equal("a.txt", first.Attachments.Single().LongFileName);
            }
        }

        [Fact]
        public void MboxAndMsgFoldersExportToBinFilesNamedFromTheirCleanedSubjects()
        {
            string mbox = MailData.NewFolder();
            Directory.CreateDirectory(Path.Combine(mbox, "Saved"));
            // An MBOX file with two messages, each after a "NOTE n" line; the subject "Re: a/b?"
            // is expected to become the file name "Re ab_1.bin", with ':', '/' and '?' removed and
            // the one-based position appended.
            File.WriteAllText(Path.Combine(mbox, "Saved", "box"), "NOTE 1\n" + MailData.Eml("Re: a/b?", "x") + "NOTE 2\n" + MailData.Eml("Two", "y"));
            string msg = MailData.NewFolder();
            MailData.Msg(Path.Combine(msg, "1.msg"), "Hello: world", "text");
            string mboxOut = MailData.NewFolder(), msgOut = MailData.NewFolder();
            Ui.Run(() =>
            {
                MainForm main = MainWindowTests.ShowMainWindow();
                FolderSourceTests.Open(main, 4, mbox, mbox + "-temp");
                // Root, then the Saved folder, then its mail file "box".
                Export(main, "BIN", mboxOut, Ui.Get<TreeView>(main, "folderTreeView").Nodes[0].Nodes[0].Nodes[0]);
                main.Close();
            });
            // A second form is used for the MSG folder, so the two exports do not share state
            // through one window.
            Ui.Run(() =>
            {
                MainForm main = MainWindowTests.ShowMainWindow();
                FolderSourceTests.Open(main, 6, msg, msg + "-temp");
                Export(main, "BIN", msgOut, Ui.Get<TreeView>(main, "folderTreeView").Nodes[0]);
                main.Close();
            });
            Assert.Equal(new[] { "Re ab_1.bin", "Two_2.bin" }, Directory.GetFiles(mboxOut).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal("Hello world_1.bin", Path.GetFileName(Directory.GetFiles(msgOut).Single()));
            // The .bin file is expected to be a MSG file that MapiMessage can read, with the
            // subject kept in its original form "Hello: world".
            Assert.Equal("Hello: world", Aspose.Email.Outlook.MapiMessage.FromFile(Path.Combine(msgOut, "Hello world_1.bin")).Subject);
        }
    }
}
