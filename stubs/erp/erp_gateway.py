#!/usr/bin/env python3
"""Stand-in for the company's Priority ERP web gateway (priority-gateway.example), which cannot be had here.

A small HTTP service answering the three calls of src/API/PriorityAPI.cs from the robot records of a CSV file
(robots.csv beside this file: one robot a row, the header names the fields in the order a look-up answers them).
Updates change the records held in memory, so later look-ups return them; the file itself is not written.

  GET  /robots/<serial>                              -> "ErrorCode=..", "ErrorMsg=..", then "<field>=<value>" a line
  POST /robots/<serial>/procedures/Mainboard_replacement   (form RobotType, MainboardSerialNumber, MainboardVersion)
       -> the robot's software version, or "Replacement procedure was: Unsuccessful. <reason>"
  POST /robots/<serial>/mainboard                    (same form) -> "" when recorded, the reason otherwise

Usage: erp_gateway.py RECORDS.csv PORT
"""
import csv
import datetime
import re
import sys
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, unquote

NO_DATA = (220, "No Data Found")
NOT_VALID = (250, "Parameter input is not valid")
PLATFORMS = {1: "RS Robot", 2: "RC Robot", 3: "RX Robot", 4: "RK Robot"}  # GlobalVariables.RobotType values

lock = threading.Lock()
fields = []
robots = {}  # serial -> record (dict)


def load(path):
    with open(path, newline="", encoding="utf-8") as f:
        reader = csv.DictReader(f)
        fields.extend(reader.fieldnames)
        for row in reader:
            robots[row["SerialNumber"]] = row


def find(serial):
    """(record, None) or (None, (code, message))."""
    if not re.fullmatch(r"[A-Za-z0-9]+", serial):
        return None, NOT_VALID
    record = robots.get(serial)
    return (record, None) if record else (None, NO_DATA)


def look_up(serial):
    record, error = find(serial)
    if error:
        return "ErrorCode=%d\nErrorMsg=%s\n" % error
    return "ErrorCode=0\nErrorMsg=\n" + "".join("%s=%s\n" % (name, record[name]) for name in fields)


def mainboard_check(serial, form):
    """(record, None) or (None, reason) for a mainboard update of the robot."""
    record, error = find(serial)
    if error:
        return None, error[1]
    if not re.fullmatch(r"[A-Za-z0-9]+", form.get("MainboardSerialNumber", "")) or not form.get("MainboardVersion", "").isdigit():
        return None, NOT_VALID[1]
    return record, None


def replacement(serial, form):
    record, reason = mainboard_check(serial, form)
    if record is not None and PLATFORMS.get(int(form.get("RobotType", "0") or 0)) != record["Platform"]:
        record, reason = None, "Robot type does not match the platform %s" % record["Platform"]
    if record is None:
        return "Replacement procedure was: Unsuccessful. " + reason
    record["MainboardSerialNumber"] = form["MainboardSerialNumber"]
    record["MainboardVersion"] = form["MainboardVersion"]
    record["MainboardReplacements"] = str(int(record["MainboardReplacements"] or 0) + 1)
    record["LastMainboardReplacement"] = datetime.date.today().isoformat()
    return record["SoftwareVersion"]


def mainboard_report(serial, form):
    record, reason = mainboard_check(serial, form)
    if record is None:
        return "Mainboard version was not recorded: " + reason
    record["MainboardSerialNumber"] = form["MainboardSerialNumber"]
    record["MainboardVersion"] = form["MainboardVersion"]
    record["LastMainboardReport"] = datetime.date.today().isoformat()
    return ""


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def answer(self, status, text):
        body = text.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def parts(self):
        return [unquote(p) for p in self.path.split("?")[0].strip("/").split("/")]

    def do_GET(self):
        parts = self.parts()
        if len(parts) != 2 or parts[0] != "robots":
            return self.answer(404, "Unknown call")
        with lock:
            self.answer(200, look_up(parts[1]))

    def do_POST(self):
        length = int(self.headers.get("Content-Length") or 0)
        form = {k: v[0] for k, v in parse_qs(self.rfile.read(length).decode("utf-8"), keep_blank_values=True).items()}
        parts = self.parts()
        with lock:
            if len(parts) == 4 and parts[0] == "robots" and parts[2:] == ["procedures", "Mainboard_replacement"]:
                text = replacement(parts[1], form)
            elif len(parts) == 3 and parts[0] == "robots" and parts[2] == "mainboard":
                text = mainboard_report(parts[1], form)
            else:
                return self.answer(404, "Unknown call")
            self.log_message("%s %s -> %r", parts[1], form, text)
            self.answer(200, text)


if __name__ == "__main__":
    load(sys.argv[1])
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[2])), Handler).serve_forever()
