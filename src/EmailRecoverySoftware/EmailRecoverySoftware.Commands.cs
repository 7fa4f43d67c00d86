/*
 * Partial of the main form that handles its menu, button and link events and holds a few text
 * helpers. OnExportClick chooses an export dialog by comparing operationType with table strings,
 * hands it the form's loaded state (folder tree, source paths, folder lists, product and license)
 * and shows it modally. The Save menu item goes through the same path, and Refresh reopens the
 * browse-and-load dialog. DecodeMimeHeader splits a header into plain text and encoded words and
 * passes each finished encoded word to DecodeEncodedWord, while the quoted-printable helpers turn
 * =XX escapes back into bytes. ParseRecipientFields extracts up to two runs of digits into ref
 * parameters.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Collections;
using Dialogs;
namespace EmailRecoverySoftware
{
	public partial class EmailRecoverySoftware : Form
	{
		/// <summary>
		/// Fills the two ref strings with runs of characters taken from text. A run starts at the
		/// first '(' or digit and continues while each character is a digit, the non-breaking
		/// space, or one of the listed table strings. The first run goes into firstNumber. The
		/// second run, found after it, goes into secondNumber. Each ref is only filled if it was
		/// empty on entry, but both are then length-checked and compared whatever their source.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ParseRecipientFields(string text, ref string secondNumber, ref string firstNumber)
		{
			// Any exception thrown inside is swallowed, so the refs keep whatever they held when
			// it was thrown.
			try
			{
				// Two table strings are swapped for placeholders before ReplaceSequences runs with
				// specialCharacters, and the next two Replace calls swap them back. The call
				// therefore only ever sees the placeholders.
				text = text.Replace(StringHelpers.StringTable.WBvYS9Ip7h(1622), StringHelpers.StringTable.WBvYS9Ip7h(233380));
				text = text.Replace(StringHelpers.StringTable.WBvYS9Ip7h(1628), StringHelpers.StringTable.WBvYS9Ip7h(233390));
				ReplaceSequences(ref text, specialCharacters, "", StringHelpers.StringTable.WBvYS9Ip7h(218916));
				// The test applies to the text after cleanup. A text of six characters or fewer
				// leaves both refs exactly as they came in.
				if (text.Length > 6)
				{
					text = text.Replace(StringHelpers.StringTable.WBvYS9Ip7h(233380), StringHelpers.StringTable.WBvYS9Ip7h(1622));
					text = text.Replace(StringHelpers.StringTable.WBvYS9Ip7h(233390), StringHelpers.StringTable.WBvYS9Ip7h(1628));
					int index = text.IndexOfAny(new char[] { '(', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' });
					string nbsp = '\u00A0'.ToString();
					// When firstNumber already holds a value, this scan is skipped and index stays
					// at the found position.
					if (index >= 0 && string.IsNullOrEmpty(firstNumber))
					{
						text = text.Substring(index);
						index = 0;
						// index counts the copied characters, so it ends on the one that stopped
						// the loop. For "12345678X", eight characters are copied and index is 8.
						for (int k = 0; k < text.Length; k++)
						{
							char ch = text[k];
							if (!char.IsDigit(ch) && ch.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(412) && ch.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(1634) && ch.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(221948) && ch.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(233400) && ch.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(213052) && ch.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(1640) && ch.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(1508) && ch.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(233406) && ch.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(233412) && ch.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(233418) && ch.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(233424) && ch.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(233430) && ch.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(233436) && ch.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(211834) && ch.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(204412) && ch.ToString() != nbsp && ch.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(1622) && ch.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(1628))
							{
								break;
							}
							firstNumber += ch;
							index++;
						}
						// Steps past the rejected character, so in the example above the remaining
						// text starts after the 'X'.
						index++;
					}
					firstNumber = firstNumber.Trim();
					if (text.Length > index)
					{
						text = text.Substring(index);
						// The rest of the text is cut to begin at its first 'M' when one exists
						// past position 0. It is then cleaned again before the second search.
						index = text.IndexOfAny(new char[] { 'M' });
						if (index > 0)
						{
							text = text.Substring(index);
						}
						ReplaceSequences(ref text, specialCharacters, "", StringHelpers.StringTable.WBvYS9Ip7h(218916));
						index = text.IndexOfAny(new char[] { '(', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' });
						// Same acceptance test as the first run. No index is kept because nothing
						// is read after this run.
						if (index >= 0 && string.IsNullOrEmpty(secondNumber))
						{
							text = text.Substring(index);
							for (int k2 = 0; k2 < text.Length; k2++)
							{
								char ch2 = text[k2];
								if (!char.IsDigit(ch2) && ch2.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(412) && ch2.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(1634) && ch2.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(221948) && ch2.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(233400) && ch2.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(213052) && ch2.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(1640) && ch2.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(1508) && ch2.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(233406) && ch2.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(233412) && ch2.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(233418) && ch2.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(233424) && ch2.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(233430) && ch2.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(233436) && ch2.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(211834) && ch2.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(204412) && ch2.ToString() != nbsp && ch2.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(1622) && ch2.ToString() != StringHelpers.StringTable.WBvYS9Ip7h(1628))
								{
									break;
								}
								secondNumber += ch2;
							}
						}
					}
					// Runs of six characters or fewer are dropped. "123456" becomes empty, while
					// "1234567" is kept. Only firstNumber was trimmed before this test.
					if (firstNumber.Length <= 6)
					{
						firstNumber = "";
					}
					if (secondNumber.Length <= 6)
					{
						secondNumber = "";
					}
					// If both runs are the same, only the first is kept, so one value is never
					// reported twice.
					if (firstNumber == secondNumber)
					{
						secondNumber = "";
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Parses the entry under one table key with Convert.ToDateTime, which uses the current
		/// culture. A null table, a missing key, empty text or unparsable text all return
		/// defaultValue unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static DateTime ReadDateValue(Hashtable values, DateTime defaultValue)
		{
			if (values != null && values[StringHelpers.StringTable.WBvYS9Ip7h(233496)] != null && !string.IsNullOrEmpty(values[StringHelpers.StringTable.WBvYS9Ip7h(233496)].ToString()))
			{
				try
				{
					defaultValue = Convert.ToDateTime(values[StringHelpers.StringTable.WBvYS9Ip7h(233496)].ToString());
				}
				catch
				{
				}
			}
			return defaultValue;
		}

		/// <summary>
		/// Application.Exit closes every open form and ends the message loops; the Exit menu item
		/// below does the same.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnQuitButtonClick(object sender, EventArgs args)
		{
			Application.Exit();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnExitMenuClick(object sender, EventArgs args)
		{
			Application.Exit();
		}

		/// <summary>
		/// Shows the about/registration form modally with the product, the license and the
		/// licenseStatus text. The FormClosed delegate is created once and cached in a field, so
		/// every later opening reuses the same instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnRegisterMenuClick(object sender, EventArgs args)
		{
			AboutForm aboutForm = new AboutForm();
			aboutForm.StartPosition = FormStartPosition.CenterParent;
			aboutForm.SetProduct(product);
			aboutForm.SetLicense(license);
			aboutForm.SetRegisteredTo(licenseStatus);
			if (registrationClosedHandler == null)
			{
				registrationClosedHandler = new FormClosedEventHandler(OnClosedNoOp2);
			}
			aboutForm.FormClosed += registrationClosedHandler;
			aboutForm.ShowDialog();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnNoOpClick(object sender, EventArgs args)
		{
		}

		/// <summary>
		/// Does nothing while the folder tree has no nodes. Otherwise operationType picks one of
		/// six dialog kinds, and a value matching none of them shows nothing. The chosen dialog is
		/// shown with ShowDialog, so this method returns only after it closes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnExportClick(object sender, EventArgs args)
		{
			if (folderTreeView.Nodes.Count == 0)
			{
				return;
			}
			// The database branch passes the whole mailbox-level state: EDB path, exchange
			// version, the ExVeddb handles, the mail session, table hashes and lists, the
			// attachment table name, the public-database flag and the mailbox folder list.
			if (operationType == StringHelpers.StringTable.WBvYS9Ip7h(5330))
			{
				SaveMailbox saveMailbox = new SaveMailbox();
				saveMailbox.StartPosition = FormStartPosition.CenterParent;
				saveMailbox.AllMailBoxDetails = mailboxDetails;
				saveMailbox.treeView = folderTreeView;
				saveMailbox.EDBFilePath = edbFilePath;
				saveMailbox.exchangeVersion = exchangeVersion;
				saveMailbox.ExVeddbSession = ExVeddbSession;
				saveMailbox.ExVeddbSessid = ExVeddbSessid;
				saveMailbox.ExVeddbInstance = ExVeddbInstance;
				saveMailbox.ExVeddbDbid = ExVeddbDbid;
				saveMailbox.ExVedsAppData = ExVedsAppData;
				saveMailbox.session = MailSession;
				saveMailbox.pd = product;
				// SoftwareAs logic repeated in every branch: with a license, one of two table
				// strings is chosen by whether this format's fileSupport field equals a fixed
				// table string; without a license, licenseStatus is passed through as is.
				if (license != null)
				{
					if (license.fileSupportEDB == StringHelpers.StringTable.WBvYS9Ip7h(5266))
					{
						saveMailbox.SoftwareAs = StringHelpers.StringTable.WBvYS9Ip7h(1290);
					}
					else
					{
						saveMailbox.SoftwareAs = StringHelpers.StringTable.WBvYS9Ip7h(5518);
					}
				}
				else
				{
					saveMailbox.SoftwareAs = licenseStatus;
				}
				saveMailbox.HashListOfTables = tableHashes;
				saveMailbox.MailBoxRecovery = mailboxRecovery;
				saveMailbox.LstSpecialCharaters = specialCharacters;
				saveMailbox.AllTableList = allTables;
				saveMailbox.AttachmentTableName20032007 = attachmentTableName;
				saveMailbox.ispubdb = isPublicDatabase;
				saveMailbox.AllMailboxFolderTreeList = mailboxFolderList;
				if (mailboxSaveClosedHandler == null)
				{
					mailboxSaveClosedHandler = new FormClosedEventHandler(OnClosedNoOp3);
				}
				saveMailbox.FormClosed += mailboxSaveClosedHandler;
				saveMailbox.ShowDialog();
			}
			else if (operationType == StringHelpers.StringTable.WBvYS9Ip7h(204450) || operationType == StringHelpers.StringTable.WBvYS9Ip7h(204460))
			{
				SaveostpstOptions saveostpstOptions = new SaveostpstOptions();
				saveostpstOptions.StartPosition = FormStartPosition.CenterParent;
				saveostpstOptions.tempPath = EDBTempPath;
				saveostpstOptions.treeView = folderTreeView;
				saveostpstOptions.pd = product;
				// The first type reads from ostFilePath, the other from pstFilePath. Both
				// name the destination store after the file they read.
				if (operationType == StringHelpers.StringTable.WBvYS9Ip7h(204450))
				{
					saveostpstOptions.SourceOSTPath = ostFilePath;
					saveostpstOptions.DestinationStoreName = Path.GetFileNameWithoutExtension(ostFilePath);
					if (license != null)
					{
						if (license.fileSupportOST == StringHelpers.StringTable.WBvYS9Ip7h(5266))
						{
							saveostpstOptions.SoftwareAs = StringHelpers.StringTable.WBvYS9Ip7h(1290);
						}
						else
						{
							saveostpstOptions.SoftwareAs = StringHelpers.StringTable.WBvYS9Ip7h(5518);
						}
					}
					else
					{
						saveostpstOptions.SoftwareAs = licenseStatus;
					}
				}
				else
				{
					saveostpstOptions.SourceOSTPath = pstFilePath;
					saveostpstOptions.DestinationStoreName = Path.GetFileNameWithoutExtension(pstFilePath);
					if (license != null)
					{
						if (license.fileSupportPST == StringHelpers.StringTable.WBvYS9Ip7h(5266))
						{
							saveostpstOptions.SoftwareAs = StringHelpers.StringTable.WBvYS9Ip7h(1290);
						}
						else
						{
							saveostpstOptions.SoftwareAs = StringHelpers.StringTable.WBvYS9Ip7h(5518);
						}
					}
					else
					{
						saveostpstOptions.SoftwareAs = licenseStatus;
					}
				}
				saveostpstOptions.FolderList = folderList;
				if (ostPstOptionsClosedHandler == null)
				{
					ostPstOptionsClosedHandler = new FormClosedEventHandler(OnClosedNoOp4);
				}
				saveostpstOptions.FormClosed += ostPstOptionsClosedHandler;
				saveostpstOptions.ShowDialog();
			}
			else if (operationType == StringHelpers.StringTable.WBvYS9Ip7h(202360))
			{
				// Unlike the earlier branches, this dialog is owned by the form and centred on the
				// screen. It takes three separate folder lists, and its store name is
				// databaseFilePath without the extension.
				ExportNSFOptions exportNSFOptions = new ExportNSFOptions();
				exportNSFOptions.Owner = this;
				exportNSFOptions.database = notesDatabase;
				exportNSFOptions.tempPath = EDBTempPath;
				exportNSFOptions.treeView = folderTreeView;
				exportNSFOptions.defolderlist = defaultFolders;
				exportNSFOptions.sysdefolderlist = otherFolders;
				exportNSFOptions.userdefolderlist = unknownFolders;
				if (license != null)
				{
					if (license.fileSupportNSF == StringHelpers.StringTable.WBvYS9Ip7h(5266))
					{
						exportNSFOptions.SoftwareAs = StringHelpers.StringTable.WBvYS9Ip7h(1290);
					}
					else
					{
						exportNSFOptions.SoftwareAs = StringHelpers.StringTable.WBvYS9Ip7h(5518);
					}
				}
				else
				{
					exportNSFOptions.SoftwareAs = licenseStatus;
				}
				exportNSFOptions.pd = product;
				exportNSFOptions.DestinationStoreName = Path.GetFileNameWithoutExtension(databaseFilePath);
				exportNSFOptions.StartPosition = FormStartPosition.CenterScreen;
				if (nsfOptionsClosedHandler == null)
				{
					nsfOptionsClosedHandler = new FormClosedEventHandler(OnClosedNoOp5);
				}
				exportNSFOptions.FormClosed += nsfOptionsClosedHandler;
				exportNSFOptions.ShowDialog();
			}
			else if (operationType == StringHelpers.StringTable.WBvYS9Ip7h(202384))
			{
				// DirectoryInfo.Name is the last segment of the path, so a path such as
				// C:\Mail\Inbox gives the store name "Inbox". A table string is used when the name
				// is empty.
				string storeName = new DirectoryInfo(mboxFolderPath).Name;
				if (storeName == "" || storeName == null)
				{
					storeName = StringHelpers.StringTable.WBvYS9Ip7h(233518);
				}
				ExportMboxData exportMboxData = new ExportMboxData();
				exportMboxData.Owner = this;
				exportMboxData.tempPath = EDBTempPath;
				exportMboxData.treeView = folderTreeView;
				exportMboxData.FolderList = folderList;
				exportMboxData.SourceFolderPath = mboxFolderPath;
				if (license != null)
				{
					if (license.fileSupportMBOX == StringHelpers.StringTable.WBvYS9Ip7h(5266))
					{
						exportMboxData.SoftwareAs = StringHelpers.StringTable.WBvYS9Ip7h(1290);
					}
					else
					{
						exportMboxData.SoftwareAs = StringHelpers.StringTable.WBvYS9Ip7h(5518);
					}
				}
				else
				{
					exportMboxData.SoftwareAs = licenseStatus;
				}
				exportMboxData.pd = product;
				exportMboxData.DestinationStoreName = storeName;
				exportMboxData.StartPosition = FormStartPosition.CenterScreen;
				if (mboxOptionsClosedHandler == null)
				{
					mboxOptionsClosedHandler = new FormClosedEventHandler(OnClosedNoOp6);
				}
				exportMboxData.FormClosed += mboxOptionsClosedHandler;
				exportMboxData.ShowDialog();
			}
			else if (operationType == StringHelpers.StringTable.WBvYS9Ip7h(202396))
			{
				// Same naming and fallback as the MBOX branch, applied to emlFolderPath with its
				// own default name.
				string storeName = new DirectoryInfo(emlFolderPath).Name;
				if (storeName == "" || storeName == null)
				{
					storeName = StringHelpers.StringTable.WBvYS9Ip7h(233548);
				}
				ExportEMLData exportEMLData = new ExportEMLData();
				exportEMLData.Owner = this;
				exportEMLData.tempPath = EDBTempPath;
				exportEMLData.treeView = folderTreeView;
				exportEMLData.FolderList = folderList;
				exportEMLData.pd = product;
				exportEMLData.SourceFolderPath = emlFolderPath;
				if (license != null)
				{
					if (license.fileSupportEML == StringHelpers.StringTable.WBvYS9Ip7h(5266))
					{
						exportEMLData.SoftwareAs = StringHelpers.StringTable.WBvYS9Ip7h(1290);
					}
					else
					{
						exportEMLData.SoftwareAs = StringHelpers.StringTable.WBvYS9Ip7h(5518);
					}
				}
				else
				{
					exportEMLData.SoftwareAs = licenseStatus;
				}
				exportEMLData.DestinationStoreName = storeName;
				exportEMLData.StartPosition = FormStartPosition.CenterScreen;
				if (emlOptionsClosedHandler == null)
				{
					emlOptionsClosedHandler = new FormClosedEventHandler(OnClosedNoOp7);
				}
				exportEMLData.FormClosed += emlOptionsClosedHandler;
				exportEMLData.ShowDialog();
			}
			else if (operationType == StringHelpers.StringTable.WBvYS9Ip7h(202406))
			{
				// Same naming and fallback again, for msgFolderPath.
				string storeName = new DirectoryInfo(msgFolderPath).Name;
				if (storeName == "" || storeName == null)
				{
					storeName = StringHelpers.StringTable.WBvYS9Ip7h(233576);
				}
				ExportMSGOptions exportMSGOptions = new ExportMSGOptions();
				exportMSGOptions.Owner = this;
				exportMSGOptions.tempPath = EDBTempPath;
				exportMSGOptions.treeView = folderTreeView;
				exportMSGOptions.FolderList = folderList;
				exportMSGOptions.pd = product;
				exportMSGOptions.SourceFolderPath = msgFolderPath;
				if (license != null)
				{
					if (license.fileSupportMSG == StringHelpers.StringTable.WBvYS9Ip7h(5266))
					{
						exportMSGOptions.SoftwareAs = StringHelpers.StringTable.WBvYS9Ip7h(1290);
					}
					else
					{
						exportMSGOptions.SoftwareAs = StringHelpers.StringTable.WBvYS9Ip7h(5518);
					}
				}
				else
				{
					exportMSGOptions.SoftwareAs = licenseStatus;
				}
				exportMSGOptions.DestinationStoreName = storeName;
				exportMSGOptions.StartPosition = FormStartPosition.CenterScreen;
				if (msgOptionsClosedHandler == null)
				{
					msgOptionsClosedHandler = new FormClosedEventHandler(OnClosedNoOp8);
				}
				exportMSGOptions.FormClosed += msgOptionsClosedHandler;
				exportMSGOptions.ShowDialog();
			}
		}

		/// <summary>
		/// Refresh reuses the browse-and-load handler, passing null for sender and args.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnRefreshClick(object sender, EventArgs args)
		{
			ShowBrowseLoadDialog(null, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnPlaceholderClick(object sender, EventArgs args)
		{
		}

		/// <summary>
		/// Plain characters collect in plainText until "=?" opens an encoded word. plainText is
		/// then flushed into result, unless it is whitespace-only after an earlier encoded word, so
		/// adjacent encoded words join without their separator. An encoded word still open when the
		/// input ends is not appended.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string DecodeMimeHeader(string header)
		{
			StringBuilder result = new StringBuilder();
			StringBuilder encodedWord = new StringBuilder();
			StringBuilder plainText = new StringBuilder();
			bool inEncodedWord = false, seenEncodedWord = false, replaceUnderscore = true;
			int questionCount = 0, pos = 0;
			while (pos < header.Length)
			{
				char current = header[pos];
				switch (current)
				{
					// replaceUnderscore goes false right after "=?" and goes true after a '?' not
					// preceded by '=', so '_' becomes a space only in the encoding letter and the
					// encoded text.
					case '=':
						char nextChar = ((pos == header.Length - 1) ? ' ' : header[pos + 1]);
						replaceUnderscore = nextChar != '?';
						if (!inEncodedWord && nextChar == '?')
						{
							if (!seenEncodedWord || (seenEncodedWord && plainText.ToString().Trim().Length > 0))
							{
								result.Append(plainText.ToString());
							}
							plainText = new StringBuilder();
							seenEncodedWord = true;
							inEncodedWord = true;
							questionCount = 0;
						}
						break;
					case '?':
						replaceUnderscore = pos < 1 || (header[pos - 1]) != '=';
						if (inEncodedWord)
						{
							questionCount++;
							char afterQuestion = ((pos == header.Length - 1) ? ' ' : header[pos + 1]);
							// The word closes at the fourth or a later '?' that is followed by
							// '='. For "=?utf-8?Q?Hi_there?=", the closing '?' is the fourth one,
							// and "=?utf-8?Q?Hi there?=" is decoded.
							if (questionCount > 3 && afterQuestion == '=')
							{
								inEncodedWord = false;
								encodedWord.Append(current);
								encodedWord.Append(afterQuestion);
								result.Append(DecodeEncodedWord(encodedWord.ToString()));
								encodedWord = new StringBuilder();
								// Skips over both closing characters, which have already been
								// appended to the word.
								pos += 2;
								continue;
							}
						}
						break;
				}
				if (inEncodedWord)
				{
					if (replaceUnderscore)
					{
						encodedWord.Append('_' == current ? ' ' : current);
					}
					else
					{
						encodedWord.Append(current);
					}
					pos++;
				}
				else
				{
					plainText.Append(current);
					pos++;
				}
			}
			result.Append(plainText.ToString());
			return result.ToString();
		}

		/// <summary>
		/// Decodes the whole string from index 0, treating "?=" as ordinary text.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string DecodeQuotedPrintable(Encoding encoding, string input)
		{
			return DecodeQuotedPrintableBytes(encoding, input, 0, false);
		}

		/// <summary>
		/// Decodes in place inside the ASCII byte copy of input, where non-ASCII characters become
		/// '?'. Each step consumes at least as many bytes as it writes, so the write position never
		/// passes the read position. The bytes from startIndex to writePos are then decoded with
		/// the given encoding. With UTF-8, "caf=C3=A9" becomes "café".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string DecodeQuotedPrintableBytes(Encoding encoding, string input, int startIndex, bool skipEncodedWordEnd)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(input);
			int readPos = startIndex;
			int writePos = readPos;
			while (readPos < bytes.Length)
			{
				byte current = bytes[readPos];
				char[] hexChars = new char[2];
				switch (current)
				{
					case 61:
						// An '=' in one of the last two positions cannot start a full escape and
						// is copied literally, so "ab=4" stays "ab=4".
						if (readPos >= bytes.Length - 2)
						{
							bytes[writePos] = bytes[readPos];
							writePos++;
							readPos++;
						}
						else
						{
							int lineBreakCount = 0;
							for (int k = 0; k < 2; k++)
							{
								char next = (char)bytes[readPos + k + 1];
								if (next == '\r' || next == '\n')
								{
									lineBreakCount++;
								}
							}
							// A soft line break is dropped together with its '=', so "=\r\n" skips
							// three bytes and "=\n" skips two.
							if (lineBreakCount > 0)
							{
								readPos += 1 + lineBreakCount;
								break;
							}
							try
							{
								hexChars[0] = (char)bytes[readPos + 1];
								hexChars[1] = (char)bytes[readPos + 2];
								// Convert.ToByte with base 16 throws on non-hex digits. The catch
								// then drops only the '=' and lets the following characters be
								// copied as-is, so "=ZZ" gives "ZZ".
								byte value = Convert.ToByte(new string(hexChars, 0, 2), 16);
								bytes[writePos] = value;
								writePos++;
								readPos += 3;
							}
							catch (Exception)
							{
								readPos++;
							}
						}
						break;
					case 63:
						// When skipEncodedWordEnd is set, the "?=" pair that closes an encoded
						// word is left out of the output.
						if (skipEncodedWordEnd && bytes[readPos + 1] == 61)
						{
							readPos += 2;
						}
						else
						{
							bytes[writePos] = bytes[readPos];
							writePos++;
							readPos++;
						}
						break;
					default:
						bytes[writePos] = bytes[readPos];
						writePos++;
						readPos++;
						break;
				}
			}
			string result = string.Empty;
			int length = writePos - startIndex;
			// If nothing was written, the method returns an empty string without calling the
			// encoding.
			if (length > 0)
			{
				result = encoding.GetString(bytes, startIndex, length);
			}
			return result;
		}

		/// <summary>
		/// This and the next three handlers each pass one URL field of product to Process.Start,
		/// which opens it with the shell's default handler.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSupportLinkClick(object sender, EventArgs args)
		{
			System.Diagnostics.Process.Start(product.pd_support_url);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnHelpLinkClick(object sender, EventArgs args)
		{
			System.Diagnostics.Process.Start(product.pd_helpurl);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnBuyLinkClick(object sender, EventArgs args)
		{
			System.Diagnostics.Process.Start(product.pd_buyurl);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAboutLinkClick(object sender, EventArgs args)
		{
			System.Diagnostics.Process.Start(product.pd_about_url);
		}

		/// <summary>
		/// Runs the same export path as the toolbar button. OnExportClick does not read its sender
		/// or args.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSaveMenuItemClick(object sender, EventArgs args)
		{
			OnExportClick(null, null);
		}

		/// <summary>
		/// Shows the activation dialog with the current product and license, reusing a FormClosed
		/// delegate that is cached the same way as the other dialogs'.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnActivateMenuClick(object sender, EventArgs args)
		{
			ActivateSoftware activateSoftware = new ActivateSoftware();
			activateSoftware.StartPosition = FormStartPosition.CenterParent;
			activateSoftware.pd = product;
			activateSoftware.lc = license;
			if (activateClosedHandler == null)
			{
				activateClosedHandler = new FormClosedEventHandler(OnClosedNoOp9);
			}
			activateSoftware.FormClosed += activateClosedHandler;
			activateSoftware.ShowDialog();
		}

		/// <summary>
		/// Disposes the designer's components container only on an explicit dispose, not during
		/// finalization. Base disposal runs in both cases.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
