using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using static Server.GlobalVariables;
using System.Text;
using System.Threading.Tasks;
using System.IO;

namespace Server
{
    public static class HttpAPI
    {
        /// <summary>
        /// Agreed key appended to requests before the code is calculated.
        /// </summary>
        private const string CRC_AGREED_KEY = "<CRC_AGREED_KEY>";

        public static string Get_command(string request_uri_string, int? timeout = null)
        {
            WebRequest reqGET = WebRequest.Create(request_uri_string);
            reqGET.Method = "GET";
            if (timeout != null)
                reqGET.Timeout = timeout.Value;

            StreamReader sr;
            try
            {
                WebResponse response = reqGET.GetResponse();
                sr = new StreamReader(response.GetResponseStream());
            }
            catch (Exception e)
            {
                (e as WebException)?.Response?.Close(); // an error status holds its connection until its response is closed
                return "ERROR " + e.Message; // marked as a failure, never taken for the server's answer
            }

            using (sr) // closing the response stream frees the connection for the next request
                return sr.ReadToEnd();
        }


        /// <summary>
        /// Added html request uri.
        /// </summary>
        /// <param name="get_referer">request uri.</param>
        /// <param name="get_data">request data (URL path).</param>
        /// <param name="timeout">timeout request.</param>
        /// <returns>Returns the response in string format.</returns>
        public static string Get_command_ross(string get_referer, string get_data, int? timeout = null)
        {
            string str = get_referer + "?" + get_data;
            CRC_calculation(ref str, CRC_AGREED_KEY);
            return Get_command(str, timeout);
        }

        public static void CRC_calculation(ref string str, string crc_code = "<CRC_AGREED_KEY>")
        {

            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

            byte[] bs = Encoding.ASCII.GetBytes(str + crc_code);
            string sCode = "&Code=";
            bs = md5.ComputeHash(bs);

            foreach (byte b  in bs)
            {
                sCode += b.ToString("x2");
            }
            str = str + sCode;
        }

     

        public static Dictionary<string, DateTime> Get_all_files(string url, string user_name, string pass)
        {
            Dictionary<string, DateTime> result = new Dictionary<string, DateTime>();
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Credentials = new NetworkCredential(user_name, pass);
            using (var response = request.GetResponse())
            {
                using (var stream = new StreamReader(response.GetResponseStream()))
                {
                    stream.ReadToEnd();
                }
            }

            return result;
        }

        public static async Task<int> File_size(string uri)
        {
            try
            {
                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(uri);
                req.Credentials = new NetworkCredential("files_user", "<FTP_PASSWORD>");
                req.Method = "HEAD";
                long len;
                using (WebResponse resp = req.GetResponse())
                {
                    len = resp.ContentLength;
                }
                return (int)len;
            }
            catch(Exception)
            {
                return 0;
            }
        }

        public static async Task File_download(string uri, string local_path, string user_name, string password)
        {
            WebClient webClient = new WebClient();
            webClient.Credentials = new NetworkCredential(user_name, password);
            webClient.DownloadFile(new Uri(uri), local_path); // ends on any thread, beside any other download; a failed download throws
        }
                   

    }
}
