using System.Collections.Generic;

namespace Server.Data_History
{
    /// <summary>
    /// A robot's work history (operations, stop / departure-disable / near-wire-end reasons, zone areas) for the
    /// history screen. The base class itself stands for a robot model without history: it loads nothing.
    /// The per-model loaders (RsDataHistoryAPI, RcDataHistoryAPI, RkDataHistoryAPI) are not implemented yet
    /// either, so History_parameters stays empty.
    /// </summary>
    public class DataHistoryAPI
    {
        public List<object> History_parameters = new List<object>();

        protected string robot_serial_number;

        public DataHistoryAPI(string robot_serial_number)
        {
            this.robot_serial_number = robot_serial_number;
        }

        public virtual void Get_departure_disable_reasons()
        {
        }

        public virtual void Get_near_wire_end_reasons()
        {
        }

        public virtual void Get_stop_reasons()
        {
        }

        public virtual void Get_zones_area()
        {
        }

        public virtual void Get_robot_operations()
        {
        }
    }
}
