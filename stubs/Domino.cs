// Stand-in for the Lotus Notes (Domino) host. A "database" is an XML file of this stand-in's own:
//   <database>
//     <view name="($ToDo)">
//       <document>
//         <item name="Subject"><value>text</value></item>      (an item may hold several values)
//         <item name="$FILE"><value>a.txt</value></item>        (names an attachment)
//         <attachment name="a.txt">base64 bytes</attachment>
//       </document>
//     </view>
//   </database>
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Domino
{
    public class NotesSessionClass
    {
        public bool ConvertMime { get; set; }

        public void Initialize(string password)
        {
        }

        /// <summary>The database in the file at path, or null where the path holds none.</summary>
        public NotesDatabase GetDatabase(string server, string path, bool createOnFail)
        {
            try
            {
                var root = XDocument.Load(path).Root;
                return root != null && root.Name == "database" ? new NotesDatabase(root) : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public class NotesDatabase
    {
        private readonly NotesView[] views;

        internal NotesDatabase(XElement root)
        {
            views = root.Elements("view").Select(v => new NotesView(v)).ToArray();
        }

        public object Views
        {
            get { return views.Cast<object>().ToArray(); }
        }

        public NotesView GetView(string name)
        {
            return views.FirstOrDefault(v => v.Name == name);
        }
    }

    public class NotesView
    {
        private readonly NotesDocument[] documents;

        internal NotesView(XElement element)
        {
            Name = (string)element.Attribute("name") ?? string.Empty;
            documents = element.Elements("document").Select(d => new NotesDocument(d)).ToArray();
        }

        public string Name { get; private set; }

        public int EntryCount
        {
            get { return documents.Length; }
        }

        public NotesViewEntryCollection AllEntries
        {
            get { return new NotesViewEntryCollection(documents); }
        }
    }

    public class NotesViewEntryCollection
    {
        private readonly NotesDocument[] documents;

        internal NotesViewEntryCollection(NotesDocument[] documents)
        {
            this.documents = documents;
        }

        public int Count
        {
            get { return documents.Length; }
        }

        /// <summary>Entries count from 1; past the end there is none.</summary>
        public NotesViewEntry GetNthEntry(int n)
        {
            return n >= 1 && n <= documents.Length ? new NotesViewEntry { Document = documents[n - 1] } : null;
        }
    }

    public class NotesViewEntry
    {
        public NotesDocument Document { get; internal set; }
    }

    public class NotesDocument
    {
        private readonly XElement element;

        internal NotesDocument(XElement element)
        {
            this.element = element;
        }

        public object Items
        {
            get { return element.Elements("item").Select(i => (object)new NotesItem(i)).ToArray(); }
        }

        public bool HasEmbedded
        {
            get { return element.Elements("attachment").Any(); }
        }

        /// <summary>The item's values, or an empty array when the document has no such item.</summary>
        public object GetItemValue(string name)
        {
            var item = element.Elements("item").FirstOrDefault(i => (string)i.Attribute("name") == name);
            return item == null ? new object[0] : new NotesItem(item).Values;
        }

        public NotesEmbeddedObject GetAttachment(string name)
        {
            var attachment = element.Elements("attachment").FirstOrDefault(a => (string)a.Attribute("name") == name);
            return attachment == null ? null : new NotesEmbeddedObject(Convert.FromBase64String(attachment.Value.Trim()));
        }
    }

    public class NotesItem
    {
        private readonly XElement element;

        internal NotesItem(XElement element)
        {
            this.element = element;
        }

        public string Name
        {
            get { return (string)element.Attribute("name") ?? string.Empty; }
        }

        public object Values
        {
            get { return element.Elements("value").Select(v => (object)v.Value).ToArray(); }
        }

        /// <summary>The values as one text, separated by semicolons.</summary>
        public string Text
        {
            get { return string.Join(";", element.Elements("value").Select(v => v.Value)); }
        }
    }

    public class NotesEmbeddedObject
    {
        private readonly byte[] data;

        internal NotesEmbeddedObject(byte[] data)
        {
            this.data = data;
        }

        public void ExtractFile(string path)
        {
            File.WriteAllBytes(path, data);
        }
    }
}
