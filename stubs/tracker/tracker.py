#!/usr/bin/env python3
"""Stands in for the Bluetooth GPS tracker in the truck (reached through the Bluetooth stand-in,
stubs/Franson, which connects a device's serial port to host:port of its line in the device list).

    python3 tracker.py TRACKFILE [--port 7401] [--step 10] [--odometer 1000]

Listens on 127.0.0.1:PORT. The truck drives the track in real time from the moment the tracker starts:
fix k is taken at start + k*STEP seconds; after the last line the truck stays parked there (speed 0).

Track file: one fix a line, "lat,lon[,speed_mph[,heading_deg]]" (commas or blanks, '#' comments).
Without speed, it is the distance to the next fix over STEP; without heading, the bearing to it.
The odometer (km) starts at ODOMETER and adds the distance driven.

Request (as GPSHandler.PollDevice writes it): "TPG-RTPosition-<n>\\0<options>\\0", options
"key=value;..." where nr=N asks for the last N fixes (default 120). The answer is those fixes, oldest
first, each a 45-byte record (little-endian):
  0 'R'  1 'T'  2..14 zero  15 f32 longitude  19 f32 latitude  23 f32 odometer  27 f32 heading
  31..32 zero  33 u8 speed mph  34..39 UTC time: year-2000, month, day, hour, minute, second  40..44 zero
The connection stays open for further requests until the handheld closes it.
"""
import argparse
import math
import socketserver
import struct
import time


def distance_km(a, b):
    la1, lo1, la2, lo2 = map(math.radians, (a[0], a[1], b[0], b[1]))
    h = math.sin((la2 - la1) / 2) ** 2 + math.cos(la1) * math.cos(la2) * math.sin((lo2 - lo1) / 2) ** 2
    return 2 * 6371.0 * math.asin(math.sqrt(h))


def bearing(a, b):
    la1, lo1, la2, lo2 = map(math.radians, (a[0], a[1], b[0], b[1]))
    y = math.sin(lo2 - lo1) * math.cos(la2)
    x = math.cos(la1) * math.sin(la2) - math.sin(la1) * math.cos(la2) * math.cos(lo2 - lo1)
    return math.degrees(math.atan2(y, x)) % 360


def load_track(path, step, odometer):
    pts = []
    for line in open(path):
        f = line.split('#')[0].replace(',', ' ').split()
        if f:
            pts.append([float(v) for v in f])
    if not pts:
        raise SystemExit('no fixes in ' + path)
    fixes = []
    for i, p in enumerate(pts):
        nxt = pts[i + 1] if i + 1 < len(pts) else None
        d = distance_km(p, nxt) if nxt else 0.0
        speed = p[2] if len(p) > 2 else d / step * 3600 / 1.609344
        if len(p) > 3:
            heading = p[3]
        elif nxt:
            heading = bearing(p, nxt)
        else:
            heading = fixes[-1][3] if fixes else 0.0
        fixes.append((p[0], p[1], odometer, heading, speed))
        odometer += d
    return fixes


def record(fix, when):
    lat, lon, odo, heading, speed = fix
    t = time.gmtime(when)
    return (b'RT' + bytes(13) + struct.pack('<ffff', lon, lat, odo, heading) + bytes(2)
            + bytes([min(255, int(speed)), t.tm_year - 2000, t.tm_mon, t.tm_mday, t.tm_hour, t.tm_min, t.tm_sec])
            + bytes(5))


class Tracker(socketserver.BaseRequestHandler):
    def handle(self):
        buf = b''
        while True:
            data = self.request.recv(4096)
            if not data:
                return
            buf += data
            while buf.count(b'\0') >= 2:
                cmd, opts, buf = buf.split(b'\0', 2)
                if cmd.startswith(b'TPG-RTPosition'):
                    self.request.sendall(self.server.answer(opts.decode('ascii', 'replace')))


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True

    def answer(self, opts):
        nr = 120
        for kv in opts.split(';'):
            k, _, v = kv.partition('=')
            if k.strip() == 'nr' and v.strip().isdigit():
                nr = int(v)
        now = time.time()
        taken = int((now - self.start) // self.step) + 1
        out = []
        for k in range(max(0, taken - nr), taken):
            fix = self.fixes[min(k, len(self.fixes) - 1)]
            if k >= len(self.fixes):
                fix = fix[:4] + (0,)
            out.append(record(fix, self.start + k * self.step))
        return b''.join(out)


def main():
    ap = argparse.ArgumentParser(description='GPS tracker stand-in')
    ap.add_argument('track')
    ap.add_argument('--port', type=int, default=7401)
    ap.add_argument('--step', type=float, default=10)
    ap.add_argument('--odometer', type=float, default=1000.0)
    a = ap.parse_args()
    srv = Server(('127.0.0.1', a.port), Tracker)
    srv.fixes = load_track(a.track, a.step, a.odometer)
    srv.step = a.step
    srv.start = int(time.time())
    srv.serve_forever()


if __name__ == '__main__':
    main()
