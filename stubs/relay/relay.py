#!/usr/bin/env python3
"""Stand-in for the remote-access relay server (remote-access.example), which cannot be had here.

A small HTTP service that keeps remote-access sessions and passes robot frames between the program
(src/HttpClientDevice.cs) and the robots connected to it. Its robots are robot stand-ins of its own
(stubs/robot/robot.py, one per type given), each started on a private pseudo-terminal pair so that the
serial robot line stays free; a robot is known by the serial number its EEPROM strings hold (read from
its state dump). Every request is signed as HttpAPI.Get_command_ross signs it: the URL ends in
"&Code=" + MD5(URL before it + agreed key) in hex; a request with a wrong code is refused (403).

  GET /Relay/Open?Serial=S&Station=N&Session=ID  -> "OK <session id>": resumes session ID when it is this
                                                    robot's, else opens a new one; the robot's replies now
                                                    go to this session ("ERROR ..." for an unknown robot)
  GET /Relay/Send?Session=ID&Data=HEX            -> "OK": the bytes are written to the session's robot
  GET /Relay/Receive?Session=ID                  -> "OK <HEX>": the bytes the robot sent since the last pull
  GET /Relay/Close?Session=ID                    -> "OK": the session lets its robot go (it can be resumed)

Usage: relay.py PORT ROBOT_TYPE...   (robots' logs and state dumps in $RUN/relay-robot-N.*)
"""
import hashlib
import json
import os
import random
import signal
import subprocess
import sys
import threading
import tty
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs

AGREED_KEY = os.environ.get("RELAY_AGREED_KEY", "<CRC_AGREED_KEY>")   # the code's placeholder, as HttpAPI has it
RUN = os.environ.get("RUN", "/tmp/stubs-run")
ROBOT_PY = os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "robot", "robot.py")

lock = threading.Lock()
robots = []
sessions = {}   # id -> Session


class Robot:
    """A robot stand-in on its own pseudo-terminal pair; what it sends goes to the session holding it."""

    def __init__(self, number, family):
        self.state_file = os.path.join(RUN, "relay-robot-%d.state.json" % number)
        self.master, slave = os.openpty()
        tty.setraw(slave)
        self.slave = slave       # kept open: the line stays up while the robot restarts
        log = open(os.path.join(RUN, "relay-robot-%d.log" % number), "w")
        self.process = subprocess.Popen([sys.executable, "-u", ROBOT_PY, "--device", os.ttyname(slave),
                                         "--type", family, "--state", self.state_file], stdout=log, stderr=log)
        self.session = None
        threading.Thread(target=self.read, daemon=True).start()

    def serials(self):
        try:
            with open(self.state_file) as f:
                return set(json.load(f)["strings"].values()) - {""}
        except (OSError, ValueError, KeyError):
            return set()

    def read(self):
        while True:
            data = os.read(self.master, 4096)
            with lock:
                if self.session is not None:
                    self.session.pending += data

    def write(self, data):
        os.write(self.master, data)


class Session:
    def __init__(self, number, serial, station, robot):
        self.id, self.serial, self.station, self.robot = number, serial, station, robot
        self.pending = bytearray()

    def attach(self):
        if self.robot.session is not self:      # a resumed session keeps what the robot sent meanwhile
            self.pending.clear()
        self.robot.session = self

    def attached(self):
        return self.robot.session is self


def open_session(q):
    serial, station = q.get("Serial", ""), q.get("Station", "")
    if not serial or not station:
        return "ERROR Robot serial and station name are needed"
    robot = next((r for r in robots if serial in r.serials()), None)
    if robot is None:
        return "ERROR Robot %s is not connected to the relay" % serial
    with lock:
        session = sessions.get(int(q.get("Session") or 0))
        if session is None or session.serial != serial:
            number = random.randint(1000, 99999)
            while number in sessions:
                number = random.randint(1000, 99999)
            session = sessions[number] = Session(number, serial, station, robot)
        session.station = station
        session.attach()
    return "OK %d" % session.id


def held_session(q):
    """(session, None) for an open session of the request, else (None, error answer)."""
    session = sessions.get(int(q.get("Session") or 0))
    if session is None:
        return None, "ERROR Unknown session"
    if not session.attached():
        return None, "ERROR Session %d is closed" % session.id
    return session, None


def send(q):
    with lock:
        session, error = held_session(q)
    if error:
        return error
    session.robot.write(bytes.fromhex(q.get("Data", "")))
    return "OK"


def receive(q):
    with lock:
        session, error = held_session(q)
        if error:
            return error
        data = bytes(session.pending)
        session.pending.clear()
    return "OK " + data.hex().upper()


def close(q):
    with lock:
        session, error = held_session(q)
        if error:
            return error
        session.robot.session = None
    return "OK"


CALLS = {"/Relay/Open": open_session, "/Relay/Send": send, "/Relay/Receive": receive, "/Relay/Close": close}


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        path, _, query = self.path.partition("?")
        signed, sep, code = query.rpartition("&Code=")
        url = "http://%s%s?%s" % (self.headers.get("Host", ""), path, signed)
        call = CALLS.get(path)
        if call is None:
            return self.answer(404, "ERROR Unknown call")
        if not sep or hashlib.md5((url + AGREED_KEY).encode("ascii", "replace")).hexdigest() != code.lower():
            return self.answer(403, "ERROR Bad code")
        try:
            q = {k: v[0] for k, v in parse_qs(signed, keep_blank_values=True).items()}
            self.answer(200, call(q))
        except (ValueError, OSError) as e:
            self.answer(400, "ERROR %s" % e)

    def answer(self, status, text):
        body = text.encode()
        self.send_response(status)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, fmt, *args):
        if "/Relay/Receive" not in self.path:       # the pulls would drown the log
            sys.stdout.write("%s %s\n" % (self.log_date_time_string(), fmt % args))
            sys.stdout.flush()


def main():
    port = int(sys.argv[1])
    for number, family in enumerate(sys.argv[2:] or ["RK"], 1):
        robots.append(Robot(number, family))
    signal.signal(signal.SIGTERM, lambda *a: sys.exit(0))
    server = ThreadingHTTPServer(("127.0.0.1", port), Handler)
    print("relay stand-in on port %d, robots %s" % (port, " ".join(sys.argv[2:] or ["RK"])), flush=True)
    try:
        server.serve_forever()
    finally:
        for r in robots:
            r.process.terminate()


if __name__ == "__main__":
    main()
