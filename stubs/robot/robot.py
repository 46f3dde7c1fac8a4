#!/usr/bin/env python3
"""Stand-in for the robot mower's main board on its serial line (a real robot cannot be had here).

It opens its end of a pseudo-terminal pair (made by stubs/robot/start with socat), reads the PC's frames
(short form: AA len type id pid1 pid2 payload cks, checksum = ~sum) and answers them from its own state:
configuration and software ids, EEPROM parameters (defaults and values), EEPROM strings, telemetry built
from the battery and the motors the motor / remote-control commands set, A2D readings, user messages,
BIT results worked out from the BIT's input parameters, a ROM CRC computed over its firmware image, the
operation and battery logs kept in EEPROM, files of an SD card folder, and the debug stream while debug
is on. An RK robot answers in the extended form (AA 01 len_hi len_lo type id pid1 pid2 payload cks);
RS, RC and RX robots answer in the short form their classes parse. Replies leave 10-50 ms after the
request. Each received request is printed (one line) to stdout, which the start script sends to
$RUN/robot.log; a small state dump is kept in the --state file.

Usage: robot.py --device PTY [--type RK|RS|RC|RX] [--sd-dir DIR] [--state FILE]
"""

import argparse
import datetime
import json
import os
import random
import select
import signal
import struct
import sys
import termios
import time
import tty

ROBOT_TYPES = {"RS": 1, "RC": 2, "RX": 3, "RK": 4}      # RobotType byte values of the robot classes

# message ids (the same numbers in every robot family)
MSG = {
    1: "A2d", 2: "Telemetry", 3: "Bit", 4: "Acknowledge", 5: "Dummy", 6: "Eeprom_param_get",
    7: "Eeprom_param_set", 8: "Factory_default", 9: "Eeprom_string_get", 10: "Menu_place_set",
    11: "Fake_button_press", 12: "Eeprom_param_get_default", 13: "Final_test_enable", 14: "Reset",
    15: "Robot_configuration", 16: "Sleep", 17: "Charge_prepare", 18: "Charge_exit", 19: "Mow_motor",
    20: "Drive_navigation", 21: "Automatic_operation", 22: "Miscellaneous", 23: "eeprom_string_set",
    24: "drive_motor", 25: "eeprom_params_get", 26: "remote_control", 27: "user_message",
    28: "special_information", 29: "external_data", 30: "eeprom_default_params_get", 31: "eeprom_params_set",
    32: "eeprom_params_get_1", 33: "robot_operation_information_get", 34: "rom_memory_test",
}
MSG_ID = {v: k for k, v in MSG.items()}

# miscellaneous sub-ids this firmware knows
MISC = {
    3: "eeprom_param_id_number", 4: "mainboard_current_consumption", 7: "drive_configuration",
    11: "robot_state", 14: "user_message_clear", 15: "bluetooth_mainboard_serial_number",
    16: "bluetooth_device_name", 17: "bluetooth_test", 20: "final_test_beep", 21: "bluetooth_final_test",
    27: "bluetooth_robot_mac_address", 28: "connector_communication_keep_alive",
    29: "eeprom_params_check_default", 32: "rom_memory_partition_crc", 42: "coprocessor_get_wire_settings",
    43: "coprocessor_get_wire_version", 51: "send_free_text", 54: "get_wire_history_frequencies_table",
    59: "audio_test", 65: "gsm_uart_test", 66: "mobile_app_remote_com_enable", 71: "reset_sleep_counter",
    73: "enable_disable_debug", 76: "coprocessor_sensors_mode_control",
}

EMPTY = -1                      # an erased EEPROM cell (0xFFFFFFFF)
PACKET_TYPE = 30
DEBUG_TEXT_TYPE = 1             # GlobalVariables.DEBUG_SIZE_PACKET_TYPE
DEBUG_DATA_TYPE = 2             # GlobalVariables.DEBUG_DATA_PACKET_TYPE
DEBUG_DATA_INT = 2              # DebugDataType.Int
BIT_PIDS = (0x50, 0x50)         # packet ids of a BIT request and of its acknowledge
BULK_PIDS = (0x5A, 0x5A)        # packet ids of a bulk EEPROM request
SD_MESSAGE_ID = 35              # RK's SD card command (after rom_memory_test)
SD_CHUNK = 200

# per family: last EEPROM id, number of strings, string slots (version name, serial, mainboard serial),
# software configuration id, software release id (major*100+minor), mainboard version
PROFILES = {
    "RK": dict(last_id=0x01FE, strings=18, slots=(1, 2, 3), config=3, release=512, mainboard=7),
    "RS": dict(last_id=579, strings=3, slots=(0, 1, 2), config=2, release=418, mainboard=5),
    "RC": dict(last_id=515, strings=3, slots=(0, 1, 2), config=1, release=306, mainboard=4),
    "RX": dict(last_id=0x01FF, strings=4, slots=(1, 2, 3), config=1, release=201, mainboard=2),
}

# EEPROM ids with a meaning this firmware acts on (RK layout; RS keeps its operation log at 520..579)
EE_DRIVE_CONFIGURATION = 0x02
EE_ACCEL_CAL = (0x04, 0x05, 0x06)
EE_WAKE_UP_COUNTER = 0x08
EE_WIRE_GAIN_OFFSET = (0x35, 0x1E1)
EE_DEBUG_MISC_BITMAP = 0x37
EE_SYSTEM_FAILURE_ID = 0x50
EE_BATTERY_LOG = dict(date=81, day_count=91, minutes=101, volt=111, time=121)
EE_OPERATION_LOG = dict(date=190, time=200, mode=210, zone_percent=220, stop_reason=230, zone=240, day_count=250)
EE_RS_OPERATION_LOG = dict(date=520, time=530, volt=540, cutting_height=550, stop_reason=560, zone=570)
EE_ENABLE_GSM = 0x131
EE_MODEL_ID = 0x156
EE_BUMPER_THRESHOLDS = (0x183, 0x184)
EE_BATTERY_CAPACITY_MAX = 0x1CD
EE_MOW_TIME_TOTAL = 0x1E4

STOP_FINISHED, STOP_USER = 1, 2
TEXT_LOW_BATTERY = 20


def checksum(data):
    return (~sum(data)) & 0xFF


def u16(v):
    return struct.pack(">H", int(v) & 0xFFFF)


def s16(v):
    return struct.pack(">h", max(-32768, min(32767, int(v))))


def u32(v):
    return struct.pack(">I", int(v) & 0xFFFFFFFF)


def s32(v):
    return struct.pack(">i", max(-2**31, min(2**31 - 1, int(v))))


def crc16(data, crc=0xFFFF):
    """CRC-16/CCITT-FALSE."""
    for b in data:
        crc ^= b << 8
        for _ in range(8):
            crc = ((crc << 1) ^ 0x1021) if crc & 0x8000 else (crc << 1)
            crc &= 0xFFFF
    return crc


def day_count(d):
    """Days since 1 Jan 2000, the robot's date format."""
    return (d - datetime.date(2000, 1, 1)).days


class Robot:
    def __init__(self, family, sd_dir, state_file):
        self.family = family
        self.type = ROBOT_TYPES[family]
        self.extended = family == "RK"
        p = PROFILES[family]
        self.last_id = p["last_id"]
        self.string_count = p["strings"]
        self.config_id, self.release_id, self.mainboard = p["config"], p["release"], p["mainboard"]
        self.sd_dir = sd_dir
        self.state_file = state_file
        self.boot = time.monotonic()
        self.clock_offset = 0.0          # robot clock = host clock + offset (set by external_data)
        self.asleep_until = 0.0
        self.final_test = False
        self.sleeping = False
        self.menu_place = 0
        self.operation_mode = 0
        self.operation_zone = 0
        self.sensors_mode = 0
        self.bluetooth_name = family + "-robot"
        self.free_text = ""
        self.misc_flags = {}
        # battery and motors
        self.battery = 86.0              # percent
        self.charging = False
        self.low_battery_told = False
        self.drive = [0, 0]              # pwm left, right
        self.drive_dir = [0, 0]          # 0 forward, 1 backward
        self.drive_until = None          # remote control commands hold for a while only
        self.mow = [0, 0]                # pwm left, right
        self.mow_dir = [0, 0]
        self.mow_until = None
        self.mow_started = None
        self.ticks = [0, 0]
        self.front_wheel_ticks = 0
        self.distance = 0.0              # cm
        self.heading = 90.0              # degrees
        self.last_step = time.monotonic()
        self.debug = False
        self.debug_next = 0.0
        self.debug_row = 0
        self.user_messages = []          # (kind, id) waiting for the PC: kind 0 text, 2 stop reason
        self.requests = {}               # name -> count
        self.last_request = None
        self.rom_image = self.build_rom_image()
        self.rom_crc = crc16(self.rom_image) or 1
        self.defaults = self.build_defaults()
        self.eeprom = dict(self.defaults)
        self.fill_history()
        self.strings = self.build_strings(p["slots"])
        self.dirty = True

    # ---------- state building ----------
    def build_rom_image(self):
        seed = (self.type << 24) | (self.config_id << 16) | self.release_id
        x, out = seed or 1, bytearray()
        for _ in range(0x8000):
            x = (1103515245 * x + 12345) & 0x7FFFFFFF
            out.append((x >> 16) & 0xFF)
        return bytes(out)

    def build_defaults(self):
        d = {}
        for i in range(self.last_id + 1):
            d[i] = (i * 37 + 11) % 251
        d[EE_DRIVE_CONFIGURATION] = 1
        for i, v in zip(EE_ACCEL_CAL, (12, -7, 1003)):
            d[i] = v
        d[EE_WAKE_UP_COUNTER] = 0
        for i, v in zip(EE_WIRE_GAIN_OFFSET, (40, 38)):
            if i <= self.last_id:
                d[i] = v
        d[EE_DEBUG_MISC_BITMAP] = 0x1A          # battery_and_charge, drive and mow rows
        d[EE_SYSTEM_FAILURE_ID] = 0
        d[EE_ENABLE_GSM] = 0
        d[EE_MODEL_ID] = 3
        for i, v in zip(EE_BUMPER_THRESHOLDS, (300, 250)):
            d[i] = v
        if EE_BATTERY_CAPACITY_MAX <= self.last_id:
            d[EE_BATTERY_CAPACITY_MAX] = 2500
        if EE_MOW_TIME_TOTAL <= self.last_id:
            d[EE_MOW_TIME_TOTAL] = 0
        # the logs are empty on a new board
        for log in self.logs():
            for field, base in log.items():
                for k in range(10):
                    d[base + k] = EMPTY if field in ("date", "day_count") else (255 if field in ("zone_percent", "stop_reason", "zone", "cutting_height") else 65535)
        return d

    def logs(self):
        if self.family == "RS":
            return [EE_RS_OPERATION_LOG]
        if self.family == "RK":
            return [EE_OPERATION_LOG, EE_BATTERY_LOG]
        return []

    def fill_history(self):
        """The robot has been in use: wake-ups, mowing time and the last ten runs in the logs."""
        today = self.today()
        self.eeprom[EE_WAKE_UP_COUNTER] = 57
        if EE_MOW_TIME_TOTAL <= self.last_id:
            self.eeprom[EE_MOW_TIME_TOTAL] = 1234
        for k in range(10):
            d = today - datetime.timedelta(days=2 * (10 - k))
            self.log_operation(STOP_FINISHED if k % 3 else STOP_USER, k % 3, d, 9 * 60 + 13 * k, slot=k)
            if self.family == "RK":
                b = EE_BATTERY_LOG
                self.eeprom[b["date"] + k] = day_count(d)
                self.eeprom[b["day_count"] + k] = 300 + 2 * k
                self.eeprom[b["minutes"] + k] = 60 + 5 * k
                self.eeprom[b["volt"] + k] = 2480 - 3 * k
                self.eeprom[b["time"] + k] = 8 * 60 + 11 * k

    def log_operation(self, stop_reason, zone, date=None, minutes=None, slot=None):
        date = date or self.today()
        minutes = self.now().hour * 60 + self.now().minute if minutes is None else minutes
        if self.family == "RK":
            o = EE_OPERATION_LOG
            if slot is None:
                slot = min(range(10), key=lambda k: (self.eeprom[o["date"] + k], self.eeprom[o["time"] + k]))
            self.eeprom[o["date"] + slot] = day_count(date)
            self.eeprom[o["day_count"] + slot] = 300 + day_count(date) % 100
            self.eeprom[o["time"] + slot] = minutes
            self.eeprom[o["mode"] + slot] = self.operation_mode or 2
            self.eeprom[o["zone_percent"] + slot] = 100 if stop_reason == STOP_FINISHED else 40
            self.eeprom[o["stop_reason"] + slot] = stop_reason
            self.eeprom[o["zone"] + slot] = zone
        elif self.family == "RS":
            o = EE_RS_OPERATION_LOG
            if slot is None:
                slot = min(range(10), key=lambda k: (self.eeprom[o["date"] + k], self.eeprom[o["time"] + k]))
            self.eeprom[o["date"] + slot] = day_count(date)
            self.eeprom[o["time"] + slot] = minutes
            self.eeprom[o["volt"] + slot] = self.battery_mv() // 10
            self.eeprom[o["cutting_height"] + slot] = 40
            self.eeprom[o["stop_reason"] + slot] = stop_reason
            self.eeprom[o["zone"] + slot] = zone

    def build_strings(self, slots):
        n = 123456 + self.type
        s = {i: "" for i in range(self.string_count)}
        version, serial, mainboard = slots
        s[version] = "MB-%s-V%d" % (self.family, self.mainboard)
        s[serial] = "%s%010d" % (self.family, n)
        s[mainboard] = "MB%010d" % (n * 7)
        if self.family == "RK":
            for i in (15, 16, 17):
                s[i] = "00A0%08X" % (n * (i - 14))
        return s

    # ---------- time ----------
    def now(self):
        return datetime.datetime.now() + datetime.timedelta(seconds=self.clock_offset)

    def today(self):
        return self.now().date()

    # ---------- physics ----------
    def step(self):
        t = time.monotonic()
        dt, self.last_step = t - self.last_step, t
        if self.drive_until is not None and t >= self.drive_until:
            self.drive, self.drive_until = [0, 0], None
        if self.mow_until is not None and t >= self.mow_until:
            self.stop_mow(STOP_FINISHED)
        speeds = [(-1 if self.drive_dir[i] else 1) * self.drive[i] * 0.5 for i in (0, 1)]   # cm/s
        for i in (0, 1):
            self.ticks[i] = (self.ticks[i] + int(abs(speeds[i]) * dt * 10)) & 0xFFFFFFFF
        self.distance += abs(speeds[0] + speeds[1]) / 2 * dt
        self.front_wheel_ticks = (self.front_wheel_ticks + int(abs(speeds[0] + speeds[1]) * dt * 4)) & 0xFFFFFFFF
        self.heading = (self.heading + (speeds[1] - speeds[0]) * dt * 2) % 360
        load = 0.002 + (self.drive[0] + self.drive[1]) * 0.00004 + (self.mow[0] + self.mow[1]) * 0.00006
        if self.charging:
            self.battery = min(100.0, self.battery + 0.05 * dt)
        else:
            self.battery = max(0.0, self.battery - load * dt)
        if self.battery < 20 and not self.charging and self.drive == [0, 0] and self.mow == [0, 0]:
            self.charging = True         # an idle robot with a low battery goes back to its station
        if self.battery < 15 and not self.low_battery_told:
            self.low_battery_told = True
            self.user_messages.append((0, TEXT_LOW_BATTERY))
        if self.battery >= 20:
            self.low_battery_told = False

    def stop_mow(self, reason):
        if self.mow_started is not None and EE_MOW_TIME_TOTAL <= self.last_id:
            self.eeprom[EE_MOW_TIME_TOTAL] += int((time.monotonic() - self.mow_started) // 60)
        self.mow, self.mow_until, self.mow_started = [0, 0], None, None
        self.log_operation(reason, self.operation_zone)
        self.user_messages.append((2, reason))
        self.dirty = True

    def start_mow(self, left, right, ld, rd, seconds):
        if left == 0 and right == 0:
            if self.mow != [0, 0]:
                self.stop_mow(STOP_USER)
            return
        self.mow, self.mow_dir = [left, right], [ld, rd]
        self.mow_started = self.mow_started or time.monotonic()
        self.mow_until = time.monotonic() + seconds if seconds > 0 else None

    def battery_mv(self):
        return int(21000 + self.battery * 42)

    def battery_ma(self):
        if self.charging:
            return 1500 if self.battery < 100 else 0
        return -(150 + 12 * (self.drive[0] + self.drive[1]) + 20 * (self.mow[0] + self.mow[1]))

    def drive_current(self, i):
        return 12 * self.drive[i]

    def mow_current(self, i):
        return 20 * self.mow[i]

    def tilt_calibrated(self):
        return all(self.eeprom.get(i, EMPTY) != EMPTY for i in EE_ACCEL_CAL)

    def bumper_calibrated(self):
        return all(self.eeprom.get(i, EMPTY) != EMPTY for i in EE_BUMPER_THRESHOLDS)

    def wire_calibrated(self):
        return all(self.eeprom.get(i, EMPTY) != EMPTY for i in EE_WIRE_GAIN_OFFSET if i <= self.last_id)

    # ---------- telemetry, A2D ----------
    def telemetry(self):
        """Telemetry payload laid out at RK's offsets (payload byte k = frame byte 8 + k)."""
        b = bytearray(178)                                   # frame bytes 8..185

        def put(off, data):
            b[off - 8:off - 8 + len(data)] = data
        accel = [self.eeprom.get(EE_ACCEL_CAL[0], 0), self.eeprom.get(EE_ACCEL_CAL[1], 0), 1000]
        accel = [0 if v == EMPTY else v for v in accel]
        now = self.now()
        put(8, bytes([0]))
        put(9, u16(512) + u16(518) + u16(505))
        put(15, u32(0))
        put(19, bytes([0, self.config_id]))
        put(21, u16(self.release_id))
        put(23, bytes([self.mainboard, self.drive[0], self.drive[1]]))
        put(26, u16(self.drive_current(0)) + u16(self.drive_current(1)))
        put(30, bytes([self.drive[0] // 2, self.drive[1] // 2, 0, max(self.mow)]))
        put(34, u16(self.mow_current(0) + self.mow_current(1)) + bytes([0]))
        put(37, s16(accel[0]) + s16(accel[1]) + s16(accel[2]))
        put(43, bytes([1, 120, 118]) + s16(self.eeprom.get(EE_WIRE_GAIN_OFFSET[0], 0)) + s16(self.eeprom.get(0x1E1, 0)))
        put(50, bytes([1]) + u16(4) + u16(4) + u16(int(self.heading)))
        put(57, u32(self.distance) + u32(self.ticks[0]) + u32(self.ticks[1]))
        put(69, u16(self.battery_mv()) + s16(self.battery_ma()) + bytes([1 if self.charging else 0]))
        put(74, u16(28000 if self.charging else 0) + u16(max(0, self.battery_ma())) + bytes([200 if self.charging else 0, 2 if self.charging else 0]))
        put(80, bytes([0]) + s16(0) + s16(0) + bytes([0, 1, 34, 0x01]))
        put(89, bytes([self.drive_dir[0] | self.drive_dir[1] << 1 | self.mow_dir[0] << 2 | self.mow_dir[1] << 3]))
        put(90, u16(24000))
        put(92, bytes([int(time.monotonic() - self.boot) % 256, 150, 152, 0, 12, 0]))
        put(98, u32(now.hour * 3600 + now.minute * 60 + now.second) + u32(day_count(now.date())))
        put(106, bytes([self.eeprom.get(EE_MODEL_ID, 0) & 0xFF, 21]))
        put(108, u32(120000) + u32(118000) + s16(900) + s16(880) + s16(30) + s16(28) + s16(12) + s16(-9) + s16(100) + s16(100))
        put(132, s16(0) + s16(0) + s16(0) + bytes([1, 60, 58]) + u32(60000) + u32(58000) + s16(100) + s16(100) + bytes([1]))
        put(170, s16(self.mow[0] * 12 * (-1 if self.mow_dir[0] else 1)) + s16(self.mow[1] * 12 * (-1 if self.mow_dir[1] else 1)))
        put(174, u32(self.front_wheel_ticks) + s16(30 + max(self.mow) // 20) + bytes([0, 0, 0]))
        cap = self.eeprom.get(EE_BATTERY_CAPACITY_MAX, 2500)
        put(183, s16(int((2500 if cap == EMPTY else cap) * self.battery / 100)) + bytes([int(self.battery)]))
        return bytes(b)

    def a2d(self):
        """19 raw 12-bit readings in A2dIndex order."""
        v = [2048] * 19
        v[1] = self.mainboard * 100
        v[2], v[3] = self.drive_current(1) // 2, self.drive_current(0) // 2
        v[4] = 2040
        v[5], v[10], v[11] = 1900, 1880, 1870
        v[6], v[7] = self.mow_current(0) // 2, self.mow_current(1) // 2
        v[8] = abs(self.battery_ma()) // 2
        v[9], v[12], v[17], v[14] = 1500, 1450 + max(self.mow), 1450 + max(self.mow), 1400
        v[13] = 0
        v[15] = 2800 if self.charging else 0
        v[16] = self.battery_mv() // 10
        v[18] = (150 + sum(self.drive) * 12 + sum(self.mow) * 20) // 2
        return [x & 0x0FFF for x in v]

    # ---------- BIT ----------
    def bit_result(self, bit_type, test_id, inputs):
        """(option, state, error bitmap, outputs) of a BIT."""
        if bit_type == 2:       # failure query: the calibration / failure state of one subsystem
            failed = {2: not self.tilt_calibrated(), 4: not self.bumper_calibrated(), 5: not self.wire_calibrated()}.get(test_id, False)
            return 2, (4 if failed else 3), (1 if failed else 0), []
        if bit_type == 1 and test_id in (1, 2, 3):      # calibrations: store what is measured now
            if test_id == 1:
                cal = [40 + (inputs[0] if inputs else 0) // 10, 38 + (inputs[0] if inputs else 0) // 10]
                ids = [i for i in EE_WIRE_GAIN_OFFSET if i <= self.last_id]
            elif test_id == 2:
                cal = [300 + (inputs[0] if inputs else 0), 250 + (inputs[0] if inputs else 0)]
                ids = list(EE_BUMPER_THRESHOLDS)
            else:
                cal = [12, -7, 1003]
                ids = list(EE_ACCEL_CAL)
            for i, v in zip(ids, cal):
                self.eeprom[i] = v
            self.dirty = True
            return bit_type, 3, 0, cal[:len(ids)]
        # a test: each input is a target; the robot reaches it when the battery can carry the load, up to the
        # most its motors and sensors give (1000)
        efficiency = 1.0 if self.battery >= 20 else 0.8
        outputs, errors = [], 0
        for k, x in enumerate(inputs):
            measured = max(-1000, min(1000, int(x * efficiency)))
            outputs.append(measured)
            if x > 0 and measured < 0.9 * x:
                errors |= 1 << k
        return bit_type, (4 if errors else 3), errors, outputs

    # ---------- EEPROM ----------
    def factory_default(self, kind):
        logs = {base + k for log in self.logs() for base in log.values() for k in range(10)}
        cal = set(EE_ACCEL_CAL) | set(EE_WIRE_GAIN_OFFSET) | set(EE_BUMPER_THRESHOLDS)
        if kind == 1:           # software: settings back to defaults, calibrations and logs kept
            for i in self.eeprom:
                if i not in logs and i not in cal:
                    self.eeprom[i] = self.defaults[i]
        elif kind == 2:         # hardware: calibrations back to the factory values
            for i in cal:
                if i in self.eeprom:
                    self.eeprom[i] = self.defaults[i]
        elif kind == 3:         # erase
            for i in self.eeprom:
                self.eeprom[i] = EMPTY
        elif kind in (4, 5):    # release / out of the box
            self.eeprom = dict(self.defaults)
            self.user_messages = []
        self.dirty = True

    def dump(self):
        if not self.state_file or not self.dirty:
            return
        self.dirty = False
        state = dict(type=self.family, battery=round(self.battery, 2), charging=self.charging,
                     drive=self.drive, drive_direction=self.drive_dir, mow=self.mow, mow_direction=self.mow_dir,
                     debug=self.debug, rom_crc=self.rom_crc, operation_mode=self.operation_mode,
                     strings=self.strings, requests=self.requests, last_request=self.last_request,
                     eeprom_changed={str(k): v for k, v in sorted(self.eeprom.items()) if v != self.defaults.get(k)},
                     sd_files=sorted(os.listdir(self.sd_dir)) if self.sd_dir and os.path.isdir(self.sd_dir) else [])
        tmp = self.state_file + ".tmp"
        with open(tmp, "w") as f:
            json.dump(state, f, indent=1)
        os.replace(tmp, self.state_file)


class Link:
    """The stand-in's end of the serial line: frames in, replies out after 10-50 ms."""

    def __init__(self, device, robot):
        self.robot = robot
        self.fd = self.open(device)
        self.rx = bytearray()
        self.out = []            # (due, frame)

    @staticmethod
    def open(device):
        for _ in range(100):
            try:
                fd = os.open(device, os.O_RDWR | os.O_NOCTTY | os.O_NONBLOCK)
                break
            except OSError:
                time.sleep(0.1)
        else:
            sys.exit("cannot open " + device)
        tty.setraw(fd)
        attrs = termios.tcgetattr(fd)
        attrs[3] &= ~termios.ECHO
        termios.tcsetattr(fd, termios.TCSANOW, attrs)
        termios.tcflush(fd, termios.TCIFLUSH)
        return fd

    # ---------- frames ----------
    def frame(self, msg_id, pids, payload, ptype=PACKET_TYPE):
        """A reply in the form the robot family's class parses."""
        payload = bytes(payload)
        if self.robot.extended:
            n = 8 + len(payload) + 1
            f = bytes([0xAA, 0x01, n >> 8, n & 0xFF, ptype, msg_id, pids[0], pids[1]]) + payload
        else:
            n = 6 + len(payload) + 1
            f = bytes([0xAA, n, ptype, msg_id, pids[0], pids[1]]) + payload
        return f + bytes([checksum(f)])

    def frame_extended(self, msg_id, pids, payload, ptype=PACKET_TYPE):
        n = 8 + len(payload) + 1
        f = bytes([0xAA, 0x01, n >> 8, n & 0xFF, ptype, msg_id, pids[0], pids[1]]) + bytes(payload)
        return f + bytes([checksum(f)])

    def frame_short_no_ids(self, msg_id, payload, ptype=PACKET_TYPE):
        n = 4 + len(payload) + 1
        f = bytes([0xAA, n, ptype, msg_id]) + bytes(payload)
        return f + bytes([checksum(f)])

    def debug_frame(self, ptype, payload):
        n = 3 + len(payload) + 1
        f = bytes([0xAA, n, ptype]) + bytes(payload)
        return f + bytes([checksum(f)])

    def send(self, frame, after=None):
        due = time.monotonic() + (after if after is not None else random.uniform(0.012, 0.03))
        if self.out and due < self.out[-1][0]:
            due = self.out[-1][0] + 0.002
        self.out.append((due, frame))

    def flush(self):
        t = time.monotonic()
        while self.out and self.out[0][0] <= t:
            frame = self.out[0][1]
            try:
                os.write(self.fd, frame)
            except BlockingIOError:
                return          # the line is full: try again
            except OSError:
                pass
            self.out.pop(0)

    def write_now(self, frame):
        try:
            os.write(self.fd, frame)
        except OSError:
            pass                # nobody reads the other end: the debug line is lost, as on a real line

    # ---------- receive ----------
    def feed(self, data):
        self.rx += data
        while True:
            start = self.rx.find(0xAA)
            if start < 0:
                self.rx.clear()
                return
            del self.rx[:start]
            if len(self.rx) < 2:
                return
            n = self.rx[1]
            if n < 7:
                del self.rx[0]
                continue
            if len(self.rx) < n:
                return
            f = bytes(self.rx[:n])
            if f[-1] != checksum(f[:-1]):
                del self.rx[0]
                continue
            del self.rx[:n]
            self.handle(f[2], f[3], (f[4], f[5]), f[6:-1])

    def log(self, text):
        print(datetime.datetime.now().strftime("%H:%M:%S.%f")[:-3] + " " + text, flush=True)

    def handle(self, ptype, msg_id, pids, payload):
        r = self.robot
        r.step()
        name = MSG.get(msg_id, "id%d" % msg_id)
        if msg_id == SD_MESSAGE_ID and r.family == "RK":
            name = "sd_card"
        detail = name
        if name == "Miscellaneous" and len(payload) >= 2:
            sub = payload[0] << 8 | payload[1]
            detail += "/" + MISC.get(sub, str(sub))
        self.log("<- %s ids=%02X%02X payload=%s" % (detail, pids[0], pids[1], payload.hex()))
        r.requests[detail] = r.requests.get(detail, 0) + 1
        r.last_request = dict(name=detail, ids=[pids[0], pids[1]], payload=payload.hex())
        if time.monotonic() < r.asleep_until:
            self.log("   (rebooting, not answered)")
            return
        ptype = ptype if ptype in (30, 31) else PACKET_TYPE
        handler = getattr(self, "on_" + name, None)
        try:
            if handler is None:
                self.ack(pids, msg_id, ptype)
            else:
                handler(msg_id, pids, payload, ptype)
        except Exception as e:                            # a malformed request: the robot ignores it
            self.log("   ignored: %r" % e)
        r.dirty = True
        r.dump()

    def ack(self, pids, msg_id, ptype=PACKET_TYPE, after=None):
        self.send(self.frame(MSG_ID["Acknowledge"], pids, [msg_id], ptype), after)

    # ---------- requests ----------
    def on_Robot_configuration(self, msg_id, pids, payload, ptype):
        r = self.robot
        # the extended form: the RK class reads only it, the base class reads it too
        self.send(self.frame_extended(msg_id, pids, bytes([r.type, r.config_id]) + u16(r.release_id) + bytes([r.mainboard]), ptype))

    def on_Telemetry(self, msg_id, pids, payload, ptype):
        self.send(self.frame(msg_id, pids, self.robot.telemetry(), ptype))

    def on_A2d(self, msg_id, pids, payload, ptype):
        values = self.robot.a2d()
        data = bytes([len(values)]) + b"".join(u16(v) for v in values)
        self.send(self.frame(msg_id, pids, data, ptype))

    def on_Dummy(self, msg_id, pids, payload, ptype):
        self.ack(pids, msg_id, ptype)

    def eeprom_value(self, i, default=False):
        src = self.robot.defaults if default else self.robot.eeprom
        return src.get(i, EMPTY)

    def on_Eeprom_param_get(self, msg_id, pids, payload, ptype, default=False):
        i = payload[0] << 8 | payload[1] if len(payload) >= 2 else 0
        self.send(self.frame(msg_id, pids, s32(self.eeprom_value(i, default)), ptype))

    def on_Eeprom_param_get_default(self, msg_id, pids, payload, ptype):
        self.on_Eeprom_param_get(msg_id, pids, payload, ptype, default=True)

    def on_eeprom_params_get(self, msg_id, pids, payload, ptype, default=False):
        if len(payload) < 4:
            return
        first, last = payload[0] << 8 | payload[1], payload[2] << 8 | payload[3]
        last = min(last, first + 60)
        data = b"".join(s32(self.eeprom_value(i, default)) for i in range(first, last + 1))
        self.send(self.frame(msg_id, pids, data, ptype))

    def on_eeprom_params_get_1(self, msg_id, pids, payload, ptype):
        self.on_eeprom_params_get(msg_id, pids, payload, ptype)

    def on_eeprom_default_params_get(self, msg_id, pids, payload, ptype):
        self.on_eeprom_params_get(msg_id, pids, payload, ptype, default=True)

    def on_Eeprom_param_set(self, msg_id, pids, payload, ptype):
        r = self.robot
        if len(payload) >= 7:
            i = payload[0] << 8 | payload[1]
            if i in r.eeprom:
                r.eeprom[i] = struct.unpack(">i", payload[3:7])[0]
        self.ack(pids, msg_id, ptype)

    def on_eeprom_params_set(self, msg_id, pids, payload, ptype):
        r = self.robot
        if len(payload) >= 6:
            first = payload[0] << 8 | payload[1]
            for k in range((len(payload) - 2) // 4):
                if first + k in r.eeprom:
                    r.eeprom[first + k] = struct.unpack(">i", payload[2 + 4 * k:6 + 4 * k])[0]
        self.ack(pids, msg_id, ptype)

    def on_Eeprom_string_get(self, msg_id, pids, payload, ptype):
        i = payload[0] << 8 | payload[1] if len(payload) >= 2 else pids[1]
        text = self.robot.strings.get(i, "")
        self.send(self.frame(msg_id, pids, text.encode("latin-1", "replace"), ptype))

    def on_eeprom_string_set(self, msg_id, pids, payload, ptype):
        if len(payload) >= 4:
            i, n = payload[0] << 8 | payload[1], payload[3]
            if i < self.robot.string_count:
                self.robot.strings[i] = payload[4:4 + n].decode("latin-1")
        self.ack(pids, msg_id, ptype)

    def on_Factory_default(self, msg_id, pids, payload, ptype):
        self.ack(pids, msg_id, ptype)
        if payload:
            self.robot.factory_default(payload[0])

    def on_Reset(self, msg_id, pids, payload, ptype):
        r = self.robot
        self.ack(pids, msg_id, ptype)
        r.drive, r.drive_until, r.debug, r.charging = [0, 0], None, False, False
        if r.mow != [0, 0]:
            r.stop_mow(STOP_USER)
        r.eeprom[EE_WAKE_UP_COUNTER] = r.eeprom.get(EE_WAKE_UP_COUNTER, 0) + 1
        r.boot = time.monotonic() + 0.05
        r.asleep_until = time.monotonic() + 0.3          # boots for 300 ms

    def on_Mow_motor(self, msg_id, pids, payload, ptype):
        r, p = self.robot, payload
        if len(p) == 8:                                   # pwm set: ... dir pwm
            r.start_mow(p[7], p[7], p[6], p[6], 0)
        elif len(p) == 6:                                 # t_hi t_lo left right left_dir right_dir
            r.start_mow(p[2], p[3], p[4], p[5], p[0] << 8 | p[1])
        elif len(p) >= 4:                                 # t_hi t_lo pwm dir
            r.start_mow(p[2], p[2], p[3], p[3], p[0] << 8 | p[1])
        self.ack(pids, msg_id, ptype)

    def on_drive_motor(self, msg_id, pids, payload, ptype):
        r = self.robot
        if len(payload) >= 4:
            r.drive_dir = [payload[0] & 1, payload[2] & 1]
            r.drive = [payload[1], payload[3]]
            r.drive_until = None
        self.ack(pids, msg_id, ptype)

    def on_remote_control(self, msg_id, pids, payload, ptype):
        r = self.robot
        if r.family == "RK":
            flags, direction, power = (list(payload) + [0, 0xFF, 0])[:3]
        else:                                             # the base class puts flags and direction in the id slots
            flags, direction, power = pids[0], pids[1], (payload[0] if payload else 0)
        half = power // 2
        table = {0: (power, power, 0, 0), 22: (power, half, 0, 0), 45: (power, power, 0, 1), 67: (power, half, 1, 1),
                 90: (power, power, 1, 1), 112: (half, power, 1, 1), 135: (power, power, 1, 0), 157: (half, power, 0, 0)}
        left, right, ld, rd = table.get(direction, (0, 0, 0, 0))
        r.drive, r.drive_dir = [left, right], [ld, rd]
        r.drive_until = time.monotonic() + 1.0
        if flags & 0x02:
            r.start_mow(100, 100, 0, 0, 2)
        self.ack(pids, msg_id, ptype)

    def on_Fake_button_press(self, msg_id, pids, payload, ptype):
        r = self.robot
        if payload and payload[0] in (1, 2):               # stop / stop-cancel button
            r.drive, r.drive_until = [0, 0], None
            r.operation_mode = 0
            if r.mow != [0, 0]:
                r.stop_mow(STOP_USER)
        self.ack(pids, msg_id, ptype)

    def on_Automatic_operation(self, msg_id, pids, payload, ptype):
        r = self.robot
        mode = payload[0] if payload else 0
        if len(payload) > 1:
            r.operation_zone = payload[1] if payload[1] != 255 else r.operation_zone
        if mode == 0 and r.operation_mode:
            r.operation_mode = 0
            if r.mow != [0, 0]:
                r.stop_mow(STOP_USER)
            else:
                r.log_operation(STOP_USER, r.operation_zone)
                r.user_messages.append((2, STOP_USER))
        elif mode:
            r.operation_mode = mode
            if mode in (1, 2):
                r.start_mow(80, 80, 0, 0, 0)
            elif mode == 3:
                r.charging = True
        self.ack(pids, msg_id, ptype)

    def on_Charge_prepare(self, msg_id, pids, payload, ptype):
        self.robot.charging = True
        self.ack(pids, msg_id, ptype)

    def on_Charge_exit(self, msg_id, pids, payload, ptype):
        self.robot.charging = False
        self.ack(pids, msg_id, ptype)

    def on_Sleep(self, msg_id, pids, payload, ptype):
        self.robot.sleeping = True
        self.ack(pids, msg_id, ptype)

    def on_Final_test_enable(self, msg_id, pids, payload, ptype):
        self.robot.final_test = True
        self.ack(pids, msg_id, ptype)

    def on_Menu_place_set(self, msg_id, pids, payload, ptype):
        if len(payload) >= 3:
            self.robot.menu_place = payload[1] << 8 | payload[2]
        self.ack(pids, msg_id, ptype)

    def on_external_data(self, msg_id, pids, payload, ptype):
        p = payload
        if len(p) >= 9 and (p[0] << 8 | p[1]) == 1:       # current date and time
            try:
                t = datetime.datetime(p[4] << 8 | p[5], p[3], p[2], p[7], p[8])
                self.robot.clock_offset = (t - datetime.datetime.now()).total_seconds()
            except ValueError:
                pass
        self.ack(pids, msg_id, ptype)

    def on_user_message(self, msg_id, pids, payload, ptype):
        r = self.robot
        text = stop = 0
        for kind, i in r.user_messages:
            if kind == 0 and not text:
                text = i
            elif kind == 2 and not stop:
                stop = i
        r.user_messages = []
        failure = r.eeprom.get(EE_SYSTEM_FAILURE_ID, 0)
        failure = 0 if failure == EMPTY else failure
        bitmap = (1 if text else 0) | (2 if failure else 0) | (4 if stop else 0)
        data = bytes([bitmap]) + u16(text) + u16(stop) + u16(failure)
        if r.extended:
            self.send(self.frame(msg_id, pids, data, ptype))
        else:                                             # the base class reads the bitmap at byte 4
            self.send(self.frame_short_no_ids(msg_id, data, ptype))

    def on_special_information(self, msg_id, pids, payload, ptype):
        r = self.robot
        kind = payload[0] if payload else 0
        values = {0: [r.battery_mv(), r.battery_ma(), int(r.battery)],
                  1: [r.drive[0], r.drive[1], r.drive_current(0), r.drive_current(1)],
                  2: [r.mow[0], r.mow[1], r.mow_current(0), r.mow_current(1)]}.get(kind, [int(r.heading), int(r.distance) & 0x7FFF])
        self.send(self.frame(msg_id, pids, bytes([kind]) + b"".join(s16(v) for v in values), ptype))

    def on_rom_memory_test(self, msg_id, pids, payload, ptype):
        self.send(self.frame(msg_id, pids, u16(self.robot.rom_crc), ptype))

    def on_robot_operation_information_get(self, msg_id, pids, payload, ptype):
        r = self.robot
        data = bytearray()
        if r.family == "RK":
            o = EE_OPERATION_LOG
            data.append(10)
            for k in range(10):
                data += s32(r.eeprom[o["date"] + k]) + s32(r.eeprom[o["day_count"] + k]) + u16(r.eeprom[o["time"] + k])
                data += u16(r.eeprom[o["mode"] + k]) + bytes([r.eeprom[o["zone_percent"] + k] & 0xFF, r.eeprom[o["stop_reason"] + k] & 0xFF, r.eeprom[o["zone"] + k] & 0xFF])
        else:
            data.append(0)
        self.send(self.frame(msg_id, pids, bytes(data), ptype))

    def on_Bit(self, msg_id, pids, payload, ptype):
        r, p = self.robot, list(payload)
        if r.family == "RK":
            p = p[1:]                                     # RK puts a 0 before the type
        if len(p) < 2:
            return
        bit_type, test_id = p[0], p[1]
        n = p[2] if len(p) > 2 else 0
        inputs = [struct.unpack(">h", bytes(p[3 + 2 * k:5 + 2 * k]))[0] for k in range(n) if 4 + 2 * k < len(p)]
        self.send(self.frame(MSG_ID["Acknowledge"], BIT_PIDS, [msg_id], ptype))
        option, state, errors, outputs = r.bit_result(bit_type, test_id, inputs)
        if r.extended:
            data = bytes([test_id, option, state, 1, 1 if errors else 0]) + u16(0) + u32(errors)
            data += bytes([len(inputs), len(outputs)]) + b"".join(s16(v) for v in inputs + outputs)
        elif inputs or outputs:
            words = [0, len(inputs), errors >> 16, errors & 0xFFFF, 0, 0] + inputs + outputs
            words[0] = len(words)                         # size of the block in words, itself included
            data = u16(errors & 0xFFFF) + b"".join(s16(w) if w < 0 else u16(w) for w in words)
        else:                                             # a result without parameters
            data = u16(errors & 0xFFFF)
        self.send(self.frame(msg_id, BIT_PIDS, data, ptype), after=0.06)

    def on_Miscellaneous(self, msg_id, pids, payload, ptype):
        r = self.robot
        sub = payload[0] << 8 | payload[1] if len(payload) >= 2 else 0
        args = payload[2:]
        name = MISC.get(sub, "")
        data = b""
        if name == "eeprom_param_id_number":
            data = u16(r.last_id) + u16(r.string_count)
        elif name == "mainboard_current_consumption":
            data = u16(150 + sum(r.drive) * 12 + sum(r.mow) * 20)
        elif name == "drive_configuration":
            data = s16(r.eeprom.get(EE_DRIVE_CONFIGURATION, 0)) + s16(int(r.heading)) + bytes([r.drive_dir[0] | r.drive_dir[1] << 1]) + s16(int(r.distance) & 0x7FFF)
        elif name == "robot_state":
            data = bytes([r.operation_mode, 1 if r.charging else 0, int(r.battery)]) + s16(int(r.heading)) + s16((r.drive[0] + r.drive[1]) // 4)
        elif name == "user_message_clear":
            r.user_messages = []
            if r.eeprom.get(EE_SYSTEM_FAILURE_ID, 0) not in (0, EMPTY):
                r.eeprom[EE_SYSTEM_FAILURE_ID] = 0
        elif name in ("bluetooth_mainboard_serial_number", "bluetooth_device_name"):
            if args:
                r.bluetooth_name = args.split(b"\0")[0].decode("latin-1")
            data = bytes([0])
        elif name == "bluetooth_test":
            data = bytes([0]) + r.strings.get(15, "00A000000000")[:12].ljust(12, "0").encode()
        elif name == "bluetooth_final_test":
            data = bytes([0])
        elif name == "bluetooth_robot_mac_address":
            data = r.strings.get(15, "00A000000000")[:12].ljust(12, "0").encode()
        elif name == "connector_communication_keep_alive":
            data = bytes(args[:1])
        elif name == "eeprom_params_check_default":
            data = u16(sum(1 for k, v in r.eeprom.items() if v != r.defaults.get(k)))
        elif name == "rom_memory_partition_crc":
            half = len(r.rom_image) // 2
            data = u16(crc16(r.rom_image[:half])) + u16(crc16(r.rom_image[half:]))
        elif name == "coprocessor_get_wire_settings":
            data = bytes([1]) + u16(8000) + u16(16000) + s16(r.eeprom.get(0x35, 0)) + s16(r.eeprom.get(0x1E1, 0)) + s16(0)
        elif name == "coprocessor_get_wire_version":
            data = u16(r.release_id // 2) + bytes([0])
        elif name == "send_free_text":
            r.free_text = bytes(args).decode("latin-1")
            data = bytes(args)
        elif name == "get_wire_history_frequencies_table":
            data = b"".join(s16(900 - 15 * k) for k in range(20))
        elif name == "gsm_uart_test":
            data = bytes([2]) + s16(1) + s16(r.eeprom.get(EE_ENABLE_GSM, 0))
        elif name == "enable_disable_debug":
            r.debug = bool(args and args[0])
            r.debug_next = time.monotonic() + 0.1
        elif name == "reset_sleep_counter":
            r.sleeping = False
        elif name == "coprocessor_sensors_mode_control":
            r.sensors_mode = args[0] if args else 0
        elif name:
            r.misc_flags[name] = bytes(args).hex()
        self.send(self.frame(msg_id, pids, u16(sub) + data, ptype))

    # ---------- SD card (RK) ----------
    def on_sd_card(self, msg_id, pids, payload, ptype):
        """[8] command, [9] flags (bit0 end of process, bit1 error), [10..13] u32 (list: file size, content:
        offset, delete: files left), [14..] data (list / delete: file name, content: file bytes)."""
        r = self.robot
        cmd = payload[0] if payload else 1
        name = bytes(payload[1:]).split(b"\0")[0].decode("utf-8", "replace")
        folder = r.sd_dir
        files = sorted(f for f in os.listdir(folder) if os.path.isfile(os.path.join(folder, f))) if folder and os.path.isdir(folder) else []

        def part(flags, number, data, step):
            self.send(self.frame(msg_id, pids, bytes([cmd, flags]) + u32(number) + data, ptype), after=0.015 + step * 0.012)
        if cmd == 1:
            for k, f in enumerate(files):
                part(0, os.path.getsize(os.path.join(folder, f)), f.encode(), k)
            part(1, len(files), b"", len(files))
        elif cmd == 2:
            path = os.path.join(folder, os.path.basename(name)) if folder else ""
            if not name or not os.path.isfile(path):
                part(3, 0, name.encode(), 0)
                return
            with open(path, "rb") as fh:
                content = fh.read()
            chunks = [content[i:i + SD_CHUNK] for i in range(0, len(content), SD_CHUNK)] or [b""]
            for k, c in enumerate(chunks):
                part(1 if k == len(chunks) - 1 else 0, k * SD_CHUNK, c, k)
        elif cmd == 3:
            targets = [os.path.basename(name)] if name else files
            ok = True
            for f in targets:
                try:
                    os.remove(os.path.join(folder, f))
                except OSError:
                    ok = False
            left = len(files) - len([f for f in targets if f in files]) if ok else len(files)
            part(1 if ok else 3, left, name.encode(), 0)
        else:
            self.ack(pids, msg_id, ptype)

    # ---------- debug stream ----------
    def debug_tick(self):
        r = self.robot
        if not r.debug or time.monotonic() < r.debug_next:
            return
        r.debug_next = time.monotonic() + 0.25
        r.step()
        r.debug_row += 1
        bitmap = r.eeprom.get(EE_DEBUG_MISC_BITMAP, 0)
        bitmap = 0 if bitmap == EMPTY else bitmap
        rows = {2: [r.battery_mv(), r.battery_ma(), int(r.battery), 1 if r.charging else 0],
                4: [r.drive[0], r.drive[1], r.drive_current(0), r.drive_current(1), int(r.heading)],
                5: [r.mow[0], r.mow[1], r.mow_current(0), r.mow_current(1)],
                1: [120, 118, 1, 4]}
        for kind, values in rows.items():
            if bitmap & (1 << (kind - 1)):
                words = [100, kind, 1] + values
                self.write_now(self.debug_frame(DEBUG_DATA_TYPE, bytes([DEBUG_DATA_INT]) + b"".join(s16(w) for w in words)))
        if r.debug_row % 4 == 0:
            text = "t=%d bat=%dmV %d%% drive=%d/%d mow=%d/%d\r\n" % (
                int(time.monotonic() - r.boot), r.battery_mv(), int(r.battery), r.drive[0], r.drive[1], r.mow[0], r.mow[1])
            self.write_now(self.debug_frame(DEBUG_TEXT_TYPE, text.encode()))

    def run(self):
        while True:
            timeout = 0.05
            if self.out:
                timeout = max(0.005, min(timeout, self.out[0][0] - time.monotonic()))
            ready, _, _ = select.select([self.fd], [], [], timeout)
            if ready:
                try:
                    data = os.read(self.fd, 4096)
                except (BlockingIOError, InterruptedError):
                    data = b""
                except OSError:
                    data = b""
                    time.sleep(0.05)     # the other end is closed for now
                if data:
                    self.feed(data)
            self.flush()
            self.debug_tick()
            if not self.out and not self.robot.debug:
                self.robot.step()
            if self.robot.dirty:
                self.robot.dump()


def main():
    ap = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    ap.add_argument("--device", required=True, help="the stand-in's end of the serial line")
    ap.add_argument("--type", default=os.environ.get("ROBOT_TYPE", "RK"), choices=sorted(ROBOT_TYPES))
    ap.add_argument("--sd-dir", default=None, help="folder whose files are the SD card's")
    ap.add_argument("--state", default=None, help="file the state dump is written to")
    args = ap.parse_args()
    signal.signal(signal.SIGTERM, lambda *a: sys.exit(0))
    robot = Robot(args.type, args.sd_dir, args.state)
    link = Link(args.device, robot)
    link.log("robot stand-in %s (type %d) on %s, SD %s" % (args.type, robot.type, args.device, args.sd_dir))
    robot.dump()
    link.run()


if __name__ == "__main__":
    main()
