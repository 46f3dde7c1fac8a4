using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace Server.API
{
    /// <summary>
    /// Client of the Priority ERP web gateway: robot data and mainboard updates over HTTP.
    /// A robot's record comes back as "Key=Value" lines (entry 0 "ErrorCode=...", entry 1 "ErrorMsg=...",
    /// entry 19 "Platform=..."); the update procedures answer with a plain text.
    /// </summary>
    public static class PriorityAPI
    {
        public enum PriorityUpadateParamsProcedure
        {
            Mainboard_replacement
        }

        private static string Gateway_url = "http://priority-gateway.example:8470/";

        /// <summary>
        /// Registers the procedure for the robot. For Mainboard_replacement the gateway answers the robot's software
        /// version (a number), or a text holding "Replacement procedure was: Unsuccessful". Empty when the gateway
        /// cannot be reached.
        /// </summary>
        public static string Update_priority_parameters(string serial_number, int robot_type, int mainboard_version, string mainboard_serial_number,
            PriorityUpadateParamsProcedure procedure)
        {
            try
            {
                return Send("robots/" + Uri.EscapeDataString(serial_number) + "/procedures/" + procedure,
                    Form(robot_type, mainboard_serial_number, mainboard_version), 0);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Reports the robot's mainboard serial number and version. The gateway answers an empty text when the record
        /// was updated and the reason otherwise. Empty when the gateway cannot be reached.
        /// </summary>
        public static string Update_priority_mainboard_version(string robot_serial_number, int robot_type, string mainboard_serial_number, int mainboard_version)
        {
            try
            {
                return Send("robots/" + Uri.EscapeDataString(robot_serial_number) + "/mainboard",
                    Form(robot_type, mainboard_serial_number, mainboard_version), 0);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The robot's ERP record as "Key=Value" entries (entry 1 holds "ErrorMsg=...", entry 19 "Platform=...").
        /// When the gateway cannot be reached the list holds one entry, the error text (the .NET Framework text for a
        /// failed name lookup or connection). A timeout of 0 keeps the default.
        /// </summary>
        public static List<string> Get_all_robot_data_from_priority(string robot_serial_number, int timeout = 0)
        {
            try
            {
                string answer = Send("robots/" + Uri.EscapeDataString(robot_serial_number), null, timeout);
                return new List<string>(answer.Replace("\r", "").TrimEnd('\n').Split('\n'));
            }
            catch (WebException e) when (e.Status == WebExceptionStatus.NameResolutionFailure)
            {
                return new List<string> { "The remote name could not be resolved: '" + new Uri(Gateway_url).Host + "'" };
            }
            catch (WebException e) when (e.Status == WebExceptionStatus.ConnectFailure)
            {
                return new List<string> { "Unable to connect to the remote server" };
            }
            catch (Exception e)
            {
                return new List<string> { e.Message };
            }
        }

        private static string Form(int robot_type, string mainboard_serial_number, int mainboard_version)
        {
            return "RobotType=" + robot_type + "&MainboardSerialNumber=" + Uri.EscapeDataString(mainboard_serial_number ?? string.Empty) +
                   "&MainboardVersion=" + mainboard_version;
        }

        /// <summary>
        /// GET (form null) or POST of a form to the gateway; the answer's text.
        /// </summary>
        private static string Send(string path, string form, int timeout)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Gateway_url + path);
            if (timeout > 0)
                request.Timeout = timeout;
            if (form != null)
            {
                byte[] body = Encoding.UTF8.GetBytes(form);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }
    }
}
