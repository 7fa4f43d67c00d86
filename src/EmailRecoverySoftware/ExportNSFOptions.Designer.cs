using System.Windows.Forms;
using Welbelix;

namespace EmailRecoverySoftware
{
    public partial class ExportNSFOptions
    {
        private ComboBox formatBox;
        private TextBox destinationBox;
        private ProgressBar LHqDWHNEGE;
        private Label h9JDRQvtlW;
        private FastObjectListView XLZDjSuhQk;
        private Button startButton;

        private void InitializeComponent()
        {
            formatBox = new ComboBox { Name = "formatBox", DropDownStyle = ComboBoxStyle.DropDownList, Left = 120, Top = 12, Width = 120 };
            formatBox.Items.AddRange(new object[] { "PST", "BIN" });
            formatBox.SelectedIndex = 0;
            destinationBox = new TextBox { Name = "destinationBox", Left = 120, Top = 44, Width = 260 };
            var browseButton = new Button { Name = "browseButton", Text = "Browse...", Left = 390, Top = 43 };
            browseButton.Click += OnBrowseClick;
            XLZDjSuhQk = new FastObjectListView { Name = "XLZDjSuhQk", Left = 12, Top = 76, Width = 453, Height = 120 };
            XLZDjSuhQk.Columns.AddRange(new ColumnHeader[]
            {
                new OLVColumn { Text = "View", AspectName = "foldername", Width = 330 },
                new OLVColumn { Text = "Entries", AspectName = "record", Width = 100 }
            });
            LHqDWHNEGE = new ProgressBar { Name = "LHqDWHNEGE", Left = 12, Top = 204, Width = 453 };
            h9JDRQvtlW = new Label { Name = "h9JDRQvtlW", Left = 12, Top = 234, Width = 453 };
            startButton = new Button { Name = "startButton", Text = "Export", Left = 390, Top = 259 };
            startButton.Click += OnStartClick;
            Controls.AddRange(new Control[]
            {
                new Label { Text = "Save as", Left = 12, Top = 15, Width = 100 }, formatBox,
                new Label { Text = "Destination", Left = 12, Top = 47, Width = 100 }, destinationBox, browseButton,
                XLZDjSuhQk, LHqDWHNEGE, h9JDRQvtlW, startButton
            });
            ClientSize = new System.Drawing.Size(480, 295);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Text = "Export";
        }
    }
}
