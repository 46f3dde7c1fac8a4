/*
 * Talks to a robot over a serial port, BLE or an HTTP client: it builds framed packets that end in
 * a checksum, queues them for a background sender thread, and runs a second background thread that
 * rebuilds incoming bytes into packets and dispatches them by packet type and message name.
 * Replies are written into Response_info by message id and announced through AutoResetEvents, so a
 * request method resets an event, queues a packet and then waits on that event with a timeout. The
 * packet ids drawn when a packet is built are kept in Packet_id_1 and Packet_id_2 and compared
 * with the ids in replies to recognise acknowledgements. Debug packets become display text, file
 * rows, graph points and events published through Manager. Many virtual members return null, false
 * or nothing here, and subclasses of this abstract class override them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using Server.Interfaces;
using static Server.GlobalVariables;

namespace Server
{
    /// <summary>
    /// A concrete subclass per robot family supplies the name tables and overrides the empty
    /// handlers. Each instance owns two background threads started in its constructor. Several
    /// fields are static, though: the connection type, the acknowledgement event, the SD-card
    /// event, the safety counter and the requested EEPROM index and value. They are therefore
    /// shared by every instance and overwritten by each new one.
    /// </summary>
    public abstract class RobotAPI : DeviceTypeAPI, IRobotAPI
    {
        public const int SYSTEM_OPERATION_STOP_EVENT_HISTORY_SIZE = 10;
        public const int BATTERY_RUN_TIME_HISTORY_SIZE = 10;
        public const uint EMPTY_EEPROM = 0xFFFFFFFF;
        /// <summary>
        /// Positions in the Robot_configuration api_parameters list. Update_robot_configuration
        /// writes the slots family_type through mainboard_version, which are indices 0 to 3.
        /// </summary>
        protected enum RobotConfigurationParameters
        {
            family_type,
            software_configuration_id,
            software_version_release_id,
            mainboard_version,
            Configuration,
        }

        /// <summary>
        /// Factory_default_performe sends the value as a single payload byte, so the declaration
        /// order is the value sent: None is 0 and Software_upgrade is 6.
        /// </summary>
        public enum FactoryDefaultType
        {
            None,
            Factory_default_software,
            Factory_default_hardware,
            Factory_default_erase,
            Factory_default_release,
            Factory_default_out_of_the_box,
            Software_upgrade
        }

        /// <summary>
        /// 0xFE equals the literal bitmap argument passed by the EEPROM get and set requests
        /// further down. The bit members are the single bits 0x01 through 0x80.
        /// </summary>
        public enum EepromParameterBitmap
        {
            bitmap_type_eeprom_index = 0xFF,
            bitmap_type_fixed_id = 0xFE,
            bitmap_type_bitmap_bit_0 = 1 << 0,
            bitmap_type_bitmap_bit_1 = 1 << 1,
            bitmap_type_bitmap_bit_2 = 1 << 2,
            bitmap_type_bitmap_bit_3 = 1 << 3,
            bitmap_type_bitmap_bit_4 = 1 << 4,
            bitmap_type_bitmap_bit_5 = 1 << 5,
            bitmap_type_bitmap_bit_6 = 1 << 6,
            bitmap_type_bitmap_bit_7 = 1 << 7
        }

        public enum Markers
        {
            MARKER_ID_DS_ZONE_MAIN,
            MARKER_ID_DS_ZONE_A,
            MARKER_ID_DS_ZONE_B,
            MARKER_ID_MISC_1,
            MARKER_ID_MISC_2,
            MARKER_ID_MISC_3,
            MARKER_ID_MISC_4,
            MARKER_ID_MISC_5,
            MARKER_ID_MISC_6,
            MARKER_ID_MISC_7,
            MARKER_ID_MISC_8,
            MARKER_ID_MISC_9,
            MARKER_ID_MISC_10
        }

        /// <summary>
        /// Both threads are created in the constructor and run endless loops. They are background
        /// threads, so they do not keep the process alive.
        /// </summary>
        private Thread incoming_communication_buffer_handler_thread;
        private Thread outgoing_communication_handler_thread;
        /// <summary>
        /// Robot_packet_send fills the queue from any thread. Outgoing_communication_handler drains
        /// it, woken by the queue's own event.
        /// </summary>
        private GlobalVariables.OutgoingPacketsQueue outgoing_packets_queue;
        /// <summary>
        /// Replaced by Set_Connection_Type. It is also replaced by Outgoing_communication_handler,
        /// which switches it to the device stored with each item it takes from the queue.
        /// </summary>
        public CommunicationType Communication_device;
        /// <summary>
        /// Handed to every communication device created in Set_Connection_Type. The incoming thread
        /// blocks on it before it drains the device's cyclic buffer.
        /// </summary>
        public AutoResetEvent Incoming_auto_reset_event;
        public AutoResetEvent Outgoing_auto_reset_event;
        /// <summary>
        /// Set by Update_robot_configuration after a valid configuration reply has stored
        /// found_robot. Find_robot and Robot_get_type wait on it.
        /// </summary>
        public AutoResetEvent Find_robot_auto_reset_event;
        public AutoResetEvent Get_rom_crc_reset_event;
        public AutoResetEvent Api_params_returned;
        public static AutoResetEvent Sd_card_auto_reset_event;
        /// <summary>
        /// Static, so the last call to Set_Connection_Type on any instance decides which branch
        /// Find_robot takes on every instance.
        /// </summary>
        private static GlobalVariables.ConnectionType Robot_connection_type;
        public static int Bit_test_id;
        public bool Is_smart_test;
        /// <summary>
        /// Ids of the last packet built with random ids. Robot_prepare_packet_to_send writes them,
        /// and the incoming handlers compare reply bytes with them to recognise an acknowledgement.
        /// </summary>
        protected byte Packet_id_1;
        protected byte Packet_id_2;
        /// <summary>
        /// One event shared by all instances; each constructor replaces it. It is set when a
        /// reply's ids match Packet_id_1 and Packet_id_2, and on every Robot_configuration or
        /// Miscellaneous reply.
        /// </summary>
        protected static AutoResetEvent Acknowledge_recived_auto_reset_event;
        public AutoResetEvent ble_connection_type;
        public AutoResetEvent Bit_recived_auto_reset_event;
        public AutoResetEvent uart_connection_type;
        public AutoResetEvent Eeprom_params_received;
        public AutoResetEvent Bit_results_received;
        /// <summary>
        /// Id of the last string reply, read from byte 5; it stays -1 until the first one arrives.
        /// </summary>
        public int Received_string_id = -1;

        public static bool Acknowledge_recived;

        /// <summary>
        /// Robot_get_eeprom_param sets this before it sends. It tells
        /// Analyze_incoming_eeprom_param_get_message which api_parameters slot receives the reply.
        /// A second request sent before the first reply arrives therefore moves the slot where that
        /// first reply lands.
        /// </summary>
        public static int Requested_eeprom_param_index;
        public static int Requested_eeprom_param_value;
        protected RobotType found_robot;
        /// <summary>
        /// Subclasses supply these name tables and the base returns null. Convert_area_robot_to_pc
        /// reads the two zone-area tables and indexes them directly.
        /// </summary>
        public virtual string[] Language_name { get { return null; } }
        public virtual string[] Lawn_options_table_columns { get { return null; } }
        public virtual string[] Operation_events_log_table_columns { get { return null; } }
        public virtual string[] Battery_run_time_log_table_columns { get { return null; } }
        public virtual string[] Zone_area_name_in_meters { get { return null; } }
        public virtual string[] Zone_area_name_in_feet { get { return null; } }

        /// <summary>
        /// A debug line is displayed only when it starts with this text; an empty string shows
        /// every line.
        /// </summary>
        public string Debug_Raw_data_filter;
        /// <summary>
        /// One flag per debug value column. A false flag hides that column from the raw display
        /// line but not from the file row. The list is grown with true entries whenever a wider
        /// data packet arrives.
        /// </summary>
        public List<bool> Debug_Raw_data_index_filter;

        /// <summary>
        /// Rolling counter placed from bit 3 upward in the remote-control flags byte. It counts 0
        /// to 14 and then wraps to 0.
        /// </summary>
        public static byte Remote_control_safety_counter;


        public int Requested_string_id;
        /// <summary>
        /// Indexed by API message id. Each entry holds the parameters of the latest reply for that
        /// message and the packet ids the reply came with.
        /// </summary>
        public List<GlobalVariables.ResponseInfoType> Response_info;
        private string debug_raw_data;
        private string debug_saving_file_data;
        public GlobalVariables.DebugInfoType Debug_info;
        public bool Add_timestamp;
        public bool Debug_selection_enable;
        public bool Debug_graph_enable;
        public List<DebugGraphParameterType> Debug_graph_parameters;

        /// <summary>
        /// Placed between a debug file row and its timestamp.
        /// </summary>
        public const string DEBUG_FILE_TIMESTAMP_SEPERATOR = " T*";

        /// <summary>
        /// The steps run in a fixed order: reset the state, create the events, start both threads,
        /// and only then open the connection. The threads therefore exist before any device can
        /// signal Incoming_auto_reset_event. Because that event is auto-reset, a signal raised
        /// before the thread reaches WaitOne is kept for it. Events created with true start
        /// signaled; the Wait_for_* methods reset them before waiting.
        /// </summary>
        public RobotAPI(GlobalVariables.ConnectionType connection_type, GlobalVariables.DeviceType device_type, GlobalVariables.RobotType robot_type, string com_port = null) : base(connection_type, device_type, robot_type)
        {
            Init_Robot_settings();
            Robot_connection_type = ConnectionType.No_connection;

            Acknowledge_recived_auto_reset_event = new AutoResetEvent(true);
            uart_connection_type = new AutoResetEvent(true);

            ble_connection_type = new AutoResetEvent(true);
            Bit_recived_auto_reset_event = new AutoResetEvent(true);
            Eeprom_params_received = new AutoResetEvent(true);

            // Created unsignaled, so the first WaitOne on each of these blocks until a real signal
            // arrives.
            Incoming_auto_reset_event = new AutoResetEvent(false);
            Find_robot_auto_reset_event = new AutoResetEvent(false);
            Get_rom_crc_reset_event = new AutoResetEvent(false);
            Outgoing_auto_reset_event = new AutoResetEvent(false);
            Api_params_returned = new AutoResetEvent(true);
            Bit_results_received = new AutoResetEvent(false);
            // Static, so each new instance replaces the SD-card event that all instances share.
            Sd_card_auto_reset_event = new AutoResetEvent(true);
            Response_info = new List<GlobalVariables.ResponseInfoType>();
            Is_smart_test = true;

            outgoing_packets_queue = new GlobalVariables.OutgoingPacketsQueue();
            Bit_test_id = 0;

            if (incoming_communication_buffer_handler_thread != null) incoming_communication_buffer_handler_thread.Abort();
            incoming_communication_buffer_handler_thread = new Thread(new ThreadStart(Incoming_communication_handler)) { IsBackground = true, Name = "Robot Api Incomming thread" };
            incoming_communication_buffer_handler_thread.Start();

            if (outgoing_communication_handler_thread != null) outgoing_communication_handler_thread.Abort();
            outgoing_communication_handler_thread = new Thread(new ThreadStart(Outgoing_communication_handler)) { IsBackground = true, Name = "Robot Api Outgoing thread" };
            outgoing_communication_handler_thread.Start();

            Set_Connection_Type(connection_type, com_port);
        }

        /// <summary>
        /// Returns the per-robot state to its start values, including globals such as
        /// Received_all_robot_settings and Number_of_eeproms_in_robot and the static fields shared
        /// with other instances. The constructor calls it, and it can be called again to forget a
        /// previous robot: found_robot goes back to None and the debug filters are cleared.
        /// </summary>
        public void Init_Robot_settings()
        {
            debug_raw_data = string.Empty;
            Requested_string_id = 0;
            Packet_id_1 = 0;
            Packet_id_2 = 0;
            GlobalVariables.Received_all_robot_settings = false;
            GlobalVariables.Number_of_eeproms_in_robot = 0;
            Requested_eeprom_param_index = 0;
            Requested_eeprom_param_value = 0;
            RobotAPI.Remote_control_safety_counter = 0;
            RobotAPI.Acknowledge_recived = false;
            Debug_info = new DebugInfoType();
            Debug_graph_parameters = new List<DebugGraphParameterType>();
            Add_timestamp = false;
            Debug_selection_enable = true;
            Debug_graph_enable = true;
            found_robot = RobotType.None;
            Debug_Raw_data_filter = string.Empty;
            Debug_Raw_data_index_filter = new List<bool>();
        }

        /// <summary>
        /// Set_Connection_Type
        /// </summary>
        public void Set_Connection_Type(ConnectionType connection_type, string com_port = null)
        {
            // Records the type in the static Robot_connection_type, then builds the matching
            // device bound to Incoming_auto_reset_event. Serial creates a new ComPort on each call
            // and opens it only when a port name is given. BLE keeps an existing BLE object and
            // reopens it on a fixed port name. HTTP creates a device without opening it. Any other
            // type leaves Communication_device as it was.
            Manager.Add_line_to_log_file("Set Robot Connection Type", "Connection Type - " + connection_type.ToString());
            Robot_connection_type = connection_type;
            switch (connection_type)
            {
                case ConnectionType.Serial_port:
                    Communication_device = new ComPort(Incoming_auto_reset_event);

                    if (com_port != null)
                    {
                        Communication_device.Update_port_parameters(com_port, Device_type, Robot_type);
                        Communication_device.Try_open();
                    }
                    break;

                case ConnectionType.Ble:
                    // An existing BLE device is kept rather than replaced, so its state carries
                    // over into the next Try_open.
                    if (Communication_device != null && Communication_device is BLE)
                    {
                    }
                    else
                    {
                        Communication_device = new BLE(Incoming_auto_reset_event);
                    }
                    Communication_device.Update_port_parameters("COM101", Device_type, Robot_type);
                    Communication_device.Try_open();
                    break;

                case ConnectionType.Http_client:
                    Communication_device = new HttpClientDevice(Incoming_auto_reset_event);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Robot_com_handler
        /// </summary>
        public override void Incoming_communication_handler()
        {
            // A byte-level state machine that turns the device's cyclic receive buffer into
            // packets. It accepts two layouts. In the normal layout byte 1 is the size, byte 2 the
            // type and byte 3 the message id. In the indication layout byte 1 is 1, bytes 2-3 are
            // a 16-bit size, byte 4 the type, byte 5 the message id, and bytes 6 and 7 carry two
            // indication bytes. The states are: 0 look for the start byte, 1 read the size or
            // marker, 4 and 5 read the size bytes, 2 read the type, 3 read the body. The size
            // counts every byte from the start byte through the checksum.
            byte val = 0;
            // Read position in the device's ring buffer. It trails Receive_buffer_cyclic_index and
            // wraps at PC_BUFFER_SIZE, so bytes left unread on one wake are parsed on the next.
            int incomming_bytes_index = 0;
            byte[] Incomming_packet_buffer = new byte[GlobalVariables.MAX_INCOMING_PACKET_SIZE];
            byte incoming_state = 0;
            int incoming_packet_counter = 0;
            int incoming_packet_size = 0;
            int incoming_packet_type = 0;
            int message_id = 0;
            int indication_byte_1 = 0;
            int indication_byte_2 = 0;
            bool is_indication = false;

            while (true)
            {
                if (Communication_device != null && Incoming_auto_reset_event != null)
                {
                    // Blocks until the device signals that bytes arrived. Every byte up to the
                    // device's write index is then parsed in one pass, possibly spanning several
                    // packets or part of one.
                    Incoming_auto_reset_event.WaitOne();
                    while (Communication_device.Receive_buffer_cyclic_index != incomming_bytes_index)
                    {
                        val = Communication_device.Incomming_buffer[incomming_bytes_index];
                        incomming_bytes_index = (incomming_bytes_index + 1) % (GlobalVariables.PC_BUFFER_SIZE);

                        switch (incoming_state)
                        {
                            case 0: //=== Looking for starting ===
                                if (val == GlobalVariables.PACKET_START)
                                {
                                    // A fresh array for each packet means later bytes never
                                    // overwrite the array handed to
                                    // Analyze_incoming_communication_packet. A handler still
                                    // holding it keeps seeing its own packet.
                                    Incomming_packet_buffer = new byte[GlobalVariables.MAX_INCOMING_PACKET_SIZE];
                                    incoming_packet_counter = 0;
                                    incoming_packet_type = 0;
                                    message_id = 0;
                                    indication_byte_1 = 0;
                                    indication_byte_2 = 0;
                                    is_indication = false;
                                    Incomming_packet_buffer[0] = val;
                                    incoming_state = 1;
                                    incoming_packet_counter++;
                                }
                                break;

                            case 1:
                                Incomming_packet_buffer[1] = val;
                                // A byte 1 of 1 selects the indication layout. Any other value is
                                // the packet size itself, which limits normal packets to 255
                                // bytes.
                                if (val == 1)
                                {
                                    incoming_state = 4;
                                    is_indication = true;
                                    incoming_packet_counter++;
                                }
                                else
                                {
                                    incoming_state = 2;
                                    incoming_packet_counter++;
                                    incoming_packet_size = val;
                                }
                                break;

                            case 4:
                                incoming_state = 5;
                                Incomming_packet_buffer[incoming_packet_counter] = val;
                                incoming_packet_counter++;
                                break;

                            case 5:
                                incoming_state = 2;
                                Incomming_packet_buffer[incoming_packet_counter] = val;
                                // Bytes 2 and 3 hold the 16-bit size of an indication packet.
                                // Converting them also consumes the value just stored at index 3.
                                incoming_packet_size = GlobalFunctions.Convert_byte_array_to_ushort_value(Incomming_packet_buffer, 2);
                                incoming_packet_counter++;
                                break;

                            case 2:
                                Incomming_packet_buffer[incoming_packet_counter] = val;
                                // Only these packet types are accepted. Any other type drops the
                                // partial packet and returns to searching for a start byte.
                                switch (val)
                                {
                                    case 7:
                                    case GlobalVariables.DEBUG_SIZE_PACKET_TYPE:
                                    case GlobalVariables.DEBUG_DATA_PACKET_TYPE:
                                    case 30:
                                    case 31:
                                    case 32:
                                        incoming_packet_counter++;
                                        incoming_state = 3;
                                        incoming_packet_type = val;
                                        break;

                                    default:
                                        incoming_state = 0;
                                        break;
                                }
                                break;

                            case 3:
                                if (incoming_packet_counter < GlobalVariables.MAX_INCOMING_PACKET_SIZE)
                                {
                                    // message_id takes the first non-zero byte after the type
                                    // byte. In both layouts that is the message id byte whenever
                                    // it is non-zero.
                                    if (message_id == 0)
                                        message_id = val;

                                    Incomming_packet_buffer[incoming_packet_counter] = val;
                                    incoming_packet_counter++;
                                    // Example: a normal packet of size 9 completes when its ninth
                                    // byte, index 8, is stored; that byte is the checksum.
                                    if (incoming_packet_counter == incoming_packet_size)
                                    {
                                        // Only indication packets carry ids in bytes 6 and 7.
                                        // Normal packets pass zero for both.
                                        if (is_indication)
                                        {
                                            indication_byte_1 = Incomming_packet_buffer[6];
                                            indication_byte_2 = Incomming_packet_buffer[7];
                                        }
                                        incoming_state = 0;
                                        incoming_packet_counter = 0;

                                        // The last byte must equal Check_sum computed over the
                                        // packet with its full size. On a mismatch nothing is
                                        // dispatched and the parser simply starts looking for the
                                        // next start byte.
                                        if (Incomming_packet_buffer[incoming_packet_size - 1] == GlobalFunctions.Check_sum(Incomming_packet_buffer, incoming_packet_size))
                                        {
                                            Analyze_incoming_communication_packet(Incomming_packet_buffer, incoming_packet_size, incoming_packet_type, message_id, indication_byte_1, indication_byte_2);
                                        }
                                        Communication_device.Incoming_byte_auto_reset_event.Reset();
                                    }
                                }
                                else
                                {
                                    // The counter reached MAX_INCOMING_PACKET_SIZE before the
                                    // declared size, so the packet is abandoned and the search
                                    // starts again.
                                    Communication_device.Incoming_byte_auto_reset_event.Reset();
                                    incoming_state = 0;
                                }
                                break;

                            default:
                                incoming_state = 0;
                                incoming_packet_counter = 0;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Outgoing_communication_handler
        /// </summary>
        public override void Outgoing_communication_handler()
        {
            // Waits for the queue's event, then keeps sending until the queue is empty, choosing
            // each item by priority. Each item is written to the device it was queued with, and
            // that device also becomes Communication_device. Only as many bytes as byte 1 states
            // are written, and only while the device is open; an item that fails these checks is
            // still removed from the queue.
            while (true)
            {
                outgoing_packets_queue.m_outgoing_communication_auto_reset_event.WaitOne();
                outgoing_packets_queue.m_outgoing_communication_auto_reset_event.Reset();
                int queue_size = outgoing_packets_queue.Count;

                while (queue_size > 0)
                {
                    int index;
                    byte[] values = null;

                    index = outgoing_packets_queue.Index_get_by_priority();
                    // An index outside the current count ends this pass. The thread then sleeps
                    // until the next signal.
                    if (index < 0 || index > (queue_size - 1))
                    {
                        break;
                    }

                    // A timed-out item is discarded, and the next index by priority is taken in
                    // its place.
                    if (outgoing_packets_queue.Item_is_timeout(index))
                    {
                        outgoing_packets_queue.Dequeue(index);
                        index = outgoing_packets_queue.Index_get_by_priority();
                    }

                    OutgoingPacketsQueue.OutgoingPacketsQueueItem item = outgoing_packets_queue.Dequeue(index);

                    if (item != null)
                    {
                        values = item.Values;
                        Communication_device = (CommunicationType)item.Communication;
                    }
                    if (values != null)
                    {
                        // Byte 1 is the packet size. A buffer shorter than its own stated size is
                        // not written.
                        if (values.Count() > 1 && values.Count() >= values[1])
                        {
                            if (Communication_device.Is_open())
                            {
                                // BLE writes go out in slices of at most 10 bytes with 5 ms
                                // between them. For a 23-byte packet the slices start at 0, 10 and
                                // 20 with lengths 10, 10 and 3. Other links write the whole packet
                                // in one call.
                                if (Connection_type != ConnectionType.Ble)
                                {
                                    Communication_device.Write(values, 0, values[1]);
                                }
                                else
                                {
                                    for (int i = 0; i < (values[1]); i = i + 10)
                                    {
                                        Communication_device.Write(values, i, (values[1] - i) > 10 ? 10 : values[1] - i);
                                        Thread.Sleep(5);
                                    }
                                }
                            }
                        }
                    }
                    queue_size = outgoing_packets_queue.Count;
                }
            }
        }

        /// <summary>
        /// Robot_packet_send
        /// </summary>
        /// <param name="outgoing_packet"></param>
        public void Robot_packet_send(byte[] outgoing_packet)
        {
            // Only queues the packet. The outgoing thread writes it later, on the device that was
            // current at the time of this call, so a reply can be awaited only through the events
            // the incoming thread sets.
            object com_port_temp = Communication_device;
            outgoing_packets_queue.Enqueue(outgoing_packet, ref com_port_temp, 5, 1);
        }

        /// <summary>
        /// Mutex_lock
        /// </summary>
        public bool Mutex_lock(Mutex mutex)
        {
            // Tries for 5 ms. It returns false while another thread holds the mutex, and in that
            // case Mutex_unlock must not follow.
            return mutex.WaitOne(5) ? true : false;
        }

        /// <summary>
        /// Mutex_unlock
        /// </summary>
        public void Mutex_unlock(Mutex mutex)
        {
            // Must run on the thread that acquired the mutex; ReleaseMutex throws otherwise.
            mutex.ReleaseMutex();
        }

        /// <summary>
        /// Find_robot
        /// </summary>
        public RobotType Find_robot(string port = null)
        {
            // Probes the link with a Robot_configuration request. For a serial port it tries each
            // RobotType except None in enum order, because the port parameters depend on the type,
            // and it opens and closes the port around each try. HTTP sends the same request once
            // per type, with 200 ms between failures. BLE sends one request per type, and only
            // when the port name contains "Mo". The value returned is found_robot as stored from
            // the reply by Update_robot_configuration, not the loop's type; None means no reply
            // came.
            Communication_device.Discard_in_buffer();
            Stopwatch stopWatch = new Stopwatch();
            foreach (RobotType robot_type in Enum.GetValues(typeof(RobotType)))
            {
                if (robot_type == RobotType.None)
                    continue;
                try
                {
                    switch (Robot_connection_type)
                    {
                        case ConnectionType.Serial_port:
                            Communication_device.Update_port_parameters(port, GlobalVariables.DeviceType.Robot, robot_type);
                            Communication_device.Open();
                            stopWatch.Restart();
                            // Reset after opening and before sending, so a signal left over from
                            // an earlier reply cannot end this wait.
                            Find_robot_auto_reset_event.Reset();
                            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Robot_configuration", DeviceType.Robot), 0, 0, null, 0, 0, 30));

                            if (Find_robot_auto_reset_event.WaitOne(Communication_device.Robot_get_configuration_wait_time))
                            {
                                stopWatch.Stop();
                                Manager.Add_line_to_log_file("Found Robot", "Robot type - " + robot_type.ToString() + ", Found in " + stopWatch.ElapsedMilliseconds + " MilSec");
                                Communication_device.Close("Find_robot");
                                return found_robot;
                            }
                            Communication_device.Close("Find_robot");
                            break;

                        case ConnectionType.Http_client:
                            Find_robot_auto_reset_event.Reset();
                            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Robot_configuration", DeviceType.Robot), 0, 0, null, 0, 0, 30));
                            if (Find_robot_auto_reset_event.WaitOne(Communication_device.Robot_get_configuration_wait_time))
                            {
                                return found_robot;
                            }
                            Thread.Sleep(200);
                            break;

                        case ConnectionType.Ble:
                            if (port.Contains("Mo"))
                            {
                                Communication_device.Update_port_parameters("COM101", GlobalVariables.DeviceType.Robot, this.Robot_type);
                                Communication_device.Open();
                                stopWatch.Restart();
                                Find_robot_auto_reset_event.Reset();
                                Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Robot_configuration", DeviceType.Robot), 0, 0, null, 0, 0, 31));

                                if (Find_robot_auto_reset_event.WaitOne(Communication_device.Robot_get_configuration_wait_time))
                                {
                                    stopWatch.Stop();
                                    Manager.Add_line_to_log_file("Found Robot", "Robot type - " + robot_type.ToString() + ", Found in " + stopWatch.ElapsedMilliseconds + " MilSec");
                                    Communication_device.Close("Find_robot");
                                    return found_robot;
                                }
                            }
                            break;

                        default:
                            break;
                    }
                }
                catch (Exception e)
                {
                    // The test holds when the caught exception's type is
                    // UnauthorizedAccessException or one of its base types. In that case the port
                    // is recorded through Add_new_locked_comport. Every exception is then logged,
                    // the port closed and the next type tried.
                    if (e.GetType().IsAssignableFrom(typeof(UnauthorizedAccessException)))
                    {
                        Communication_device.Add_new_locked_comport(port);
                    }
                    Manager.Catch_exception(e, "Find_robot", 710);
                    Communication_device.Close("Find_robot");
                    continue;
                }
            }

            return RobotType.None;
        }

        /// <summary>
        /// Analyze_incoming_communication_packet
        /// For example: the path of parameter in client side - "RobotApi.Response_info.api_parameters[0].parameter"
        /// </summary>
        public virtual void Analyze_incoming_communication_packet(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // Runs on the incoming thread for each packet that passed the checksum. Debug packets
            // reach the debug parser only while a robot is connected and debug is enabled. Type 32
            // sets ble_connection_type. Types 30 and 31 set uart_connection_type and are
            // dispatched by the name Manager maps the message id to. After a named handler,
            // Api_params_returned is set and the reply's indication bytes are stored in
            // Response_info; an unknown name returns before both. Any exception, such as a message
            // id outside Response_info, is logged and the packet is dropped.
            try
            {
                switch (packet_type)
                {
                    case GlobalVariables.DEBUG_SIZE_PACKET_TYPE:
                    case GlobalVariables.DEBUG_DATA_PACKET_TYPE:
                        if (Manager.Robot_info.Is_connected && Manager.Get_robot_debug_enable())
                        {
                            Analyze_incoming_communication_packet_debug(incoming_packet);
                        }
                        break;

                    case 32:
                        ble_connection_type.Set();
                        break;

                    case 30:
                    case 31:
                        uart_connection_type.Set();
                        // Normal packets pass zero indication bytes. This test therefore matches
                        // indication packets that carry the ids of the last built request, or any
                        // packet while both stored ids are zero.
                        if (indication_byte_1 == Packet_id_1 && indication_byte_2 == Packet_id_2)
                        {
                            Acknowledge_recived_auto_reset_event.Set();
                        }

                        switch (Manager.Get_api_message_id(message_id, DeviceType.Robot))
                        {
                            case "A2d":
                                Analyze_incoming_a2d_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
                                break;

                            case "Telemetry":
                                Analyze_incoming_telemetry_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
                                break;

                            case "Bit":
                                Analyze_incoming_bit_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
                                Bit_results_received.Set();
                                break;

                            case "Acknowledge":
                                Analyze_incoming_acknowledge_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
                                break;

                            case "Eeprom_param_get_default":
                            case "Eeprom_param_get":
                                Analyze_incoming_eeprom_param_get_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
                                break;

                            case "eeprom_default_params_get":
                            case "eeprom_params_get":
                            case "external_data":
                            case "eeprom_params_get_1":
                                Analyze_incoming_eeprom_params_get_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
                                break;

                            case "Robot_configuration":
                                // Set before the handler, so any configuration reply releases a
                                // waiter on the acknowledgement.
                                Acknowledge_recived_auto_reset_event.Set();
                                Update_robot_configuration(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
                                break;

                            case "remote_control":
                                break;

                            case "Eeprom_string_get":
                                Analyze_incoming_eeprom_string_get_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
                                break;

                            case "Miscellaneous":
                                Acknowledge_recived_auto_reset_event.Set();
                                Analyze_incoming_miscellaneous_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
                                break;

                            case "special_information":
                                Analyze_incoming_special_information_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
                                break;

                            case "rom_memory_test":
                                Analyze_incoming_rom_memory_test_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
                                break;

                            case "sd_card":
                                Analyze_incoming_sd_card_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
                                break;

                            case "user_message":
                                // Ignored until the robot type is known, because
                                // Analyze_incoming_user_message looks its messages up per robot
                                // type.
                                if (Manager.Robot_info.Robot_type != RobotType.None)
                                    Analyze_incoming_user_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
                                break;

                            default:
                                return;
                        }
                        // Reached only after a known message was handled. Waiters on
                        // Api_params_returned may then read the slots the handler filled.
                        Api_params_returned.Set();
                        //for last received message we can set this parameters
                        this.Response_info[message_id].packet_id[0] = (byte)indication_byte_1;
                        this.Response_info[message_id].packet_id[1] = (byte)indication_byte_2;
                        break;

                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                Manager.Catch_exception(e, "Analyze_incoming_communication_packet", 881, "Analyze incoming communication packet ");
            }
        }

        /// <summary>
        /// Analyze_incoming_a2d_message from Robot
        /// </summary>
        public virtual void Analyze_incoming_a2d_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // Byte 6 holds the count of values, followed by 16-bit values. A count of 3 fills A2d
            // slots 0 to 2 from bytes 7-8, 9-10 and 11-12.
            int num_of_values = incoming_packet[6];
            for (int j = 0; j < num_of_values; j++)
            {
                Response_info[Manager.Get_api_message_id("A2d", DeviceType.Robot)].api_parameters[j].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 7 + j * 2);
            }
        }

        /// <summary>
        /// Analyze_incoming_eeprom_params_get_message
        /// </summary>
        public virtual void Analyze_incoming_eeprom_params_get_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // Handles only replies whose bytes 4 and 5 are both 90. That is 0x5A, the packet id
            // pair sent by Robot_get_eeprom_params and Robot_get_eeprom_default_param. The payload
            // is a run of 32-bit signed values from byte 6 up to the checksum. Slot 0 gets their
            // count, (size - 7) / 4, and slots 1 onward get the values. For size 19 the count is
            // 3, read at bytes 6, 10 and 14, and the loop stops at 19 - 5 = 14.
            if (incoming_packet[4] == 90 && incoming_packet[5] == 90)
            {
                int index = 1;
                Response_info[message_id].api_parameters[0].parameter = ((incoming_packet[1] - 7) / 4);
                Requested_eeprom_param_value = (int)GlobalFunctions.Convert_byte_array_to_slong_value(incoming_packet, 6);

                for (int i = 6; i <= (incoming_packet[1] - 5); i += 4)
                {
                    long val = GlobalFunctions.Convert_byte_array_to_slong_value(incoming_packet, i);
                    Response_info[message_id].api_parameters[index].parameter = val;
                    index++;
                }
            }
            Eeprom_params_received.Set(); // last: the waiter reads the values at once (Manager.Get_robot_eeprom_parameters)
        }

        /// <summary>
        /// Analyze_incoming_bit_message
        /// </summary>
        public virtual void Analyze_incoming_bit_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
        }

        /// <summary>
        /// Analyze_incoming_telemetry_message
        /// </summary>
        public virtual void Analyze_incoming_telemetry_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
        }

        /// <summary>
        /// Analyze_incoming_acknowledge_message
        /// </summary>
        public virtual void Analyze_incoming_acknowledge_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // Bytes 4 and 5 carry the ids being acknowledged. They are kept in Acknowledge slots 0
            // and 1 and compared with the last request's ids. The pair 80, 80 instead releases
            // Wait_for_bit_acknowledge.
            Response_info[Manager.Get_api_message_id("Acknowledge")].api_parameters[0].parameter = incoming_packet[4];
            Response_info[Manager.Get_api_message_id("Acknowledge")].api_parameters[1].parameter = incoming_packet[5];
            if (incoming_packet[4] == Packet_id_1 && incoming_packet[5] == Packet_id_2)
            {
                Acknowledge_recived_auto_reset_event.Set();
            }
            if (incoming_packet[4] == 80 && incoming_packet[5] == 80)
            {
                Bit_recived_auto_reset_event.Set();
            }
        }

        /// <summary>
        /// Analyze_incoming_eeprom_param_get_message from Robot
        /// </summary>
        public virtual void Analyze_incoming_eeprom_param_get_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // Stores the 32-bit value at byte 6 in the slot chosen by
            // Requested_eeprom_param_index, which Robot_get_eeprom_param sets before sending. It
            // also keeps the value in Requested_eeprom_param_value, and signals
            // Eeprom_params_received only after both writes.
            Response_info[message_id].api_parameters[Requested_eeprom_param_index].parameter = (GlobalFunctions.Convert_byte_array_to_slong_value(incoming_packet, 6));
            Requested_eeprom_param_value = (int)GlobalFunctions.Convert_byte_array_to_slong_value(incoming_packet, 6);
            Eeprom_params_received.Set();
        }

        /// <summary>
        /// Analyze_incoming_eeprom_string_get_message
        /// </summary>
        public virtual void Analyze_incoming_eeprom_string_get_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // Byte 5 is the string id and selects the slot. The characters fill the bytes from 6
            // up to the one before the checksum, size - 7 of them. For size 12 that is bytes 6 to
            // 10, each turned into the char with the same code. The slot is cleared first so that
            // a shorter string does not keep an old tail. An id outside the list is caught and
            // logged.
            Received_string_id = incoming_packet[5];
            try
            {
                Response_info[Manager.Get_api_message_id("Eeprom_string_get")].api_parameters[Received_string_id].parameter_string = string.Empty;
                int data_size = incoming_packet[1] - 7;
                for (int j = 0; j < data_size; j++)
                {
                    Response_info[Manager.Get_api_message_id("Eeprom_string_get")].api_parameters[Received_string_id].parameter_string += Convert.ToChar(incoming_packet[6 + j]).ToString();
                }
            }
            catch (Exception e)
            {
                Manager.Catch_exception(e, "Analyze_incoming_eeprom_string_get_message", 1039);
            }
        }

        /// <summary>
        /// Analyze_incoming_miscellaneous_message
        /// </summary>
        public virtual void Analyze_incoming_miscellaneous_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
        }

        /// <summary>
        /// Analyze_incoming_special_information_message
        /// </summary>
        public virtual void Analyze_incoming_special_information_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // Byte 6 goes to slot 0 and the number of 16-bit values, (size - 8) / 2, to slot 1.
            // The values, read as signed, fill slots 2 onward starting at byte 7. For size 14 that
            // gives 3 values at bytes 7, 9 and 11, with the checksum at byte 13.
            int num_of_parameters = (incoming_packet[1] - 8) / 2;
            Response_info[Manager.Get_api_message_id("special_information")].api_parameters[0].parameter = incoming_packet[6];
            Response_info[Manager.Get_api_message_id("special_information")].api_parameters[1].parameter = num_of_parameters;
            for (int i = 0; i < num_of_parameters; i++)
            {
                Response_info[Manager.Get_api_message_id("special_information")].api_parameters[2 + i].parameter = GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 7 + i * 2));
            }
        }

        /// <summary>
        /// Analyze_incoming_rom_memory_test_message
        /// </summary>
        public virtual void Analyze_incoming_rom_memory_test_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // A CRC of zero at bytes 6-7 is ignored and leaves Get_rom_crc_reset_event unset, so a
            // waiting Robot_get_rom_crc times out. Otherwise the value goes to slot 0 and the
            // event is set 50 ms later, holding the incoming thread for that time.
            if (GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 6) != 0)
            {
                Response_info[Manager.Get_api_message_id("rom_memory_test")].api_parameters[0].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 6);
                Thread.Sleep(50);
                Get_rom_crc_reset_event.Set();
            }
        }

        /// <summary>
        /// SD-card reply; only the RK robots have an SD card (RkAPI).
        /// </summary>
        public virtual void Analyze_incoming_sd_card_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
        }

        /// <summary>
        /// Byte 4 is a bitmap read one bit per pass. Bit 0 is a user message with its id at bytes
        /// 5-6, bit 1 a system failure with its id at bytes 9-10, and bit 2 a stop reason with its
        /// id at bytes 7-8. Each id is looked up in Robot_user_messages for the current robot type
        /// and its text sent as a notification. For RK_robot an unknown non-zero id is sent as its
        /// number. Example: a byte 4 of 0x06 reports a failure, and also a stop reason when the
        /// failure id is 0.
        /// </summary>
        public virtual void Analyze_incoming_user_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            RobotUserMessageType message_found;
            string message_to_send = string.Empty;
            long bit_to_compare = 1;
            int message_types_count = 3;

            // Nothing to report when no bit is set or the robot type is unknown.
            if (incoming_packet[4] == 0 || Manager.Robot_info.Robot_type == RobotType.None)
                return;

            for (int i = 0; i < message_types_count; i++)
            {
                if (i == 0 && ((incoming_packet[4]) & bit_to_compare) != 0)
                { //0x00 - User_message: system information, user messages
                    // User messages under bit 0 are not reported for RS_robot.
                    if (Manager.Robot_info.Robot_type != RobotType.RS_robot)
                    {
                        message_found = GlobalVariables.Robot_user_messages.Find(message => message.Message_type == RobotMessageType.User_message && message.Robot_type == Manager.Robot_info.Robot_type && message.Message_id == (int)GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 5));

                        if (message_found != null)
                        {
                            message_to_send = message_found.Message;  
                            Manager.Send_robot_message_Notification(message_to_send, RobotMessageType.User_message);                          
                        }
                        else if (Manager.Robot_info.Robot_type == RobotType.RK_robot)
                        {
                            message_to_send = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 5).ToString();
                            if (message_to_send != "0")
                                Manager.Send_robot_message_Notification(message_to_send, RobotMessageType.User_message);
                        }
                    }
                }
                else if (i == 1 && ((incoming_packet[4]) & bit_to_compare) != 0)
                { //0x02 - System_failure: system failure
                    message_found = GlobalVariables.Robot_user_messages.Find(message => message.Message_type == RobotMessageType.System_failure && message.Robot_type == Manager.Robot_info.Robot_type && message.Message_id == (int)GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 9));

                    if (message_found != null)
                    {
                        message_to_send = message_found.Message;
                        Manager.Send_robot_message_Notification(message_to_send, RobotMessageType.System_failure);
                        // A known system failure also stops the running test.
                        Manager.Stop_test_by_system_failure(message_to_send);
                    }
                    else if (Manager.Robot_info.Robot_type == RobotType.RK_robot)
                    {
                        message_to_send = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 9).ToString();
                        if (message_to_send != "0")
                            Manager.Send_robot_message_Notification(message_to_send, RobotMessageType.System_failure);
                    }
                }
                else if (i == 2 && ((incoming_packet[4]) & bit_to_compare) != 0 && GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 9) == 0)
                { //0x05 - Stop_reason: operation stop
                    message_found = GlobalVariables.Robot_user_messages.Find(message => message.Message_type == RobotMessageType.Stop_reason && message.Robot_type == Manager.Robot_info.Robot_type && message.Message_id == (int)GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 7));

                    if (message_found != null)
                    {
                        message_to_send = message_found.Message;
                        Manager.Send_robot_message_Notification(message_to_send, RobotMessageType.Stop_reason);
                    }
                    else if (Manager.Robot_info.Robot_type == RobotType.RK_robot)
                    {
                        message_to_send = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 7).ToString();
                        if (message_to_send != "0")
                            Manager.Send_robot_message_Notification(message_to_send, RobotMessageType.Stop_reason);
                    }
                }

                // Moves the mask to the next bit: 1, then 2, then 4.
                bit_to_compare = bit_to_compare << 1;   //shift left 
            }
        }

        /// <summary>
        /// Analyze_incoming_communication_packet_debug
        /// </summary>
        public void Analyze_incoming_communication_packet_debug(byte[] incoming_packet)
        {
            // Turns one debug packet into a raw display line and a timestamped file row. For data
            // packets it also fills the fields of a matching Debug_info_Table entry and, when
            // enabled, graph points. Text packets carry UTF-8 text in bytes 3 to size - 2. Data
            // packets carry a value type in byte 3 and values from byte 4 to size - 2. Both kinds
            // publish a DebugEvent and append to the text file. The Excel call receives
            // Debug_info, which stays null for text packets and for rows with no table match.
            try
            {
                debug_raw_data = string.Empty;
                debug_saving_file_data = string.Empty;
                string beauty_incoming_packet = string.Empty;
                List<string> debug_values = new List<string>();
                System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();
                // Cleared so that a packet matching no table entry does not reuse the previous
                // packet's info.
                Debug_info = null;
                string debug_ui_selection = null;
                string timestamp = DateTime.Now.ToString("HH:mm:ss:ff");

                if (incoming_packet[2] == GlobalVariables.DEBUG_SIZE_PACKET_TYPE)
                {
                    // A length of size - 4 skips the start, size and type bytes and the checksum.
                    beauty_incoming_packet += encoder.GetString(incoming_packet, 3, incoming_packet[1] - 3 - 1);
                    if (beauty_incoming_packet.EndsWith(Environment.NewLine))
                    {
                        // The file row takes the text with its line break removed, followed by the
                        // separator and the time.
                        debug_saving_file_data = beauty_incoming_packet.Replace(Environment.NewLine, "") + DEBUG_FILE_TIMESTAMP_SEPERATOR + timestamp + Environment.NewLine;
                    }
                    else
                    {
                        debug_saving_file_data = beauty_incoming_packet + DEBUG_FILE_TIMESTAMP_SEPERATOR + timestamp + Environment.NewLine;
                    }

                    beauty_incoming_packet = Environment.NewLine + beauty_incoming_packet;
                    // The filter is tested after the leading newline has been added. A mismatch
                    // blanks the display line, but the file row is still written below.
                    if (Debug_Raw_data_filter != string.Empty && beauty_incoming_packet.StartsWith(Debug_Raw_data_filter) == false)
                        debug_raw_data = string.Empty;
                    else
                    {
                        debug_raw_data = beauty_incoming_packet;
                        if (!debug_raw_data.EndsWith(Environment.NewLine))
                        {
                            debug_raw_data += Environment.NewLine;
                        }
                    }

                    Manager.Publish(new Events.DebugEvent(debug_raw_data, null, DateTime.Now, true, null));
                }
                else if (incoming_packet[2] == GlobalVariables.DEBUG_DATA_PACKET_TYPE)
                {
                    switch (incoming_packet[3])
                    {
                        case (byte)GlobalVariables.DebugDataType.Byte:
                            // Signed bytes: i runs from 1 to size - 5, reading bytes 4 to size -
                            // 2.
                            for (int i = 1; i <= incoming_packet[1] - 3 - 2; i++)
                            {
                                debug_values.Add((GlobalFunctions.Convert_ubyte_to_sbyte(incoming_packet[3 + i])).ToString());
                            }
                            break;

                        case (byte)GlobalVariables.DebugDataType.Int:

                            // Signed 16-bit pairs. For size 11, i is 1, 3 and 5, reading bytes
                            // 4-5, 6-7 and 8-9, with the checksum at byte 10.
                            for (int i = 1; i <= incoming_packet[1] - 3 - 2; i += 2)
                            {
                                byte[] packet = new byte[] { incoming_packet[3 + i], incoming_packet[3 + i + 1] };
                                debug_values.Add((GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(packet, 0))).ToString());
                            }
                            break;

                        case (byte)GlobalVariables.DebugDataType.Long:

                            // Signed 32-bit groups of four bytes, starting at byte 4.
                            for (int i = 1; i <= incoming_packet[1] - 3 - 2; i += 4)
                            {
                                byte[] packet = new byte[] { incoming_packet[3 + i], incoming_packet[3 + i + 1], incoming_packet[3 + i + 2], incoming_packet[3 + i + 3] };
                                debug_values.Add((GlobalFunctions.Convert_ulong_to_slong(GlobalFunctions.Convert_byte_array_to_ulong_value(packet, 0))).ToString());
                            }
                            break;
                    }

                    // Columns seen for the first time are shown by default.
                    if (Debug_Raw_data_index_filter.Count() < debug_values.Count)
                    {
                        for (int i = Debug_Raw_data_index_filter.Count; i < debug_values.Count; i++)
                        {
                            Debug_Raw_data_index_filter.Add(true);
                        }
                    }

                    // The file row gets every value. The display line gets only the columns whose
                    // flag is true, joined by spaces with none after the last value.
                    for (int i = 0; i < debug_values.Count; i++)
                    {
                        beauty_incoming_packet = beauty_incoming_packet + debug_values[i] + " ";
                        if (Debug_Raw_data_index_filter[i])
                        {
                            debug_raw_data += debug_values[i];
                            if (i != debug_values.Count - 1)
                                debug_raw_data += " ";
                        }
                    }
                    debug_saving_file_data = beauty_incoming_packet + DEBUG_FILE_TIMESTAMP_SEPERATOR + timestamp + Environment.NewLine;
                    // A blank display line stays blank. Otherwise it gets the optional timestamp
                    // and a line break.
                    if (Debug_Raw_data_filter != string.Empty && beauty_incoming_packet.StartsWith(Debug_Raw_data_filter) == false)
                        debug_raw_data = string.Empty;
                    else if(debug_raw_data != string.Empty)
                    {
                        if (Add_timestamp)
                            debug_raw_data += " - " + timestamp;
                        debug_raw_data += Environment.NewLine;
                    }


                    // Values 0, 1 and 2 are read as a row prefix, a debug type number and a row
                    // number.
                    if ((Debug_selection_enable || Debug_graph_enable) && debug_values.Count() > 1)
                    {
                        // Errors in this block are swallowed, so the DebugEvent below is still
                        // published with whatever was filled. Such errors include too few values
                        // or a value that does not parse as a number.
                        try
                        {
                            Debug_info = new DebugInfoType();
                            Debug_graph_parameters = new List<DebugGraphParameterType>();

                            Int32.TryParse(debug_values[1], out int debug_type_number);
                            Int32.TryParse(debug_values[2], out int debug_row);
                            string debug_prefix = debug_values[0];

                            int index;
                            // Rows with prefix 100 are matched on type, prefix and row number, and
                            // their data starts at value 3. Other prefixes match on prefix alone,
                            // with data from value 2.
                            if (debug_prefix == "100")
                            {
                                index = 3;
                                Debug_info = Debug_info_Table.Find(recived_debug => recived_debug.Robot_type == Manager.Robot_info.Robot_type && recived_debug.Debug_id == debug_type_number && recived_debug.Row_prefix == debug_prefix && recived_debug.Debug_row_number == debug_row);
                            }
                            else
                            {
                                index = 2;
                                Debug_info = Debug_info_Table.Find(recived_debug => recived_debug.Robot_type == Manager.Robot_info.Robot_type && recived_debug.Row_prefix == debug_prefix);
                            }

                            if (Debug_info != null)
                            {
                                Debug_info.Time_stamp = timestamp;
                                // Fills every Debug_data entry except the last. Entries marked
                                // Show_param go into the selection text and, when graphs are on,
                                // into a graph point parsed as double.
                                for (int i = 0; i < Debug_info.Debug_data.Count - 1; i++)
                                {
                                    Debug_info.Debug_data[i].Value = debug_values[i + index];
                                    if (Debug_info.Debug_data[i].Show_param)
                                    {
                                        debug_ui_selection += Debug_info.Debug_data[i].Name + ": " + Debug_info.Debug_data[i].Value + Environment.NewLine;
                                        if (Debug_graph_enable)
                                            Debug_graph_parameters.Add(new DebugGraphParameterType(Debug_info.Debug_data[i].Name, new DebugGraphParameterType.GraphValueType(DateTime.Now, double.Parse(Debug_info.Debug_data[i].Value))));
                                    }
                                }
                                if (debug_ui_selection != null)
                                {
                                    if (Add_timestamp)
                                        debug_ui_selection = Debug_info.Debug_gruop_name + " - " + Debug_info.Time_stamp + Environment.NewLine + debug_ui_selection + Environment.NewLine;
                                    else
                                        debug_ui_selection = Debug_info.Debug_gruop_name + Environment.NewLine + debug_ui_selection + Environment.NewLine;
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    Manager.Publish(new Events.DebugEvent(debug_raw_data, debug_ui_selection, DateTime.Now, false, Debug_graph_parameters));
                }
                // Runs for both packet kinds after any event has been published.
                Manager.Add_debug_row_to_text_file(debug_saving_file_data, beauty_incoming_packet);
                Manager.Add_new_debug_line_to_excel_file(Debug_info);
            }
            catch (Exception e)
            {
                Manager.Catch_exception(e, "Analyze_incoming_communication_packet_debug", 1382);
            }
        }

        /// <summary>
        /// Picks the feet or meters table from the distance_format_feet setting and returns the
        /// name at index area. Any area outside the table yields the entry at index 0.
        /// </summary>
        public string Convert_area_robot_to_pc(long area)
        {
            string[] area_name_array;
            if (Server.Properties.Settings.Default.distance_format_feet)
            {
                area_name_array = Zone_area_name_in_feet;
            }
            else
            {
                area_name_array = Zone_area_name_in_meters;
            }
            if (area >= 0 && area < area_name_array.Length)
                return area_name_array[area];
            else
                return area_name_array[0];
        }

        /// <summary>
        /// These lawn and log members return null or false here; each robot family overrides the
        /// ones it supports.
        /// </summary>
        public virtual System.Data.DataTable Get_lawn_options_table()
        {
            return null;
        }
        public virtual System.Data.DataTable Get_operation_events_log_table()
        {
            return null;
        }
        public virtual System.Data.DataTable Get_battery_run_time_log_table()
        {
            return null;
        }

        public virtual GlobalVariables.LawnOptionsInfo Get_lawn_options_info()
        {
            return null;
        }

        public virtual GlobalVariables.LawnOptionsAlternativeInfo Get_lawn_options_alternative_info()
        {
            return null;
        }

        public virtual bool Send_lawn_options_info(GlobalVariables.LawnOptionsInfo lawn_options_info)
        {
            return false;
        }

        public virtual bool Send_lawn_options_info(GlobalVariables.LawnOptionsAlternativeInfo lawn_options_alt_info)
        {
            return false;
        }

        /// <summary>
        /// Accepts two reply layouts. When byte 1 is 1 (the indication layout), the robot type is
        /// byte 8, the configuration id byte 9, the release id bytes 10-11 and the mainboard
        /// version byte 12. Otherwise the type is byte 4, the configuration id byte 5, the release
        /// id bytes 6-7 and the mainboard version byte 8, and a zero release id rejects the reply.
        /// In both layouts the type must be a non-zero defined RobotType.
        /// Find_robot_auto_reset_event is set last, so waiters read a complete found_robot.
        /// </summary>
        public virtual void Update_robot_configuration(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            if (incoming_packet[1] == 1 && incoming_packet[8] != 0 && Enum.IsDefined(typeof(RobotType), (int)incoming_packet[8]))
            {
                found_robot = (RobotType)incoming_packet[8];
                Manager.Robot_info.Software_configuration_id = incoming_packet[9];
                Manager.Robot_info.Software_release_id = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 10);
                Manager.Robot_info.Mainboard_version = incoming_packet[12];
                // The family_type slot takes Manager.Robot_info.Robot_type, not the type just read
                // into found_robot.
                Response_info[Manager.Get_api_message_id("Robot_configuration")].api_parameters[(int)RobotConfigurationParameters.family_type].parameter = (int)Manager.Robot_info.Robot_type;
                Response_info[Manager.Get_api_message_id("Robot_configuration")].api_parameters[(int)RobotConfigurationParameters.software_configuration_id].parameter = Manager.Robot_info.Software_configuration_id;
                Response_info[Manager.Get_api_message_id("Robot_configuration")].api_parameters[(int)RobotConfigurationParameters.software_version_release_id].parameter = Manager.Robot_info.Software_release_id;
                Response_info[Manager.Get_api_message_id("Robot_configuration")].api_parameters[(int)RobotConfigurationParameters.mainboard_version].parameter = Manager.Robot_info.Mainboard_version;
                Find_robot_auto_reset_event.Set();
            }
            else if (incoming_packet[4] != 0 && Enum.IsDefined(typeof(RobotType), (int)incoming_packet[4]) && ((GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 6)) != 0))
            {
                Manager.Robot_info.Software_configuration_id = incoming_packet[5];
                Manager.Robot_info.Software_release_id = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 6);
                Manager.Robot_info.Mainboard_version = incoming_packet[8];
                Response_info[Manager.Get_api_message_id("Robot_configuration")].api_parameters[(int)RobotConfigurationParameters.family_type].parameter = (int)Manager.Robot_info.Robot_type;
                Response_info[Manager.Get_api_message_id("Robot_configuration")].api_parameters[(int)RobotConfigurationParameters.software_configuration_id].parameter = Manager.Robot_info.Software_configuration_id;
                Response_info[Manager.Get_api_message_id("Robot_configuration")].api_parameters[(int)RobotConfigurationParameters.software_version_release_id].parameter = Manager.Robot_info.Software_release_id;
                Response_info[Manager.Get_api_message_id("Robot_configuration")].api_parameters[(int)RobotConfigurationParameters.mainboard_version].parameter = Manager.Robot_info.Mainboard_version;
                found_robot = (RobotType)incoming_packet[4];
                Find_robot_auto_reset_event.Set();
            }
        }

        /// <summary>
        /// Robot_prepare_packet_to_send, create one packet to send according to the class parameters (just inherited ones).
        /// </summary>
        public virtual byte[] Robot_prepare_packet_to_send(int message_id, byte packet_id1 = 0, byte packet_id2 = 0, List<byte> parameters = null, int parameter_id = 0, byte bitmap = 0, byte uart_type_id = 30)
        {
            // Layout: start byte, size, packet type (uart_type_id), message id, two packet ids, a
            // payload chosen by message name, then a checksum. The size includes the checksum. A
            // Reset with no payload has 6 bytes before its checksum, so byte 1 is 7 and the packet
            // is 7 bytes long. An Eeprom_param_get adds 3 payload bytes, giving a size of 10.
            List<byte> Packet_buffer;
            if ((packet_id1 == 0 && packet_id2 == 0) && message_id != 22 && message_id != 15 && message_id != 3)// do not need to add packet id to packets 22, 15 and 3
            {
                // New ids are drawn on every build and stored so that acknowledgements can be
                // matched. Any later build that draws ids replaces them.
                Random rand1 = new Random();
                byte[] id = new byte[2];
                rand1.NextBytes(id);
                Packet_id_1 = id[0];
                Packet_id_2 = id[1];
                packet_id1 = Packet_id_1;
                packet_id2 = Packet_id_2;
            }
            Packet_buffer = new List<byte>();
            Packet_buffer.Add(GlobalVariables.PACKET_START);//set start
            Packet_buffer.Add(0); //set size initial 
            Packet_buffer.Add(uart_type_id);//set packet type
            Packet_buffer.Add((byte)message_id);
            Packet_buffer.Add(packet_id1);//optional
            Packet_buffer.Add(packet_id2);//optional
            switch (Manager.Get_api_message_id(message_id, DeviceType.Robot))
            {
                case "Telemetry":
                case "Robot_configuration":
                case "Reset":
                case "Final_test_enable":
                case "rom_memory_test":
                case "Charge_prepare":
                case "user_message":
                    break;

                case "A2d":
                    Packet_buffer.Add(0xFF); //get all addresses
                    break;

                case "special_information":
                    Packet_buffer.Add((byte)parameter_id);
                    break;

                case "Bit":
                case "Factory_default":
                    // Bit and Factory_default need a non-null parameters list.
                    Packet_buffer.AddRange(parameters);
                    break;

                case "Eeprom_string_get":
                case "Eeprom_param_get":
                case "Eeprom_param_get_default"://Get eeprom default value value
                    // The id goes in as two bytes, in the order Convert_short_value_to_byte_array
                    // returns them, followed by the bitmap.
                    byte[] param_id_eeprom_string = GlobalFunctions.Convert_short_value_to_byte_array((short)parameter_id);
                    Packet_buffer.Add(param_id_eeprom_string[0]);
                    Packet_buffer.Add(param_id_eeprom_string[1]);
                    Packet_buffer.Add(bitmap);
                    break;

                case "eeprom_default_params_get":
                case "eeprom_params_get":
                case "Fake_button_press":
                case "drive_motor":
                case "Mow_motor":
                case "remote_control":
                case "Automatic_operation":
                case "eeprom_params_get_1":
                case "Sleep":
                case "Charge_exit":
                case "Drive_navigation":
                case "robot_operation_information_get":
                case "sd_card":
                    if (parameters != null)
                    {
                        foreach (var param in parameters)
                        {
                            Packet_buffer.Add(param);
                        }
                    }
                    break;

                case "Eeprom_param_set":
                case "eeprom_string_set":
                    byte[] param_id_eeprom = GlobalFunctions.Convert_short_value_to_byte_array((short)parameter_id);
                    Packet_buffer.Add(param_id_eeprom[0]);
                    Packet_buffer.Add(param_id_eeprom[1]);
                    Packet_buffer.Add(bitmap);
                    if (parameters != null)
                    {
                        foreach (var param in parameters)
                        {
                            Packet_buffer.Add(param);
                        }
                    }
                    break;

                case "Miscellaneous":
                case "external_data":
                case "eeprom_params_set":
                    byte[] param_id_miscellaneous = GlobalFunctions.Convert_short_value_to_byte_array((short)parameter_id);
                    Packet_buffer.Add(param_id_miscellaneous[0]);
                    Packet_buffer.Add(param_id_miscellaneous[1]);
                    if (parameters != null)
                    {
                        foreach (var param in parameters)
                        {
                            Packet_buffer.Add(param);
                        }
                    }
                    break;
                // Unlike the EEPROM cases, the bitmap comes before the id here.
                case "Menu_place_set":
                    Packet_buffer.Add(bitmap);
                    byte[] param_id_Menu = GlobalFunctions.Convert_short_value_to_byte_array((short)parameter_id);
                    Packet_buffer.Add(param_id_Menu[0]);
                    Packet_buffer.Add(param_id_Menu[1]);

                    break;
                default:
                    break;
            }
            Packet_buffer[1] = (byte)(Packet_buffer.Count() + 1);//set size
            // Check_sum gets the same length argument the receiver uses, the full size including
            // the checksum position.
            Packet_buffer.Add(GlobalFunctions.Check_sum(Packet_buffer.ToArray(), Packet_buffer[1]));//set checksum
            return Packet_buffer.ToArray();
        }

        /// <summary>
        /// Robot_get_type, gives the robot type.
        /// </summary>
        public virtual RobotType Robot_get_type(bool wait_for_ack = false, int max_waiting_time = 500)
        {
            // Resets the event before sending, so an earlier configuration reply cannot satisfy
            // this wait. With wait_for_ack false it returns found_robot at once, which holds the
            // result of a previous reply, or None after Init_Robot_settings.
            Find_robot_auto_reset_event.Reset();
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Robot_configuration", DeviceType.Robot), 0, 0, null, 0, 0, 30));
            if (wait_for_ack)
            {
                if (Find_robot_auto_reset_event.WaitOne(max_waiting_time))
                {
                    return found_robot;
                }
                else
                    return RobotType.None;
            }
            return found_robot;
        }

        /// <summary>
        /// Robot_get_rom_crc, sends message to get the robot ROM CRC (Response_info[rom_memory_test]).
        /// </summary>
        public virtual bool Robot_get_rom_crc(bool wait_for_ack, int max_waiting_time)
        {
            // Without waiting it returns true as soon as the request is queued. With waiting it
            // returns true only if a non-zero CRC arrived within max_waiting_time ms.
            Get_rom_crc_reset_event.Reset();
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("rom_memory_test", DeviceType.Robot), 0, 0, null, 0, 0, 30));
            return !wait_for_ack || Get_rom_crc_reset_event.WaitOne(max_waiting_time);
        }

        /// <summary>
        /// Factory_default_performe, reset the robot eeprom settings to default ones.
        /// </summary>
        public virtual bool Factory_default_performe(FactoryDefaultType factory_default_type, bool wait_for_ack = false, int max_waiting_time = 500)
        {
            // The payload is the enum value as one byte. Without waiting, it reports true once the
            // packet is queued.
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Factory_default", DeviceType.Robot), 0, 0, new List<byte> { (byte)factory_default_type }, 0, 0, 30));
            if (wait_for_ack)
                return Wait_for_acknowledge(max_waiting_time);
            else
                return true;
        }

        /// <summary>
        /// Robot_connector_keep_alive
        /// </summary>
        public virtual void Robot_connector_keep_alive(int parameter_id = 0)
        {
            // A Miscellaneous message with the single payload byte 0x3C, sent without waiting for
            // an acknowledgement.
            List<byte> parameters = new List<byte>() { 0x3C };
            Robot_send_miscellaneous(parameter_id, parameters, wait_for_ack: false);
        }

        /// <summary>
        /// A Miscellaneous message with an empty payload, so only the two id bytes follow the
        /// header and the packet is 9 bytes.
        /// </summary>
        public virtual void Robot_reset_sleep_counter(int parameter_id = 0)
        {
            Robot_send_miscellaneous(parameter_id, new List<byte>(), wait_for_ack: false);
        }

        public virtual void Robot_get_user_messages()
        {
            // The reply is handled by Analyze_incoming_user_message, which reports nothing until
            // the robot type is known.
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("user_message", DeviceType.Robot), 0, 0, null, 0, 0, 30));
        }

        public virtual int Get_bit_test_id(string test_name)
        {
            return 0;
        }

        /// <summary>
        /// Robot_get_telemetry, sends message to get the current telemetry data.
        /// </summary>
        public virtual void Robot_get_telemetry()
        {
            // The reply goes to Analyze_incoming_telemetry_message, which is empty here and
            // overridden per robot family.
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Telemetry", DeviceType.Robot), 0, 0, null, 0, 0, 30));
        }

        /// <summary>
        /// Reset, send message to reset the robot.
        /// </summary>
        public virtual bool Reset(bool wait_for_ack = false, int max_waiting_time = 500)
        {
            // Queued like any other packet, so the returned true only means the packet was queued
            // unless wait_for_ack is set.
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Reset", DeviceType.Robot), 0, 0, null, 0, 0, 30));
            if (wait_for_ack)
                return Wait_for_acknowledge(max_waiting_time);
            else
                return true;
        }

        /// <summary>
        /// Always waits for the acknowledgement and returns whether it arrived in time.
        /// </summary>
        public virtual bool Dummy(int max_waiting_time = 500)
        {
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Dummy", DeviceType.Robot), 0, 0, null, 0, 0, 30));
            return Wait_for_acknowledge(max_waiting_time);
        }

        public virtual void Robot_get_special_information(int type)
        {
        }

        /// <summary>
        /// The packet ids are 0x46 and the second byte of the converted string id. Because the
        /// first id is non-zero, no random ids are drawn, and Packet_id_1 and Packet_id_2 keep
        /// their earlier values for the acknowledgement match.
        /// </summary>
        public virtual bool Robot_get_eeprom_string(int string_id, bool wait_for_ack = false, int max_waiting_time = 500)
        {
            byte[] string_id_bytes = GlobalFunctions.Convert_short_value_to_byte_array((short)string_id);
            Requested_string_id = string_id;
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Eeprom_string_get", DeviceType.Robot), 0x46, string_id_bytes[1], null, string_id, 0xFE, 30));
            if (wait_for_ack)
                return Wait_for_acknowledge(max_waiting_time);
            else
                return true;
        }

        /// <summary>
        /// Robot_get_analog_data, sends message to get analog data.
        /// </summary>
        public virtual void Robot_get_analog_data()
        {
            // The A2d payload byte 0xFF is added by Robot_prepare_packet_to_send.
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("A2d", DeviceType.Robot), 0, 0, null, 0, 0, 30));
        }

        public virtual void Robot_get_eeprom_param(int param_id)
        {
            // Must be set before the packet is queued, so that the reply handler writes into this
            // parameter's slot.
            Requested_eeprom_param_index = param_id;
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Eeprom_param_get", DeviceType.Robot), 00, 0, null, param_id, 0xFE, 30));
        }

        /// <summary>
        /// The payload is the first and last ids, 2 bytes each. The packet ids 0x5A, 0x5A are the
        /// pair the params reply handler checks for at bytes 4 and 5.
        /// </summary>
        public virtual bool Robot_get_eeprom_params(int api_msg_id, short param_id_first, short param_id_last, bool get_defaults = false, bool wait_for_ack = false, int max_waiting_time = 500)
        {
            List<byte> arg_list = GlobalFunctions.Convert_short_value_to_byte_array(param_id_first).ToList();
            arg_list.AddRange(GlobalFunctions.Convert_short_value_to_byte_array(param_id_last).ToList());

            Robot_packet_send(Robot_prepare_packet_to_send(api_msg_id, 0x5A, 0x5A, arg_list, 0, 0, 30));
            if (wait_for_ack)
                return Wait_for_acknowledge(max_waiting_time);
            else
                return true;
        }

        /// <summary>
        /// Sends the same id as both first and last, asking for a single default value.
        /// </summary>
        public virtual void Robot_get_eeprom_default_param(short param_id)
        {
            List<byte> arg_list = GlobalFunctions.Convert_short_value_to_byte_array(param_id).ToList();
            arg_list.AddRange(GlobalFunctions.Convert_short_value_to_byte_array(param_id).ToList());

            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("eeprom_default_params_get"), 0x5A, 0x5A, arg_list, 0, 0xFE, 30));
        }

        /// <summary>
        /// Zero packet ids let Robot_prepare_packet_to_send draw random ids, unless the message id
        /// is 22, 15 or 3.
        /// </summary>
        public virtual void Robot_get_eeprom_params_default(short param_id_first, short param_id_last)
        {
            List<byte> arg_list = GlobalFunctions.Convert_short_value_to_byte_array(param_id_first).ToList();
            arg_list.AddRange(GlobalFunctions.Convert_short_value_to_byte_array(param_id_last).ToList());

            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("eeprom_default_params_get"), 0x00, 0x00, arg_list, 0, 0xFE, 30));
        }

        /// <summary>
        /// The parameter id goes in the two bytes after the header, followed by the parameters.
        /// </summary>
        public virtual bool Robot_send_miscellaneous(int parameter_id, List<byte> parameters, bool wait_for_ack = false, int max_waiting_time = 500)
        {
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Miscellaneous", DeviceType.Robot), 0, 0, parameters, parameter_id, 0, 30));
            if (wait_for_ack)
                return Wait_for_acknowledge(max_waiting_time);
            else
                return true;
        }

        /// <summary>
        /// Returns the packet that was built, or a one-byte zero array when the acknowledgement
        /// wait times out, so callers can tell the two apart by length.
        /// </summary>
        public virtual byte[] Robot_send_api_message(int message_id, List<byte> parameters = null, int parameter_id = 0x00, byte bitmap = 0, bool wait_for_ack = false, int max_waiting_time = 500)
        {
            byte[] packet_value = Robot_prepare_packet_to_send(message_id, 0, 0, parameters, parameter_id, bitmap, 30);
            Robot_packet_send(packet_value);
            if (wait_for_ack)
                if (!Wait_for_acknowledge(max_waiting_time))
                {
                    return new byte[1];
                }
            return packet_value;
        }

        /// <summary>
        /// Both Robot_start_bit overloads return at once here.
        /// </summary>
        public virtual void Robot_start_bit(byte bit_test_type, string test_name, Dictionary<int, string> param_to_change = null, bool wait_for_ack = false, int max_waiting_time = 1000, int max_retry = 3)
        {
            return;
        }

        public virtual void Robot_start_bit(byte bit_test_type, int test_id, Dictionary<int, string> param_to_change = null, bool wait_for_ack = false, int max_waiting_time = 1000, int max_retry = 3)
        {
            return;
        }

        public virtual bool Robot_set_eeprom_param(int param_id, uint param_value, bool wait_for_ack = false, int max_waiting_time = 1000)
        {
            // The payload is the two id bytes, the bitmap 0xFE, then the value bytes from
            // Convert_long_value_to_byte_array.
            List<byte> parameters = GlobalFunctions.Convert_long_value_to_byte_array(param_value).ToList();
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Eeprom_param_set", DeviceType.Robot), 0, 0, parameters, param_id, 0xFE, 30));
            if (wait_for_ack)
                return Wait_for_acknowledge(max_waiting_time);
            else
                return true;
        }

        /// <summary>
        /// After the id and bitmap the payload holds one length byte and the ASCII bytes of the
        /// string. It waits 500 ms on the acknowledgement event directly and leaves
        /// Acknowledge_recived untouched.
        /// </summary>
        public virtual bool Robot_set_eeprom_string(int param_id, string param_value)
        {
            List<byte> parameters = new List<byte>();
            List<byte> Send_string = System.Text.Encoding.ASCII.GetBytes(param_value.ToCharArray()).ToList();
            parameters.Add((byte)Send_string.Count);
            foreach (var param in Send_string)
            {
                parameters.Add(param);
            }
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("eeprom_string_set", DeviceType.Robot), 0, 0, parameters, param_id, 0xFE, 30));
            Acknowledge_recived_auto_reset_event.Reset();
            if (!Acknowledge_recived_auto_reset_event.WaitOne(500))
                return false;
            else
                return true;
        }

        public virtual void Robot_get_debug_misc_bitmap(int parameter_id = 0)
        {
            // Uses Eeprom_param_get with zero ids, so random ids are drawn.
            // Requested_eeprom_param_index is left unchanged, so the reply lands in whatever slot
            // that index already names.
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Eeprom_param_get", DeviceType.Robot), 0x00, 0x00, null, parameter_id, 0xFE, 30));
        }

        public virtual void Robot_set_debug_misc_bitmap(uint param_value, int parameter_id = 0)
        {
            // A plain EEPROM write of the bitmap value that does not wait for an acknowledgement.
            Robot_set_eeprom_param(parameter_id, param_value, false, 1000);
        }

        public virtual void Robot_fake_button_press(byte button_index)
        {
            // The payload is the button index followed by 0xFE.
            List<byte> parameters = new List<byte> { button_index, 0xFE }; //CMD_BUTTON_PRESS

            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Fake_button_press", DeviceType.Robot), 0, 0, parameters, 0, 0, 30));
        }

        public virtual void Final_test_enable()
        {
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Final_test_enable", DeviceType.Robot), 0, 0, null, 0, 0, 30));
        }

        public virtual void Robot_response_init()
        {
            // Clears the Acknowledge slots that Analyze_incoming_acknowledge_message fills, so a
            // later read sees only new acknowledgements.
            Response_info[Manager.Get_api_message_id("Acknowledge")].api_parameters[0].parameter = 0;
            Response_info[Manager.Get_api_message_id("Acknowledge")].api_parameters[1].parameter = 0;
        }

        public virtual void Mow_motors_enable(Int16 time, byte left_pwm, byte right_pwm, byte left_direction, byte right_direction)
        {
        }

        public virtual void Drive_motors_enable(byte left_direction, byte right_direction, byte left_pwm, byte right_pwm)
        {
        }

        /// <summary>
        /// Turns the pressed directions into one angle; diagonals are checked before single
        /// directions. The flags byte holds mow in bit 1, speed 1 in bit 2 and the safety counter
        /// from bit 3. Example: up and right with mow on and a counter of 2 give an angle of 22 and
        /// flags 2 + 4 + 16 = 22.
        /// </summary>
        public virtual void Remote_control_enable(bool mow_enable, bool down_enable, bool up_enable, bool right_enable, bool left_enable)
        {
            byte speed = 1;
            byte flags_byte = 0;
            byte direction_angle = 255;
            byte pow = 100;
            byte mow_bit = (mow_enable == true) ? (byte)1 : (byte)0;

            if (up_enable && right_enable)
                direction_angle = 22;
            else if (up_enable && left_enable)
                direction_angle = 157;
            else if (down_enable && right_enable)
                direction_angle = 67;
            else if (down_enable && left_enable)
                direction_angle = 112;
            else if (up_enable)
                direction_angle = 0;
            else if (right_enable)
                direction_angle = 45;
            else if (left_enable)
                direction_angle = 135;
            else if (down_enable)
                direction_angle = 90;

            // With no direction pressed the angle stays 255 and the power drops to 0.
            if (direction_angle == 255)
                pow = 0;

            // bits from LSB to MSB:
            // ---------------------
            // 0 - isDriveTest
            // 1 - isMowTest
            // 2 - isSpeedPowerSafety
            // 3 - isAngleSafety
            // -------------------------------------------------------
            flags_byte |= (byte)(mow_bit << 1);
            flags_byte |= (byte)(speed << 2);
            // Counter values 0 to 14 occupy bits 3 to 6.
            flags_byte |= (byte)(RobotAPI.Remote_control_safety_counter << 3);
            List<byte> param_list = new List<byte>() { pow, 0, 0 };
            // The flags byte and the angle travel in the two packet-id positions. Bit 2 is always
            // set, so the flags byte is never zero and no random ids are drawn.
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("remote_control", DeviceType.Robot), flags_byte, direction_angle, param_list, 0, 0, 30));
            RobotAPI.Remote_control_safety_counter++;

            if (RobotAPI.Remote_control_safety_counter >= 15)
                RobotAPI.Remote_control_safety_counter = 0;
        }

        public virtual void Robot_automatic_operation(List<byte> parameters)
        {
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Automatic_operation", DeviceType.Robot), 0, 0, parameters, 0, 0, 30));
        }

        /// <summary>
        /// Set_robot_date_time, sends the current date and time to the robot as external data
        /// </summary>
        public virtual void Set_robot_date_time(DateTime? date_time = null)
        {
            // Eight bytes: day, month, the two year bytes, day of week (Sunday is 0), hour, minute
            // and a format flags byte. With no argument the current local time is used.
            byte[] parameters = new byte[8];
            if (date_time != null)
            {
                parameters[0] = (byte)date_time.Value.Day;
                parameters[1] = (byte)date_time.Value.Month;
                parameters[2] = GlobalFunctions.Convert_short_value_to_byte_array((short)date_time.Value.Year)[0];
                parameters[3] = GlobalFunctions.Convert_short_value_to_byte_array((short)date_time.Value.Year)[1];
                parameters[4] = (byte)date_time.Value.DayOfWeek;
                parameters[5] = (byte)date_time.Value.Hour;
                parameters[6] = (byte)date_time.Value.Minute;
            }
            else
            {
                parameters[0] = (byte)DateTime.Now.Day;
                parameters[1] = (byte)DateTime.Now.Month;
                parameters[2] = GlobalFunctions.Convert_short_value_to_byte_array((short)DateTime.Now.Year)[0];
                parameters[3] = GlobalFunctions.Convert_short_value_to_byte_array((short)DateTime.Now.Year)[1];
                parameters[4] = (byte)DateTime.Now.DayOfWeek;
                parameters[5] = (byte)DateTime.Now.Hour;
                parameters[6] = (byte)DateTime.Now.Minute;
            }
            // Bit 0 of byte 7 is set unless the short time pattern is exactly HH:mm. Bit 1 is set
            // unless the short date pattern is exactly dd/MM/yyyy.
            if (CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.ToString() == "HH:mm")
                parameters[7] = (byte)0;
            else
                parameters[7] = (byte)1;

            if (CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.ToString() == "dd/MM/yyyy")
                parameters[7] = (byte)(parameters[7] | (byte)0);
            else
                parameters[7] = (byte)(parameters[7] | (byte)2);

            // Sent as external_data, with the parameter id taken from the position of
            // current_date_and_time in ExternalDataType.
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("external_data", DeviceType.Robot), 0, 0, parameters.ToList(), Manager.Get_index_of_enum_value("ExternalDataType", "current_date_and_time"), 0, 30));
        }

        /// <summary>
        /// These name maps are empty here; subclasses fill them.
        /// </summary>
        public virtual Dictionary<int, string> Get_eeprom_param_names()
        {
            return new Dictionary<int, string>();
        }

        public virtual Dictionary<int, string> Get_eeprom_string_names()
        {
            return new Dictionary<int, string>();
        }

        public virtual Dictionary<int, string> Get_miscellaneous_names()
        {
            return new Dictionary<int, string>();
        }

        public virtual Dictionary<int, string> Get_api_messages_names()
        {
            return new Dictionary<int, string>();
        }

        /// <summary>
        /// Queues the write without waiting, then reads the value back through Manager. Returns
        /// true only when the set call reported success and the value read equals new_value. The
        /// value is cast to uint, so a negative new_value is sent as its 32-bit two's complement.
        /// </summary>
        public bool Update_eeprom(int parameter_id, long new_value)
        {
            bool ret = Robot_set_eeprom_param(parameter_id, (uint)new_value, false, 1000);
            long value = Manager.Get_robot_eeprom_parameter_value_by_index((short)parameter_id);
            return ret && value == new_value;
        }

        public virtual void Erase_operation_log()
        {
        }

        public virtual void Erase_battery_run_time_log()
        {
        }

        public GlobalVariables.ConnectionType Get_robot_connection_type()
        {
            // Reads the static field, so every instance reports the type last set on any instance.
            return Robot_connection_type;
        }

        /// <summary>
        /// Each Wait_for_* method resets its event first, so only a signal raised during the wait
        /// counts. It returns whether that signal arrived within max_waiting_time ms.
        /// </summary>
        public bool Wait_for_uart_connection(int max_waiting_time)
        {
            uart_connection_type.Reset();
            if (!uart_connection_type.WaitOne(max_waiting_time))
                return false;
            else
                return true;
        }

        public bool Wait_for_ble_connection(int max_waiting_time)
        {
            ble_connection_type.Reset();
            if (!ble_connection_type.WaitOne(max_waiting_time))
                return false;
            else
                return true;
        }

        public bool Wait_for_bit_acknowledge(int max_waiting_time)
        {
            Bit_recived_auto_reset_event.Reset();
            if (!Bit_recived_auto_reset_event.WaitOne(max_waiting_time))
                return false;
            else
                return true;
        }

        /// <summary>
        /// Robot_set_mow_pwm
        /// </summary>
        public virtual void Robot_set_mow_pwm(double pwm, int direction)
        {
        }

        public virtual void Robot_set_drive_pwm(byte pwm_left, byte pwm_right, byte direction_left, byte direction_right)
        {
        }
        /// <summary>
        /// Wait_for_acknowledge
        /// </summary>
        public virtual bool Wait_for_acknowledge(int max_waiting_time = 500)
        {
            // Clears the static flag, resets the shared event and waits. The flag is set again
            // only when the wait succeeds, so other code can read the outcome of the last wait
            // from Acknowledge_recived.
            RobotAPI.Acknowledge_recived = false;
            Acknowledge_recived_auto_reset_event.Reset();
            if (!Acknowledge_recived_auto_reset_event.WaitOne(max_waiting_time))
                return false;
            else
            {
                RobotAPI.Acknowledge_recived = true;
                return true;
            }
        }
    }
}
