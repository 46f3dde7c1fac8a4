/*
 * Builds the catalog of commands the RK robot API offers, as a tree of ApiMessageCommandType
 * entries. Each entry pairs a name with a numeric id and may carry response field names, parameter
 * descriptors with their ranges, and child commands. Bit and Miscellaneous are the two entries
 * that use child commands. The finished tree is stored in the static ApiMessages field and also
 * returned, so the field and the caller hold the same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using static Server.GlobalVariables;
using Newtonsoft.Json.Linq;

namespace Server
{
    public partial class RkAPI : RobotAPI
    {


        /// <summary>
        /// Every call builds a new tree and rebinds ApiMessages to it. Lists returned by earlier
        /// calls stay as they were. Ids come from enum GetHashCode, which for an int-backed enum
        /// returns the member's own value, so an entry's id equals its enum value. Names come from
        /// ToString, so renaming an enum member changes the command name that lookups by name see.
        /// </summary>
        public override List<ApiMessageCommandType> Build_api_messages()
        {
            // For List and Bitmap parameters, Enum.GetNames and Enum.GetValues both sort members
            // by value, so position i of the name list matches position i of the value list. For
            // example, an enum {b=2, a=1} gives names [a, b] and values [1, 2]. The three trailing
            // numbers map in order to min_value, safety_overlay_size_byte and max_value, as the
            // calls that mix named and positional arguments show. So "254, 0, 255" means min 254,
            // overlay 0, max 255, and Factory_default's "0, 1, 5" means min 0, overlay 1, max 5.
            ApiMessages = new List<ApiMessageCommandType>(new ApiMessageCommandType[] {
                new ApiMessageCommandType(RkAPI.ApiMessageId.A2d.ToString(), RkAPI.ApiMessageId.A2d.GetHashCode(),new List<string>(Enum.GetNames(typeof(RkAPI.A2dIndex))) ),
                new ApiMessageCommandType(RkAPI.ApiMessageId.Telemetry.ToString(), RkAPI.ApiMessageId.Telemetry.GetHashCode(),new List<string>(Enum.GetNames(typeof(RkAPI.TelemetryIndex))) ),

                new ApiMessageCommandType(RkAPI.ApiMessageId.Eeprom_param_get.ToString(), RkAPI.ApiMessageId.Eeprom_param_get.GetHashCode(),null,
                  new List<ApiMessageParameterType>(new ApiMessageParameterType[] {
                     new ApiMessageParameterType("EEPROM_Parameter_ID",ApiMessageParameterType.ParameterType.Short,ApiMessageParameterType.ParameterOptions.List,new List<string>(Enum.GetNames(typeof(EepromParameterId))),new List<int>(Enum.GetValues(typeof(EepromParameterId)).Cast<int>())),
                     new ApiMessageParameterType("EEPROM_Parameter_ID_Type",ApiMessageParameterType.ParameterType.Byte,ApiMessageParameterType.ParameterOptions.Value,null, null, 254, 0, 255),
                  })),
                new ApiMessageCommandType(RkAPI.ApiMessageId.Eeprom_param_set.ToString(), RkAPI.ApiMessageId.Eeprom_param_set.GetHashCode(),null,
                  new List<ApiMessageParameterType>(new ApiMessageParameterType[] {
                     new ApiMessageParameterType("EEPROM_Parameter_ID",ApiMessageParameterType.ParameterType.Short,ApiMessageParameterType.ParameterOptions.List,new List<string>(Enum.GetNames(typeof(EepromParameterId))),new List<int>(Enum.GetValues(typeof(EepromParameterId)).Cast<int>())),
                     new ApiMessageParameterType("EEPROM_Parameter_ID_Type",ApiMessageParameterType.ParameterType.Byte,ApiMessageParameterType.ParameterOptions.Value,null, null, 254, 0, 255),
                     new ApiMessageParameterType("Value",ApiMessageParameterType.ParameterType.Long,ApiMessageParameterType.ParameterOptions.Value,null, null, 254, 0, long.MaxValue),
                  })),
                new ApiMessageCommandType(
                    RkAPI.ApiMessageId.Bit.ToString(),
                    RkAPI.ApiMessageId.Bit.GetHashCode(),
                    null,
                     null,
                     new List<ApiMessageCommandType>(new ApiMessageCommandType[] {
                        new ApiMessageCommandType(
                            RkAPI.BitType.normal.ToString(),
                            RkAPI.BitType.normal.GetHashCode(),
                            null,
                            null,
                            get_bit_command()
                        ),
                        new ApiMessageCommandType(
                            RkAPI.BitType.failure.ToString(),
                            RkAPI.BitType.failure.GetHashCode(),
                            null,
                            new List<ApiMessageParameterType>()
                            {
                                new ApiMessageParameterType(
                                    "failure_test",
                                    ApiMessageParameterType.ParameterType.Byte,
                                    ApiMessageParameterType.ParameterOptions.List,
                                    new List<string>(Enum.GetNames(typeof(BitFailureType))),
                                    new List<int>(Enum.GetValues(typeof(BitFailureType)).Cast<int>())
                                )
                            }
                        )
                    })
                ),
                new ApiMessageCommandType(
                    RkAPI.ApiMessageId.Dummy.ToString(),
                    RkAPI.ApiMessageId.Dummy.GetHashCode(),
                    null,
                     null
                ),
                new ApiMessageCommandType(
                    RkAPI.ApiMessageId.Factory_default.ToString(),
                    RkAPI.ApiMessageId.Factory_default.GetHashCode(),
                    null,
                    new List<ApiMessageParameterType>(){
                        new ApiMessageParameterType(
                            ApiMessageParameterType.ParameterName.Factory_default.ToString(),
                            ApiMessageParameterType.ParameterType.Byte,
                            ApiMessageParameterType.ParameterOptions.List,
                            new List<string>(Enum.GetNames(typeof(RobotAPI.FactoryDefaultType))),
                            new List<int>(Enum.GetValues(typeof(RobotAPI.FactoryDefaultType)).Cast<int>()),
                            0,
                            1,
                            5
                        )
                    }
                ),
                new ApiMessageCommandType(
                    RkAPI.ApiMessageId.Fake_button_press.ToString(),
                    RkAPI.ApiMessageId.Fake_button_press.GetHashCode(),
                    null,
                    new List<ApiMessageParameterType>(){
                        new ApiMessageParameterType(
                            ApiMessageParameterType.ParameterName.Fake_Robot_Button_Press.ToString(),
                            ApiMessageParameterType.ParameterType.Byte,
                            ApiMessageParameterType.ParameterOptions.List,
                            new List<string>(Enum.GetNames(typeof(FakeButtonPressType))),
                            new List<int>(Enum.GetValues(typeof(FakeButtonPressType)).Cast<int>()),
                            min_value :0,
                            safety_overlay_size_byte:0,
                            max_value :4
                        ),
                        new ApiMessageParameterType(
                            ApiMessageParameterType.ParameterName.Menu_place_id_type.ToString(),
                            ApiMessageParameterType.ParameterType.Byte,
                            ApiMessageParameterType.ParameterOptions.Value,
                            null,
                            null,
                            min_value :255,
                            safety_overlay_size_byte:254,
                            max_value :255
                        ),
                        new ApiMessageParameterType(
                            ApiMessageParameterType.ParameterName.Menu_place_id.ToString(),
                            ApiMessageParameterType.ParameterType.Short ,
                            ApiMessageParameterType.ParameterOptions.Value,
                            null,
                            null,
                            min_value :32767,
                            safety_overlay_size_byte:254,
                            max_value :32767
                        )
                   }
                ),


                new ApiMessageCommandType(
                    RkAPI.ApiMessageId.Eeprom_param_get_default.ToString(),
                    RkAPI.ApiMessageId.Eeprom_param_get_default.GetHashCode(),
                    null,
                    new List<ApiMessageParameterType>(){
                        new ApiMessageParameterType(ApiMessageParameterType.ParameterName.EEPROM_Parameter_ID.ToString(),
                            ApiMessageParameterType.ParameterType.Short,
                            ApiMessageParameterType.ParameterOptions.List,
                            new List<string>(Enum.GetNames(typeof(RkAPI.EepromParameterId))),
                            new List<int>(Enum.GetValues(typeof(RkAPI.EepromParameterId)).Cast<int>())
                        ),
                        new ApiMessageParameterType(ApiMessageParameterType.ParameterName.EEPROM_Parameter_ID_type.ToString(),
                            ApiMessageParameterType.ParameterType.Byte,
                            ApiMessageParameterType.ParameterOptions.Value,
                            null,
                            null,
                            254,
                            safety_overlay_size_byte:254,
                            255
                        )
                    }
                ),



                new ApiMessageCommandType(
                    RkAPI.ApiMessageId.Robot_configuration.ToString(),
                    RkAPI.ApiMessageId.Robot_configuration.GetHashCode(),
                    new List<string>(Enum.GetNames(typeof(RobotconfigurationIndex))),
                    new List<ApiMessageParameterType>()
                ),


                new ApiMessageCommandType(
                    RkAPI.ApiMessageId.Sleep.ToString(),
                    RkAPI.ApiMessageId.Sleep.GetHashCode(),
                    null,
                    new List<ApiMessageParameterType>(){
                        new ApiMessageParameterType(
                            ApiMessageParameterType.ParameterName.Slepp_type.ToString(),
                            ApiMessageParameterType.ParameterType.Short,
                            ApiMessageParameterType.ParameterOptions.List,
                            new List<string>(Enum.GetNames(typeof(SleepType))),
                            new List<int>(Enum.GetValues(typeof(SleepType)).Cast<int>()))
                    }
                ),

                new ApiMessageCommandType(
                    RkAPI.ApiMessageId.Reset.ToString(),
                    RkAPI.ApiMessageId.Reset.GetHashCode(),
                    null,
                    null
                ),

                new ApiMessageCommandType(
                    RkAPI.ApiMessageId.Charge_prepare.ToString(),
                    RkAPI.ApiMessageId.Charge_prepare.GetHashCode(),
                    null,
                     null
                ),
                new ApiMessageCommandType(
                    RkAPI.ApiMessageId.Charge_exit.ToString(),
                    RkAPI.ApiMessageId.Charge_exit.GetHashCode(),
                    null,
                     new List<ApiMessageParameterType>()
                    {
                        new ApiMessageParameterType(
                            ApiMessageParameterType.ParameterName.Charge_postpone_time_type_menu_in_second.ToString(),
                            ApiMessageParameterType.ParameterType.Byte,
                            ApiMessageParameterType.ParameterOptions.Value,
                            null, null, 0, 0, 255
                        ),
                        new ApiMessageParameterType(
                            ApiMessageParameterType.ParameterName.Charge_postpone_time_type_volt_in_second.ToString(),
                            ApiMessageParameterType.ParameterType.Byte,
                            ApiMessageParameterType.ParameterOptions.Value,
                            null, null, 0, 0, 255
                        ),
                    }
                ),
                new ApiMessageCommandType(RkAPI.ApiMessageId.Final_test_enable.ToString(), RkAPI.ApiMessageId.Final_test_enable.GetHashCode(),null,null ),
                new ApiMessageCommandType(RkAPI.ApiMessageId.Mow_motor.ToString(), RkAPI.ApiMessageId.Mow_motor.GetHashCode(),null,
                    new List<ApiMessageParameterType>(){

                       new ApiMessageParameterType(ApiMessageParameterType.ParameterName.Working_Time.ToString() ,ApiMessageParameterType.ParameterType.Short,ApiMessageParameterType.ParameterOptions.Value, null, null, min_value:0, safety_overlay_size_byte:0, max_value:32767),
                        new ApiMessageParameterType(ApiMessageParameterType.ParameterName.Left_PWM.ToString(),ApiMessageParameterType.ParameterType.Byte,ApiMessageParameterType.ParameterOptions.Value, null, null, min_value:0, safety_overlay_size_byte:0, max_value:99),
                        new ApiMessageParameterType(ApiMessageParameterType.ParameterName.Right_PWM.ToString(),ApiMessageParameterType.ParameterType.Byte,ApiMessageParameterType.ParameterOptions.Value, null, null, min_value:0, safety_overlay_size_byte:0, max_value:99)


                        }),

                new ApiMessageCommandType(RkAPI.ApiMessageId.drive_motor.ToString(), RkAPI.ApiMessageId.drive_motor.GetHashCode(),null,
                     new List<ApiMessageParameterType>(){

                        new ApiMessageParameterType(ApiMessageParameterType.ParameterName.Left_Drive_Direction.ToString(),ApiMessageParameterType.ParameterType.Short,ApiMessageParameterType.ParameterOptions.Value,null, null,min_value:0,safety_overlay_size_byte:2,max_value:2),
                        new ApiMessageParameterType(ApiMessageParameterType.ParameterName.Left_PWM.ToString(),ApiMessageParameterType.ParameterType.Byte,ApiMessageParameterType.ParameterOptions.Value, null, null,min_value:0, safety_overlay_size_byte:0, max_value:99),
                        new ApiMessageParameterType(ApiMessageParameterType.ParameterName.Right_drive_direction.ToString(),ApiMessageParameterType.ParameterType.Byte,ApiMessageParameterType.ParameterOptions.Value, null, null,min_value:0,safety_overlay_size_byte:2,max_value:2),
                        new ApiMessageParameterType(ApiMessageParameterType.ParameterName.Right_PWM.ToString(),ApiMessageParameterType.ParameterType.Byte,ApiMessageParameterType.ParameterOptions.Value, null, null, min_value:0, safety_overlay_size_byte:0, max_value:99),
                        }),
                new ApiMessageCommandType(
                    RkAPI.ApiMessageId.Miscellaneous.ToString(),
                    RkAPI.ApiMessageId.Miscellaneous.GetHashCode(),
                    new List<string>(Enum.GetNames(typeof(MiscellaneousType))),
                    null,
                    new List<ApiMessageCommandType>(){
                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.Vb_on_off.ToString(),
                            RkAPI.MiscellaneousType.Vb_on_off.GetHashCode(),
                             null,
                            new List<ApiMessageParameterType>()
                             {
                                new ApiMessageParameterType(
                                    ApiMessageParameterType.ParameterName.On_off.ToString(),
                                    ApiMessageParameterType.ParameterType.Byte,
                                    ApiMessageParameterType.ParameterOptions.Value,
                                    null,
                                    null,
                                    min_value :0,
                                    safety_overlay_size_byte:0,
                                    max_value :1
                                )
                             }
                        ),
                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.Ds_near_by.ToString(),
                            RkAPI.MiscellaneousType.Ds_near_by.GetHashCode()
                        ),
                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.eeprom_param_id_number.ToString(),
                            RkAPI.MiscellaneousType.eeprom_param_id_number.GetHashCode(),
                            new List<string>(Enum.GetNames(typeof(EepromParamIdNumberIndex)))
                        ),
                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.drive_configuration.ToString(),
                            RkAPI.MiscellaneousType.drive_configuration.GetHashCode(),
                            new List<string>(Enum.GetNames(typeof(MiscellaneousDriveConfigurationIndex)))
                        ),
                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.zone_remove.ToString(),
                            RkAPI.MiscellaneousType.zone_remove.GetHashCode(),
                             new List<string>(Enum.GetNames(typeof(MiscellaneousZonesInformationIndex))),
                            new List<ApiMessageParameterType>()
                             {
                                new ApiMessageParameterType(
                                    ApiMessageParameterType.ParameterName.Zone_remove.ToString(),
                                    ApiMessageParameterType.ParameterType.Byte,
                                    ApiMessageParameterType.ParameterOptions.Value,
                                    new List<string>(Enum.GetNames(typeof(Zones))),
                                    new List<int>(Enum.GetValues(typeof(Zones)).Cast<int>()),
                                    min_value :0,
                                    safety_overlay_size_byte:0,
                                    max_value:255
                                )
                             }
                        ),
                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.robot_state.ToString(),
                            RkAPI.MiscellaneousType.robot_state.GetHashCode()
                        ),
                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.anti_theft_lock_deactivate.ToString(),
                            RkAPI.MiscellaneousType.anti_theft_lock_deactivate.GetHashCode()
                        ),
                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.weekly_program.ToString(),
                            RkAPI.MiscellaneousType.weekly_program.GetHashCode(),
                            new List<string>(Enum.GetNames(typeof(MiscellaneousWeeklyProgramIndex)))
                        ),
                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.user_message_clear.ToString(),
                            RkAPI.MiscellaneousType.user_message_clear.GetHashCode()
                        ),


                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.bluetooth_mainboard_serial_number.ToString(),
                            RkAPI.MiscellaneousType.bluetooth_mainboard_serial_number.GetHashCode(),
                            new List<string>(Enum.GetNames(typeof(MiscellaneousBluetoothRobotMainboardSerialNumberIndex))),
                            new List<ApiMessageParameterType>()
                             {
                                new ApiMessageParameterType(
                                    ApiMessageParameterType.ParameterName.Time_in_250ms_resolution_the_robot_will_delay_the_response.ToString(),
                                    ApiMessageParameterType.ParameterType.Byte,
                                    ApiMessageParameterType.ParameterOptions.Value,null, null, min_value :0, safety_overlay_size_byte:0, max_value:255
                                    )
                             }
                        ),


                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.bluetooth_device_name.ToString(),
                            RkAPI.MiscellaneousType.bluetooth_device_name.GetHashCode(),
                            new List<string>(Enum.GetNames(typeof(MiscellaneousBluetoothDeviceNameIndex))),
                            new List<ApiMessageParameterType>()
                             {
                                new ApiMessageParameterType(
                                    ApiMessageParameterType.ParameterName.Time_in_250ms_resolution_the_robot_will_delay_the_response.ToString(),
                                    ApiMessageParameterType.ParameterType.Byte,
                                    ApiMessageParameterType.ParameterOptions.Value,null, null, min_value :0, safety_overlay_size_byte:0, max_value:255
                                    )
                             }
                        ),


                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.bluetooth_test.ToString(),
                            RkAPI.MiscellaneousType.bluetooth_test.GetHashCode(),
                            new List<string>(Enum.GetNames(typeof(MiscellaneousBluetoothTestIndex)))
                        ),

                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.zones_information.ToString(),
                            RkAPI.MiscellaneousType.zones_information.GetHashCode(),
                            new List<string>(Enum.GetNames(typeof(MiscellaneousZonesInformationIndex)))
                        ),

                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.marker_information.ToString(),
                            RkAPI.MiscellaneousType.marker_information.GetHashCode(),
                             null,
                            new List<ApiMessageParameterType>()
                             {
                                new ApiMessageParameterType(
                                    ApiMessageParameterType.ParameterName.Marker_id.ToString(),
                                    ApiMessageParameterType.ParameterType.Byte,
                                    ApiMessageParameterType.ParameterOptions.Value,
                                    new List<string>(Enum.GetNames(typeof(MiscellaneousMarkerInformationIndex))),
                                    new List<int>(Enum.GetValues(typeof(MiscellaneousMarkerInformationIndex)).Cast<int>()),
                                    min_value :0,
                                    safety_overlay_size_byte:0,
                                    max_value:255
                                )
                             }
                        ),
                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.bluetooth_final_test.ToString(),
                            RkAPI.MiscellaneousType.bluetooth_final_test.GetHashCode(),
                            null,
                            new List<ApiMessageParameterType>()
                            {
                                new ApiMessageParameterType(
                                    ApiMessageParameterType.ParameterName.Time_in_250ms_resolution_the_robot_will_delay_the_response.ToString(),
                                    ApiMessageParameterType.ParameterType.Byte,
                                    ApiMessageParameterType.ParameterOptions.Value,null, null, min_value :0, safety_overlay_size_byte:0, max_value:255
                                )
                            }
                        ),

                          new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.menu_main_menu_display.ToString(),
                            RkAPI.MiscellaneousType.menu_main_menu_display.GetHashCode()
                        ),

                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.bluetooth_robot_device_info.ToString(),
                            RkAPI.MiscellaneousType.bluetooth_robot_device_info.GetHashCode(),
                            null,
                            new List<ApiMessageParameterType>()
                            {
                                new ApiMessageParameterType(
                                    ApiMessageParameterType.ParameterName.Time_in_250ms_resolution_the_robot_will_delay_the_response.ToString(),
                                    ApiMessageParameterType.ParameterType.Byte,
                                    ApiMessageParameterType.ParameterOptions.Value,null, null, min_value :0, safety_overlay_size_byte:0, max_value:255
                                )
                            }
                        ),

                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.bluetooth_robot_mac_address.ToString(),
                            RkAPI.MiscellaneousType.bluetooth_robot_mac_address.GetHashCode()
                        ),

                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.connector_communication_keep_alive.ToString(),
                            RkAPI.MiscellaneousType.connector_communication_keep_alive.GetHashCode()
                        ),

                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.eeprom_params_check_default.ToString(),
                            RkAPI.MiscellaneousType.eeprom_params_check_default.GetHashCode(),
                            null,
                             new List<ApiMessageParameterType>()
                             {
                                new ApiMessageParameterType(
                                    ApiMessageParameterType.ParameterName.Eeprom_parameter_fixed_id_to_start.ToString(),
                                    ApiMessageParameterType.ParameterType.Short,
                                    ApiMessageParameterType.ParameterOptions.Value,
                                    null,
                                    null,
                                    min_value :0,
                                    safety_overlay_size_byte:0,
                                    max_value :32767
                                ),
                                new ApiMessageParameterType(
                                    ApiMessageParameterType.ParameterName.Eeprom_parameter_fixed_id_to_end.ToString(),
                                    ApiMessageParameterType.ParameterType.Short,
                                    ApiMessageParameterType.ParameterOptions.Value,
                                    null,
                                    null,
                                    min_value :0,
                                    safety_overlay_size_byte:0,
                                    max_value :32767
                                )
                             }
                        ),

                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.charge_disable.ToString(),
                            RkAPI.MiscellaneousType.charge_disable.GetHashCode(),
                            null,
                             new List<ApiMessageParameterType>()
                             {
                                new ApiMessageParameterType(
                                    ApiMessageParameterType.ParameterName.On_off.ToString(),
                                    ApiMessageParameterType.ParameterType.Byte,
                                    ApiMessageParameterType.ParameterOptions.Value,
                                    null,
                                    null,
                                    min_value :0,
                                    safety_overlay_size_byte:0,
                                    max_value :255
                                )
                             }
                        ),

                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.rom_memory_partition_crc.ToString(),
                            RkAPI.MiscellaneousType.rom_memory_partition_crc.GetHashCode(),
                            new List<string>(Enum.GetNames(typeof(MiscellaneousRomMemoryPartitionCrcIndex))),
                            new List<ApiMessageParameterType>()
                             {
                                new ApiMessageParameterType(
                                    ApiMessageParameterType.ParameterName.Memory_partition_index.ToString(),
                                    ApiMessageParameterType.ParameterType.Short,
                                    ApiMessageParameterType.ParameterOptions.Value,
                                    null,
                                    null,
                                    min_value :0,
                                    safety_overlay_size_byte:0,
                                    max_value :32767
                                ),
                                new ApiMessageParameterType(
                                    ApiMessageParameterType.ParameterName.Eeprom_parameter_fixed_id_to_end.ToString(),
                                    ApiMessageParameterType.ParameterType.Byte,
                                    ApiMessageParameterType.ParameterOptions.Value,
                                    null,
                                    null,
                                    min_value :0,
                                    safety_overlay_size_byte:0,
                                    max_value :1
                                )
                             }
                        ),

                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.menu_place_id_get.ToString(),
                            RkAPI.MiscellaneousType.menu_place_id_get.GetHashCode()
                        ),


                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.inactive_time_set.ToString(),
                            RkAPI.MiscellaneousType.inactive_time_set.GetHashCode(),
                            null,
                            new List<ApiMessageParameterType>()
                             {
                                 new ApiMessageParameterType(
                                    RkAPI.MiscellaneousInactiveTimeSetParameters.Inactive_day_bitmap.ToString(),
                                    ApiMessageParameterType.ParameterType.Byte,
                                    ApiMessageParameterType.ParameterOptions.Bitmap,
                                    new List<string>(Enum.GetNames(typeof(Days))),
                                    new List<int>(Enum.GetValues(typeof(Days)).Cast<int>())
                                ),
                                 new ApiMessageParameterType(
                                    RkAPI.MiscellaneousInactiveTimeSetParameters.Inactive_hour_enable_slot_1.ToString(),
                                    ApiMessageParameterType.ParameterType.Byte,
                                    ApiMessageParameterType.ParameterOptions.Bool
                                ),
                                new ApiMessageParameterType(
                                    RkAPI.MiscellaneousInactiveTimeSetParameters.Inactive_hour_from_slot_1.ToString(),
                                    ApiMessageParameterType.ParameterType.Short,
                                    ApiMessageParameterType.ParameterOptions.TimeSpan
                                ),
                                new ApiMessageParameterType(
                                    RkAPI.MiscellaneousInactiveTimeSetParameters.Inactive_hour_to_slot_1.ToString(),
                                    ApiMessageParameterType.ParameterType.Short,
                                    ApiMessageParameterType.ParameterOptions.TimeSpan
                                ),
                                 new ApiMessageParameterType(
                                    RkAPI.MiscellaneousInactiveTimeSetParameters.Inactive_hour_enable_slot_2.ToString(),
                                    ApiMessageParameterType.ParameterType.Byte,
                                    ApiMessageParameterType.ParameterOptions.Bool
                                ),
                                new ApiMessageParameterType(
                                    RkAPI.MiscellaneousInactiveTimeSetParameters.Inactive_hour_from_slot_2.ToString(),
                                    ApiMessageParameterType.ParameterType.Short,
                                    ApiMessageParameterType.ParameterOptions.TimeSpan
                                ),
                                new ApiMessageParameterType(
                                    RkAPI.MiscellaneousInactiveTimeSetParameters.Inactive_hour_to_slot_2.ToString(),
                                    ApiMessageParameterType.ParameterType.Short,
                                    ApiMessageParameterType.ParameterOptions.TimeSpan
                                ),
                             }
                        ),

                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.inactive_time_set_default.ToString(),
                            RkAPI.MiscellaneousType.inactive_time_set_default.GetHashCode(),
                            null,
                             new List<ApiMessageParameterType>()
                             {
                                new ApiMessageParameterType(
                                    ApiMessageParameterType.ParameterName.Inactive_Time_default.ToString(),
                                    ApiMessageParameterType.ParameterType.Byte,
                                    ApiMessageParameterType.ParameterOptions.List,
                                    new List<string>(Enum.GetNames(typeof(MiscellaneousInactiveTimeSetDefaultParameters))),
                                    new List<int>(Enum.GetValues(typeof(MiscellaneousInactiveTimeSetDefaultParameters)).Cast<int>()),
                                    min_value :0,
                                    safety_overlay_size_byte:0,
                                    max_value:255
                                )
                             }
                        ),

                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.charge_test.ToString(),
                            RkAPI.MiscellaneousType.charge_test.GetHashCode()
                        ),

                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.bumper_fake_event.ToString(),
                            RkAPI.MiscellaneousType.bumper_fake_event.GetHashCode(),
                            null,
                            new List<ApiMessageParameterType>()
                            {
                                new ApiMessageParameterType(
                                    ApiMessageParameterType.ParameterName.Bumper_fake_event.ToString(),
                                    ApiMessageParameterType.ParameterType.Byte,
                                    ApiMessageParameterType.ParameterOptions.List,
                                    new List<string>(Enum.GetNames(typeof(MiscellaneousBumperFakeEventParameters))),
                                    new List<int>(Enum.GetValues(typeof(MiscellaneousBumperFakeEventParameters)).Cast<int>()),
                                    min_value :0,
                                    safety_overlay_size_byte:0,
                                    max_value:255
                                )
                            }
                        ),

                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.gsm_on_off.ToString(),
                            RkAPI.MiscellaneousType.gsm_on_off.GetHashCode(),
                            null,
                             new List<ApiMessageParameterType>()
                             {
                                new ApiMessageParameterType(
                                    ApiMessageParameterType.ParameterName.Gsm_on_off.ToString(),
                                    ApiMessageParameterType.ParameterType.Byte,
                                    ApiMessageParameterType.ParameterOptions.Value,
                                    null,
                                    null,
                                    min_value :0,
                                    safety_overlay_size_byte:0,
                                    max_value :1
                                )
                             }
                        ),

                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.misc_information.ToString(),
                            RkAPI.MiscellaneousType.misc_information.GetHashCode(),
                            new List<string>(Enum.GetNames(typeof(MiscellaneousMiscInformationIndex))),
                            new List<ApiMessageParameterType>()
                        ),

                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.coprocessor_set_baud_rate.ToString(),
                            RkAPI.MiscellaneousType.coprocessor_set_baud_rate.GetHashCode(),
                            null,
                             new List<ApiMessageParameterType>()
                             {
                                new ApiMessageParameterType(
                                    ApiMessageParameterType.ParameterName.Baud_rate.ToString(),
                                    ApiMessageParameterType.ParameterType.Byte,
                                    ApiMessageParameterType.ParameterOptions.Value,
                                    null,
                                    null,
                                    min_value :0,
                                    safety_overlay_size_byte:0,
                                    max_value :255
                                )
                             }
                        ),

                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.get_last_operation_data.ToString(),
                            RkAPI.MiscellaneousType.get_last_operation_data.GetHashCode(),
                            new List<string>(Enum.GetNames(typeof(MiscellaneousGetLastOperationDataIndex)))
                        ),

                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.system_economic_mode.ToString(),
                            RkAPI.MiscellaneousType.system_economic_mode.GetHashCode(),
                            null,
                             new List<ApiMessageParameterType>()
                             {
                                new ApiMessageParameterType(
                                    ApiMessageParameterType.ParameterName.On_off.ToString(),
                                    ApiMessageParameterType.ParameterType.Byte,
                                    ApiMessageParameterType.ParameterOptions.Value,
                                    null,
                                    null,
                                    min_value :0,
                                    safety_overlay_size_byte:0,
                                    max_value :1
                                )
                             }
                        ),

                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.gsm_uart_test.ToString(),
                            RkAPI.MiscellaneousType.gsm_uart_test.GetHashCode(),
                            null,
                             new List<ApiMessageParameterType>()
                             {
                                new ApiMessageParameterType(
                                    ApiMessageParameterType.ParameterName.Test_sequence.ToString(),
                                    ApiMessageParameterType.ParameterType.Byte,
                                    ApiMessageParameterType.ParameterOptions.Value,
                                    null,
                                    null,
                                    min_value :0,
                                    safety_overlay_size_byte:0,
                                    max_value :255
                                )
                             }
                        ),

                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.reset_sleep_counter.ToString(),
                            RkAPI.MiscellaneousType.reset_sleep_counter.GetHashCode()
                        ),


                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.set_subzone_entry_point_distance.ToString(),
                            RkAPI.MiscellaneousType.set_subzone_entry_point_distance.GetHashCode(),
                            null,
                            new List<ApiMessageParameterType>()
                            {
                                new ApiMessageParameterType(
                                    ApiMessageParameterType.ParameterName.Sub_zone.ToString(),
                                    ApiMessageParameterType.ParameterType.Byte,
                                    ApiMessageParameterType.ParameterOptions.List,
                                    new List<string>(Enum.GetNames(typeof(SubZoneParameters))),
                                    new List<int>(Enum.GetValues(typeof(SubZoneParameters)).Cast<int>())
                                )
                            }
                        ),

                        new ApiMessageCommandType(
                            RkAPI.MiscellaneousType.enable_disable_debug.ToString(),
                            RkAPI.MiscellaneousType.enable_disable_debug.GetHashCode(),
                            null,
                             new List<ApiMessageParameterType>()
                             {
                                new ApiMessageParameterType(
                                    ApiMessageParameterType.ParameterName.enable_disable_debug.ToString(),
                                    ApiMessageParameterType.ParameterType.Byte,
                                    ApiMessageParameterType.ParameterOptions.Value,
                                    null,
                                    null,
                                    min_value :0,
                                    safety_overlay_size_byte:0,
                                    max_value :1
                                )
                             }
                        )
                    }
                )
            });
            // This is the same list object just assigned to ApiMessages, not a copy, so changes
            // made through the return value also show through the field until the next call
            // replaces the field.
            return ApiMessages;
        }
    }
}
