using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;

namespace Server
{
    /// <summary>
    /// Sends mail (the user feedback) through an SMTP server with the sender's credentials.
    /// </summary>
    public class MailAPI
    {
        private readonly string source_mail;
        private readonly string user_name;
        private readonly string password;
        private readonly string smtp;
        private readonly int port;
        private SmtpClient smtp_client;

        public MailAPI(string source_mail, string user_name, string password, string smtp, int port)
        {
            this.source_mail = source_mail;
            this.user_name = user_name;
            this.password = password;
            this.smtp = smtp;
            this.port = port;
        }

        /// <summary>
        /// True when the text is one plain mail address (no display name, nothing around it).
        /// </summary>
        public static bool Is_valid_email(string email)
        {
            try
            {
                return new MailAddress(email).Address == email;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Closes the connection to the SMTP server; the next Send_Mail opens a new one.
        /// </summary>
        public void Release_mail()
        {
            if (smtp_client != null)
            {
                smtp_client.Dispose();
                smtp_client = null;
            }
        }

        /// <summary>
        /// Sends an HTML mail: the message (which may hold HTML tags such as "&lt;/br&gt;") is shown in the
        /// given font and font size (in pixels). cc_address and attached_files may be null. Errors are thrown
        /// to the caller.
        /// </summary>
        public void Send_Mail(List<string> mail_address, string subject, string message, List<string> cc_address, List<string> attached_files, string font, string font_size)
        {
            using (MailMessage mail = new MailMessage())
            {
                mail.From = new MailAddress(source_mail);
                foreach (string address in mail_address)
                    mail.To.Add(address);
                if (cc_address != null)
                    foreach (string address in cc_address)
                        mail.CC.Add(address);
                mail.Subject = subject;
                mail.IsBodyHtml = true;
                mail.Body = "<div style=\"font-family:" + font + "; font-size:" + font_size + "px;\">" + message + "</div>";
                if (attached_files != null)
                    foreach (string file in attached_files)
                    {
                        // Named after the file alone, also where '\' is no path separator (Mono on Linux).
                        Attachment attachment = new Attachment(file);
                        attachment.Name = Path.GetFileName(file.Replace('\\', '/'));
                        attachment.ContentDisposition.FileName = attachment.Name;
                        mail.Attachments.Add(attachment);
                    }

                if (smtp_client == null)
                {
                    // Logs in with the configured user name and password on the configured server and port.
                    smtp_client = new SmtpClient(smtp, port)
                    {
                        DeliveryMethod = SmtpDeliveryMethod.Network,
                        UseDefaultCredentials = false,
                        Credentials = new NetworkCredential(user_name, password)
                    };
                }
                smtp_client.Send(mail);
            }
        }
    }
}
