/*
 * Builds the folder tree in the window from one of two sources: a directory on disk, or a Notes
 * database opened through the Domino COM classes. For a directory, LoadRootFolder adds a root
 * node, PopulateRoot hangs the root's own mail files under it, and PopulateFolderTreeView recurses
 * through subfolders, using IsMailFile to pick which files become nodes. Disk nodes are also
 * recorded in folderList with a type string. For a database, LoadNotesDatabase sorts every view
 * into defaultFolders, unknownFolders or otherFolders, then gives each path to AddPathToTree,
 * which creates only the nodes still missing. Every tree or progress-bar change goes through
 * Invoke when the caller is not on the UI thread.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using System.IO;
using System.Management;
using Domino;

#endregion

#pragma warning disable 0108

namespace EmailRecoverySoftware
{
    public partial class EmailRecoverySoftware : Form
    {
        #region File recovery functions

        /// <summary>
        /// Shows mboxFolderPath as a one-node root and fills it from disk. Nothing is added when
        /// the directory does not exist, but the progress bar is still reset to zero.
        /// </summary>
        private void LoadRootFolder()
        {
            // Stays null when the directory is missing, which is why both expand calls below test
            // it.
            TreeNode theNode = null;
            if (System.IO.Directory.Exists(mboxFolderPath))
            {
                // Invoke blocks until the delegate has run on the UI thread, so theNode is already
                // set when PopulateRoot receives it on the next lines.
                if (folderTreeView.InvokeRequired)
                {
                    folderTreeView.Invoke((MethodInvoker)delegate {
                        theNode = folderTreeView.Nodes.Add(mboxFolderPath);
                    });
                }
                else
                {
                    theNode = folderTreeView.Nodes.Add(mboxFolderPath);
                }
                try
                {
                    // Any exception from the reset or the recursive walk stops the load and is
                    // shown as a message box, but the expand step below still runs.
                    ResetFolderList();
                    PopulateRoot(mboxFolderPath, theNode);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }
            }

            // Runs whether or not the load succeeded, so the bar is always left at zero.
            if (folderTreeView.InvokeRequired)
            {
                folderTreeView.Invoke((MethodInvoker)delegate {
                    progressBar.Value = 0;
                    if (theNode != null) theNode.Expand();
                });
            }
            else
            {
                progressBar.Value = 0;
                if (theNode != null) theNode.Expand();
            }
        }//end LoadRootFolder

        /// <summary>
        /// Registers the root node in folderList without setting a type. It then adds the chosen
        /// folder's own mail files, walks its subfolders and selects the root. An exception at any
        /// step stops the rest and is shown to the user.
        /// </summary>
        private void PopulateRoot(string fpath, TreeNode node)
        {
            try
            {
                clsFolderList tmp = new clsFolderList();
                tmp.TreeNode = node;
                folderList.Add(tmp);

                // The chosen folder's own mail files hang under the root, as a subfolder's hang
                // under its node.
                foreach (System.IO.FileInfo theFile in new System.IO.DirectoryInfo(fpath).GetFiles())
                {
                    // IsMailFile opens and reads each file, so every file in the folder is
                    // scanned, not only those with a given extension.
                    if (IsMailFile(theFile.FullName))
                    {
                        MethodInvoker addFile = delegate
                        {
                            clsFolderList temp1 = new clsFolderList();
                            // The node's key and text are both the file name, and image index 14
                            // is used as both the normal and the selected image. The same form is
                            // used for files found in subfolders.
                            temp1.TreeNode = node.Nodes.Add(theFile.Name, theFile.Name, 14, 14);
                            temp1.type = "folder.nsf";
                            folderList.Add(temp1);
                        };
                        if (folderTreeView.InvokeRequired)
                        {
                            folderTreeView.Invoke(addFile);
                        }
                        else
                        {
                            addFile();
                        }
                    }
                }

                //start the population
                PopulateFolderTreeView(fpath, node);

                // Expanding and selecting happen after the whole subtree is built, so the full
                // hierarchy is visible under the root when the walk ends.
                if (folderTreeView.InvokeRequired)
                {
                    folderTreeView.Invoke((MethodInvoker)delegate {
                        if (node != null)
                        {
                            node.Expand();
                            folderTreeView.SelectedNode = node;
                        }
                    });
                }
                else if (node != null)
                {
                    node.Expand();
                    folderTreeView.SelectedNode = node;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }// end PopulateRoot
                
        /// <summary>
        /// This routine populates the folder tree view from the file system
        /// </summary>
        /// <param name="directoryValue"></param>
        /// <param name="parentNode"></param>
        public void PopulateFolderTreeView(string directoryValue, TreeNode parentNode)
        {
            // Adds one node per subdirectory of directoryValue under parentNode, adds that
            // subdirectory's mail files as its children, then recurses into it. This makes a
            // depth-first copy of the folder structure.
            try
            {
                // An UnauthorizedAccessException here is caught at the bottom of the method and
                // becomes an "Access Denied" child. Other exceptions go to the caller:
                // PopulateRoot's handler, or, inside the recursion, the message box around the
                // recursive call.
                string[] directoryArray = Directory.GetDirectories(directoryValue);
                if (directoryArray.Length != 0)
                {
                    foreach (string directory in directoryArray)
                    {
                        try
                        {
                            // Takes the text after the last directory separator, e.g. "C:\mail\Archive"
                            // gives "Archive". If there is no separator, LastIndexOf returns -1
                            // and the whole string is kept.
                            String name = directory.Substring(directory.LastIndexOf(Path.DirectorySeparatorChar) + 1, directory.Length - directory.LastIndexOf(Path.DirectorySeparatorChar) - 1);
                            // The node is built off the tree and attached by Invoke below. Its
                            // type entry goes into folderList before it is attached.
                            TreeNode myNode = new TreeNode(name);
                            myNode.ImageIndex = 0;
                            myNode.StateImageIndex = 0;
                            myNode.SelectedImageIndex = 0;
                            clsFolderList temp = new clsFolderList();
                            temp.TreeNode = myNode;
                            // Directory nodes get this type string; mail-file nodes get
                            // "folder.nsf".
                            temp.type = "vndts.folder.nsf";
                            folderList.Add(temp);

                            // The directory node is attached before its files are scanned, so file
                            // nodes always have a parent in the tree.
                            if (folderTreeView.InvokeRequired)
                            {
                                folderTreeView.Invoke((MethodInvoker)delegate {
                                    parentNode.Nodes.Add(myNode);
                                });
                            }
                            else
                            {
                                parentNode.Nodes.Add(myNode);
                            }

                            //add any files now, like nsf files to the treeviewnodenode
                            System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(directory);
                            // An UnauthorizedAccessException from GetFiles is caught by the
                            // handler below, so the directory keeps its node and also gets an
                            // "Access Denied" sibling under the same parent.
                            foreach (System.IO.FileInfo theFile in dir.GetFiles())
                            {
                                if (IsMailFile(theFile.FullName))
                                {
                                    if (folderTreeView.InvokeRequired)
                                    {
                                        folderTreeView.Invoke((MethodInvoker)delegate
                                        {
                                            TreeNode childNode = myNode.Nodes.Add(theFile.Name, theFile.Name, 14, 14);
                                            clsFolderList temp1 = new clsFolderList();
                                            temp1.TreeNode = childNode;
                                            temp1.type = "folder.nsf";
                                            folderList.Add(temp1);
                                        });
                                    }
                                    else
                                    {
                                        TreeNode childNode = myNode.Nodes.Add(theFile.Name, theFile.Name, 14, 14);
                                        clsFolderList temp1 = new clsFolderList();
                                        temp1.TreeNode = childNode;
                                        temp1.type = "folder.nsf";
                                        folderList.Add(temp1);
                                    }
                                    
                                }//end IsMailFile
                            }//end of foreach File

                            // This catch shows failures from deeper levels as a message box, and
                            // the loop goes on with the next sibling directory.
                            try
                            {
                                PopulateFolderTreeView(directory, myNode);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                            }

                        }//end try
                        catch (UnauthorizedAccessException e)
                        {
                            // A folder that cannot be read gets an "Access Denied" placeholder
                            // child instead of its contents, added on the UI thread.
                            if (folderTreeView.InvokeRequired)
                            {
                                folderTreeView.Invoke((MethodInvoker)delegate { parentNode.Nodes.Add("Access Denied"); });
                            }
                            else
                            {
                                parentNode.Nodes.Add("Access Denied");
                            }
                        }
                                             

                    }//end foreach string directory
                }//end if directory array exists
            }//end try
            catch (UnauthorizedAccessException e)
            {
                // Reached when directoryValue itself cannot be listed. The placeholder then stands
                // in for all of its subfolders.
                if (folderTreeView.InvokeRequired)
                {
                    folderTreeView.Invoke((MethodInvoker)delegate { parentNode.Nodes.Add("Access Denied"); });
                }
                else
                {
                    parentNode.Nodes.Add("Access Denied");
                }
            }
        }//end PopulateFolderTreeView 
        
        /// <summary>
        /// This routine finds out if a line of the file starts with the note marker
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private bool IsMailFile(string fileName)
        {
            // Counts a file as mail when any line begins with the four characters "NOTE" and has
            // at least one more character after them. A file is read to its end when no line
            // matches.
            try
            {
                using (System.IO.StreamReader file = File.OpenText(fileName))
                if (file != null)
                {
                    // Reading stops at the first matching line, so a match near the top saves
                    // reading the rest of the file.
                    while (file.EndOfStream == false)
                    {
                        string s = file.ReadLine();
                        // The check needs a length of at least 5, so a line that is exactly "NOTE"
                        // is not a match.
                        if (s.Length > 4)
                        {
                            if (s.Substring(0, 4) == "NOTE")
                            {
                                file.Close();
                                return true;
                            }
                        }//end if s.Length
                    } //end while
                    file.Close();
                    return false;
                }//end if file null
                else
                {
                    return false;
                }
            }//end try
            catch (Exception ex)
            {
                // Any failure to open or read the file, such as a locked or unreadable file,
                // reports the file as not mail, so the tree walk goes on.
                return false;
            }
        }//end of IsMailFile
                
        /// <summary>
        /// This function goes through the open database and gets a list of the folders so the folder picker has only actual Notes
        /// Folders to pick
        /// </summary>
        /// <param name="databasePath"></param>
        private void LoadNotesDatabase(String databasePath)
        {
            // Opens the database at databasePath and sorts each view by name into one of three
            // lists. It then builds the tree from those lists and expands it. Any exception
            // outside the per-view handler is swallowed, but the expand step below still runs.
            try
            {
                //create an instance of session
                notesSession = new Domino.NotesSessionClass();
                //init it
                notesSession.Initialize("");

                // Turns off MIME conversion for this session before the database is opened.
                notesSession.ConvertMime = false;

                //create a database object
                notesDatabase = notesSession.GetDatabase("", databasePath, false);
                // New lists are made on each call, so views from a database loaded earlier do not
                // carry over.
                defaultFolders = new ListOfFolder();
                unknownFolders = new ListOfFolder();
                otherFolders = new ListOfFolder();
                //if database is good then we can open the view
                if (notesDatabase != null)
                {
                    // The views come back as a COM object array and are cast here before the loop.
                    object[] views = notesDatabase.Views as object[];
                    Int32 i = 0;
                    foreach (object element in views)
                    {
                        i++;
                        // The progress value climbs 1 to 99; the 100th view makes i 100, which is
                        // reset to 0. The bar therefore cycles through 0 to 99 and never goes
                        // above it.
                        if (i > 99) { i = 0; }//reset the counter for the progress bar.

                        // The tree is cleared once per view, so every earlier node is gone before
                        // the lists are turned into nodes below.
                        if (folderTreeView.InvokeRequired)
                        {
                            // this is worker thread
                            folderTreeView.Invoke((MethodInvoker)delegate
                            {
                                // runs on UI thread
                                progressBar.Value = i;
                                folderTreeView.Nodes.Clear();
                            });
                        }
                        else
                        {
                            progressBar.Value = i;
                            folderTreeView.Nodes.Clear();
                        }
                        
                        try
                        {
                            // A failure while reading one view is shown as a message box, and the
                            // loop moves on to the next view.
                            Domino.NotesView v = element as Domino.NotesView;
                            string namestr = v.Name;
                            currentFolder = new FolderList();
                            currentFolder.foldername = v.Name;
                            // The order of the tests matters. The ten named system views have no
                            // backslash, so they must be tested before the no-backslash branch, or
                            // they would land in unknownFolders. Every stored path gets a leading
                            // backslash; for example "($Inbox)\Sent" becomes "\($Inbox)\Sent".
                            currentFolder.record = v.EntryCount;
                            //this test is for top level views
                            if (namestr == "($Drafts)" ||
                                namestr == "($Inbox)" ||
                                namestr == "($All)" ||
                                namestr == "($Sent)" ||
                                namestr == "($Calendar)" ||
                                namestr == "($ToDo)" ||
                                namestr == "($Sent to Others_View)" ||
                                namestr == "($Trash)" ||
                                namestr == "(Group Calendar)" ||
                                namestr == "(Hidden Message Search Tree With Forms)")
                            {
                                namestr = "\\" + namestr;
                                currentFolder.folderpath = namestr;
                                currentFolder.type = "tlitem";
                                defaultFolders.Add(currentFolder);
                            }//end if namestr
                            else if (namestr.IndexOf("\\") == -1)
                            {
                                //this test is for direct views, which were directly attached to the root, and nothing else
                                currentFolder.type = "tl";
                                // Any other view name without a backslash hangs directly off the
                                // root as an unknown folder.
                                namestr = "\\" + namestr;
                                currentFolder.folderpath = namestr;
                                unknownFolders.Add(currentFolder);
                            }
                            else if (namestr == "($Drafts)\\$All" ||
                                            namestr == "($Inbox)\\$All" ||
                                            namestr == "($Inbox)\\Drafts" ||
                                            namestr == "($Inbox)\\Follow Up" ||
                                            namestr == "($Inbox)\\Group Calendar" ||
                                            namestr == "($Inbox)\\Sent" ||
                                            namestr == "($Inbox)\\To Do" ||
                                            namestr == "($Inbox)\\Trash" ||
                                            namestr == "($Inbox)\\Categories" ||
                                            namestr == "($Inbox)\\By Category" ||
                                            namestr == "($Inbox)\\($Drafts)" ||
                                            namestr == "($Inbox)\\($Inbox)")
                            {
                                // These nested system views contain a backslash, so they reach
                                // this test and are listed with the default folders.
                                namestr = "\\" + namestr;
                                currentFolder.folderpath = namestr;
                                currentFolder.type = "tlitem";
                                defaultFolders.Add(currentFolder);
                            }
                            else
                            {
                                // Every other nested view goes to otherFolders. Only those whose
                                // path contains "Trash." reach the tree later.
                                currentFolder.type = "tl";
                                namestr = "\\" + namestr;
                                currentFolder.folderpath = namestr;
                                otherFolders.Add(currentFolder);
                            }
                        }//end try
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Problem connecting to database on this server, it may be down!");
                }

                // These three tokens are removed before a path is split. For example
                // "\($Inbox)\Sent" becomes "\\Sent", which splits into "", "" and "Sent", so Sent
                // ends up two blank-named levels below the root.
                for (int i1 = 0; i1 < defaultFolders.Count; i1++)
                {
                    FolderList record = defaultFolders.Retrieve(i1);
                    string str = record.folderpath;
                    str = str.Replace("($Drafts)", "");
                    str = str.Replace("($Inbox)", "");
                    str = str.Replace("($Sent)", "");
                    AddPathToTree(this.folderTreeView, str, '\\');
                }
                for (int i1 = 0; i1 < unknownFolders.Count; i1++)
                {
                    FolderList record = unknownFolders.Retrieve(i1);
                    string str = record.folderpath;
                    str = str.Replace("($Drafts)", "");
                    str = str.Replace("($Inbox)", "");
                    str = str.Replace("($Sent)", "");
                    AddPathToTree(this.folderTreeView, str, '\\');
                }
                //and populate the top level trash folder folders
                for (int i1 = 0; i1 < otherFolders.Count; i1++)
                {
                    // Other folders go into the tree only when the text "Trash." appears in the
                    // path, and that text is removed first. For example "\A\Trash.B" is added as
                    // "\A\B".
                    FolderList record = otherFolders.Retrieve(i1);
                    string str = record.folderpath;
                    str = str.Replace("($Drafts)", "");
                    str = str.Replace("($Inbox)", "");
                    str = str.Replace("($Sent)", "");

                    if (str.IndexOf("Trash.") != -1)
                    {
                        str = str.Replace("Trash.", "");
                        AddPathToTree(this.folderTreeView, str, '\\');
                    }
                }

            }//end try
            catch 
            {

            }
            // Runs after the swallowed catch as well, so the tree is expanded even when loading
            // failed partway.
            if (folderTreeView.InvokeRequired)
            {
                // this is worker thread
                folderTreeView.Invoke(new MethodInvoker(ExpandFolderTree));
            }
            else
            {
                folderTreeView.ExpandAll();
            }

        }//end of LoadNotesDatabase

        /// <summary>
        /// Walks path one segment at a time and keeps the node for the part seen so far. Each
        /// node's key is the accumulated path with a trailing separator. For example "\($Trash)"
        /// gives keys "\" (blank text) and "\($Trash)\", so every path shares one blank-named root
        /// node.
        /// </summary>
        private void AddPathToTree(TreeView treeView, string path, char separator)
        {
            TreeNode lastNode = null;
            TreeNode[] treeNode;
            int imageIndex = 0;
            string subPathAgg;
            subPathAgg = string.Empty;
            // A leading separator makes the first segment empty, so the first node created has
            // blank text.
            foreach (string subPath in path.Split(separator))
            {
                subPathAgg += subPath + separator;
                // The search covers the whole tree. Because a key holds the full path down to that
                // level, a match is the node for this exact path, so repeated paths reuse their
                // nodes and are not duplicated.
                treeNode = treeView.Nodes.Find(subPathAgg, true);

                // Only a missing node needs an icon. An existing node keeps the image it got when
                // it was created.
                if (treeNode.Length == 0)
                {
                    // The icon is chosen from this segment's own text alone, not from the full
                    // path; for example "(Deleted Mail)" gets image 5.
                    switch (subPath)
                    {
                        case "($Drafts)":
                            imageIndex = 0;
                            break;
                        case "(Deleted Mail)":
                            imageIndex = 5;
                            break;
                        case "$$ScratchAB-AF-DA":
                            imageIndex = 12;
                            break;
                        case "(Group Calendar)":
                            imageIndex = 3;
                            break;
                        case "(Hidden Message Search Tree With Forms)":
                            imageIndex = 8;
                            break;
                        case "mail":
                            imageIndex = 2;
                            break;
                        case "(Registrations)":
                            imageIndex = 10;
                            break;
                        case "($Trash)":
                            imageIndex = 6;
                            break;
                        case "(ToDo)":
                            imageIndex = 4;
                            break;
                        case "(Todo)":
                            imageIndex = 3;
                            break;
                        case "($Sent)":
                            imageIndex = 0;
                            break;
                        case "($To Do)":
                            imageIndex = 3;
                            break;
                        case "Forms":
                            imageIndex = 3;
                            break;
                        case "($Inbox)":
                            imageIndex = 0;
                            break;
                        case "($Calendar)":
                            imageIndex = 0;
                            break;
                        case "($Sent to Others_View)":
                            imageIndex = 0;
                            break;
                        case "($WorkingReplies)":
                            imageIndex = 7;
                            break;
                        default:
                            imageIndex = 0;
                            // The match is case-sensitive, so only these two spellings are
                            // covered; for example "Old Archives" gets image 7 and "ARCHIVES" gets
                            // 0.
                            if (subPath.Contains("Archives") || subPath.Contains("archives") )
                            {
                                imageIndex = 7;
                            }

                            break;
                    }//end switch

                    // Invoke waits for the delegate to finish, so lastNode is already updated
                    // before the next segment is handled.
                    if (folderTreeView.InvokeRequired)
                    {
                        folderTreeView.Invoke((MethodInvoker)delegate {
                            if (lastNode == null)
                            {
                                lastNode = treeView.Nodes.Add(subPathAgg, subPath, imageIndex, imageIndex);
                            }
                            else
                            {
                                lastNode = lastNode.Nodes.Add(subPathAgg, subPath, imageIndex, imageIndex);
                            }
                        });
                    }
                    else if (lastNode == null)
                    {
                        lastNode = treeView.Nodes.Add(subPathAgg, subPath, imageIndex, imageIndex);
                    }
                    else
                    {
                        lastNode = lastNode.Nodes.Add(subPathAgg, subPath, imageIndex, imageIndex);
                    }
                }//end if treenode.length == 0
                else
                {
                    // When the node exists, the walk moves into it so the next segment is added
                    // beneath it.
                    lastNode = treeNode[0];
                }//end else
            }//end foreach
            lastNode = null;
        }//end AddPathToTree
        
        #endregion

    }
}
