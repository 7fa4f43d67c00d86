using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Aspose.Email.Outlook.Pst;

namespace EmailRecoverySoftware
{
    /// <summary>Reading shared by the form's message list and the export dialogs of MBOX, EML and MSG folders.</summary>
    internal static class MailFolderReader
    {
        /// <summary>The file or folder a node of the tree stands for: the root holds the chosen path.</summary>
        public static string NodePath(TreeNode node)
        {
            return node.FullPath.Replace(node.TreeView.PathSeparator, Path.DirectorySeparatorChar.ToString());
        }

        /// <summary>The folder of a store whose full path is given, searched from folder down; null where there is none.</summary>
        public static FolderInfo FindStoreFolder(FolderInfo folder, string fullPath)
        {
            foreach (FolderInfo sub in folder.GetSubFolders())
            {
                FolderInfo found = sub.RetrieveFullPath() == fullPath ? sub : FindStoreFolder(sub, fullPath);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The messages of a mail file, one after another, each starting after a line that begins
        /// with the "NOTE" marker IsMailFile looks for (a line longer than four characters).
        /// Text before the first marker belongs to no message.
        /// </summary>
        public static List<byte[]> SplitMailFile(string path)
        {
            // Latin-1 maps each byte to one character, so the message bytes come back unchanged.
            Encoding bytes = Encoding.GetEncoding(28591);
            var messages = new List<byte[]>();
            StringBuilder current = null;
            foreach (string line in File.ReadAllLines(path, bytes))
            {
                if (line.Length > 4 && line.Substring(0, 4) == "NOTE")
                {
                    if (current != null)
                    {
                        messages.Add(bytes.GetBytes(current.ToString()));
                    }
                    current = new StringBuilder();
                }
                else if (current != null)
                {
                    current.Append(line).Append("\r\n");
                }
            }
            if (current != null)
            {
                messages.Add(bytes.GetBytes(current.ToString()));
            }
            return messages;
        }
    }
}
