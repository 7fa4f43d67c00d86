using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EmailRecoverySoftware
{
    /// <summary>The product as the program's settings describe it.</summary>
    public class Product
    {
        public string pd_title;
        public string pd_version;
        public string pd_support_url;
        public string pd_helpurl;
        public string pd_buyurl;
        public string pd_about_url;
    }

    /// <summary>An activated licence: the file limit of each source kind.</summary>
    public class Lisense
    {
        public string fileSupportEDB;
        public string fileSupportOST;
        public string fileSupportPST;
        public string fileSupportNSF;
        public string fileSupportMBOX;
        public string fileSupportMSG;
        public string fileSupportEML;
    }

    public class ExMyObjectTable
    {
        public string Id;
        public string Name;
        public string ObjidTable;
        public string TemplateTable;
    }

    public class ExMailBoxTableList
    {
        public string TableName;
        public List<ExMailBoxTableColumnList> ColumnNameList;
    }

    public class ExMailBoxTableColumnList
    {
        public string ColumnName;
    }

    /// <summary>A node of the tree that stands for a folder or a mail file.</summary>
    public class clsFolderList
    {
        public TreeNode TreeNode;
        public string type;
    }

    /// <summary>A Notes view: its name, entry count, path in the tree and kind.</summary>
    public class FolderList
    {
        public string foldername;
        public int record;
        public string folderpath;
        public string type;
    }

    public class ListOfFolder
    {
        private readonly List<FolderList> folders = new List<FolderList>();

        public int Count
        {
            get { return folders.Count; }
        }

        public void Add(FolderList folder)
        {
            folders.Add(folder);
        }

        public FolderList Retrieve(int index)
        {
            return folders[index];
        }
    }

    /// <summary>A folder of an Exchange database: its node, class, name, mailbox and id, and its headers once read.</summary>
    public class ExMailBoxFolderTreeClass
    {
        public TreeNode FolderTreeNode;
        public string CLSTYPE;
        public string FOLDER_NAME;
        public string MailboxNumber;
        public string FolderId;
        public List<ExMailHeaderClass> MessageHeaderList;
    }

    /// <summary>One message row of the list: what the list shows and what the view shows.</summary>
    public class ExMailHeaderClass
    {
        public string szFrom = string.Empty;
        public string szSubject = string.Empty;
        public string szTO = string.Empty;
        public string szDate = string.Empty;
        public string szMessageId = string.Empty;
        public List<ExMessageAttachment> Attachment;
    }

    public class ExMessageAttachment
    {
        public string FileName;
        public string FilePath;
    }

    /// <summary>A message of an MBOX, EML or MSG folder: the file it is in and, for a mail file, its place there.</summary>
    public class clsMessageHeader : ExMailHeaderClass
    {
        public string FilePath;
        public int MessageIndex;
    }

    /// <summary>A document of a Notes view, as the message list shows it.</summary>
    public class MailLinkList : ExMailHeaderClass
    {
        public Domino.NotesDocument Document;
    }

    public class AttachmentList
    {
        public string fileName;
        public string filepath;
    }
}
