// Stand-in for the user's mail program (Mail.Handler): the message goes to an outbox folder instead of a mail window.
using System;
using System.IO;

namespace Mail.Handler
{
    public interface IMailHandler
    {
        void SendMailViaPopup(MailObject mailObject);
    }

    /// <summary>
    /// One message with an optional attached file.
    /// </summary>
    public class MailObject
    {
        public string sTo { get; private set; }
        public string sSubject { get; private set; }
        public string sBody { get; private set; }
        public string sAttachmentPath { get; private set; }

        public MailObject(string sTo, string sSubject, string sBody, string sAttachmentPath)
        {
            this.sTo = sTo;
            this.sSubject = sSubject;
            this.sBody = sBody;
            this.sAttachmentPath = sAttachmentPath;
        }
    }

    /// <summary>
    /// Writes the message (recipient, subject, body, attachment path) to a file in the Outbox
    /// folder under the temp path and prints where.
    /// </summary>
    public class MailHandler : IMailHandler
    {
        public void SendMailViaPopup(MailObject mailObject)
        {
            string sOutbox = Path.Combine(Path.GetTempPath(), "Outbox");
            Directory.CreateDirectory(sOutbox);
            string sFile = Path.Combine(sOutbox, Guid.NewGuid().ToString() + ".txt");
            File.WriteAllLines(sFile, new[] { "To: " + mailObject.sTo, "Subject: " + mailObject.sSubject, "Attachment: " + mailObject.sAttachmentPath, "", mailObject.sBody });
            Console.WriteLine("Mail written to " + sFile);
        }
    }
}
