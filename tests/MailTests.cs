/*
 * Tests the feedback mail and the general mail sending against an SMTP receiver that keeps each
 * message as an .eml file in Mail_dir. Each test puts a fresh GUID in the subject and finds its
 * own message by that subject, so mails from earlier runs or other tests do not match. Attachments
 * are cut out of the raw MIME text with a regular expression and base64-decoded before they are
 * checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Server;
using Server.Events;
using Xunit;

namespace Server.Tests
{
    /// <summary>
    /// The feedback mail against the mail stand-in (stubs/mail, messages kept in $RUN/mail) with the settings
    /// row of tests/data/sql/mail.sql.
    /// </summary>
    [Collection("Backend")]
    public class MailTests
    {
        static readonly string Mail_dir = Path.Combine(Environment.GetEnvironmentVariable("RUN") ?? "/tmp/stubs-run", "mail");
        /// <summary>
        /// Folder of the backend's log files; the log names found in the zip must exist here.
        /// </summary>
        const string Logs_folder = @"C:\RenbeLio\Robotools\Project\Files\Logs\";

        /// <summary>
        /// The one kept message whose subject is the given one ("" when none arrived).
        /// </summary>
        static string Kept_mail(string subject)
        {
            // SingleOrDefault throws if two kept mails share the subject; the CRLF on both sides
            // keeps a longer subject that starts with the given one from matching.
            return Directory.GetFiles(Mail_dir, "*.eml").Select(File.ReadAllText).SingleOrDefault(m => m.Contains("\r\nSubject: " + subject + "\r\n")) ?? "";
        }

        /// <summary>
        /// The bytes of the attachment with the given file name, from its base64 part.
        /// </summary>
        static byte[] Attachment(string mail, string file_name)
        {
            // Matches the filename header, skips the part's remaining header lines up to the blank
            // line, and captures the base64 body; the line breaks inside it are ignored by
            // FromBase64String.
            Match part = Regex.Match(mail, "filename=\"?" + Regex.Escape(file_name) + "\"?\r\n(?:[^\r\n]+\r\n)*\r\n([A-Za-z0-9+/=\r\n]+)");
            Assert.True(part.Success, "no attachment " + file_name);
            return Convert.FromBase64String(part.Groups[1].Value);
        }

        [Fact]
        public void Feedback_mail_arrives_with_the_newest_logs_zipped()
        {
            Manager.Check_network_connection();
            Assert.True(Manager.Network_connection);
            string subject = "Feedback " + Guid.NewGuid().ToString("N");
            DateTime since = DateTime.Now;

            Manager.Send_Feedback(subject, "The mower stops on slopes", true, "Bug");

            var response = BackendFixture.Wait_for<SendFeedbackResponseEvent>(null, 30000, since);
            Assert.True(response.Success, response.Message);
            Assert.Equal("Thank you for your feedback!", response.Message);
            string mail = Kept_mail(subject);
            Assert.Contains("X-Envelope-To: team@mail.example, qa@mail.example\r\n", mail);
            Assert.Contains("X-Auth-User: feedback@mail.example\r\n", mail);
            Assert.Contains("The mower stops on slopes", mail);
            // Decoded as ASCII so the stored file names can be matched as text; PK\x03\x04 is the
            // zip local file header signature.
            string zip = Encoding.ASCII.GetString(Attachment(mail, "zip temp.zip"));
            Assert.StartsWith("PK\x03\x04", zip);
            // Names of the form yyyy.MM.dd_<digits and dots>.txt; Distinct is needed because a zip
            // stores each name twice, once in the local header and once in the central directory.
            List<string> logs = Regex.Matches(zip, @"\d{4}\.\d\d\.\d\d_[\d.]+\.txt").Cast<Match>().Select(m => m.Value).Distinct().ToList();
            Assert.InRange(logs.Count, 1, 3);
            Assert.All(logs, name => Assert.True(File.Exists(Logs_folder + name), name));
            string[] system_view = Encoding.UTF8.GetString(Attachment(mail, "system_view.txt")).Split('\n');
            // The first line is a timestamp; one second of slack covers the since value being
            // taken just before the send.
            Assert.True(DateTime.Parse(system_view[0]) >= since.AddSeconds(-1));
            Assert.Contains(system_view, line => line.StartsWith("lift_state: "));
            // The temporary zip must be gone after sending.
            Assert.False(File.Exists(@"C:\RenbeLio\Robotools\Project\Files\Temp\zip temp.zip"));
        }

        [Fact]
        public void Feedback_without_network_connection_sends_nothing()
        {
            string subject = "Offline " + Guid.NewGuid().ToString("N");
            DateTime since = DateTime.Now;
            bool connected = Manager.Network_connection;
            // The flag is forced off so the send takes its offline branch; finally restores it
            // even if Send_Feedback throws.
            Manager.Network_connection = false;
            try
            {
                Manager.Send_Feedback(subject, "No network", false, "Bug");
            }
            finally
            {
                Manager.Network_connection = connected;
            }

            var response = BackendFixture.Wait_for<SendFeedbackResponseEvent>(null, 5000, since);
            Assert.False(response.Success);
            Assert.Equal("Please Make Sure Your PC is Connected to the network.", response.Message);
            Assert.Equal("", Kept_mail(subject));
        }

        [Fact]
        public void Mail_goes_to_valid_addresses_and_an_invalid_one_is_refused()
        {
            Assert.True(Manager.Validate_Email_address("team@mail.example"));
            Assert.False(Manager.Validate_Email_address("team at mail.example"));
            // The display-name form is refused as well, even though the address inside it is
            // valid.
            Assert.False(Manager.Validate_Email_address("Team <team@mail.example>"));
            var mail_api = new MailAPI("feedback@mail.example", "feedback@mail.example", "test-password", "smtp.mail.example", 2525);
            string subject = "Mail " + Guid.NewGuid().ToString("N");

            Manager.Send_mail(mail_api, new List<string> { "team@mail.example" }, subject, "Hello", new List<string> { "qa@mail.example" });
            // An invalid recipient throws FormatException, and no message with that subject is
            // kept.
            Assert.Throws<FormatException>(() => Manager.Send_mail(mail_api, new List<string> { "team at mail.example" }, subject + " invalid"));

            string mail = Kept_mail(subject);
            // The Cc address is also among the envelope recipients.
            Assert.Contains("X-Envelope-To: team@mail.example, qa@mail.example\r\n", mail);
            Assert.Contains("\r\nCc: qa@mail.example\r\n", mail);
            Assert.Equal("", Kept_mail(subject + " invalid"));
        }
    }
}
