using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aspose.Email.Mime;
using Aspose.Email.Outlook;
using Microsoft.Isam.Esent.Interop;

namespace EmailRecoverySoftware
{
    /// <summary>Exports the checked mail files of an MBOX folder.</summary>
    public class ExportMboxData : ExportOptionsBase
    {
        protected override IEnumerable<MapiMessage> ReadMessages(clsFolderList folder)
        {
            string path = MailFolderReader.NodePath(folder.TreeNode);
            if (!File.Exists(path))
            {
                return Enumerable.Empty<MapiMessage>();
            }
            return MailFolderReader.SplitMailFile(path).Select(m => MapiMessage.FromMailMessage(MailMessage.Load(new MemoryStream(m))));
        }
    }

    /// <summary>Exports the .eml files of the checked folders.</summary>
    public class ExportEMLData : ExportOptionsBase
    {
        protected override IEnumerable<MapiMessage> ReadMessages(clsFolderList folder)
        {
            foreach (string file in Directory.GetFiles(MailFolderReader.NodePath(folder.TreeNode), "*.eml").OrderBy(f => f))
            {
                using (var stream = File.OpenRead(file))
                {
                    yield return MapiMessage.FromMailMessage(MailMessage.Load(stream));
                }
            }
        }
    }

    /// <summary>Exports the .msg files of the checked folders.</summary>
    public class ExportMSGOptions : ExportOptionsBase
    {
        protected override IEnumerable<MapiMessage> ReadMessages(clsFolderList folder)
        {
            return Directory.GetFiles(MailFolderReader.NodePath(folder.TreeNode), "*.msg").OrderBy(f => f).Select(MapiMessage.FromFile);
        }
    }

    /// <summary>Exports the checked folders of an OST or PST store.</summary>
    public class SaveostpstOptions : ExportOptionsBase
    {
        public string SourceOSTPath;

        /// <summary>A checked folder's messages, read from the store at SourceOSTPath; type holds its path in the store.</summary>
        protected override IEnumerable<MapiMessage> ReadMessages(clsFolderList folder)
        {
            using (var store = Aspose.Email.Outlook.Pst.PersonalStorage.FromFile(SourceOSTPath))
            {
                var storeFolder = MailFolderReader.FindStoreFolder(store.RootFolder, folder.type);
                foreach (var info in storeFolder == null ? new Aspose.Email.Outlook.Pst.MessageInfoCollection() : storeFolder.GetContents())
                {
                    yield return store.ExtractMessage(info);
                }
            }
        }
    }

    /// <summary>Exports the checked folders of an Exchange database through the session it is handed.</summary>
    public class SaveMailbox : ExportOptionsBase
    {
        public Dictionary<string, string> AllMailBoxDetails;
        public string EDBFilePath;
        public int exchangeVersion;
        public JET_SESID ExVeddbSession;
        public JET_SESID ExVeddbSessid;
        public JET_INSTANCE ExVeddbInstance;
        public JET_DBID ExVeddbDbid;
        public string ExVedsAppData;
        public JET_SESID session;
        public Hashtable HashListOfTables;
        public bool MailBoxRecovery;
        public List<string> LstSpecialCharaters;
        public List<ExMailBoxTableList> AllTableList;
        public string AttachmentTableName20032007;
        public bool ispubdb;
        public List<ExMailBoxFolderTreeClass> AllMailboxFolderTreeList;

        /// <summary>The folders of the database are the checked ones of its tree; the store is named after the database.</summary>
        protected override void OnLoad(EventArgs e)
        {
            FolderList = AllMailboxFolderTreeList.Select(f => new clsFolderList { TreeNode = f.FolderTreeNode, type = f.MailboxNumber + ":" + f.FolderId }).ToList();
            DestinationStoreName = Path.GetFileNameWithoutExtension(EDBFilePath);
            base.OnLoad(e);
        }

        /// <summary>A folder's messages, read through the session the dialog is handed; type holds "mailbox:folder".</summary>
        protected override IEnumerable<MapiMessage> ReadMessages(clsFolderList folder)
        {
            string[] ids = folder.type.Split(':');
            return EmailRecoverySoftware.ReadEdbMessages(session, ExVeddbDbid, ids[0], r => (string)r["FolderId"] == ids[1]);
        }
    }
}
