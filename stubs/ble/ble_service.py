#!/usr/bin/env python3
"""Stand-in for the BLE service (the program the BLE folder's .bat starts, which reaches robots over Bluetooth through
a USB dongle), which cannot be had here: Bluetooth is not rebuilt.

It holds COM102, the service's end of the virtual serial port pair COM101/COM102 (made by stubs/ble/start with socat),
and the "devices in range" given on its command line: a robot stand-in of its own per NAME=FAMILY (stubs/robot/robot.py
on a private pseudo-terminal pair, so the serial robot line stays free) and a device that is no robot per bare NAME.
While it is connected to a device, the bytes written to COM101 go to that device's robot and the robot's bytes come back
on COM101; otherwise (or for a device that is no robot) they are dropped. The program (src/BLE.cs) asks it over HTTP:

  GET /Scan?time=MS        -> the names of the devices in range, one a line, after scanning MS milliseconds
                              (a robot is in range while its stand-in runs)
  GET /Connect?device=NAME -> "OK": connected to NAME (a connection held before is dropped); "ERROR ..." when
                              NAME is not in range
  GET /Disconnect          -> "OK": no device connected

Usage: ble_service.py LINE PORT DEVICE...   (LINE: COM102's device; DEVICE: NAME=FAMILY or NAME)
Robots' logs and state dumps in $RUN/ble-robot-N.*; each request and connection is printed to stdout.
"""
import datetime
import os
import select
import signal
import subprocess
import sys
import threading
import time
import tty
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse

RUN = os.environ.get("RUN", "/tmp/stubs-run")
ROBOT_PY = os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "robot", "robot.py")

lock = threading.Lock()
devices = {}        # name -> Device
connected = None    # the Device connected to, or None


def log(text):
    print(datetime.datetime.now().strftime("%H:%M:%S.%f")[:-3] + " " + text, flush=True)


class Device:
    """A device in range; a robot one runs a robot stand-in on its own pseudo-terminal pair."""

    def __init__(self, number, name, family):
        self.name, self.family = name, family
        self.master = self.process = None
        if family:
            self.master, slave = os.openpty()
            tty.setraw(slave)
            self.slave = slave       # kept open: the line stays up while the robot restarts
            out = open(os.path.join(RUN, "ble-robot-%d.log" % number), "w")
            self.process = subprocess.Popen([sys.executable, "-u", ROBOT_PY, "--device", os.ttyname(slave), "--type", family,
                                             "--state", os.path.join(RUN, "ble-robot-%d.state.json" % number)],
                                            stdout=out, stderr=out)

    def in_range(self):
        return self.process is None or self.process.poll() is None


def open_line(path):
    for _ in range(100):
        try:
            fd = os.open(path, os.O_RDWR | os.O_NOCTTY | os.O_NONBLOCK)
            tty.setraw(fd)
            return fd
        except OSError:
            time.sleep(0.1)
    sys.exit("cannot open " + path)


def write(fd, data):
    try:
        os.write(fd, data)
    except OSError:
        pass                # a full line: the bytes are lost, as over the air


def relay(line):
    """Passes the bytes between COM102 and the connected robot; the other robots' bytes are dropped."""
    robots = [d for d in devices.values() if d.master is not None]
    while True:
        ready, _, _ = select.select([line] + [d.master for d in robots], [], [], 0.5)
        for fd in ready:
            try:
                data = os.read(fd, 4096)
            except OSError:
                continue
            with lock:
                target = connected
            if fd == line:
                if target is not None and target.master is not None:
                    write(target.master, data)
            elif target is not None and fd == target.master:
                write(line, data)


def scan(q):
    time.sleep(min(int(q.get("time", "1000")), 10000) / 1000.0)
    return "".join(d.name + "\n" for d in devices.values() if d.in_range())


def connect(q):
    global connected
    device = devices.get(q.get("device", ""))
    if device is None or not device.in_range():
        return "ERROR Device %s is not in range" % q.get("device", "")
    with lock:
        connected = device
    log("connected to %s" % device.name)
    return "OK"


def disconnect(q):
    global connected
    with lock:
        if connected is not None:
            log("disconnected from %s" % connected.name)
        connected = None
    return "OK"


CALLS = {"/Scan": scan, "/Connect": connect, "/Disconnect": disconnect}


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlparse(self.path)
        call = CALLS.get(url.path)
        if call is None:
            self.send_error(404)
            return
        q = {k: v[0] for k, v in parse_qs(url.query).items()}
        answer = call(q).encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(answer)))
        self.end_headers()
        self.wfile.write(answer)

    def log_message(self, fmt, *args):
        log(self.requestline)


def main():
    if len(sys.argv) < 3:
        sys.exit(__doc__)
    for number, arg in enumerate(sys.argv[3:], 1):
        name, _, family = arg.partition("=")
        devices[name] = Device(number, name, family)
    signal.signal(signal.SIGTERM, lambda *a: sys.exit(0))
    line = open_line(sys.argv[1])
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[2])), Handler)
    threading.Thread(target=relay, args=(line,), daemon=True).start()
    log("BLE service stand-in on %s, port %s, devices %s" % (sys.argv[1], sys.argv[2], ", ".join(devices)))
    try:
        server.serve_forever()
    finally:
        for d in devices.values():
            if d.process is not None:
                d.process.terminate()


if __name__ == "__main__":
    main()
