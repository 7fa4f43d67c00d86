/*
 * Collects one source choice and hands it back through public fields. After the dialog closes, the
 * caller reads CancelProcess, FileRecoveryType, the one path field that matches the chosen kind,
 * EDBTempPath and advanceRecovery. The selected index of the kind list drives everything: whether
 * Browse picks a file or a folder, which path field is filled, and which KindNumbers entry goes to
 * StringTable.WBvYS9Ip7h to produce FileRecoveryType. Only OK writes results and clears
 * CancelProcess. Cancel, Escape and the title-bar close all leave it true.
 */
using System;
using System.IO;
using System.Windows.Forms;
using StringHelpers;

namespace EmailRecoverySoftware
{
    /// <summary>
    /// Picks the source: its kind, its file or folder (and the STM file of an EDB), the temporary
    /// folder and advanced recovery. FileRecoveryType is the kind as RunScanInBackground compares it.
    /// </summary>
    public class BrowseLoadDialog : Form
    {
        // The kinds in the order the list shows them, each with the number of its hidden name.
        private static readonly string[] KindNames = { "Exchange EDB file", "OST file", "PST file", "Notes NSF file", "MBOX folder", "EML folder", "MSG folder" };
        /// <summary>
        /// Parallel to KindNames index by index, so both arrays must keep the same length and
        /// order. OnOkClick indexes this array with the list's selected index.
        /// </summary>
        private static readonly int[] KindNumbers = { 5330, 204450, 204460, 202360, 202384, 202396, 202406 };

        public Product pd;
        // Closing the dialog in any way but OK cancels it.
        public bool CancelProcess = true;
        public bool advanceRecovery;
        public string FileRecoveryType;
        public string EDBFilePath;
        public string EDBSTMPath;
        public string EDBTempPath;
        public string OSTFilePath;
        public string PSTFilePath;
        public string NSFFilePath;
        public string MBOXFolderPath;
        public string EMLFolderPath;
        public string MSGFolderPath;

        private ComboBox kindBox;
        private TextBox pathBox;
        private TextBox stmBox;
        private TextBox tempBox;
        private CheckBox advanceRecoveryBox;

        public BrowseLoadDialog()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            kindBox = new ComboBox { Name = "kindBox", DropDownStyle = ComboBoxStyle.DropDownList, Left = 120, Top = 12, Width = 300 };
            kindBox.Items.AddRange(KindNames);
            kindBox.SelectedIndex = 0;
            pathBox = new TextBox { Name = "pathBox", Left = 120, Top = 44, Width = 300 };
            stmBox = new TextBox { Name = "stmBox", Left = 120, Top = 76, Width = 300 };
            tempBox = new TextBox { Name = "tempBox", Left = 120, Top = 108, Width = 300, Text = Path.Combine(Path.GetTempPath(), "EmailRecoverySoftware") };
            advanceRecoveryBox = new CheckBox { Name = "advanceRecoveryBox", Text = "Advanced recovery", Left = 120, Top = 140, Width = 300 };
            var pathButton = new Button { Name = "pathButton", Text = "Browse...", Left = 430, Top = 43 };
            pathButton.Click += OnBrowsePath;
            var stmButton = new Button { Name = "stmButton", Text = "Browse...", Left = 430, Top = 75 };
            stmButton.Click += (s, e) => BrowseFile(stmBox);
            var tempButton = new Button { Name = "tempButton", Text = "Browse...", Left = 430, Top = 107 };
            tempButton.Click += (s, e) => BrowseFolder(tempBox);
            var okButton = new Button { Name = "okButton", Text = "OK", Left = 350, Top = 180 };
            okButton.Click += OnOkClick;
            var cancelButton = new Button { Name = "cancelButton", Text = "Cancel", Left = 430, Top = 180 };
            cancelButton.Click += OnCancelClick;
            Controls.AddRange(new Control[]
            {
                new Label { Text = "Source kind", Left = 12, Top = 15, Width = 100 }, kindBox,
                new Label { Text = "File or folder", Left = 12, Top = 47, Width = 100 }, pathBox, pathButton,
                new Label { Text = "STM file (EDB)", Left = 12, Top = 79, Width = 100 }, stmBox, stmButton,
                new Label { Text = "Temporary folder", Left = 12, Top = 111, Width = 100 }, tempBox, tempButton,
                advanceRecoveryBox, okButton, cancelButton
            });
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new System.Drawing.Size(520, 215);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Text = "Open";
        }

        /// <summary>
        /// The picker depends on the selected kind's position, so reordering KindNames changes
        /// which kinds browse for a file.
        /// </summary>
        private void OnBrowsePath(object sender, EventArgs e)
        {
            // The first four kinds are files, the last three folders.
            if (kindBox.SelectedIndex < 4)
            {
                BrowseFile(pathBox);
            }
            else
            {
                BrowseFolder(pathBox);
            }
        }

        private static void BrowseFile(TextBox box)
        {
            using (var dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    box.Text = dialog.FileName;
                }
            }
        }

        internal static void BrowseFolder(TextBox box)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    box.Text = dialog.SelectedPath;
                }
            }
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            string path = pathBox.Text;
            // For example, index 0 passes 5330 and index 6 passes 202406; the returned text is
            // stored as it comes back.
            FileRecoveryType = StringTable.WBvYS9Ip7h(KindNumbers[kindBox.SelectedIndex]);
            switch (kindBox.SelectedIndex)
            {
                // Only the chosen kind's field is written, and the other path fields keep whatever
                // they held. Only the EDB case also takes the STM box.
                case 0: EDBFilePath = path; EDBSTMPath = stmBox.Text; break;
                case 1: OSTFilePath = path; break;
                case 2: PSTFilePath = path; break;
                case 3: NSFFilePath = path; break;
                case 4: MBOXFolderPath = path; break;
                case 5: EMLFolderPath = path; break;
                // Covers index 6, the last kind in the list.
                default: MSGFolderPath = path; break;
            }
            // Export dialogs append names and row numbers to the temporary folder, so it ends with
            // a separator.
            EDBTempPath = tempBox.Text.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // A path typed as C:\Temp\Recovery with or without trailing separators ends up as
            // C:\Temp\Recovery\ with exactly one. Creating it also creates missing parents and
            // does nothing if it already exists.
            Directory.CreateDirectory(EDBTempPath);
            advanceRecovery = advanceRecoveryBox.Checked;
            // Set only after every field is filled, so a caller that sees false can read them.
            CancelProcess = false;
            Close();
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            // The field already starts true; closing by the title bar skips this handler and
            // relies on that default.
            CancelProcess = true;
            Close();
        }
    }
}
