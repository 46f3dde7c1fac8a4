// Stand-in for the outside firmware-programmer program SW_Version_Programmer (RS / RK robots), which
// cannot be had here. It holds only the members the back end calls. It reads the image file and opens the COM
// port named in the arguments, then counts the image's pages through as the line at the given baud rate would
// carry them, writing nothing to the robot; it ends with success, or with a failed result and a message when
// the image (or an empty one) or the port cannot be had.

using System;
using System.IO;
using System.IO.Ports;
using System.Threading;

namespace SW_Version_Programmer
{
    public class FormMain
    {
        private const int PAGE_SIZE = 256;
        private const int RESULT_BUSY = 1;
        private const int RESULT_SUCCESS = 2;
        private const int RESULT_FAILED = 3;

        /// <summary>1 = busy, 2 = success, anything else = failed.</summary>
        public volatile int m_result;
        public string user_info_str = string.Empty;

        private readonly string[] args;
        private volatile uint received_pages;
        private uint total_pages;

        /// <summary>
        /// args: verify, image path, COM port, "True", "COMPort", baud rate, CPU memory size code, "1".
        /// </summary>
        public FormMain(string[] args)
        {
            this.args = args;
        }

        /// <summary>
        /// Returns at once: busy (1) while the pages go in the background, or failed with user_info_str set.
        /// </summary>
        public void Start_programming()
        {
            byte[] image;
            try
            {
                image = File.ReadAllBytes(args[1]);
            }
            catch (Exception ex)
            {
                m_result = RESULT_FAILED;
                user_info_str = "Can't read the image file " + args[1] + ": " + ex.Message;
                return;
            }
            if (image.Length == 0)
            {
                m_result = RESULT_FAILED;
                user_info_str = "The image file " + args[1] + " is empty";
                return;
            }
            SerialPort port = new SerialPort(args[2], int.Parse(args[5]));
            try
            {
                port.Open();
            }
            catch (Exception ex)
            {
                m_result = RESULT_FAILED;
                user_info_str = "Can't open " + args[2] + ": " + ex.Message;
                return;
            }
            total_pages = (uint)((image.Length + PAGE_SIZE - 1) / PAGE_SIZE);
            received_pages = 0;
            m_result = RESULT_BUSY;
            new Thread(() =>
            {
                // 10 bits a byte on the line.
                int page_time_ms = PAGE_SIZE * 10 * 1000 / port.BaudRate;
                while (received_pages < total_pages)
                {
                    Thread.Sleep(page_time_ms);
                    received_pages++;
                }
                port.Close();
                m_result = RESULT_SUCCESS;
            }) { IsBackground = true }.Start();
        }

        public uint Get_received_pages_number()
        {
            return received_pages;
        }

        public uint Get_total_pages_number()
        {
            return total_pages;
        }
    }
}
