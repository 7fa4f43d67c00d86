/*
 * Small holder classes nested in the main form carry values such as the form, an ESENT session, a
 * table, counters, a folder or a message header, and their parameterless methods use those values
 * to update the form's status label, progress bar and message list. Column formatters take a
 * session and table ID and return a column's text placed into a format string from StringTable;
 * the table contexts pass their own session and table to such a formatter and run the result
 * through CleanText. Every method reads its fields, and the context objects those fields link to,
 * at call time, so all of them must be set before a method runs. Many classes repeat the same
 * shape with different names for different callers.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Domino;
using MailEncoding;
using Microsoft.Isam.Esent.Interop;

namespace EmailRecoverySoftware
{
    public partial class EmailRecoverySoftware : Form
    {
        private sealed partial class ColumnReaderContext
        {
            /// <summary>
            /// Reads the column named by ColumnInfo.columnid from the table's current record,
            /// decoding it with encoding, and inserts that text into a format string taken from
            /// StringTable. Both ColumnInfo and encoding must be set before the call. The signature
            /// matches Func&lt;JET_SESID, JET_TABLEID, string&gt;, so the method group can be
            /// passed straight to any ReadFormattedColumn below.
            /// </summary>
            public string FormatColumnText(JET_SESID s, JET_TABLEID t)
            {
                return string.Format(global::StringHelpers.StringTable.WBvYS9Ip7h(236324), Api.RetrieveColumnAsString(s, t, ColumnInfo.columnid, encoding));
            }
        }

        /// <summary>
        /// Works like FormatColumnText but carries its own encoding field, encodinglngtext, so a
        /// caller can decode this column differently from others while passing it to the same
        /// ReadFormattedColumn helpers.
        /// </summary>
        private sealed class LongTextColumnFormatter
        {
            public TypedColumnReader ColumnInfo;
            public Encoding encodinglngtext;

            public string FormatLongText(JET_SESID s, JET_TABLEID t)
            {
                return string.Format(global::StringHelpers.StringTable.WBvYS9Ip7h(236324), Api.RetrieveColumnAsString(s, t, ColumnInfo.columnid, encodinglngtext));
            }
        }

        private sealed class SessionContext
        {
            public EmailRecoverySoftware Owner;
            public JET_SESID session;
        }

        private sealed class TableFormatContext
        {
            public SessionContext Context;
            public Table table;

            /// <summary>
            /// The Table field is handed to the formatter where a JET_TABLEID is expected, which
            /// relies on the ESENT Table type converting implicitly to its table ID. Context must
            /// be non-null, and whatever the formatter returns goes through CleanText before it is
            /// returned.
            /// </summary>
            public string ReadFormattedColumn(Func<JET_SESID, JET_TABLEID, string> formatter)
            {
                return CleanText(formatter(Context.session, table));
            }
        }

        /// <summary>
        /// Shared between the caller and RtfConverterContext: the caller fills rtfString,
        /// ConvertToHtml writes output, and the caller then reads output from this same object.
        /// </summary>
        private sealed class RtfConversionState
        {
            public string output;
            public string rtfString;
        }

        private sealed class RtfConverterContext
        {
            public RtfConversionState Source;
            public MarkupConverter.MarkupConverter1 markupConverter;

            /// <summary>
            /// Overwrites Source.output in place instead of returning a value, so Source and
            /// markupConverter must both be set, and the result is only visible through the shared
            /// RtfConversionState.
            /// </summary>
            public void ConvertToHtml()
            {
                Source.output = markupConverter.ConvertRtfToHtml(Source.rtfString);
            }
        }

        private sealed class SessionHandle
        {
            public JET_SESID session;
        }

        private sealed class TableReadContext
        {
            public SessionHandle Context;
            public Table table;

            public string ReadFormattedColumn(Func<JET_SESID, JET_TABLEID, string> formatter)
            {
                return CleanText(formatter(Context.session, table));
            }
        }

        private sealed class SessionScope
        {
            public JET_SESID session;
        }

        private sealed class TableColumnContext
        {
            public SessionScope Context;
            public Table table;

            public string ReadFormattedColumn(Func<JET_SESID, JET_TABLEID, string> formatter)
            {
                return CleanText(formatter(Context.session, table));
            }
        }

        /// <summary>
        /// All four methods set the same text: a StringTable prefix followed by the current value
        /// of text. Because statusLabel is a Windows Forms control, these methods should run on the
        /// thread that owns the form.
        /// </summary>
        private sealed class StatusTextUpdater
        {
            public string text;
            public EmailRecoverySoftware Owner;

            public void ShowFirstStatus()
            {
                Owner.statusLabel.Text = global::StringHelpers.StringTable.WBvYS9Ip7h(218690) + text;
            }

            public void ShowSecondStatus()
            {
                Owner.statusLabel.Text = global::StringHelpers.StringTable.WBvYS9Ip7h(218690) + text;
            }

            public void ShowThirdStatus()
            {
                Owner.statusLabel.Text = global::StringHelpers.StringTable.WBvYS9Ip7h(218690) + text;
            }

            public void ShowFourthStatus()
            {
                Owner.statusLabel.Text = global::StringHelpers.StringTable.WBvYS9Ip7h(218690) + text;
            }
        }

        private sealed class ColumnSessionContext
        {
            public EmailRecoverySoftware Owner;
            public JET_SESID session;
        }

        private sealed class ColumnTableContext
        {
            public ColumnSessionContext Context;
            public Table table;

            public string ReadFormattedColumn(Func<JET_SESID, JET_TABLEID, string> formatter)
            {
                return CleanText(formatter(Context.session, table));
            }
        }

        private sealed class SessionLease
        {
            public JET_SESID session;
        }

        private sealed class TableLeaseContext
        {
            public SessionLease Context;
            public Table table;

            public string ReadFormattedColumn(Func<JET_SESID, JET_TABLEID, string> formatter)
            {
                return CleanText(formatter(Context.session, table));
            }
        }

        private sealed class SessionFormContext
        {
            public JET_SESID session;
            public EmailRecoverySoftware Owner;
        }

        private sealed class FormTableContext
        {
            public SessionFormContext Context;
            public Table table;

            public string ReadFormattedColumn(Func<JET_SESID, JET_TABLEID, string> formatter)
            {
                return CleanText(formatter(Context.session, table));
            }
        }

        private sealed class SubjectStatusUpdater
        {
            public FormTableContext Table;
            public SessionFormContext Form;
            public string szSubject;

            public void ShowSubjectStatus()
            {
                // The subject is concatenated as it stands. A null szSubject adds nothing, so only
                // the prefix is shown.
                Form.Owner.statusLabel.Text = global::StringHelpers.StringTable.WBvYS9Ip7h(221954) + szSubject;
            }
        }

        private sealed class SessionFormHolder
        {
            public JET_SESID session;
            public EmailRecoverySoftware Owner;
        }

        private sealed class FormTableHolder
        {
            public SessionFormHolder Context;
            public Table table;

            public string ReadFormattedColumn(Func<JET_SESID, JET_TABLEID, string> formatter)
            {
                return CleanText(formatter(Context.session, table));
            }
        }

        /// <summary>
        /// Unlike SubjectStatusUpdater, this class reads the subject through tempMailHeader when
        /// the method runs, so the header must already be populated by then.
        /// </summary>
        private sealed class MailHeaderStatusUpdater
        {
            public FormTableHolder Table;
            public SessionFormHolder SessionOwner;
            public ExMailHeaderClass tempMailHeader;

            public void ShowSubjectStatus()
            {
                SessionOwner.Owner.statusLabel.Text = global::StringHelpers.StringTable.WBvYS9Ip7h(221954) + tempMailHeader.szSubject;
            }
        }

        /// <summary>
        /// Also supplies the session that MailBoxTableContext uses for column reads, so one object
        /// serves both the status text and the table reads for a mailbox.
        /// </summary>
        private sealed class MailBoxStatusUpdater
        {
            public string MailBoxName;
            public EmailRecoverySoftware Owner;
            public JET_SESID session;

            public void ShowMailBoxStatus()
            {
                Owner.statusLabel.Text = global::StringHelpers.StringTable.WBvYS9Ip7h(222092) + MailBoxName;
            }

            public void ShowMailBoxDetails()
            {
                Owner.statusLabel.Text = global::StringHelpers.StringTable.WBvYS9Ip7h(222092) + MailBoxName;
            }
        }

        private sealed class MailBoxTableContext
        {
            public MailBoxStatusUpdater Context;
            public Table table;

            public string ReadFormattedColumn(Func<JET_SESID, JET_TABLEID, string> formatter)
            {
                return CleanText(formatter(Context.session, table));
            }
        }

        private sealed class FolderListContext
        {
            public EmailRecoverySoftware Owner;
            public clsFolderList cFolderInfo;
        }

        private sealed class ProgressUpdater
        {
            public FolderListContext Context;
            public int countfile;

            public void InitializeProgress()
            {
                // The maximum is one more than the file count. For example, countfile 40 gives a
                // Maximum of 41. Because a ProgressBar throws ArgumentOutOfRangeException when
                // Value leaves the range Minimum to Maximum, the countj later written to Value
                // must stay within that range: 41 is accepted, 42 throws.
                Context.Owner.progressBar.Maximum = countfile + 1;
                // TreeNode.FullPath joins the node's ancestors with the tree's PathSeparator and
                // throws InvalidOperationException if the node is not attached to a TreeView, so
                // cFolderInfo.TreeNode must be in the tree when this runs.
                Context.Owner.statusLabel.Text = global::StringHelpers.StringTable.WBvYS9Ip7h(1770) + Context.cFolderInfo.TreeNode.FullPath + global::StringHelpers.StringTable.WBvYS9Ip7h(1816);
            }
        }

        private sealed class MessageCounters
        {
            public int countj;
            public int counter;
        }

        /// <summary>
        /// Counters, Folder and tempheader are read at call time, so the caller can change countj
        /// or tempheader between calls and each call shows the current values.
        /// </summary>
        private sealed class MessageListUpdater
        {
            public MessageCounters Counters;
            public ProgressUpdater Progress;
            public FolderListContext Folder;
            public clsMessageHeader tempheader;
            public string subject;

            public void AddHeaderToList()
            {
                // The progress bar is moved before the header is added, so the bar reflects countj
                // even if AddObject throws.
                Folder.Owner.progressBar.Value = Counters.countj;
                Folder.Owner.messageList.AddObject(tempheader);
            }

            public void ShowMessageStatus()
            {
                Folder.Owner.progressBar.Value = Counters.countj;
                // A null subject skips only the status text; the progress bar has already been
                // updated. Otherwise, with countj 5 and counter 20, the label becomes: StringTable
                // text, then 5, more text, then 20, more text, the subject, and closing text. The
                // integers are turned into strings by the concatenation.
                if (subject != null)
                {
                    Folder.Owner.statusLabel.Text = global::StringHelpers.StringTable.WBvYS9Ip7h(222456) + Counters.countj + global::StringHelpers.StringTable.WBvYS9Ip7h(1700) + Counters.counter + global::StringHelpers.StringTable.WBvYS9Ip7h(1858) + subject + global::StringHelpers.StringTable.WBvYS9Ip7h(1816);
                }
            }
        }

        private sealed class FolderProgressContext
        {
            public EmailRecoverySoftware Owner;
            public clsFolderList cFolderInfo;
        }

        /// <summary>
        /// Same shape and the same Maximum = countfile + 1 rule as ProgressUpdater, but bound to
        /// FolderProgressContext, so it pairs with FolderMessageUpdater.
        /// </summary>
        private sealed class FolderProgressUpdater
        {
            public FolderProgressContext Context;
            public int countfile;

            public void InitializeProgress()
            {
                Context.Owner.progressBar.Maximum = countfile + 1;
                Context.Owner.statusLabel.Text = global::StringHelpers.StringTable.WBvYS9Ip7h(1770) + Context.cFolderInfo.TreeNode.FullPath + global::StringHelpers.StringTable.WBvYS9Ip7h(1816);
            }
        }

        private sealed class FolderMessageCounters
        {
            public int countj;
            public int counter;
        }

        /// <summary>
        /// Mirrors MessageListUpdater, including the rule that a null subject leaves the label
        /// untouched while the progress bar still moves.
        /// </summary>
        private sealed class FolderMessageUpdater
        {
            public FolderMessageCounters Counters;
            public FolderProgressUpdater Progress;
            public FolderProgressContext Folder;
            public clsMessageHeader tempheader;
            public string subject;

            public void AddHeaderToList()
            {
                Folder.Owner.progressBar.Value = Counters.countj;
                Folder.Owner.messageList.AddObject(tempheader);
            }

            public void ShowMessageStatus()
            {
                Folder.Owner.progressBar.Value = Counters.countj;
                if (subject != null)
                {
                    Folder.Owner.statusLabel.Text = global::StringHelpers.StringTable.WBvYS9Ip7h(222456) + Counters.countj + global::StringHelpers.StringTable.WBvYS9Ip7h(1700) + Counters.counter + global::StringHelpers.StringTable.WBvYS9Ip7h(1858) + subject + global::StringHelpers.StringTable.WBvYS9Ip7h(1816);
                }
            }
        }

        private sealed class FolderFormContext
        {
            public EmailRecoverySoftware Owner;
            public clsFolderList cFolderInfo;
        }

        private sealed class FolderProgressInitializer
        {
            public FolderFormContext Context;
            public int countfile;

            public void InitializeProgress()
            {
                Context.Owner.progressBar.Maximum = countfile + 1;
                Context.Owner.statusLabel.Text = global::StringHelpers.StringTable.WBvYS9Ip7h(1770) + Context.cFolderInfo.TreeNode.FullPath + global::StringHelpers.StringTable.WBvYS9Ip7h(1816);
            }
        }

        private sealed class MimeMessageCounters
        {
            public int countj;
            public int counter;
        }

        /// <summary>
        /// The subject comes from the parsed Mime message, so message must be set and parsed before
        /// ShowMessageStatus runs.
        /// </summary>
        private sealed class MimeMessageUpdater
        {
            public MimeMessageCounters Counters;
            public FolderProgressInitializer Progress;
            public FolderFormContext Folder;
            public Mime message;
            public clsMessageHeader tempheader;

            public void AddHeaderToList()
            {
                Folder.Owner.progressBar.Value = Counters.countj;
                Folder.Owner.messageList.AddObject(tempheader);
            }

            public void ShowMessageStatus()
            {
                Folder.Owner.progressBar.Value = Counters.countj;
                // As in the other message updaters, a message with no MainEntity or Subject skips
                // only the status text.
                if (message.MainEntity != null && message.MainEntity.Subject != null)
                {
                    Folder.Owner.statusLabel.Text = global::StringHelpers.StringTable.WBvYS9Ip7h(222456) + Counters.countj + global::StringHelpers.StringTable.WBvYS9Ip7h(1700) + Counters.counter + global::StringHelpers.StringTable.WBvYS9Ip7h(1858) + message.MainEntity.Subject + global::StringHelpers.StringTable.WBvYS9Ip7h(1816);
                }
            }
        }

        /// <summary>
        /// Adds a header without touching the progress bar or the status label, for paths where no
        /// progress is reported.
        /// </summary>
        private sealed class FolderHeaderUpdater
        {
            public FolderFormContext Folder;
            public clsMessageHeader tempheader;

            public void AddHeaderToList()
            {
                Folder.Owner.messageList.AddObject(tempheader);
            }
        }

        private sealed class NotesViewProgressUpdater
        {
            public NotesViewEntryCollection notesViewCollection;
            public EmailRecoverySoftware Owner;

            public void UpdateProgressMaximum()
            {
                // The maximum is changed only for collections with more than 100 entries. For
                // example, a Count of 250 sets Maximum to 250, while a Count of 80 leaves whatever
                // Maximum the bar already had. Count is read twice, so the collection should not
                // change between the check and the assignment.
                if (notesViewCollection.Count > 100)
                {
                    Owner.progressBar.Maximum = notesViewCollection.Count;
                }
            }
        }

        private sealed partial class NotesProgressUpdater
        {
            /// <summary>
            /// Holds the same pair of values as NotesViewProgressUpdater, the Notes view entries
            /// and the form, for progress callbacks.
            /// </summary>
            public NotesViewEntryCollection notesViewCollection;
            public EmailRecoverySoftware MainForm;
        }
    }
}
