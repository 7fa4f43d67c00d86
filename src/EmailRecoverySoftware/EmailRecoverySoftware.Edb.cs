/*
 * Reads an Exchange database through ESENT in read-only mode and turns it into the folder tree,
 * the message list and the message view. LoadEdbDatabase opens the instance, session and database
 * into shared fields and reads the version, table columns and mailbox names. It then invokes
 * PopulateTreeFromEdb to build the tree. Later selections reuse MailSession and ExVeddbDbid
 * through LoadEdbFolderHeaders and ShowEdbMessage. ReadEdbRows is the row reader: it loads a whole
 * table into dictionaries keyed by column name, and callers filter those lists in memory.
 * ReadEdbMessages turns matching rows into MapiMessage objects and is also used by SaveMailbox.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Aspose.Email.Outlook;
using Microsoft.Isam.Esent.Interop;

namespace EmailRecoverySoftware
{
    /// <summary>
    /// Exchange databases. The layout is the project's own: a Globals table (Version), a Mailbox
    /// table (MailboxNumber, DisplayName), and for mailbox n the tables Folder_n (FolderId,
    /// ParentFolderId, 0 for a top folder, DisplayName, ContainerClass), Message_n
    /// (MessageDocumentId, FolderId, Sender, DisplayTo, Subject, DateReceived, InternetMessageId,
    /// Body, BodyHtml) and Attachment_n (MessageDocumentId, FileName, Content).
    /// </summary>
    public partial class EmailRecoverySoftware : Form
    {
        /// <summary>Opens the database read-only, reads its tables and mailboxes and builds the tree.</summary>
        private void LoadEdbDatabase()
        {
            // Clears what an earlier load left, so reopening does not mix old folders, mailboxes
            // or tables with the new database.
            ResetFolderList();
            mailboxFolderList.Clear();
            mailboxDetails.Clear();
            tableHashes.Clear();
            allTables.Clear();
            try
            {
                // Create, init, begin session, attach and open must run in this order, since each
                // call needs the handle the one before produced.
                Api.JetCreateInstance(out ExVeddbInstance, "EmailRecoverySoftware");
                Api.JetInit(ref ExVeddbInstance);
                Api.JetBeginSession(ExVeddbInstance, out ExVeddbSession, string.Empty, string.Empty);
                Api.JetAttachDatabase(ExVeddbSession, edbFilePath, AttachDatabaseGrbit.ReadOnly);
                Api.JetOpenDatabase(ExVeddbSession, edbFilePath, null, out ExVeddbDbid, OpenDatabaseGrbit.ReadOnly);
                // These fields hold copies of the one session handle; queries in this file go
                // through MailSession.
                ExVeddbSessid = ExVeddbSession;
                MailSession = ExVeddbSession;
                // Takes Version from the first Globals row. An empty table yields null, so the ??
                // turns it into "0" and exchangeVersion becomes 0. Non-numeric text throws into
                // the catch below.
                exchangeVersion = Convert.ToInt32(ReadEdbRows(MailSession, ExVeddbDbid, "Globals", null).Select(r => r["Version"]).FirstOrDefault() ?? "0");
                LoadTableColumns(MailSession, ExVeddbDbid, false);
                foreach (ExMailBoxTableList table in allTables)
                {
                    // Maps each table name to its column list; a repeated name keeps the last
                    // list.
                    tableHashes[table.TableName] = table.ColumnNameList;
                }
                foreach (var mailbox in ReadEdbRows(MailSession, ExVeddbDbid, "Mailbox", null))
                {
                    // Keyed by MailboxNumber text, so a duplicate number overwrites the earlier
                    // display name and yields a single tree node.
                    mailboxDetails[(string)mailbox["MailboxNumber"]] = (string)mailbox["DisplayName"];
                }
                // Invoke runs the tree building on the thread that owns the form and waits until
                // it finishes.
                Invoke(new MethodInvoker(PopulateTreeFromEdb));
            }
            catch (Exception ex)
            {
                // Any failure, from opening the file to building the tree, ends in this one
                // message box showing the exception text.
                MessageBox.Show(ex.Message, product.pd_title);
            }
        }

        /// <summary>The database's file as root, a node per mailbox, its folders nested under it, checked, with counts.</summary>
        private void PopulateEdbTree(TreeView treeView, string path)
        {
            // The root's key is the full path and its text is the file name, with image 0; mailbox
            // nodes use image 2.
            TreeNode root = treeView.Nodes.Add(path, Path.GetFileName(path), 0, 0);
            foreach (var mailbox in mailboxDetails)
            {
                TreeNode mailboxNode = root.Nodes.Add(mailbox.Key, mailbox.Value, 2, 2);
                mailboxNode.Checked = true;
                var folders = ReadEdbRows(MailSession, ExVeddbDbid, "Folder_" + mailbox.Key, null);
                // Reads the mailbox's whole message table once and counts rows per FolderId. For
                // example, three rows with FolderId "7" give counts["7"] = 3.
                var counts = ReadEdbRows(MailSession, ExVeddbDbid, "Message_" + mailbox.Key, null).GroupBy(m => (string)m["FolderId"]).ToDictionary(g => g.Key, g => g.Count());
                // Top folders have ParentFolderId "0", so the recursion starts there.
                AddEdbFolders(mailbox.Key, "0", mailboxNode, folders, counts);
            }
            root.ExpandAll();
        }

        /// <summary>
        /// Depth-first: each child of parentId is added, recorded in mailboxFolderList, and then
        /// gets its own children. A folder whose parent id matches no added folder never appears.
        /// </summary>
        private void AddEdbFolders(string mailbox, string parentId, TreeNode parentNode, List<Dictionary<string, object>> folders, Dictionary<string, int> counts)
        {
            foreach (var folder in folders.Where(f => (string)f["ParentFolderId"] == parentId))
            {
                string name = (string)folder["DisplayName"];
                string id = (string)folder["FolderId"];
                int count;
                // A folder with no message rows leaves count at 0 and shows its bare name.
                counts.TryGetValue(id, out count);
                int imageIndex = GetFolderImageIndex(name, (string)folder["ContainerClass"]);
                // The key is the bare name and the text adds the count, for example key "Inbox"
                // and text "Inbox [12]". The export names store folders by the key.
                TreeNode node = parentNode.Nodes.Add(name, count == 0 ? name : name + " [" + count + "]", imageIndex, imageIndex);
                node.Checked = true;
                mailboxFolderList.Add(new ExMailBoxFolderTreeClass { FolderTreeNode = node, CLSTYPE = (string)folder["ContainerClass"], FOLDER_NAME = name, MailboxNumber = mailbox, FolderId = id });
                AddEdbFolders(mailbox, id, node, folders, counts);
            }
        }

        /// <summary>Reads a folder's messages into its MessageHeaderList and the message list.</summary>
        private void LoadEdbFolderHeaders(ExMailBoxFolderTreeClass folder)
        {
            string table = "Message_" + folder.MailboxNumber;
            // First throws if this mailbox's message table has no InternetMessageId column.
            messageIdColumn = Api.GetTableColumns(MailSession, ExVeddbDbid, table).First(c => c.Name == "InternetMessageId").Columnid;
            // Passed to ReadEdbRows as the message id reader, so each row also gets an entry under
            // MessageIdText.
            var idReader = new ColumnStringReader { encoding = Encoding.Unicode, MainForm = this };
            folder.MessageHeaderList = new List<ExMailHeaderClass>();
            foreach (var row in ReadEdbRows(MailSession, ExVeddbDbid, table, idReader.ReadColumnString).Where(r => (string)r["FolderId"] == folder.FolderId))
            {
                // FilePath carries the mailbox number and MessageIndex the document id;
                // ShowEdbMessage uses both to find the row again.
                folder.MessageHeaderList.Add(new clsMessageHeader
                {
                    szFrom = (string)row["Sender"],
                    szTO = (string)row["DisplayTo"],
                    szSubject = DecodeMimeHeader((string)row["Subject"]),
                    szDate = (string)row["DateReceived"],
                    szMessageId = (string)row[MessageIdText],
                    FilePath = folder.MailboxNumber,
                    MessageIndex = Convert.ToInt32(row["MessageDocumentId"])
                });
            }
            messageHeaders = folder.MessageHeaderList;
            // AddObjects adds to whatever the list view already holds.
            messageList.AddObjects(folder.MessageHeaderList);
        }

        /// <summary>Shows a message of the database, with the attachments of the attachment table.</summary>
        private void ShowEdbMessage(clsMessageHeader header)
        {
            // Single throws unless exactly one row of the mailbox has this document id.
            MapiMessage message = ReadEdbMessages(MailSession, ExVeddbDbid, header.FilePath, r => Convert.ToInt32(r["MessageDocumentId"]) == header.MessageIndex).Single();
            ShowMessage(header, message.BodyHtml, null, message.Body, message.Attachments.Select(a => Tuple.Create(a.LongFileName, a.BinaryData)));
        }

        /// <summary>The messages of a mailbox that match, with their attachments, read through the given session.</summary>
        internal static List<MapiMessage> ReadEdbMessages(JET_SESID session, JET_DBID dbid, string mailbox, Func<Dictionary<string, object>, bool> match)
        {
            // The attachment table is read once per call and matched to each message by its
            // MessageDocumentId text.
            var attachments = ReadEdbRows(session, dbid, "Attachment_" + mailbox, null);
            var messages = new List<MapiMessage>();
            foreach (var row in ReadEdbRows(session, dbid, "Message_" + mailbox, null).Where(match))
            {
                // A DateReceived text that does not parse gives DateTime.MinValue.
                DateTime date;
                var message = new MapiMessage
                {
                    SenderEmailAddress = (string)row["Sender"],
                    DisplayTo = (string)row["DisplayTo"],
                    Subject = DecodeMimeHeader((string)row["Subject"]),
                    Body = (string)row["Body"],
                    BodyHtml = (string)row["BodyHtml"],
                    DeliveryTime = DateTime.TryParse((string)row["DateReceived"], out date) ? date : DateTime.MinValue
                };
                // Both ids are the formatted strings from ReadEdbRows, so "42" matches only "42".
                foreach (var attachment in attachments.Where(a => (string)a["MessageDocumentId"] == (string)row["MessageDocumentId"]))
                {
                    // Content is a LongBinary column, so ReadEdbRows stored its raw byte array.
                    message.Attachments.Add((string)attachment["FileName"], (byte[])attachment["Content"]);
                }
                messages.Add(message);
            }
            return messages;
        }

        // The key under which ReadEdbRows puts the message id's text.
        private const string MessageIdText = "Msg Id";

        /// <summary>
        /// Every row of a table: each column's text read by its type through TypedColumnReader and
        /// cleaned through TableRowFormatter, a binary column's bytes as they are, and the message
        /// id's text under MessageIdText when a reader for it is given.
        /// </summary>
        private static List<Dictionary<string, object>> ReadEdbRows(JET_SESID session, JET_DBID dbid, string tableName, Func<JET_SESID, JET_TABLEID, string> messageIdReader)
        {
            var rows = new List<Dictionary<string, object>>();
            // The column list is read once per table and applied to every row.
            List<ColumnInfo> columns = Api.GetTableColumns(session, dbid, tableName).ToList();
            // The table is opened read-only and disposed when the using block ends, even if a read
            // throws.
            using (var table = new Table(session, dbid, tableName, OpenTableGrbit.ReadOnly))
            {
                var formatter = new TableRowFormatter { SessionHolder = new EsentSessionHolder { session = session }, table = table };
                // Positions before the first row so the loop visits each row from the start; an
                // empty table returns an empty list.
                Api.MoveBeforeFirst(session, table);
                while (Api.TryMoveNext(session, table))
                {
                    var row = new Dictionary<string, object>();
                    foreach (ColumnInfo column in columns)
                    {
                        // A new reader per column carries that column's id into the read method
                        // the formatter calls.
                        var reader = new TypedColumnReader { columnid = column.Columnid };
                        switch (column.Coltyp)
                        {
                            // Binary columns bypass the formatter and keep their bytes. Long and
                            // IEEEDouble use typed readers, and every other type is read as
                            // Unicode text.
                            case JET_coltyp.LongBinary:
                                row[column.Name] = Api.RetrieveColumn(session, table, column.Columnid);
                                break;
                            case JET_coltyp.Long:
                                row[column.Name] = formatter.FormatWithTable(reader.ReadInt32Column);
                                break;
                            case JET_coltyp.IEEEDouble:
                                row[column.Name] = formatter.FormatWithTable(reader.ReadDoubleColumn);
                                break;
                            default:
                                row[column.Name] = formatter.FormatWithTable(reader.ReadUnicodeColumn);
                                break;
                        }
                    }
                    // In this file only LoadEdbFolderHeaders passes a reader, so only its rows get
                    // the extra MessageIdText entry.
                    if (messageIdReader != null)
                    {
                        row[MessageIdText] = formatter.FormatWithTable(messageIdReader);
                    }
                    rows.Add(row);
                }
            }
            return rows;
        }
    }
}
