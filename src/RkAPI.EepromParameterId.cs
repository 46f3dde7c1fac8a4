/*
 * Gives every stored mower setting a fixed numeric identifier, as the members of an enum nested in
 * the RkAPI partial class, so other code can name a setting instead of writing its raw number. The
 * enum holds no logic or state. Its whole contract is the pairing of each name with its value.
 * After an out-of-range marker at the top, the members run in rising order from 0x0000 to 0x01FE
 * and end with a bound member. Related settings sit in contiguous runs, so many identifiers can be
 * reached from a run's first member plus an index, but the runs use different layouts and several
 * are split or have unassigned values between them.
 */
namespace Server
{
    public partial class RkAPI : RobotAPI
    {
        /// <summary>
        /// No underlying type is given, so the enum is backed by int. Every value lies between 0
        /// and 0xFFFF, so a cast to ushort keeps it unchanged. default(EepromParameterId) is 0,
        /// which is DUMMY and not NOT_SET, so a field or array element that was never assigned
        /// reads as DUMMY. Enum.IsDefined returns false for the unassigned values between runs.
        /// Enum.GetValues sorts by magnitude, so NOT_SET comes last, after NUMBER.
        /// </summary>
        public enum EepromParameterId
        {
            /// <summary>
            /// 0xFFFF is 65535, the largest value that fits in 16 bits. It is above every real
            /// identifier and above NUMBER (0x01FF), so a test of id &lt; NUMBER rejects it.
            /// Because it is not the enum default, a variable only holds it when it is assigned
            /// explicitly.
            /// </summary>
            API_EEPROM_PARAM_ID_NOT_SET = 0xFFFF, // Not set

            /// <summary>
            /// This explicit value is needed here: without it the member would take NOT_SET + 1,
            /// which is 0x10000 and no longer fits in 16 bits. Zero is also what every
            /// uninitialized variable of this enum holds.
            /// </summary>
            API_EEPROM_PARAM_ID_DUMMY = 0x0000,
            /// <summary>
            /// The ON_OFF suffixes do not follow identifier order. Member 1 is at 0x0001, 2 to 4
            /// are at 0x0027 to 0x0029, 10 is at 0x004D, 9 is at 0x019A and 8 is at 0x01D5. So only
            /// the 2 to 4 run can be reached by arithmetic. For example, ON_OFF_1 + 1 gives 0x0002,
            /// which is DRIVE_CONFIGURATION.
            /// </summary>
            API_EEPROM_PARAM_ID_ON_OFF_1 = 0x0001,
            API_EEPROM_PARAM_ID_DRIVE_CONFIGURATION = 0x0002,
            API_EEPROM_PARAM_ID_ENABLE_SD_CARD = 0x0003,
            /// <summary>
            /// X, Y and Z are consecutive, so axis index 0 to 2 added to 0x0004 picks the axis. The
            /// horizontal and vertical angle calibrations (0x01D3, 0x01D4) and the temperature
            /// calibration (0x01E7) are far from this run.
            /// </summary>
            API_EEPROM_PARAM_ID_ACCELEROMETER_CALIBRATION_X = 0x0004,
            API_EEPROM_PARAM_ID_ACCELEROMETER_CALIBRATION_Y = 0x0005,
            API_EEPROM_PARAM_ID_ACCELEROMETER_CALIBRATION_Z = 0x0006,
            API_EEPROM_PARAM_ID_ENABLE_BLUETOOTH = 0x0007,
            API_EEPROM_PARAM_ID_WAKE_UP_COUNTER = 0x0008,
            API_EEPROM_PARAM_ID_WATCHDOG_LAST_REASON = 0x0009,
            API_EEPROM_PARAM_ID_DS_BLE_RSSI_WIRE_ACQUISITION_THR = 0x000A,
            /// <summary>
            /// The zone-main edge distance keeps its meter and feet values adjacent, with feet =
            /// meter + 1. This differs from the entry-point subzone pairs below, which are 4 apart.
            /// </summary>
            API_EEPROM_PARAM_ID_EDGE_DISTANCE_METER_ZONE_MAIN = 0x000B,
            API_EEPROM_PARAM_ID_EDGE_DISTANCE_FEET_ZONE_MAIN = 0x000C,
            /// <summary>
            /// Entry-point distances exist only for subzones 1 to 4; there is no zone-main member.
            /// Meter subzone n is 0x000D + (n - 1) and the feet value is that plus 4. For subzone 3
            /// that gives 0x000F for meters and 0x0013 for feet.
            /// </summary>
            API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_METER_ZONE_MAIN_SUBZONE_1 = 0x000D,
            API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_METER_ZONE_MAIN_SUBZONE_2 = 0x000E,
            API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_METER_ZONE_MAIN_SUBZONE_3 = 0x000F,
            API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_METER_ZONE_MAIN_SUBZONE_4 = 0x0010,
            API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_FEET_ZONE_MAIN_SUBZONE_1 = 0x0011,
            API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_FEET_ZONE_MAIN_SUBZONE_2 = 0x0012,
            API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_FEET_ZONE_MAIN_SUBZONE_3 = 0x0013,
            API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_FEET_ZONE_MAIN_SUBZONE_4 = 0x0014,
            /// <summary>
            /// This run is five consecutive identifiers: ZONE_MAIN followed by SUBZONE_1 to
            /// SUBZONE_4, so subzone n = ZONE_MAIN + n. The same five-member layout repeats for
            /// tangent distance, scan-in-motion enable, performance, perimeter island, adjacent
            /// garden and edge-follow-near-wire. The zone A and B variants of enable distance,
            /// tangent distance and enable are far away, at 0x01B4 to 0x01B9.
            /// </summary>
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_DISTANCE_ZONE_MAIN = 0x0015,
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_DISTANCE_ZONE_MAIN_SUBZONE_1 = 0x0016,
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_DISTANCE_ZONE_MAIN_SUBZONE_2 = 0x0017,
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_DISTANCE_ZONE_MAIN_SUBZONE_3 = 0x0018,
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_DISTANCE_ZONE_MAIN_SUBZONE_4 = 0x0019,
            /// <summary>
            /// The tangent run starts right after the enable-distance run, so each tangent
            /// identifier is its enable-distance counterpart plus 5. For subzone 2 that is 0x0017 +
            /// 5 = 0x001C.
            /// </summary>
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_TANGENT_DISTANCE_ZONE_MAIN = 0x001A,
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_TANGENT_DISTANCE_ZONE_MAIN_SUBZONE_1 = 0x001B,
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_TANGENT_DISTANCE_ZONE_MAIN_SUBZONE_2 = 0x001C,
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_TANGENT_DISTANCE_ZONE_MAIN_SUBZONE_3 = 0x001D,
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_TANGENT_DISTANCE_ZONE_MAIN_SUBZONE_4 = 0x001E,
            /// <summary>
            /// The user maximum is at 0x001F and the learned maximum of the same amplitude is at
            /// 0x002E, so the two are not adjacent.
            /// </summary>
            API_EEPROM_PARAM_ID_WIRE_LINEAR_AMPLITUDE_MAX_USER_ZONE_MAIN = 0x001F,
            API_EEPROM_PARAM_ID_BATTERY_VOLT_DS_SEARCH_THRESHOLD = 0x0020,
            API_EEPROM_PARAM_ID_ZONE_ACTIVE = 0x0021,
            /// <summary>
            /// This is the five-member enable run, 0x0022 to 0x0026. Its zone A and B counterparts
            /// are at 0x01B8 and 0x01B9, not next to it.
            /// </summary>
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_ZONE_MAIN = 0x0022,
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_ZONE_MAIN_SUBZONE_1 = 0x0023,
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_ZONE_MAIN_SUBZONE_2 = 0x0024,
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_ZONE_MAIN_SUBZONE_3 = 0x0025,
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_ZONE_MAIN_SUBZONE_4 = 0x0026,
            /// <summary>
            /// Only ON_OFF_2 to ON_OFF_4 form a contiguous run, so member n of it is ON_OFF_2 + (n
            /// - 2).
            /// </summary>
            API_EEPROM_PARAM_ID_ON_OFF_2 = 0x0027,
            API_EEPROM_PARAM_ID_ON_OFF_3 = 0x0028,
            API_EEPROM_PARAM_ID_ON_OFF_4 = 0x0029,
            /// <summary>
            /// The charger current supply and the edge terminate type exist here only for the main
            /// zone, with no subzone or zone A or B members beside them.
            /// </summary>
            API_EEPROM_PARAM_ID_CHARGER_CURRENT_SUPPLY_ZONE_MAIN = 0x002A,
            API_EEPROM_PARAM_ID_EDGE_TERMINATE_TYPE_ZONE_MAIN = 0x002B,
            /// <summary>
            /// Within each left/right pair, right = left + 1. This holds here (0x002C and 0x002D)
            /// and for the no-wire-signal pair at 0x0031 and 0x0032.
            /// </summary>
            API_EEPROM_PARAM_ID_MAX_WIRE_SIGNAL_LEFT = 0x002C,
            API_EEPROM_PARAM_ID_MAX_WIRE_SIGNAL_RIGHT = 0x002D,
            API_EEPROM_PARAM_ID_WIRE_LINEAR_AMPLITUDE_MAX_LEARN_ZONE_MAIN = 0x002E,
            /// <summary>
            /// The valid amplitude range lists MIN before MAX, but the interference count pair just
            /// below lists MAX (0x0033) before MIN (0x0034). Code that derives one bound from the
            /// other must use the order of each pair.
            /// </summary>
            API_EEPROM_PARAM_ID_WIRE_AMPLITUDE_VALID_MIN = 0x002F,
            API_EEPROM_PARAM_ID_WIRE_AMPLITUDE_VALID_MAX = 0x0030,
            API_EEPROM_PARAM_ID_NO_WIRE_SIGNAL_LEFT = 0x0031,
            API_EEPROM_PARAM_ID_NO_WIRE_SIGNAL_RIGHT = 0x0032,
            API_EEPROM_PARAM_ID_WIRE_IN_OUT_INTERFERENCE_COUNT_MAX = 0x0033,
            API_EEPROM_PARAM_ID_WIRE_IN_OUT_INTERFERENCE_COUNT_MIN = 0x0034,
            /// <summary>
            /// The right-side counterpart of this offset is WIRE_RIGHT_GAIN_OFFSET at 0x01E1. It
            /// has a different word order and is not adjacent, so a search for the mirrored name
            /// will not find it.
            /// </summary>
            API_EEPROM_PARAM_ID_WIRE_GAIN_LEFT_OFFSET = 0x0035,
            API_EEPROM_PARAM_ID_NO_WIRE_SIGNAL_GAIN = 0x0036,
            API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP = 0x0037,
            /// <summary>
            /// The L counterpart, MOW_MOTOR_L_OFF_CURRENT, is at 0x0169, so the pair cannot be
            /// reached from one another by a fixed offset.
            /// </summary>
            API_EEPROM_PARAM_ID_MOW_MOTOR_R_OFF_CURRENT = 0x0038,
            /// <summary>
            /// This is the five-member performance run, 0x0039 to 0x003D, with the same ZONE_MAIN
            /// plus four subzones layout as the other scan-in-motion runs.
            /// </summary>
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_PERFORMANCE_ZONE_MAIN = 0x0039,
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_PERFORMANCE_ZONE_MAIN_SUBZONE_1 = 0x003A,
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_PERFORMANCE_ZONE_MAIN_SUBZONE_2 = 0x003B,
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_PERFORMANCE_ZONE_MAIN_SUBZONE_3 = 0x003C,
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_PERFORMANCE_ZONE_MAIN_SUBZONE_4 = 0x003D,
            API_EEPROM_PARAM_ID_EDGE_FOLLOW_WIRE_NEAR_WIRE_AMPLITUDE_MAX = 0x003E,
            /// <summary>
            /// In this run the subzone names drop the ZONE_MAIN part, unlike the other five-member
            /// runs, but the layout is the same: ZONE_MAIN at 0x003F and subzone n at 0x003F + n.
            /// </summary>
            API_EEPROM_PARAM_ID_EDGE_FOLLOW_WIRE_NEAR_WIRE_TRACK_NUMBER_MIN_ZONE_MAIN = 0x003F,
            API_EEPROM_PARAM_ID_EDGE_FOLLOW_WIRE_NEAR_WIRE_TRACK_NUMBER_MIN_SUBZONE_1 = 0x0040,
            API_EEPROM_PARAM_ID_EDGE_FOLLOW_WIRE_NEAR_WIRE_TRACK_NUMBER_MIN_SUBZONE_2 = 0x0041,
            API_EEPROM_PARAM_ID_EDGE_FOLLOW_WIRE_NEAR_WIRE_TRACK_NUMBER_MIN_SUBZONE_3 = 0x0042,
            API_EEPROM_PARAM_ID_EDGE_FOLLOW_WIRE_NEAR_WIRE_TRACK_NUMBER_MIN_SUBZONE_4 = 0x0043,
            /// <summary>
            /// Passage distance, signal detect distance and the cliff-fall wire acquisition flag
            /// are single members with no subzone runs.
            /// </summary>
            API_EEPROM_PARAM_ID_EXTERNAL_DS_PASSAGE_DISTANCE_ZONE_MAIN = 0x0044,
            API_EEPROM_PARAM_ID_DS_SIGNAL_DETECT_DISTANCE = 0x0045,
            /// <summary>
            /// This is the five-member perimeter island run, 0x0046 to 0x004A. The single
            /// edge-follow-near-wire acquisition member after it has no subzone siblings.
            /// </summary>
            API_EEPROM_PARAM_ID_ENABLE_PERIMETER_ISLAND_ZONE_MAIN = 0x0046,
            API_EEPROM_PARAM_ID_ENABLE_PERIMETER_ISLAND_ZONE_MAIN_SUBZONE_1 = 0x0047,
            API_EEPROM_PARAM_ID_ENABLE_PERIMETER_ISLAND_ZONE_MAIN_SUBZONE_2 = 0x0048,
            API_EEPROM_PARAM_ID_ENABLE_PERIMETER_ISLAND_ZONE_MAIN_SUBZONE_3 = 0x0049,
            API_EEPROM_PARAM_ID_ENABLE_PERIMETER_ISLAND_ZONE_MAIN_SUBZONE_4 = 0x004A,
            API_EEPROM_PARAM_ID_ENABLE_EDGE_FOLLOW_NEAR_WIRE_ACQUISITION_ZONE_MAIN = 0x004B,
            API_EEPROM_PARAM_ID_ENABLE_WIRE_ACQUISITION_CLIFF_FALL_PROTECT = 0x004C,
            API_EEPROM_PARAM_ID_ON_OFF_10 = 0x004D,
            /// <summary>
            /// DISABLE_SLEEP_MODE sits here, while the immediate-enter sleep flag is at 0x0137 and
            /// the power states disable is at 0x013A.
            /// </summary>
            API_EEPROM_PARAM_ID_DISABLE_SLEEP_MODE = 0x004E,
            API_EEPROM_PARAM_ID_USER_MSG_ID = 0x004F,
            API_EEPROM_PARAM_ID_SYSTEM_FAILURE_ID = 0x0050,
            /// <summary>
            /// Battery run-time history is five fields of ten slots, stored field by field. Slot k
            /// of a field is that field's first identifier + (k - 1). Each field starts 10 after
            /// the previous one: DATE at 0x0051, DAY_COUNT at 0x005B, MINUTES at 0x0065, VOLT at
            /// 0x006F and TIME at 0x0079. For slot 7, MINUTES is 0x0065 + 6 = 0x006B and TIME is 20
            /// further, 0x007F.
            /// </summary>
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_1 = 0x0051,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_2 = 0x0052,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_3 = 0x0053,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_4 = 0x0054,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_5 = 0x0055,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_6 = 0x0056,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_7 = 0x0057,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_8 = 0x0058,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_9 = 0x0059,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_10 = 0x005A,
            /// <summary>
            /// DAY_COUNT slot k = DATE slot k + 10. For slot 1, 0x0051 + 10 = 0x005B.
            /// </summary>
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DAY_COUNT_1 = 0x005B,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DAY_COUNT_2 = 0x005C,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DAY_COUNT_3 = 0x005D,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DAY_COUNT_4 = 0x005E,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DAY_COUNT_5 = 0x005F,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DAY_COUNT_6 = 0x0060,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DAY_COUNT_7 = 0x0061,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DAY_COUNT_8 = 0x0062,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DAY_COUNT_9 = 0x0063,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DAY_COUNT_10 = 0x0064,
            /// <summary>
            /// MINUTES slot k = DATE slot k + 20. For slot 10 that is 0x005A + 20 = 0x006E.
            /// </summary>
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_MINUTES_1 = 0x0065,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_MINUTES_2 = 0x0066,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_MINUTES_3 = 0x0067,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_MINUTES_4 = 0x0068,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_MINUTES_5 = 0x0069,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_MINUTES_6 = 0x006A,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_MINUTES_7 = 0x006B,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_MINUTES_8 = 0x006C,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_MINUTES_9 = 0x006D,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_MINUTES_10 = 0x006E,
            /// <summary>
            /// Slot numbers must stay within 1 to 10. Slot 11 of VOLT would compute 0x006F + 10 =
            /// 0x0079, which is TIME_1 and not an error.
            /// </summary>
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_VOLT_1 = 0x006F,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_VOLT_2 = 0x0070,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_VOLT_3 = 0x0071,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_VOLT_4 = 0x0072,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_VOLT_5 = 0x0073,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_VOLT_6 = 0x0074,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_VOLT_7 = 0x0075,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_VOLT_8 = 0x0076,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_VOLT_9 = 0x0077,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_VOLT_10 = 0x0078,
            /// <summary>
            /// TIME_10 at 0x0082 closes the history. The next identifier, 0x0083, belongs to an
            /// unrelated debug setting.
            /// </summary>
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_1 = 0x0079,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_2 = 0x007A,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_3 = 0x007B,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_4 = 0x007C,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_5 = 0x007D,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_6 = 0x007E,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_7 = 0x007F,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_8 = 0x0080,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_9 = 0x0081,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_10 = 0x0082,
            API_EEPROM_PARAM_ID_ENABLE_DEBUG_ROBOT_OPERATION = 0x0083,
            API_EEPROM_PARAM_ID_ROBOT_OPERATION_CYCLE_ID = 0x0084,
            /// <summary>
            /// The overcurrent current and time pairs are adjacent, with time = current + 1, for
            /// drive (0x0085, 0x0086) and for mow (0x0088, 0x0089). MOW_CONFIGURATION sits between
            /// them and is not a fixed offset from DRIVE_CONFIGURATION at 0x0002.
            /// </summary>
            API_EEPROM_PARAM_ID_DRIVE_OVERCURRENT_CURRENT = 0x0085,
            API_EEPROM_PARAM_ID_DRIVE_OVERCURRENT_TIME = 0x0086,
            API_EEPROM_PARAM_ID_MOW_CONFIGURATION = 0x0087,
            API_EEPROM_PARAM_ID_MOW_OVERCURRENT_CURRENT = 0x0088,
            API_EEPROM_PARAM_ID_MOW_OVERCURRENT_TIME = 0x0089,
            API_EEPROM_PARAM_ID_MOW_MOTOR_STOP_TIME_SAFETY_SENSOR = 0x008A,
            /// <summary>
            /// No member has the value 0x008C. Casting 140 to this enum gives an unnamed value
            /// whose ToString is "140", and Enum.IsDefined returns false for it.
            /// </summary>
            API_EEPROM_PARAM_ID_ENABLE_MOW = 0x008B,
            /// <summary>
            /// The three weekday runs have seven members each and start on Sunday, which is the
            /// numbering System.DayOfWeek uses. So Sunday + (int)DayOfWeek.Wednesday, that is
            /// 0x008D + 3, gives 0x0090, the Wednesday member.
            /// </summary>
            API_EEPROM_PARAM_ID_PROGRAM_MOW_DEPARTURE_TIME_SUNDAY = 0x008D,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_DEPARTURE_TIME_MONDAY = 0x008E,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_DEPARTURE_TIME_TUESDAY = 0x008F,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_DEPARTURE_TIME_WEDNESDAY = 0x0090,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_DEPARTURE_TIME_THURSDAY = 0x0091,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_DEPARTURE_TIME_FRIDAY = 0x0092,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_DEPARTURE_TIME_SATURDAY = 0x0093,
            /// <summary>
            /// Time-required identifiers are their departure-time counterparts plus 7. For Saturday
            /// that is 0x0093 + 7 = 0x009A.
            /// </summary>
            API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_REQUIRED_SUNDAY = 0x0094,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_REQUIRED_MONDAY = 0x0095,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_REQUIRED_TUESDAY = 0x0096,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_REQUIRED_WEDNESDAY = 0x0097,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_REQUIRED_THURSDAY = 0x0098,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_REQUIRED_FRIDAY = 0x0099,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_REQUIRED_SATURDAY = 0x009A,
            /// <summary>
            /// Active-zone identifiers are departure time plus 14. For Monday that is 0x008E + 14 =
            /// 0x009C.
            /// </summary>
            API_EEPROM_PARAM_ID_PROGRAM_MOW_ACTIVE_ZONE_SUNDAY = 0x009B,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_ACTIVE_ZONE_MONDAY = 0x009C,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_ACTIVE_ZONE_TUESDAY = 0x009D,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_ACTIVE_ZONE_WEDNESDAY = 0x009E,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_ACTIVE_ZONE_THURSDAY = 0x009F,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_ACTIVE_ZONE_FRIDAY = 0x00A0,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_ACTIVE_ZONE_SATURDAY = 0x00A1,
            /// <summary>
            /// The two inactive-hour slots are stored field by field with a stride of 2. ENABLE,
            /// FROM and TO start at 0x00A2, 0x00A4 and 0x00A6, and slot n is each start + (n - 1),
            /// so slot 2's TO is 0x00A7.
            /// </summary>
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_INACTIVE_HOUR_1 = 0x00A2,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_INACTIVE_HOUR_2 = 0x00A3,
            API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_1_FROM = 0x00A4,
            API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_2_FROM = 0x00A5,
            API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_1_TO = 0x00A6,
            API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_2_TO = 0x00A7,
            API_EEPROM_PARAM_ID_ENABLE_EDGE_ZONE_MAIN = 0x00A8,
            /// <summary>
            /// Clock, first operation date, date and day count are four single members in a row,
            /// 0x00A9 to 0x00AC.
            /// </summary>
            API_EEPROM_PARAM_ID_REAL_TIME_CLOCK = 0x00A9,
            API_EEPROM_PARAM_ID_FIRST_OPERATION_DATE = 0x00AA,
            API_EEPROM_PARAM_ID_DATE = 0x00AB,
            API_EEPROM_PARAM_ID_DAY_COUNT = 0x00AC,
            API_EEPROM_PARAM_ID_LIFT_DETECT_TIME = 0x00AD,
            API_EEPROM_PARAM_ID_LIFT_DETECT_THRESHOLD_OFFSET = 0x00AE,
            API_EEPROM_PARAM_ID_MOBILE_DEVICE_APP_IN_USE = 0x00AF,
            API_EEPROM_PARAM_ID_PROGRAM_DS_DEPART_TEMPERATURE_MIN = 0x00B0,
            API_EEPROM_PARAM_ID_ENABLE_DS_DEPART_TEMPERATURE_MIN = 0x00B1,
            /// <summary>
            /// The total work time is here, while the total mow time is at 0x01E4, far from it.
            /// </summary>
            API_EEPROM_PARAM_ID_ROBOT_WORK_TIME_TOTAL = 0x00B2,
            API_EEPROM_PARAM_ID_BATTERY_CYCLE_NUMBER = 0x00B3,
            API_EEPROM_PARAM_ID_ENABLE_DEMO = 0x00B4,
            API_EEPROM_PARAM_ID_ENABLE_AUDIO = 0x00B5,
            API_EEPROM_PARAM_ID_SOFTWARE_CONFIGURATION = 0x00B6,
            /// <summary>
            /// No member has the value 0x00B8, so the run breaks between this member and
            /// ENABLE_ANTI_THEFT.
            /// </summary>
            API_EEPROM_PARAM_ID_PROGRAM_MOW_TURBO_ENABLE = 0x00B7,
            /// <summary>
            /// From this member on, each line ends with its value in decimal. The compiler does not
            /// check those comments, so a changed value needs its comment changed by hand. For
            /// example, 0x00B9 is 11 × 16 + 9 = 185.
            /// </summary>
            API_EEPROM_PARAM_ID_ENABLE_ANTI_THEFT = 0x00B9, // 185
            API_EEPROM_PARAM_ID_ANTI_THEFT_DETECT = 0x00BA, // 186
            API_EEPROM_PARAM_ID_ACCELEROMETER_DEVICE_TYPE = 0x00BB, // 187
            API_EEPROM_PARAM_ID_ENABLE_CHILD_LOCK = 0x00BC, // 188
            API_EEPROM_PARAM_ID_FINAL_TEST_MAINBOARD_TEST_PERFORM = 0x00BD, // 189
            /// <summary>
            /// Stop-event history is seven fields of ten slots, stored field by field with a stride
            /// of 10. DATE starts at 0x00BE, TIME at 0x00C8, NUMBER at 0x00D2, COUNT at 0x00DC,
            /// TYPE at 0x00E6, ZONE at 0x00F0 and DAY_COUNT at 0x00FA. Slot k of a field is its
            /// start + (k - 1), so event 4's TYPE is 0x00E6 + 3 = 0x00E9, which is 233.
            /// </summary>
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DATE_1 = 0x00BE, // 190
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DATE_2 = 0x00BF, // 191
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DATE_3 = 0x00C0, // 192
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DATE_4 = 0x00C1, // 193
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DATE_5 = 0x00C2, // 194
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DATE_6 = 0x00C3, // 195
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DATE_7 = 0x00C4, // 196
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DATE_8 = 0x00C5, // 197
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DATE_9 = 0x00C6, // 198
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DATE_10 = 0x00C7, // 199
            /// <summary>
            /// TIME slot k = DATE slot k + 10. For slot 1, 0x00BE + 10 = 0x00C8.
            /// </summary>
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TIME_1 = 0x00C8, // 200
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TIME_2 = 0x00C9, // 201
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TIME_3 = 0x00CA, // 202
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TIME_4 = 0x00CB, // 203
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TIME_5 = 0x00CC, // 204
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TIME_6 = 0x00CD, // 205
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TIME_7 = 0x00CE, // 206
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TIME_8 = 0x00CF, // 207
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TIME_9 = 0x00D0, // 208
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TIME_10 = 0x00D1, // 209
            /// <summary>
            /// NUMBER slot k = DATE slot k + 20, as in 0x00BE + 20 = 0x00D2.
            /// </summary>
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_NUMBER_1 = 0x00D2, // 210
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_NUMBER_2 = 0x00D3, // 211
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_NUMBER_3 = 0x00D4, // 212
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_NUMBER_4 = 0x00D5, // 213
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_NUMBER_5 = 0x00D6, // 214
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_NUMBER_6 = 0x00D7, // 215
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_NUMBER_7 = 0x00D8, // 216
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_NUMBER_8 = 0x00D9, // 217
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_NUMBER_9 = 0x00DA, // 218
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_NUMBER_10 = 0x00DB, // 219
            /// <summary>
            /// COUNT slot k = DATE slot k + 30. For slot 5 that is 0x00C2 + 30 = 0x00E0.
            /// </summary>
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_COUNT_1 = 0x00DC, // 220
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_COUNT_2 = 0x00DD, // 221
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_COUNT_3 = 0x00DE, // 222
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_COUNT_4 = 0x00DF, // 223
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_COUNT_5 = 0x00E0, // 224
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_COUNT_6 = 0x00E1, // 225
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_COUNT_7 = 0x00E2, // 226
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_COUNT_8 = 0x00E3, // 227
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_COUNT_9 = 0x00E4, // 228
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_COUNT_10 = 0x00E5, // 229
            /// <summary>
            /// TYPE slot k = DATE slot k + 40.
            /// </summary>
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TYPE_1 = 0x00E6, // 230
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TYPE_2 = 0x00E7, // 231
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TYPE_3 = 0x00E8, // 232
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TYPE_4 = 0x00E9, // 233
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TYPE_5 = 0x00EA, // 234
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TYPE_6 = 0x00EB, // 235
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TYPE_7 = 0x00EC, // 236
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TYPE_8 = 0x00ED, // 237
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TYPE_9 = 0x00EE, // 238
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TYPE_10 = 0x00EF, // 239
            /// <summary>
            /// ZONE slot k = DATE slot k + 50. For slot 10 that is 0x00C7 + 50 = 0x00F9.
            /// </summary>
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_ZONE_1 = 0x00F0, // 240
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_ZONE_2 = 0x00F1, // 241
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_ZONE_3 = 0x00F2, // 242
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_ZONE_4 = 0x00F3, // 243
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_ZONE_5 = 0x00F4, // 244
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_ZONE_6 = 0x00F5, // 245
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_ZONE_7 = 0x00F6, // 246
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_ZONE_8 = 0x00F7, // 247
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_ZONE_9 = 0x00F8, // 248
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_ZONE_10 = 0x00F9, // 249
            /// <summary>
            /// DAY_COUNT slot k = DATE slot k + 60. The whole history ends at 0x0103, the
            /// DAY_COUNT_10 member.
            /// </summary>
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DAY_COUNT_1 = 0x00FA, // 250
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DAY_COUNT_2 = 0x00FB, // 251
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DAY_COUNT_3 = 0x00FC, // 252
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DAY_COUNT_4 = 0x00FD, // 253
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DAY_COUNT_5 = 0x00FE, // 254
            /// <summary>
            /// 0x00FF is the last identifier that fits in a byte. From DAY_COUNT_7 (0x0100) on, an
            /// unchecked cast to byte wraps, so 0x0100 would become 0x00, which is DUMMY.
            /// </summary>
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DAY_COUNT_6 = 0x00FF, // 255
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DAY_COUNT_7 = 0x0100, // 256
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DAY_COUNT_8 = 0x0101, // 257
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DAY_COUNT_9 = 0x0102, // 258
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DAY_COUNT_10 = 0x0103, // 259
            /// <summary>
            /// This is one maximum for all subzones. The per-subzone passage lengths are the run at
            /// 0x0196 to 0x0199.
            /// </summary>
            API_EEPROM_PARAM_ID_SUBZONE_PASSAGE_LENGTH_MAX = 0x0104, // 260
            API_EEPROM_PARAM_ID_AUTOMATIC_OPERATION_SCAN_MOW_OVERCURRENT_FORWARD_MOVEMENT_SPEED = 0x0105,
            /// <summary>
            /// No members have the values 0x0107, 0x0108 or 0x010A, so the identifiers around here
            /// are not contiguous.
            /// </summary>
            API_EEPROM_PARAM_ID_ENABLE_EXTERNAL_DS_ZONE_MAIN = 0x0106,
            API_EEPROM_PARAM_ID_ENABLE_PERIMETER_BOARD_CONNECTOR_OK_ZONE_MAIN = 0x0109,
            API_EEPROM_PARAM_ID_ENABLE_SCAN_BACK_FROM_WIRE = 0x010B,
            /// <summary>
            /// This is the five-member adjacent-garden run, 0x010C to 0x0110, using the ZONE_MAIN
            /// plus four subzones layout.
            /// </summary>
            API_EEPROM_PARAM_ID_ENABLE_ADJACENT_GARDEN_ZONE_MAIN = 0x010C,
            API_EEPROM_PARAM_ID_ENABLE_ADJACENT_GARDEN_ZONE_MAIN_SUBZONE_1 = 0x010D,
            API_EEPROM_PARAM_ID_ENABLE_ADJACENT_GARDEN_ZONE_MAIN_SUBZONE_2 = 0x010E,
            API_EEPROM_PARAM_ID_ENABLE_ADJACENT_GARDEN_ZONE_MAIN_SUBZONE_3 = 0x010F,
            API_EEPROM_PARAM_ID_ENABLE_ADJACENT_GARDEN_ZONE_MAIN_SUBZONE_4 = 0x0110,
            API_EEPROM_PARAM_ID_ENABLE_SCAN_NARROW_PASSAGE = 0x0111,
            /// <summary>
            /// This is the five-member edge-follow-near-wire enable run, 0x0112 to 0x0116.
            /// </summary>
            API_EEPROM_PARAM_ID_ENABLE_EDGE_FOLLOW_NEAR_WIRE_ZONE_MAIN = 0x0112,
            API_EEPROM_PARAM_ID_ENABLE_EDGE_FOLLOW_NEAR_WIRE_ZONE_MAIN_SUBZONE_1 = 0x0113,
            API_EEPROM_PARAM_ID_ENABLE_EDGE_FOLLOW_NEAR_WIRE_ZONE_MAIN_SUBZONE_2 = 0x0114,
            API_EEPROM_PARAM_ID_ENABLE_EDGE_FOLLOW_NEAR_WIRE_ZONE_MAIN_SUBZONE_3 = 0x0115,
            API_EEPROM_PARAM_ID_ENABLE_EDGE_FOLLOW_NEAR_WIRE_ZONE_MAIN_SUBZONE_4 = 0x0116,
            API_EEPROM_PARAM_ID_ENABLE_MOVEMENT_SPEED_SLOW_NEAR_WIRE = 0x0117,
            API_EEPROM_PARAM_ID_ENABLE_SCAN_IN_MOTION_TURN = 0x0118,
            API_EEPROM_PARAM_ID_ENABLE_EDGE_RESCUE_STUCK_ON_WIRE = 0x0119,
            /// <summary>
            /// The MAX track-number run repeats the MIN run at 0x003F with an offset of 0xDB (219).
            /// For subzone 2, 0x0041 + 0xDB = 0x011C.
            /// </summary>
            API_EEPROM_PARAM_ID_EDGE_FOLLOW_WIRE_NEAR_WIRE_TRACK_NUMBER_MAX_ZONE_MAIN = 0x011A,
            API_EEPROM_PARAM_ID_EDGE_FOLLOW_WIRE_NEAR_WIRE_TRACK_NUMBER_MAX_SUBZONE_1 = 0x011B,
            API_EEPROM_PARAM_ID_EDGE_FOLLOW_WIRE_NEAR_WIRE_TRACK_NUMBER_MAX_SUBZONE_2 = 0x011C,
            API_EEPROM_PARAM_ID_EDGE_FOLLOW_WIRE_NEAR_WIRE_TRACK_NUMBER_MAX_SUBZONE_3 = 0x011D,
            API_EEPROM_PARAM_ID_EDGE_FOLLOW_WIRE_NEAR_WIRE_TRACK_NUMBER_MAX_SUBZONE_4 = 0x011E,
            /// <summary>
            /// The three phase shifts follow in order, so signal type n's phase shift is 0x0122 +
            /// (n - 1).
            /// </summary>
            API_EEPROM_PARAM_ID_ACTIVE_WIRE_SIGNAL_TYPE_ID = 0x011F,
            API_EEPROM_PARAM_ID_WIRE_PHASE_DETECTION_WIDTH = 0x0120,
            API_EEPROM_PARAM_ID_ACTIVE_WIRE_SIGNAL_TYPE_SEARCH_RANGE = 0x0121,
            API_EEPROM_PARAM_ID_ACTIVE_WIRE_SIGNAL_TYPE_1_PHASE_SHIFT = 0x0122,
            API_EEPROM_PARAM_ID_ACTIVE_WIRE_SIGNAL_TYPE_2_PHASE_SHIFT = 0x0123,
            API_EEPROM_PARAM_ID_ACTIVE_WIRE_SIGNAL_TYPE_3_PHASE_SHIFT = 0x0124,
            API_EEPROM_PARAM_ID_LIFT_CONFIGURATION = 0x0125,
            API_EEPROM_PARAM_ID_ENABLE_TILT_SENSOR = 0x0126,
            /// <summary>
            /// This run has seven members ordered MAIN, A, B and then subzones 1 to 4, so subzone n
            /// = MAIN + 2 + n. Subzone 1 is 0x0127 + 3 = 0x012A. The program mow time, area and
            /// intensity runs use the same layout.
            /// </summary>
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN = 0x0127,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_A = 0x0128,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_B = 0x0129,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN_SUBZONE_1 = 0x012A,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN_SUBZONE_2 = 0x012B,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN_SUBZONE_3 = 0x012C,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN_SUBZONE_4 = 0x012D,
            /// <summary>
            /// Retry number and wait time are adjacent. No member has the value 0x0130, so
            /// ENABLE_GSM at 0x0131 does not follow directly.
            /// </summary>
            API_EEPROM_PARAM_ID_WIRE_SIGNAL_INVALID_RETRY_NUMBER = 0x012E, // 302
            API_EEPROM_PARAM_ID_WIRE_SIGNAL_INVALID_RETRY_WAIT_TIME = 0x012F, // 303
            /// <summary>
            /// The GSM settings are contiguous from 0x0131 to 0x0135, but the start message flag is
            /// at 0x016B, apart from the stop message flag at 0x0134.
            /// </summary>
            API_EEPROM_PARAM_ID_ENABLE_GSM = 0x0131, // 305
            API_EEPROM_PARAM_ID_GSM_MSG_ROBOT_OPERATION_DATA_MODE = 0x0132, // 306
            API_EEPROM_PARAM_ID_ENABLE_GSM_ANTI_THEFT_MESSAGE = 0x0133, // 307
            API_EEPROM_PARAM_ID_ENABLE_GSM_ROBOT_OPERATION_STOP_MESSAGE = 0x0134, // 308
            API_EEPROM_PARAM_ID_ENABLE_GSM_SERVICE_EMAIL = 0x0135, // 309
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_TIME_SAFETY_SENSOR = 0x0136, // 310
            API_EEPROM_PARAM_ID_ENABLE_SLEEP_MODE_IMMEDIATE_ENTER = 0x0137, // 311
            API_EEPROM_PARAM_ID_ENABLE_BUMPER = 0x0138, // 312
            API_EEPROM_PARAM_ID_ENABLE_WIRE = 0x0139, // 313
            /// <summary>
            /// Upper- and lower-case hex digits mean the same to the compiler. After 0x013C no
            /// member has the values 0x013D to 0x013F.
            /// </summary>
            API_EEPROM_PARAM_ID_DISABLE_POWER_STATES_MODE = 0x013a, // 314
            API_EEPROM_PARAM_ID_ENABLE_REAR_BUMPER = 0x013b, // 315
            API_EEPROM_PARAM_ID_MOW_RPM = 0x013c, // 316
            API_EEPROM_PARAM_ID_ENABLE_LIFT_SENSOR = 0x0140, // 320
            API_EEPROM_PARAM_ID_ENABLE_WIRE_SIGNAL_TYPE_LEARN = 0x0141, // 321
            API_EEPROM_PARAM_ID_WIRE_SIGNAL_VALID_AMPLITUDE = 0x0142, // 322
            API_EEPROM_PARAM_ID_ENABE_SCAN_IN_BOTH_DIRECTIONS = 0x0143, // 323
            API_EEPROM_PARAM_ID_FORWARD_MOVEMENT_SPEED = 0x0144, // 324
            API_EEPROM_PARAM_ID_ENABLE_DEBUG_LED = 0x0145, // 325
            API_EEPROM_PARAM_ID_MOW_OVERHEAT_TEMPERATURE = 0x0146, // 326
            API_EEPROM_PARAM_ID_ENABLE_TEST_ALT = 0x0147, // 327
            API_EEPROM_PARAM_ID_FOLLOW_WIRE_AFTER_TURN_TIME = 0x0148, // 328
            /// <summary>
            /// No members have the values 0x0149 to 0x014C, between the previous member and this
            /// one.
            /// </summary>
            API_EEPROM_PARAM_ID_ANTI_THEFT_LOCK_ACTIVATE_TIME = 0x014d, // 333
            API_EEPROM_PARAM_ID_DRIVE_TILT_LEFT_COMPENSATION_INTENSITY = 0x014E,  // 334
            API_EEPROM_PARAM_ID_DRIVE_TILT_RIGHT_COMPENSATION_INTENSITY = 0x014F,  // 335
            API_EEPROM_PARAM_ID_NEAR_WIRE_LINEAR_AMPLITUDE = 0x0150,  // 336
            API_EEPROM_PARAM_ID_EDGE_STATE_FOLLOW_WIRE_NEAR_WIRE_FORCE_ENABLE = 0x0151, // 337 
            API_EEPROM_PARAM_ID_ENABLE_FRONT_WHEEL_ODOMETER = 0x0152, // 338
            /// <summary>
            /// The 0X prefix is equivalent to 0x.
            /// </summary>
            API_EEPROM_PARAM_ID_SCAN_IN_BOTH_DIRECTION_LEG_DISTANCE_MIN = 0X0153, // 339
            API_EEPROM_PARAM_ID_SCAN_ROBOT_RESCUE_END_LEG_DISTANCE_MIN = 0x0154, // 340
            API_EEPROM_PARAM_ID_SCAN_LEG_DISTANCE_SMALL_AREA_COUNT_EDGE_RESCUE = 0x0155, // 341
            /// <summary>
            /// Leading zeros in a hex literal do not change its value, so 0x156 equals 0x0156,
            /// which is 342.
            /// </summary>
            API_EEPROM_PARAM_ID_ROBOT_MODEL_ID = 0x156, // 342
            API_EEPROM_PARAM_ID_CHARGE_VOLTAGE_DETECT_TIME = 0x0157, // 343
            API_EEPROM_PARAM_ID_FINAL_TEST_MAINBOARD_IN_CIRCUIT_TEST_PERFORM = 0x158, // 344
            /// <summary>
            /// No members have the values 0x0159 to 0x015B before this one, or 0x015F to 0x0163
            /// after BATTERY_TYPE.
            /// </summary>
            API_EEPROM_PARAM_ID_EDGE_FOLLOW_WIRE_OFFSET = 0x15C, // 348
            API_EEPROM_PARAM_ID_DRIVE_MOTOR_CURRENT_OFFSET = 0x15D, // 349
            API_EEPROM_PARAM_ID_BATTERY_TYPE = 0x15E, // 350
            API_EEPROM_PARAM_ID_BATTERY_CHARGING_OFF_CURRENT = 0x0164, // 356
            /// <summary>
            /// The no-load current pair is adjacent, with right = left + 1, unlike the drive tilt
            /// compensation pair, which is at 0x014E and 0x014F in the order left, right.
            /// </summary>
            API_EEPROM_PARAM_ID_DRIVE_MOTOR_LEFT_CURRENT_NO_LOAD = 0x0165, // 357
            API_EEPROM_PARAM_ID_DRIVE_MOTOR_RIGHT_CURRENT_NO_LOAD = 0x0166, // 358
            API_EEPROM_PARAM_ID_FRONT_WHEEL_ODOMETER_IDLE = 0X0167, // 359
            API_EEPROM_PARAM_ID_FRONT_WHEEL_ODOMETER_DETECT_FORWARD = 0X0168, // 360
            API_EEPROM_PARAM_ID_MOW_MOTOR_L_OFF_CURRENT = 0x0169, // 361
            API_EEPROM_PARAM_ID_ENABLE_SYSTEM_DISABLE_DEVICE_2 = 0x016A, // 362
            API_EEPROM_PARAM_ID_ENABLE_GSM_ROBOT_OPERATION_START_MESSAGE = 0x016B, // 363
            API_EEPROM_PARAM_ID_WARMING_UP_GSM_ALERT_TIME = 0x016C, // 364
            /// <summary>
            /// The DEVELOPMENT members form two separate runs. Members 1 to 10 are at 0x016D + (n -
            /// 1) and members 11 to 20 are at 0x0185 + (n - 11). So DEVELOPMENT_11 is 0x0185, not
            /// DEVELOPMENT_1 + 10, which is 0x0177 and belongs to the safe-mode flag.
            /// </summary>
            API_EEPROM_PARAM_ID_DEVELOPMENT_1 = 0x016D, // 365
            API_EEPROM_PARAM_ID_DEVELOPMENT_2 = 0x016E, // 366
            API_EEPROM_PARAM_ID_DEVELOPMENT_3 = 0x016F, // 367
            API_EEPROM_PARAM_ID_DEVELOPMENT_4 = 0x0170, // 368
            API_EEPROM_PARAM_ID_DEVELOPMENT_5 = 0x0171, // 369
            API_EEPROM_PARAM_ID_DEVELOPMENT_6 = 0x0172, // 370
            API_EEPROM_PARAM_ID_DEVELOPMENT_7 = 0x0173, // 371
            API_EEPROM_PARAM_ID_DEVELOPMENT_8 = 0x0174, // 372
            API_EEPROM_PARAM_ID_DEVELOPMENT_9 = 0x0175, // 373
            API_EEPROM_PARAM_ID_DEVELOPMENT_10 = 0x0176, // 374
            API_EEPROM_PARAM_ID_ENABLE_ROBOT_BEHAVIOR_SAFE_MODE = 0x0177, // 375
            API_EEPROM_PARAM_ID_WIRE_IN_OUT_COUNT_INVALID_COUNT_MAX = 0x0178, // 376
            API_EEPROM_PARAM_ID_ENABLE_SYSTEM_ECONOMIC_MODE = 0x0179, // 377
            API_EEPROM_PARAM_ID_DEMO_AUTOMATIC_OPERATION_SCAN_TIME = 0x017A, // 378
            API_EEPROM_PARAM_ID_DEMO_CHARGE_TIME = 0x017B, // 379
            /// <summary>
            /// No member has the value 0x017C. The bypass settings with the _1 suffix are at 0x017D
            /// and 0x01E0, while those without it are at 0x01CA to 0x01CC and 0x01DF.
            /// </summary>
            API_EEPROM_PARAM_ID_EDGE_DS_BYPASS_1_TURN_ANGLE = 0x017D, // 381
            API_EEPROM_PARAM_ID_COPROCESSOR_WIRE_SENSORS_MODE = 0x017E, // 382
            API_EEPROM_PARAM_ID_BUMPER_DETECT_TIME = 0x017F, // 383
            /// <summary>
            /// The bumper sensitivities are scattered. Detect 1 is at 0x01EE, undetect 1 at 0x01EF,
            /// detect 2 at 0x01DE and undetect 2 here at 0x0180.
            /// </summary>
            API_EEPROM_PARAM_ID_BUMPER_PRESS_UNDETECT_SENSITIVITY_2 = 0x0180, // 384
            /// <summary>
            /// No member has the value 0x0181.
            /// </summary>
            API_EEPROM_PARAM_ID_FRONT_WHEEL_SLIPPAGE_DETECT_DISTANCE = 0x0182, // 386
            API_EEPROM_PARAM_ID_BUMPER_DETECT_THRESHOLD = 0x0183, // 387
            API_EEPROM_PARAM_ID_BUMPER_UNDETECT_THRESHOLD = 0x0184, // 388
            API_EEPROM_PARAM_ID_DEVELOPMENT_11 = 0x0185, // 389
            API_EEPROM_PARAM_ID_DEVELOPMENT_12 = 0x0186, // 390
            API_EEPROM_PARAM_ID_DEVELOPMENT_13 = 0x0187, // 391
            API_EEPROM_PARAM_ID_DEVELOPMENT_14 = 0x0188, // 392
            API_EEPROM_PARAM_ID_DEVELOPMENT_15 = 0x0189, // 393
            API_EEPROM_PARAM_ID_DEVELOPMENT_16 = 0x018A, // 394
            API_EEPROM_PARAM_ID_DEVELOPMENT_17 = 0x018B, // 395
            API_EEPROM_PARAM_ID_DEVELOPMENT_18 = 0x018C, // 396
            API_EEPROM_PARAM_ID_DEVELOPMENT_19 = 0x018D, // 397
            API_EEPROM_PARAM_ID_DEVELOPMENT_20 = 0x018E, // 398
            /// <summary>
            /// Cycle count uses the three-member MAIN, A, B order. The DS enable, program edge,
            /// cycle time and cycle interval runs use the same order at 0x019B, 0x019E, 0x01A8 and
            /// 0x01AE.
            /// </summary>
            API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_COUNT_ZONE_MAIN = 0x018F, // 399
            API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_COUNT_ZONE_A = 0x0190, // 400
            API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_COUNT_ZONE_B = 0x0191, // 401
            API_EEPROM_PARAM_ID_LIFT_PRESS_DETECT_THRESHOLD_OFFSET = 0x0192, // 402
            API_EEPROM_PARAM_ID_FOLLOW_WIRE_BACKWARD_MAX_DISTANCE = 0x0193, // 403
            API_EEPROM_PARAM_ID_BATTERY_CAPACITY_DS_SEARCH_THRESHOLD = 0x0194,  // 404
            API_EEPROM_PARAM_ID_ONE_TIME_SETUP_STAGE = 0x0195, // 405
            /// <summary>
            /// The subzone passage length for subzone n is 0x0196 + (n - 1). These have no
            /// zone-main member.
            /// </summary>
            API_EEPROM_PARAM_ID_SUBZONE_PASSAGE_LENGTH_ZONE_MAIN_SUBZONE_1 = 0x0196, // 406
            API_EEPROM_PARAM_ID_SUBZONE_PASSAGE_LENGTH_ZONE_MAIN_SUBZONE_2 = 0x0197, // 407
            API_EEPROM_PARAM_ID_SUBZONE_PASSAGE_LENGTH_ZONE_MAIN_SUBZONE_3 = 0x0198, // 408
            API_EEPROM_PARAM_ID_SUBZONE_PASSAGE_LENGTH_ZONE_MAIN_SUBZONE_4 = 0x0199, // 409
            API_EEPROM_PARAM_ID_ON_OFF_9 = 0x019A, // 410
            API_EEPROM_PARAM_ID_ENABLE_DS_ZONE_MAIN = 0x019B, // 411
            API_EEPROM_PARAM_ID_ENABLE_DS_ZONE_A = 0x019C, // 412
            API_EEPROM_PARAM_ID_ENABLE_DS_ZONE_B = 0x019D, // 413
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_EDGE_ZONE_MAIN = 0x019E, // 414
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_EDGE_ZONE_A = 0x019F, // 415
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_EDGE_ZONE_B = 0x01A0, // 416
            /// <summary>
            /// This is a seven-member MAIN, A, B, subzone 1 to 4 run, 0x01A1 to 0x01A7, so subzone
            /// 4 is 0x01A1 + 6.
            /// </summary>
            API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_ZONE_MAIN = 0x01A1, // 417
            API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_ZONE_A = 0x01A2, // 418
            API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_ZONE_B = 0x01A3, // 419
            API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_ZONE_MAIN_SUBZONE_1 = 0x01A4, // 420
            API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_ZONE_MAIN_SUBZONE_2 = 0x01A5, // 421
            API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_ZONE_MAIN_SUBZONE_3 = 0x01A6, // 422
            API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_ZONE_MAIN_SUBZONE_4 = 0x01A7, // 423
            API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_TIME_ZONE_MAIN = 0x01A8, // 424
            API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_TIME_ZONE_A = 0x01A9, // 425
            API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_TIME_ZONE_B = 0x01AA, // 426
            /// <summary>
            /// These two odometer detect members and the slippage flag sit between the cycle time
            /// and cycle interval runs. The forward detect is at 0x0168.
            /// </summary>
            API_EEPROM_PARAM_ID_FRONT_WHEEL_ODOMETER_DETECT_BACKWARD = 0x01AB, // 427
            API_EEPROM_PARAM_ID_FRONT_WHEEL_ODOMETER_DETECT_TURN = 0x01AC, // 428
            API_EEPROM_PARAM_ID_SLIPPAGE_MOVEMENT_DIRECTION_ENABLE = 0x01AD, // 429
            API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_TIME_INTERVAL_ZONE_MAIN = 0x01AE, // 430
            API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_TIME_INTERVAL_ZONE_A = 0x01AF, // 431
            API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_TIME_INTERVAL_ZONE_B = 0x01B0, // 432
            /// <summary>
            /// No members have the values 0x01B1 to 0x01B3. The zone A and B members that follow
            /// come in A, B pairs.
            /// </summary>
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_DISTANCE_ZONE_A = 0x01B4, // 436
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_DISTANCE_ZONE_B = 0x01B5, // 437
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_TANGENT_DISTANCE_ZONE_A = 0x01B6, // 438
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_TANGENT_DISTANCE_ZONE_B = 0x01B7, // 439
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_ZONE_A = 0x01B8, // 440
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_ZONE_B = 0x01B9, // 441
            /// <summary>
            /// The area and intensity runs are seven-member blocks placed back to back, so
            /// intensity = area + 7. For subzone 3 that is 0x01BF + 7 = 0x01C6.
            /// </summary>
            API_EEPROM_PARAM_ID_AREA_ZONE_MAIN = 0x01BA, // 442
            API_EEPROM_PARAM_ID_AREA_ZONE_A = 0x01BB, // 443
            API_EEPROM_PARAM_ID_AREA_ZONE_B = 0x01BC, // 444
            API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_1 = 0x01BD, // 445
            API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_2 = 0x01BE, // 446
            API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_3 = 0x01BF, // 447
            API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_4 = 0x01C0, // 448
            API_EEPROM_PARAM_ID_PROGRAM_INTENSITY_ZONE_MAIN = 0x01C1, // 449
            API_EEPROM_PARAM_ID_PROGRAM_INTENSITY_ZONE_A = 0x01C2, // 450
            API_EEPROM_PARAM_ID_PROGRAM_INTENSITY_ZONE_B = 0x01C3, // 451
            API_EEPROM_PARAM_ID_PROGRAM_INTENSITY_ZONE_MAIN_SUBZONE_1 = 0x01C4, // 452
            API_EEPROM_PARAM_ID_PROGRAM_INTENSITY_ZONE_MAIN_SUBZONE_2 = 0x01C5, // 453
            API_EEPROM_PARAM_ID_PROGRAM_INTENSITY_ZONE_MAIN_SUBZONE_3 = 0x01C6, // 454
            API_EEPROM_PARAM_ID_PROGRAM_INTENSITY_ZONE_MAIN_SUBZONE_4 = 0x01C7, // 455
            API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_DAY = 0x01C8, // 456
            API_EEPROM_PARAM_ID_AREA_FORMAT = 0x01C9, // 457
            API_EEPROM_PARAM_ID_EDGE_DS_BYPASS_TURN_ANGLE = 0x01CA, // 458
            API_EEPROM_PARAM_ID_EDGE_DS_BYPASS_CURVE_RADIUS = 0X01CB, // 459
            API_EEPROM_PARAM_ID_EDGE_DS_BYPASS_BACKWARD_DISTANCE_MIN = 0x01CC, // 460
            /// <summary>
            /// No members have the values 0x01CE to 0x01D2, so the next member is 0x01D3.
            /// </summary>
            API_EEPROM_PARAM_ID_BATTERY_CAPACITY_MAX = 0x01CD, // 461
            API_EEPROM_PARAM_ID_ACCELEROMETER_CALIBRATION_HORIZONTAL_ANGLE = 0x01d3, // 467
            API_EEPROM_PARAM_ID_ACCELEROMETER_CALIBRATION_VERTICAL_ANGLE = 0x01d4, // 468
            API_EEPROM_PARAM_ID_ON_OFF_8 = 0x01d5, // 469
            API_EEPROM_PARAM_ID_FOLLOW_WIRE_BACKWARD_SPEED = 0x01d6, // 470 
            /// <summary>
            /// The backward PID factors P, P2 and D are consecutive, 0x01D7 to 0x01D9.
            /// </summary>
            API_EEPROM_PARAM_ID_FOLLOW_WIRE_BACKWARD_PID_P_FACTOR = 0x01d7, // 471 
            API_EEPROM_PARAM_ID_FOLLOW_WIRE_BACKWARD_PID_P2_FACTOR = 0x01d8, // 472 
            API_EEPROM_PARAM_ID_FOLLOW_WIRE_BACKWARD_PID_D_FACTOR = 0x01d9, // 473 
            /// <summary>
            /// The far and close BLE thresholds are adjacent. The BLE RSSI wire acquisition
            /// threshold is far away at 0x000A, and the RSSI learn settings are at 0x01F1 to
            /// 0x01F3.
            /// </summary>
            API_EEPROM_PARAM_ID_DS_DETECTION_BLE_FAR_THR = 0x01DA, // 474
            API_EEPROM_PARAM_ID_DS_DETECTION_BLE_CLOSE_THRESHOLD = 0x01DB, // 475 
            API_EEPROM_PARAM_ID_FOLLOW_WIRE_ON_WIRE_CONTROL_RLD_MAX = 0x01DC, // 476 
            API_EEPROM_PARAM_ID_BLUETOOTH_OPERATION_MODE_DEFAULT_SET = 0x01DD, // 477
            API_EEPROM_PARAM_ID_BUMPER_PRESS_DETECT_SENSITIVITY_2 = 0x01de, // 478
            API_EEPROM_PARAM_ID_EDGE_DS_BYPASS_MOVEMENT_DISTANCE = 0x01DF, // 479
            API_EEPROM_PARAM_ID_EDGE_DS_BYPASS_1_CURVE_RADIUS = 0x01E0, // 480
            API_EEPROM_PARAM_ID_WIRE_RIGHT_GAIN_OFFSET = 0x01E1, // 481
            /// <summary>
            /// These left and right pairs are adjacent, with right = left + 1. So are the
            /// thermistor pair at 0x01E5 and 0x01E6 and the backward turn time pair at 0x01EB and
            /// 0x01EC.
            /// </summary>
            API_EEPROM_PARAM_ID_MOW_MOTOR_LEFT_DIRECTION = 0x01E2, // 482 
            API_EEPROM_PARAM_ID_MOW_MOTOR_RIGHT_DIRECTION = 0x01E3, // 483
            API_EEPROM_PARAM_ID_MOW_TIME_TOTAL = 0x01E4, // 484
            API_EEPROM_PARAM_ID_ENABLE_MOW_MOTOR_THERMISTOR_LEFT = 0x01E5, // 485 
            API_EEPROM_PARAM_ID_ENABLE_MOW_MOTOR_THERMISTOR_RIGHT = 0X01E6, // 486 
            API_EEPROM_PARAM_ID_ACCELEROMETER_CALIBRATION_TEMPERATURE = 0x01E7, // 487
            API_EEPROM_PARAM_ID_ROBOT_BRAND_ID = 0x01E8, // 488 
            API_EEPROM_PARAM_ID_SLOPE_DETECT_THRESHOLD = 0x01E9, // 489
            API_EEPROM_PARAM_ID_DRIVE_TILT_COMPENSATION_TILT_ANGLE_MIN = 0x01EA, // 490
            API_EEPROM_PARAM_ID_FOLLOW_ON_WIRE_BACKWARD_TURN_LEFT_TIME = 0x01EB, // 491
            API_EEPROM_PARAM_ID_FOLLOW_ON_WIRE_BACKWARD_TURN_RIGHT_TIME = 0x01EC, // 492
            API_EEPROM_PARAM_ID_FOLLOW_WIRE_BACKWARD_ALWAYS = 0x01ED, // 493
            API_EEPROM_PARAM_ID_BUMPER_PRESS_DETECT_SENSITIVITY_1 = 0x01ee, // 494
            API_EEPROM_PARAM_ID_BUMPER_PRESS_UNDETECT_SENSITIVITY_1 = 0x01ef, // 495
            API_EEPROM_PARAM_ID_ACCELEROMETER_TEMPERATURE_COMPENSATION_INTENSITY = 0x01F0, // 496
            API_EEPROM_PARAM_ID_DS_DETECT_BLUETOOTH_RSSI_LEARN_THRESHOLD = 0x01F1, // 497
            API_EEPROM_PARAM_ID_ENABLE_DS_DETECT_BLUETOOTH_RSSI_LEARN = 0x01f2, // 498
            API_EEPROM_PARAM_ID_DS_DETECT_BLUETOOTH_RSSI_OFFSET = 0x01F3, // 499
            API_EEPROM_PARAM_ID_DISABLE_MONITOR = 0x01F4, // 500
            API_EEPROM_PARAM_ID_STOP_BUTTON_FILTER = 0x01F5, // 501
            API_EEPROM_PARAM_ID_FOLLOW_ON_WIRE_DISTANCE_BEFORE_BD_RESTART = 0x01F6, // 502
            API_EEPROM_PARAM_ID_DS_DETECT_BLUETOOTH_RSSI_REQUIRED_DISTANCE = 0x01F7, // 503
            API_EEPROM_PARAM_ID_FOLLOW_ON_WIRE_MIN_DISTANCE_AFTER_DS_BYPASS = 0x01F8, // 504
            API_EEPROM_PARAM_ID_DS_PAIRING_COMPLETE_EEPROM = 0X01F9, // 505
            API_EEPROM_PARAM_ID_DS_SIGNAL_DETECT_BWD_MOVEMENT_DISTANCE = 0x01fa, // 506
            API_EEPROM_PARAM_ID_FOLLOW_WIRE_BACKWARD_TURN_PERFORM_COUNTER_MAX = 0x01fb, // 507
            API_EEPROM_PARAM_ID_SYSTEM_RESET_SYSTEM_SWITCH = 0X01FC, // 508
            API_EEPROM_PARAM_ID_TIME_DATE_SET_FORCE = 0X01FD, // 509
            /// <summary>
            /// 0x01FE, which is 510, is the highest real identifier.
            /// </summary>
            API_EEPROM_PARAM_ID_FOLLOW_NEAR_WIRE_TRACK_ACQ_MAX_RLD = 0X01FE, // 510
            /// <summary>
            /// Having no explicit value, this member takes 0x01FE + 1, which is 0x01FF (511). That
            /// makes it one past the highest identifier and larger than the number of named
            /// identifiers, because of the unassigned values. A new setting must be inserted before
            /// it, so that it stays one past the largest identifier.
            /// </summary>
            API_EEPROM_PARAM_ID_NUMBER
        };
    }
}
