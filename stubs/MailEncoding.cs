// Stand-in for the MIME parser the program names (MailEncoding.Mime): parsing is MimeKit's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MailEncoding
{
    public class Mime
    {
        public MimeEntity MainEntity { get; private set; }
        public string BodyText { get; private set; }
        public string BodyHtml { get; private set; }
        public List<MimeEntity> Attachments { get; } = new List<MimeEntity>();

        public static Mime Parse(string fileName)
        {
            using (var stream = File.OpenRead(fileName))
            {
                return Parse(stream);
            }
        }

        public static Mime Parse(byte[] data)
        {
            return Parse(new MemoryStream(data));
        }

        private static Mime Parse(Stream stream)
        {
            var message = MimeKit.MimeMessage.Load(stream);
            var mime = new Mime
            {
                BodyText = message.TextBody,
                BodyHtml = message.HtmlBody,
                MainEntity = new MimeEntity
                {
                    Subject = message.Subject ?? string.Empty,
                    From = message.From.ToString(),
                    To = message.To.ToString(),
                    Date = message.Date.DateTime
                }
            };
            foreach (var attachment in DecodedAttachments(message))
            {
                mime.Attachments.Add(new MimeEntity { ContentDisposition_FileName = attachment.Key, Data = attachment.Value });
            }
            return mime;
        }

        /// <summary>Each attachment of a message: its file name and its decoded bytes.</summary>
        internal static IEnumerable<KeyValuePair<string, byte[]>> DecodedAttachments(MimeKit.MimeMessage message)
        {
            foreach (var part in message.Attachments.OfType<MimeKit.MimePart>())
            {
                using (var data = new MemoryStream())
                {
                    part.Content.DecodeTo(data);
                    yield return new KeyValuePair<string, byte[]>(part.FileName ?? "attachment", data.ToArray());
                }
            }
        }
    }

    public class MimeEntity
    {
        public string Subject { get; internal set; }
        public string From { get; internal set; }
        public string To { get; internal set; }
        public DateTime Date { get; internal set; }
        public string ContentDisposition_FileName { get; internal set; }
        public byte[] Data { get; internal set; }
    }
}
