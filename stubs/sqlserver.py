"""Stand-in for Microsoft SQL Server: speaks the part of TDS 7.4 that System.Data.SqlClient uses
here (no TLS, any login) on 127.0.0.1:1433 and keeps its data in one in-memory SQLite database.
At start it runs every *.sql under src/, keeping each CREATE PROCEDURE to run on an RPC.
Usage: python3 stubs/sqlserver.py [COMMAND...]  (serves while COMMAND runs, exits with its code)"""
import datetime, glob, os, re, socketserver, sqlite3, struct, subprocess, sys, threading

EPOCH = datetime.datetime(1900, 1, 1)
COLLATION = b'\x09\x04\xd0\x00\x34'
REWRITES = [(r'\bint\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)', 'INTEGER'), (r'\bSCOPE_IDENTITY\(\)', 'last_insert_rowid()'),
            (r'\bCONVERT\(\s*date\s*,', 'date(')]
COMMANDS = {'SELECT': 0xC1, 'INSERT': 0xC3, 'DELETE': 0xC4, 'UPDATE': 0xC5}

db = sqlite3.connect(':memory:', check_same_thread=False, isolation_level=None, detect_types=sqlite3.PARSE_DECLTYPES)
db.execute("ATTACH ':memory:' AS dbo")
db.create_function('GETDATE', 0, lambda: str(datetime.datetime.now()))
sqlite3.register_converter('DATETIME', lambda b: datetime.datetime.fromisoformat(b.decode()))
lock = threading.Lock()
procedures = {}


def us(s): return s.encode('utf-16-le')
def bvarchar(s): return bytes([len(s)]) + us(s)
def done(token, status, command=0, count=0): return struct.pack('<BHHQ', token, status, command, count)


def to_sqlite(sql):
    for pattern, replacement in REWRITES:
        sql = re.sub(pattern, replacement, sql, flags=re.I)
    return sql


def statements(sql):
    out, current = [], ''
    for part in sql.split(';'):
        current += part + ';'
        if sqlite3.complete_statement(current):
            if current.strip(' \t\r\n;'):
                out.append(current.strip())
            current = ''
    return out


def load(folder):
    for path in sorted(glob.glob(os.path.join(folder, '**', '*.sql'), recursive=True)):
        for batch in re.split(r'^\s*GO\s*$', open(path, encoding='utf-8').read(), flags=re.M | re.I):
            procedure = re.search(r'CREATE\s+PROCEDURE\s+(\w+)(.*?)\bAS\b(.*)', batch, re.S | re.I)
            if procedure:
                procedures[procedure.group(1).lower()] = statements(procedure.group(3))
            elif batch.strip():
                db.execute(to_sqlite(batch))


def type_of(values):
    value = next((v for v in values if v is not None), None)
    if isinstance(value, int): return b'\x26\x04'
    if isinstance(value, datetime.datetime): return b'\x6f\x08'
    return b'\xe7\x40\x1f' + COLLATION


def encode(typeinfo, value):
    if typeinfo[0] == 0xE7:
        return b'\xff\xff' if value is None else struct.pack('<H', len(us(str(value)))) + us(str(value))
    if value is None: return b'\x00'
    if typeinfo[0] == 0x26: return struct.pack('<Bi', 4, value)
    delta = value - EPOCH
    return struct.pack('<BiI', 8, delta.days, round((delta.seconds + delta.microseconds / 1e6) * 300))


def run(sql, params, in_procedure):
    """Runs one statement; gives back its result tokens, ending in a DONE (or DONEINPROC)."""
    assignment = re.match(r'SET\s+@(\w+)\s*=\s*(.*?);?$', sql, re.S | re.I)
    if assignment:
        params[assignment.group(1)] = db.execute('SELECT ' + to_sqlite(assignment.group(2)), params).fetchone()[0]
        return b''
    cursor = db.execute(to_sqlite(sql), params)
    command = COMMANDS.get(sql.split()[0].upper(), 0)
    out = b''
    if cursor.description:
        rows = cursor.fetchall()
        types = [type_of([row[i] for row in rows]) for i in range(len(cursor.description))]
        out = b'\x81' + struct.pack('<H', len(types))
        for column, typeinfo in zip(cursor.description, types):
            out += b'\x00\x00\x00\x00\x09\x00' + typeinfo + bvarchar(column[0])
        for row in rows:
            out += b'\xd1' + b''.join(encode(t, v) for t, v in zip(types, row))
        count = len(rows)
    else:
        count = cursor.rowcount
    return out + done(0xFF if in_procedure else 0xFD, 0x11 if command else 0x01, command, max(count, 0))


def rpc(data):
    """Reads an RPC request: gives back the procedure name and its parameters (name, status, type info, value)."""
    count, = struct.unpack_from('<H', data)
    name, at, params = data[2:2 + 2 * count].decode('utf-16-le'), 4 + 2 * count, []
    while at < len(data):
        length = data[at]
        pname, at = data[at + 1:at + 1 + 2 * length].decode('utf-16-le'), at + 1 + 2 * length
        status, kind = data[at], data[at + 1]
        if kind == 0x63:
            typeinfo, at = data[at + 1:at + 11], at + 11
            size, = struct.unpack_from('<i', data, at)
            value, at = (None, at + 4) if size < 0 else (data[at + 4:at + 4 + size].decode('utf-16-le'), at + 4 + size)
        else:
            typeinfo, size, at = data[at + 1:at + 3], data[at + 3], at + 4
            raw, at = data[at:at + size], at + size
            if not size: value = None
            elif kind == 0x26: value, = struct.unpack('<i', raw)
            else:
                days, ticks = struct.unpack('<iI', raw)
                value = str(EPOCH + datetime.timedelta(days=days, seconds=ticks / 300.0))
        params.append((pname, status, typeinfo, value))
    return name, params


def error(message, token):
    text = us(message)
    body = struct.pack('<iBBH', 50000, 1, 16, len(text) // 2) + text + bvarchar('sqlserver.py') + bvarchar('') + struct.pack('<i', 1)
    return b'\xaa' + struct.pack('<H', len(body)) + body + done(token, 0x02)


def answer(kind, data):
    if kind == 0x12:
        options = [(0, b'\x0a\x00\x00\x00\x00\x00'), (1, b'\x02'), (2, b'\x00'), (3, b''), (4, b'\x00')]
        head, body, offset = b'', b'', 5 * len(options) + 1
        for token, value in options:
            head += struct.pack('>BHH', token, offset + len(body), len(value))
            body += value
        return head + b'\xff' + body
    if kind == 0x10:
        program = bvarchar('sqlserver.py')
        ack = b'\x01\x74\x00\x00\x04' + program + b'\x0a\x00\x00\x00'
        return (b'\xe3\x08\x00\x07\x05' + COLLATION + b'\x00' + b'\xad' + struct.pack('<H', len(ack)) + ack
                + done(0xFD, 0))
    data = data[struct.unpack_from('<I', data)[0]:]
    with lock:
        if kind == 0x01:
            try:
                out = b''.join(run(sql, {}, False) for sql in statements(data.decode('utf-16-le')))
            except Exception as e:
                return error(str(e), 0xFD)
            return out + done(0xFD, 0)
        name, params = rpc(data)
        values = dict((p[0][1:], p[3]) for p in params if not p[1] & 2)  # status 2: sent as DEFAULT, not supplied
        try:
            out = b''.join(run(sql, values, True) for sql in procedures[name.lower()])
        except Exception as e:
            return error(str(e), 0xFE)
        out += b'\x79\x00\x00\x00\x00'
        for ordinal, (pname, status, typeinfo, value) in enumerate(params):
            if status & 1:
                out += (b'\xac' + struct.pack('<H', ordinal) + bvarchar(pname) + b'\x01\x00\x00\x00\x00\x00\x00'
                        + typeinfo + encode(typeinfo, values[pname[1:]]))
        return out + done(0xFE, 0)


class Handler(socketserver.BaseRequestHandler):
    def handle(self):
        while True:
            data, status = b'', 0
            while not status & 1:
                header = self.read(8)
                if not header: return
                kind, status, length = header[0], header[1], struct.unpack('>H', header[2:4])[0]
                data += self.read(length - 8)
            out = answer(kind, data)
            for packet, at in enumerate(range(0, len(out), 4088)):
                chunk = out[at:at + 4088]
                last = at + 4088 >= len(out)
                self.request.sendall(struct.pack('>BBHHBB', 4, 1 if last else 0, len(chunk) + 8, 0, (packet + 1) % 256, 0) + chunk)

    def read(self, size):
        data = b''
        while len(data) < size:
            more = self.request.recv(size - len(data))
            if not more: return b''
            data += more
        return data


if __name__ == '__main__':
    load(os.path.join(os.path.dirname(os.path.abspath(__file__)), '..', 'src'))
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    socketserver.ThreadingTCPServer.daemon_threads = True
    server = socketserver.ThreadingTCPServer(('127.0.0.1', 1433), Handler)
    if len(sys.argv) < 2:
        server.serve_forever()
    else:
        threading.Thread(target=server.serve_forever, daemon=True).start()
        sys.exit(subprocess.call(sys.argv[1:]))
