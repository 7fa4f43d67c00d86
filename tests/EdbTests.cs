/*
 * Builds a small SQLite file laid out as an Exchange mailbox database, with Globals, Mailbox,
 * Folder_101, Message_101 and Attachment_101 tables, and opens it through the main window's Open
 * dialog with kind index 0. The tests then check what the program reads from it: the version, the
 * table and column lists, the mailbox's folder tree with message counts, one folder's headers and
 * a shown message, and an export of checked folders to priv.pst, which is read back with
 * Aspose.Email's PersonalStorage. Database() is the shared data: each test writes its own copy
 * into the folder MailData.NewFolder returns and hands FolderSourceTests.Open a temp folder named
 * after it plus "-temp".
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aspose.Email.Outlook.Pst;
using EmailRecoverySoftware;
using Mono.Data.Sqlite;
using Xunit;
using MainForm = EmailRecoverySoftware.EmailRecoverySoftware;

namespace Tests
{
    /// <summary>Exchange databases of the ESE stand-in: load, headers, view and export.</summary>
    public class EdbTests
    {
        private static void Execute(SqliteConnection connection, string sql, params object[] values)
        {
            using (var command = new SqliteCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                command.ExecuteNonQuery();
            }
        }

        /// <summary>A table of the root prefix; mailbox 101 "Ann": Inbox (2 messages, one with an encoded subject and an attachment, one to a display name), Projects under it (31), Calendar.</summary>
        private static string Database()
        {
            // The file name matters: the first test expects it as the tree's root text, and the
            // export test expects the store to be named priv.pst after it.
            string path = Path.Combine(MailData.NewFolder(), "priv.edb");
            using (var connection = new SqliteConnection("Data Source=" + path))
            {
                connection.Open();
                Execute(connection, "CREATE TABLE Globals (Version INTEGER)");
                // 2010 is the number the first test expects under exchangeVersion.
                Execute(connection, "INSERT INTO Globals VALUES (@p0)", 2010);
                // Root.Folders gets no rows; the first test still expects it in the table list.
                Execute(connection, "CREATE TABLE \"Root.Folders\" (FolderId INTEGER)");
                Execute(connection, "CREATE TABLE Mailbox (MailboxNumber INTEGER, DisplayName TEXT)");
                Execute(connection, "INSERT INTO Mailbox VALUES (@p0, @p1)", 101, "Ann");
                Execute(connection, "CREATE TABLE Folder_101 (FolderId INTEGER, ParentFolderId INTEGER, DisplayName TEXT, ContainerClass TEXT)");
                // Inbox (1) and Calendar (3) have parent 0, so they sit directly under the
                // mailbox; Projects (2) has parent 1, so it nests under Inbox. The first test ties
                // Calendar's IPF.Appointment class to image index 3.
                Execute(connection, "INSERT INTO Folder_101 VALUES (@p0, @p1, @p2, @p3), (@p4, @p5, @p6, @p7), (@p8, @p9, @p10, @p11)", 1, 0, "Inbox", "IPF.Note", 2, 1, "Projects", "IPF.Note", 3, 0, "Calendar", "IPF.Appointment");
                Execute(connection, "CREATE TABLE Message_101 (MessageDocumentId INTEGER, FolderId INTEGER, Sender TEXT, DisplayTo TEXT, Subject TEXT, DateReceived TEXT, InternetMessageId TEXT, Body TEXT, BodyHtml TEXT)");
                Execute(connection, "CREATE TABLE Attachment_101 (MessageDocumentId INTEGER, FileName TEXT, Content BLOB)");
                // The ninth column, BodyHtml, is always NULL, so every message has only a plain
                // Body.
                const string message = "INSERT INTO Message_101 VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, NULL)";
                // The subject is an RFC 2047 encoded word; the view, list and export tests all
                // expect it as "Grüße", so it has to be decoded, not shown raw.
                Execute(connection, message, 1, 1, "ann@example.com", "bob@example.com", "=?utf-8?B?R3LDvMOfZQ==?=", "2024-05-06 07:08:09", "a1@example.com", "first body");
                // DisplayTo here is a display name, not an address; the export test expects it
                // kept unchanged.
                Execute(connection, message, 2, 1, "ann@example.com", "Uma Exchange", "Plain", "2024-05-07 07:08:09", "a2@example.com", "second body");
                // Only message 1 gets an attachment, so only the first Inbox row should list one.
                Execute(connection, "INSERT INTO Attachment_101 VALUES (@p0, @p1, @p2)", 1, "notes.txt", System.Text.Encoding.ASCII.GetBytes("some notes"));
                // 31 messages with ids 10 to 40 go into folder 2 (Projects), one more than the 30
                // the export test expects in the store.
                for (int i = 0; i < 31; i++)
                {
                    Execute(connection, message, 10 + i, 2, "carl@example.com", "ann@example.com", "Project " + i, "2024-06-01", "p" + i + "@example.com", "project");
                }
            }
            return path;
        }

        [Fact]
        public void EdbLoadsTablesColumnsAndAMailboxWithNestedFoldersAndCounts()
        {
            string edb = Database();
            Ui.Run(() =>
            {
                MainForm main = MainWindowTests.ShowMainWindow();
                FolderSourceTests.Open(main, 0, edb, edb + "-temp");
                Assert.Equal(2010, Ui.Get<int>(main, "exchangeVersion"));
                // allTables is a private static field, so it is read with null as the target
                // object, not from this form instance.
                var tables = (List<ExMailBoxTableList>)typeof(MainForm).GetField("allTables", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
                // The expected order is the creation order, with a ROOT.DATA entry between Globals
                // and Root.Folders, although Database() creates no table of that name.
                Assert.Equal(new[] { "Globals", "ROOT.DATA", "Root.Folders", "Mailbox", "Folder_101", "Message_101", "Attachment_101" }, tables.Select(t => t.TableName));
                // The last table is Attachment_101, and its columns are expected in declaration
                // order.
                Assert.Equal(new[] { "MessageDocumentId", "FileName", "Content" }, tables.Last().ColumnNameList.Select(c => c.ColumnName));

                TreeNode root = Ui.Get<TreeView>(main, "folderTreeView").Nodes.Cast<TreeNode>().Single();
                Assert.Equal("priv.edb", root.Text);
                TreeNode mailbox = root.Nodes.Cast<TreeNode>().Single();
                Assert.Equal("Ann", mailbox.Text);
                // Only folders holding messages carry a "[n]" count: Inbox [2] does, Calendar does
                // not. Projects is expected only under Inbox, not at mailbox level.
                Assert.Equal(new[] { "Inbox [2]", "Calendar" }, mailbox.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal(3, mailbox.Nodes[1].ImageIndex);
                Assert.Equal("Projects [31]", mailbox.Nodes[0].Nodes.Cast<TreeNode>().Single().Text);
                // The nested Projects node is expected to start checked, and the export test
                // relies on this.
                Assert.True(mailbox.Nodes[0].Nodes[0].Checked);
                // The list is expected to hold all three folders of mailbox 101, the nested one
                // included.
                Assert.Equal(3, Ui.Get<List<ExMailBoxFolderTreeClass>>(main, "mailboxFolderList").Count);
                main.Close();
            });
        }

        [Fact]
        public void AFileThatIsNotADatabaseEndsWithAMessageAndAnEmptyTree()
        {
            string edb = Path.Combine(MailData.NewFolder(), "broken.edb");
            // The text is long enough to be read but has no database layout.
            File.WriteAllText(edb, "not a database at all, just text that is long enough to be read");
            Ui.Run(() =>
            {
                MainForm main = MainWindowTests.ShowMainWindow();
                string error = null;
                Ui.WhenMessage(text => error = text);
                FolderSourceTests.Open(main, 0, edb, edb + "-temp");
                // Opening must end with a message containing "Not a database" and leave the tree
                // with no nodes.
                Assert.Contains("Not a database", error);
                Assert.Empty(Ui.Get<TreeView>(main, "folderTreeView").Nodes);
                main.Close();
            });
        }

        [Fact]
        public void AFolderListsItsHeadersAndAMessageShowsWithItsAttachment()
        {
            string edb = Database();
            Ui.Run(() =>
            {
                MainForm main = MainWindowTests.ShowMainWindow();
                FolderSourceTests.Open(main, 0, edb, edb + "-temp");
                // Root (priv.edb), then mailbox Ann, then its first folder, Inbox.
                TreeNode inbox = Ui.Get<TreeView>(main, "folderTreeView").Nodes[0].Nodes[0].Nodes[0];
                // Exactly two rows are expected, the two Inbox messages; the 31 messages of the
                // nested Projects folder must not be listed with them.
                ListView list = FolderSourceTests.Select(main, inbox, 2);
                // The first three columns are expected to be Sender, the decoded Subject and
                // DisplayTo.
                Assert.Equal(new[] { "ann@example.com", "Grüße", "bob@example.com" }, list.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Take(3).Select(s => s.Text));
                // Column 4 is expected to show InternetMessageId wrapped in angle brackets after a
                // "Msg Id: " prefix.
                Assert.Equal("Msg Id: <a1@example.com>", list.Items[0].SubItems[4].Text);

                // Selecting row 0 (message 1) should fill the subject box and the attachment list,
                // and write the body to view/message.html under the temp folder.
                list.Items[0].Selected = true;
                Assert.Equal("Grüße", Ui.Get<TextBox>(main, "subjectText").Text);
                Assert.Equal("notes.txt", Ui.Get<ListView>(main, "detailList").Items[0].Text);
                Assert.Contains("first body", File.ReadAllText(Path.Combine(edb + "-temp", "view", "message.html")));
                main.Close();
            });
        }

        [Fact]
        public void CheckedFoldersExportToAStoreNamedAfterTheDatabaseCappedAt30()
        {
            string edb = Database();
            string output = MailData.NewFolder();
            Ui.Run(() =>
            {
                MainForm main = MainWindowTests.ShowMainWindow();
                FolderSourceTests.Open(main, 0, edb, edb + "-temp");
                TreeNode mailbox = Ui.Get<TreeView>(main, "folderTreeView").Nodes[0].Nodes[0];
                // Unchecks Calendar; Inbox and Projects keep the check state they had after
                // loading, because Export below is given no nodes to check.
                mailbox.Nodes[1].Checked = false;
                ExportTests.Export(main, "PST", output);
                main.Close();
            });
            using (var store = PersonalStorage.FromFile(Path.Combine(output, "priv.pst")))
            {
                var folders = store.RootFolder.GetSubFolders();
                // Projects is expected as a sibling of Inbox at the store's root, not nested, and
                // its 31 messages are cut to 30; Calendar is absent because it was unchecked. The
                // names are sorted, so the order of folders in the store is not tested.
                Assert.Equal(new[] { "Inbox:2", "Projects:30" }, folders.Select(f => f.DisplayName + ":" + f.GetContents().Count).OrderBy(n => n));
                var inbox = folders.Single(f => f.DisplayName == "Inbox").GetContents().Select(store.ExtractMessage).ToList();
                Assert.Equal("Grüße", inbox[0].Subject);
                Assert.Equal("notes.txt", inbox[0].Attachments.Single().LongFileName);
                Assert.Equal(new[] { "bob@example.com", "Uma Exchange" }, inbox.Select(m => m.DisplayTo));
            }
        }
    }
}
