/*
 * These nested classes carry values captured by the form's scanning and display code, and they run
 * the steps that touch the form's controls: setting the progress bar's range and position, adding
 * rows to messageList, writing status text, and filling the mail view and attachment list. Objects
 * share state through references, so a row adder reaches the form through the updater or setter it
 * points to, and reads its row count or index at the moment it runs. The ESENT formatter classes
 * pass a session and a table to a supplied function and clean the resulting string with CleanText.
 */
using Aspose.Email.Outlook;
using Aspose.Email.Outlook.Pst;
using Microsoft.Isam.Esent.Interop;
using Paravit;
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;

namespace EmailRecoverySoftware
{
	public partial class EmailRecoverySoftware : Form
	{
		private sealed partial class NotesProgressUpdater
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void UpdateMaximum()
			{
				// Maximum changes only when the view holds more than 100 entries. For example, 250
				// entries set Maximum to 250, while 80 entries leave the previous Maximum in
				// place.
				if (notesViewCollection.Count > 100)
				{
					MainForm.progressBar.Maximum = notesViewCollection.Count;
				}
			}
		}

		private sealed class RowAdder
		{
			public NotesProgressUpdater NotesProgress;

			public int rowCount;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void AddRowAndProgress()
			{
				// This adds the form's current currentLink when the method runs, not a value
				// captured earlier. Setting Value outside the bar's Minimum–Maximum range makes
				// WinForms throw.
				NotesProgress.MainForm.messageList.AddObject(NotesProgress.MainForm.currentLink);
				NotesProgress.MainForm.progressBar.Value = rowCount;
			}
		}

		private sealed class NotesMaximumUpdater
		{
			public Domino.NotesViewEntryCollection notesViewCollection;

			public EmailRecoverySoftware MainForm;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void UpdateMaximum()
			{
				// This is the same threshold rule as the other UpdateMaximum: only counts above
				// 100 replace the bar's Maximum.
				if (notesViewCollection.Count > 100)
				{
					MainForm.progressBar.Maximum = notesViewCollection.Count;
				}
			}
		}

		private sealed class NotesRowAdder
		{
			public NotesMaximumUpdater MaxUpdater;

			public int rowCount;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void AddNoteRow()
			{
				// This reaches the form through MaxUpdater, so MaxUpdater and its MainForm must be
				// set before the call.
				MaxUpdater.MainForm.messageList.AddObject(MaxUpdater.MainForm.currentLink);
				MaxUpdater.MainForm.progressBar.Value = rowCount;
			}
		}

		private sealed class NotesMaxSetter
		{
			public Domino.NotesViewEntryCollection notesViewCollection;

			public EmailRecoverySoftware MainForm;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void UpdateMaximum()
			{
				// This is the same rule again: the Maximum follows the entry count only above 100.
				if (notesViewCollection.Count > 100)
				{
					MainForm.progressBar.Maximum = notesViewCollection.Count;
				}
			}
		}

		private sealed class RowCounter
		{
			/// <summary>
			/// This counter is held by reference, so code that increments it changes what
			/// AddMailRow later writes to the progress bar.
			/// </summary>
			public int rowCount;
		}

		private sealed class MailRowFormatter
		{
			public RowCounter RowCounter;

			public NotesMaxSetter MaxHolder;

			public string subject;

			public MailLinkList mail_node;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void AddMailRow()
			{
				// The row object is mail_node, not the form's currentLink. The subject appears
				// only in the status text.
				MaxHolder.MainForm.messageList.AddObject(mail_node);
				// For example, a subject of "Hi" gives "Scanning Mail - Hi - Deleted Mail/s". A
				// null subject leaves that gap empty, because concatenation treats null as "".
				MaxHolder.MainForm.statusLabel.Text = "Scanning Mail - " + subject + " - Deleted Mail/s";
				MaxHolder.MainForm.progressBar.Value = RowCounter.rowCount;
			}
		}

		private sealed class FolderHolder
		{
			public FolderInfo folderInfo;
		}

		private sealed class FolderMessageCounter
		{
			public FolderHolder FolderHolder;

			public MessageInfoCollection messageInfoCollection;

			public EmailRecoverySoftware MainForm;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetFolderProgress()
			{
				// The extra one leaves room for a final position. For example, 40 messages give a
				// Maximum of 41, so Index values from 0 to 41 are valid.
				MainForm.progressBar.Maximum = messageInfoCollection.Count + 1;
				MainForm.statusLabel.Text = "Scanning Mail - " + FolderHolder.folderInfo.RetrieveFullPath() + " - Deleted Mail/s";
			}
		}

		private sealed class MessageCounterState
		{
			public int Index;

			public int counter;
		}

		private sealed class MessageRowAdder
		{
			public MessageCounterState CounterState;

			public FolderMessageCounter FolderMessageCounter;

			public FolderHolder FolderHolder;

			public MapiMessage message;

			public ExMailHeaderClass tempheader;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void AddMessageRow()
			{
				// Progress moves before the header row is added, and both use the shared
				// CounterState.
				FolderMessageCounter.MainForm.progressBar.Value = CounterState.Index;
				FolderMessageCounter.MainForm.messageList.AddObject(tempheader);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetMessageStatus()
			{
				FolderMessageCounter.MainForm.progressBar.Value = CounterState.Index;
				// The progress value is set in every case, but the status line changes only for
				// messages that have a subject.
				if (message.Subject != null)
				{
					// For example, Index 3, counter 40 and subject "Hi" give "Scanning Mail - 3/40
					// - Hi - Deleted Mail/s".
					FolderMessageCounter.MainForm.statusLabel.Text = "Scanning Mail - " + CounterState.Index + "/" + CounterState.counter + " - " + message.Subject + " - Deleted Mail/s";
				}
			}
		}

		private sealed class AttachmentAdder
		{
			public AttachmentList atlist;

			public EmailRecoverySoftware MainForm;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void AddAttachmentItem()
			{
				// The item text is the attachment's name, and its image is the index that
				// fileIcons returns for the file path.
				MainForm.detailList.Items.Add(atlist.fileName, MainForm.fileIcons.AddFileIcon(atlist.filepath));
			}
		}

		private sealed class HeaderHolder
		{
			public ExMailHeaderClass messageHeader;
		}

		private sealed class MailDisplayUpdater
		{
			public HeaderHolder HeaderHolder;

			public string infoLine;

			public string tempFile;

			public EmailRecoverySoftware MainForm;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void ShowHeaderFields()
			{
				// Each header field is converted with ToString, so a null field throws here.
				MainForm.fromText.Text = HeaderHolder.messageHeader.szFrom.ToString();
				MainForm.subjectText.Text = HeaderHolder.messageHeader.szSubject.ToString();
				MainForm.toText.Text = HeaderHolder.messageHeader.szTO.ToString();
				MainForm.infoText.Text = infoLine;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void ShowMailBody()
			{
				// The browser loads the temporary file first. Then the attachment list is cleared,
				// so items from the previously shown mail do not remain.
				MainForm.mailBrowser.Navigate(tempFile);
				MainForm.detailList.Items.Clear();
				// A mail without an attachment collection ends with an empty list.
				if (HeaderHolder.messageHeader.Attachment != null)
				{
					foreach (ExMessageAttachment exMessageAttachment in HeaderHolder.messageHeader.Attachment)
					{
						MainForm.detailList.Items.Add(exMessageAttachment.FileName, MainForm.fileIcons.AddFileIcon(exMessageAttachment.FilePath));
					}
				}
			}
		}

		private sealed class EsentSessionHolder
		{
			public JET_SESID session;
		}

		private sealed class TableRowFormatter
		{
			public EsentSessionHolder SessionHolder;

			public Table table;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public string FormatWithTable(Func<JET_SESID, JET_TABLEID, string> formatter)
			{
				// The Table converts implicitly to its JET_TABLEID, and the formatter's string is
				// passed through CleanText before it is returned.
				return EmailRecoverySoftware.CleanText(formatter(SessionHolder.session, this.table));
			}
		}

		private sealed class EsentSessionContext
		{
			public JET_SESID session;
		}

		private sealed class TableQueryFormatter
		{
			public EsentSessionContext EsentSessionContext;

			public Table table;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public string FormatQueryResult(Func<JET_SESID, JET_TABLEID, string> formatter)
			{
				return EmailRecoverySoftware.CleanText(formatter(EsentSessionContext.session, this.table));
			}
		}

		private sealed class ColumnStringReader
		{
			public Encoding encoding;

			public EmailRecoverySoftware MainForm;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public string ReadColumnString(JET_SESID s, JET_TABLEID t)
			{
				// The column value is read with the captured encoding and wrapped in angle
				// brackets after "Msg Id: ".
				return string.Format("Msg Id: <{0}>", Microsoft.Isam.Esent.Interop.Api.RetrieveColumnAsString(s, t, MainForm.messageIdColumn, this.encoding));
			}
		}

		private sealed class TableSessionFormatter
		{
			public Table table;

			public EmailRecoverySoftware MainForm;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public string FormatTableResult(Func<JET_SESID, JET_TABLEID, string> formatter)
			{
				// Unlike the other formatters, this one uses the form's MailSession at call time
				// instead of a captured session.
				return EmailRecoverySoftware.CleanText(formatter(MainForm.MailSession, this.table));
			}
		}
	}
}
