/*
 * Tests the Open dialog hand-over and the tree, message list and message view for MBOX, EML and
 * MSG folders, and holds the Open and Select helpers that EdbTests and ExportTests reuse. Open
 * fills BrowseLoadDialog with a kind index, a path and a temp folder, clicks OK, and returns the
 * scan's closing message once the tree is enabled again. Select then picks a tree node and waits
 * for its exact row count. The kind indices used are 0 for an Exchange database, 4 for an MBOX
 * folder, 5 for an EML folder and 6 for a MSG folder. ShownBody reads the page the program writes
 * for the selected message.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EmailRecoverySoftware;
using Xunit;
using MainForm = EmailRecoverySoftware.EmailRecoverySoftware;

namespace Tests
{
    /// <summary>Open a source; MBOX, EML and MSG folders: tree, message list and message view.</summary>
    public class FolderSourceTests
    {
        /// <summary>Chooses a source in the Open dialog as a user does and waits for the scan's closing message.</summary>
        internal static string Open(MainForm main, int kind, string path, string tempFolder)
        {
            // done stays null until the closing message arrives.
            string done = null;
            Ui.When<BrowseLoadDialog>(dialog =>
            {
                Ui.Find<ComboBox>(dialog, "kindBox").SelectedIndex = kind;
                Ui.Find<TextBox>(dialog, "pathBox").Text = path;
                Ui.Find<TextBox>(dialog, "tempBox").Text = tempFolder;
                Ui.WhenMessage(text => done = text);
                Ui.Find<Button>(dialog, "okButton").PerformClick();
            });
            Ui.Click(main, "openMenuItem");
            // The message alone is not enough: the tree must also be enabled again before its
            // nodes are read.
            Ui.WaitFor(() => done != null && Ui.Get<TreeView>(main, "folderTreeView").Enabled);
            return done;
        }

        /// <summary>Selects a node and waits until its messages are listed.</summary>
        internal static ListView Select(MainForm main, TreeNode node, int count)
        {
            var list = Ui.Get<ListView>(main, "messageList");
            Ui.Get<TreeView>(main, "folderTreeView").SelectedNode = node;
            // count must be the exact number of rows expected, since a different count never
            // satisfies the wait.
            Ui.WaitFor(() => list.Items.Count == count && Ui.Get<TreeView>(main, "folderTreeView").Enabled);
            return list;
        }

        private static string ShownBody(MainForm main)
        {
            // Only meaningful after a row is selected, because selecting a row is what writes
            // view/message.html under the temp folder.
            return File.ReadAllText(Path.Combine(Ui.Get<string>(main, "EDBTempPath"), "view", "message.html"));
        }

        [Fact]
        public void OpenHandsTheChoiceToTheScanAndCancelLeavesTheSourceAsItWas()
        {
            string root = MailData.NewFolder();
            string temp = root + "-temp";
            Ui.Run(() =>
            {
                MainForm main = MainWindowTests.ShowMainWindow();
                // The closing message and the operation type are compared as opaque strings.
                Assert.Equal("204470", Open(main, 5, root, temp));
                Assert.Equal("202396", Ui.Get<string>(main, "operationType"));
                Assert.Equal(root, Ui.Get<string>(main, "emlFolderPath"));
                // EDBTempPath is expected to gain a trailing separator, even for an EML source,
                // and the temp folder is expected to exist.
                Assert.Equal(temp + Path.DirectorySeparatorChar, Ui.Get<string>(main, "EDBTempPath"));
                Assert.True(Directory.Exists(temp));

                bool cancelled = false;
                // Picks the MSG kind and then cancels, to show that merely choosing a kind does
                // not switch the source.
                Ui.When<BrowseLoadDialog>(dialog =>
                {
                    Ui.Find<ComboBox>(dialog, "kindBox").SelectedIndex = 6;
                    Ui.Find<Button>(dialog, "cancelButton").PerformClick();
                    cancelled = dialog.CancelProcess;
                });
                Ui.Click(main, "refreshMenuItem");
                Assert.True(cancelled);
                // After the cancel, operationType is expected to be unchanged.
                Assert.Equal("202396", Ui.Get<string>(main, "operationType"));
                main.Close();
            });
        }

        [Fact]
        public void MboxFolderShowsItsMailFilesListsAFilesMessagesAndShowsOne()
        {
            string root = MailData.NewFolder();
            Directory.CreateDirectory(Path.Combine(root, "Archive"));
            // box1 holds two messages, each after a "NOTE n" line. notes.txt has only a bare
            // "NOTE" line, so it must not count as a mail file, as checked later by Single.
            File.WriteAllText(Path.Combine(root, "Archive", "box1"), "NOTE 1\n" + MailData.Eml("First", "one <b>") + "NOTE 2\n" + MailData.Eml("Second", "two"));
            File.WriteAllText(Path.Combine(root, "Archive", "notes.txt"), "NOTE\nno marker here\n");
            File.WriteAllText(Path.Combine(root, "box0"), "NOTE 0\n" + MailData.Eml("Zero", "zero"));
            Ui.Run(() =>
            {
                MainForm main = MainWindowTests.ShowMainWindow();
                Open(main, 4, root, root + "-temp");
                TreeNode rootNode = Ui.Get<TreeView>(main, "folderTreeView").Nodes.Cast<TreeNode>().Single();
                Assert.Equal(root, rootNode.Text);
                // Mail files are expected before subfolders: box0, then Archive.
                Assert.Equal(new[] { "box0", "Archive" }, rootNode.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Select(main, rootNode.Nodes[0], 1);
                TreeNode archive = rootNode.Nodes[1];
                TreeNode mailFile = archive.Nodes.Cast<TreeNode>().Single();
                Assert.Equal("box1", mailFile.Text);
                // 14 is the image index expected for a mail file node.
                Assert.Equal(14, mailFile.ImageIndex);

                ListView list = Select(main, mailFile, 2);
                Assert.Equal(new[] { "First", "Second" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
                Assert.Contains("ann@example.com", list.Items[0].SubItems[0].Text);
                Assert.Contains("bob@example.com", list.Items[0].SubItems[2].Text);

                list.Items[0].Selected = true;
                Assert.Equal("First", Ui.Get<TextBox>(main, "subjectText").Text);
                // The plain body "one <b>" must appear HTML-escaped in the written page, not as
                // markup.
                Assert.Contains("one &lt;b&gt;", ShownBody(main));
                main.Close();
            });
        }

        [Fact]
        public void EmlFolderListsItsMessagesAndShowsTheEncodedSubjectAndTheAttachment()
        {
            string root = MailData.NewFolder();
            Directory.CreateDirectory(Path.Combine(root, "Inbox"));
            // The non-ASCII subject is expected unchanged in the list; report.txt is the only
            // attachment.
            File.WriteAllText(Path.Combine(root, "Inbox", "a.eml"), MailData.Eml("Grüße aus Köln", "Hallo", "report.txt"));
            Ui.Run(() =>
            {
                MainForm main = MainWindowTests.ShowMainWindow();
                Open(main, 5, root, root + "-temp");
                TreeNode inbox = Ui.Get<TreeView>(main, "folderTreeView").Nodes[0].Nodes.Cast<TreeNode>().Single();
                Assert.Equal("Inbox", inbox.Text);

                ListView list = Select(main, inbox, 1);
                Assert.Equal("Grüße aus Köln", list.Items[0].SubItems[1].Text);
                list.Items[0].Selected = true;
                Assert.Contains("ann@example.com", Ui.Get<TextBox>(main, "fromText").Text);
                Assert.Contains("bob@example.com", Ui.Get<TextBox>(main, "toText").Text);
                // The info box is expected to report the attachment count.
                Assert.Contains("Attachments: 1", Ui.Get<TextBox>(main, "infoText").Text);
                Assert.Equal("report.txt", Ui.Get<ListView>(main, "detailList").Items.Cast<ListViewItem>().Single().Text);
                // Selecting the message is expected to also save its attachment under the view
                // folder, with the content that MailData.Eml gave it.
                Assert.Equal("attached report.txt", File.ReadAllText(Path.Combine(Ui.Get<string>(main, "EDBTempPath"), "view", "report.txt")));
                main.Close();
            });
        }

        [Fact]
        public void MsgFolderListsItsMessagesAndShowsAnRtfBodyAsHtml()
        {
            string root = MailData.NewFolder();
            MailData.Msg(Path.Combine(root, "1.msg"), "Plain one", "plain text");
            // The second message also carries an RTF body, which the view is expected to show as
            // HTML.
            MailData.Msg(Path.Combine(root, "2.msg"), "Rich one", "rich", @"{\rtf1\ansi{\fonttbl\f0\fswiss Helvetica;}\f0 Hello {\b bold} world}");
            Ui.Run(() =>
            {
                MainForm main = MainWindowTests.ShowMainWindow();
                Open(main, 6, root, root + "-temp");
                ListView list = Ui.Get<ListView>(main, "messageList");
                // No node is selected here: the test expects a MSG folder's messages to be listed
                // right after opening.
                Ui.WaitFor(() => list.Items.Count == 2);
                Assert.Equal(new[] { "Plain one", "Rich one" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));

                list.Items[1].Selected = true;
                Assert.Equal("Rich one", Ui.Get<TextBox>(main, "subjectText").Text);
                // The RTF \b group is expected as <strong>bold</strong> in the written page.
                Assert.Contains("<strong>bold</strong>", ShownBody(main));
                main.Close();
            });
        }

        [Fact]
        public void AFileIsAMailFileOnlyWithALineLongerThanTheMarker()
        {
            string file = Path.Combine(MailData.NewFolder(), "box");
            // "NOTE" equals the marker and so does not count; "NOTE 1" starts with it and is
            // longer, so the file is a mail file.
            File.WriteAllText(file, "preamble\nNOTE\nNOTE 1\n");
            Ui.Run(() =>
            {
                // A form that is created but never shown is enough to call IsMailFile by name.
                var main = new MainForm();
                Assert.True((bool)Ui.Call(main, "IsMailFile", file));
                // "NOT E" is longer than "NOTE" but does not start with it, and the bare "NOTE"
                // line is not longer, so the check fails: a line must both start with the marker
                // and go past it.
                File.WriteAllText(file, "NOTE\nNOT E\n");
                Assert.False((bool)Ui.Call(main, "IsMailFile", file));
            });
        }
    }
}
