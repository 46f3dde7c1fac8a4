// Stand-in for the outside firmware-programmer program SW_Version_Programmer (RS / RK robots), which
// cannot be had here. It holds only the members the back end calls. It programs nothing: Start_programming
// ends at once with a failed result and a message saying so.

namespace SW_Version_Programmer
{
    public class FormMain
    {
        /// <summary>1 = busy, 2 = success, anything else = failed.</summary>
        public int m_result;
        public string user_info_str = string.Empty;

        /// <summary>
        /// args: verify, image path, COM port, "True", "COMPort", baud rate, CPU memory size code, "1".
        /// </summary>
        public FormMain(string[] args)
        {
        }

        public void Start_programming()
        {
            m_result = 0;
            user_info_str = "The firmware programmer is not available in this build; nothing was programmed.";
        }

        public uint Get_received_pages_number()
        {
            return 0;
        }

        public uint Get_total_pages_number()
        {
            return 0;
        }
    }
}
