#!/usr/bin/env python3
"""Stand-in for the dispatch server the handheld talks to over TCP (src/SolneLor/Client.cs,
src/NorleRio/ClientSocket.cs, FileUtil.cs). Python 3, standard library only.

Run:   python3 stubs/dispatch/server.py [--port N] [--config path/provision.config]
                                        [--data DIR] [--state DIR] [--outbox DIR]
Listens on 127.0.0.1. Port: --port, else PrimaryPortNumber of the provision.config given with
--config, else 5555. Defaults: --data stubs/dispatch/data, --state stubs/dispatch/state,
--outbox <state>/outbox (all beside this file).

Data (read at every use, so edits apply at once), JSON in --data:
  fleet.json      drivers {id, password, name, route, truck, trailer, trailer2}; trucks; trailers;
                  trackers {address "0x"+12 hex, truck}
  customers.json  {code, name, contact, address1, address2, city, prov, postal, phone,
                  receivers [..], lat, lon}
  routes.json     routes {route, route_id, stops [...]}; a stop takes its customer's fields unless it
                  sets them; stop types D P p d S E; geofence = [[lat, lon], ...]
  settings.json   adhoc_decision (accept|decline), first_new_stop_id, page_size
Geofence on the wire (stop field 23): "lat,lon;lat,lon;..." polygon corners, decimal degrees. The
tree does not define the format (GeoInfo is missing); GeoInfo must parse this one.

A route sent again leaves out stops completed ('S'/'Z') or cancelled and adds accepted ad hoc
pickups; that progress starts over at a login after a log-off ('l') or on another route.
'K' with fields LA<lat> and LO<lon> (frmPickList: the handheld's last fix) lists customers nearest
first, "dist" in km; other searches match the frmSearchList codes and sort by name.

State (--state): state.json (handheld ids keyed by the serial of 'P', login, route progress, offers,
ids given to handheld-made pickups, tracker assignments from 'X'); log/<handheld>.log, one entry per
device frame: a decoded line and the raw record in hex.

Tester drops (--outbox/<handheld id>/*.txt, read in name order, one file per poll; each file's
frames go out one per device frame as replies to 'H' polls and to the device's own acks
m/r/q/e; done files move to <handheld id>/done/). First line is the kind:
  MESSAGE         then "key: value" lines from / subject / reply (defaults DISPATCH, Message, from),
                  a blank line, and the body ('|' or new lines become line breaks on the device)
  ADHOC           ad hoc pickup offer: customer: CODE (customers.json, required), stop_id: N
                  (optional), comment:, open:/close:/arrive:/depart: HH:mm, signature: Y,
                  decision: accept|decline (dispatch's answer when the driver accepts; default
                  settings.json), and any number of "order: NUM WEIGHT PIECES [VOLUME]"
  CANCEL          stop ids (comma, space or line separated); ids this handheld was never sent
                  are left out, since the device stops at an unknown id
  RECALL          stop ids of open ad hoc offers to withdraw ('Y' id 'N')
  ROUTE           send the handheld's route again ('R', plus 's' frames past 64 KiB)
"""
import argparse, datetime, hashlib, json, math, os, re, shutil, socket, socketserver, struct
import threading, time, xml.etree.ElementTree as ET

HERE = os.path.dirname(os.path.abspath(__file__))
LOCK = threading.RLock()
OPT = None
QUEUED = set('GETnUuMZSWJDlt')      # records from data.txt / hpdata.txt: store, answer 'A'
POLLS = set('Hmrqe')               # priority messages that may carry a pending push back


# ---------------------------------------------------------------- data and state files
def data(name):
    with open(os.path.join(OPT.data, name)) as f:
        return json.load(f)


def load_state():
    p = os.path.join(OPT.state, 'state.json')
    if os.path.exists(p):
        with open(p) as f:
            return json.load(f)
    return {'serials': {}, 'handhelds': {}, 'next_msg_id': 1, 'next_stop_id': 0, 'trackers': {}}


def save_state():
    p = os.path.join(OPT.state, 'state.json')
    with open(p + '.tmp', 'w') as f:
        json.dump(STATE, f, indent=1)
    os.replace(p + '.tmp', p)


def handheld(hid):
    return STATE['handhelds'].get(str(hid))


def new_stop_id():
    if STATE['next_stop_id'] <= 0:
        STATE['next_stop_id'] = data('settings.json').get('first_new_stop_id', 9001)
    STATE['next_stop_id'] += 1
    return STATE['next_stop_id'] - 1


def find(items, key, value):
    return next((i for i in items if str(i.get(key, '')).upper() == str(value).upper()), None)


def mac(a):
    """"0x" + 12 hex digits; the device checks for a lower-case "0x" (Client.ProcessLogin)."""
    return '0x' + a[2:14].upper()


def trackers():
    """address -> truck, from fleet.json with the 'X' assignments on top."""
    t = {mac(x['address']): x['truck'] for x in data('fleet.json').get('trackers', [])}
    t.update(STATE['trackers'])
    return t


# ---------------------------------------------------------------- rendering for the device
def txt(v):
    """7-bit ASCII without the separators the device splits on."""
    if isinstance(v, bool):
        return 'Y' if v else 'N'
    s = '' if v is None else str(v)
    return ''.join(c if 32 <= ord(c) < 127 else '?' for c in s.replace('\t', ' ').replace('\n', '|').replace('\r', ''))


def num(v, fmt='%.1f'):
    return fmt % float(v or 0)


def stop_line(stop, route_id, custs):
    """One stop in the layout Client.SaveStop parses (27 fields, then the orders)."""
    c = custs.get(stop.get('customer', ''), {})
    g = lambda k, d='': stop.get(k, c.get(k, d))
    code = txt(stop.get('customer', ''))
    if stop.get('comment'):
        code += '\x0c' + txt(stop['comment'])
    f = [stop['type'] + num(g('lat', 0), '%.6f'), num(g('lon', 0), '%.6f'), txt(bool(stop.get('cod'))),
         num(stop.get('cod_amount'), '%.2f'), txt(stop.get('trailer')), txt(stop.get('trailer2')),
         str(route_id), str(stop['stop_id']), str(stop.get('stop_num', 0)), code]
    f += [txt(g(k)) for k in ('contact', 'name', 'address1', 'address2', 'city', 'prov', 'postal', 'phone')]
    f += [t if re.match(r'^\d\d:\d\d$', str(t)) else '00:00' for t in (g(k) for k in ('open', 'close', 'arrive', 'depart'))]
    f += [txt(';'.join(g('receivers', []))),
          ';'.join('%.6f,%.6f' % (a, b) for a, b in stop.get('geofence', [])),
          txt(bool(stop.get('signature'))), str(int(stop.get('allow_minutes', 0))), str(len(stop.get('orders', [])))]
    for o in stop.get('orders', []):
        st = custs.get(o.get('st', ''), {})
        f += [txt(o['order_num']), num(o.get('weight')), num(o.get('volume')), str(int(o.get('pieces', 0))),
              txt(o.get('comment')), txt(o.get('weight_uofm')), txt(o.get('size_uofm')), txt(o.get('st'))]
        f += [txt(st.get(k)) for k in ('contact', 'name', 'address1', 'address2', 'city', 'prov', 'postal', 'phone')]
        f += [num(o.get('decl_value'), '%.2f'), txt(bool(o.get('danger')))]
        f += [txt(o.get(k)) for k in ('skids', 'commodity', 'mode', 'commtype', 'custprosticky', 'floor_space')]
        f += [str(int(o.get('host_id', 0)))]
        f += [txt(bool(o.get(k))) for k in ('reqreturn', 'reqcube', 'reqpalletsealed', 'reqdangerous', 'tobeweighed')]
        f.append(str(len(o.get('details', []))))
        for d in o.get('details', []):
            f += [str(int(d.get('host_id', 0))), str(int(d.get('pallet', 0))), num(d.get('pallet_floor'), '%.2f'),
                  str(int(d.get('pieces', 0))), txt(d.get('piece_type')), num(d.get('weight'), '%.2f'),
                  txt(d.get('weight_type')), num(d.get('temperature')), txt(d.get('temp_type')),
                  num(d.get('misc'), '%.2f'), txt(d.get('misc_type')), txt(d.get('commodity'))]
        f.append(str(len(o.get('items', []))))
        for i in o.get('items', []):       # 5 fields, 7 the device skips, danger
            f += [txt(i.get('item_type')), txt(i.get('damage')), txt(i.get('comments')), txt(i.get('item_code')),
                  str(int(i.get('pieces', 0)))] + [''] * 7 + [txt(bool(i.get('danger')))]
    return '\t'.join(f)


def route_of(name):
    return find(data('routes.json')['routes'], 'route', name)


def route_frames(hh):
    """The handheld's route now: data stops less completed and cancelled, plus accepted ad hocs.
    One 'R' frame, then 's' frames so that no payload passes 65535 bytes. LF between lines only."""
    r = route_of(hh.get('route', ''))
    if r is None:
        return []
    custs = {c['code']: c for c in data('customers.json')}
    gone = set(hh['completed']) | set(hh['cancelled'])
    stops = [s for s in r['stops'] if s['stop_id'] not in gone] + \
            [s for s in hh['accepted'].values() if s['stop_id'] not in gone]
    lines = [stop_line(s, r['route_id'], custs) for s in stops] or ['R0\t0']   # 'R0\t0' clears
    frames, cur = [], ''
    for ln in lines:
        if cur and len(cur) + 1 + len(ln) > 65535:
            frames.append(cur)
            cur = ''
        cur = cur + '\n' + ln if cur else ln
    frames.append(cur)
    hh['sent_stops'] = sorted(set(hh.get('sent_stops', [])) | {s['stop_id'] for s in stops})
    return [('R' if i == 0 else 's', f.encode('ascii')) for i, f in enumerate(frames)]


# ---------------------------------------------------------------- tester drops
def outbox_dir(hid):
    return os.path.join(OPT.outbox, str(hid))


def parse_drop(hid, hh, path):
    """A tester file -> list of (cmd, payload) frames for this handheld."""
    with open(path, encoding='latin-1') as f:
        lines = f.read().replace('\r\n', '\n').split('\n')
    while lines and not lines[0].strip():
        lines.pop(0)
    kind = lines.pop(0).strip().upper() if lines else ''
    keys, body = {}, []
    orders = []
    for i, ln in enumerate(lines):
        if kind == 'MESSAGE' and not ln.strip():
            body = lines[i + 1:]
            break
        m = re.match(r'\s*([A-Za-z_]+)\s*:\s*(.*)$', ln)
        if m and m.group(1).lower() == 'order':
            orders.append(m.group(2).split())
        elif m:
            keys[m.group(1).lower()] = m.group(2).strip()
    ids = [int(x) for x in re.findall(r'-?\d+', '\n'.join(lines))]
    if kind == 'MESSAGE':
        mid = STATE['next_msg_id']
        STATE['next_msg_id'] += 1
        frm = keys.get('from', 'DISPATCH')
        text = '\t'.join(txt(x) for x in (frm, keys.get('subject', 'Message'),
                                          '|'.join(body).rstrip('|'), keys.get('reply', frm)))
        return [('M', struct.pack('<i', mid) + text.encode('ascii'))]
    if kind == 'ADHOC':
        custs = {c['code']: c for c in data('customers.json')}
        if keys.get('customer') not in custs:
            raise ValueError('unknown customer %r' % keys.get('customer'))
        sid = int(keys['stop_id']) if 'stop_id' in keys else new_stop_id()
        stop = {'stop_id': sid, 'type': 'P', 'stop_num': 0, 'customer': keys['customer'],
                'comment': keys.get('comment', ''), 'signature': keys.get('signature', 'N').upper() == 'Y',
                'orders': [{'order_num': o[0], 'weight': float(o[1]) if len(o) > 1 else 0,
                            'pieces': int(o[2]) if len(o) > 2 else 0, 'volume': float(o[3]) if len(o) > 3 else 0,
                            'st': keys.get('customer'), 'details': [], 'items': []} for o in orders]}
        for k in ('open', 'close', 'arrive', 'depart'):
            if k in keys:
                stop[k] = keys[k]
        r = route_of(hh.get('route', '')) or {'route_id': 0}
        hh['offers'][str(sid)] = {'stop': stop, 'decision': keys.get('decision', '')}
        return [('E', stop_line(stop, r['route_id'], custs).encode('ascii'))]
    if kind == 'CANCEL':
        known = set(hh.get('sent_stops', [])) | {int(k) for k in hh['offers']} | {int(k) for k in hh['accepted']}
        ok = [i for i in ids if i in known]
        if ok != ids:
            note(hid, 'CANCEL %s: left out ids never sent to this handheld: %s' % (os.path.basename(path),
                                                                                   [i for i in ids if i not in known]))
        hh['cancelled'] = sorted(set(hh['cancelled']) | set(ok))
        for i in ok:
            hh['offers'].pop(str(i), None)
            hh['accepted'].pop(str(i), None)
        return [('Q', ','.join(map(str, ok)).encode('ascii'))] if ok else []
    if kind == 'RECALL':
        out = []
        for i in ids:
            if hh['offers'].pop(str(i), None) is not None:
                out.append(('Y', struct.pack('<i', i) + b'N'))
        return out
    if kind == 'ROUTE':
        return route_frames(hh)
    raise ValueError('unknown kind %r' % kind)


def next_push(hid, hh):
    """The next server-initiated frame for this handheld, or None."""
    if hh.get('route_pending'):
        hh['route_pending'] = False
        hh['pending'] = [[c, p.hex()] for c, p in route_frames(hh)] + hh['pending']
    while not hh['pending']:
        d = outbox_dir(hid)
        files = sorted(f for f in os.listdir(d) if f.endswith('.txt')) if os.path.isdir(d) else []
        if not files:
            return None
        path = os.path.join(d, files[0])
        os.makedirs(os.path.join(d, 'done'), exist_ok=True)
        try:
            hh['pending'] = [[c, p.hex()] for c, p in parse_drop(hid, hh, path)]
            note(hid, 'tester file %s -> %s' % (files[0], ''.join(c for c, _ in hh['pending']) or 'nothing'))
            dest = files[0]
        except Exception as e:
            note(hid, 'tester file %s refused: %s' % (files[0], e))
            dest = files[0] + '.bad'
        shutil.move(path, os.path.join(d, 'done', time.strftime('%Y%m%d%H%M%S-') + dest))
    c, p = hh['pending'].pop(0)
    return c, bytes.fromhex(p)


# ---------------------------------------------------------------- decoding device records
class Rd:
    def __init__(self, b):
        self.b, self.i = b, 0

    def take(self, n):
        if self.i + n > len(self.b):
            raise ValueError('short record')
        self.i += n
        return self.b[self.i - n:self.i]

    def u8(self): return self.take(1)[0]
    def i16(self): return struct.unpack('<h', self.take(2))[0]
    def i32(self): return struct.unpack('<i', self.take(4))[0]
    def f32(self): return round(struct.unpack('<f', self.take(4))[0], 6)

    def dt(self):
        y, mo, d, h, mi, s = self.take(6)
        return '%04d-%02d-%02d %02d:%02d:%02dZ' % (2000 + y, mo, d, h, mi, s)

    def field(self, delim=b'\t'):
        j = self.b.index(delim, self.i)
        s = self.b[self.i:j].decode('latin-1')
        self.i = j + 1
        return s

    def rest(self):
        s = self.b[self.i:]
        self.i = len(self.b)
        return s.decode('latin-1')


def dec_orders_z(r):
    out = []
    for _ in range(int(r.field())):
        o = [r.field() for _ in range(31)]
        bills = [r.field() for _ in range(int(r.field()))]
        imgs = [len(r.take(r.i32())) for _ in range(int(r.field(b'\b')))]
        cube = [[r.field() for _ in range(4)] for _ in range(int(r.field()))]
        dets = [[r.field() for _ in range(12)] for _ in range(int(r.field()))]
        items = [[r.field() for _ in range(8)] for _ in range(int(r.field()))]
        out.append('%s w=%s vol=%s pcs=%s damage=%r osd=%s/%r bills=%s photos=%s cube=%s details=%d items=%s'
                   % (o[0], o[1], o[2], o[4], o[27], o[29], o[28], bills, imgs, cube, len(dets),
                      [i[5] + ':' + i[6] for i in items]))
    return out


def dec_orders_s(r):
    out = []
    for _ in range(int(r.field())):
        o = [r.field() for _ in range(12)]
        bills = [r.field() for _ in range(int(r.field()))]
        cube = [[r.field() for _ in range(4)] for _ in range(int(r.field()))]
        imgs = [len(r.take(r.i32())) for _ in range(int(r.field(b'\b')))]
        out.append('%s damage=%r osd=%s/%r skids=%s bills=%s cube=%s photos=%s' % (o[0], o[1], o[3], o[2], o[5], bills, cube, imgs))
    return out


def dec_returns(r):
    return [[r.field() for _ in range(4)] for _ in range(int(r.field()))]


def dec_completion(cmd, r):
    """'Z' (Global.SendPickupToServer) and 'S' (Global.SendDeliveryToServer); photos are binary."""
    blk, sid, hh, rid, typ = r.u8(), r.i32(), r.i16(), r.i32(), chr(r.u8())
    s = 'stop=%d handheld=%d route_id=%d type=%s lat=%s lon=%s at %s' % (sid, hh, rid, typ, r.f32(), r.f32(), r.dt())
    r.dt()
    if cmd == 'Z':
        h = [r.field() for _ in range(18)]
        s += (' route=%s stop_num=%s cust=%s name=%r signer=%r comment=%r rescode=%r complete=%s space=%r trailers=%s/%s'
              % (h[0], h[1], h[2], h[4], h[11], h[12], h[13], h[14], h[15], h[16], h[17]))
        s += ' orders=%s' % dec_orders_z(r)
    else:
        h = [r.field() for _ in range(8)]
        s += ' signer=%r comment=%r pay=%s check=%r in_full=%s received=%s trailers=%s/%s' % tuple(h)
        s += ' orders=%s rescode=%r complete=%s' % (dec_orders_s(r), r.field(), r.field())
    return s + ' returns=%s signature=%dB' % (dec_returns(r), len(r.rest()))


def decode(cmd, ver, p):
    """Readable text for one device record (cmd, version, payload); layouts from the C# builders."""
    r = Rd(p)
    if cmd == 'S':
        try:
            return dec_completion(cmd, r)
        except ValueError:      # the frmSignature form (S v4), never built in this tree
            r = Rd(p)
            r.u8()
            s = 'signature form stop=%d handheld=%d lat=%s lon=%s' % (r.i32(), r.i16(), r.f32(), r.f32())
            return s + ' %s %s clarify/damage/comment=%r signature=%dB' % (
                r.dt(), r.dt(), [r.field() for _ in range(3)], len(r.rest()))
    if cmd == 'Z':
        return dec_completion(cmd, r)
    r.u8()
    hh = r.i16() if cmd != 'P' else None
    if cmd == 'G':
        s = 'route_id=%d first fix %s odometer=%s' % (r.i32(), r.dt(), r.f32())
        fixes = ['lon=%s lat=%s hdg=%s mph=%d' % (r.f32(), r.f32(), r.f32(), r.u8())]
        while r.i < len(p):
            fixes.append('+%ds lon=%s lat=%s hdg=%s mph=%d' % (r.u8(), r.f32(), r.f32(), r.f32(), r.u8()))
        return s + ' fixes: ' + '; '.join(fixes)
    if cmd == 'E':
        return 'enroute stop=%d seq=%d at %s' % (r.i32(), r.i32(), r.dt())
    if cmd == 'T':
        return 'arrived stop=%d lat=%s lon=%s at %s' % (r.i32(), r.f32(), r.f32(), r.dt())
    if cmd == 'n':
        sid, typ = r.i32(), r.u8()      # 3, 4, 10: literal types in unplan.cs / frmUnplanned.cs
        name = {3: ' (waited too long)', 4: ' (unplanned delay)', 10: ' (last stop)'}.get(typ, '')
        return 'notification stop=%d type=%d%s at %s text=%r' % (sid, typ, name, r.dt(), r.rest())
    if cmd == 'U':
        reason = r.u8()
        return ('unplanned %s route_id=%d lat=%s lon=%s detected %s stopped %s left %s comment=%r'
                % ('automatic' if reason == 255 else 'reason=%d' % reason, r.i32(), r.f32(), r.f32(), r.dt(), r.dt(), r.dt(), r.rest()))
    if cmd == 'u':
        return 'unplanned reason=%d for stop detected %s comment=%r' % (r.u8(), r.dt(), r.rest())
    if cmd == 'M':
        s = 'mail at %s route_id=%d ' % (r.dt(), r.i32())
        return s + 'truck/to/subject/body/driver=%r' % r.rest().split('\t')
    if cmd == 'W':
        return 'returns stop=%d returns=%s' % (r.i32(), dec_returns(r))
    if cmd == 'J':
        s = 'inspection route_id=%d at %s' % (r.i32(), r.dt())
        h = [r.field() for _ in range(6)]
        qs = [[r.field() for _ in range(4)] for _ in range(int(h[5]))]
        return s + ' pretrip=%s driver=%s truck=%s trailer=%s remarks=%r questions=%s signature=%dB' % (
            h[0], h[1], h[2], h[3], h[4], qs, len(r.rest()))
    if cmd == 'D':
        s = 'summary %s login %s now %s' % ('accepted' if r.u8() == 1 else 'accepted with comments', r.dt(), r.dt())
        s += ' driving=%dmin break=%dmin stops=%d avg=%d max=%d odo=%s-%s pieces=%d probills=%d route_id=%d' % (
            r.i16(), r.i16(), r.i16(), r.i16(), r.i16(), r.f32(), r.f32(), r.i16(), r.i16(), r.i32())
        return s + ' comment=%r signature=%dB' % (r.field(), len(r.rest()))
    if cmd == 'l':
        return 'log off reason=%r' % r.rest()[1:]
    if cmd == 't':
        return 'truck change to %r' % r.rest()
    if cmd == 'P':
        return 'commission %r' % r.rest().split('\t')
    if cmd == 'L':
        f = r.rest().split('\t')
        if len(f) > 1:
            f[1] = '*' * len(f[1])
        return 'login driver/password/truck/route/version/trailer/trailer2=%r' % f
    if cmd in 'gH':
        return {'g': 'route info, route logged in=%s' % r.rest(), 'H': 'poll'}[cmd]
    if cmd in 'RrqeN':
        return {'R': 'route request', 'r': 'stops received', 'q': 'cancel received', 'e': 'ad hoc received',
                'N': 'trackers found'}[cmd] + ' %r' % r.rest()
    if cmd == 'm':
        return 'message received id=%d' % r.i32()
    if cmd == 'Y':
        return 'ad hoc decision stop=%d %r' % (r.i32(), r.rest())
    if cmd == 'K':
        return 'search type=%d %r' % (r.u8(), r.rest())
    if cmd == 'X':
        t = r.rest()
        return 'tracker %s set for truck %r' % (t[:14], t[14:])
    return 'unknown record'


def note(hid, line):
    stamp = datetime.datetime.utcnow().strftime('%Y-%m-%d %H:%M:%SZ')
    os.makedirs(os.path.join(OPT.state, 'log'), exist_ok=True)
    with open(os.path.join(OPT.state, 'log', '%s.log' % (hid if hid is not None else 'unassigned')), 'a') as f:
        f.write('%s  %s\n' % (stamp, line))
    print('%s [%s] %s' % (stamp, hid, line[:300]), flush=True)


def log_record(hid, cmd, ver, p):
    try:
        text = decode(cmd, ver, p)
    except Exception as e:
        text = '(layout not decoded: %s)' % e
    rec = bytes([ord(cmd), ver]) + p
    note(hid, '%s v%d %s\n    hex %s' % (cmd, ver, text, rec.hex()))


# ---------------------------------------------------------------- answering device frames
def utc_now():
    return datetime.datetime.utcnow().strftime('%Y%m%d%H%M%S')


def fresh_handheld(serial, tz):
    return {'serial': serial, 'tz': tz, 'driver': '', 'route': '', 'truck': '', 'trailer': '', 'trailer2': '',
            'logged_in': False, 'logged_out': True, 'route_pending': False, 'pending': [], 'completed': [],
            'cancelled': [], 'accepted': {}, 'offers': {}, 'pickups': {}, 'sent_stops': [],
            'seen': [], 'last_M': 0}


def answer(cmd, ver, p):
    """Returns (hid, reply cmd, reply payload) for one device frame."""
    text = lambda a: p[a:].decode('latin-1')
    hid = struct.unpack('<h', p[5:7])[0] if cmd in 'ZS' else struct.unpack('<h', p[1:3])[0] if cmd != 'P' and len(p) >= 3 else None
    hh = handheld(hid) if hid is not None else None
    if cmd == 'P':
        f = text(1).split('\t')
        serial = f[4] if len(f) > 4 else ''
        hid = STATE['serials'].get(serial)
        if hid is None:
            hid = max([int(k) for k in STATE['handhelds']] + [0]) + 1
            STATE['serials'][serial] = hid
            STATE['handhelds'][str(hid)] = fresh_handheld(serial, f[1:4])
        handheld(hid)['tz'] = f[1:4]
        os.makedirs(outbox_dir(hid), exist_ok=True)
        log_record(hid, cmd, ver, p)
        return hid, 'C', ('Y\t%d' % hid).encode()
    if cmd in QUEUED:
        digest = hashlib.sha1(bytes([ord(cmd), ver]) + p).hexdigest()
        dup = hh is not None and digest in hh['seen']
        if dup:
            note(hid, '%s v%d sent again, already stored (sha1 %s)' % (cmd, ver, digest))
        else:
            log_record(hid, cmd, ver, p)
        if hh is None:
            return hid, 'A', b''
        if not dup:
            hh['seen'] = (hh['seen'] + [digest])[-500:]
            queued_effects(hid, hh, cmd, ver, p)
        if cmd == 'Z':
            sid = struct.unpack('<i', p[1:5])[0]
            if sid < 0:     # pickup made on the handheld: give it a dispatch stop id
                new = hh['pickups'].setdefault(str(-sid), new_stop_id())
                return hid, 'Z', struct.pack('<ii', -sid, new)
        return hid, 'A', b''
    log_record(hid, cmd, ver, p)
    if cmd == 'L':
        return hid, 'L', login(hid, hh, text(3).split('\t'))
    if hh is None:
        return hid, 'A', b''
    if cmd == 'g':
        d = find(data('fleet.json')['drivers'], 'id', hh['driver'])
        if d and d.get('route') and d.get('truck'):
            return hid, 'g', ('Y\t' + '\t'.join(txt(d.get(k, '')) for k in ('route', 'truck', 'trailer', 'trailer2'))).encode()
        return hid, 'g', b'N\t\t\t\t'
    if cmd == 'R':
        if route_of(text(3).strip()):
            hh['route'] = text(3).strip().upper()
        frames = route_frames(hh)
        if not frames:
            return hid, 'A', b''
        hh['pending'] = [[c, x.hex()] for c, x in frames[1:]] + hh['pending']
        return hid, frames[0][0], frames[0][1]
    if cmd == 'Y':
        sid, said = struct.unpack('<i', p[3:7])[0], text(7)
        offer = hh['offers'].pop(str(sid), None)
        ok = said[:1] == 'Y' and (offer['decision'] if offer and offer['decision'] else
                                  data('settings.json').get('adhoc_decision', 'accept')).lower().startswith('a')
        if ok and offer:
            hh['accepted'][str(sid)] = offer['stop']
        note(hid, 'ad hoc %d: driver %s, dispatch answers %s' % (sid, 'accepted' if said[:1] == 'Y' else 'rejected (%s)' % said[1:], 'Y' if ok else 'N'))
        return hid, 'Y', struct.pack('<i', sid) + (b'Y' if ok else b'N')
    if cmd == 'K':
        return hid, 'K', search(hh, text(4))
    if cmd == 'N':
        t = trackers()
        pairs = [(t[mac(a)], a) for a in text(3).split('\t') if t.get(mac(a))]
        return hid, 'N', '\t'.join('%s\t%s' % x for x in pairs).encode()
    if cmd == 'X':
        a, truck = mac(text(3)), text(3)[14:]
        for k in [k for k, v in trackers().items() if v == truck]:
            STATE['trackers'][k] = ''
        STATE['trackers'][a] = truck
    if cmd in POLLS or cmd == 'X':
        push = next_push(hid, hh)
        if push:
            if push[0] == 'M':          # device names message files by the second (PROTOCOL D10)
                hh['last_M'] = max(time.time(), hh['last_M'] + 1.1)
            return hid, push[0], push[1]
    return hid, 'A', b''


def login(hid, hh, f):
    f += [''] * (7 - len(f))
    driver, pw, truck, route, _, trailer, trailer2 = f[:7]
    if hh is None or hid == 0:
        return b'N1'
    fleet = data('fleet.json')
    if driver == 'sent':            # route step of DriverLogin: driver checked by the 'y' step
        d = find(fleet['drivers'], 'id', hh['driver']) if hh['driver'] else None
        if d is None:
            return b'N4'
    else:
        d = find(fleet['drivers'], 'id', driver)
        if d is None:
            return b'N4'
        if d.get('password', '') != pw:
            return b'N3'
        hh['driver'] = d['id']
    if truck == 'login':
        return ('y' + utc_now()).encode()
    if not truck or not find([{'u': t} for t in fleet['trucks']], 'u', truck):
        return b'N2'
    if not route or route_of(route) is None:
        return b'N5'
    if hh['logged_out'] or hh['route'] != route.upper():
        hh.update(completed=[], cancelled=[], accepted={}, offers={}, sent_stops=[])
    hh.update(route=route.upper(), truck=truck.upper(), trailer=trailer, trailer2=trailer2,
              logged_in=True, logged_out=False, route_pending=True)
    addr = next((a for a, t in trackers().items() if t.upper() == truck.upper()), '')
    return ('Y' + utc_now() + addr).encode()


def queued_effects(hid, hh, cmd, ver, p):
    r = Rd(p)
    if cmd in 'ZS':
        sid = struct.unpack('<i', p[1:5])[0]
        if sid > 0 and sid not in hh['completed']:
            hh['completed'].append(sid)
    elif cmd == 'l':
        hh.update(logged_in=False, logged_out=True, route_pending=False)
    elif cmd == 't':
        hh['truck'] = p[3:].decode('latin-1')


def km(a, b):
    la1, lo1, la2, lo2 = map(math.radians, (a[0], a[1], b[0], b[1]))
    h = math.sin((la2 - la1) / 2) ** 2 + math.cos(la1) * math.cos(la2) * math.sin((lo2 - lo1) / 2) ** 2
    return 6371.0 * 2 * math.asin(math.sqrt(min(1.0, h)))


def search(hh, q):
    """'K': "<page>\t<CC><value>..." (codes from frmSearchList: AC CO NA A1 A2 CI PR PO PH; LA/LO = the
    position frmPickList sends). With a position nearest first, else by name. CR between rows."""
    f = q.split('\t')
    page = int(f[0]) if f[0].strip().isdigit() else 1
    crit = {x[:2].upper(): x[2:].strip() for x in f[1:] if len(x) > 2}
    cols = {'AC': 'code', 'CO': 'contact', 'NA': 'name', 'A1': 'address1', 'A2': 'address2', 'CI': 'city',
            'PR': 'prov', 'PO': 'postal', 'PH': 'phone'}
    pos = None
    try:
        pos = (float(crit.pop('LA')), float(crit.pop('LO')))
    except (KeyError, ValueError):
        crit.pop('LA', None), crit.pop('LO', None)
    rows = [c for c in data('customers.json')
            if all(v.upper() in str(c.get(cols.get(k, ''), '')).upper() for k, v in crit.items() if k in cols)]
    if pos:
        rows.sort(key=lambda c: km(pos, (c['lat'], c['lon'])))
    else:
        rows.sort(key=lambda c: c['name'])
    size = data('settings.json').get('page_size', 15)
    out = []
    for c in rows[(page - 1) * size:page * size]:
        dist = '%.1f' % km(pos, (c['lat'], c['lon'])) if pos else ''
        out.append('\t'.join([dist] + [txt(c.get(k)) for k in ('code', 'contact', 'name', 'address1', 'address2',
                                                               'city', 'prov', 'postal', 'phone')]
                             + [txt(';'.join(c.get('receivers', [])))]))
    return '\r'.join(out).encode('ascii')


# ---------------------------------------------------------------- the connection
def recv_exact(sock, n):
    b = b''
    while len(b) < n:
        x = sock.recv(n - len(b))
        if not x:
            raise EOFError
        b += x
    return b


def read_frame(sock):
    """Device frame (FileUtil.NextRecordTrunc / Client.PriorityMessage) -> (cmd, version, payload)."""
    n = struct.unpack('<H', recv_exact(sock, 2))[0]
    c = recv_exact(sock, 1)
    if c == b'%':       # oversize: 24-bit length; the record follows
        n |= recv_exact(sock, 1)[0] << 16
        rec = recv_exact(sock, n)
    else:
        rec = c + recv_exact(sock, n - 1)
    return chr(rec[0]), rec[1], rec[2:]


class Handler(socketserver.BaseRequestHandler):
    def handle(self):
        s = self.request
        s.setsockopt(socket.IPPROTO_TCP, socket.TCP_NODELAY, 1)
        print('connect %s:%d' % self.client_address, flush=True)
        try:
            while True:             # lock-step: one reply per device frame; never close first
                cmd, ver, p = read_frame(s)
                with LOCK:
                    try:
                        hid, rc, rp = answer(cmd, ver, p)
                    except Exception as e:      # bad frame or data file: still answer, keep the line
                        hid, rc, rp = None, 'A', b''
                        note(None, '%s v%d not handled (%r), answered A; hex %s' % (cmd, ver, e, p.hex()))
                    if rc != 'A':
                        note(hid, '  answered %s %r' % (rc, rp[:160]))
                    save_state()
                    wait = handheld(hid)['last_M'] - time.time() if rc == 'M' else 0
                time.sleep(max(0, wait))
                blk = p[0] if p else 0
                s.sendall(struct.pack('<cHB', rc.encode(), len(rp), blk) + rp)
                print('   [%s] %s -> %s %d bytes' % (hid, cmd, rc, len(rp)), flush=True)
        except (EOFError, ConnectionError):
            pass
        print('closed %s:%d' % self.client_address, flush=True)


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


def config_port(path):
    for e in ET.parse(path).iter('add'):
        if e.get('key') == 'PrimaryPortNumber' and (e.get('value') or '').strip():
            return int(e.get('value'))
    return None


def main():
    global OPT, STATE
    a = argparse.ArgumentParser(description='dispatch server stand-in')
    a.add_argument('--port', type=int)
    a.add_argument('--config', help='provision.config whose PrimaryPortNumber to use')
    a.add_argument('--data', default=os.path.join(HERE, 'data'))
    a.add_argument('--state', default=os.path.join(HERE, 'state'))
    a.add_argument('--outbox')
    OPT = a.parse_args()
    OPT.outbox = OPT.outbox or os.path.join(OPT.state, 'outbox')
    port = OPT.port or (config_port(OPT.config) if OPT.config else None) or 5555
    os.makedirs(OPT.outbox, exist_ok=True)
    STATE = load_state()
    srv = Server(('127.0.0.1', port), Handler)
    print('dispatch stand-in on 127.0.0.1:%d data=%s state=%s outbox=%s' % (port, OPT.data, OPT.state, OPT.outbox), flush=True)
    try:
        srv.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == '__main__':
    main()
