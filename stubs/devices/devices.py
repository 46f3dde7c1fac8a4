#!/usr/bin/env python3
"""Stand-in for the test devices beside the robot (they cannot be had here): the docking station that drives the
perimeter-wire signal, the ATE test rig (garden simulator: perimeter wire, drive motors, LEDs, capsizing) and a lab
multimeter, each on its own serial line (a pseudo-terminal pair made by stubs/devices/start with socat).

Each device reads the PC's frames in the robot's framing (short form: AA len type id pid1 pid2 payload cks, checksum =
~sum) and answers its own message ids (the ApiMessageId of DockingStationAPI, AteAPI, MultimeterAPI) in the short form,
10-30 ms later, with the same message id, the packet ids echoed and its state as payload:
  docking station  1 Get_parameters, 2 Set_signal_type [signal]             -> [signal type]
  ATE              1 Get_parameters, 2 Config_garden [type, length, wire, open], 3 Drive_motors [ld, rd, lpwm, rpwm],
                   4 Leds [bitmap hi, bitmap lo, on], 5 Capsize_garden [on]
                   -> [garden type, length, wire thickness, wire open, capsized, ld, rd, lpwm, rpwm, LED bitmap (16 bit)]
  multimeter       1 Get_reading                                            -> [reading, signed 32 bit, mV]
Any other message (a robot search's Robot_configuration request among them) is logged and not answered: a device never
looks like a robot. Each request is printed (one line) to stdout, which the start script sends to $RUN/devices.log; the
devices' state is dumped to the --state file after each request.

Usage: devices.py --docking-station PTY --ate PTY --multimeter PTY [--state FILE] [--reading MV]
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
import time

sys.path.insert(0, os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "robot"))
from robot import Link, checksum  # the robot stand-in's serial line: opening, framing, reading frames in, sending

PACKET_TYPES = (30, 31)


class DockingStation:
    name = "docking_station"
    messages = {1: "Get_parameters", 2: "Set_signal_type"}

    def __init__(self):
        self.signal_type = 0            # WireSignalType A

    def handle(self, msg, payload):
        if msg == "Set_signal_type":
            if payload[0] > 2:
                raise ValueError("no signal type %d" % payload[0])
            self.signal_type = payload[0]
        return bytes([self.signal_type])

    def state(self):
        return dict(signal_type="ABC"[self.signal_type])


class Ate:
    name = "ate"
    messages = {1: "Get_parameters", 2: "Config_garden", 3: "Drive_motors", 4: "Leds", 5: "Capsize_garden"}

    def __init__(self):
        self.garden = [0, 0, 0, 0]      # garden type, garden length, wire thickness, wire open
        self.capsized = 0
        self.motors = [0, 0, 0, 0]      # left / right direction, left / right PWM
        self.leds = 0

    def handle(self, msg, payload):
        if msg == "Config_garden":
            self.garden = [payload[0], payload[1], payload[2], 1 if payload[3] else 0]
        elif msg == "Drive_motors":
            self.motors = list(payload[:4])
            if len(self.motors) < 4:
                raise ValueError("short payload")
        elif msg == "Leds":
            bitmap = payload[0] << 8 | payload[1]
            self.leds = self.leds | bitmap if payload[2] else self.leds & ~bitmap
        elif msg == "Capsize_garden":
            self.capsized = 1 if payload[0] else 0
        return bytes(self.garden + [self.capsized] + self.motors) + struct.pack(">H", self.leds)

    def state(self):
        return dict(garden_type=self.garden[0], garden_length=self.garden[1], wire_thickness=self.garden[2],
                    wire_open=self.garden[3], capsized=self.capsized, left_direction=self.motors[0],
                    right_direction=self.motors[1], left_pwm=self.motors[2], right_pwm=self.motors[3], leds=self.leds)


class Multimeter:
    name = "multimeter"
    messages = {1: "Get_reading"}

    def __init__(self, reading):
        self.reading = reading          # mV on its DC-volt range

    def handle(self, msg, payload):
        return struct.pack(">i", self.reading)

    def state(self):
        return dict(reading_mv=self.reading)


class Line(Link):
    """One device's end of its serial line: frames in, replies out after 10-30 ms."""

    def __init__(self, device, path):
        self.device = device
        self.path = path
        self.fd = self.open(path)
        self.rx = bytearray()
        self.out = []                   # (due, frame)
        self.requests = {}
        self.changed = False

    def handle(self, ptype, msg_id, pids, payload):
        pids = bytes(pids)
        msg = self.device.messages.get(msg_id) if ptype in PACKET_TYPES else None
        detail = "%s %s ids=%s payload=%s" % (self.device.name, msg or "id%d/type%d" % (msg_id, ptype), pids.hex(), payload.hex())
        self.requests[msg or "other"] = self.requests.get(msg or "other", 0) + 1
        self.changed = True
        if msg is None:
            log("<- %s (not answered)" % detail)
            return
        log("<- " + detail)
        try:
            reply = self.device.handle(msg, payload)
        except (IndexError, ValueError) as e:           # a malformed request: the device ignores it
            log("   ignored: %r" % e)
            return
        f = bytes([0xAA, 6 + len(reply) + 1, ptype, msg_id]) + pids + reply
        self.out.append((time.monotonic() + random.uniform(0.01, 0.03), f + bytes([checksum(f)])))

    def read(self):
        try:
            data = os.read(self.fd, 4096)
        except (BlockingIOError, InterruptedError):
            return
        except OSError:
            time.sleep(0.05)            # the other end is closed for now
            return
        self.feed(data)


def log(text):
    print(datetime.datetime.now().strftime("%H:%M:%S.%f")[:-3] + " " + text, flush=True)


def dump(lines, state_file):
    if not state_file:
        return
    state = {l.device.name: dict(l.device.state(), port=l.path, requests=l.requests) for l in lines}
    tmp = state_file + ".tmp"
    with open(tmp, "w") as f:
        json.dump(state, f, indent=1)
    os.replace(tmp, state_file)


def main():
    ap = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    ap.add_argument("--docking-station", required=True, help="the docking station's end of its serial line")
    ap.add_argument("--ate", required=True, help="the ATE rig's end of its serial line")
    ap.add_argument("--multimeter", required=True, help="the multimeter's end of its serial line")
    ap.add_argument("--state", default=None, help="file the state dump is written to")
    ap.add_argument("--reading", type=int, default=24350, help="the multimeter's reading in mV")
    args = ap.parse_args()
    signal.signal(signal.SIGTERM, lambda *a: sys.exit(0))
    lines = [Line(DockingStation(), args.docking_station), Line(Ate(), args.ate), Line(Multimeter(args.reading), args.multimeter)]
    log("devices stand-in: " + ", ".join("%s on %s" % (l.device.name, l.path) for l in lines))
    dump(lines, args.state)
    by_fd = {l.fd: l for l in lines}
    while True:
        due = [l.out[0][0] for l in lines if l.out]
        timeout = max(0.005, min(due) - time.monotonic()) if due else 0.5
        ready, _, _ = select.select(list(by_fd), [], [], timeout)
        for fd in ready:
            by_fd[fd].read()
        for l in lines:
            l.flush()
        if any(l.changed for l in lines):
            for l in lines:
                l.changed = False
            dump(lines, args.state)


if __name__ == "__main__":
    main()
