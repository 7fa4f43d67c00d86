/*
 * Writes Notes databases as XML files, made of a database element that holds named views of
 * documents with name/value items, and checks how the main window opens them through
 * FolderSourceTests.Open. The tests cover how views are sorted into default, unknown and other
 * folders, how the tree is built from view names, how a view and a document are shown, and how the
 * task and calendar views export to a PST store and to BIN files. Each test writes its own
 * database with Database and drives the window through FolderSourceTests.Open and Select.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using Aspose.Email.Outlook.Pst;
using EmailRecoverySoftware;
using Xunit;
using MainForm = EmailRecoverySoftware.EmailRecoverySoftware;

namespace Tests
{
    /// <summary>Notes databases of the Domino stand-in: load, list, view and export tasks and calendar.</summary>
    public class NotesTests
    {
        /// <summary>
        /// Takes name/value pairs: Document("Subject", "Hello") gives a document holding an item
        /// named Subject whose value element holds Hello. An odd count of arguments makes items[i +
        /// 1] throw. Values are stored as XML text, so "a &lt;note&gt;" is escaped in the file.
        /// </summary>
        private static XElement Document(params object[] items)
        {
            var document = new XElement("document");
            for (int i = 0; i < items.Length; i += 2)
            {
                document.Add(new XElement("item", new XAttribute("name", items[i]), new XElement("value", items[i + 1])));
            }
            return document;
        }

        /// <summary>A database: 31 tasks (the first with an attachment, the second with a body alone), one appointment, one mail and other views.</summary>
        private static string Database()
        {
            var todo = new XElement("view", new XAttribute("name", "($ToDo)"));
            for (int i = 0; i < 31; i++)
            {
                // Index 1 gets only a Body item, so it has no subject or dates; every other index
                // gets the subject "Task i" and two dates.
                todo.Add(i == 1 ? Document("Body", "Call Ann") : Document("Subject", "Task " + i, "receiveddate", "2024-01-02", "createddate", "2024-01-09"));
            }
            // Only the first task gets a $FILE item naming plan.txt, plus an attachment element
            // holding the base64 of the ASCII bytes of "the plan".
            todo.Elements("document").First().Add(new XElement("item", new XAttribute("name", "$FILE"), new XElement("value", "plan.txt")),
                new XElement("attachment", new XAttribute("name", "plan.txt"), Convert.ToBase64String(Encoding.ASCII.GetBytes("the plan"))));
            var inbox = new XElement("view", new XAttribute("name", "($Inbox)"), Document("From", "ann@example.com", "SendTo", "bob@example.com", "Subject", "Hello", "Body", "a <note>", "PostedDate", "2024-03-04"));
            var database = new XElement("database", todo,
                new XElement("view", new XAttribute("name", "($Calendar)"), Document("Subject", "Meeting", "Body", "Agenda", "Location", "Room 1", "BeginDate", "2024-02-03 10:00", "EndDate", "2024-02-03 11:00")),
                inbox,
                new XElement("view", new XAttribute("name", "Personal")),
                new XElement("view", new XAttribute("name", "Projects\\2024")),
                new XElement("view", new XAttribute("name", "Trash.Old\\Stuff")));
            string path = Path.Combine(MailData.NewFolder(), "mail.nsf");
            database.Save(path);
            return path;
        }

        private static TreeNode Node(MainForm main, string key)
        {
            return Ui.Get<TreeView>(main, "folderTreeView").Nodes.Find(key, true).Single();
        }

        [Fact]
        public void NsfLoadSortsTheViewsAndBuildsTheTree()
        {
            string nsf = Database();
            Ui.Run(() =>
            {
                MainForm main = MainWindowTests.ShowMainWindow();
                FolderSourceTests.Open(main, 3, nsf, nsf + "-temp");
                Func<string, string[]> names = field =>
                {
                    var list = Ui.Get<ListOfFolder>(main, field);
                    return Enumerable.Range(0, list.Count).Select(i => list.Retrieve(i).foldername).ToArray();
                };
                // The three parenthesized views are default folders, kept in database order; the
                // plain name Personal is unknown; and both names with a backslash are other
                // folders.
                Assert.Equal(new[] { "($ToDo)", "($Calendar)", "($Inbox)" }, names("defaultFolders"));
                Assert.Equal(new[] { "Personal" }, names("unknownFolders"));
                Assert.Equal(new[] { "Projects\\2024", "Trash.Old\\Stuff" }, names("otherFolders"));
                Assert.Equal("($ToDo)", Node(main, "\\($ToDo)\\").Text);
                Assert.Equal("Personal", Node(main, "\\Personal\\").Text);
                // For Trash.Old\Stuff the tree has a node keyed \Old\Stuff\ whose text is Stuff.
                // For Projects\2024 there is no node keyed \Projects\ at any depth.
                Assert.Equal("Stuff", Node(main, "\\Old\\Stuff\\").Text);
                Assert.Empty(Ui.Get<TreeView>(main, "folderTreeView").Nodes.Find("\\Projects\\", true));
                main.Close();
            });
        }

        [Fact]
        public void ADatabaseOpenedAfterAOneMessageFolderWasListedStillBuildsItsTree()
        {
            string folder = MailData.NewFolder();
            string pst = Path.Combine(folder, "mail.pst");
            using (var store = PersonalStorage.Create(pst))
            {
                store.RootFolder.AddSubFolder("Inbox").AddSubFolder("Projects").AddMessage(new Aspose.Email.Outlook.MapiMessage { Subject = "One" });
            }
            string nsf = Database();
            Ui.Run(() =>
            {
                MainForm main = MainWindowTests.ShowMainWindow();
                FolderSourceTests.Open(main, 2, pst, folder + "-temp");
                // Nodes[0].Nodes[0].Nodes[0] is the Projects folder under Inbox under the store's
                // root, and it must list its one message.
                FolderSourceTests.Select(main, Ui.Get<TreeView>(main, "folderTreeView").Nodes[0].Nodes[0].Nodes[0], 1);
                // The database opened after the one-message listing must still get a tree with its
                // calendar node.
                FolderSourceTests.Open(main, 3, nsf, nsf + "-temp");
                Assert.Equal("($Calendar)", Node(main, "\\($Calendar)\\").Text);
                main.Close();
            });
        }

        [Fact]
        public void APathWithNoDatabaseGivesThePresentMessage()
        {
            string missing = Path.Combine(MailData.NewFolder(), "none.nsf");
            Ui.Run(() =>
            {
                MainForm main = MainWindowTests.ShowMainWindow();
                string error = null;
                // Registered before Open, because the error box comes up while Open runs; the path
                // names a file that was never created.
                Ui.WhenMessage(text => error = text);
                FolderSourceTests.Open(main, 3, missing, missing + "-temp");
                Assert.StartsWith("Problem connecting to database", error);
                main.Close();
            });
        }

        [Fact]
        public void AViewListsItsDocumentsAndADocumentShowsWithItsAttachment()
        {
            string nsf = Database();
            Ui.Run(() =>
            {
                MainForm main = MainWindowTests.ShowMainWindow();
                FolderSourceTests.Open(main, 3, nsf, nsf + "-temp");
                // Select must list all 31 documents, and column 1 of row 30 holds the subject
                // "Task 30".
                ListView list = FolderSourceTests.Select(main, Node(main, "\\($ToDo)\\"), 31);
                Assert.Equal("Task 30", list.Items[30].SubItems[1].Text);

                // Selecting the first row fills the subject box and the attachment list, and
                // writes the attachment, decoded from base64, into the temp folder given to Open.
                list.Items[0].Selected = true;
                Assert.Equal("Task 0", Ui.Get<TextBox>(main, "subjectText").Text);
                Assert.Equal("plan.txt", Ui.Get<ListView>(main, "detailList").Items[0].Text);
                Assert.Equal("the plan", File.ReadAllText(Path.Combine(nsf + "-temp", "plan.txt")));
                main.Close();
            });
        }

        [Fact]
        public void TaskAndCalendarViewsExportToAStoreAndToBinFilesCappedAt30()
        {
            string nsf = Database();
            string pstOut = MailData.NewFolder(), binOut = MailData.NewFolder();
            Ui.Run(() =>
            {
                MainForm main = MainWindowTests.ShowMainWindow();
                FolderSourceTests.Open(main, 3, nsf, nsf + "-temp");
                Node(main, "\\($ToDo)\\").Checked = true;
                Node(main, "\\($Calendar)\\").Checked = true;
                // The same two checked views are exported twice, first as PST and then as BIN,
                // each into its own folder.
                foreach (var output in new[] { Tuple.Create("PST", pstOut), Tuple.Create("BIN", binOut) })
                {
                    string done = null;
                    Ui.When<ExportNSFOptions>(dialog =>
                    {
                        Ui.Find<ComboBox>(dialog, "formatBox").Text = output.Item1;
                        Ui.Find<TextBox>(dialog, "destinationBox").Text = output.Item2;
                        Ui.WhenMessage(text => { done = text; Ui.When<ExportNSFOptions>(d => d.Close()); });
                        Ui.Find<Button>(dialog, "startButton").PerformClick();
                    });
                    Ui.Click(main, "exportMenuItem");
                    // done stays null unless a message box came up while the options dialog was
                    // open.
                    Assert.Equal("Export is done.", done);
                }
                main.Close();
            });
            using (var store = PersonalStorage.FromFile(Path.Combine(pstOut, "mail.pst")))
            {
                var folders = store.RootFolder.GetSubFolders();
                Assert.Equal(new[] { "($Calendar):IPF.Appointment:1", "($ToDo):IPF.Task:30" }, folders.Select(f => f.DisplayName + ":" + f.ContainerClass + ":" + f.GetContents().Count).OrderBy(n => n));
                var task = store.ExtractMessage(folders.Single(f => f.DisplayName == "($ToDo)").GetContents()[0]);
                Assert.Equal("Task 0", task.Subject);
                Assert.Equal("plan.txt", task.Attachments.Single().LongFileName);
                var undated = store.ExtractMessage(folders.Single(f => f.DisplayName == "($ToDo)").GetContents()[1]);
                // The second task had only a body, so its subject comes out as "" and its body,
                // trimmed, as "Call Ann".
                Assert.Equal(new[] { "", "Call Ann" }, new[] { undated.Subject, undated.Body?.Trim() });
            }
            string[] files = Directory.GetFiles(binOut).Select(Path.GetFileName).ToArray();
            // 31 files are 30 tasks plus one meeting. Names are subject, underscore, then a count
            // from 1, so the 30th task, index 29, is "Task 29_30.bin", and Task 30 is not
            // exported.
            Assert.Equal(31, files.Length);
            Assert.Contains("Task 29_30.bin", files);
            Assert.Contains("Meeting_1.bin", files);
            // The BIN file must open as a MAPI message that keeps the calendar entry's subject and
            // body.
            var meeting = Aspose.Email.Outlook.MapiMessage.FromFile(Path.Combine(binOut, "Meeting_1.bin"));
            Assert.Equal(new[] { "Meeting", "Agenda" }, new[] { meeting.Subject, meeting.Body?.Trim() });
        }
    }
}
