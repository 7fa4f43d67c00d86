/*
 * Reads table and column names from an ESENT database into the shared allTables list and, for
 * Exchange versions 2003 and 2007, scans a catalog table to set attachmentTableName. It also runs
 * the background scan, which picks a loader by operationType, and builds a folder tree from a
 * directory on disk. LoadTableColumns calls LoadTableNames first and falls back to reading names
 * from a catalog table's Name column only when allTables is still empty. Tree and progress-bar
 * changes made from the worker thread go through Invoke, which blocks until the UI thread has run
 * them, so a node created there exists before the worker continues.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Isam.Esent.Interop;
using Welbelix;

namespace EmailRecoverySoftware
{
    public partial class EmailRecoverySoftware : Form
    {
        #region GetDataList

        #region OLK14_Mac_ExMyObjectTable
        /// <summary>
        /// Keeps catalog rows whose joined values mention "header.cpp" or a looked-up string, then
        /// takes the first "header.cpp" row's ObjidTable, finds the row whose Entryid equals it,
        /// and stores that row's Name in attachmentTableName.
        /// </summary>
        private void LoadObjectTables(JET_SESID session, JET_DBID dbid)
        {
            // Each index is its column's position among the four kept columns, which is also its
            // field position in the comma-joined row; a column that is never found leaves its
            // index at 0.
            int Entry = 0;
            int Id = 0;
            int Name = 0;
            int ObjidTable = 0;
            List<ExMyObjectTable> lst = new List<ExMyObjectTable>();
            // One reader per kept column, added in the same order that k counts, so the joined
            // values line up with the indexes above.
            List<Func<JET_SESID, JET_TABLEID, string>> valueUpdaters = new List<Func<JET_SESID, JET_TABLEID, string>>();

            // Counts only kept columns; skipped columns add no reader and no field.
            int k = 0;
            foreach (var column in Api.GetTableColumns(session, dbid, new String((char)46, 2) + '$' + (char)72 + 'y' + (char)61 + (char)63 + (char)118 + (char)36))
            {
                // Both readers start null on every pass, so the ?? below always builds a new
                // delegate, which captures this column's id and encoding.
                Func<JET_SESID, JET_TABLEID, string> GetdataString = null;
                Func<JET_SESID, JET_TABLEID, string> GetdataBytes = null;

                var columnid = column.Columnid;
                // The Unicode code page is UTF-16; every other code page is read as ASCII.
                var encoding = column.Cp == JET_CP.Unicode ? Encoding.Unicode : Encoding.ASCII;

                if (column.Name == "TemplateId" || column.Name == "Objid" || column.Name == "Entryid" || column.Name == "Name")
                {
                    if (column.Name == "Objid" || column.Name == "Entryid")
                    {
                        // Objid and Entryid are read as 32-bit integers and turned into text; a
                        // null value becomes an empty string through Convert.ToString.
                        valueUpdaters.Add(GetdataBytes ?? (GetdataBytes = (sessionid, tableid) => Convert.ToString(Api.RetrieveColumnAsInt32(sessionid, tableid, columnid))));
                    }
                    else
                    {
                        valueUpdaters.Add(GetdataString ?? (GetdataString = (sessionid, tableid) => Api.RetrieveColumnAsString(sessionid, tableid, columnid, encoding)));
                    }

                    if (column.Name == "TemplateId")
                    {
                        Entry = k;
                    }

                    if (column.Name == "Name")
                    {
                        Name = k;
                    }

                    if (column.Name == "Objid")
                    {
                        ObjidTable = k;
                    }

                    if (column.Name == "Entryid")
                    {
                        Id = k;
                    }

                    // Advances only for a kept column, keeping k equal to the count of readers
                    // added so far.
                    k++;
                }
            }

            try
            {
                using (var tableAll = new Table(session, dbid, new String((char)46, 2) + '$' + (char)72 + 'y' + (char)61 + (char)63 + (char)118 + (char)36, OpenTableGrbit.ReadOnly))
                {
                    // Marks the scan as sequential; it is reset once the loop ends.
                    Api.JetSetTableSequential(session, tableAll, SetTableSequentialGrbit.None);

                    Api.MoveBeforeFirst(session, tableAll);
                    // Reads the current row before moving, and stops when TryMoveNext reports
                    // there is no next row.
                    do
                    {
                        // A row whose read throws is skipped, and the loop goes on to the next
                        // row.
                        try
                        {
                            var values2 = valueUpdaters.Select(v => v(session, tableAll));
                            // With columns seen in the order Objid, Entryid, Name, TemplateId, a
                            // row joins to "12,34,Att,header.cpp", giving indexes ObjidTable 0, Id
                            // 1, Name 2, Entry 3.
                            var ss2 = string.Join(",", values2.ToArray());

                            if (!string.IsNullOrEmpty(ss2))
                            {
                                // The check runs on the whole joined line, so the match may come
                                // from any of the four columns.
                                if (ss2.Contains(StringHelpers.StringTable.WBvYS9Ip7h(204316)) || ss2.Contains("header.cpp"))
                                {
                                    var parseData = ss2.Split(',');
                                    // Requires at least four fields, one for each kept column.
                                    if (parseData.LongCount() > 3)
                                    {
                                        // Only rows with a non-empty TemplateId are stored.
                                        if (parseData[Entry] != "")
                                        {

                                            ExMyObjectTable E = new ExMyObjectTable();
                                            E.Id = parseData[Id];
                                            E.Name = parseData[Name];
                                            E.ObjidTable = parseData[ObjidTable];
                                            E.TemplateTable = parseData[Entry];
                                            lst.Add(E);

                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    while (Api.TryMoveNext(session, tableAll));
                    Api.JetResetTableSequential(session, tableAll, ResetTableSequentialGrbit.None);

                    // Only the first "header.cpp" entry is used; if none exists or no Id matches,
                    // attachmentTableName keeps its earlier value.
                    foreach (var l in lst)
                    {
                        if (l.TemplateTable == "header.cpp")
                        {
                            var TableID = l.ObjidTable;
                            foreach (var l2 in lst)
                            {
                                // Ids are compared as the text made from the Int32 values.
                                if (l2.Id == TableID)
                                {
                                    attachmentTableName = l2.Name;
                                    break;
                                }
                            }
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        #region OLK14_Windows_ExMailBoxTable
        /// <summary>
        /// Appends every table name in the database to allTables without clearing the list. When a
        /// name's prefix is "root" in any case, a single "ROOT.DATA" entry is added first.
        /// </summary>
        private void LoadTableNames(JET_SESID session, JET_DBID dbid)
        {
            bool isROOT = false;

            try
            {

                    #region ExTableList


                    var MyExTableList = Api.GetTableNames(session, dbid);
                    foreach (var l in MyExTableList)
                    {
                        string AcTableName = string.Empty;
                        // A dot at position 0 or no dot at all leaves the prefix empty, so such
                        // names never count as root tables.
                        var HasIndex = l.IndexOf('.');
                        if (HasIndex > 0)
                        {
                            // The prefix is the text before the dot.
                            AcTableName = l.Substring(0, HasIndex);
                        }

                        // For "Folders", "root.Msg", "ROOT.Att" the list gains Folders, ROOT.DATA,
                        // root.Msg, ROOT.Att; the flag stops a second ROOT.DATA entry.
                        if (!string.IsNullOrEmpty(AcTableName) && AcTableName.ToLower() == "root" && isROOT == false)
                        {
                            isROOT = true;
                            ExMailBoxTableList e = new ExMailBoxTableList();
                            e.TableName = "ROOT.DATA"; 
                          allTables.Add(e);
                        }
                        // Each real name is added as well, including the root ones.
                        ExMailBoxTableList e1 = new ExMailBoxTableList();
                        e1.TableName = l;
                        allTables.Add(e1);
                    }
                    #endregion

            }
            catch (Exception ex)
            {
                // Any error stops the scan; names added before it stay in allTables.
                MessageBox.Show(ex.ToString(), product.pd_title);
            }

        }
        #endregion

        #region OLK14_Windows_ExMailBoxTableColumnList

        /// <summary>
        /// Loads table names first, then, when Load is false, the column names of each table.
        /// Finally it runs the object-table scan for Exchange 2003 and 2007. Any error in this
        /// method is swallowed.
        /// </summary>
        private void LoadTableColumns(JET_SESID session, JET_DBID dbid, bool Load)
        {
            try
            {
                // Fills allTables, which decides below whether column lists come from real tables
                // or from the fallback catalog scan.
                LoadTableNames(session, dbid);

                // When Load is true, only names are gathered and no column lists are built.
                if (Load == false)
                {

                    if (allTables.Count > 0)
                    {
                        foreach (var j in allTables)
                        {


                            var AtableName = j.TableName;

                            List<ExMailBoxTableColumnList> _ExTableCColumnList = new List<ExMailBoxTableColumnList>();
                            try
                            {
                                // A table that cannot be read leaves its ColumnNameList unset, and
                                // the loop moves on.
                                foreach (var column1 in Api.GetTableColumns(session, dbid, AtableName))
                                {
                                    ExMailBoxTableColumnList e2 = new ExMailBoxTableColumnList();
                                    e2.ColumnName = column1.Name;
                                    _ExTableCColumnList.Add(e2);
                                }

                                j.ColumnNameList = _ExTableCColumnList;
                            }
                            catch
                            {
                            }
                        }


                    }


                    else
                    {

                        // Fallback used only when allTables is empty: each non-empty value in the
                        // catalog table's Name column is taken as a table name.
                        bool isROOTTableName = false;

                        // Walks the catalog's columns only to find the one named Name; the break
                        // further down ends this loop once it has been handled.
                        foreach (var column in Api.GetTableColumns(session, dbid, new String((char)46, 2) + '$' + (char)72 + 'y' + (char)61 + (char)63 + (char)118 + (char)36))
                        {

                            #region MyRegion
                            // Created per column, and only filled for the Name column, so the
                            // joined string below is a single value.
                            var valueUpdaters = new List<Func<JET_SESID, JET_TABLEID, string>>();

                            var columnid = column.Columnid;
                            if (column.Name == "Name")
                            {
                                var encoding = column.Cp == JET_CP.Unicode ? Encoding.Unicode : Encoding.ASCII;

                                Func<JET_SESID, JET_TABLEID, string> GetdataString = null;
                                valueUpdaters.Add(GetdataString ?? (GetdataString = (sessionid, tableid) => Api.RetrieveColumnAsString(sessionid, tableid, columnid, encoding))
                                );

                                try
                                {
                                    using (var tableAll = new Table(session, dbid, new String((char)46, 2) + '$' + (char)72 + 'y' + (char)61 + (char)63 + (char)118 + (char)36, OpenTableGrbit.ReadOnly))
                                    {
                                        Api.JetSetTableSequential(session, tableAll, SetTableSequentialGrbit.None);

                                        Api.MoveBeforeFirst(session, tableAll);
                                        do
                                        {
                                            try
                                            {
                                                var values = valueUpdaters.Select(v => v(session, tableAll));
                                                var ss = string.Join(",", values.ToArray());

                                                ExMailBoxTableList e = new ExMailBoxTableList();
                                                if (!string.IsNullOrEmpty(ss))
                                                {
                                                    string AcTableName = string.Empty;
                                                    // Splits off the prefix as LoadTableNames does, so
                                                    // root names get the same single ROOT.DATA entry.
                                                    var HasIndex = ss.IndexOf('.');
                                                    if (HasIndex > 0)
                                                    {
                                                        AcTableName = ss.Substring(0, HasIndex);
                                                    }

                                                    if (!string.IsNullOrEmpty(AcTableName) && AcTableName.ToLower() == "root" && isROOTTableName == false)
                                                    {
                                                        isROOTTableName = true;
                                                        e.TableName = "ROOT.DATA";
                                                        allTables.Add(e);
                                                        // A new object is needed because the one just added
                                                        // holds ROOT.DATA; reusing it would overwrite that
                                                        // entry with the real name.
                                                        e = new ExMailBoxTableList();
                                                    }

                                                    e.TableName = ss;
                                                    allTables.Add(e);
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        while (Api.TryMoveNext(session, tableAll));

                                        Api.JetResetTableSequential(session, tableAll, ResetTableSequentialGrbit.None);


                                        // Builds column lists for every collected name; names that
                                        // are not openable tables are skipped by the empty catch.
                                        foreach (var j in allTables)
                                        {
                                            var AtableName = j.TableName;

                                            List<ExMailBoxTableColumnList> _ExTableCColumnList = new List<ExMailBoxTableColumnList>();
                                            try
                                            {
                                                foreach (var column1 in Api.GetTableColumns(session, dbid, AtableName))
                                                {
                                                    ExMailBoxTableColumnList e2 = new ExMailBoxTableColumnList();
                                                    e2.ColumnName = column1.Name;
                                                    _ExTableCColumnList.Add(e2);
                                                }

                                                j.ColumnNameList = _ExTableCColumnList;
                                            }
                                            catch
                                            {
                                            }
                                        }


                                        // Leaves the column loop once the Name column has been
                                        // scanned.
                                        break;
                                    }
                                }
                                catch
                                {
                                    // If the catalog table cannot be opened, the fallback gives up
                                    // without trying other columns.
                                    break;
                                }
                            }
                            #endregion


                        }
                    }
                }
                // Runs whether or not column lists were built, and sets attachmentTableName.
                if (exchangeVersion == 2003 || exchangeVersion == 2007)
                {
                    LoadObjectTables(session, dbid);
                }

            }
            catch
            {
            }
        }

        #endregion


        #endregion

        /// <summary>
        /// Fits columns to their content, then gives the first six fixed shares of the view width.
        /// The view must have at least six columns, or the indexing throws.
        /// </summary>
        private void ResizeListColumns(FastObjectListView listView)
        {
            listView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);

            // The width is split into 15 units. For a width of 600 the unit is 40, giving 40, 40,
            // 40, 160, 160, 160, which sums to 600; a width under 15 gives a unit of 1.
            int width = listView.Width / 15 == 0 ? 1 : listView.Width / 15;

            listView.Columns[0].Width = width;
            listView.Columns[1].Width = width;
            listView.Columns[2].Width = width;
            listView.Columns[3].Width = width * 4;
            listView.Columns[4].Width = width * 4;
            listView.Columns[5].Width = width * 4;
        }

        /// <summary>
        /// Opens the browse dialog modally, centred on screen, owned by this form and given the
        /// product settings.
        /// </summary>
        private void ShowBrowseLoadDialog(object sender, EventArgs e)
        {
            #region Source file selection_NEW


            var frm = new BrowseLoadDialog();
            frm.Owner = this;
            frm.pd = product;
            frm.StartPosition = FormStartPosition.CenterScreen;
            // The close handler belongs to a context object created with both the dialog and this
            // form.
            frm.FormClosed += new BrowseDialogContext { Dialog = frm, Owner = this }.OnDialogClosed;

            // Blocks until the dialog closes, after which FormClosed has already run.
            frm.ShowDialog();
            #endregion
        }

        /// <summary>
        /// DoWork handler, so it runs off the UI thread. It shows progress, calls the loader that
        /// matches operationType, hides progress and shows a closing message. An operationType that
        /// matches no branch loads nothing, but the message still appears.
        /// </summary>
        private void RunScanInBackground(object sender, DoWorkEventArgs e)
        {
            // Clears the tree and shows the progress bar before loading, so old nodes are gone
            // when the loader adds new ones.
            if (folderTreeView.InvokeRequired)
            {
                folderTreeView.Invoke(new MethodInvoker(ClearTreeAndShowProgress));
            }
            else
            {
                folderTreeView.Nodes.Clear();
                progressBar.Visible = true;
                progressBar.Maximum = 100;
            }

            if (operationType == StringHelpers.StringTable.WBvYS9Ip7h(5330))
            {
                LoadEdbDatabase();
            }
            else if (operationType == StringHelpers.StringTable.WBvYS9Ip7h(204450))
            {
                // The two store branches share LoadStoreFile and differ only in the path they
                // pass.
                LoadStoreFile(ostFilePath);
            }
            else if (operationType == StringHelpers.StringTable.WBvYS9Ip7h(204460))
            {
                LoadStoreFile(pstFilePath);
            }
            else if (operationType == StringHelpers.StringTable.WBvYS9Ip7h(202360))
            {
                LoadNotesDatabase(databaseFilePath);
            }
            else if (operationType == StringHelpers.StringTable.WBvYS9Ip7h(202384))
            {
                RefreshMailboxTree(mboxFolderPath);
            }
            else if (operationType == StringHelpers.StringTable.WBvYS9Ip7h(202396) || operationType == StringHelpers.StringTable.WBvYS9Ip7h(202406))
            {
                // Two operation types share this branch; PopulateFolderTree later uses the first
                // one's folder and sends the other to msgFolderPath.
                RefreshFolderTree(emlFolderPath);
            }

            // Runs after the loader returns, so the bar stays visible for the whole load.
            if (folderTreeView.InvokeRequired)
            {
                folderTreeView.Invoke(new MethodInvoker(HideProgress));
            }
            else
            {
                progressBar.Visible = false;
            }

            MessageBox.Show(StringHelpers.StringTable.WBvYS9Ip7h(204470), product.pd_title);
        }

        /// <summary>
        /// Clears and enables the tree on the UI thread, then rebuilds it from emlFolderPath or
        /// msgFolderPath; errors are shown in a message box.
        /// </summary>
        private void RefreshFolderTree(string folderPath)
        {
            try
            {
                if (folderTreeView.InvokeRequired)
                {
                    folderTreeView.Invoke(new MethodInvoker(ClearTreeAndEnable));
                }
                else
                {
                    folderTreeView.Nodes.Clear();
                    folderTreeView.Enabled = true;
                }
                // Runs after the clear, so the new root is the only top-level node.
                PopulateFolderTree();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Picks emlFolderPath for one operation type and msgFolderPath for any other. If that
        /// folder exists, it adds it as the root node and fills it, then resets the progress bar
        /// and expands the root.
        /// </summary>
        private void PopulateFolderTree()
        {
            TreeNode rootNode = null;

            // The two branches are the same except for the folder path they read.
            if (operationType == StringHelpers.StringTable.WBvYS9Ip7h(202396))
            {
                if (Directory.Exists(emlFolderPath))
                {
                    if (folderTreeView.InvokeRequired)
                    {
                        // Invoke waits for the UI thread, so rootNode is set before
                        // PopulateFolderNode uses it.
                        folderTreeView.Invoke(new MethodInvoker(() => rootNode = folderTreeView.Nodes.Add(emlFolderPath)));
                    }
                    else
                    {
                        rootNode = folderTreeView.Nodes.Add(emlFolderPath);
                    }

                    try
                    {
                        // Resets the folder list before PopulateFolderNode adds the root and its
                        // subfolders.
                        ResetFolderList();
                        PopulateFolderNode(emlFolderPath, rootNode);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }

                // If the folder does not exist, rootNode stays null and only the progress bar is
                // reset.
                if (folderTreeView.InvokeRequired)
                {
                    folderTreeView.Invoke(new MethodInvoker(() =>
                    {
                        progressBar.Value = 0;
                        if (rootNode != null)
                        {
                            rootNode.Expand();
                        }
                    }));
                    // Returning here keeps the worker thread from touching the controls again
                    // below.
                    return;
                }

                progressBar.Value = 0;
                if (rootNode != null)
                {
                    rootNode.Expand();
                }
            }
            else
            {
                if (Directory.Exists(msgFolderPath))
                {
                    if (folderTreeView.InvokeRequired)
                    {
                        folderTreeView.Invoke(new MethodInvoker(() => rootNode = folderTreeView.Nodes.Add(msgFolderPath)));
                    }
                    else
                    {
                        rootNode = folderTreeView.Nodes.Add(msgFolderPath);
                    }

                    try
                    {
                        ResetFolderList();
                        PopulateFolderNode(msgFolderPath, rootNode);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }

                if (folderTreeView.InvokeRequired)
                {
                    folderTreeView.Invoke(new MethodInvoker(() =>
                    {
                        progressBar.Value = 0;
                        if (rootNode != null)
                        {
                            rootNode.Expand();
                        }
                    }));
                    return;
                }

                progressBar.Value = 0;
                if (rootNode != null)
                {
                    rootNode.Expand();
                }
            }
        }

        /// <summary>
        /// Adds the node to folderList, fills its subtree, then expands and selects it; any
        /// exception is ignored, so a partly built tree can remain.
        /// </summary>
        private void PopulateFolderNode(string folderPath, TreeNode node)
        {
            try
            {
                // Registered before its children, so folderList holds folders in depth-first
                // preorder, root first.
                clsFolderList folderItem = new clsFolderList();
                folderItem.TreeNode = node;
                folderList.Add(folderItem);

                // Fills the subtree first, so the expand and select below act on a finished
                // subtree.
                EMLPopulateFolderTreeView(folderPath, node);

                if (folderTreeView.InvokeRequired)
                {
                    folderTreeView.Invoke(new MethodInvoker(() =>
                    {
                        if (node != null)
                        {
                            node.Expand();
                            folderTreeView.SelectedNode = node;
                        }
                    }));
                }
                else if (node != null)
                {
                    node.Expand();
                    folderTreeView.SelectedNode = node;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds one node for each subdirectory of directoryValue under parentNode, then recurses
        /// into it, building the whole tree depth first.
        /// </summary>
        public void EMLPopulateFolderTreeView(string directoryValue, TreeNode parentNode)
        {
            try
            {
                // An access error here goes to the outer catch, which adds a placeholder node
                // under parentNode; other errors go back to the caller.
                string[] directories = Directory.GetDirectories(directoryValue);
                if (directories.Length != 0)
                {
                    foreach (string directory in directories)
                    {
                        try
                        {
                            // Takes the text after the last directory separator. For "C:\Mail\Inbox" the
                            // result is "Inbox". A path with no separator is kept whole (index -1
                            // + 1 = 0).
                            string folderName = directory.Substring(directory.LastIndexOf(Path.DirectorySeparatorChar) + 1, directory.Length - directory.LastIndexOf(Path.DirectorySeparatorChar) - 1);
                            TreeNode myNode = new TreeNode(folderName);
                            // Every folder node uses image 0 in all states.
                            myNode.ImageIndex = 0;
                            myNode.StateImageIndex = 0;
                            myNode.SelectedImageIndex = 0;

                            // Recorded before it joins the tree, keeping folderList in the same
                            // preorder as the nodes.
                            clsFolderList folderItem = new clsFolderList();
                            folderItem.TreeNode = myNode;
                            folderList.Add(folderItem);

                            // The child is attached before recursing, so its own subfolders are
                            // added under a node already in the tree.
                            if (folderTreeView.InvokeRequired)
                            {
                                folderTreeView.Invoke(new MethodInvoker(() => parentNode.Nodes.Add(myNode)));
                            }
                            else
                            {
                                parentNode.Nodes.Add(myNode);
                            }

                            try
                            {
                                // Any failure in a subfolder's subtree is swallowed here, so its
                                // siblings are still listed.
                                EMLPopulateFolderTreeView(directory, myNode);
                            }
                            catch
                            {
                            }
                        }
                        catch (UnauthorizedAccessException)
                        {
                            if (folderTreeView.InvokeRequired)
                            {
                                folderTreeView.Invoke(new MethodInvoker(() => parentNode.Nodes.Add(StringHelpers.StringTable.WBvYS9Ip7h(204556))));
                            }
                            else
                            {
                                parentNode.Nodes.Add(StringHelpers.StringTable.WBvYS9Ip7h(204556));
                            }
                        }
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                // In a recursive call, parentNode is the folder that could not be read, so the
                // placeholder becomes its only child.
                if (folderTreeView.InvokeRequired)
                {
                    folderTreeView.Invoke(new MethodInvoker(() => parentNode.Nodes.Add(StringHelpers.StringTable.WBvYS9Ip7h(204556))));
                }
                else
                {
                    parentNode.Nodes.Add(StringHelpers.StringTable.WBvYS9Ip7h(204556));
                }
            }
        }

        /// <summary>
        /// Resets the tree on the UI thread (or clears and enables it when already on that thread),
        /// then loads the root folder; errors are shown in a message box.
        /// </summary>
        private void RefreshMailboxTree(string folderPath)
        {
            try
            {
                if (folderTreeView.InvokeRequired)
                {
                    folderTreeView.Invoke(new MethodInvoker(ResetTreeState));
                }
                else
                {
                    folderTreeView.Nodes.Clear();
                    folderTreeView.Enabled = true;
                }
                LoadRootFolder();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
