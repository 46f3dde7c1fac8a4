using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace Server
{
    /// <summary>
    /// FTP client for the remote file server: folder listings with size and time, file size and download.
    /// Paths are full "ftp://host/folder/file" addresses; folder paths end with '/'.
    /// </summary>
    public class FtpAPI
    {
        private readonly NetworkCredential credentials;

        public FtpAPI(string user_name, string password)
        {
            credentials = new NetworkCredential(user_name, password);
        }

        /// <summary>
        /// The files directly in the folder (sub folders are left out), each with its name as Path. Errors
        /// (no connection, no such folder) are thrown to the caller.
        /// </summary>
        public List<GlobalVariables.FtpFileInfoType> Get_info_files(string path)
        {
            List<string> sub_folders;
            return List_directory(path, out sub_folders);
        }

        /// <summary>
        /// The files in the folder and in all its sub folders, each with its path relative to the folder
        /// ("name" or "sub folder/name"). An error ends the listing with what was found until then.
        /// </summary>
        public List<GlobalVariables.FtpFileInfoType> Get_all_files(string path)
        {
            List<GlobalVariables.FtpFileInfoType> files = new List<GlobalVariables.FtpFileInfoType>();
            if (!path.EndsWith("/"))
                path += "/";
            try
            {
                List<string> sub_folders;
                files.AddRange(List_directory(path, out sub_folders));
                foreach (string sub_folder in sub_folders)
                {
                    foreach (GlobalVariables.FtpFileInfoType file in Get_all_files(path + sub_folder + "/"))
                    {
                        file.Path = sub_folder + "/" + file.Path;
                        files.Add(file);
                    }
                }
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex);
            }
            return files;
        }

        /// <summary>
        /// The size of the file in bytes, 0 when it cannot be found. It is read from the listing of the file's
        /// folder, not with SIZE: Mono sends SIZE without switching to binary mode first, and servers that refuse
        /// SIZE in ASCII mode answer it with an error.
        /// </summary>
        public int File_size(string path)
        {
            try
            {
                int name_start = path.LastIndexOf('/') + 1;
                List<string> sub_folders;
                GlobalVariables.FtpFileInfoType file = List_directory(path.Substring(0, name_start), out sub_folders)
                    .Find(folder_file => folder_file.Path == path.Substring(name_start));
                return file == null ? 0 : (int)file.Size;
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex);
                return 0;
            }
        }

        /// <summary>
        /// Downloads the remote file to local_path. An existing local file is replaced only when overwrite is
        /// true. source_size is the size File_size reported; the callers compare it with the local file
        /// themselves and download again when they differ.
        /// </summary>
        public void File_download(string remote_path, string local_path, bool overwrite, int source_size)
        {
            if (!overwrite && File.Exists(local_path))
                return;
            try
            {
                FtpWebRequest request = Create_request(remote_path, WebRequestMethods.Ftp.DownloadFile);
                request.UseBinary = true;
                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                using (Stream remote_stream = response.GetResponseStream())
                using (FileStream local_stream = new FileStream(local_path, FileMode.Create, FileAccess.Write))
                {
                    remote_stream.CopyTo(local_stream);
                }
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex);
            }
        }

        private FtpWebRequest Create_request(string path, string method)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(path);
            request.Method = method;
            request.Credentials = credentials;
            return request;
        }

        /// <summary>
        /// The files of the folder (name, size, time) from its detailed listing, and the names of its sub folders.
        /// Both listing styles are read: Unix ("-rw-r--r-- 1 owner group 1234 Jan 31 12:00 name", the time is
        /// replaced by the year for older files) and DOS / IIS ("01-31-20  12:00PM  1234 name", "&lt;DIR&gt;" for
        /// a folder). Other lines (links, totals) are skipped.
        /// </summary>
        private List<GlobalVariables.FtpFileInfoType> List_directory(string path, out List<string> sub_folders)
        {
            List<GlobalVariables.FtpFileInfoType> files = new List<GlobalVariables.FtpFileInfoType>();
            sub_folders = new List<string>();
            using (FtpWebResponse response = (FtpWebResponse)Create_request(path, WebRequestMethods.Ftp.ListDirectoryDetails).GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string name;
                    bool is_folder;
                    long size;
                    DateTime date_time;
                    Match unix = Unix_listing_line.Match(line);
                    Match dos = Dos_listing_line.Match(line);
                    if (unix.Success)
                    {
                        name = unix.Groups["name"].Value;
                        is_folder = unix.Groups["type"].Value == "d";
                        size = long.Parse(unix.Groups["size"].Value);
                        string date = unix.Groups["month"].Value + " " + unix.Groups["day"].Value + " ";
                        if (unix.Groups["time_or_year"].Value.Contains(":"))
                        {
                            // A recent file: the year is the current one, or the last one for a date ahead of today.
                            date_time = DateTime.ParseExact(date + DateTime.Now.Year + " " + unix.Groups["time_or_year"].Value, "MMM d yyyy H:mm", CultureInfo.InvariantCulture);
                            if (date_time > DateTime.Now.AddDays(1))
                                date_time = date_time.AddYears(-1);
                        }
                        else
                            date_time = DateTime.ParseExact(date + unix.Groups["time_or_year"].Value, "MMM d yyyy", CultureInfo.InvariantCulture);
                    }
                    else if (dos.Success)
                    {
                        name = dos.Groups["name"].Value;
                        is_folder = dos.Groups["size"].Value == "<DIR>";
                        size = is_folder ? 0 : long.Parse(dos.Groups["size"].Value);
                        date_time = DateTime.ParseExact(dos.Groups["date"].Value + " " + dos.Groups["time"].Value.Replace(" ", "").ToUpper(),
                            new[] { "MM-dd-yy hh:mmtt", "MM-dd-yyyy hh:mmtt", "MM-dd-yy HH:mm", "MM-dd-yyyy HH:mm" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
                    }
                    else
                        continue;

                    if (name == "." || name == "..")
                        continue;
                    if (is_folder)
                        sub_folders.Add(name);
                    else
                        files.Add(new GlobalVariables.FtpFileInfoType { Path = name, Size = size, Date_time = date_time });
                }
            }
            return files;
        }

        private static readonly Regex Unix_listing_line = new Regex(
            @"^(?<type>[-d])\S{9}\S*\s+\d+\s+\S+\s+\S+\s+(?<size>\d+)\s+(?<month>[A-Za-z]{3})\s+(?<day>\d{1,2})\s+(?<time_or_year>\d{1,2}:\d{2}|\d{4}) (?<name>.+)$");

        private static readonly Regex Dos_listing_line = new Regex(
            @"^(?<date>\d{2}-\d{2}-(\d{4}|\d{2}))\s+(?<time>\d{1,2}:\d{2}\s*([AaPp][Mm])?)\s+(?<size><DIR>|\d+)\s+(?<name>.+)$");
    }
}
