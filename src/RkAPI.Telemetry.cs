/*
 * Decodes one robot telemetry packet into a fixed table of 101 parameter slots, then copies three
 * identification values into shared robot info. The override walks a list of named offset
 * constants and reads each field from incoming_packet in one of four ways: a single byte, a 16-bit
 * value, a wider value cut to 32 bits, or single bits of a flag byte. Each read is guarded by
 * comparing its offset with the telemetry data size constant, and falls back to 0 or -1 when the
 * offset lies beyond it. Every call overwrites all of Response_info[2]. Manager.Robot_info is
 * updated last from slots 7, 55 and 60, so those copies reflect the packet just decoded.
 */
namespace Server
{
    public partial class RkAPI : RobotAPI
    {
        //  ========================== Robot Response Packet Arrival Processing ==================
        public override void Analyze_incoming_telemetry_message(byte[] incoming_packet, int message_size, int packet_type,
        int message_id, int indication_byte_1, int indication_byte_2)
        {
            // Every assignment below follows one pattern. If the field's offset constant is below
            // API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE, the value is read from incoming_packet at that
            // offset; otherwise a default is stored. Both sides of the test are constants, so the
            // choice does not change from packet to packet: for a given build a field is either
            // always decoded or always defaulted. Offsets index incoming_packet directly, so the
            // array as passed must reach them or the indexer throws. The lift state here is one
            // byte widened to 0..255.
            Response_info[2].api_parameters[0].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_LIFT_STATE)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_LIFT_STATE] : 0;
            // Two-byte fields go through Convert_byte_array_to_ushort_value starting at the
            // offset. The guard tests only that starting offset, so the field's second byte must
            // also lie inside the array as passed. These lift readings get no signed conversion,
            // unlike the accelerometer slots further down.
            Response_info[2].api_parameters[1].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_LIFT_READING_FRONT_LEFT)
                ? (int)GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_LIFT_READING_FRONT_LEFT) : 0;
            Response_info[2].api_parameters[2].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_LIFT_READING_FRONT_RIGHT)
                ? (int)GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_LIFT_READING_FRONT_RIGHT) : 0;
            Response_info[2].api_parameters[3].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_LIFT_READING_REAR)
                ? (int)GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_LIFT_READING_REAR) : 0;
            // Remote control buttons use the wider reader and are cast to uint, which keeps only
            // the low 32 bits of that helper's result. The int literal 0 in the fallback converts
            // to uint, so both branches agree in type. Slots 32 to 34, 58, 59, 62, 63, 78, 79 and
            // 95 are decoded the same way.
            Response_info[2].api_parameters[4].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_REMOTE_CONTROL_BUTTONS)
                ? (uint)GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REMOTE_CONTROL_BUTTONS) : 0;
            Response_info[2].api_parameters[5].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_ROBOT_BUTTONS)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_ROBOT_BUTTONS] : 0;
            // Software configuration is stored as the whole raw byte. No bits are split out of it
            // here, unlike the overcurrent and motors-direction bytes.
            Response_info[2].api_parameters[6].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_SOFTWARE_CONFIGURATION)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_SOFTWARE_CONFIGURATION] : 0;
            // Slot 7 is copied into Manager.Robot_info.Software_release_id at the end of the
            // method, so this offset and width also decide that shared value.
            Response_info[2].api_parameters[7].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_SOFTWARE_VERSION_RELEASE_ID)
                ? (int)GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_SOFTWARE_VERSION_RELEASE_ID) : 0;
            Response_info[2].api_parameters[8].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_HARDWARE_VERSION_ID)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_HARDWARE_VERSION_ID] : 0;
            // Single-byte fields such as these PWM values are cast straight from byte to int, so
            // they are always 0..255 and never negative. A stored 0 cannot be told apart from a
            // field whose offset was outside the data size.
            Response_info[2].api_parameters[9].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_DRIVE_LEFT_PWM)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_DRIVE_LEFT_PWM] : 0;
            Response_info[2].api_parameters[10].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_DRIVE_RIGHT_PWM)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_DRIVE_RIGHT_PWM] : 0;
            Response_info[2].api_parameters[11].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_DRIVE_LEFT_CURRENT)
                ? (int)GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_DRIVE_LEFT_CURRENT) : 0;
            Response_info[2].api_parameters[12].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_DRIVE_RIGHT_CURRENT)
                ? (int)GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_DRIVE_RIGHT_CURRENT) : 0;
            // Drive speeds are single bytes widened with no sign conversion, so slots 13 and 14
            // can only hold 0..255.
            Response_info[2].api_parameters[13].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_DRIVE_LEFT_SPEED)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_DRIVE_LEFT_SPEED] : 0;
            Response_info[2].api_parameters[14].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_DRIVE_RIGHT_SPEED)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_DRIVE_RIGHT_SPEED] : 0;
            // Slots 15 and 16 read the same overcurrent byte and split it by mask. Here only bit 0
            // is kept, giving 0 or 1; for example, a byte of 0x03 gives 1.
            Response_info[2].api_parameters[15].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_DRIVE_OVERCURRENT)
               ? (int)(incoming_packet[API_MSG_TYPE_RK_TELEMETRY_DRIVE_OVERCURRENT] & 0x01) : 0;
            // This mask is not shifted down, so slot 16 holds 0 or 2 rather than 0 or 1. The same
            // byte 0x03 gives 2 here, and 0x01 gives 0. Bits 2 to 7 of this byte are not read by
            // any slot.
            Response_info[2].api_parameters[16].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_DRIVE_OVERCURRENT)
               ? (int)(incoming_packet[API_MSG_TYPE_RK_TELEMETRY_DRIVE_OVERCURRENT] & 0x02) : 0;
            Response_info[2].api_parameters[17].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_MOW_PWM)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_MOW_PWM] : 0;
            Response_info[2].api_parameters[18].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_MOW_CURRENT)
                ? (int)GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_MOW_CURRENT) : 0;
            // The mow overcurrent byte is stored whole, with no mask. Slot 19 can therefore hold
            // any value from 0 to 255, where the drive overcurrent slots hold one bit each.
            Response_info[2].api_parameters[19].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_MOW_OVERCURRENT)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_MOW_OVERCURRENT] : 0;
            // Accelerometer axes read 16 bits, then pass through Convert_ushort_to_short before
            // widening, so these slots carry that helper's signed result instead of the raw
            // unsigned value. The same chain is used for the wire and rear wire gains, frequency
            // magnitudes, phase shifts, sensor gains, bumper axes, tilt angles, mow RPM, mow
            // temperature and battery capacity.
            Response_info[2].api_parameters[20].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_ACCELEROMETER_X)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_ACCELEROMETER_X)) : 0;
            Response_info[2].api_parameters[21].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_ACCELEROMETER_Y)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_ACCELEROMETER_Y)) : 0;
            Response_info[2].api_parameters[22].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_ACCELEROMETER_Z)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_ACCELEROMETER_Z)) : 0;
            // The wire state is one raw byte, kept apart from the per-side amplitudes and counts
            // that follow in slots 24 to 30.
            Response_info[2].api_parameters[23].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_WIRE_STATE)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_WIRE_STATE] : 0;
            Response_info[2].api_parameters[24].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_AMPLITUDE)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_AMPLITUDE] : 0;
            Response_info[2].api_parameters[25].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_AMPLITUDE)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_AMPLITUDE] : 0;
            // Gains go through the signed chain, whereas the amplitudes just above are plain
            // single bytes.
            Response_info[2].api_parameters[26].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_WIRE_GAIN_LEFT)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_GAIN_LEFT)) : 0;
            Response_info[2].api_parameters[27].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_WIRE_GAIN_RIGHT)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_GAIN_RIGHT)) : 0;
            Response_info[2].api_parameters[28].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_WIRE_SIGNAL_DETECT)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_WIRE_SIGNAL_DETECT] : 0;
            // Front wire in/out counts stay unsigned. The rear counts in slots 83 and 84 go
            // through the signed conversion, so the same two raw bytes can decode differently in
            // front and rear slots.
            Response_info[2].api_parameters[29].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_IN_OUT_COUNT)
                ? (int)GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_IN_OUT_COUNT) : 0;
            Response_info[2].api_parameters[30].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_IN_OUT_COUNT)
                ? (int)GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_IN_OUT_COUNT) : 0;
            // The odometer heading is an unsigned 16-bit read with no sign conversion.
            Response_info[2].api_parameters[31].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_DRIVE_ODOMETER_ROBOT_HEADING_DIRECTION)
                ? (int)GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_DRIVE_ODOMETER_ROBOT_HEADING_DIRECTION) : 0;
            // The accumulated distance uses the wide reader cut to 32 bits. Any higher bits the
            // helper returns are dropped by the uint cast.
            Response_info[2].api_parameters[32].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_DRIVE_ODOMETER_ACCUMULATE_DISTANCE)
                ? (uint)GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_DRIVE_ODOMETER_ACCUMULATE_DISTANCE) : 0;
            Response_info[2].api_parameters[33].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_DRIVE_ODOMETER_LEFT_TICKS)
                ? (uint)GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_DRIVE_ODOMETER_LEFT_TICKS) : 0;
            Response_info[2].api_parameters[34].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_DRIVE_ODOMETER_RIGHT_TICKS)
                ? (uint)GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_DRIVE_ODOMETER_RIGHT_TICKS) : 0;
            Response_info[2].api_parameters[35].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_BATTERY_VOLT)
                ? (int)GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_BATTERY_VOLT) : 0;
            // Battery volt is unsigned 16-bit. The battery current on the next slot instead uses
            // the signed chain and is cast to long, and its literal 0 fallback converts to long so
            // both branches share a type.
            Response_info[2].api_parameters[36].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_BATTERY_CURRENT)
                ? (long)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_BATTERY_CURRENT)) : 0; // 2 bytes: battery state follows
            Response_info[2].api_parameters[37].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_BATTERY_STATE)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_BATTERY_STATE] : 0;
            Response_info[2].api_parameters[38].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_CHARGE_VOLT)
                ? (int)GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_CHARGE_VOLT) : 0;
            Response_info[2].api_parameters[39].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_CHARGE_CURRENT)
                ? (int)GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_CHARGE_CURRENT) : 0;
            Response_info[2].api_parameters[40].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_CHARGE_PWM)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_CHARGE_PWM] : 0;
            Response_info[2].api_parameters[41].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_CHARGE_STAGE)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_CHARGE_STAGE] : 0;
            // Tilt state is a single raw byte. The two tilt angles that follow are signed 16-bit
            // values.
            Response_info[2].api_parameters[42].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_TILT_STATE)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_TILT_STATE] : 0;
            Response_info[2].api_parameters[43].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_TILT_ANGLE_VERTICAL)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_TILT_ANGLE_VERTICAL)) : 0;
            Response_info[2].api_parameters[44].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_TILT_ANGLE_HORIZONTAL)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_TILT_ANGLE_HORIZONTAL)) : 0;
            // The slope state and system switch state are stored as raw bytes, 0..255.
            Response_info[2].api_parameters[45].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_SLOPE_STATE)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_SLOPE_STATE] : 0;
            Response_info[2].api_parameters[46].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_SYSTEM_SWITCH_STATE)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_SYSTEM_SWITCH_STATE] : 0;
            // Mainboard temperature is one byte passed through Convert_ubyte_to_sbyte. It is the
            // only single-byte field here given a signed conversion, so it can come out negative
            // while neighbouring byte fields stay in 0..255.
            Response_info[2].api_parameters[47].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_MAINBOARD_TEMPERATURE)
                ? (int)GlobalFunctions.Convert_ubyte_to_sbyte(incoming_packet[API_MSG_TYPE_RK_TELEMETRY_MAINBOARD_TEMPERATURE]) : 0;
            Response_info[2].api_parameters[48].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_BUMPER_STATE)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_BUMPER_STATE] : 0;
            // The motors-direction byte feeds four slots, one bit each: bit 0 here, bit 1 in slot
            // 50, and bits 2 and 3 in slots 91 and 92. Each bit is shifted down and masked, so
            // every one of these slots is 0 or 1. For a byte of 0x0A (binary 1010), slots 49, 50,
            // 91 and 92 get 0, 1, 0 and 1.
            Response_info[2].api_parameters[49].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_MOTORS_DIRECTION)
               ? (int)(incoming_packet[API_MSG_TYPE_RK_TELEMETRY_MOTORS_DIRECTION] & 0x01) : 0;
            // The shift comes before the mask, so only bit 1 survives. Higher bits such as bit 2
            // cannot leak into this slot.
            Response_info[2].api_parameters[50].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_MOTORS_DIRECTION)
               ? (int)((incoming_packet[API_MSG_TYPE_RK_TELEMETRY_MOTORS_DIRECTION] >> 1) & 0x01) : 0;
            Response_info[2].api_parameters[51].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_SYSTEM_SWITCH_VOLTAGE)
                ? (int)GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_SYSTEM_SWITCH_VOLTAGE) : 0;
            // System time is taken as a single byte, so slot 52 can only hold 0..255.
            Response_info[2].api_parameters[52].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_SYSTEM_TIME)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_SYSTEM_TIME] : 0;
            Response_info[2].api_parameters[53].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_AGC_VOLTAGE)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_AGC_VOLTAGE] : 0;
            Response_info[2].api_parameters[54].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_AGC_VOLTAGE)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_AGC_VOLTAGE] : 0;
            // Slot 55 is copied to Manager.Robot_info.Software_test_id at the end of the method.
            // The coprocessor version fields next to it are single bytes that are only stored in
            // the table.
            Response_info[2].api_parameters[55].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_SOFTWARE_VERSION_TEST_ID)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_SOFTWARE_VERSION_TEST_ID] : 0;
            Response_info[2].api_parameters[56].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_COPROCESSOR_SOFTWARE_VERSION)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_COPROCESSOR_SOFTWARE_VERSION] : 0;
            Response_info[2].api_parameters[57].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_COPROCESSOR_SOFTWARE_VERSION_TEST_ID)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_COPROCESSOR_SOFTWARE_VERSION_TEST_ID] : 0;
            // RTC time and date use the wide reader cut to 32 bits, like the odometer totals. The
            // value is stored as packed; it is not split into date or time parts here.
            Response_info[2].api_parameters[58].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_ROBOT_CURRENT_RTC_TIME)
                ? (uint)GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_ROBOT_CURRENT_RTC_TIME) : 0;
            Response_info[2].api_parameters[59].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_ROBOT_CURRENT_DATE)
                ? (uint)GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_ROBOT_CURRENT_DATE) : 0;
            // The model id in slot 60 is one byte and is copied into Manager.Robot_info.Model_id
            // after the table is filled.
            Response_info[2].api_parameters[60].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_ROBOT_MODEL_ID)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_ROBOT_MODEL_ID] : 0;
            Response_info[2].api_parameters[61].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_BLUETOOTH_SOFTWARE_VERSION)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_BLUETOOTH_SOFTWARE_VERSION] : 0;
            // Linear amplitudes are wide values cut to 32 bits, while the plain amplitudes in
            // slots 24 and 25 are single bytes.
            Response_info[2].api_parameters[62].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_LINEAR_AMPLITUDE)
                ? (uint)GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_LINEAR_AMPLITUDE) : 0;
            Response_info[2].api_parameters[63].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_LINEAR_AMPLITUDE)
                ? (uint)GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_LINEAR_AMPLITUDE) : 0;
            Response_info[2].api_parameters[64].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_FREQUENCY_MAGNITUDE)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_FREQUENCY_MAGNITUDE)) : 0;
            Response_info[2].api_parameters[65].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_FREQUENCY_MAGNITUDE)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_FREQUENCY_MAGNITUDE)) : 0;
            Response_info[2].api_parameters[66].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_DOUBLE_FREQUENCY_MAGNITUDE)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_DOUBLE_FREQUENCY_MAGNITUDE)) : 0;
            Response_info[2].api_parameters[67].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_DOUBLE_FREQUENCY_MAGNITUDE)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_DOUBLE_FREQUENCY_MAGNITUDE)) : 0;
            Response_info[2].api_parameters[68].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_PHASE_SHIFT)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_PHASE_SHIFT)) : 0;
            Response_info[2].api_parameters[69].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_PHASE_SHIFT)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_PHASE_SHIFT)) : 0;
            // Sensor gains use the signed chain. They have no rear counterpart in this table.
            Response_info[2].api_parameters[70].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_SENSOR_GAIN)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_SENSOR_GAIN)) : 0;
            Response_info[2].api_parameters[71].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_SENSOR_GAIN)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_SENSOR_GAIN)) : 0;
            // The bumper axes are signed 16-bit readings, kept separate from the single bumper
            // state byte in slot 48.
            Response_info[2].api_parameters[72].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_BUMPER_X_READING)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_BUMPER_X_READING)) : 0;
            Response_info[2].api_parameters[73].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_BUMPER_Y_READING)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_BUMPER_Y_READING)) : 0;
            Response_info[2].api_parameters[74].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_BUMPER_Z_READING)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_BUMPER_Z_READING)) : 0;
            // The rear wire block in slots 75 to 90 mirrors the front wire block in slots 23 to 30
            // and 62 to 69 field for field. The one difference in conversion is that the rear
            // in/out counts are signed.
            Response_info[2].api_parameters[75].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_STATE)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_STATE] : 0;
            Response_info[2].api_parameters[76].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_AMPLITUDE)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_AMPLITUDE] : 0;
            Response_info[2].api_parameters[77].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_AMPLITUDE)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_AMPLITUDE] : 0;
            Response_info[2].api_parameters[78].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_LINEAR_AMPLITUDE)
                ? (uint)GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_LINEAR_AMPLITUDE) : 0;
            Response_info[2].api_parameters[79].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_LINEAR_AMPLITUDE)
                ? (uint)GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_LINEAR_AMPLITUDE) : 0;
            Response_info[2].api_parameters[80].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_GAIN_LEFT)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_GAIN_LEFT)) : 0;
            Response_info[2].api_parameters[81].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_GAIN_RIGHT)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_GAIN_RIGHT)) : 0;
            Response_info[2].api_parameters[82].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_SIGNAL_DETECT)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_SIGNAL_DETECT] : 0;
            Response_info[2].api_parameters[83].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_IN_OUT_COUNT)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_IN_OUT_COUNT)) : 0;
            Response_info[2].api_parameters[84].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_IN_OUT_COUNT)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_IN_OUT_COUNT)) : 0;
            Response_info[2].api_parameters[85].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_FREQUENCY_MAGNITUDE)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_FREQUENCY_MAGNITUDE)) : 0;
            Response_info[2].api_parameters[86].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_FREQUENCY_MAGNITUDE)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_FREQUENCY_MAGNITUDE)) : 0;
            Response_info[2].api_parameters[87].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_DOUBLE_FREQUENCY_MAGNITUDE)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_DOUBLE_FREQUENCY_MAGNITUDE)) : 0;
            Response_info[2].api_parameters[88].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_DOUBLE_FREQUENCY_MAGNITUDE)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_DOUBLE_FREQUENCY_MAGNITUDE)) : 0;
            Response_info[2].api_parameters[89].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_PHASE_SHIFT)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_PHASE_SHIFT)) : 0;
            Response_info[2].api_parameters[90].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_PHASE_SHIFT)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_PHASE_SHIFT)) : 0;
            // This slot takes bit 2 of the same motors-direction byte as slots 49 and 50, after
            // those slots' bits 0 and 1.
            Response_info[2].api_parameters[91].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_MOTORS_DIRECTION)
               ? (int)((incoming_packet[API_MSG_TYPE_RK_TELEMETRY_MOTORS_DIRECTION] >> 2) & 0x01) : 0;
            // This slot takes bit 3. Bits 4 to 7 of the motors-direction byte are not read by any
            // slot.
            Response_info[2].api_parameters[92].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_MOTORS_DIRECTION)
               ? (int)((incoming_packet[API_MSG_TYPE_RK_TELEMETRY_MOTORS_DIRECTION] >> 3) & 0x01) : 0;
            // Mow motor RPM goes through the signed chain, so these slots can hold negative values
            // if the helper maps high raw values that way.
            Response_info[2].api_parameters[93].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_MOW_MOTOR_RPM_LEFT)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_MOW_MOTOR_RPM_LEFT)) : 0;
            Response_info[2].api_parameters[94].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_MOW_MOTOR_RPM_RIGHT)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_MOW_MOTOR_RPM_RIGHT)) : 0;
            // Front wheel odometer ticks are a wide value cut to 32 bits, the same as the drive
            // tick counts in slots 33 and 34.
            Response_info[2].api_parameters[95].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_FRONT_WHEEL_ODOMETER_TICKS)
                ? (uint)GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_FRONT_WHEEL_ODOMETER_TICKS) : 0;
            Response_info[2].api_parameters[96].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_MOW_MOTOR_TEMPERATURE_RIGHT)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_MOW_MOTOR_TEMPERATURE_RIGHT)) : 0;
            // Slots 97, 98 and 100 fall back to -1 instead of 0. A single byte widened to int is
            // always 0..255, so -1 can only mean the offset lay outside the data size. This lets
            // readers tell an absent field from a real zero.
            Response_info[2].api_parameters[97].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_MOW_RIGHT_THERMISTOR_DISCONNECT)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_MOW_RIGHT_THERMISTOR_DISCONNECT] : -1;
            // The lift press state uses the same -1 fallback, so a value of 0 here is a reading
            // taken from the packet.
            Response_info[2].api_parameters[98].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_LIFT_PRESS_STATE)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_LIFT_PRESS_STATE] : -1;
            // Battery capacity goes through the signed chain but defaults to 0, so an absent
            // capacity looks the same as a decoded zero.
            Response_info[2].api_parameters[99].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_BATTERY_CAPACITY)
                ? (int)GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_BATTERY_CAPACITY)) : 0;
            // Battery percent fills index 100, the last slot, so api_parameters in
            // Response_info[2] must hold at least 101 entries or this line throws.
            Response_info[2].api_parameters[100].parameter = (API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE > API_MSG_TYPE_RK_TELEMETRY_BATTERY_PERCENT)
                ? (int)incoming_packet[API_MSG_TYPE_RK_TELEMETRY_BATTERY_PERCENT] : -1;

            // The three copies into Manager.Robot_info run after every slot is filled, so they
            // read this packet's values, cast back to int. If the release id offset lies outside
            // the data size, Software_release_id becomes 0 and does not keep an earlier value.
            Manager.Robot_info.Software_release_id = (int)Response_info[2].api_parameters[7].parameter;
            // Slot 55 came from a single byte, so the stored test id is always 0..255.
            Manager.Robot_info.Software_test_id = (int)Response_info[2].api_parameters[55].parameter;
            // The model id also comes from a single byte, and this is the method's last write. The
            // method returns nothing, so callers see the decoded packet only through
            // Response_info[2] and these Manager.Robot_info fields.
            Manager.Robot_info.Model_id = (int)Response_info[2].api_parameters[60].parameter;
        }
    }  // End of class RkAPI
}  // End of namespace Server
