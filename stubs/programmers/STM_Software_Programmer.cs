// Stand-in for the outside STM32 firmware-programmer program STM_Software_Programmer (RX robots), which
// cannot be had here. It holds only the members the back end calls. It programs nothing: the result stays
// "failed".

namespace STM_Software_Programmer
{
    public class FormMain
    {
        /// <summary>2 = success, anything else = failed.</summary>
        public int m_result;

        public FormMain(object owner)
        {
        }

        public void Start(bool silent, string[] args)
        {
        }

        public void Software_version_program_start()
        {
            m_result = 0;
        }
    }
}
