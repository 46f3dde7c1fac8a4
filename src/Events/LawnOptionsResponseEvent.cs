/*
 * Carries lawn options in three forms: a DataTable, the RS/RC LawnOptionsInfo fields, and the
 * LawnOptionsAlternativeInfo used for RK robots, which declares no members of its own.
 */
using System.Data;
using static Server.GlobalVariables;

namespace Server.Events
{
    public class LawnOptionsResponseEvent : BaseEventArgs
    {
        public DataTable Lawn_options_table;
        public LawnOptionsInfo Lawn_options_info;
        public LawnOptionsAlternativeInfo Lawn_options_alternative_info;

        public LawnOptionsResponseEvent(DataTable lawn_options_table, LawnOptionsInfo lawn_options_info, LawnOptionsAlternativeInfo lawn_options_alternative_info)
        {
            Lawn_options_table = lawn_options_table;
            Lawn_options_info = lawn_options_info;
            Lawn_options_alternative_info = lawn_options_alternative_info;
        }
    }
}
