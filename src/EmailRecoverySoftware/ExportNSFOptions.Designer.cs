using System.Windows.Forms;
using Welbelix;

namespace EmailRecoverySoftware
{
    public partial class ExportNSFOptions
    {
        private ComboBox formatBox;
        private TextBox destinationBox;
        private ProgressBar progressBar;
        private Label statusLabel;
        private FastObjectListView viewList;
        private Button startButton;

        private void InitializeComponent()
        {
            formatBox = new ComboBox { Name = "formatBox", DropDownStyle = ComboBoxStyle.DropDownList, Left = 120, Top = 12, Width = 120 };
            formatBox.Items.AddRange(new object[] { "PST", "BIN" });
            formatBox.SelectedIndex = 0;
            destinationBox = new TextBox { Name = "destinationBox", Left = 120, Top = 44, Width = 260 };
            var browseButton = new Button { Name = "browseButton", Text = "Browse...", Left = 390, Top = 43 };
            browseButton.Click += OnBrowseClick;
            viewList = new FastObjectListView { Name = "viewList", Left = 12, Top = 76, Width = 453, Height = 120 };
            viewList.Columns.AddRange(new ColumnHeader[]
            {
                new OLVColumn { Text = "View", AspectName = "foldername", Width = 330 },
                new OLVColumn { Text = "Entries", AspectName = "record", Width = 100 }
            });
            progressBar = new ProgressBar { Name = "progressBar", Left = 12, Top = 204, Width = 453 };
            statusLabel = new Label { Name = "statusLabel", Left = 12, Top = 234, Width = 453 };
            startButton = new Button { Name = "startButton", Text = "Export", Left = 390, Top = 259 };
            startButton.Click += OnStartClick;
            Controls.AddRange(new Control[]
            {
                new Label { Text = "Save as", Left = 12, Top = 15, Width = 100 }, formatBox,
                new Label { Text = "Destination", Left = 12, Top = 47, Width = 100 }, destinationBox, browseButton,
                viewList, progressBar, statusLabel, startButton
            });
            ClientSize = new System.Drawing.Size(480, 295);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Text = "Export";
        }
    }
}
