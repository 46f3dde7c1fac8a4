/*
 * Event arguments in which every value is optional and null means not given. The constructor sets
 * only Debug_enable, Send_rom_crc and Factory_default. Rom_crc has no constructor parameter and
 * stays null unless it is assigned afterwards.
 */
namespace Server.Events
{
    public class GeneralEvent : BaseEventArgs
    {
        public bool? Debug_enable;
        public int? Rom_crc;
        public bool? Send_rom_crc;
        public bool? Factory_default;

        public GeneralEvent(bool? debug_enable = null, bool? send_rom_crc = null, 
            bool? factory_default = null)
        {
            if (debug_enable.HasValue)
                Debug_enable = debug_enable.Value;
            if (send_rom_crc.HasValue)
                Send_rom_crc = send_rom_crc;
            if (factory_default.HasValue)
                Factory_default = factory_default;
        }
    }
}
