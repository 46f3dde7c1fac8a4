/*
 * Event arguments for an SdCardCommand, carrying a list of SdFileType entries, an end-of-process
 * flag, a file count, and optionally a file name and its content. The last two default to null, so
 * receivers must expect null when only the list is sent.
 */
using System.Collections.Generic;
using static Server.GlobalVariables;

namespace Server.Events
{
    public class SdCardEvent : BaseEventArgs
    {
        public List<SdFileType> Sd_files;
        public SdCardCommand Sd_card_command;
        public string File_name;
        public string File_content;
        public bool Proccess_end;
        public int Files_count;

        public SdCardEvent(SdCardCommand sd_card_command, List<SdFileType> sd_files, bool proccess_end, int files_count, string file_name = null, string file_content = null)
        {
            Sd_card_command = sd_card_command;
            Sd_files = sd_files;
            Proccess_end = proccess_end;
            Files_count = files_count;
            File_name = file_name;
            File_content = file_content;
        }
    }
}
