/*
 * Holds the form's static defaults and a set of small UI helpers that switch the folder tree,
 * progress bar, status text and message list on and off around scans and searches. The static
 * constructor fills the shared path, search and status fields and the header, folder and default
 * name arrays before any instance exists. UpdateTitle sets licenseStatus, and ShowEvaluationDialog
 * compares it against the same string table entry, so UpdateTitle must run first. The Format
 * helpers and nested reader classes turn one ESENT column of the current record into text.
 * BrowseDialogContext copies the chosen file paths onto the form and starts a background scan when
 * its dialog closes.
 */
using Aspose.Email.Mime;
using Microsoft.Isam.Esent.Interop;
using StringHelpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
namespace EmailRecoverySoftware
{
	public partial class EmailRecoverySoftware : Form
	{
		/// <summary>
		/// Runs once before the class is first used, so every static field below starts in a known
		/// state; the path, folder and text fields begin as empty strings rather than null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static EmailRecoverySoftware()
		{
			EmailRecoverySoftware.isPublicDatabase = false;
			EmailRecoverySoftware.lastPath = "";
			EmailRecoverySoftware.lastFolder = "";
			EmailRecoverySoftware.selectedFolderName = string.Empty;
			EmailRecoverySoftware.statusText = string.Empty;
			EmailRecoverySoftware.searchText = string.Empty;
			EmailRecoverySoftware.selectedPath = string.Empty;
			EmailRecoverySoftware.outputPath = "";
			// Only a default: UpdateTitle overwrites PdName with product.pd_title.
			EmailRecoverySoftware.PdName = StringTable.WBvYS9Ip7h(203136);
			// Seven header names and, below, ten folder names, all read from the string table once
			// and then shared by every instance.
			EmailRecoverySoftware.HeaderNames = new string[]
			{
				StringTable.WBvYS9Ip7h(236334),
				StringTable.WBvYS9Ip7h(236348),
				StringTable.WBvYS9Ip7h(5340),
				StringTable.WBvYS9Ip7h(203020),
				StringTable.WBvYS9Ip7h(212420),
				StringTable.WBvYS9Ip7h(5354),
				StringTable.WBvYS9Ip7h(233098)
			};
			EmailRecoverySoftware.FolderNames = new string[]
			{
				StringTable.WBvYS9Ip7h(231772),
				StringTable.WBvYS9Ip7h(231786),
				StringTable.WBvYS9Ip7h(212154),
				StringTable.WBvYS9Ip7h(212140),
				StringTable.WBvYS9Ip7h(236362),
				StringTable.WBvYS9Ip7h(236376),
				StringTable.WBvYS9Ip7h(236390),
				StringTable.WBvYS9Ip7h(212168),
				StringTable.WBvYS9Ip7h(212182),
				StringTable.WBvYS9Ip7h(202994)
			};
			// Its single entry is looked up with the same key as the ninth FolderNames entry.
			EmailRecoverySoftware.DefaultNames = new string[]
			{
				StringTable.WBvYS9Ip7h(212182)
			};
			EmailRecoverySoftware.isSearching = false;
			// Static, so this table list and the Hashtable cache are created once and shared
			// across all instances of the form.
			EmailRecoverySoftware.allTables = new List<ExMailBoxTableList>();
			EmailRecoverySoftware.cache = new Hashtable();
		}
		/// <summary>
		/// Both branches build the window title as pd_title plus a separator plus pd_version, and
		/// they differ only in the license status string and the separator chosen from the result
		/// of WcWr3dm1Sd. An exception is shown in a message box rather than thrown.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateTitle()
		{
			if (this.WcWr3dm1Sd())
			{
				try
				{
					// In this branch licenseStatus is set after PdName, so a throw here leaves
					// licenseStatus unchanged.
					EmailRecoverySoftware.PdName = this.product.pd_title;
					this.licenseStatus = StringTable.WBvYS9Ip7h(1290);
					this.Text = EmailRecoverySoftware.PdName + StringTable.WBvYS9Ip7h(202650) + this.product.pd_version;
				}
				catch (System.Exception e)
				{
					System.Windows.Forms.MessageBox.Show(e.Message, this.product.pd_title);
				}
			}
			else
			{
				try
				{
					// Set before the product title is read, so licenseStatus holds the value
					// ShowEvaluationDialog checks for even if the title lookup below throws.
					this.licenseStatus = StringTable.WBvYS9Ip7h(5518);
					EmailRecoverySoftware.PdName = this.product.pd_title;
					this.Text = EmailRecoverySoftware.PdName + StringTable.WBvYS9Ip7h(236288) + this.product.pd_version;
				}
				catch (System.Exception i)
				{
					System.Windows.Forms.MessageBox.Show(i.Message, this.product.pd_title);
				}
			}
		}
		/// <summary>
		/// Does nothing unless licenseStatus equals the string set by UpdateTitle's else branch;
		/// otherwise it opens the evaluation dialog modally, owned by and centred over this form.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowEvaluationDialog()
		{
			if (this.licenseStatus == StringTable.WBvYS9Ip7h(5518))
			{
				EvaluationsDlg evaluationsDlg = new EvaluationsDlg();
				evaluationsDlg.Owner = this;
				evaluationsDlg.CurrentProduct = this.product;
				evaluationsDlg.StartPosition = FormStartPosition.CenterParent;
				EvaluationsDlg closingDialog = evaluationsDlg;
				// The handler delegate is built once and cached in a static field, so later calls
				// attach that same delegate instance.
				if (EmailRecoverySoftware.evaluationClosedHandler == null)
				{
					EmailRecoverySoftware.evaluationClosedHandler = new FormClosedEventHandler(EmailRecoverySoftware.OnEvaluationClosed);
				}
				closingDialog.FormClosed += EmailRecoverySoftware.evaluationClosedHandler;
				// Blocks until the dialog closes, and only then does the empty closed handler run.
				evaluationsDlg.ShowDialog();
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void OnClosedNoOp1(object sender, FormClosedEventArgs args)
		{
		}
		/// <summary>
		/// Empty; ShowEvaluationDialog attaches it to the evaluation dialog's FormClosed event.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void OnEvaluationClosed(object e, FormClosedEventArgs i)
		{
		}
		/// <summary>
		/// With Maximum at 100, any Value assigned later must lie between Minimum and 100, or the
		/// ProgressBar throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ClearTreeAndShowProgress()
		{
			this.folderTreeView.Nodes.Clear();
			this.progressBar.Visible = true;
			this.progressBar.Maximum = 100;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HideProgress()
		{
			this.progressBar.Visible = false;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ClearTreeAndEnable()
		{
			this.folderTreeView.Nodes.Clear();
			this.folderTreeView.Enabled = true;
		}
		/// <summary>
		/// Same effect as ClearTreeAndEnable.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResetTreeState()
		{
			this.folderTreeView.Nodes.Clear();
			this.folderTreeView.Enabled = true;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ExpandFolderTree()
		{
			this.folderTreeView.ExpandAll();
		}
		/// <summary>
		/// Clears statusStrip.Text, not statusLabel, which ClearStatusLabel handles.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResetProgressAndExpand()
		{
			this.progressBar.Value = 0;
			this.folderTreeView.ExpandAll();
			this.statusStrip.Text = string.Empty;
		}
		/// <summary>
		/// Reads edbFilePath, which BrowseDialogContext.OnDialogClosed sets when the user confirms
		/// the browse dialog.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PopulateTreeFromEdb()
		{
			this.PopulateEdbTree(this.folderTreeView, this.edbFilePath);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ClearStatusLabel()
		{
			this.statusLabel.Text = string.Empty;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsInvalidCharacter(char c)
		{
			return c >= 131072 && c <= 64045;
		}
		/// <summary>
		/// Disabling the tree blocks clicks and selection changes on it until an Enable method sets
		/// Enabled back to true; DisableTreeInput and DisableTreeControl have the same effect, as
		/// do the three Enable methods.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DisableFolderTree()
		{
			this.folderTreeView.Enabled = false;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EnableFolderTree()
		{
			this.folderTreeView.Enabled = true;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DisableTreeInput()
		{
			this.folderTreeView.Enabled = false;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EnableTreeInput()
		{
			this.folderTreeView.Enabled = true;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DisableTreeControl()
		{
			this.folderTreeView.Enabled = false;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EnableTreeControl()
		{
			this.folderTreeView.Enabled = true;
		}
		/// <summary>
		/// Pairs with EndSearchState: Blocks style lets the bar show a Value during the search, and
		/// EndSearchState hides it and restores Marquee. Clearing messageList first means objects
		/// added afterwards, for example through AddLinkToList, start from an empty list.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BeginSearchState()
		{
			this.folderTreeView.Enabled = false;
			this.progressBar.Style = ProgressBarStyle.Blocks;
			this.progressBar.Visible = true;
			this.messageList.ClearObjects();
			this.statusLabel.Text = StringTable.WBvYS9Ip7h(222654);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EndSearchState()
		{
			this.folderTreeView.Enabled = true;
			this.progressBar.Visible = false;
			this.progressBar.Style = ProgressBarStyle.Marquee;
			this.statusLabel.Text = string.Empty;
		}
		/// <summary>
		/// Adds whatever currentLink holds at call time, so that field must be set just before each
		/// call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddLinkToList()
		{
			this.messageList.AddObject(this.currentLink);
		}
		/// <summary>
		/// Same bar and tree changes as BeginSearchState, but leaves the message list and status
		/// label as they are; HideProgressEnableTree undoes it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowProgressDisableTree()
		{
			this.folderTreeView.Enabled = false;
			this.progressBar.Style = ProgressBarStyle.Blocks;
			this.progressBar.Visible = true;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HideProgressEnableTree()
		{
			this.folderTreeView.Enabled = true;
			this.progressBar.Visible = false;
			this.progressBar.Style = ProgressBarStyle.Marquee;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResetProgressAndStatus()
		{
			this.progressBar.Value = 0;
			this.statusStrip.Text = string.Empty;
		}
		/// <summary>
		/// RestoreControlsState reverses exactly these three changes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowProgressDisableAll()
		{
			this.progressBar.Visible = true;
			this.folderTreeView.Enabled = false;
			this.messageList.Enabled = false;
		}
		/// <summary>
		/// Finds the folder entry whose FolderTreeNode is the selected node, then shows its
		/// headers, reading them through LoadEdbFolderHeaders only when none are held yet.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LoadSelectedFolderHeaders()
		{
			// Any exception below is swallowed, so a failed load leaves messageList in whatever
			// state it had reached, with no message shown.
			try
			{
				// Starts from a new empty entry so that, when no folder matches the selection, the
				// code below still works on a non-null object.
				this.selectedFolder = new ExMailBoxFolderTreeClass();
				foreach (ExMailBoxFolderTreeClass current in this.mailboxFolderList)
				{
					TreeNode folderTreeNode = current.FolderTreeNode;
					// Reference comparison: the entry must hold the same TreeNode instance the
					// tree reports as selected, not an equal copy.
					if (this.folderTreeView.SelectedNode == folderTreeNode)
					{
						this.selectedFolder = current;
						break;
					}
				}
				this.messageList.ClearObjects();
				// A null list sends the folder to LoadEdbFolderHeaders; a list already present is
				// shown as is without touching the database.
				if (this.selectedFolder.MessageHeaderList == null)
				{
					this.LoadEdbFolderHeaders(this.selectedFolder);
				}
				else
				{
					this.messageHeaders = this.selectedFolder.MessageHeaderList;
					this.messageList.AddObjects(this.selectedFolder.MessageHeaderList);
				}
				// Read after the branch so displayedHeaders reflects whatever list the folder
				// holds once loading has run.
				this.displayedHeaders = this.selectedFolder.MessageHeaderList;
			}
			catch
			{
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowScanStatus()
		{
			this.statusLabel.Text = StringTable.WBvYS9Ip7h(412);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RestoreControlsState()
		{
			this.progressBar.Visible = false;
			this.folderTreeView.Enabled = true;
			this.messageList.Enabled = true;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ClearDetailList()
		{
			this.detailList.Items.Clear();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string FormatBooleanColumn(JET_SESID session, JET_TABLEID table)
		{
			// Each Format* helper reads the column in formatColumnId from the current record of the
			// given table, so that field must be set to a column of that table before the call.
			return string.Format(StringTable.WBvYS9Ip7h(236324), Api.RetrieveColumnAsBoolean(session, table, this.formatColumnId));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string FormatByteColumn(JET_SESID session, JET_TABLEID table)
		{
			// The typed Retrieve helpers return nullable values, so a null column formats as an
			// empty string rather than throwing.
			return string.Format(StringTable.WBvYS9Ip7h(236324), Api.RetrieveColumnAsByte(session, table, this.formatColumnId));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string FormatInt16Column(JET_SESID session, JET_TABLEID table)
		{
			return string.Format(StringTable.WBvYS9Ip7h(236324), Api.RetrieveColumnAsInt16(session, table, this.formatColumnId));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string FormatInt32Column(JET_SESID session, JET_TABLEID table)
		{
			return string.Format(StringTable.WBvYS9Ip7h(236324), Api.RetrieveColumnAsInt32(session, table, this.formatColumnId));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string FormatInt64Column(JET_SESID session, JET_TABLEID table)
		{
			return string.Format(StringTable.WBvYS9Ip7h(236324), Api.RetrieveColumnAsInt64(session, table, this.formatColumnId));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string FormatFloatColumn(JET_SESID session, JET_TABLEID table)
		{
			return string.Format(StringTable.WBvYS9Ip7h(236324), Api.RetrieveColumnAsFloat(session, table, this.formatColumnId));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string FormatDoubleColumn(JET_SESID session, JET_TABLEID table)
		{
			return string.Format(StringTable.WBvYS9Ip7h(236324), Api.RetrieveColumnAsDouble(session, table, this.formatColumnId));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string FormatRawColumn(JET_SESID session, JET_TABLEID table)
		{
			// Raw bytes are passed to ToHexString for formatting, unlike the typed helpers, which
			// use the shared format string.
			return EmailRecoverySoftware.ToHexString(Api.RetrieveColumn(session, table, this.formatColumnId));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void OnClosedNoOp2(object sender, FormClosedEventArgs args)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void OnClosedNoOp3(object sender, FormClosedEventArgs args)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void OnClosedNoOp4(object sender, FormClosedEventArgs args)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void OnClosedNoOp5(object sender, FormClosedEventArgs args)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void OnClosedNoOp6(object sender, FormClosedEventArgs args)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void OnClosedNoOp7(object sender, FormClosedEventArgs args)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void OnClosedNoOp8(object sender, FormClosedEventArgs args)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void OnClosedNoOp9(object sender, FormClosedEventArgs args)
		{
		}
		private sealed class LoadContext
		{
			public EmailRecoverySoftware Owner;
			public JET_SESID session;
		}
		/// <summary>
		/// Captures a column id and encoding so its methods fit the Func&lt;JET_SESID, JET_TABLEID,
		/// string&gt; shape that TableFormatter.FormatColumn takes; ReadInt32Text ignores the
		/// encoding, and ReadStringText decodes the column with it.
		/// </summary>
		private sealed class ColumnReader
		{
			public EmailRecoverySoftware.LoadContext SessionContext;
			public JET_COLUMNID columnid;
			public Encoding encoding;
			[MethodImpl(MethodImplOptions.NoInlining)]
			public string ReadInt32Text(JET_SESID s, JET_TABLEID t)
			{
				return string.Format(StringTable.WBvYS9Ip7h(236324), Api.RetrieveColumnAsInt32(s, t, this.columnid));
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public string ReadStringText(JET_SESID s, JET_TABLEID t)
			{
				return string.Format(StringTable.WBvYS9Ip7h(236324), Api.RetrieveColumnAsString(s, t, this.columnid, this.encoding));
			}
		}
		/// <summary>
		/// Runs a column formatter against the stored table and session and passes the result
		/// through CleanText.
		/// </summary>
		private sealed class TableFormatter
		{
			public EmailRecoverySoftware.LoadContext SessionContext;
			public Table table;
			[MethodImpl(MethodImplOptions.NoInlining)]
			public string FormatColumn(Func<JET_SESID, JET_TABLEID, string> formatter)
			{
				// The Table is passed where a JET_TABLEID is expected through its implicit
				// conversion, and the session comes from the shared LoadContext, so the table
				// cursor must belong to that same session.
				return EmailRecoverySoftware.CleanText(formatter(this.SessionContext.session, this.table));
			}
		}
		private sealed class ColumnLoadContext
		{
			public EmailRecoverySoftware Owner;
			public JET_SESID session;
		}
		/// <summary>
		/// Holding the column id in a separate object lets ColumnValueReader and ColumnTableScan
		/// share one instance: changing columnid here changes which column the reader reads on its
		/// next call.
		/// </summary>
		private sealed class ColumnBinding
		{
			public JET_COLUMNID columnid;
		}
		private sealed class ColumnValueReader
		{
			public EmailRecoverySoftware.ColumnBinding ColumnHolder;
			public EmailRecoverySoftware.ColumnLoadContext SessionHolder;
			public Encoding encoding;
			[MethodImpl(MethodImplOptions.NoInlining)]
			public string ReadString(JET_SESID s, JET_TABLEID t)
			{
				return string.Format(StringTable.WBvYS9Ip7h(236324), Api.RetrieveColumnAsString(s, t, this.ColumnHolder.columnid, this.encoding));
			}
		}
		private sealed class ColumnTableScan
		{
			public EmailRecoverySoftware.ColumnValueReader Reader;
			public EmailRecoverySoftware.ColumnBinding ColumnHolder;
			public EmailRecoverySoftware.ColumnLoadContext SessionHolder;
			public Table table;
			[MethodImpl(MethodImplOptions.NoInlining)]
			public string ReadFormatted(Func<JET_SESID, JET_TABLEID, string> formatter)
			{
				return EmailRecoverySoftware.CleanText(formatter(this.SessionHolder.session, this.table));
			}
		}
		private sealed class BrowseDialogContext
		{
			public BrowseLoadDialog Dialog;
			public EmailRecoverySoftware Owner;
			/// <summary>
			/// Nothing is copied when the dialog was cancelled, so earlier paths and settings on
			/// the form stay as they were.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void OnDialogClosed(object sender, FormClosedEventArgs args)
			{
				if (this.Dialog != null && !this.Dialog.CancelProcess)
				{
					this.Owner.edbFilePath = this.Dialog.EDBFilePath;
					this.Owner.edbStmPath = this.Dialog.EDBSTMPath;
					this.Owner.EDBTempPath = this.Dialog.EDBTempPath;
					this.Owner.operationType = this.Dialog.FileRecoveryType;
					this.Owner.ostFilePath = this.Dialog.OSTFilePath;
					this.Owner.pstFilePath = this.Dialog.PSTFilePath;
					this.Owner.databaseFilePath = this.Dialog.NSFFilePath;
					this.Owner.mboxFolderPath = this.Dialog.MBOXFolderPath;
					this.Owner.emlFolderPath = this.Dialog.EMLFolderPath;
					this.Owner.msgFolderPath = this.Dialog.MSGFolderPath;
					this.Owner.t0maqPsIyS = false;
					this.Owner.advanceRecovery = this.Dialog.advanceRecovery;
					// A new worker is created for each confirmed dialog; RunScanInBackground runs
					// on a thread-pool thread, so it must not touch form controls directly.
					this.Owner.scanWorker = new BackgroundWorker();
					this.Owner.scanWorker.DoWork += new DoWorkEventHandler(this.Owner.RunScanInBackground);
					this.Owner.scanWorker.RunWorkerAsync();
					// Clearing Dialog makes any later call to this handler do nothing, so one
					// dialog starts at most one scan.
					this.Dialog = null;
				}
			}
		}
		private sealed partial class FolderExpander
		{
			public TreeNode Node;
			public EmailRecoverySoftware Owner;
		}
	}
}
