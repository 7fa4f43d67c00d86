// Stand-in for Aspose.Email (a paid mail library). Messages, tasks and appointments are written as
// MSG files with MsgKit and read with MsgReader; MIME is MimeKit's. No served package reads or
// writes a real PST or OST, so PersonalStorage is a plain container of this stand-in's own: a zip
// archive with a "store.info" entry, one folder per store folder (its container class in the
// folder's ".class" entry) and one MSG file per item.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Aspose.Email.Mapi;
using Aspose.Email.Mime;

namespace Aspose.Email.Mime
{
    /// <summary>A MIME message read with MimeKit.</summary>
    public class MailMessage
    {
        internal MimeKit.MimeMessage Message;

        public static MailMessage Load(Stream stream)
        {
            return new MailMessage { Message = MimeKit.MimeMessage.Load(stream) };
        }
    }
}

namespace Aspose.Email.Mapi
{
    public class MapiAttachment
    {
        public string LongFileName { get; internal set; }
        public byte[] BinaryData { get; internal set; }
    }

    public class MapiAttachmentCollection : List<MapiAttachment>
    {
        public void Add(string name, byte[] data)
        {
            Add(new MapiAttachment { LongFileName = Path.GetFileName(name), BinaryData = data });
        }
    }
}

namespace Aspose.Email.Mail
{
    public enum AppointmentSaveFormat { Msg }
}

namespace Aspose.Email.Outlook
{
    public enum TaskSaveFormat { Unknown }

    /// <summary>An item that a store or a file holds as MSG.</summary>
    public abstract class MapiItem
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public MapiAttachmentCollection Attachments { get; } = new MapiAttachmentCollection();

        internal abstract void WriteMsg(Stream stream);

        internal static MsgKit.Sender NoSender()
        {
            return new MsgKit.Sender(string.Empty, string.Empty);
        }

        internal void AddAttachments(MsgKit.Attachments attachments)
        {
            foreach (var attachment in Attachments)
            {
                attachments.Add(new MemoryStream(attachment.BinaryData), attachment.LongFileName);
            }
        }
    }

    public class MapiMessage : MapiItem
    {
        public string BodyHtml { get; set; }
        public string BodyRtf { get; set; }
        public string SenderName { get; set; }
        public string SenderEmailAddress { get; set; }
        public string DisplayTo { get; set; }
        public string DisplayCc { get; set; }
        public DateTime DeliveryTime { get; set; }

        /// <summary>Reads an MSG file.</summary>
        public static MapiMessage FromFile(string fileName)
        {
            using (var stream = File.OpenRead(fileName))
            {
                return FromStream(stream);
            }
        }

        internal static MapiMessage FromStream(Stream stream)
        {
            using (var msg = new MsgReader.Outlook.Storage.Message(stream, FileAccess.Read, false))
            {
                var message = new MapiMessage
                {
                    Subject = msg.Subject ?? string.Empty,
                    Body = msg.BodyText,
                    BodyHtml = msg.BodyHtml,
                    BodyRtf = msg.BodyRtf,
                    SenderName = msg.Sender?.DisplayName ?? string.Empty,
                    SenderEmailAddress = msg.Sender?.Email ?? string.Empty,
                    DisplayTo = msg.GetEmailRecipients(MsgReader.Outlook.RecipientType.To, false, false),
                    DisplayCc = msg.GetEmailRecipients(MsgReader.Outlook.RecipientType.Cc, false, false),
                    DeliveryTime = (msg.SentOn ?? msg.ReceivedOn ?? DateTimeOffset.MinValue).DateTime
                };
                foreach (var attachment in msg.Attachments.OfType<MsgReader.Outlook.Storage.Attachment>())
                {
                    message.Attachments.Add(attachment.FileName, attachment.Data);
                }
                return message;
            }
        }

        /// <summary>Converts a MIME message: headers, bodies and attachments.</summary>
        public static MapiMessage FromMailMessage(MailMessage mailMessage)
        {
            var mime = mailMessage.Message;
            var message = new MapiMessage
            {
                Subject = mime.Subject ?? string.Empty,
                Body = mime.TextBody,
                BodyHtml = mime.HtmlBody,
                SenderName = mime.From.Mailboxes.Select(m => m.Name).FirstOrDefault() ?? string.Empty,
                SenderEmailAddress = mime.From.Mailboxes.Select(m => m.Address).FirstOrDefault() ?? string.Empty,
                DisplayTo = mime.To.ToString(),
                DisplayCc = mime.Cc.ToString(),
                DeliveryTime = mime.Date.DateTime
            };
            foreach (var attachment in MailEncoding.Mime.DecodedAttachments(mime))
            {
                message.Attachments.Add(attachment.Key, attachment.Value);
            }
            return message;
        }

        public void Save(string fileName)
        {
            using (var stream = File.Create(fileName))
            {
                WriteMsg(stream);
            }
        }

        internal override void WriteMsg(Stream stream)
        {
            var sender = new MsgKit.Sender(SenderEmailAddress ?? string.Empty, SenderName ?? string.Empty);
            using (var email = new MsgKit.Email(sender, Subject ?? string.Empty))
            {
                AddRecipients(DisplayTo, email.Recipients.AddTo);
                AddRecipients(DisplayCc, email.Recipients.AddCc);
                email.BodyText = Body;
                email.BodyHtml = BodyHtml;
                email.SentOn = DeliveryTime == DateTime.MinValue ? (DateTime?)null : DeliveryTime.ToUniversalTime();
                AddAttachments(email.Attachments);
                email.Save(stream);
            }
        }

        private static void AddRecipients(string list, Action<string, string, MsgKit.Enums.AddressType, MsgKit.Enums.MapiObjectType, MsgKit.Enums.RecipientRowDisplayType> add)
        {
            // Entries are ';'-separated; one that is not an address (an Exchange display name) is kept by its name.
            foreach (string entry in (list ?? string.Empty).Split(';'))
            {
                MimeKit.InternetAddressList addresses;
                if (MimeKit.InternetAddressList.TryParse(entry, out addresses))
                {
                    foreach (var mailbox in addresses.Mailboxes)
                    {
                        add(mailbox.Address, mailbox.Name ?? mailbox.Address, MsgKit.Enums.AddressType.Smtp, MsgKit.Enums.MapiObjectType.MAPI_MAILUSER, MsgKit.Enums.RecipientRowDisplayType.MessagingUser);
                    }
                }
                else if (entry.Trim().Length > 0)
                {
                    add(string.Empty, entry.Trim(), MsgKit.Enums.AddressType.Smtp, MsgKit.Enums.MapiObjectType.MAPI_MAILUSER, MsgKit.Enums.RecipientRowDisplayType.MessagingUser);
                }
            }
        }
    }

    public class MapiTask : MapiItem
    {
        public DateTime StartDate { get; set; }
        public DateTime DueDate { get; set; }

        /// <summary>Writes the task as MSG, the one format the stand-in has, whatever the format asked.</summary>
        public void Save(string fileName, TaskSaveFormat format)
        {
            using (var stream = File.Create(fileName))
            {
                WriteMsg(stream);
            }
        }

        internal override void WriteMsg(Stream stream)
        {
            using (var task = new MsgKit.Task(NoSender(), Subject ?? string.Empty))
            {
                task.BodyText = Body;
                task.StartDate = StartDate == DateTime.MinValue ? (DateTime?)null : StartDate;
                task.DueDate = DueDate == DateTime.MinValue ? (DateTime?)null : DueDate;
                AddAttachments(task.Attachments);
                task.Save(stream);
            }
        }
    }

    public class MapiCalendar : MapiItem
    {
        public string Location { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        public void Save(string fileName, Aspose.Email.Mail.AppointmentSaveFormat format)
        {
            using (var stream = File.Create(fileName))
            {
                WriteMsg(stream);
            }
        }

        internal override void WriteMsg(Stream stream)
        {
            using (var appointment = new MsgKit.Appointment(NoSender(), Subject ?? string.Empty))
            {
                appointment.BodyText = Body;
                appointment.Location = Location;
                appointment.MeetingStart = StartDate;
                appointment.MeetingEnd = EndDate;
                AddAttachments(appointment.Attachments);
                appointment.Save(stream);
            }
        }
    }
}

namespace Aspose.Email.Outlook.Pst
{
    using Aspose.Email.Outlook;

    public class MessageInfo
    {
        public string EntryId { get; internal set; }
    }

    public class MessageInfoCollection : List<MessageInfo>
    {
    }

    /// <summary>The stand-in's store: a zip archive (see the top of this file).</summary>
    public class PersonalStorage : IDisposable
    {
        private const string InfoEntry = "store.info";
        internal ZipArchive Archive;

        /// <summary>Creates an empty store at path, replacing any file there.</summary>
        public static PersonalStorage Create(string path)
        {
            var archive = new ZipArchive(File.Create(path), ZipArchiveMode.Update);
            using (var writer = new StreamWriter(archive.CreateEntry(InfoEntry).Open()))
            {
                writer.Write("mail store");
            }
            return new PersonalStorage { Archive = archive };
        }

        /// <summary>Opens the store at path to read it; a file that is not such a store throws.</summary>
        public static PersonalStorage FromFile(string path)
        {
            ZipArchive archive;
            try
            {
                archive = new ZipArchive(File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read), ZipArchiveMode.Read);
            }
            catch (InvalidDataException)
            {
                throw new InvalidDataException("Not a mail store: " + path);
            }
            if (archive.GetEntry(InfoEntry) == null)
            {
                archive.Dispose();
                throw new InvalidDataException("Not a mail store: " + path);
            }
            return new PersonalStorage { Archive = archive };
        }

        public FolderInfo RootFolder
        {
            get { return new FolderInfo(this, string.Empty); }
        }

        public MapiMessage ExtractMessage(MessageInfo info)
        {
            using (var stream = new MemoryStream())
            {
                using (var entry = Archive.GetEntry(info.EntryId).Open())
                {
                    entry.CopyTo(stream);
                }
                stream.Position = 0;
                return MapiMessage.FromStream(stream);
            }
        }

        public void Dispose()
        {
            Archive.Dispose();
        }
    }

    public class FolderInfo
    {
        private readonly PersonalStorage store;
        private readonly string path;

        internal FolderInfo(PersonalStorage store, string path)
        {
            this.store = store;
            this.path = path;
        }

        public string DisplayName
        {
            get { return path.TrimEnd('/').Split('/').Last(); }
        }

        public string ContainerClass
        {
            get
            {
                var entry = store.Archive.GetEntry(path + ".class");
                if (entry == null)
                {
                    return string.Empty;
                }
                using (var reader = new StreamReader(entry.Open()))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        public string RetrieveFullPath()
        {
            return "\\" + path.TrimEnd('/').Replace('/', '\\');
        }

        public FolderInfo AddSubFolder(string name)
        {
            return AddSubFolder(name, "IPF.Note");
        }

        public FolderInfo AddSubFolder(string name, string containerClass)
        {
            string folderPath = path + name.Replace('/', '_') + "/";
            if (store.Archive.GetEntry(folderPath + ".class") == null)
            {
                using (var writer = new StreamWriter(store.Archive.CreateEntry(folderPath + ".class").Open()))
                {
                    writer.Write(containerClass);
                }
            }
            return new FolderInfo(store, folderPath);
        }

        public List<FolderInfo> GetSubFolders()
        {
            return store.Archive.Entries
                .Where(e => e.FullName.StartsWith(path) && e.FullName.EndsWith("/.class") && e.FullName.Substring(path.Length).Count(c => c == '/') == 1)
                .Select(e => new FolderInfo(store, e.FullName.Substring(0, e.FullName.Length - ".class".Length)))
                .ToList();
        }

        public void AddMessage(MapiMessage message)
        {
            AddMapiMessageItem(message);
        }

        public void AddMapiMessageItem(MapiItem item)
        {
            int number = Items().Count() + 1;
            using (var stream = store.Archive.CreateEntry(path + number.ToString("D6") + ".msg").Open())
            {
                item.WriteMsg(stream);
            }
        }

        public MessageInfoCollection GetContents()
        {
            var contents = new MessageInfoCollection();
            contents.AddRange(Items().OrderBy(n => n).Select(n => new MessageInfo { EntryId = n }));
            return contents;
        }

        private IEnumerable<string> Items()
        {
            return store.Archive.Entries.Select(e => e.FullName)
                .Where(n => n.StartsWith(path) && n.EndsWith(".msg") && n.IndexOf('/', path.Length) < 0);
        }
    }
}
