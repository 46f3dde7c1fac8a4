/*
 * Checks the robot wire format without a live link: the byte helpers and checksum, the layout of
 * outgoing frames, the decoding of hand-built reply frames into Manager's shared robot state, and
 * the order in which the outgoing queue hands out items. The replies go straight to the RobotAPI
 * analyze methods. Their results therefore land in the same Response_info and Robot_info that the
 * live tests read, and the test that overwrites a stored string puts the old text back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Server;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    [Collection("Backend")]
    public class ProtocolTests
    {
        /// <summary>
        /// Message ids are looked up by name for the robot device type, so the frames below follow
        /// the id table rather than fixed numbers.
        /// </summary>
        static int Id(string name) => Manager.Get_api_message_id(name, DeviceType.Robot);

        [Fact]
        public void Checksum_and_big_endian_conversions()
        {
            // The expected 0x21 is 0xFF minus 0xDE, the sum of the four non-zero bytes; the
            // trailing zeros include the empty checksum slot. This is the frame that the
            // Robot_configuration request below produces.
            Assert.Equal(0x21, GlobalFunctions.Check_sum(new byte[] { 0xAA, 0x07, 0x1E, 0x0F, 0, 0, 0 }, 7));
            // Big-endian reads: bytes 0..1 give 0x1234 and bytes 0..3 give 0x1234FFFF unsigned,
            // while bytes 2..5 (0xFFFFFFFE) read as a signed value give -2.
            byte[] packet = { 0x12, 0x34, 0xFF, 0xFF, 0xFF, 0xFE };
            Assert.Equal(0x1234, GlobalFunctions.Convert_byte_array_to_ushort_value(packet, 0));
            Assert.Equal(0x1234FFFFu, GlobalFunctions.Convert_byte_array_to_ulong_value(packet, 0));
            Assert.Equal(-2, GlobalFunctions.Convert_byte_array_to_slong_value(packet, 2));
            Assert.Equal(-2, GlobalFunctions.Convert_ushort_to_short(0xFFFE));
            Assert.Equal(-128, GlobalFunctions.Convert_ubyte_to_sbyte(0x80));
            Assert.Equal(new byte[] { 0x12, 0x34 }, GlobalFunctions.Convert_short_value_to_byte_array(0x1234));
            Assert.Equal(new byte[] { 0x12, 0x34, 0x56, 0x78 }, GlobalFunctions.Convert_long_value_to_byte_array(0x12345678));
            Assert.Equal(3.28084, GlobalFunctions.Convert_meter_to_feet(1), 5);
        }

        [Fact]
        public void Robot_frame_is_built_with_header_ids_payload_and_checksum()
        {
            RobotAPI robot = Manager.Robot_api;
            Assert.IsType<RkAPI>(robot);
            // A request with no arguments is seven bytes: 0xAA, the total length 7, 0x1E, the
            // message id, two zero bytes and the checksum.
            Assert.Equal(new byte[] { 0xAA, 0x07, 0x1E, 0x0F, 0x00, 0x00, 0x21 }, robot.Robot_prepare_packet_to_send(Id("Robot_configuration")));

            // The 16-bit argument 0x0137 is written big-endian at offset 6, followed by the byte
            // argument 0xFE. This stretches the frame to ten bytes, as its second byte reports.
            byte[] frame = robot.Robot_prepare_packet_to_send(Id("Eeprom_param_get"), 0, 0, null, 0x0137, 0xFE);
            Assert.Equal(10, frame.Length);
            Assert.Equal(new byte[] { 0xAA, 10, 30, (byte)Id("Eeprom_param_get") }, frame.Take(4));
            Assert.Equal(new byte[] { 0x01, 0x37, 0xFE }, frame.Skip(6).Take(3));
            // Check_sum over the whole frame, with its own slot included, must equal the stored
            // last byte.
            Assert.Equal(GlobalFunctions.Check_sum(frame, frame.Length), frame[9]);
        }

        [Fact]
        public void Robot_configuration_reply_updates_the_robot_info()
        {
            // Reply frames carry their length in byte 3 (15 here) and the id in byte 5. From byte
            // 8 come the robot type, configuration id 7, release id bytes 0x01 0x02 read
            // big-endian as 0x0102, and mainboard version 9.
            byte[] reply = { 0xAA, 0x01, 0x00, 15, 30, (byte)Id("Robot_configuration"), 0, 0, (byte)RobotType.RK_robot, 7, 0x01, 0x02, 9, 0, 0 };
            // The checksum slot is still 0 while the sum is taken and is filled in afterwards; the
            // wire-history frame below is built the same way.
            reply[14] = GlobalFunctions.Check_sum(reply, reply.Length);
            // Resetting first makes the zero-wait WaitOne below prove that this reply set the
            // event, not an earlier connection.
            Manager.Robot_api.Find_robot_auto_reset_event.Reset();

            Manager.Robot_api.Analyze_incoming_communication_packet(reply, reply.Length, 30, Id("Robot_configuration"), 0, 0);

            Assert.True(Manager.Robot_api.Find_robot_auto_reset_event.WaitOne(0));
            Assert.Equal(7, Manager.Robot_info.Software_configuration_id);
            Assert.Equal(0x0102, Manager.Robot_info.Software_release_id);
            Assert.Equal(9, Manager.Robot_info.Mainboard_version);
        }

        [Fact]
        public void Late_string_reply_is_kept_under_its_own_string_id()
        {
            RobotAPI robot = Manager.Robot_api;
            var strings = robot.Response_info[Id("Eeprom_string_get")].api_parameters;
            string serial = strings[2].parameter_string, saved = strings[16].parameter_string;
            // Byte 7 carries string id 16 and the text follows as zero-terminated bytes; the 0x46
            // and 16 passed below match bytes 6 and 7.
            byte[] reply = { 0xAA, 0x01, 0x00, 12, 30, (byte)Id("Eeprom_string_get"), 0x46, 16, (byte)'L', (byte)'A', (byte)'T', 0 };
            robot.Requested_string_id = 2; // the next string is already asked for when the reply comes

            robot.Analyze_incoming_eeprom_string_get_message(reply, reply.Length, 30, Id("Eeprom_string_get"), 0x46, 16);

            // The string that is pending (id 2) must keep its value, so the reply is filed under
            // the id it carries and not under the pending request.
            Assert.Equal("LAT", strings[16].parameter_string);
            Assert.Equal(serial, strings[2].parameter_string);
            // Response_info is shared by every test in the collection, so the overwritten slot
            // gets its old text back.
            strings[16].parameter_string = saved;
        }

        [Fact]
        public void Wire_history_reply_is_read_within_its_frame()
        {
            // extended frame: header, misc type 54, twenty 16-bit values, checksum
            var reply = new List<byte> { 0xAA, 0x01, 0x00, 51, 30, (byte)Id("Miscellaneous"), 0, 0, 0x00, 54 };
            // The values run 900, 885 and on down to 900 - 15*19 = 615. Ten header bytes plus 40
            // value bytes plus the checksum make the 51 bytes declared in byte 3, with the
            // checksum at index 50.
            for (int k = 0; k < 20; k++)
                reply.AddRange(GlobalFunctions.Convert_short_value_to_byte_array((short)(900 - 15 * k)));
            reply.Add(0);
            byte[] frame = reply.ToArray();
            frame[50] = GlobalFunctions.Check_sum(frame, frame.Length);

            Manager.Robot_api.Analyze_incoming_miscellaneous_message(frame, frame.Length, 30, Id("Miscellaneous"), 0, 0);

            var values = Manager.Robot_api.Response_info[Id("Miscellaneous")].api_parameters;
            // Parameter 0 is left to the misc type, so the twenty values sit at 1..20; reading 615
            // at index 20 shows the parser reaches the end of the long frame.
            Assert.Equal(900, values[1].parameter);
            Assert.Equal(615, values[20].parameter);
        }

        [Fact]
        public void Misc_information_indexes_are_distinct()
        {
            // Two names with one value would share a slot in the misc information results, so
            // every value must be unique.
            var values = System.Enum.GetValues(typeof(RkAPI.MiscellaneousMiscInformationIndex)).Cast<int>().ToList();
            Assert.Equal(values.Count, values.Distinct().Count());
        }

        [Fact]
        public void Outgoing_queue_takes_the_highest_priority_first_and_marks_stale_items()
        {
            var queue = new OutgoingPacketsQueue();
            object link = null;
            // The third argument ranks the items and the fourth sets how long an item may wait;
            // item {3} gets zero.
            queue.Enqueue(new byte[] { 1 }, ref link, 1, 10);
            queue.Enqueue(new byte[] { 2 }, ref link, 5, 10);
            queue.Enqueue(new byte[] { 3 }, ref link, 5, 0);
            // Enqueueing signals the auto-reset event, and WaitOne(0) checks it without blocking.
            Assert.True(queue.m_outgoing_communication_auto_reset_event.WaitOne(0));

            // Of the two items ranked 5, the earlier-enqueued {2} comes first, and it is still
            // within its limit of 10.
            int index = queue.Index_get_by_priority();
            Assert.False(queue.Item_is_timeout(index));
            Assert.Equal(new byte[] { 2 }, queue.Dequeue(index).Values);

            // After 20 ms the zero limit of {3} has passed. It is reported as timed out but is
            // still dequeued, the low-ranked {1} comes last, and an empty queue gives -1.
            Thread.Sleep(20);
            index = queue.Index_get_by_priority();
            Assert.True(queue.Item_is_timeout(index));
            Assert.Equal(new byte[] { 3 }, queue.Dequeue(index).Values);
            Assert.Equal(new byte[] { 1 }, queue.Dequeue(queue.Index_get_by_priority()).Values);
            Assert.Equal(-1, queue.Index_get_by_priority());
        }
    }
}
