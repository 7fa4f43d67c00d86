/*
 * Lists and shows the messages of whichever mail source is loaded. Selecting a tree node picks a
 * lister (a mail store folder, a split mail file, a folder of EML or MSG files, or a Notes view)
 * and runs it on a BackgroundWorker, which passes every row, progress and status update to the UI
 * thread through Invoke. Each row keeps what is needed to find its message again: a path and an
 * index, or the Notes document. Selecting a row reopens the source, writes the body and
 * attachments into a fresh view folder under EDBTempPath, and displays them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Aspose.Email.Outlook;
using Aspose.Email.Outlook.Pst;
using MailEncoding;
using StringHelpers;

namespace EmailRecoverySoftware
{
    /// <summary>Listing the messages of a selected folder, and showing a selected message.</summary>
    public partial class EmailRecoverySoftware : Form
    {
        /// <summary>
        /// For the operation type StringTable.WBvYS9Ip7h(5330), headers are loaded directly and no
        /// worker is started. Otherwise a folder from folderList takes precedence over a Notes
        /// view. A node matching neither leaves the list as it is.
        /// </summary>
        private void OnFolderSelected(object sender, TreeViewEventArgs e)
        {
            if (operationType == StringTable.WBvYS9Ip7h(5330))
            {
                LoadSelectedFolderHeaders();
                return;
            }
            Action list;
            // Matches by TreeNode reference, so only nodes that the folder list itself holds are
            // found.
            clsFolderList folder = folderList.FirstOrDefault(f => f.TreeNode == e.Node);
            FolderList view = NotesViewOf(e.Node);
            if (folder != null)
            {
                list = () => ListFolderMessages(folder);
            }
            else if (view != null)
            {
                list = () => ListViewDocuments(view);
            }
            else
            {
                return;
            }
            // Cleared before the worker starts, so rows the worker appends are not mixed with
            // those of the previous folder.
            messageList.ClearObjects();
            var worker = new BackgroundWorker();
            worker.DoWork += (s, args) => list();
            // An exception thrown by the lister arrives here as args.Error. Progress is hidden and
            // the tree re-enabled whether or not it failed.
            worker.RunWorkerCompleted += (s, args) =>
            {
                HideProgressEnableTree();
                if (args.Error != null)
                {
                    MessageBox.Show(args.Error.Message, product.pd_title);
                }
            };
            // Paired with HideProgressEnableTree in the completed handler, which runs once for
            // each started worker.
            ShowProgressDisableTree();
            worker.RunWorkerAsync();
        }

        /// <summary>Runs off the UI thread: lists the messages of a mail file, an EML folder or an MSG folder.</summary>
        private void ListFolderMessages(clsFolderList folder)
        {
            // The store file is opened again for every listing and disposed when the loop ends.
            if (IsStore())
            {
                using (var store = PersonalStorage.FromFile(StorePath()))
                {
                    var holder = new FolderHolder { folderInfo = MailFolderReader.FindStoreFolder(store.RootFolder, folder.type) };
                    // SetFolderProgress runs on the UI thread before any row is added, sized from
                    // the folder contents that also bound the loop.
                    var counter = new FolderMessageCounter { FolderHolder = holder, messageInfoCollection = holder.folderInfo.GetContents(), MainForm = this };
                    Invoke(new MethodInvoker(counter.SetFolderProgress));
                    var state = new MessageCounterState { counter = counter.messageInfoCollection.Count };
                    for (int i = 0; i < counter.messageInfoCollection.Count; i++)
                    {
                        // The header records folder.type as its path and i as its index;
                        // OnMessageSelected uses this pair to find the same message again.
                        MapiMessage message = store.ExtractMessage(counter.messageInfoCollection[i]);
                        // The 1-based position, e.g. 3 of 10 for the third entry. The same state
                        // object is reused, which is consistent because Invoke blocks until the UI
                        // delegate has finished.
                        state.Index = i + 1;
                        var adder = new MessageRowAdder { CounterState = state, FolderMessageCounter = counter, FolderHolder = holder, message = message, tempheader = Header(message, folder.type, i) };
                        Invoke(new MethodInvoker(adder.AddMessageRow));
                        Invoke(new MethodInvoker(adder.SetMessageStatus));
                    }
                }
                return;
            }
            string path = MailFolderReader.NodePath(folder.TreeNode);
            if (operationType == StringTable.WBvYS9Ip7h(202384) && File.Exists(path))
            {
                var context = new FolderListContext { Owner = this, cFolderInfo = folder };
                // One byte array per message. The index stored in each header lets selection
                // re-split the file and take the same entry, so both splits must give the same
                // order.
                List<byte[]> messages = MailFolderReader.SplitMailFile(path);
                var progress = new ProgressUpdater { Context = context, countfile = messages.Count };
                Invoke(new MethodInvoker(progress.InitializeProgress));
                var counters = new MessageCounters { counter = messages.Count };
                for (int i = 0; i < messages.Count; i++)
                {
                    Mime message = Mime.Parse(messages[i]);
                    counters.countj = i + 1;
                    var updater = new MessageListUpdater { Counters = counters, Progress = progress, Folder = context, tempheader = Header(message, path, i), subject = message.MainEntity.Subject };
                    Invoke(new MethodInvoker(updater.AddHeaderToList));
                    Invoke(new MethodInvoker(updater.ShowMessageStatus));
                }
            }
            else if (operationType == StringTable.WBvYS9Ip7h(202396) && Directory.Exists(path))
            {
                var context = new FolderFormContext { Owner = this, cFolderInfo = folder };
                // Sorted so the rows come in path order rather than in whatever order the file
                // system returns. Each row's path is the file itself, with index 0.
                string[] files = Directory.GetFiles(path, "*.eml").OrderBy(f => f).ToArray();
                var progress = new FolderProgressInitializer { Context = context, countfile = files.Length };
                Invoke(new MethodInvoker(progress.InitializeProgress));
                var counters = new MimeMessageCounters { counter = files.Length };
                for (int i = 0; i < files.Length; i++)
                {
                    Mime message = Mime.Parse(files[i]);
                    counters.countj = i + 1;
                    var updater = new MimeMessageUpdater { Counters = counters, Progress = progress, Folder = context, message = message, tempheader = Header(message, files[i], 0) };
                    Invoke(new MethodInvoker(updater.AddHeaderToList));
                    Invoke(new MethodInvoker(updater.ShowMessageStatus));
                }
            }
            else if (operationType == StringTable.WBvYS9Ip7h(202406) && Directory.Exists(path))
            {
                var context = new FolderProgressContext { Owner = this, cFolderInfo = folder };
                // Same pattern as the EML folder, with each .msg file read as a MapiMessage.
                string[] files = Directory.GetFiles(path, "*.msg").OrderBy(f => f).ToArray();
                var progress = new FolderProgressUpdater { Context = context, countfile = files.Length };
                Invoke(new MethodInvoker(progress.InitializeProgress));
                var counters = new FolderMessageCounters { counter = files.Length };
                for (int i = 0; i < files.Length; i++)
                {
                    MapiMessage message = MapiMessage.FromFile(files[i]);
                    counters.countj = i + 1;
                    var updater = new FolderMessageUpdater { Counters = counters, Progress = progress, Folder = context, tempheader = Header(message, files[i], 0), subject = message.Subject };
                    Invoke(new MethodInvoker(updater.AddHeaderToList));
                    Invoke(new MethodInvoker(updater.ShowMessageStatus));
                }
            }
        }

        /// <summary>The Notes view whose node this is, when a Notes database is loaded.</summary>
        private FolderList NotesViewOf(TreeNode node)
        {
            // Returns null unless the Notes operation type is active and a database is open;
            // OnFolderSelected then treats the node as unknown.
            if (operationType != StringTable.WBvYS9Ip7h(202360) || notesDatabase == null)
            {
                return null;
            }
            foreach (var list in new[] { defaultFolders, unknownFolders, otherFolders })
            {
                for (int i = 0; i < list.Count; i++)
                {
                    // otherFolders is passed as true, so only its Trash views get a key. The first
                    // match, searching the three lists in order, wins.
                    if (ExportNSFOptions.ViewKey(list.Retrieve(i), list == otherFolders) == node.Name)
                    {
                        return list.Retrieve(i);
                    }
                }
            }
            return null;
        }

        /// <summary>Runs off the UI thread: lists a view's documents as MailLinkList rows.</summary>
        private void ListViewDocuments(FolderList view)
        {
            // Notes entry collections are 1-based, hence the loop from 1 to Count inclusive.
            Domino.NotesViewEntryCollection entries = notesDatabase.GetView(view.foldername).AllEntries;
            var max = new NotesMaxSetter { notesViewCollection = entries, MainForm = this };
            // UpdateMaximum widens the bar only past 100 entries, so the bar starts from its default of 100.
            Invoke(new MethodInvoker(() => progressBar.Maximum = 100));
            Invoke(new MethodInvoker(max.UpdateMaximum));
            var counter = new RowCounter();
            for (int i = 1; i <= entries.Count; i++)
            {
                Domino.NotesDocument doc = entries.GetNthEntry(i).Document;
                counter.rowCount = i;
                // currentLink is overwritten on each pass, but the formatter keeps its own
                // reference in mail_node, so each row holds its own document. Multi-valued items
                // come out joined by ';'.
                currentLink = new MailLinkList
                {
                    szFrom = ExportNSFOptions.removeLastValueSeparator(doc.GetItemValue("From")),
                    szTO = ExportNSFOptions.removeLastValueSeparator(doc.GetItemValue("SendTo")),
                    szSubject = ExportNSFOptions.removeLastValueSeparator(doc.GetItemValue("Subject")),
                    szDate = ExportNSFOptions.removeLastValueSeparator(doc.GetItemValue("PostedDate")),
                    Document = doc
                };
                var formatter = new MailRowFormatter { RowCounter = counter, MaxHolder = max, subject = currentLink.szSubject, mail_node = currentLink };
                Invoke(new MethodInvoker(formatter.AddMailRow));
            }
        }

        /// <summary>
        /// True for either store type; StorePath then chooses which file to open.
        /// </summary>
        private bool IsStore()
        {
            return operationType == StringTable.WBvYS9Ip7h(204450) || operationType == StringTable.WBvYS9Ip7h(204460);
        }

        /// <summary>The OST or PST file loaded: RunScanInBackground reads the first from ostFilePath, the other from pstFilePath.</summary>
        private string StorePath()
        {
            return operationType == StringTable.WBvYS9Ip7h(204450) ? ostFilePath : pstFilePath;
        }

        /// <summary>
        /// The date is rendered with ToString, so its format follows the current culture.
        /// </summary>
        private static clsMessageHeader Header(Mime message, string path, int index)
        {
            return new clsMessageHeader
            {
                szFrom = message.MainEntity.From,
                szSubject = message.MainEntity.Subject,
                szTO = message.MainEntity.To,
                szDate = message.MainEntity.Date.ToString(),
                FilePath = path,
                MessageIndex = index
            };
        }

        /// <summary>
        /// From is the address alone when the sender name is empty or equal to it. Otherwise it is
        /// "Name &lt;address&gt;": a name Sales with address A gives "Sales &lt;A&gt;". A null
        /// DisplayTo becomes an empty string.
        /// </summary>
        private static clsMessageHeader Header(MapiMessage message, string path, int index)
        {
            return new clsMessageHeader
            {
                szFrom = string.IsNullOrEmpty(message.SenderName) || message.SenderName == message.SenderEmailAddress
                    ? message.SenderEmailAddress
                    : message.SenderName + " <" + message.SenderEmailAddress + ">",
                szSubject = message.Subject,
                szTO = message.DisplayTo ?? string.Empty,
                szDate = message.DeliveryTime.ToString(),
                FilePath = path,
                MessageIndex = index
            };
        }

        /// <summary>
        /// Runs on the UI thread and reopens the source synchronously. Notes rows are checked
        /// first; rows of any other type are ignored.
        /// </summary>
        private void OnMessageSelected(object sender, EventArgs e)
        {
            var link = messageList.SelectedObject as MailLinkList;
            if (link != null)
            {
                ShowNotesDocument(link);
                return;
            }
            var header = messageList.SelectedObject as clsMessageHeader;
            if (header == null)
            {
                return;
            }
            if (operationType == StringTable.WBvYS9Ip7h(5330))
            {
                ShowEdbMessage(header);
                return;
            }
            if (operationType == StringTable.WBvYS9Ip7h(202406) || IsStore())
            {
                MapiMessage message;
                if (IsStore())
                {
                    using (var store = PersonalStorage.FromFile(StorePath()))
                    {
                        // Finds the folder by the type saved in FilePath and takes the entry at
                        // MessageIndex. This relies on GetContents returning the same order as
                        // when the folder was listed.
                        message = store.ExtractMessage(MailFolderReader.FindStoreFolder(store.RootFolder, header.FilePath).GetContents()[header.MessageIndex]);
                    }
                }
                else
                {
                    message = MapiMessage.FromFile(header.FilePath);
                }
                ShowMessage(header, message.BodyHtml, message.BodyRtf, message.Body, message.Attachments.Select(a => Tuple.Create(a.LongFileName, a.BinaryData)));
            }
            else
            {
                // For a mail file, the whole file is split again and the entry at the stored index
                // is parsed. Otherwise FilePath is the EML file itself.
                Mime message = operationType == StringTable.WBvYS9Ip7h(202384)
                    ? Mime.Parse(MailFolderReader.SplitMailFile(header.FilePath)[header.MessageIndex])
                    : Mime.Parse(header.FilePath);
                // MIME messages carry no RTF body, so only HTML or text is passed.
                ShowMessage(header, message.BodyHtml, null, message.BodyText, message.Attachments.Select(a => Tuple.Create(a.ContentDisposition_FileName, a.Data)));
            }
        }

        /// <summary>Shows a Notes document; its $FILE attachments are extracted to the temporary folder.</summary>
        private void ShowNotesDocument(MailLinkList link)
        {
            var attachments = new List<Tuple<string, byte[]>>();
            // Each $FILE value is an attachment name. The file is extracted into EDBTempPath under
            // its bare file name and read back, so two attachments with the same name overwrite
            // each other there.
            foreach (object name in (object[])link.Document.GetItemValue("$FILE"))
            {
                string extracted = Path.Combine(EDBTempPath, Path.GetFileName(name.ToString()));
                link.Document.GetAttachment(name.ToString()).ExtractFile(extracted);
                attachments.Add(Tuple.Create(name.ToString(), File.ReadAllBytes(extracted)));
            }
            ShowMessage(link, ExportNSFOptions.removeLastValueSeparator(link.Document.GetItemValue("HTML_Body")), null, ExportNSFOptions.removeLastValueSeparator(link.Document.GetItemValue("Body")), attachments);
        }

        /// <summary>
        /// Writes the body as an HTML file in the temporary folder (an RTF body converted, a plain
        /// one escaped), saves the attachments beside it, and shows them through MailDisplayUpdater.
        /// </summary>
        private void ShowMessage(ExMailHeaderClass header, string html, string rtf, string text, IEnumerable<Tuple<string, byte[]>> attachments)
        {
            // The view folder is deleted and recreated for each message, so files from the
            // previously shown message do not remain.
            string viewFolder = Path.Combine(EDBTempPath, "view");
            if (Directory.Exists(viewFolder))
            {
                Directory.Delete(viewFolder, true);
            }
            Directory.CreateDirectory(viewFolder);
            // RTF is used only when there is no HTML; the converter writes its result to
            // state.output.
            if (string.IsNullOrEmpty(html) && !string.IsNullOrEmpty(rtf))
            {
                var state = new RtfConversionState { rtfString = rtf };
                new RtfConverterContext { Source = state, markupConverter = new MarkupConverter.MarkupConverter1() }.ConvertToHtml();
                html = state.output;
            }
            if (string.IsNullOrEmpty(html))
            {
                // The text is encoded so characters such as < and & show literally, and the pre
                // element keeps its line breaks. A null text gives an empty page.
                html = "<html><body><pre>" + WebUtility.HtmlEncode(text ?? string.Empty) + "</pre></body></html>";
            }
            string tempFile = Path.Combine(viewFolder, "message.html");
            File.WriteAllText(tempFile, html);
            header.Attachment = new List<ExMessageAttachment>();
            foreach (var attachment in attachments)
            {
                // GetFileName drops any directory part, so every attachment lands in the view
                // folder. Duplicate names overwrite the file, but both entries stay listed, and
                // null data gives an empty file.
                string fileName = Path.GetFileName(attachment.Item1);
                string filePath = Path.Combine(viewFolder, fileName);
                File.WriteAllBytes(filePath, attachment.Item2 ?? new byte[0]);
                header.Attachment.Add(new ExMessageAttachment { FileName = fileName, FilePath = filePath });
            }
            // The header holder carries the attachment list just filled. infoLine reads, for
            // example, "Date: <date>    Attachments: 2".
            var display = new MailDisplayUpdater
            {
                HeaderHolder = new HeaderHolder { messageHeader = header },
                infoLine = "Date: " + header.szDate + "    Attachments: " + header.Attachment.Count,
                tempFile = tempFile,
                MainForm = this
            };
            // The header fields are shown first, then the body from the HTML file written above.
            display.ShowHeaderFields();
            display.ShowMailBody();
        }
    }
}
