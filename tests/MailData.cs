/*
 * Builds the mail inputs the tests hand to the program. NewFolder makes a fresh temporary folder
 * on each call, Eml returns a whole MIME message as text, and Msg writes an MSG file to the path
 * it is given. Sender and recipient are fixed in both builders, and Eml also fixes the date.
 */
using System;
using System.IO;
using MimeKit;

namespace Tests
{
    /// <summary>Mail sources the tests write into a new folder.</summary>
    internal static class MailData
    {
        public static string NewFolder()
        {
            // The Guid in "N" format is 32 hex digits with no dashes, so each call gets a folder
            // name no earlier call used; nothing here deletes the folder.
            string folder = Path.Combine(Path.GetTempPath(), "mail-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>A MIME message; with an attachment when attachmentName is given.</summary>
        public static string Eml(string subject, string body, string attachmentName = null)
        {
            var message = new MimeMessage();
            message.From.Add(new MailboxAddress("Ann Sender", "ann@example.com"));
            message.To.Add(new MailboxAddress("Bob Receiver", "bob@example.com"));
            message.Subject = subject;
            message.Date = new DateTimeOffset(2024, 5, 6, 7, 8, 9, TimeSpan.Zero);
            var builder = new BodyBuilder { TextBody = body };
            if (attachmentName != null)
            {
                // The attachment's bytes are the ASCII text "attached " plus its name, so
                // "plan.txt" holds "attached plan.txt".
                builder.Attachments.Add(attachmentName, System.Text.Encoding.ASCII.GetBytes("attached " + attachmentName));
            }
            message.Body = builder.ToMessageBody();
            using (var stream = new MemoryStream())
            {
                message.WriteTo(stream);
                // The whole serialized message, headers and MIME parts, is returned as a UTF-8
                // string and is not saved to disk, so the caller decides where it goes.
                return System.Text.Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>An MSG file written with MsgKit; its body is RTF when rtf is set.</summary>
        public static void Msg(string path, string subject, string text, string rtf = null)
        {
            using (var email = new MsgKit.Email(new MsgKit.Sender("ann@example.com", "Ann Sender"), subject))
            {
                email.Recipients.AddTo("bob@example.com", "Bob Receiver");
                email.BodyText = text;
                if (rtf != null)
                {
                    // A null rtf leaves the message with its plain text body alone.
                    email.BodyRtf = rtf;
                }
                email.Save(path);
            }
        }
    }
}
