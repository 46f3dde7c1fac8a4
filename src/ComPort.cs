using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace Server
{
    /// <summary>
    /// Serial-port link. Mono raises no SerialPort.DataReceived, so each opening starts a read thread bound to
    /// that opening's stream; the thread ends when the port is closed (the stream is disposed).
    /// </summary>
    public class ComPort : CommunicationType
    {
        private const int BAUD_RATE = 115200;
        private const int READ_TIMEOUT = 100;
        private const string PORT_IN_USE = "Device or resource busy"; // Mono's message for EBUSY (a port is open in one program at a time, stubs/winhost)
        private static readonly List<string> locked_ports = new List<string>();
        private readonly SerialPort serial_port = new SerialPort() { BaudRate = BAUD_RATE, ReadTimeout = READ_TIMEOUT };
        private Thread read_thread;
        private volatile bool read_stop;

        public ComPort(AutoResetEvent incoming_auto_reset_event) : base(incoming_auto_reset_event)
        {
        }

        /// <summary>
        /// Update_port_parameters, every device and robot type uses the same line settings (BAUD_RATE, 8N1).
        /// </summary>
        public override bool Update_port_parameters(string port_name, GlobalVariables.DeviceType device_type, GlobalVariables.RobotType robot_type)
        {
            if (string.IsNullOrEmpty(port_name))
                return false;
            Update_port_name(port_name);
            return true;
        }

        public override void Update_port_name(string port_name)
        {
            lock (serial_port)
            {
                if (serial_port.PortName == port_name)
                    return;
                if (serial_port.IsOpen)
                {
                    Stop_reading();
                    serial_port.Close();
                }
                serial_port.PortName = port_name;
            }
        }

        public override bool Open()
        {
            lock (serial_port)
            {
                if (!serial_port.IsOpen)
                {
                    try
                    {
                        serial_port.Open();
                    }
                    catch (IOException e) when (e.Message == PORT_IN_USE)
                    {
                        // a port open in another program: Mono reports the busy device, Windows (and Find_robot) an access denial
                        throw new UnauthorizedAccessException("Access to the port '" + serial_port.PortName + "' is denied.", e);
                    }
                    Stream stream = serial_port.BaseStream;
                    read_stop = false;
                    read_thread = new Thread(() => Read_port(stream)) { IsBackground = true, Name = "ComPort read thread" };
                    read_thread.Start();
                }
                return serial_port.IsOpen;
            }
        }

        private void Read_port(Stream stream)
        {
            byte[] buffer = new byte[GlobalVariables.MAX_INCOMING_PACKET_SIZE];
            while (!read_stop)
            {
                int count;
                try
                {
                    count = stream.Read(buffer, 0, buffer.Length);
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception) // port closed
                {
                    return;
                }
                if (count > 0)
                    Add_incoming_bytes(buffer, count);
            }
        }

        public override bool Close(string caller_name = null)
        {
            lock (serial_port)
            {
                if (serial_port.IsOpen)
                {
                    Stop_reading();
                    serial_port.Close();
                    Manager.Add_line_to_log_file("Close Com Port", serial_port.PortName + ", caller_name - " + caller_name);
                }
                return !serial_port.IsOpen;
            }
        }

        /// <summary>
        /// Ends the read thread within its read timeout, before the descriptor is closed: a descriptor closed under a
        /// running read is given at once to the next opening (a socket, another port), whose bytes the thread would take.
        /// </summary>
        private void Stop_reading()
        {
            read_stop = true;
            if (read_thread != null && read_thread != Thread.CurrentThread)
                read_thread.Join(10 * READ_TIMEOUT);
        }

        public override bool Is_open()
        {
            return serial_port.IsOpen;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            try
            {
                lock (serial_port) // never beside a Close, whose descriptor may be given at once to another opening
                    serial_port.Write(buffer, offset, count);
            }
            catch (Exception e) // closed meanwhile; runs on RobotAPI's outgoing thread, which must not die
            {
                Manager.Catch_exception(e);
            }
        }

        public override void Discard_in_buffer()
        {
            if (serial_port.IsOpen)
                serial_port.DiscardInBuffer();
        }

        public override void Add_new_locked_comport(string port_name)
        {
            lock (locked_ports)
            {
                if (!locked_ports.Contains(port_name))
                    locked_ports.Add(port_name);
            }
        }

        /// <summary>
        /// Get_ports_name, the serial ports of the machine less the ports found locked by another program.
        /// </summary>
        public override List<string> Get_ports_name()
        {
            lock (locked_ports)
            {
                return SerialPort.GetPortNames().Where(port => !locked_ports.Contains(port)).ToList();
            }
        }

        public override string Get_port_name()
        {
            return serial_port.PortName;
        }
    }
}
