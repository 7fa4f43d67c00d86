using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Aspose.Email.Outlook.Pst;
using Domino;

namespace EmailRecoverySoftware
{
    /// <summary>
    /// Exports the task and calendar views checked in the tree: to DestinationStoreName.pst, one
    /// store folder a view, or to one .bin file an entry.
    /// </summary>
    public partial class ExportNSFOptions : Form
    {
        public NotesDatabase database;
        public string tempPath;
        public TreeView treeView;
        public ListOfFolder defolderlist;
        public ListOfFolder sysdefolderlist;
        public ListOfFolder userdefolderlist;
        public string SoftwareAs;
        public Product pd;
        public string DestinationStoreName;

        private string saveFormat;
        private string destinationFolder;
        private FolderList exportingView;
        private FolderInfo storeFolder;

        public ExportNSFOptions()
        {
            InitializeComponent();
        }

        private void OnBrowseClick(object sender, EventArgs e)
        {
            BrowseLoadDialog.BrowseFolder(destinationBox);
        }

        private void OnStartClick(object sender, EventArgs e)
        {
            saveFormat = formatBox.Text;
            destinationFolder = destinationBox.Text;
            var views = CheckedViews();
            startButton.Enabled = false;
            var worker = new BackgroundWorker();
            worker.DoWork += (s, args) => ExportViews(views);
            worker.RunWorkerCompleted += (s, args) =>
            {
                startButton.Enabled = true;
                MessageBox.Show(args.Error == null ? "Export is done." : args.Error.Message, pd.pd_title);
            };
            worker.RunWorkerAsync();
        }

        /// <summary>The views whose node is checked in the tree.</summary>
        private List<FolderList> CheckedViews()
        {
            var views = new List<FolderList>();
            foreach (var list in new[] { defolderlist, sysdefolderlist, userdefolderlist })
            {
                for (int i = 0; list != null && i < list.Count; i++)
                {
                    FolderList view = list.Retrieve(i);
                    string key = ViewKey(view, list == sysdefolderlist);
                    if (key != null && treeView.Nodes.Find(key, true).Any(n => n.Checked))
                    {
                        views.Add(view);
                    }
                }
            }
            return views;
        }

        /// <summary>
        /// The key of a view's node in the tree: its path as LoadNotesDatabase put it there, with a
        /// trailing separator; null for a view of the other list that the tree leaves out.
        /// </summary>
        internal static string ViewKey(FolderList view, bool otherFolder)
        {
            string str = view.folderpath.Replace("($Drafts)", "").Replace("($Inbox)", "").Replace("($Sent)", "");
            if (otherFolder)
            {
                if (str.IndexOf("Trash.") == -1)
                {
                    return null;
                }
                str = str.Replace("Trash.", "");
            }
            return str + "\\";
        }

        private static bool IsTaskView(string name)
        {
            return name.Replace(" ", "").IndexOf("todo", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static bool IsCalendarView(string name)
        {
            return name.IndexOf("Calendar", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>Runs off the UI thread: exportTaskView for a task view, exportCalendarView for a calendar view.</summary>
        private void ExportViews(List<FolderList> views)
        {
            Directory.CreateDirectory(destinationFolder);
            Directory.CreateDirectory(tempPath);
            PersonalStorage store = saveFormat == "PST" ? PersonalStorage.Create(Path.Combine(destinationFolder, DestinationStoreName + ".pst")) : null;
            try
            {
                foreach (FolderList view in views)
                {
                    bool task = IsTaskView(view.foldername);
                    if (!task && !IsCalendarView(view.foldername))
                    {
                        continue;
                    }
                    exportingView = view;
                    viewList.Invoke((MethodInvoker)delegate { viewList.AddObject(exportingView); });
                    if (store != null)
                    {
                        storeFolder = store.RootFolder.AddSubFolder(view.foldername, task ? "IPF.Task" : "IPF.Appointment");
                    }
                    if (task)
                    {
                        exportTaskView(view.foldername);
                    }
                    else
                    {
                        exportCalendarView(view.foldername);
                    }
                }
            }
            finally
            {
                if (store != null)
                {
                    store.Dispose();
                }
            }
        }

        /// <summary>An item's values as one text, separated by semicolons, with none after the last.</summary>
        internal static string removeLastValueSeparator(object values)
        {
            return string.Join(";", (object[])values);
        }

        /// <summary>Keeps letters, digits, spaces, '-' and '_', so the text can name a file.</summary>
        internal static string RemoveSpecialCharacters(string text)
        {
            var kept = new StringBuilder();
            foreach (char c in text)
            {
                if (char.IsLetterOrDigit(c) || c == ' ' || c == '-' || c == '_')
                {
                    kept.Append(c);
                }
            }
            return kept.ToString();
        }
    }
}
