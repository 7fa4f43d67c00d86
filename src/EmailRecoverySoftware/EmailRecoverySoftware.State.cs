/*
 * Builds the recovery form's starting state and the helpers its other parts share. The constructor
 * copies the product settings into product, sets the title, and waits for the form to be shown
 * before opening the evaluation dialog. The licence check asks the licence server about this
 * machine and unpacks its answer into license. Store loading opens an OST or PST file and adds
 * tree nodes on the UI thread through Invoke, recursing into subfolders and recording each node in
 * folderList. The remaining static helpers turn raw column bytes and MIME header words into text
 * for display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Licensing;
using Aspose.Email.Outlook.Pst;
using Microsoft.Isam.Esent.Interop;

namespace EmailRecoverySoftware
{
    /// <summary>The form's state, its start, and the helpers its other parts call.</summary>
    public partial class EmailRecoverySoftware : Form
    {
        /// <summary>
        /// These fields are static, so every instance of the form shares one copy of each.
        /// </summary>
        private static bool isPublicDatabase;
        private static string lastPath;
        private static string lastFolder;
        private static string selectedFolderName;
        private static string statusText;
        private static string searchText;
        private static string selectedPath;
        private static string outputPath;
        private static string PdName;
        private static string[] HeaderNames;
        private static string[] FolderNames;
        private static string[] DefaultNames;
        private static bool isSearching;
        private static List<ExMailBoxTableList> allTables;
        private static Hashtable cache;
        private static FormClosedEventHandler evaluationClosedHandler;

        private Product product;
        private Lisense license;
        private string licenseStatus;
        private string operationType;

        // The source chosen in BrowseLoadDialog, one path per kind.
        private string edbFilePath;
        private string edbStmPath;
        private string ostFilePath;
        private string pstFilePath;
        private string databaseFilePath;
        private string mboxFolderPath;
        private string emlFolderPath;
        private string msgFolderPath;
        private string EDBTempPath;
        private bool t0maqPsIyS;
        private bool advanceRecovery;
        private BackgroundWorker scanWorker;

        /// <summary>
        /// Each entry pairs a tree node with that folder's full path in the store; LoadStoreFile
        /// fills it parents first, then children.
        /// </summary>
        private List<clsFolderList> folderList = new List<clsFolderList>();
        private List<ExMailBoxFolderTreeClass> mailboxFolderList = new List<ExMailBoxFolderTreeClass>();
        private ExMailBoxFolderTreeClass selectedFolder;
        private List<ExMailHeaderClass> messageHeaders;
        private List<ExMailHeaderClass> displayedHeaders;

        // Notes views: the current one while loading, and the three lists they are sorted into.
        private FolderList currentFolder;
        private ListOfFolder defaultFolders;
        private ListOfFolder unknownFolders;
        private ListOfFolder otherFolders;
        private Domino.NotesSessionClass notesSession;
        private Domino.NotesDatabase notesDatabase;
        private MailLinkList currentLink;

        private Paravit.FileIconList fileIcons = new Paravit.FileIconList();

        // Exchange database state, kept from the scan for the export.
        private int exchangeVersion;
        private string attachmentTableName;
        private Dictionary<string, string> mailboxDetails = new Dictionary<string, string>();
        private Hashtable tableHashes = new Hashtable();
        private bool mailboxRecovery;
        private List<string> specialCharacters = new List<string>();
        private JET_SESID ExVeddbSession;
        private JET_SESID ExVeddbSessid;
        private JET_INSTANCE ExVeddbInstance;
        private JET_DBID ExVeddbDbid;
        private string ExVedsAppData;
        private JET_SESID MailSession;
        private JET_COLUMNID messageIdColumn;
        private JET_COLUMNID formatColumnId;

        private FormClosedEventHandler registrationClosedHandler;
        private FormClosedEventHandler mailboxSaveClosedHandler;
        private FormClosedEventHandler ostPstOptionsClosedHandler;
        private FormClosedEventHandler nsfOptionsClosedHandler;
        private FormClosedEventHandler mboxOptionsClosedHandler;
        private FormClosedEventHandler emlOptionsClosedHandler;
        private FormClosedEventHandler msgOptionsClosedHandler;
        private FormClosedEventHandler activateClosedHandler;

        public EmailRecoverySoftware()
        {
            InitializeComponent();
            var settings = Properties.Settings.Default;
            product = new Product
            {
                pd_title = settings.pd_title,
                pd_version = settings.pd_version,
                pd_support_url = settings.pd_support_url,
                pd_helpurl = settings.pd_helpurl,
                pd_buyurl = settings.pd_buyurl,
                pd_about_url = settings.pd_about_url
            };
            UpdateTitle();
            // Shown is raised after the form first becomes visible, so the evaluation dialog opens
            // over a visible form rather than during construction.
            Shown += (s, e) => ShowEvaluationDialog();
        }

        /// <summary>
        /// True only when the licence server confirms this machine's activation; the licence it
        /// confirms is kept in license.
        /// </summary>
        private bool WcWr3dm1Sd()
        {
            string[] limits = LicenseServer.ConfirmActivation(product.pd_title, Environment.MachineName);
            // A null answer means no confirmed activation, and license is cleared so that a
            // licence from an earlier check does not remain.
            if (limits == null)
            {
                license = null;
                return false;
            }
            // Indexes 0 to 6 require at least seven entries, and a shorter array throws
            // IndexOutOfRangeException. MSG comes before EML in this order.
            license = new Lisense
            {
                fileSupportEDB = limits[0],
                fileSupportOST = limits[1],
                fileSupportPST = limits[2],
                fileSupportNSF = limits[3],
                fileSupportMBOX = limits[4],
                fileSupportMSG = limits[5],
                fileSupportEML = limits[6]
            };
            return true;
        }

        /// <summary>Prepares folderList for a new load: the nodes of an earlier load are gone.</summary>
        private void ResetFolderList()
        {
            folderList.Clear();
        }

        /// <summary>
        /// Loads an OST or PST store: the file's name as root, then its folders nested, checked, with
        /// their message counts; each folder is recorded in folderList with its path in the store.
        /// </summary>
        private void LoadStoreFile(string path)
        {
            // The clearing happens before the open, so a failed open still leaves folderList empty
            // instead of holding the previous store's entries.
            ResetFolderList();
            PersonalStorage store;
            try
            {
                store = PersonalStorage.FromFile(path);
            }
            catch (Exception ex)
            {
                // If the open fails, the error is shown and no tree nodes are added.
                MessageBox.Show(ex.Message, product.pd_title);
                return;
            }
            // Every read from the store, including the GetContents counts, happens inside this
            // using block, before the store is disposed.
            using (store)
            {
                var file = new FileNodeContext { Owner = this, filename = System.IO.Path.GetFileName(path) };
                var fileAdder = new FileNodeAdder { FileContext = file };
                // Invoke runs the adder on the UI thread and waits for it to finish, so the file
                // node exists before any folder builder runs. This lets the method itself run on a
                // worker thread.
                Invoke(new MethodInvoker(fileAdder.AddFileNode));
                foreach (FolderInfo folder in store.RootFolder.GetSubFolders())
                {
                    var builder = new FolderNodeBuilder { InfoHolder = new FolderInfoHolder { folderInfo = folder }, FileAdder = fileAdder, FileNodeContext = file, countmessage = folder.GetContents().Count };
                    Invoke(new MethodInvoker(builder.AddFolderWithCount));
                    // builder.tempNode is read only after Invoke has returned, which is when the
                    // builder has created it.
                    folderList.Add(new clsFolderList { TreeNode = builder.tempNode, type = folder.RetrieveFullPath() });
                    // The recursion is depth-first, so a folder's subtree is recorded before its
                    // next sibling.
                    AddSubFolderNodes(folder, builder.tempNode);
                }
                Invoke(new MethodInvoker(file.Node.Expand));
            }
        }

        /// <summary>
        /// Adds the subfolders of parent as checked nodes under parentNode and records each one in
        /// folderList. The recursion goes as deep as the folders are nested.
        /// </summary>
        private void AddSubFolderNodes(FolderInfo parent, TreeNode parentNode)
        {
            foreach (FolderInfo folder in parent.GetSubFolders())
            {
                var builder = new CheckedFolderNodeBuilder { InfoContext = new FolderInfoContext { folderInfo = folder }, ImageHolder = new ImageIndexHolder(), MailboxNodeContext = new MailboxNodeContext { Owner = this, Node = parentNode }, countmessage = folder.GetContents().Count };
                Invoke(new MethodInvoker(builder.AddCheckedFolderWithCount));
                folderList.Add(new clsFolderList { TreeNode = builder.tempNode, type = folder.RetrieveFullPath() });
                AddSubFolderNodes(folder, builder.tempNode);
            }
        }

        /// <summary>The image of a store folder, from its name or else its container class.</summary>
        private int GetFolderImageIndex(string name, string containerClass)
        {
            // The name is matched exactly and case-sensitively before the container class is
            // checked. For example, "Calendar" gives 3 whatever its class, while "Old Archive"
            // with class IPF.Appointment gives 7 because the name check wins.
            switch (name)
            {
                case "Deleted Items":
                    return 5;
                case "Junk E-mail":
                    return 6;
                case "Calendar":
                    return 3;
                case "Tasks":
                    return 4;
                case "Contacts":
                    return 10;
                default:
                    // Only "Archive" or "archive" match, so "ARCHIVE" falls through to the class
                    // check. name must not be null, because Contains would throw.
                    if (name.Contains("Archive") || name.Contains("archive"))
                    {
                        return 7;
                    }
                    switch (containerClass)
                    {
                        case "IPF.Appointment":
                            return 3;
                        case "IPF.Task":
                            return 4;
                        case "IPF.Contact":
                            return 10;
                        default:
                            // Any other class, including a null one, gives image 0.
                            return 0;
                    }
            }
        }

        /// <summary>Replaces, in text, every sequence of the list and then what, with the given text.</summary>
        private static void ReplaceSequences(ref string text, List<string> list, string with, string what)
        {
            // Null and empty entries are skipped because string.Replace throws on an empty search
            // value. Replacements run in list order, so an earlier one can create or remove
            // matches for a later one.
            foreach (string sequence in list.Where(s => !string.IsNullOrEmpty(s)))
            {
                text = text.Replace(sequence, with);
            }
            if (!string.IsNullOrEmpty(what))
            {
                text = text.Replace(what, with);
            }
        }

        /// <summary>
        /// Decodes one RFC 2047 encoded word, "=?charset?B|Q?text?=", where DecodeMimeHeader has
        /// already turned Q's underscores into spaces. A word that does not parse is kept as it is.
        /// </summary>
        private static string DecodeEncodedWord(string encodedWord)
        {
            // For example, "=?utf-8?Q?a b?=" splits into five parts: "=", "utf-8", "Q", "a b" and
            // "=". Fewer than five parts cannot hold a charset, a mode and text.
            string[] parts = encodedWord.Split('?');
            if (parts.Length < 5)
            {
                return encodedWord;
            }
            try
            {
                Encoding encoding = Encoding.GetEncoding(parts[1]);
                // The text is parts 3 through Length-2 joined with "?", which restores any '?'
                // inside the encoded text. With six parts, parts 3 and 4 are joined.
                string text = string.Join("?", parts, 3, parts.Length - 4);
                // Any mode other than B, Q included, is decoded as quoted-printable.
                if (parts[2].ToUpperInvariant() == "B")
                {
                    return encoding.GetString(Convert.FromBase64String(text));
                }
                return DecodeQuotedPrintable(encoding, text);
            }
            catch (Exception)
            {
                return encodedWord;
            }
        }

        /// <summary>Column text for display: no control characters (line breaks and tabs stay), trimmed.</summary>
        private static string CleanText(string text)
        {
            if (text == null)
            {
                return string.Empty;
            }
            var cleaned = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if ((!char.IsControl(c) || c == '\r' || c == '\n' || c == '\t') && !IsInvalidCharacter(c))
                {
                    cleaned.Append(c);
                }
            }
            return cleaned.ToString().Trim();
        }

        /// <summary>Bytes as hexadecimal text, two digits a byte; no bytes give an empty text.</summary>
        private static string ToHexString(byte[] bytes)
        {
            // BitConverter gives text such as "0A-FF", and removing the dashes leaves uppercase
            // "0AFF". An empty array gives an empty text.
            return bytes == null ? string.Empty : BitConverter.ToString(bytes).Replace("-", string.Empty);
        }

        /// <summary>UTF-16 text stored as bytes.</summary>
        private static string DecodeBytes(byte[] bytes)
        {
            // Encoding.Unicode reads the bytes as UTF-16 little-endian, two bytes per character.
            return bytes == null ? string.Empty : Encoding.Unicode.GetString(bytes);
        }

        /// <summary>Bytes as Base64 text.</summary>
        private static string EncodeBytes(byte[] bytes)
        {
            return bytes == null ? string.Empty : Convert.ToBase64String(bytes);
        }

        /// <summary>Single-byte text stored as bytes, up to its first NUL.</summary>
        private static string ToPlainString(byte[] bytes)
        {
            // Everything from the first NUL onward is dropped. Bytes with no NUL give the whole
            // text, and a leading NUL gives an empty text.
            return bytes == null ? string.Empty : Encoding.Default.GetString(bytes).Split('\0')[0];
        }
    }
}
