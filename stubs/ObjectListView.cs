// Stand-in for ObjectListView's FastObjectListView (not served here): a ListView in details view
// whose rows are objects. Each OLVColumn shows the field or property named by its AspectName.
using System;
using System.Collections;
using System.Windows.Forms;

namespace Welbelix
{
    public class OLVColumn : ColumnHeader
    {
        public string AspectName { get; set; }
    }

    public class FastObjectListView : ListView
    {
        public FastObjectListView()
        {
            View = View.Details;
            FullRowSelect = true;
            HideSelection = false;
        }

        public object SelectedObject
        {
            get { return SelectedItems.Count == 0 ? null : SelectedItems[0].Tag; }
        }

        public void ClearObjects()
        {
            Items.Clear();
        }

        public void AddObject(object rowObject)
        {
            var item = new ListViewItem { Tag = rowObject };
            Items.Add(item);
            RefreshObject(rowObject);
        }

        public void AddObjects(ICollection rowObjects)
        {
            foreach (object rowObject in rowObjects)
            {
                AddObject(rowObject);
            }
        }

        public int GetItemCount()
        {
            return Items.Count;
        }

        /// <summary>Shows the object's current values again in its row.</summary>
        public void RefreshObject(object rowObject)
        {
            foreach (ListViewItem item in Items)
            {
                if (item.Tag != rowObject)
                {
                    continue;
                }
                item.SubItems.Clear();
                for (int i = 0; i < Columns.Count; i++)
                {
                    string text = Aspect(rowObject, (Columns[i] as OLVColumn)?.AspectName);
                    if (i == 0)
                    {
                        item.Text = text;
                    }
                    else
                    {
                        item.SubItems.Add(text);
                    }
                }
            }
        }

        /// <summary>
        /// Reads only a public field or public property whose name matches the aspect name exactly,
        /// so a dotted aspect name gives an empty cell here, unlike ObjectListView, which follows
        /// each part of a dotted path.
        /// </summary>
        private static string Aspect(object rowObject, string aspectName)
        {
            if (rowObject == null || string.IsNullOrEmpty(aspectName))
            {
                return string.Empty;
            }
            var type = rowObject.GetType();
            var field = type.GetField(aspectName);
            object value = field != null ? field.GetValue(rowObject) : type.GetProperty(aspectName)?.GetValue(rowObject, null);
            return Convert.ToString(value);
        }
    }
}
