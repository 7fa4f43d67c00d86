using System.Drawing;
using System.Windows.Forms;
using Welbelix;

namespace EmailRecoverySoftware
{
    public partial class EmailRecoverySoftware
    {
        private System.ComponentModel.IContainer components;
        private MenuStrip menuStrip;
        private ToolStrip toolStrip;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel statusLabel;
        private ToolStripProgressBar progressBar;
        private SplitContainer mainSplit;
        private SplitContainer listSplit;
        private TreeView folderTreeView;
        private ImageList folderImages;
        private FastObjectListView messageList;
        private TextBox fromText;
        private TextBox toText;
        private TextBox subjectText;
        private TextBox infoText;
        private WebBrowser mailBrowser;
        private ListView detailList;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            menuStrip = new MenuStrip();
            toolStrip = new ToolStrip();
            statusStrip = new StatusStrip();
            statusLabel = new ToolStripStatusLabel();
            progressBar = new ToolStripProgressBar();
            mainSplit = new SplitContainer();
            listSplit = new SplitContainer();
            folderTreeView = new TreeView();
            folderImages = new ImageList(components);
            messageList = new FastObjectListView();
            fromText = new TextBox();
            toText = new TextBox();
            subjectText = new TextBox();
            infoText = new TextBox();
            mailBrowser = new WebBrowser();
            detailList = new ListView();
            SuspendLayout();
            // 
            // menuStrip: every command of the window
            // 
            var fileMenu = new ToolStripMenuItem("&File");
            fileMenu.DropDownItems.Add(new ToolStripMenuItem("&Open...", null, ShowBrowseLoadDialog) { Name = "openMenuItem" });
            fileMenu.DropDownItems.Add(new ToolStripMenuItem("&Refresh", null, OnRefreshClick) { Name = "refreshMenuItem" });
            fileMenu.DropDownItems.Add(new ToolStripMenuItem("&Export...", null, OnExportClick) { Name = "exportMenuItem" });
            fileMenu.DropDownItems.Add(new ToolStripMenuItem("&Save...", null, OnSaveMenuItemClick) { Name = "saveMenuItem" });
            fileMenu.DropDownItems.Add(new ToolStripSeparator());
            fileMenu.DropDownItems.Add(new ToolStripMenuItem("E&xit", null, OnExitMenuClick) { Name = "exitMenuItem" });
            var helpMenu = new ToolStripMenuItem("&Help");
            helpMenu.DropDownItems.Add(new ToolStripMenuItem("&Help", null, OnHelpLinkClick) { Name = "helpMenuItem" });
            helpMenu.DropDownItems.Add(new ToolStripMenuItem("&Support", null, OnSupportLinkClick) { Name = "supportMenuItem" });
            helpMenu.DropDownItems.Add(new ToolStripMenuItem("&Buy", null, OnBuyLinkClick) { Name = "buyMenuItem" });
            helpMenu.DropDownItems.Add(new ToolStripMenuItem("&Activate...", null, OnActivateMenuClick) { Name = "activateMenuItem" });
            helpMenu.DropDownItems.Add(new ToolStripSeparator());
            helpMenu.DropDownItems.Add(new ToolStripMenuItem("About / &Register...", null, OnRegisterMenuClick) { Name = "registerMenuItem" });
            helpMenu.DropDownItems.Add(new ToolStripMenuItem("About on the &web", null, OnAboutLinkClick) { Name = "aboutLinkMenuItem" });
            menuStrip.Items.AddRange(new ToolStripItem[] { fileMenu, helpMenu });
            // 
            // toolStrip
            // 
            toolStrip.Items.Add(new ToolStripButton("Quit", null, OnQuitButtonClick) { Name = "quitButton" });
            // 
            // statusStrip
            // 
            progressBar.Visible = false;
            progressBar.Style = ProgressBarStyle.Marquee;
            statusStrip.Items.AddRange(new ToolStripItem[] { statusLabel, progressBar });
            // 
            // folderTreeView: the folder tree; the code uses image indexes 0 to 14
            // 
            for (int i = 0; i < 15; i++)
            {
                folderImages.Images.Add(new Bitmap(16, 16));
            }
            folderTreeView.CheckBoxes = true;
            folderTreeView.Dock = DockStyle.Fill;
            folderTreeView.HideSelection = false;
            folderTreeView.ImageList = folderImages;
            folderTreeView.Name = "folderTreeView";
            folderTreeView.AfterSelect += OnFolderSelected;
            // 
            // messageList
            // 
            messageList.Columns.AddRange(new ColumnHeader[]
            {
                new OLVColumn { Text = "From", AspectName = "szFrom", Width = 160 },
                new OLVColumn { Text = "Subject", AspectName = "szSubject", Width = 220 },
                new OLVColumn { Text = "To", AspectName = "szTO", Width = 160 },
                new OLVColumn { Text = "Date", AspectName = "szDate", Width = 130 },
                new OLVColumn { Text = "Message Id", AspectName = "szMessageId", Width = 160 }
            });
            messageList.Dock = DockStyle.Fill;
            messageList.MultiSelect = false;
            messageList.Name = "messageList";
            messageList.SelectedIndexChanged += OnMessageSelected;
            // 
            // message view: header boxes, body and attachments
            // 
            foreach (var box in new[] { fromText, toText, subjectText, infoText })
            {
                box.Dock = DockStyle.Top;
                box.ReadOnly = true;
            }
            fromText.Name = "fromText";
            toText.Name = "toText";
            subjectText.Name = "subjectText";
            infoText.Name = "infoText";
            mailBrowser.Dock = DockStyle.Fill;
            mailBrowser.Name = "mailBrowser";
            detailList.Dock = DockStyle.Bottom;
            detailList.Height = 60;
            detailList.Name = "detailList";
            detailList.SmallImageList = fileIcons.ImageList;
            detailList.View = View.List;
            // 
            // layout
            // 
            listSplit.Dock = DockStyle.Fill;
            listSplit.Orientation = Orientation.Horizontal;
            listSplit.Panel1.Controls.Add(messageList);
            listSplit.Panel2.Controls.AddRange(new Control[] { mailBrowser, detailList, infoText, subjectText, toText, fromText });
            mainSplit.Dock = DockStyle.Fill;
            mainSplit.Panel1.Controls.Add(folderTreeView);
            mainSplit.Panel2.Controls.Add(listSplit);
            // 
            // EmailRecoverySoftware
            // 
            ClientSize = new Size(1000, 680);
            Controls.Add(mainSplit);
            Controls.Add(toolStrip);
            Controls.Add(menuStrip);
            Controls.Add(statusStrip);
            MainMenuStrip = menuStrip;
            Name = "EmailRecoverySoftware";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
