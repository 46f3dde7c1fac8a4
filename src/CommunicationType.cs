using System;
using System.Collections.Generic;
using System.Threading;

namespace Server
{
    /// <summary>
    /// Base of the robot links (ComPort, BLE, HttpClientDevice). The link puts the received bytes into the cyclic
    /// Incomming_buffer, advances Receive_buffer_cyclic_index and signals the event RobotAPI handed in; RobotAPI's
    /// incoming thread drains the buffer with its own read index (RobotAPI.Incoming_communication_handler).
    /// The members a link does not support answer "closed / nothing".
    /// </summary>
    public abstract class CommunicationType
    {
        public volatile int Receive_buffer_cyclic_index;
        public byte[] Incomming_buffer = new byte[GlobalVariables.PC_BUFFER_SIZE];
        public AutoResetEvent Incoming_byte_auto_reset_event = new AutoResetEvent(false);
        public int Robot_get_configuration_wait_time = Manager.SHORT_TIME_FOR_ROBOT_RESPONSE;
        private readonly AutoResetEvent incoming_auto_reset_event;
        // write index of the last link of each reader (its event): RobotAPI makes a new link on every Set_Connection_Type
        // while its reader keeps its read index, so a new link goes on writing where the one before stopped
        private static readonly Dictionary<AutoResetEvent, int> last_cyclic_index = new Dictionary<AutoResetEvent, int>();

        protected CommunicationType(AutoResetEvent incoming_auto_reset_event)
        {
            this.incoming_auto_reset_event = incoming_auto_reset_event;
            lock (last_cyclic_index)
            {
                if (incoming_auto_reset_event != null && last_cyclic_index.TryGetValue(incoming_auto_reset_event, out int index))
                    Receive_buffer_cyclic_index = index;
            }
        }

        /// <summary>
        /// Add_incoming_bytes, the producer side of the cyclic buffer (single producer).
        /// </summary>
        protected void Add_incoming_bytes(byte[] buffer, int count)
        {
            int index = Receive_buffer_cyclic_index;
            for (int i = 0; i < count; i++)
            {
                Incomming_buffer[index] = buffer[i];
                index = (index + 1) % GlobalVariables.PC_BUFFER_SIZE;
            }
            Receive_buffer_cyclic_index = index;
            lock (last_cyclic_index)
                last_cyclic_index[incoming_auto_reset_event] = index;
            Incoming_byte_auto_reset_event.Set();
            incoming_auto_reset_event.Set();
        }

        public virtual bool Update_port_parameters(string port_name, GlobalVariables.DeviceType device_type, GlobalVariables.RobotType robot_type)
        {
            return false;
        }

        public virtual bool Update_port_parameters(string robot_serial, string station_name, int session_id, bool remote)
        {
            return false;
        }

        public virtual void Update_port_name(string port_name)
        {
        }

        /// <summary>
        /// Open, throws when the link cannot be opened (UnauthorizedAccessException for a port in use, RobotAPI.Find_robot).
        /// </summary>
        public virtual bool Open()
        {
            return false;
        }

        /// <summary>
        /// Open with retries; false when every try failed (the last error is shown to the user when show_message).
        /// A port in use (UnauthorizedAccessException) is not retried but thrown to the caller.
        /// </summary>
        public virtual bool Open(int retries, bool show_message)
        {
            for (int i = 1; i <= retries; i++)
            {
                try
                {
                    if (Open())
                        return true;
                }
                catch (Exception e) when (!(e is UnauthorizedAccessException))
                {
                    if (i == retries && show_message)
                        Manager.Show_user_message("Open Comport", e.Message);
                }
                Thread.Sleep(100);
            }
            return false;
        }

        public virtual bool Try_open()
        {
            try
            {
                return Open();
            }
            catch (Exception)
            {
                return false;
            }
        }

        public virtual bool Close(string caller_name = null)
        {
            return true;
        }

        public virtual bool Is_open()
        {
            return false;
        }

        public virtual void Write(byte[] buffer, int offset, int count)
        {
        }

        public virtual void Discard_in_buffer()
        {
        }

        public virtual void Add_new_locked_comport(string port_name)
        {
        }

        public virtual List<string> Get_ports_name()
        {
            return new List<string>();
        }

        public virtual List<string> Get_available_port_names()
        {
            return Get_ports_name();
        }

        public virtual string Get_port_name()
        {
            return string.Empty;
        }
    }
}
