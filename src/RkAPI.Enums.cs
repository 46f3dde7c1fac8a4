
/*
 * Declares the numeric codes that the RK side of RobotAPI uses as nested enums of the partial
 * RkAPI class. The codes cover miscellaneous message subtypes, parameter and index slots, marker
 * and zone ids, telemetry positions, and debug and display selectors. Members without an explicit
 * value take the previous value plus one, starting at 0. Several Index/Parameters pairs use the
 * same names but number them differently, so converting between two enums must go by name, not by
 * a numeric cast. Where a reply handler in Analyze_incoming_miscellaneous_message fills
 * api_parameters slots, the slot numbers match the values of the related enum.
 */
namespace Server
{
    public partial class RkAPI : RobotAPI
    {
        /// <summary>
        /// Implicit values: button_ok is 0 and button_stop is 1, so inserting a member above
        /// button_stop changes its code.
        /// </summary>
        public enum FakeButtonPressType
        {
            button_ok,
            button_stop,
        }

        /// <summary>
        /// Read from bytes 8 and 9 of a miscellaneous reply and cast to this type. Every member has
        /// an explicit value, so reordering lines changes no code. The numbering has gaps (for
        /// example 5, 6, 8 and 20 have no name), and an unnamed code still casts without error and
        /// falls to the default branch of the reply switch.
        /// </summary>
        public enum MiscellaneousType
        {
            Ds_near_by = 1,
            Vb_on_off = 2,
            /// <summary>
            /// The reply for this code carries two 16-bit values at bytes 10 and 12, which go into
            /// slots 1 and 2 (see MiscellaneousEepromParameterType).
            /// </summary>
            eeprom_param_id_number = 3,
            mainboard_current_consumption = 4,
            /// <summary>
            /// The reply puts signed 16-bit values in slots 1, 2 and 4 and a single byte in slot 3
            /// (see MiscellaneousDriveConfigurationIndex).
            /// </summary>
            drive_configuration = 7,
            bluetooth_operation_mode_set = 9,
            zone_remove = 10,
            /// <summary>
            /// The reply for this code overwrites slot 0, which otherwise holds the subtype code,
            /// with its first payload byte.
            /// </summary>
            robot_state = 11,
            anti_theft_lock_deactivate = 12,
            weekly_program = 13,
            user_message_clear = 14,

            bluetooth_mainboard_serial_number = 15,
            bluetooth_device_name = 16,
            /// <summary>
            /// The reply stores one byte from offset 10 in slot 1 and a 12-character string from
            /// bytes 11 to 22 in the same slot's parameter_string.
            /// </summary>
            bluetooth_test = 17,
            zones_information = 18,
            marker_information = 19,
            bluetooth_final_test = 21,
            menu_main_menu_display = 23,
            bluetooth_robot_device_info = 26,
            /// <summary>
            /// The reply is 12 characters from bytes 10 to 21, kept in slot 0's parameter_string
            /// while slot 0's number keeps the subtype code.
            /// </summary>
            bluetooth_robot_mac_address = 27,
            connector_communication_keep_alive = 28,
            eeprom_params_check_default = 29,
            charge_disable = 30,
            rom_memory_partition_crc = 32,
            menu_place_id_get = 33,
            inactive_time_set = 34,
            /// <summary>
            /// Codes 34 and 35 are separate requests; 35 takes
            /// MiscellaneousInactiveTimeSetDefaultParameters, including its value 255.
            /// </summary>
            inactive_time_set_default = 35,
            charge_test = 36,
            bumper_fake_event = 37,
            gsm_on_off = 38,
            misc_information = 39,
            coprocessor_set_baud_rate = 40,
            coprocessor_set_wire_settings = 41,
            coprocessor_get_wire_settings = 42,
            coprocessor_get_wire_version = 43,
            coprocessor_set_wire_debug_mode = 44,
            coprocessor_set_wire_signal_type = 45,
            coprocessor_signal_type_control_on_off = 46,
            coprocessor_set_periodic_wire_data_message = 47,
            coprocessor_get_short_wire_data = 48,
            coprocessor_get_all_wire_data = 49,

            bluetooth_learn_remote_control = 50,
            /// <summary>
            /// The text length in the reply is message_size minus 11.
            /// </summary>
            send_free_text = 51,
            bit_stop_test = 52,
            get_status = 53,
            /// <summary>
            /// The reply is decoded only when message_size exceeds 40 and fills slots from 1 upward
            /// with signed 16-bit values.
            /// </summary>
            get_wire_history_frequencies_table = 54,
            /// <summary>
            /// Code 56 is distinct from coprocessor_get_short_wire_data at 48, and the two are not
            /// interchangeable.
            /// </summary>
            coprocessor_wire_get_short_wire_data = 56,
            power_suply_2_on_off = 57,
            audio_test = 59,
            spiral_scan_mode = 60,
            weekly_program_set = 61,
            bit_dump_output_array = 62,
            perform_kill_switch = 63,

            turn_on_buzzer = 64,
            /// <summary>
            /// The reply's byte 10 is a count n, followed by n signed 16-bit values that go into
            /// slots 2 to n+1.
            /// </summary>
            gsm_uart_test = 65,
            mobile_app_remote_com_enable = 66,

            get_last_operation_data = 67,
            system_economic_mode = 68,
            robozone_set_signal_type = 69,
            robozone_get_parameters = 70,
            reset_sleep_counter = 71,
            set_subzone_entry_point_distance = 72,

            enable_disable_debug = 73,
            reset_uart = 74,
            development = 75,

            coprocessor_sensors_mode_control = 76,
        }

        /// <summary>
        /// Implicit values: normal is 0 and deep_sleep is 1.
        /// </summary>
        public enum SleepType
        {
            normal,
            deep_sleep,
        }

        /// <summary>
        /// Both values are explicit: 0 and 1.
        /// </summary>
        public enum UARTRxSourceType
        {
            Source_connector = 0,
            Bluetooth_connector = 1
        }

        /// <summary>
        /// Thirteen contiguous ids, 0 to 12, with the three DS zone markers first and misc_1
        /// starting at 3, so misc_n equals n + 2.
        /// </summary>
        public enum MarkerId
        {
            DS_zone_main = 0,
            DS_zone_a = 1,
            DS_zone_b = 2,
            misc_1 = 3,
            misc_2 = 4,
            misc_3 = 5,
            misc_4 = 6,
            misc_5 = 7,
            misc_6 = 8,
            misc_7 = 9,
            misc_8 = 10,
            misc_9 = 11,
            misc_10 = 12,
        }

        /// <summary>
        /// The values are explicit and not in declaration order: Tilt 2, Bumper 4, Wire 5. Codes 0,
        /// 1 and 3 have no name.
        /// </summary>
        public enum RobotCalibration
        {
            Wire = 5,
            Bumper = 4,
            Tilt = 2
        }

        /// <summary>
        /// Zero-based although the names count from 1: Zone_subzone_n has the value n - 1, so
        /// subzone 4 is 3.
        /// </summary>
        public enum SubZoneParameters
        {
            Zone_subzone_1 = 0,
            Zone_subzone_2 = 1,
            Zone_subzone_3 = 2,
            Zone_subzone_4 = 3,
        }

        /// <summary>
        /// Single-bit flags with values 1, 2 and 4 that can be combined.
        /// Analyze_incoming_user_message tests byte 8 for these same three bits in this order, so 5
        /// means a text message plus a stop reason.
        /// </summary>
        public enum UserMessageTextMessageTypeBitmap
        {
            text_message = (1 << 0),                 //text message id is valid
            failure_message = (1 << 1),              //failure message id is valid
            operation_stop_reason = (1 << 2),        //operation stop reason is valid
        }

        /// <summary>
        /// Contiguous codes 1 to 21; 0 has no name.
        /// </summary>
        public enum MiscDebugType
        {
            wire = 1,
            battery_and_charge = 2,
            program = 3,
            drive = 4,
            mow = 5,
            bumper = 6,
            lift_sensor = 7,
            tilt = 8,
            bluetooth = 9,
            robot_behavior = 10,
            a2d = 11,
            robot_navigation = 12,
            front_wheel = 13,
            gsm = 14,
            follow_wire = 15,
            ui = 16,
            histogram = 17,
            coprocessor = 18,
            mobile_device_app = 19,
            system = 20,
            bit = 21,
        }

        /// <summary>
        /// Contiguous codes 0 to 14, where none = 0 is the default an uninitialised field of this
        /// type gets.
        /// </summary>
        public enum UserSpecialDisplayType
        {
            none = 0,
            debug = 1,
            battery = 2,
            temperature = 3,
            mow = 4,
            drive = 5,
            behavior = 6,
            charge = 7,
            wire = 8,
            bumper = 9,
            lift = 10,
            tilt = 11,
            bluetooth = 12,
            robot_state = 13,
            marker = 14,
        }

        /// <summary>
        /// Implicit column positions 0 to 7; index is column 0 and operation_zone column 7, and
        /// inserting a member shifts every later column.
        /// </summary>
        public enum OperationEventsLogColumns
        {
            index,
            operation_date,
            operation_day_count,
            operation_time,
            operation_stop_reason,
            operation_count,
            operation_type,
            operation_zone,
        }

        /// <summary>
        /// Implicit values 0 to 17. The eeprom string reply uses the id from byte 7 as the
        /// api_parameters slot, and Robot_info is refreshed from slots 1, 2 and 3, which are the
        /// values of MAINBOARD_VERSION_NAME, ROBOT_SERIAL_NUMBER and MAINBOARD_SERIAL_NUMBER here.
        /// </summary>
        public enum EepromStringId
        {
            API_EEPROM_STRING_ID_DUMMY,
            API_EEPROM_STRING_ID_MAINBOARD_VERSION_NAME,
            API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER,
            API_EEPROM_STRING_ID_MAINBOARD_SERIAL_NUMBER,
            API_EEPROM_STRING_ID_GSM_EMAIL_SERVER_ADDRESS,
            API_EEPROM_STRING_ID_GSM_EMAIL_USER_ADDRESS,
            API_EEPROM_STRING_ID_GSM_EMAIL_USER_NAME,
            API_EEPROM_STRING_ID_GSM_EMAIL_USER_PASSWORD,
            API_EEPROM_STRING_ID_GSM_EMAIL_CLIENT_ADDRESS,
            API_EEPROM_STRING_ID_GSM_GPRS_APN,
            API_EEPROM_STRING_ID_GSM_GPRS_LOGIN_USER,
            API_EEPROM_STRING_ID_GSM_GPRS_LOGIN_PASSWORD,
            API_EEPROM_STRING_ID_GSM_HTTP_SERVER_ADDRESS,
            API_EEPROM_STRING_ID_GSM_EMAIL_PORT_NUMBER,
            API_EEPROM_STRING_ID_GSM_SIM_CARD_ID,
            /// <summary>
            /// The three marker MAC address strings are ids 15, 16 and 17, in the same order as
            /// DS_zone_main, DS_zone_a and DS_zone_b in MarkerId.
            /// </summary>
            API_EEPROM_STRING_ID_MARKER_DS_ZONE_MAIN_MAC_ADDRESS,
            API_EEPROM_STRING_ID_MARKER_DS_ZONE_A_MAC_ADDRESS,
            API_EEPROM_STRING_ID_MARKER_DS_ZONE_B_MAC_ADDRESS,
        }

        /// <summary>
        /// Only none = 0 is named; other place ids are plain numbers.
        /// </summary>
        public enum MenuPlaceId
        {
            none = 0,
        }

        /// <summary>
        /// 255 and 254 are the two highest values a single byte can hold.
        /// </summary>
        public enum MenuPlaceIdType
        {
            id = 255,
            fixed_id = 254,
        }

        /// <summary>
        /// high filtered 0, low filtered 1, high 2, low 3.
        /// </summary>
        public enum MiscellaneousBatteryCurrentIndex
        {
            battery_high_current_filtered = 0,
            battery_low_current_filtered,
            battery_high_current,
            battery_low_current,
        }

        /// <summary>
        /// Only the two low-current members have the same values as in
        /// MiscellaneousBatteryCurrentIndex (1 and 3). The high-current ones are 2 and 4 here
        /// against 0 and 2 there, so a numeric cast between the two enums renames them.
        /// </summary>
        public enum MiscellaneousBatteryCurrent
        {
            battery_low_current_filtered = 1,
            battery_high_current_filtered,
            battery_low_current,
            battery_high_current,
        }

        /// <summary>
        /// Values 1 and 2, the same as in MiscellaneousBatteryCurrentCalibration.
        /// </summary>
        public enum MiscellaneousBatteryCurrentCalibrationIndex
        {
            battery_low_current_calibration = 1,
            battery_high_current_calibration,
        }

        public enum MiscellaneousBatteryCurrentCalibration
        {
            battery_low_current_calibration = 1,
            battery_high_current_calibration,
        }

        /// <summary>
        /// A single member with value 1; 0 has no name.
        /// </summary>
        public enum MiscellaneousBluetoothDeviceNameParameters
        {
            device_name_set = 1,
        }

        /// <summary>
        /// bluetooth_device_name replies put their result byte in slot 1, the number of this
        /// member.
        /// </summary>
        public enum MiscellaneousBluetoothDeviceNameIndex
        {
            Operation_succeeded = 1,
        }

        public enum MiscellaneousBluetoothFinalTestParameters
        {
            final_test = 1,
        }

        /// <summary>
        /// A single member with value 1.
        /// </summary>
        public enum MiscellaneousBluetoothRobotMainboardNumberParameters
        {
            robot_mainboard_number_set = 1,
        }
        public enum MiscellaneousBluetoothTest
        {
            marker_detect = 1,
            marker_mac_address = 1,
        }
        public enum MiscellaneousBluetoothTestIndex
        {
            marker_detect = 1,
            marker_mac_address = 1,
        }
        /// <summary>
        /// The robot MAC address reply writes its 12 characters into the string of slot 0, which is
        /// this member's value.
        /// </summary>
        public enum MiscellaneousBluetoothRobotMacAddress
        {
            mac_address = 0,
        }
        /// <summary>
        /// A single member with value 1.
        /// </summary>
        public enum MiscellaneousDsNearbyType
        {
            ds_ir_detect = 1,
        }
        /// <summary>
        /// 1 for success and 2 for failure; 0 has no name. bluetooth_mainboard_serial_number
        /// replies put their result byte in slot 1.
        /// </summary>
        public enum MiscellaneousBluetoothRobotMainboardSerialNumberIndex
        {
            Operation_succeeded = 1,
            Operation_failed = 2,
        }

        /// <summary>
        /// Values 1 to 4, the same as MiscellaneousDriveConfigurationParameters. The
        /// drive_configuration reply fills slots 1 to 4 in this order: signed 16-bit values from
        /// bytes 10, 12 and 15, with slot 3 taken from the single byte 14.
        /// </summary>
        public enum MiscellaneousDriveConfigurationIndex
        {
            gear_ratio = 1,
            motor_rpm_max = 2,
            wheel_type = 3,
            wheel_radius = 4,
        }

        public enum MiscellaneousDriveConfigurationParameters
        {
            gear_ratio = 1,
            motor_rpm_max = 2,
            wheel_type = 3,
            wheel_radius = 4,
        }

        /// <summary>
        /// Values 1 and 2 are the slots that the eeprom_param_id_number reply fills, from 16-bit
        /// values at bytes 10 and 12.
        /// </summary>
        public enum MiscellaneousEepromParameterType
        {
            eeprom_param_number = 1,
            eeprom_string_number = 2,
        }

        /// <summary>
        /// The eeprom_params_check_default reply writes its 16-bit value at byte 10 into slot 1.
        /// </summary>
        public enum MiscellaneousEepromParamsCheckDefault
        {
            result = 1,
        }

        /// <summary>
        /// Zero-based, 0 to 3, unlike most of the Miscellaneous enums, which start at 1.
        /// </summary>
        public enum MiscellaneousGetLastOperationDataIndex
        {
            automatic_operation_start_date = 0,
            automatic_operation_start_time,
            automatic_operation_stop_time,
            automatic_operation_stop_reason,
        }

        /// <summary>
        /// Values 1 and 2, plus all = 255, which lies outside the range of the single members.
        /// </summary>
        public enum MiscellaneousInactiveTimeSetDefaultParameters
        {
            Inactive_day_default_type = 1,
            Inactive_time_default_type,
            all = 255,
        }

        /// <summary>
        /// Values 1 to 7: the day bitmap, then enable/from/to for slot 1 (2 to 4) and for slot 2 (5
        /// to 7).
        /// </summary>
        public enum MiscellaneousInactiveTimeSetParameters
        {
            Inactive_day_bitmap = 1,
            Inactive_hour_enable_slot_1,
            Inactive_hour_from_slot_1,
            Inactive_hour_to_slot_1,
            Inactive_hour_enable_slot_2,
            Inactive_hour_from_slot_2,
            Inactive_hour_to_slot_2,
        }

        /// <summary>
        /// The mainboard_current_consumption reply writes the 16-bit value at byte 10 into slot 1.
        /// </summary>
        public enum MiscellaneousMainboardCurrentConsumption
        {
            mainboard_current_consumption = 1,
        }

        /// <summary>
        /// Zero-based 0 to 4, while MiscellaneousMarkerInformationParameters runs 1 to 7 with other
        /// members, so the two are not matched by value.
        /// </summary>
        public enum MiscellaneousMarkerInformationIndex
        {
            Marker_mac_address = 0,
            Marker_function_bitmap,
            Function_1_signal_intensity,
            Function_2_signal_intensity,
            Function_3_signal_intensity,
        }

        public enum MiscellaneousMarkerInformationParameters
        {
            mac_address = 1,
            function_1_enable,
            function_2_enable,
            function_3_enable,
            function_ds_signal_sensitivity,
            function_subzone_passage_enter_sensitivity,
            function_subzone_passage_exit_sensitivity,
        }

        public enum MiscellaneousMenuPlaceIdGet
        {
            menu_place_id = 1,
        }

        /// <summary>
        /// The explicit 13 and 19 equal what implicit numbering gives anyway:
        /// Zone_mow_time_zone_MAIN is 12 and the subzone 4 entry is 18. They fix those values if an
        /// earlier member is added or removed.
        /// </summary>
        public enum MiscellaneousMiscInformationIndex
        {
            Charge_stage = 0,
            Automatic_operation_start_automatically,
            Zone_get_next_active_zone,
            Zone_active_ZONE_TYPE_ALL,
            Program_next_active_time,
            Program_mow_time_required_ZONE_MAIN_FALSE,
            Program_mow_time_required_ZONE_A_FALSE,
            Program_mow_time_required_ZONE_B_FALSE,
            Program_mow_time_required_ZONE_MAIN_SUBZONE_1_FALSE,
            Program_mow_time_required_ZONE_MAIN_SUBZONE_2_FALSE,
            Program_mow_time_required_ZONE_MAIN_SUBZONE_3_FALSE,
            Program_mow_time_required_ZONE_MAIN_SUBZONE_4_FALSE,
            Zone_mow_time_zone_MAIN,
            Zone_mow_time_zone_A = 13,
            Zone_mow_time_zone_B,
            Zone_mow_time_zone_main_subzone_1,
            Zone_mow_time_zone_main_subzone_2,
            Zone_mow_time_zone_main_subzone_3,
            Zone_mow_time_zone_main_subzone_4,
            Automatic_operation_stop_reason = 19,
        }

        /// <summary>
        /// Values 1 to 3, the same as MiscellaneousMowConfigurationParameters, although the names
        /// are spelled differently.
        /// </summary>
        public enum MiscellaneousMowConfigurationIndex
        {
            Motor_type = 1,
            Motor_RPM_max,
            Odometer_poles_number,
        }

        public enum MiscellaneousMowConfigurationParameters
        {
            motor_type = 1,
            motor_rpm_max,
            odometer_pole_number,
        }

        /// <summary>
        /// Implicit values 1 to 20, ending with program_inactive_legal at 20.
        /// </summary>
        public enum MiscellaneousWeeklyProgramParameterId
        {
            program_enable = 1,
            program_disable_reason,
            program_inactive_day,
            program_inactive_hours_slot_1_enable,
            program_inactive_hours_slot_2_enable,
            program_inactive_hours_slot_1_from,
            program_inactive_hours_slot_1_to,
            program_inactive_hours_slot_2_from,
            program_inactive_hours_slot_2_to,
            program_mow_cycle_time_zone_main,
            program_mow_cycle_time_zone_a,
            program_mow_cycle_time_zone_b,
            program_zone_intensity_zone_main,
            program_zone_intensity_zone_a,
            program_zone_intensity_zone_b,
            program_zone_intensity_zone_main_subzone_1,
            program_zone_intensity_zone_main_subzone_2,
            program_zone_intensity_zone_main_subzone_3,
            program_zone_intensity_zone_main_subzone_4,
            program_inactive_legal,
        }

        /// <summary>
        /// The same names carry other values than in MiscellaneousWeeklyProgramParameterId, for
        /// example program_enable is 2 here and 1 there and program_inactive_day is 5 here and 3
        /// there, so convert by name.
        /// </summary>
        public enum MiscellaneousWeeklyProgramIndex
        {
            Program_inactive_day = 1,
            program_enable = 2,
            program_disable_reason = 3,
            program_inactive_legal = 4,
            program_inactive_day = 5,
            program_inactive_hours_slot_1_enable = 6,
            program_inactive_hours_slot_2_enable = 7,
            program_inactive_hours_slot_1_from = 8,
            program_inactive_hours_slot_1_to = 9,
            program_inactive_hours_slot_2_from = 10,
            program_inactive_hours_slot_2_to = 11,
            program_mow_cycle_time_zone_main = 12,
            program_mow_cycle_time_zone_a = 13,
            program_mow_cycle_time_zone_b = 14,
            program_zone_intensity_zone_main = 15,
            program_zone_intensity_zone_a = 16,
            program_zone_intensity_zone_b = 17,
            program_zone_intensity_zone_main_subzone_1 = 18,
            program_zone_intensity_zone_main_subzone_2 = 19,
            program_zone_intensity_zone_main_subzone_3 = 20,
            program_zone_intensity_zone_main_subzone_4 = 21,
        }

        /// <summary>
        /// Implicit values 1 to 13, ending with automatic_operation_time.
        /// </summary>
        public enum MiscellaneousRobotStateParameters
        {
            charge_source = 1,
            automatic_operation_during_edge,
            automatic_operation_during_scan,
            automatic_operation_during_ds_search,
            mow_motor_active,
            program_enable,
            anti_theft_enable,
            anti_theft_active,
            system_mode,
            one_time_setup_stage,
            battery_capacity_percent,
            program_next_depart_time,
            automatic_operation_time,
        }

        /// <summary>
        /// crc_result 1 and partition_index 2 are the slots the rom_memory_partition_crc reply
        /// fills, from 16-bit values at bytes 10 and 12.
        /// </summary>
        public enum MiscellaneousRomMemoryPartitionCrc
        {
            crc_result = 1,
            partition_index,
        }

        public enum MiscellaneousRomMemoryPartitionCrcIndex
        {
            crc_result = 1,
            partition_index,
        }

        /// <summary>
        /// Implicit values 1 to 17, ending with watchdog_reset_cause.
        /// </summary>
        public enum MiscellaneousWireGetConfiguration
        {
            wire_analyzer_mode = 1,
            wire_peak_time_count_min,
            wire_peak_time_count_max,
            wire_in_time_count_min,
            wire_in_time_count_max,
            wire_zero_time_count_min,
            wire_zero_time_count_max,
            wire_one_time_count_min,
            wire_one_time_count_max,
            wire_sequence_bit_valid,
            wire_sequence_in_bit_valid,
            wire_in_filter_count_max,
            wire_in_filter_count_valid,
            wire_unknown_count_max,
            wire_unknown_count,
            wire_correlation_score,
            watchdog_reset_cause,
        }

        /// <summary>
        /// Values 1 to 49, identical in name and value to MiscellaneousZonesInformationParameters,
        /// so scan_in_motion_zones_enable is 49 in both.
        /// </summary>
        public enum MiscellaneousZonesInformationIndex
        {
            zone_main_area = 1,
            zone_a_area,
            zone_b_area,
            zone_main_subzone_1_area,
            zone_main_subzone_2_area,
            zone_main_subzone_3_area,
            zone_main_subzone_4_area,
            subzone_1_passage_entrance_marker_id,
            subzone_2_passage_entrance_marker_id,
            subzone_3_passage_entrance_marker_id,
            subzone_4_passage_entrance_marker_id,
            subzone_1_passage_exit_marker_id,
            subzone_2_passage_exit_marker_id,
            subzone_3_passage_exit_marker_id,
            subzone_4_passage_exit_marker_id,
            subzone_1_passage_entrance_marker_ignore,
            subzone_2_passage_entrance_marker_ignore,
            subzone_3_passage_entrance_marker_ignore,
            subzone_4_passage_entrance_marker_ignore,
            subzone_1_passage_length,
            subzone_2_passage_length,
            subzone_3_passage_length,
            subzone_4_passage_length,
            zone_main_subzone_number_max,
            zone_main_area_max,
            zone_a_area_max,
            zone_b_area_max,
            zone_main_subzone_1_area_max,
            zone_main_subzone_2_area_max,
            zone_main_subzone_3_area_max,
            zone_main_subzone_4_area_max,
            zone_main_intensity_max,
            zone_a_intensity_max,
            zone_b_intensity_max,
            zone_main_subzone_1_intensity_max,
            zone_main_subzone_2_intensity_max,
            zone_main_subzone_3_intensity_max,
            zone_main_subzone_4_intensity_max,
            zone_main_perimeter_island_enable,
            zone_a_perimeter_island_enable,
            zone_b_perimeter_island_enable,
            zone_main_subzone_1_perimeter_island_enable,
            zone_main_subzone_2_perimeter_island_enable,
            zone_main_subzone_3_perimeter_island_enable,
            zone_main_subzone_4_perimeter_island_enable,
            program_interval_every_two_days_zone_area_max,
            program_zones_intensity,
            scan_in_motion_zones_performance,
            scan_in_motion_zones_enable,
        }

        public enum MiscellaneousZonesInformationParameters
        {
            zone_main_area = 1,
            zone_a_area,
            zone_b_area,
            zone_main_subzone_1_area,
            zone_main_subzone_2_area,
            zone_main_subzone_3_area,
            zone_main_subzone_4_area,
            subzone_1_passage_entrance_marker_id,
            subzone_2_passage_entrance_marker_id,
            subzone_3_passage_entrance_marker_id,
            subzone_4_passage_entrance_marker_id,
            subzone_1_passage_exit_marker_id,
            subzone_2_passage_exit_marker_id,
            subzone_3_passage_exit_marker_id,
            subzone_4_passage_exit_marker_id,
            subzone_1_passage_entrance_marker_ignore,
            subzone_2_passage_entrance_marker_ignore,
            subzone_3_passage_entrance_marker_ignore,
            subzone_4_passage_entrance_marker_ignore,
            subzone_1_passage_length,
            subzone_2_passage_length,
            subzone_3_passage_length,
            subzone_4_passage_length,
            zone_main_subzone_number_max,
            zone_main_area_max,
            zone_a_area_max,
            zone_b_area_max,
            zone_main_subzone_1_area_max,
            zone_main_subzone_2_area_max,
            zone_main_subzone_3_area_max,
            zone_main_subzone_4_area_max,
            zone_main_intensity_max,
            zone_a_intensity_max,
            zone_b_intensity_max,
            zone_main_subzone_1_intensity_max,
            zone_main_subzone_2_intensity_max,
            zone_main_subzone_3_intensity_max,
            zone_main_subzone_4_intensity_max,
            zone_main_perimeter_island_enable,
            zone_a_perimeter_island_enable,
            zone_b_perimeter_island_enable,
            zone_main_subzone_1_perimeter_island_enable,
            zone_main_subzone_2_perimeter_island_enable,
            zone_main_subzone_3_perimeter_island_enable,
            zone_main_subzone_4_perimeter_island_enable,
            program_interval_every_two_days_zone_area_max,
            program_zones_intensity,
            scan_in_motion_zones_performance,
            scan_in_motion_zones_enable,
        }

        /// <summary>
        /// Zero-based 0 to 3, in the order the user message packet is read: type bitmap at byte 8,
        /// text id at 9, stop reason at 11, failure id at 13.
        /// </summary>
        public enum UserMessageParameters
        {
            text_message_type = 0,
            text_message_id = 1,
            system_operation_stop_reason = 2,
            system_failure_id = 3,
        }

        /// <summary>
        /// A single member with value 1.
        /// </summary>
        public enum MiscellaneousBumperFakeEventParameters
        {
            sensor_state = 1
        }

        /// <summary>
        /// Implicit values 1 to 6, from Robot_type to Mainboard_version.
        /// </summary>
        public enum RobotconfigurationIndex
        {
            Robot_type = 1,
            Software_configuration_id,
            Robot_configuration,
            Software_release_id,
            Software_test_id,
            Mainboard_version,
        }

        /// <summary>
        /// Implicit positions 0 to 100, for example drive_left_pwm is 9 and battery_percent is 100.
        /// Inserting a member shifts every later position.
        /// </summary>
        public enum TelemetryIndex
        {
            lift_state = 0,
            lift_reading_front_left,
            lift_reading_front_right,
            lift_reading_rear,
            remote_control_buttons,
            robot_buttons,
            software_configuration,
            software_version_id,
            hardware_version_id,
            drive_left_pwm,
            drive_right_pwm,
            drive_left_current,
            drive_right_current,
            drive_left_speed,
            drive_right_speed,
            drive_left_overcurrent,
            drive_right_overcurrent,
            mow_pwm,
            mow_current,
            mow_overcurrent,
            accelerometer_x_reading,
            accelerometer_y_reading,
            accelerometer_z_reading,
            Wire_state,
            wire_left_amplitude,
            wire_right_amplitude,
            wire_left_gain,
            wire_right_gain,
            wire_signal_detect,
            wire_left_in_out_count,
            wire_right_in_out_count,
            robot_heading_direction,
            robot_drive_distance,
            drive_left_odometer_ticks,
            drive_right_odometer_ticks,
            battery_voltage,
            battery_current,
            battery_state,
            charge_voltage,
            charge_current,
            charge_pwm,
            charge_stage,
            tilt_state,
            tilt_angle_vertical,
            tilt_angle_horizontal,
            slope_state,
            system_switch_on_off,
            mainboard_temperature,
            bumper_state,
            drive_left_direction,
            drive_right_direction,
            system_switch_voltage,
            system_time,
            wire_left_agc_voltage,
            wire_right_agc_voltage,
            software_version_test_id,
            coprocessor_software_version,
            coprocessor_software_version_test_id,
            get_robot_current_rtc_time,
            get_robot_current_date,
            model_id,
            robot_bluetooth_software_version,
            wire_left_linear_amplitude,
            wire_right_linear_amplitude,
            wire_left_frequency_magnitude,
            wire_right_frequency_magnitude,
            wire_left_double_frequency_magnitude,
            wire_right_double_frequency_magnitude,
            wire_left_phase_shift,
            wire_right_phase_shift,
            wire_left_sensor_gain,
            wire_right_sensor_gain,
            bumper_x_reading,
            bumper_y_reading,
            bumper_z_reading,
            rear_wire_state,
            rear_wire_left_amplitude,
            rear_wire_right_amplitude,
            rear_wire_left_linear_amplitude,
            rear_wire_right_linear_amplitude,
            rear_wire_left_gain,
            rear_wire_right_gain,
            rear_wire_signal_detect,
            rear_wire_left_count,
            rear_wire_right_count,
            rear_wire_left_frequency_magnitude,
            rear_wire_right_frequency_magnitude,
            rear_wire_left_double_frequency_magnitude,
            rear_wire_right_double_frequency_magnitude,
            rear_wire_left_phase_shift,
            rear_wire_right_phase_shift,
            mow_left_direction,
            mow_right_direction,
            mow_left_measured_rpm,
            mow_right_measured_rpm,
            front_wheel_odometer_ticks,
            mow_temperature_right,
            mow_right_termistor_disconnected,
            lift_press_state,
            battery_capacity,
            battery_percent,
        }

        /// <summary>
        /// Explicit values 0 to 2, with none = 0 as the default.
        /// </summary>
        public enum ExternalDataType
        {
            none = 0,
            current_date_and_time = 1,
            multimeter_current = 2,
        }
    }
}
