using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aspose.Email.Outlook;
using Aspose.Email.Outlook.Pst;

namespace EmailRecoverySoftware
{
    /// <summary>
    /// What the export dialogs share: the output choice (saveFormat: "PST", one store named
    /// DestinationStoreName.pst in the destination folder with one store folder per checked node;
    /// or "BIN", one Msg-format .bin file per message), the destination folder
    /// (destinationFolder), and the export of the checked nodes off the UI thread. Each dialog
    /// reads its own source.
    /// </summary>
    public abstract class ExportOptionsBase : Form
    {
        public Product pd;
        public TreeView treeView;
        public List<clsFolderList> FolderList;
        public string tempPath;
        public string SoftwareAs;
        public string DestinationStoreName;
        public string SourceFolderPath;
        public string saveFormat;
        public string destinationFolder;

        private ComboBox formatBox;
        private TextBox destinationBox;
        private ProgressBar progressBar;
        private Label statusLabel;
        private Button startButton;

        protected ExportOptionsBase()
        {
            formatBox = new ComboBox { Name = "formatBox", DropDownStyle = ComboBoxStyle.DropDownList, Left = 120, Top = 12, Width = 120 };
            formatBox.Items.AddRange(new object[] { "PST", "BIN" });
            formatBox.SelectedIndex = 0;
            destinationBox = new TextBox { Name = "destinationBox", Left = 120, Top = 44, Width = 260 };
            var browseButton = new Button { Name = "browseButton", Text = "Browse...", Left = 390, Top = 43 };
            browseButton.Click += OnBrowseClick;
            progressBar = new ProgressBar { Name = "progressBar", Left = 12, Top = 80, Width = 453 };
            statusLabel = new Label { Name = "statusLabel", Left = 12, Top = 110, Width = 453 };
            startButton = new Button { Name = "startButton", Text = "Export", Left = 390, Top = 135 };
            startButton.Click += OnStartClick;
            Controls.AddRange(new Control[]
            {
                new Label { Text = "Save as", Left = 12, Top = 15, Width = 100 }, formatBox,
                new Label { Text = "Destination", Left = 12, Top = 47, Width = 100 }, destinationBox, browseButton,
                progressBar, statusLabel, startButton
            });
            ClientSize = new System.Drawing.Size(480, 170);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Text = "Export";
        }

        /// <summary>The messages of one checked node, in order; the export stops reading at its cap.</summary>
        protected abstract IEnumerable<MapiMessage> ReadMessages(clsFolderList folder);

        private void OnBrowseClick(object sender, EventArgs e)
        {
            BrowseLoadDialog.BrowseFolder(destinationBox);
        }

        private void OnStartClick(object sender, EventArgs e)
        {
            saveFormat = formatBox.Text;
            destinationFolder = destinationBox.Text;
            startButton.Enabled = false;
            var worker = new BackgroundWorker();
            worker.DoWork += (s, args) => Export();
            worker.RunWorkerCompleted += (s, args) =>
            {
                startButton.Enabled = true;
                MessageBox.Show(args.Error == null ? "Export is done." : args.Error.Message, pd.pd_title);
            };
            worker.RunWorkerAsync();
        }

        /// <summary>Exports the checked nodes; runs off the UI thread.</summary>
        private void Export()
        {
            Directory.CreateDirectory(destinationFolder);
            PersonalStorage store = saveFormat == "PST" ? PersonalStorage.Create(Path.Combine(destinationFolder, DestinationStoreName + ".pst")) : null;
            try
            {
                foreach (var folder in FolderList.Where(f => f.TreeNode != null && f.TreeNode.Checked))
                {
                    // Every SoftwareAs value other than "EXPRESS" caps each folder at 30 messages.
                    var messages = ReadMessages(folder).Take(SoftwareAs == "EXPRESS" ? int.MaxValue : 30).ToList();
                    // A node whose text carries a " [n]" count has the bare folder name as its key.
                    string name = string.IsNullOrEmpty(folder.TreeNode.Name) ? folder.TreeNode.Text : folder.TreeNode.Name;
                    FolderInfo storeFolder = store == null ? null : store.RootFolder.AddSubFolder(name);
                    Invoke((MethodInvoker)delegate { progressBar.Maximum = messages.Count; });
                    for (int rowCount = 1; rowCount <= messages.Count; rowCount++)
                    {
                        if (storeFolder != null)
                        {
                            storeFolder.AddMessage(messages[rowCount - 1]);
                        }
                        else
                        {
                            messages[rowCount - 1].Save(BinPath(messages[rowCount - 1].Subject, rowCount));
                        }
                        Invoke((MethodInvoker)delegate
                        {
                            progressBar.Value = rowCount;
                            statusLabel.Text = rowCount.ToString() + " of " + messages.Count.ToString() + " is exporting";
                        });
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

        /// <summary>The .bin file of a message, named as ExportNSFOptions names them.</summary>
        private string BinPath(string subject, int rowCount)
        {
            string msgFileName = ExportNSFOptions.RemoveSpecialCharacters(subject ?? string.Empty);
            string msgpath = Path.Combine(destinationFolder, msgFileName + "_" + rowCount.ToString() + ".bin");
            if (msgpath.Length > 250)
            {
                msgpath = Path.Combine(destinationFolder, msgFileName.Substring(0, Math.Min(50, msgFileName.Length)) + "_" + rowCount.ToString() + ".bin");
            }
            return msgpath;
        }
    }
}
