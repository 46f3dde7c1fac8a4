// Stand-in for the outside STM32 firmware-programmer program STM_Software_Programmer (RX robots), which
// cannot be had here. It holds only the members the back end calls. It reads the image file and opens the COM
// port named in the arguments, then counts the image's pages through as the line at the given baud rate would
// carry them, writing nothing to the robot; the result is success, or failed when the image (or an empty one) or the port cannot
// be had.

using System;
using System.IO;
using System.IO.Ports;
using System.Threading;

namespace STM_Software_Programmer
{
    public class FormMain
    {
        private const int PAGE_SIZE = 256;
        private const int RESULT_SUCCESS = 2;
        private const int RESULT_FAILED = 3;

        /// <summary>2 = success, anything else = failed.</summary>
        public int m_result;

        private string[] args;

        public FormMain(object owner)
        {
        }

        /// <summary>
        /// args as SW_Version_Programmer's: verify, image path, COM port, "True", "COMPort", baud rate, CPU memory size code, "1".
        /// </summary>
        public void Start(bool silent, string[] args)
        {
            this.args = args;
        }

        /// <summary>
        /// Programs the image given to Start and returns when done, m_result holding the result.
        /// </summary>
        public void Software_version_program_start()
        {
            m_result = RESULT_FAILED;
            byte[] image;
            try
            {
                image = File.ReadAllBytes(args[1]);
            }
            catch (Exception)
            {
                return;
            }
            if (image.Length == 0)
                return;
            using (SerialPort port = new SerialPort(args[2], int.Parse(args[5])))
            {
                try
                {
                    port.Open();
                }
                catch (Exception)
                {
                    return;
                }
                int pages = (image.Length + PAGE_SIZE - 1) / PAGE_SIZE;
                // 10 bits a byte on the line.
                Thread.Sleep(pages * PAGE_SIZE * 10 * 1000 / port.BaudRate);
            }
            m_result = RESULT_SUCCESS;
        }
    }
}
