/*
 * Builds the mail-folder tree in the form's folder tree view and turns single ESENT column values
 * into text. Each small sealed holder class keeps references to the owning form and a TreeNode,
 * plus one method that adds, nests, expands or selects a node. Several holders share one object,
 * so a node written by one holder is read later by another. For example, MailboxNodeAdder stores
 * the new root in FolderExpander.Node, and ResetProgressAndExpand then expands it, so the add must
 * run before the expand. TypedColumnReader has one method per column type and reads the column
 * named by its columnid from the current record.
 */
using System.ComponentModel;
using System.IO;
using System.Management;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Aspose.Email.Mapi;
using Aspose.Email.Outlook.Pst;
using Microsoft.Isam.Esent.Interop;
using Microsoft.Win32;

namespace EmailRecoverySoftware
{
    public partial class EmailRecoverySoftware : Form
    {

        private sealed partial class FolderExpander
        {
            /// <summary>
            /// Sets the owner's progress bar to zero, then expands Node if an adder has stored one;
            /// a null Node leaves the tree untouched. Zero must lie within the bar's
            /// Minimum–Maximum range, or the ProgressBar.Value setter throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void ResetProgressAndExpand()
            {
                this.Owner.progressBar.Value = 0;
                if (this.Node != null)
                {
                    this.Node.Expand();
                }
            }
            /// <summary>
            /// Same steps as ResetProgressAndExpand, acting on the same shared Owner and Node, so
            /// calling either one gives the same result.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void ResetProgressAndExpandAlt()
            {
                this.Owner.progressBar.Value = 0;
                if (this.Node != null)
                {
                    this.Node.Expand();
                }
            }
        }
        /// <summary>
        /// Ties the root-node add to a FolderExpander, so the node created here is the one the
        /// expander later opens.
        /// </summary>
        private sealed class MailboxNodeAdder
        {
            internal FolderExpander Expander;

            internal int imageIndex;

            /// <summary>
            /// Adds a top-level node whose key and text are both emlFolderPath, and writes it into
            /// Expander.Node. Expander and Expander.Owner must already be set. The same index
            /// serves as the normal and the selected image, so the icon does not change when the
            /// node is selected.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void AddMailboxNode()
            {

                this.Expander.Node = this.Expander.Owner.folderTreeView.Nodes.Add(this.Expander.Owner.emlFolderPath, this.Expander.Owner.emlFolderPath, this.imageIndex, this.imageIndex);
            }
        }
        /// <summary>
        /// Same pattern as MailboxNodeAdder, but the root comes from msgFolderPath and is stored in
        /// the same kind of shared FolderExpander slot.
        /// </summary>
        private sealed class FolderNodeAdder
        {
            internal FolderExpander Expander;

            internal int imageIndex;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void AddFolderNode() {

                this.Expander.Node = this.Expander.Owner.folderTreeView.Nodes.Add(this.Expander.Owner.msgFolderPath, this.Expander.Owner.msgFolderPath, this.imageIndex, this.imageIndex);
            }
        }
        /// <summary>
        /// Holds the form and a node that should be shown once it has been filled.
        /// </summary>
        private sealed class FolderPopulateContext
        {
            internal EmailRecoverySoftware Owner;

            internal TreeNode Node;

            /// <summary>
            /// Expands Node and makes it the tree view's selection, which raises the tree's
            /// selection events. When Node is null, neither step runs and the current selection
            /// stays.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void ExpandAndSelectNode()
            {
                if (this.Node != null)
                {
                    this.Node.Expand();
                    this.Owner.folderTreeView.SelectedNode = this.Node;
                }
            }
        }
        /// <summary>
        /// One shared parent slot, so that several ChildNodeAdder objects can attach under a parent
        /// that is set only once.
        /// </summary>
        private sealed class ParentNodeContext
        {
            internal TreeNode parentNode;
        }
        private sealed class ChildNodeAdder
        {
            internal ParentNodeContext ParentSlot;

            internal TreeNode myNode;

            /// <summary>
            /// Attaches the prepared myNode under the shared parent. parentNode must be set first,
            /// and WinForms throws if myNode already belongs to a tree.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void AddChildNode() {

                this.ParentSlot.parentNode.Nodes.Add(this.myNode);
            }
        }
        /// <summary>
        /// Pairs the form with the mbox root that RootInvokeState creates, so both see the same
        /// node.
        /// </summary>
        private sealed class ProgressExpander
        {
            internal TreeNode Node;

            internal EmailRecoverySoftware Owner;

            /// <summary>
            /// Resets the progress bar to zero and expands Node when one exists. A missing node is
            /// skipped without error.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void ResetProgressAndExpandOther()
            {
                this.Owner.progressBar.Value = 0;
                if (this.Node != null)
                {
                    this.Node.Expand();
                }
            }
        }
        /// <summary>
        /// Ties the mbox root-node add to a ProgressExpander through the shared Expander reference.
        /// </summary>
        private sealed class RootInvokeState
        {
            internal ProgressExpander Expander;

            internal int imageIndex;

            /// <summary>
            /// Adds a top-level node keyed and labelled by mboxFolderPath and stores it in
            /// Expander.Node for ResetProgressAndExpandOther. It uses the same image index for both
            /// states.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void AddSubtreeNode() {
               
                this.Expander.Node = this.Expander.Owner.folderTreeView.Nodes.Add(this.Expander.Owner.mboxFolderPath, this.Expander.Owner.mboxFolderPath, this.imageIndex, this.imageIndex);
            }
        }
        /// <summary>
        /// Holds the form and the mbox root that should be expanded and selected once it is filled.
        /// </summary>
        private sealed class PopulateRootState
        {
            internal EmailRecoverySoftware Owner;

            internal TreeNode Node;

            /// <summary>
            /// Expands Node and sets it as the tree's selected node; does nothing while Node is
            /// null.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void ExpandAndSelectSubtree()
            {
                if (this.Node != null)
                {
                    this.Node.Expand();
                    this.Owner.folderTreeView.SelectedNode = this.Node;
                }
            }
        }
        /// <summary>
        /// Shared by FolderNodeState and FileFolderImporter: the form, plus the parent that folder
        /// nodes are attached under.
        /// </summary>
        private sealed class FolderScanState
        {
            internal EmailRecoverySoftware Owner;

            internal TreeNode parentNode;
        }
        /// <summary>
        /// Per-folder state: myNode is the folder's tree node, and temp receives the list entry
        /// that FileFolderImporter creates.
        /// </summary>
        private sealed class FolderNodeState
        {
            internal FolderScanState ParentHolder;

            internal TreeNode myNode;

            internal clsFolderList temp;

            /// <summary>
            /// Attaches myNode under the shared parentNode. It does not touch temp;
            /// FileFolderImporter fills that field.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void AddTempNode() {
                
                this.ParentHolder.parentNode.Nodes.Add(this.myNode);
            }
        }
        /// <summary>
        /// Imports one file as a child of the current folder node, both in the tree and in the
        /// form's folderList.
        /// </summary>
        private sealed class FileFolderImporter
        {
            internal FolderNodeState TempAdder;

            internal FolderScanState ParentHolder;

            internal FileInfo theFile;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void ImportFileNode()
            {
                // The child is keyed and labelled by the bare file name without its directory, so
                // two same-named files under one folder share a key. Image index 14 is used for
                // both states.
                TreeNode fileNode = this.TempAdder.myNode.Nodes.Add(this.theFile.Name, this.theFile.Name, 14, 14);
                // Each call creates a new clsFolderList and replaces TempAdder.temp. The shared
                // state keeps only the latest entry, while the form's folderList collects every
                // one.
                this.TempAdder.temp = new clsFolderList();
                this.TempAdder.temp.TreeNode = fileNode;
                // Tags the entry with the type string "PST", together with the tree node it
                // belongs to.
                this.TempAdder.temp.type = "PST";
                this.ParentHolder.Owner.folderList.Add(this.TempAdder.temp);
            }
        }
        /// <summary>
        /// Carries the progress value to show when the tree is emptied.
        /// </summary>
        private sealed class TreeResetter
        {
            internal int ProgressValue;

            internal EmailRecoverySoftware Owner;

            /// <summary>
            /// Sets the bar to ProgressValue, which must be within the bar's range, then removes
            /// every node. Any Node fields that the adders filled still refer to the removed nodes
            /// afterwards.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void ClearTreeView() {

                this.Owner.progressBar.Value = this.ProgressValue;
                this.Owner.folderTreeView.Nodes.Clear();
            }
        }
        /// <summary>
        /// State shared across successive PathNodeAppender calls. lastNode is the deepest node
        /// built so far, subPathAgg is the key for the next node, and treeView receives the first
        /// node.
        /// </summary>
        private sealed class PathTreeBuilder
        {
            internal TreeNode lastNode;

            internal string subPathAgg;

            internal int imageIndex;

            internal TreeView treeView;
        }
        private sealed class PathNodeAppender
        {
            internal PathTreeBuilder Builder;

            internal string subPath;

            /// <summary>
            /// Builds one chain of nested nodes. The first call, with lastNode null, adds a root to
            /// the tree view; each later call nests the new node under the previous one and
            /// advances lastNode. For example, if the caller sets subPathAgg to "C:\Mail" and
            /// subPath to "Mail", the node shows "Mail" but is keyed by the full path. To start a
            /// new chain, reset lastNode to null.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void AppendPathNode() {

                if (this.Builder.lastNode == null)
                {
                    this.Builder.lastNode = this.Builder.treeView.Nodes.Add(this.Builder.subPathAgg, this.subPath, this.Builder.imageIndex, this.Builder.imageIndex);
                    return;
                }
                this.Builder.lastNode = this.Builder.lastNode.Nodes.Add(this.Builder.subPathAgg, this.subPath, this.Builder.imageIndex, this.Builder.imageIndex);
            }
        }
        /// <summary>
        /// Holds the per-file root node, the form and the file name. FolderNodeBuilder nests
        /// folders under Node.
        /// </summary>
        private sealed class FileNodeContext
        {
            internal TreeNode Node;

            internal EmailRecoverySoftware Owner;

            internal string filename;
        }
        private sealed class FileNodeAdder
        {
            internal FileNodeContext FileContext;

            internal int imageIndex;

            /// <summary>
            /// Adds a top-level node keyed and labelled by filename and stores it in
            /// FileContext.Node. Folder nodes can be added under it only after this has run.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void AddFileNode()
            {
                this.FileContext.Node = this.FileContext.Owner.folderTreeView.Nodes.Add(this.FileContext.filename, this.FileContext.filename, this.imageIndex, this.imageIndex);
            }
        }
        private sealed class FolderInfoHolder
        {
            internal FolderInfo folderInfo;
        }
        /// <summary>
        /// Adds one folder under the file root, using shared holders for the folder info, the image
        /// index and the root node.
        /// </summary>
        private sealed class FolderNodeBuilder
        {
            internal FolderInfoHolder InfoHolder;

            internal FileNodeAdder FileAdder;

            internal FileNodeContext FileNodeContext;

            internal TreeNode tempNode;

            internal int countmessage;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void AddFolderWithCount()
            {
                // GetFolderImageIndex chooses the icon from the display name and the container
                // class. The result is written into FileAdder.imageIndex, so it also changes the
                // index a later AddFileNode would use.
                this.FileAdder.imageIndex = this.FileNodeContext.Owner.GetFolderImageIndex(this.InfoHolder.folderInfo.DisplayName, this.InfoHolder.folderInfo.ContainerClass);
                // The key stays the plain DisplayName even after the count is added to Text, so a
                // lookup by key still finds the folder by name alone.
                this.tempNode = this.FileNodeContext.Node.Nodes.Add(this.InfoHolder.folderInfo.DisplayName, this.InfoHolder.folderInfo.DisplayName, this.FileAdder.imageIndex, this.FileAdder.imageIndex);
                // New folder nodes start checked. This has a visible effect only when the tree
                // view shows check boxes.
                this.tempNode.Checked = true;
                // Any nonzero count is added to the label: a folder "Inbox" with 12 messages
                // becomes "Inbox [12]". A zero count keeps the bare name.
                if (this.countmessage != 0)
                {
                    this.tempNode.Text = this.tempNode.Text + " [" + this.countmessage.ToString() + "]";
                }
            }
        }
        private sealed class MailboxNodeContext
        {
            internal EmailRecoverySoftware Owner;

            internal TreeNode Node;
        }
        private sealed class ImageIndexHolder
        {
            internal int imageIndex;
        }
        private sealed class FolderInfoContext
        {
            internal FolderInfo folderInfo;
        }
        /// <summary>
        /// Same folder-adding steps as FolderNodeBuilder, but the parent comes from
        /// MailboxNodeContext.
        /// </summary>
        private sealed class CheckedFolderNodeBuilder
        {
            internal FolderInfoContext InfoContext;

            internal ImageIndexHolder ImageHolder;

            internal MailboxNodeContext MailboxNodeContext;

            internal TreeNode tempNode;

            internal int countmessage;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void AddCheckedFolderWithCount() {

                // The chosen image index is stored in the shared ImageIndexHolder, so other users
                // of that holder see the latest value.
                this.ImageHolder.imageIndex = this.MailboxNodeContext.Owner.GetFolderImageIndex(this.InfoContext.folderInfo.DisplayName, this.InfoContext.folderInfo.ContainerClass);
                // The node goes under MailboxNodeContext.Node, which must be set first, and is
                // keyed by DisplayName as in AddFolderWithCount.
                this.tempNode = this.MailboxNodeContext.Node.Nodes.Add(this.InfoContext.folderInfo.DisplayName, this.InfoContext.folderInfo.DisplayName, this.ImageHolder.imageIndex, this.ImageHolder.imageIndex);
                this.tempNode.Checked = true;
                if (this.countmessage != 0)
                {
                    this.tempNode.Text = this.tempNode.Text + " [" + this.countmessage.ToString() + "]";
                }
            }
        }

        /// <summary>
        /// Reads the column named by columnid from the current record of table t in session s and
        /// returns it as a string. The cursor must already be on a record. Each method matches one
        /// column type, and the caller must choose the one that fits the column.
        /// </summary>
        private sealed class TypedColumnReader
        {
            internal Microsoft.Isam.Esent.Interop.JET_COLUMNID columnid;

            /// <summary>
            /// The typed ManagedEsent retrievals return nullable values. A null column gives null,
            /// which string.Format turns into an empty string; other values are formatted with the
            /// current culture.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadBooleanColumn(JET_SESID s, JET_TABLEID t) => string.Format("{0}", Microsoft.Isam.Esent.Interop.Api.RetrieveColumnAsBoolean(s, t, this.columnid));

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadByteColumn(JET_SESID s, JET_TABLEID t) => string.Format("{0}", Microsoft.Isam.Esent.Interop.Api.RetrieveColumnAsByte(s, t, this.columnid));

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadInt16Column(JET_SESID s, JET_TABLEID t) => string.Format("{0}", Microsoft.Isam.Esent.Interop.Api.RetrieveColumnAsInt16(s, t, this.columnid));

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadInt32Column(JET_SESID s, JET_TABLEID t) => string.Format("{0}", Microsoft.Isam.Esent.Interop.Api.RetrieveColumnAsInt32(s, t, this.columnid));

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadInt64Column(JET_SESID s, JET_TABLEID t) => string.Format("{0}", Microsoft.Isam.Esent.Interop.Api.RetrieveColumnAsInt64(s, t, this.columnid));

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadSingleColumn(JET_SESID s, JET_TABLEID t) => string.Format("{0}", Microsoft.Isam.Esent.Interop.Api.RetrieveColumnAsFloat(s, t, this.columnid));

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadDoubleColumn(JET_SESID s, JET_TABLEID t) => string.Format("{0}", Microsoft.Isam.Esent.Interop.Api.RetrieveColumnAsDouble(s, t, this.columnid));

            /// <summary>
            /// Passes the raw bytes to ToHexString. RetrieveColumn returns a null array for a null
            /// column, and ToHexString receives it unchanged.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadBinaryColumn(JET_SESID s, JET_TABLEID t)
            {
                return EmailRecoverySoftware.ToHexString(Microsoft.Isam.Esent.Interop.Api.RetrieveColumn(s, t, this.columnid));
            }

            /// <summary>
            /// The DateTime text depends on the current culture, so the same value can read
            /// differently on another machine.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadDateTimeColumn(JET_SESID s, JET_TABLEID t) => string.Format("{0}", Microsoft.Isam.Esent.Interop.Api.RetrieveColumnAsDateTime(s, t, this.columnid));

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadLongBinaryColumn(JET_SESID s, JET_TABLEID t)
            {
                return EmailRecoverySoftware.ToHexString(Microsoft.Isam.Esent.Interop.Api.RetrieveColumn(s, t, this.columnid));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadLongTextColumn(JET_SESID s, JET_TABLEID t)
            {
                return EmailRecoverySoftware.ToHexString(Microsoft.Isam.Esent.Interop.Api.RetrieveColumn(s, t, this.columnid));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadUInt32Column(JET_SESID s, JET_TABLEID t) => string.Format("{0}", Microsoft.Isam.Esent.Interop.Api.RetrieveColumnAsUInt32(s, t, this.columnid));

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadSizedBinaryColumn(JET_SESID s, JET_TABLEID t)
            {
                return EmailRecoverySoftware.ToHexString(Microsoft.Isam.Esent.Interop.Api.RetrieveColumn(s, t, this.columnid));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadGuidColumn(JET_SESID s, JET_TABLEID t) => string.Format("{0}", Microsoft.Isam.Esent.Interop.Api.RetrieveColumnAsGuid(s, t, this.columnid));

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadUInt16Column(JET_SESID s, JET_TABLEID t) => string.Format("{0}", Microsoft.Isam.Esent.Interop.Api.RetrieveColumnAsUInt16(s, t, this.columnid));

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadTextColumnBytes(JET_SESID s, JET_TABLEID t)
            {
                return EmailRecoverySoftware.ToHexString(Microsoft.Isam.Esent.Interop.Api.RetrieveColumn(s, t, this.columnid));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadCompressedColumn(JET_SESID s, JET_TABLEID t)
            {
                return EmailRecoverySoftware.ToHexString(Microsoft.Isam.Esent.Interop.Api.RetrieveColumn(s, t, this.columnid));
            }

            /// <summary>
            /// Decodes the stored bytes as ASCII. ReadUnicodeColumn and ReadUnicodeColumnAlt decode
            /// them as UTF-16 little-endian (Encoding.Unicode) instead.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadAsciiColumn(JET_SESID s, JET_TABLEID t) => string.Format("{0}", Microsoft.Isam.Esent.Interop.Api.RetrieveColumnAsString(s, t, this.columnid, Encoding.ASCII));

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadUnicodeColumn(JET_SESID s, JET_TABLEID t) => string.Format("{0}", Microsoft.Isam.Esent.Interop.Api.RetrieveColumnAsString(s, t, this.columnid, Encoding.Unicode));

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadUnicodeColumnAlt(JET_SESID s, JET_TABLEID t) => string.Format("{0}", Microsoft.Isam.Esent.Interop.Api.RetrieveColumnAsString(s, t, this.columnid, Encoding.Unicode));

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadBinaryStringColumn(JET_SESID s, JET_TABLEID t)
            {
                return EmailRecoverySoftware.ToHexString(Microsoft.Isam.Esent.Interop.Api.RetrieveColumn(s, t, this.columnid));
            }

            /// <summary>
            /// The raw column bytes go to DecodeBytes or EncodeBytes unchanged, and their result is
            /// returned as is.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadDecodedColumn(JET_SESID s, JET_TABLEID t) => EmailRecoverySoftware.DecodeBytes(Microsoft.Isam.Esent.Interop.Api.RetrieveColumn(s, t, this.columnid));

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadEncodedColumn(JET_SESID s, JET_TABLEID t) => EmailRecoverySoftware.EncodeBytes(Microsoft.Isam.Esent.Interop.Api.RetrieveColumn(s, t, this.columnid));

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadHexColumn(JET_SESID s, JET_TABLEID t)
            {
                return EmailRecoverySoftware.ToHexString(Microsoft.Isam.Esent.Interop.Api.RetrieveColumn(s, t, this.columnid));
            }

            /// <summary>
            /// The raw bytes go to ToPlainString rather than ToHexString, so the result differs
            /// from the hex-style readers on the same column.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadPlainColumn(JET_SESID s, JET_TABLEID t)
            {
                return EmailRecoverySoftware.ToPlainString(Microsoft.Isam.Esent.Interop.Api.RetrieveColumn(s, t, this.columnid));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadRawHexColumn(JET_SESID s, JET_TABLEID t)
            {
                return EmailRecoverySoftware.ToHexString(Microsoft.Isam.Esent.Interop.Api.RetrieveColumn(s, t, this.columnid));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadPlainColumnAlt(JET_SESID s, JET_TABLEID t)
            {
                return EmailRecoverySoftware.ToPlainString(Microsoft.Isam.Esent.Interop.Api.RetrieveColumn(s, t, this.columnid));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadBase64Column(JET_SESID s, JET_TABLEID t)
            {
                return EmailRecoverySoftware.ToHexString(Microsoft.Isam.Esent.Interop.Api.RetrieveColumn(s, t, this.columnid));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal string ReadHashColumn(JET_SESID s, JET_TABLEID t)
            {
                return EmailRecoverySoftware.ToHexString(Microsoft.Isam.Esent.Interop.Api.RetrieveColumn(s, t, this.columnid));
            }
        }

        private sealed partial class ColumnReaderContext
        {
            /// <summary>
            /// Pairs a column reader with the text encoding meant for string columns.
            /// </summary>
            internal TypedColumnReader ColumnInfo;

            internal Encoding encoding;
        }
    }
}
