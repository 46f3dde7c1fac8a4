/*
 * Static helpers shared across the server: bit and byte packing for robot packets, formatting of
 * raw robot telemetry codes into display strings with units, and parsing of comma and brace range
 * strings stored in the database. The packing helpers cover big-endian reads, two's-complement
 * sign conversion and an inverted-sum checksum. The methods keep no state of their own, but a few
 * read shared state: version names come from GlobalVariables.Robot_models_table using
 * Manager.Robot_info, marker names from GlobalVariables.marker_name, and distance units from
 * application settings. Convert_byte_array_to_slong_value chains two helpers: a 4-byte big-endian
 * read, then Convert_ulong_to_slong.
 */
using static Server.GlobalVariables;
using Server.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Reflection;

namespace Server
{
    /// <summary>
    /// Class consist all functions that required from several classes.
    /// </summary>
    public static class GlobalFunctions
    {
        /// <summary>
        /// Convert bool array type to bitmap.
        /// </summary>
        public static Double Convert_bool_array_to_bitmap(bool[] array)
        {
            // Bit i of the result comes from index i of the array, so index 0 is the least
            // significant bit; e.g. {true, false, true, true} gives 1 + 4 + 8 = 13.
            Double result = 0;
            for (int i = 0; i < array.Count(); i++)
            {
                if (array[i])
                    result += Math.Pow(2, i);
            }
            return result;
        }

        /// <summary>
        /// Returns the bits most significant first, the reverse of the order
        /// Convert_bool_array_to_bitmap reads; e.g. 5 gives {true, false, true} and 6 gives {true,
        /// true, false}. Zero yields a single false entry.
        /// </summary>
        public static bool[] dec_to_bitmap(int value)
        {
            if (value == 0)
                return new bool[1];

            // The floor of log2 is the index of the highest set bit, so the array gets one slot
            // per binary digit; 5 gives 2, hence three slots.
            int nmb_of_digits = (int)(Math.Log(value) / Math.Log(2));
            bool[] bitmap = new bool[nmb_of_digits+1];

            // Greedy subtraction from the highest power down sets bitmap[i] for each power of two
            // in value, with the least significant bit at index 0 until the reverse below.
            for (int i = nmb_of_digits; i >= 0; i--)
            {
                int x = (int)Math.Pow(2, i);
                if (x > value)
                    continue;

                bitmap[i] = true;
                value -= x;
            }

            System.Array.Reverse(bitmap);
            return bitmap;
        }

        /// <summary>
        /// Turns a snake_case name into PascalCase by uppercasing the first character, dropping
        /// each underscore and uppercasing the character after it; e.g. "robot_type" becomes
        /// "RobotType". Other characters keep their case.
        /// </summary>
        public static string Convert_string_to_enum_type(string var_name)
        {
            string result = string.Empty;
            for (int i = 0; i < var_name.Length; i++)
            {
                if (i == 0)
                    result += Char.ToUpper(var_name[i]);

                else if (var_name[i] == '_')
                {
                    // Steps past the underscore so that the character after it is the one
                    // uppercased and appended.
                    i++;
                    result += Char.ToUpper(var_name[i]);
                }
                else
                    result += var_name[i];

            }

            return result;
        }


        /// <summary>
        /// Splits on underscores, capitalizes each word's first letter and joins the words with
        /// spaces; e.g. "low_battery" becomes "Low Battery". An empty word, as from two underscores
        /// in a row, throws IndexOutOfRangeException at words[i][0].
        /// </summary>
        public static string Convert_enum_item_to_string(string enum_name)
        {
             string output = string.Empty;

            List<string> words = enum_name.Replace("_", " ").Split(' ').ToList();
            for (int i = 0; i < words.Count(); i++)
            {
                output += Char.ToUpper(words[i][0]) + words[i].Substring(1) + " ";
            }
            // Drops the space appended after the last word.
            output = output.Remove(output.Length-1);
            return output;
        }

        /// <summary>
        /// Maps the other way: words separated by single spaces get their first letter lowercased
        /// and are joined with underscores; e.g. "Low Battery" becomes "low_battery".
        /// </summary>
        public static string Convert_string_to_enum_item(string name)
        {
            string output = string.Empty;

            List<string> words = name.Split(' ').ToList();
            for(int i=0; i< words.Count(); i++)
            {
                output += Char.ToLower(words[i][0]) + words[i].Substring(1) + "_";
            }
            // Removes the underscore left after the last word.
            output = output.Remove(output.Length - 1);

            return output;
        }

        public static Double Convert_celsius_to_fahrenheit(long temperature)
        {
            // Integer arithmetic scaled by ten, equivalent to C * 9 / 5 + 32 truncated to whole
            // degrees before the conversion to double; e.g. 25 gives (450 + 320) / 10 = 77, and 21
            // gives 698 / 10 = 69.
            return (temperature * 90 / 5 + 32 * 10) / 10;
        }


        public static Double Convert_centimeter_to_inch(long centimeter)
        {
            // 39370 / 100000 is 0.3937 inches per centimeter, computed in double; e.g. 10 cm gives
            // 3.937.
            return (double)39370 * centimeter / 100000; 
        }

        public static Double Convert_meter_to_feet(int meter)
        {
            // 328084 / 100000 is 3.28084 feet per meter; e.g. 2 m gives 6.56168.
            return (double)328084L * meter / 100000L;
        }


        public static string Convert_robot_temperature_to_string(long temperature)
        {
            // This local is set to false, so only the Celsius branch runs and the value is printed
            // as given.
            bool use_fahrenheit = false;
            string strTemperature;
            string strSymbol;

            if (use_fahrenheit)
            {
                strTemperature = Convert_celsius_to_fahrenheit(temperature).ToString();
                // Keeps only the whole-number part of the Fahrenheit text by cutting at the
                // decimal point.
                if (strTemperature.IndexOf(".") > 0)
                    strTemperature = strTemperature.Substring(0, strTemperature.IndexOf("."));
                strSymbol = "F";
            }
            else
            {
                strTemperature = temperature.ToString();
                strSymbol = "C";
            }

            return string.Format("{0}{1}{2}", strTemperature, Convert.ToChar(176), strSymbol);
        }

        public static string Convert_robot_capacity_to_string(long capacity, long resolution)
        {
            // Divides in decimal and prints three decimals; e.g. capacity 2500 with resolution
            // 1000 gives "2.500mAH". A zero resolution throws DivideByZeroException.
            return ((decimal)capacity / resolution).ToString("F3") + "mAH";
        }

        public static string Convert_robot_voltage_to_string(long voltage)
        {
            // The input is in thousandths of a volt, and Math.Round on decimal rounds half to
            // even; so 12345 becomes 12.345, then 12.34, printed as "12.34V".
            decimal decVoltage = (decimal)voltage / 1000;
            return Math.Round(decVoltage, 2)+"V";
        }


        public static string Convert_robot_batery_state_to_string(long state)
        {
            // Codes 0 to 3 get names; any other code is returned as its number.
            switch(state)
            {
                case 0:
                    return "Fully Drained";
                case 1:
                    return "Low";
                case 2:
                    return "Recharge";
                case 3:
                    return "Ok";
            }
            return state.ToString();
        }

        public static string Convert_robot_charge_state_to_string(long state)
        {
            // Ranges of codes collapse to one label: 4-5 Charge, 8-11 Problem, 12-30 Telemetry,
            // 32-38 Current Calibration; e.g. 10 gives "Problem", while 39 or a negative code
            // falls through to its number.
            if (state == 0)
                return "Not in Charge";
            else if (state == 1)
                return "Init";
            else if (state == 2)
                return "Start";
            else if (state == 3)
                return "Fully Drained";
            else if (4 <= state && state <=5)
                return "Charge";
            else if (state == 6)
                return "Fully Charged";
            else if (state == 7)
                return "End";
            else if (8 <= state && state <= 11)
                return "Problem";
            else if (12 <= state && state <= 30)
                return "Telemetry";
            else if (state == 31)
                return "Discharge";
            else if (32 <= state && state <= 38)
                return "Current Calibration";
            else
                return state.ToString();
        }

        public static string Convert_robot_current_to_string(long current)
        {
            // The input is in milliamps and is printed as amps with three decimals; e.g. 1500
            // gives "1.500A".
            return ((decimal)current / 1000).ToString("F3")+"A";
        }

        public static string Convert_robot_pwm_to_string(long pwm)
        {
            return pwm.ToString()+"%";
        }

        public static string Convert_robot_charge_source_to_string(long chargeSource)
        {
            switch(chargeSource)
            {
                case 0:
                    return "DS";
                case 1:
                    return "Regular";
            }
            return "Unknown";
        }

        /// <summary>
        /// Looks up a model name for a version id; when no robot_type is given, the type in
        /// Manager.Robot_info is used.
        /// </summary>
        public static string Convert_robot_software_version_to_string(long software_version, RobotType? robot_type = null)
        {
            try
            {
                RobotModel robot_model = null;

                if (robot_type == null)
                    robot_type = Manager.Robot_info.Robot_type;

                if(GlobalVariables.Robot_models_table!= null)
                        robot_model = GlobalVariables.Robot_models_table.FindLast(x => x.robot_type == (int)robot_type && x.model_id == software_version);

                if(robot_model != null)
                    return robot_model.model_name;

                return "N/A";
            }
            catch (Exception ex)
            {
                // Any exception goes to Manager.Catch_exception with the method name and the
                // number given here, and the caller still receives "N/A".
                Manager.Catch_exception(ex, MethodBase.GetCurrentMethod().Name, 253);
                return "N/A";
            }
        }
        public static string Convert_robot_wire_signal_type_to_string(long signal_type_id)
        {
            try
            {
                switch (signal_type_id)
                {
                    case 0:
                        return "A";
                    case 1:
                        return "B";
                    case 2:
                        return "C";
                }
                return "Unknown";
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, MethodBase.GetCurrentMethod().Name, 288);
                return "N/A";
            }
        }

        /// <summary>
        /// Splits the id into major = id / 100 and minor = id % 100; e.g. 312 gives "v3.12". Zero
        /// gives an empty string.
        /// </summary>
        public static string Convert_robot_software_release_id_to_string(long software_release_id, string prefix = "v")
        {
            if (software_release_id == 0)
                return "";

            long major_version = software_release_id / 100;
            long minor_version = software_release_id % 100;

            // A single-digit minor gets a leading zero, so 305 gives "v3.05" and stays distinct
            // from 350, which gives "v3.50".
            if(minor_version.ToString().Length == 1)
                return prefix+major_version.ToString() + ".0" + minor_version.ToString();
            else

                return prefix + major_version.ToString() + "." + minor_version.ToString();

        }

        /// <summary>
        /// Reports whether the given sensor is inside the wire. Code 1 (0x10 on the boundary wire)
        /// means only sensor 0 is in, and code 2 (0x20) means only sensor 1 is in.
        /// </summary>
        public static string Convert_robot_wire_state_to_string(long wire_state, long sensor, int wire_type=0 ) // wire_type: 0-perimeter wire, 1-lawn boundary wire
        {
            if (wire_type == 0)
            {
                switch (wire_state)
                {
                    case 0:
                        return "IN";
                    case 1:
                        return sensor == 0 ? "IN" : "OUT";
                    case 2:
                        return sensor == 1 ? "IN" : "OUT";
                }
                // Any other perimeter code counts as outside, while an unknown boundary code or an
                // unknown wire_type gives an empty string.
                return "OUT";
            }

            else if(wire_type == 1)
            {
                switch (wire_state)
                {
                    case 0x00:
                            return "IN";
                    case 0x10:
                            return sensor == 0 ? "IN" : "OUT";
                    case 0x20:
                            return sensor == 1 ? "IN" : "OUT";
                    case 0x30:
                            return "OUT";
                }

                return "";
            }

            return "";
        }


        public static string Convert_robot_tilt_state_to_string(long state)
        {
            int tiltDetect = 1;
            // Only state 1 reads as "Detect"; every other value reads as "Clear".
            return state == tiltDetect ? "Detect" : "Clear";
        }


        public static string Convert_robot_angle_to_string(long angle)
        {
            return angle.ToString()+"°";
        }

        public static string Convert_robot_distance_to_string(long distance)
        {
            // This local is set to false, so the centimeter branch is the one taken; -1 is
            // returned as "-1" before any unit is added.
            bool use_inches = false;
            if (distance == -1)
                return "-1";

            string strDistance;
            string strSymbol;

            if (use_inches)
            {
                strDistance = Convert_centimeter_to_inch(distance).ToString();
                // Keeps one digit after the decimal point by truncation; e.g. 10 cm gives 3.937,
                // then "3.9".
                if (strDistance.IndexOf(".") > 0)
                    strDistance = strDistance.Substring(0, strDistance.IndexOf(".") + 2);
                strSymbol = "inch";
            }
            else
            {
                strSymbol = "cm";
                strDistance = distance.ToString();
            }

            return string.Format("{0}{1}", strDistance, strSymbol);
        }

        public static string Convert_robot_drive_direction_to_string(long direction)
        {
            switch(direction)
            {
                case 0:
                    return "FWD";
                case 1:
                    return "BWD";
            }
            return "Unknown";
        }

        public static string Convert_robot_mow_direction_to_string(long direction)
        {
            switch (direction)
            {
                case 0:
                    return "CCW";
                case 1:
                    return "CW";
            }

            return "Unknown";
        }


        public static string Convert_robot_speed_to_string(long speed)
        {
            return speed.ToString() + "RPM";
        }


        public static string Convert_robot_lift_state_to_string(long state)
        {
            switch(state)
            {
                case 0:
                    return "Clear";
                case 1:
                    return "Lift";
                
            }
            return "Unknown";
        }

        public static string Convert_robot_lift_and_load_state_to_string(int sensor_id, long lift_state, long load_state)
        {
            string result = "Clear";

            // Each sensor owns one bit in both state words; e.g. sensor_id 2 tests mask 4, so
            // lift_state 5 gives "Lift". A set lift bit wins over a set load bit for the same
            // sensor.
            long mask = 1;
            mask <<= sensor_id;

            if ((lift_state & mask) != 0)
            {
                result = "Lift";
            }
            else if ((load_state & mask) != 0)
            {
                result = "Load";
            }

            return result;
        }

        public static string Convert_robot_Handle_state_to_string(long state)
        {
            switch (state)
            {
                case 0:
                        return "Clear";
                case 1:
                        return "Lift";
                case 2:
                        return "Press";
            }

            return "Unknown";
        }

            public static string Convert_rk_robot_bumper_state_to_string(long state)
        {

            string result = "";

            // Each flag of robot_bumper_state_enum found in state adds its word, in the fixed
            // order Clear, Left, Right, Front, Rear.
            if ((state & (long)robot_bumper_state_enum.clear) != 0)
            {
                result += "Clear ";
            }

            if ((state & (long)robot_bumper_state_enum.left) != 0)
            {
                result += "Left ";
            }

            if ((state & (long)robot_bumper_state_enum.right) != 0)
            {
                result += "Right ";
            }

            if ((state & (long)robot_bumper_state_enum.front) != 0)
            {
                result += "Front ";
            }

            if ((state & (long)robot_bumper_state_enum.rear) != 0)
            {
                result += "Rear ";
            }

            // With no flag matched the result is "Clear"; otherwise the trailing space is trimmed
            // and the remaining spaces become " | ", so left and front together give "Left |
            // Front".
            if (result == "")
                result = "Clear";
            else
            {
                if (result.EndsWith(" "))
                {
                    result = result.Remove(result.Length - 1);
                }
                result = result.Replace(" ", " | ");
            }
            return result;
        }




        /// <summary>
        /// Unlike the flag-based method above, state here is a single code: 0 to 4 map to one
        /// position each, and anything else is "Unknown".
        /// </summary>
        public static string Convert_robot_bumper_state_to_string(long state)
        {
            switch (state)
            {
                case 0:
                    return "Clear";
                case 1:
                    return "Left";
                case 2:
                    return "Right";
                case 3:
                    return "Front";
                case 4:
                    return "Rear";
            }

            return "Unknown";
        }



        /// <summary>
        /// Calculate check sum byte.
        /// </summary>
        /// <param name="data">data as byte array</param>
        /// <param name="length">length of byte array </param>
        /// <returns> Return byte of check sum.</returns>
        public static byte Check_sum(byte[] data, int length)
        {
            uint sum = 0;
            // Sums only the first length - 1 bytes, leaving out the final byte, then takes the
            // one's complement and keeps the low byte; e.g. {1, 2, 3, x} with length 4 sums to 6
            // and returns 0xF9.
            for (int i = 0; i < length - 1; i++)
            {
                sum += data[i];
            }
            return (byte)~sum;
        }


        public static DataTable Get_table_with_columns(string[] columns_names)
        {
            var result = new DataTable();

            foreach (var item in columns_names)
            {
                // Every column is typed as string; a repeated name in columns_names makes
                // Columns.Add throw DuplicateNameException.
                result.Columns.Add(new DataColumn(item, Type.GetType("System.String")));
            }

            return result;
        }

        /// <summary>
        /// Reinterprets the 32 bits of an unsigned value as a two's-complement int and widens it to
        /// long; e.g. 0xFFFFFFFF gives -1 and 0x80000000 gives Int32.MinValue.
        /// </summary>
        public static long Convert_ulong_to_slong(uint value_unsigned_long)
        {
            if (value_unsigned_long <= Int32.MaxValue)
            {
                return (int)value_unsigned_long;
            }
            else
            {
                // In the default unchecked context the cast wraps to the negative int; -~x equals
                // x + 1, so the following minus one restores that negative value.
                int value = -~(int)value_unsigned_long;
                value -= 1;
                return value;
            }
        }

        public static ushort Convert_byte_array_to_ushort_value(byte[] packet, int index)
        {
            ushort result = 0;
            ushort[] temp = new ushort[2];
            int shift;
            for (int i = 0; i <= 1; i++)
            {
                // The shift is 8 for the first byte and 0 for the second, so the read is
                // big-endian: bytes 0x12, 0x34 give 0x1234.
                shift = 8 - 8 * i;
                temp[i] = packet[index + i];
                temp[i] <<= shift;
                result += temp[i];
            }
            return result;
        }

        public static uint Convert_byte_array_to_ulong_value(byte[] packet, int index)
        {
            // Big-endian: the byte at index is the most significant. Four bytes are read, so index
            // + 3 must lie inside packet.
            return (uint)packet[index] << 24 |
                (uint)packet[index + 1] << 16 |
                (uint)packet[index + 2] << 8 |
                packet[index + 3];

        }

        public static long Convert_byte_array_to_slong_value(byte[] packet, int index)
        {
            return Convert_ulong_to_slong(Convert_byte_array_to_ulong_value(packet, index));
        }

        public static short Convert_ushort_to_short(ushort value_unsigned_short)
        {
            if (value_unsigned_short <= Int16.MaxValue)
            {
                return (short)value_unsigned_short;
            }
            else
            {
                // The ~ operator promotes the ushort to int, so -~v is v + 1, and the short cast
                // wraps it; e.g. 0xFFFF becomes 65536, wraps to 0, and the minus one gives -1.
                short value = (short)(-~value_unsigned_short);
                value -= 1;
                return value;
            }
        }

        public static sbyte Convert_ubyte_to_sbyte(byte value_unsigned_byte)
        {
            if (value_unsigned_byte <= sbyte.MaxValue)
            {
                return (sbyte)value_unsigned_byte;
            }
            else
            {
                // The same wrap through long: 200 gives 201, then 200, and the sbyte cast yields
                // -56.
                long value = -~value_unsigned_byte;
                value -= 1;
                return (sbyte)value;
            }
        }

        public static byte[] Convert_short_value_to_byte_array(short shortValue)
        {
            // BitConverter uses host byte order, so on a little-endian host the reverse gives
            // big-endian bytes, the order the byte-array readers above expect.
            return BitConverter.GetBytes(shortValue).Reverse().ToArray();
        }

        public static byte[] Convert_long_value_to_byte_array(uint longValue)
        {
            return BitConverter.GetBytes(longValue).Reverse().ToArray();
        }


        public static long Get_eeprom_param_value_by_string(List<APIEepromParameterType> eeprom_params, string parameter_name, bool return_default_value = false)
        {
            // Find returns the first parameter with that name; a missing name returns -1, and
            // return_default_value selects the default value instead of the current one.
            APIEepromParameterType parameter = eeprom_params.Find(x => x.Parameter_name == parameter_name);

            if (parameter == null)
            {
                return -1;
            }
            else if (return_default_value)
            {
                return parameter.Parameter_default_value;
            }
            return parameter.Parameter_value;
        }

        public static long Get_eeprom_value_by_id(int parameter_id, List<APIEepromParameterType> eeprom_params, bool return_default_value = false)
        {
            APIEepromParameterType parameter = eeprom_params.Find(x => x.Parameter_id == parameter_id);

            if (parameter == null)
            {
                return -1;
            }
            else if (return_default_value)
            {
                return parameter.Parameter_default_value;
            }
            return parameter.Parameter_value;
        }

        public static bool Set_eeprom_param_value_by_id(int parameter_id, long parameter_new_value, List<APIEepromParameterType> eeprom_params)
        {
            APIEepromParameterType parameter = eeprom_params.Find(x => x.Parameter_id == parameter_id);

            if (parameter == null)
            {
                return false;
            }
            else
            {
                // Changes the matching parameter object inside eeprom_params in place; when no id
                // matches, false is returned and the list is left untouched.
                parameter.Parameter_value = parameter_new_value;
                return true;
            }
        }

        public static string Convert_mow_cycle_interval_robot_to_pc(int mow_cycle_interval)
        {
            switch (mow_cycle_interval)
            {
                case (int)APIMowCycleIntervalParameterTypes.high:
                    return "High";
                
                case (int)APIMowCycleIntervalParameterTypes.medium:
                    return "Medium";
                
                case (int)APIMowCycleIntervalParameterTypes.low:
                    return "Low";
            }

            // Values matching none of the three cycle intervals map to an empty string.
            return String.Empty;
        }

        public static string Convert_marker_id_robot_to_pc(int marker_id)
        {
            try
            {
                // Indexes below the last slot get their own name, and any larger index shares the
                // last entry. A negative index or an empty array throws inside the try and yields
                // null.
                if (marker_id < GlobalVariables.marker_name.Length - 1)
                {
                    return GlobalVariables.marker_name[marker_id];
                }
                return GlobalVariables.marker_name.Last();
            }
            catch
            {
                return null;
            }
        }

        public static string Convert_time_minutes_robot_to_pc(long time_minutes)
        {
            // The hh format shows only the hours part, so whole days are dropped: 90 gives
            // "01:30", and 1500 minutes (25 hours) gives "01:00".
            return new TimeSpan(0, (int)time_minutes, 0).ToString(@"hh\:mm");
        }

        public static string Convert_date_robot_to_pc(long date_day_count)
        {
            string result;
            DateTime anchorDate = new DateTime(2000, 1, 1);

            result = @"NotSet";
            // Check date is not NotSet
            if (date_day_count != -1)
            {
                // date_day_count is a count of days from the anchor date above, printed as day,
                // month and two-digit year.
                result = anchorDate.AddDays(date_day_count).ToString(@"dd/MM/yy");
            }
            return result;
        }

        public static string Convert_distance_in_centimeters_to_string(long distance)
        {
            if (distance == -1)
                return "-1";

            string strDistance;
            string strSymbol;

            // The layout matches Convert_robot_distance_to_string, but inches are chosen by the
            // distance_format_feet application setting instead of a local flag.
            if (Properties.Settings.Default.distance_format_feet)
            {
                strDistance = Convert_centimeter_to_inch(distance).ToString();
                if (strDistance.IndexOf(".") > 0)
                    strDistance = strDistance.Substring(0, strDistance.IndexOf(".") + 2);
                strSymbol = "inch";
            }
            else
            {
                strSymbol = "cm";
                strDistance = distance.ToString();
            }

            return string.Format("{0}{1}", strDistance, strSymbol);
        }

        public static List<int> Convert_db_string_format_to_List_int(string data)
        {
            List<int> result = new List<int>();

            // Accepts single numbers and inclusive ranges separated by commas; e.g. "1,3-5" gives
            // [1, 3, 4, 5].
            string[] cell_num = data.Split(',');

            foreach (var item in cell_num)
            {
                if (item.Contains('-'))
                {
                    // Range ends go through TryParse, so an unparsable end becomes 0. A single
                    // item goes through int.Parse and throws FormatException, so an empty data
                    // string throws.
                    Int32.TryParse(item.Split('-')[0], out int start);
                    Int32.TryParse(item.Split('-')[1], out int end);

                    for (int i = start; i <= end; i++)
                        result.Add(i);
                }
                else
                    result.Add(int.Parse(item));
            }

            return result;
        }

        /// <summary>
        /// Single-bit mask; e.g. 3 gives 8.
        /// </summary>
        public static int Bit_bitmap(int bit)
        {
            return 1 << bit;
        }

        public static List<string> Convert_db_string_format_to_List(string data)
        {
            List<string> result = new List<string>();

            // Splits on commas with no trimming and no range expansion; "a,b" gives ["a", "b"].
            string[] cell_num = data.Split(',');

            foreach (var item in cell_num)
            {
                result.Add(item);
            }

            return result;
        }

        public static List<DBComplexStringParse> Convert_db_complex_string_to_list(string data)
        {
            List<DBComplexStringParse> result = new List<DBComplexStringParse>();
            // The input is a run of groups like "{1-2:5,6}"; splitting on '{' leaves an empty
            // first piece, which the loop skips.
            string[] complex_arr = data.Split('{');
            List<int> range1 = new List<int>();
            List<int> range2 = new List<int>();

            for (int i = 0; i < complex_arr.Length; i++)
            {
                if(complex_arr[i]!=string.Empty)
                {
                    if (complex_arr[i].EndsWith("}"))
                        complex_arr[i] = complex_arr[i].Remove(complex_arr[i].Length - 1);

                    // The part before ':' fills range1 and the part after it fills range2; each
                    // side is a comma list of numbers, inclusive ranges "a-b", or negatives
                    // written "--n". E.g. "{1-2:5,6}" gives range1 [1, 2] and range2 [5, 6].
                    var temp_range = complex_arr[i].Split(':');                   

                    foreach (var item in temp_range[0].Split(','))
                    {
                        // The double-dash test must come first: Substring(1) turns "--4" into
                        // "-4", which parses as -4, while the single-dash test would read it as a
                        // range.
                        if (item.Contains("--"))
                        {
                            range1.Add(int.Parse(item.Substring(1)));
                        }
                        else if(item.Contains("-"))
                        {
                            for(int j = int.Parse(item.Split('-')[0]); j<=int.Parse(item.Split('-')[1]); j++)
                            {
                                range1.Add(j);
                            }
                        }
                        else
                        {
                            range1.Add(int.Parse(item));
                        }                        
                    }
                    foreach (var item in temp_range[1].Split(','))
                    {
                        if (item.Contains("--"))
                        {
                            range2.Add(int.Parse(item.Substring(1)));
                        }
                        else if (item.Contains("-"))
                        {
                            for (int j = int.Parse(item.Split('-')[0]); j <= int.Parse(item.Split('-')[1]); j++)
                            {
                                range2.Add(j);
                            }
                        }
                        else
                        {
                            range2.Add(int.Parse(item));
                        }
                    }

                    result.Add(new DBComplexStringParse { range1 = range1, range2 = range2 });
                    // Fresh lists for each group, so each DBComplexStringParse keeps its own
                    // ranges instead of sharing one growing list.
                    range1 = new List<int>();
                    range2 = new List<int>();
                }
            }

            return result;
        }

        public static string Convert_db_complex_list_to_string(List<DBComplexStringParse> data)
        {
            string result = string.Empty;

            foreach (var item in data)
            {
                for (int i = 0; i < item.range1.Count; i++)
                {
                    // Writes one brace group per index pair, so range1 [1, 2] with range2 [5, 6]
                    // becomes "{1:5}{2:6}". range2 needs at least as many entries as range1, or
                    // indexing throws ArgumentOutOfRangeException.
                    result += "{" + item.range1[i] + ":" + item.range2[i] + "}";
                }
            }

            return result;
        }


    }
}
