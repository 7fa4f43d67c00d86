/*
 * Copies Domino view entries out of database into task or calendar items, which go either into
 * storeFolder or into one file per entry under destinationFolder, as saveFormat says. Both export
 * methods take the same path: open the view, settle how many entries to take, set up progress, and
 * then work through each entry. For each one they read its items, build a MapiTask or
 * MapiCalendar, extract its $FILE attachments into a per-row folder under tempPath, attach them,
 * and store or save the result. They share the form's fields (database, saveFormat, SoftwareAs,
 * storeFolder, destinationFolder, tempPath, progressBar, statusLabel, viewList and exportingView),
 * which must be set before either method runs. AttachmentPath keeps each extracted file inside its
 * row folder.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Domino;
using System.IO;
using System.Diagnostics;
using EmailRecoverySoftware;

namespace EmailRecoverySoftware
{
    public partial class ExportNSFOptions : Form
    {
        /// <summary>
        /// Exports entries of the named view as MapiTask items. When saveFormat is "PST" they are
        /// added through storeFolder, and when it is "BIN" each is saved as its own file under
        /// destinationFolder. Any other value only advances progress. An exception not caught
        /// inside an entry ends the whole run with a message box.
        /// </summary>
        void exportTaskView(string viewName)
        {
            // expressCount is how many entries are exported, counted from the first. It also
            // becomes progressBar's Maximum and the total shown in statusLabel.
            int expressCount;
            try
            {
                // With no database open the method returns at once, shows no message and touches
                // no progress control.
                if (database != null)
                {
                    // viewName is passed to GetView as given. Any exception from opening the view
                    // or reading its counts goes to the outer catch and ends the run with a
                    // message box.
                    NotesView view = database.GetView(viewName);
                    Debug.WriteLine(view.EntryCount.ToString());
                    // AllEntries holds the view's entries in view order, and the loop below
                    // fetches them one at a time by position.
                    NotesViewEntryCollection collection = view.AllEntries;
                    Debug.WriteLine(collection.Count.ToString());
                    var receivedate = "";
                    var sentdate = "";
                    var msgSubject = String.Empty;
                    var messagetext = "";
                    var msgDisplayTo = "";
                    var msgDisplayCC = "";
                    var msgBody = "";
                    // When SoftwareAs is anything other than "EXPRESS", at most 30 entries are
                    // taken. A view of 120 entries gives 30, and one of 12 gives 12. With
                    // "EXPRESS" every entry is taken.
                    if (SoftwareAs != "EXPRESS")
                    {
                        if (collection.Count > 30)
                        {
                            expressCount = 30;
                        }
                        else
                        {
                            expressCount = collection.Count;
                        }
                    }
                    else
                    {
                        expressCount = collection.Count;
                    }
                    // Off the UI thread only Maximum is set, through Invoke. On the UI thread
                    // Maximum is not set here, and exportingView is added to viewList and scrolled
                    // into view instead.
                    if (this.progressBar.InvokeRequired)
                    {
                        this.progressBar.Invoke((MethodInvoker)delegate
                        {
                            if (progressBar != null)
                                progressBar.Maximum = expressCount;

                        });
                    }
                    else if (exportingView != null)
                    {
                        viewList.AddObject(exportingView);
                        viewList.RefreshObject(exportingView);
                        viewList.EnsureVisible(viewList.GetItemCount() - 1);
                    }
                    // rowCount runs from 1 to expressCount. It serves as the GetNthEntry position,
                    // the progress value, the status count, the temp folder suffix and the BIN
                    // file name suffix. With expressCount 0 the body never runs.
                    for (int rowCount = 1; rowCount <= expressCount; rowCount++)
                    {
                        // messagetext and the item values are reset here, so they hold only this
                        // entry's attachment names and items.
                        messagetext = "";
                        receivedate = sentdate = msgSubject = msgDisplayTo = msgDisplayCC = msgBody = "";
                        NotesViewEntry ve = collection.GetNthEntry(rowCount);
                        NotesDocument doc = ve.Document;
                        // doc.Items is cast to Array so it can be walked as NotesItem objects. The
                        // same item set is read again below for attachments.
                        Array items = (Array)doc.Items;
                        // An item that this document lacks leaves its variable empty. When the
                        // same name occurs more than once, the last item seen wins. Whichever of
                        // Body or HTML_Body comes later in the item order sets msgBody.
                        foreach (NotesItem subitem in items)
                        {
                            // Item names are compared with ==, which is exact and case-sensitive,
                            // so only an item named "TO" fills msgDisplayTo.
                            if (subitem.Name == "TO")
                            {
                                msgDisplayTo = subitem.Text;

                            }
                            if (subitem.Name == "CC")
                            {
                                msgDisplayCC = subitem.Text;

                            }
                            if (subitem.Name == "Subject")
                            {
                                msgSubject = subitem.Text;


                            }
                            // receiveddate later becomes the task's StartDate, and createddate
                            // becomes its DueDate.
                            if (subitem.Name == "receiveddate")
                            {
                                receivedate = subitem.Text;
                            }
                            if (subitem.Name == "createddate")
                            {
                                sentdate = subitem.Text;


                            }
                            if (subitem.Name == "Body")
                            {
                                msgBody = subitem.Text;


                            }
                            if (subitem.Name == "HTML_Body")
                            {
                                msgBody = subitem.Text;


                            }
                        }
                        // saveFormat is compared case-sensitively. Only "PST" and "BIN" produce
                        // output, and only these two branches update statusLabel.
                        if (saveFormat == "PST")
                        {
                            Aspose.Email.Outlook.MapiTask mapiMessage = new Aspose.Email.Outlook.MapiTask();
                            if (mapiMessage != null)
                            {
                                // Any exception inside this try is dropped, including one from
                                // ExtractFile or AddMapiMessageItem. That entry is then not
                                // stored, but status and progress are still updated and the loop
                                // moves on.
                                try
                                {
                                    mapiMessage.Subject = msgSubject;
                                    mapiMessage.Body = msgBody;
                                    try
                                    {
                                        // Each date has its own try, so text that won't parse
                                        // leaves only that one date unset. The empty check skips
                                        // Parse when the item was missing. DateTime.Parse follows
                                        // the current culture, so the same text can parse
                                        // differently on machines with other settings.
                                        if (receivedate != "")
                                        {
                                            mapiMessage.StartDate = DateTime.Parse(receivedate);
                                        }

                                    }
                                    catch
                                    {
                                    }
                                    try
                                    {
                                        if (sentdate != "")
                                        {
                                            mapiMessage.DueDate = DateTime.Parse(sentdate);
                                        }

                                    }
                                    catch
                                    {
                                    }

                                    // Only documents that report embedded objects are scanned for
                                    // attachment items.
                                    if (doc.HasEmbedded)
                                    {
                                        object[] notesItemcont = (object[])doc.Items;
                                        foreach (NotesItem subitem in notesItemcont)
                                        {
                                            // Equals is an ordinal, case-sensitive match on
                                            // "$FILE". The first value of each such item is the
                                            // attachment name, used both to build the path and in
                                            // GetAttachment.
                                            if (subitem.Name.Equals("$FILE"))
                                            {
                                                object[] val = (object[])subitem.Values;
                                                messagetext = messagetext + val[0].ToString() + "</br>";
                                                // The row number is appended as text to tempPath, so
                                                // row 7 gives tempPath followed by "7". Attachments
                                                // of different entries land in different folders, so
                                                // files with the same name in two entries do not
                                                // overwrite each other. CreateDirectory succeeds if
                                                // the folder already exists.
                                                string tmppath = tempPath + rowCount.ToString();
                                                System.IO.Directory.CreateDirectory(tmppath);
                                                string fpath = AttachmentPath(tmppath, val[0].ToString());
                                                // A null path means the name had no usable file name
                                                // part or would resolve outside tmppath. Only that
                                                // attachment is skipped, and the remaining $FILE
                                                // items are still processed.
                                                if (fpath == null)
                                                {
                                                    continue;
                                                }
                                                NotesEmbeddedObject attach = doc.GetAttachment(val[0].ToString());
                                                // ExtractFile sits outside the inner try. A failed
                                                // extraction therefore jumps to the outer catch, and
                                                // the whole task is not stored.
                                                attach.ExtractFile(fpath);
                                                try
                                                {
                                                    // The extracted file is read back from disk into the
                                                    // attachment. If the read or the add fails, only
                                                    // this attachment is lost and the task still gets
                                                    // stored.
                                                    mapiMessage.Attachments.Add(fpath, File.ReadAllBytes(fpath));
                                                }
                                               

                                                catch
                                                {
                                                }
                                            }


                                        }

                                    }
                                    // The task is added to storeFolder only after its text, dates
                                    // and attachments are set, so storeFolder must already be open
                                    // when the export starts.
                                    storeFolder.AddMapiMessageItem(mapiMessage);
                                }
                                catch
                                {
                                }
                            }
                            // statusLabel is always updated through Invoke, which also works from
                            // the UI thread. Invoke waits for the delegate, so the text shows the
                            // current rowCount, for example "7 of 30 is exporting".
                            statusLabel.Invoke((MethodInvoker)delegate
                          {
                              statusLabel.Text = rowCount.ToString() + " of " + expressCount.ToString() + " is exporting";
                          });

                        }

                        else if (saveFormat == "BIN")
                        {
                            // The BIN file name is built from the subject of this entry.
                            string msgFileName = msgSubject;
                            if (msgFileName == "")
                            {
                                msgFileName = msgSubject;
                            }
                            // RemoveSpecialCharacters prepares the subject for use in a file name.
                            // If it returns an empty string, row 7 is saved as "_7.bin".
                            msgFileName = RemoveSpecialCharacters(msgFileName);
                            // For row 7 this gives "<destinationFolder>\<cleaned subject>_7.bin".
                            string msgpath = destinationFolder + "\\" + msgFileName + "_" + rowCount.ToString() + ".bin";
                            // If the full path is longer than 250 characters, the subject part is
                            // cut to its first 50 characters while the folder and the "_<row>.bin"
                            // suffix stay. A 300-character subject thus keeps 50. Because the row
                            // number stays, shortened names still differ within one run.
                            if (msgpath.Length > 250)
                            {
                                msgpath = destinationFolder + "\\" + msgFileName.Substring(0, Math.Min(50, msgFileName.Length)) + "_" + rowCount.ToString() + ".bin";
                            }

                            //file export task item
                            Aspose.Email.Outlook.MapiTask mapiMessage = new Aspose.Email.Outlook.MapiTask();

                            if (mapiMessage != null)
                            {
                                // As in the PST branch, an exception here is dropped. For the BIN
                                // format that means no file is written for this entry, while the
                                // loop continues.
                                try
                                {
                                    mapiMessage.Subject = msgSubject;
                                    mapiMessage.Body = msgBody;
                                    try
                                    {
                                        // The same per-date parsing applies: an empty or
                                        // unparsable receiveddate or createddate leaves just that
                                        // date unset.
                                        if (receivedate != "")
                                        {
                                            mapiMessage.StartDate = DateTime.Parse(receivedate);
                                        }

                                    }
                                    catch
                                    {
                                    }
                                    try
                                    {
                                        if (sentdate != "")
                                        {
                                            mapiMessage.DueDate = DateTime.Parse(sentdate);
                                        }

                                    }
                                    catch
                                    {
                                    }

                                    // Attachments are extracted and attached exactly as in the PST
                                    // branch, with the same per-row folder and AttachmentPath
                                    // check.
                                    if (doc.HasEmbedded)
                                    {
                                        object[] notesItemAtt = (object[])doc.Items;
                                        foreach (NotesItem subitem in notesItemAtt)
                                        {
                                            if (subitem.Name.Equals("$FILE"))
                                            {
                                                object[] val = (object[])subitem.Values;
                                                messagetext = messagetext + val[0].ToString() + "</br>";
                                                string tmppath = tempPath + rowCount.ToString();
                                                System.IO.Directory.CreateDirectory(tmppath);
                                                string fpath = AttachmentPath(tmppath, val[0].ToString());
                                                if (fpath == null)
                                                {
                                                    continue;
                                                }
                                                NotesEmbeddedObject attach = doc.GetAttachment(val[0].ToString());
                                                attach.ExtractFile(fpath);
                                                try
                                                {
                                                    mapiMessage.Attachments.Add(fpath, File.ReadAllBytes(fpath));
                                                }
                                                catch
                                                {
                                                }
                                            }


                                        }

                                    }

                                    // The file is written only after all fields and attachments
                                    // are in place. A failure in Save leaves no file for this
                                    // entry and is dropped by the catch below.
                                    mapiMessage.Save(msgpath, Aspose.Email.Outlook.TaskSaveFormat.Unknown);
                                }
                                catch
                                {
                                }

                            }

                            // The status text is updated after the save attempt, whether or not a
                            // file was written.
                            statusLabel.Invoke((MethodInvoker)delegate
                          {
                              statusLabel.Text = rowCount.ToString() + " of " + expressCount.ToString() + " is exporting";
                          });
                        }
                        // Off the UI thread Value is set through Invoke. Maximum was set to
                        // expressCount there earlier, so each rowCount from 1 to expressCount fits
                        // the range.
                        if (this.progressBar.InvokeRequired)
                        {
                            this.progressBar.Invoke((MethodInvoker)delegate
                            {
                                if (progressBar != null)
                                    progressBar.Value = rowCount;

                            });
                        }
                        else
                        {
                            // On this path Value is set directly, so it must fit whatever Maximum
                            // progressBar already has.
                            progressBar.Value = rowCount;
                            // On the UI thread the viewList row for exportingView is refreshed
                            // after each entry, so its display follows the export as it goes.
                            if (exportingView != null)
                            {
                                viewList.RefreshObject(exportingView);
                            }
                        }

                    }
                }
               
            }
            catch (Exception ex)
            {
                // Only the exception's message is shown. Entries exported before the failure stay
                // exported, and the rest are not attempted.
                MessageBox.Show(ex.Message);
 
            }
        } 
        /// <summary>
        /// Exports calendar entries of the named view as MapiCalendar items. Selection, the
        /// 30-entry cap, the PST or BIN choice and the progress handling follow exportTaskView.
        /// </summary>
        void exportCalendarView(string viewName)
        {
            // expressCount plays the same role here: the entry count, the progress Maximum and the
            // status total.
            int expressCount;
            try
            {
                // With no database the method returns without any message, as exportTaskView does.
                if (database != null)
                {
                    NotesView view = database.GetView(viewName);
                    Debug.WriteLine(view.EntryCount.ToString());
                    NotesViewEntryCollection collection = view.AllEntries;
                    Debug.WriteLine(collection.Count.ToString());
                    // These values are filled per entry by GetItemValue rather than by walking
                    // Items. Each one is reassigned on every row, so nothing from an earlier entry
                    // carries over.
                    var msgBeging = "";
                    var msgEnding = "";
                    var msgBody = "";
                    var iHaveTheBegingValue = "";
                    var msgSubject = String.Empty;
                    var Organizer = "";
                    var msgMessageId = "";
                    var msgLocation = "";
                    var messagetext = "";
                    if (SoftwareAs != "EXPRESS")
                    {
                        if (collection.Count > 30)
                        {
                            expressCount = 30;
                        }
                        else
                        {
                            expressCount = collection.Count;
                        }
                    }
                    else
                    {
                        expressCount = collection.Count;
                    }
                    // The same thread split applies: Maximum is set only off the UI thread, while
                    // on the UI thread exportingView is added to viewList instead.
                    if (this.progressBar.InvokeRequired)
                    {
                        this.progressBar.Invoke((MethodInvoker)delegate
                        {
                            if (progressBar != null)
                                progressBar.Maximum = expressCount;

                        });
                    }
                    else if (exportingView != null)
                    {
                        viewList.AddObject(exportingView);
                        viewList.RefreshObject(exportingView);
                        viewList.EnsureVisible(viewList.GetItemCount() - 1);
                    }
                    // rowCount again runs from 1 and serves as the entry position, the progress
                    // value and the suffix for folders and files.
                    for (int rowCount = 1; rowCount <= expressCount; rowCount++)
                    {
                        messagetext = "";
                        NotesViewEntry ve = collection.GetNthEntry(rowCount);
                        NotesDocument doc = ve.Document;

                        // Each value is read by item name and passed through
                        // removeLastValueSeparator before use. Body, Location and Subject fill the
                        // item's text fields, and BeginDate and EndDate set its times.
                        msgBody = removeLastValueSeparator(doc.GetItemValue("Body"));
                        iHaveTheBegingValue = removeLastValueSeparator(doc.GetItemValue("iHaveTheBegingValue"));
                        msgLocation = removeLastValueSeparator(doc.GetItemValue("Location"));
                        msgSubject = removeLastValueSeparator(doc.GetItemValue("Subject"));
                        msgBeging = removeLastValueSeparator(doc.GetItemValue("BeginDate"));
                        msgEnding = removeLastValueSeparator(doc.GetItemValue("EndDate"));
                        Organizer = removeLastValueSeparator(doc.GetItemValue("Organizer"));
                        msgMessageId = removeLastValueSeparator(doc.GetItemValue("MessageID"));
                        if (saveFormat == "PST")
                        {
                            Aspose.Email.Outlook.MapiCalendar mapiMessage = new Aspose.Email.Outlook.MapiCalendar();
                            // An exception in building or storing this calendar item is dropped.
                            // The entry is then not added to storeFolder, but status and progress
                            // still advance.
                            try
                            {
                                mapiMessage.Subject = msgSubject;
                                mapiMessage.Location = msgLocation;
                                mapiMessage.Body = msgBody;
                                try
                                {
                                    // BeginDate becomes StartDate and EndDate becomes EndDate.
                                    // Each is parsed in its own try, so one bad date leaves the
                                    // other intact, and an empty value is never parsed.
                                    if (msgBeging != "")
                                    {
                                        mapiMessage.StartDate = DateTime.Parse(msgBeging);
                                    }

                                }
                                catch
                                {
                                }
                                try
                                {
                                    if (msgEnding != "")
                                    {
                                        mapiMessage.EndDate = DateTime.Parse(msgEnding);
                                    }

                                }
                                catch
                                {
                                }
                                // Only documents that report embedded objects are scanned for
                                // $FILE items.
                                if (doc.HasEmbedded)
                                {
                                    object[] notesItemcont1 = (object[])doc.Items;
                                    foreach (NotesItem subitem in notesItemcont1)
                                    {
                                        if (subitem.Name.Equals("$FILE"))
                                        {
                                            object[] val = (object[])subitem.Values;
                                            messagetext = messagetext + val[0].ToString() + "</br>";
                                            // Attachments use the same per-row temp folder and
                                            // safety check as in exportTaskView.
                                            string tmppath = tempPath + rowCount.ToString();
                                            System.IO.Directory.CreateDirectory(tmppath);
                                            // A null path skips just that attachment, and later
                                            // $FILE items of the same document are still handled.
                                            string fpath = AttachmentPath(tmppath, val[0].ToString());
                                            if (fpath == null)
                                            {
                                                continue;
                                            }
                                            NotesEmbeddedObject attach = doc.GetAttachment(val[0].ToString());
                                            // A failed extraction escapes to the outer try, so
                                            // this calendar item is not stored.
                                            attach.ExtractFile(fpath);
                                            try
                                            {
                                                // If reading back or adding the file fails, only
                                                // that attachment is lost.
                                                mapiMessage.Attachments.Add(fpath, File.ReadAllBytes(fpath));
                                            }
                                            catch
                                            {
                                            }
                                        }


                                    }

                                }
                                // The calendar item is added after its fields and attachments are
                                // set.
                                storeFolder.AddMapiMessageItem(mapiMessage);
                            }
                            catch
                            {
                            }
                            // The status text is updated through Invoke whether or not the item
                            // was stored.
                            statusLabel.Invoke((MethodInvoker)delegate
                          {
                              statusLabel.Text = rowCount.ToString() + " of " + expressCount.ToString() + " is exporting";
                          });

                        }

                        else if (saveFormat == "BIN")
                        {
                            // The file name is built from the subject, cleaned and suffixed with
                            // the row number just as for tasks.
                            string msgFileName = msgSubject;
                            if (msgFileName == "")
                            {
                                msgFileName = msgSubject;
                            }
                            msgFileName = RemoveSpecialCharacters(msgFileName);
                            string msgpath = destinationFolder + "\\" + msgFileName + "_" + rowCount.ToString() + ".bin";
                            // A path over 250 characters keeps only the first 50 characters of the
                            // cleaned subject. For example, a 200-character subject under a
                            // 60-character folder is cut to 50.
                            if (msgpath.Length > 250)
                            {
                                msgpath = destinationFolder + "\\" + msgFileName.Substring(0, Math.Min(50, msgFileName.Length)) + "_" + rowCount.ToString() + ".bin";
                            }

                            Aspose.Email.Outlook.MapiCalendar mapiMessage = new Aspose.Email.Outlook.MapiCalendar();

                            // Any exception here is dropped, and no file is written for this
                            // entry.
                            try
                            {
                                mapiMessage.Subject = msgSubject;
                                mapiMessage.Location = msgLocation;
                                mapiMessage.Body = msgBody;
                                try
                                {
                                    if (msgBeging != "")
                                    {
                                        mapiMessage.StartDate = DateTime.Parse(msgBeging);
                                    }

                                }
                                catch
                                {
                                }
                                try
                                {
                                    if (msgEnding != "")
                                    {
                                        mapiMessage.EndDate = DateTime.Parse(msgEnding);
                                    }

                                }
                                catch
                                {
                                }

                              
                                // Attachments are handled the same way as in the PST branch above.
                                if (doc.HasEmbedded)
                                {
                                    object[] notesItemAtt1 = (object[])doc.Items;
                                    foreach (NotesItem subitem in notesItemAtt1)
                                    {
                                        if (subitem.Name.Equals("$FILE"))
                                        {
                                            object[] val = (object[])subitem.Values;
                                            messagetext = messagetext + val[0].ToString() + "</br>";
                                            string tmppath = tempPath + rowCount.ToString();
                                            System.IO.Directory.CreateDirectory(tmppath);
                                            string fpath = AttachmentPath(tmppath, val[0].ToString());
                                            if (fpath == null)
                                            {
                                                continue;
                                            }
                                            NotesEmbeddedObject attach = doc.GetAttachment(val[0].ToString());
                                            attach.ExtractFile(fpath);
                                            try
                                            {
                                                mapiMessage.Attachments.Add(fpath, File.ReadAllBytes(fpath));
                                            }
                                            catch
                                            {
                                            }
                                        }


                                    }

                                }

                                // The item is saved with AppointmentSaveFormat.Msg to the path
                                // built above, which ends in ".bin".
                                mapiMessage.Save(msgpath, Aspose.Email.Mail.AppointmentSaveFormat.Msg);

                            }
                            catch
                            {
                            }

                            statusLabel.Invoke((MethodInvoker)delegate
                          {
                              statusLabel.Text = rowCount.ToString() + " of " + expressCount.ToString() + " is exporting";
                          });
                        }
                        // Progress advances after every entry, including ones that failed.
                        if (this.progressBar.InvokeRequired)
                        {
                            this.progressBar.Invoke((MethodInvoker)delegate
                            {
                                if (progressBar != null)
                                    progressBar.Value = rowCount;

                            });
                        }
                        else
                        {
                            // On the UI thread Value is set directly and the viewList row for
                            // exportingView is refreshed.
                            progressBar.Value = rowCount;
                            if (exportingView != null)
                            {
                                viewList.RefreshObject(exportingView);
                            }
                        }

                    }
                }
                
            }
            catch (Exception ex)
            {
                // Only the message is shown. Items already stored or saved remain, and later
                // entries are skipped.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Returns the path an attachment should be extracted to inside folder, or null when the
        /// name cannot be placed there.
        /// </summary>
        private static string AttachmentPath(string folder, string name)
        {
            // GetFileName drops any directory part, so "sub\report.pdf" gives "report.pdf". A name
            // ending in a separator gives an empty string, and null is returned.
            string fileName = Path.GetFileName(name);
            if (String.IsNullOrEmpty(fileName) || fileName == "." || fileName == "..")
                return null;
            // Trimming and then adding one separator turns both "C:\tmp\3" and "C:\tmp\3\" into
            // "C:\tmp\3\". With that trailing separator, a path such as "C:\tmp\30\x" cannot pass
            // the prefix test below.
            string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath resolves relative segments in the combined path, so the check compares
            // real locations rather than raw text.
            string fullPath = Path.GetFullPath(Path.Combine(fullFolder, fileName));
            // The comparison ignores case, matching how Windows treats paths. A resolved path
            // outside the folder gives null.
            if (!fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase))
                return null;
            // The result joins the caller's folder as given, not the resolved one. Folder
            // "C:\tmp\3" with name "a\report.pdf" gives "C:\tmp\3\report.pdf".
            return folder + "\\" + fileName;
        }
    }
}
