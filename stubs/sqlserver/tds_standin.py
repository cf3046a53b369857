#!/usr/bin/env python3
"""SQL Server stand-in: a plain TDS 7.4 server on 127.0.0.1 for the library's tests and tries.

Not SQL Server. SQL Server can't be had on these machines, so this small program speaks as much of
TDS as Mono's System.Data.SqlClient and the library's callers (DBUtil, Entity Framework 6 through
CommonData, AccessControl, DynamicMenuHandler) use, and hands every statement to one SQLite database
in memory after rewriting the T-SQL forms SQLite lacks. It answers only from the SQL it is sent.

    python3 tds_standin.py PORT [LOGFILE]
"""
import datetime
import decimal
import re
import socketserver
import sqlite3
import struct
import sys
import threading

LOCK = threading.Lock()
DB = sqlite3.connect(':memory:', check_same_thread=False, isolation_level=None)
DB.execute("ATTACH DATABASE ':memory:' AS dbo")
DB.execute("ATTACH DATABASE ':memory:' AS sys")
DB.execute("CREATE TABLE sys.databases (name nvarchar(128), database_id int)")
# The stand-in describes itself as an Enterprise edition (3), as Entity Framework asks.
DB.create_function('serverproperty', 1, lambda name: 3 if name == 'EngineEdition' else None)


def db_id(name):
    row = DB.execute('SELECT database_id FROM sys.databases WHERE name = ?', (name,)).fetchone()
    return row[0] if row else None


DB.create_function('db_id', 1, db_id)
LOG = None
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])
# Declared column types, by lower-cased column name: (type, identity).
COLUMNS = {}


def log(text):
    if LOG:
        with open(LOG, 'a', encoding='utf-8') as f:
            f.write(text + '\n')


def refresh_columns():
    COLUMNS.clear()
    for _, schema, _ in DB.execute('PRAGMA database_list').fetchall():
        for (table,) in DB.execute('SELECT name FROM "%s".sqlite_master WHERE type = \'table\'' % schema).fetchall():
            for _, name, decl, _, _, pk in DB.execute('PRAGMA "%s".table_info("%s")' % (schema, table)).fetchall():
                COLUMNS.setdefault(name.lower(), (decl.lower(), decl.upper() == 'INTEGER' and pk == 1))


# ---------------------------------------------------------------------------------------------
# T-SQL to SQLite
# ---------------------------------------------------------------------------------------------

def outside_strings(sql, rewrite):
    """Applies rewrite to the parts of sql that are not in single-quoted literals."""
    parts = re.split(r"('(?:[^']|'')*')", sql)
    return ''.join(p if i % 2 else rewrite(p) for i, p in enumerate(parts))


def split_statements(sql):
    parts = re.split(r"('(?:[^']|'')*')", sql)
    statements, current = [], ''
    for i, part in enumerate(parts):
        if i % 2:
            current += part
            continue
        # SqlClient appends "SET FMTONLY OFF" to a query without a semicolon.
        part = re.sub(r'\s+(?=SET\s+(FMTONLY|NO_BROWSETABLE)\b)', ';', re.sub(r'--[^\n]*', '', part), flags=re.I)
        pieces = part.split(';')
        current += pieces[0]
        for piece in pieces[1:]:
            statements.append(current)
            current = piece
    statements.append(current)
    return [s.strip() for s in statements if s.strip()]


def move_top_to_limit(sql):
    match = re.search(r'\bTOP\s*\(?\s*(\d+)\s*\)?', sql, re.I)
    if not match:
        return sql
    depth, end = 0, len(sql)
    for pos in range(match.end(), len(sql)):
        depth += {'(': 1, ')': -1}.get(sql[pos], 0)
        if depth < 0:
            end = pos
            break
    sql = sql[:match.start()] + sql[match.end():end] + ' LIMIT ' + match.group(1) + sql[end:]
    return move_top_to_limit(sql)


def rewrite(sql):
    def plain(part):
        part = re.sub(r'\[([^\]]*)\]', r'"\1"', part)
        part = re.sub(r'(?<![\w"])N$', '', part)
        part = re.sub(r'\(\s*max\s*\)', '', part, flags=re.I)
        part = re.sub(r'\bSCOPE_IDENTITY\s*\(\s*\)', 'last_insert_rowid()', part, flags=re.I)
        part = re.sub(r'\bint\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)(\s+NOT\s+NULL)?\s+PRIMARY\s+KEY',
                      'INTEGER PRIMARY KEY', part, flags=re.I)
        return part
    sql = move_top_to_limit(outside_strings(sql, plain))
    # Entity Framework asks "IF db_id(N'x') IS NOT NULL SELECT 1 ELSE SELECT ...".
    branch = re.match(r'IF\s+(.*?)\s+SELECT\s+(.*?)\s+ELSE\s+SELECT\s+(.*)$', sql, re.I | re.S)
    if branch:
        sql = 'SELECT CASE WHEN %s THEN (SELECT %s) ELSE (SELECT %s) END' % branch.groups()
    return sql


# ---------------------------------------------------------------------------------------------
# TDS values
# ---------------------------------------------------------------------------------------------

def b_varchar(text):
    data = text.encode('utf-16-le')
    return bytes([len(text)]) + data


def us_varchar(text):
    return struct.pack('<H', len(text)) + text.encode('utf-16-le')


class Reader:
    def __init__(self, data):
        self.data, self.pos = data, 0

    def take(self, n):
        chunk = self.data[self.pos:self.pos + n]
        self.pos += n
        return chunk

    def unpack(self, fmt):
        return struct.unpack(fmt, self.take(struct.calcsize(fmt)))[0]

    def value(self):
        """Reads one parameter's TYPE_INFO and value; returns (python value, sql type)."""
        kind = self.unpack('B')
        if kind in (0xE7, 0xEF, 0xA7, 0xAF, 0xA5, 0xAD):
            maxlen = self.unpack('<H')
            if kind in (0xE7, 0xEF, 0xA7, 0xAF):
                self.take(5)
            if maxlen == 0xFFFF:
                total = self.unpack('<Q')
                raw = None if total == 0xFFFFFFFFFFFFFFFF else b''
                while raw is not None:
                    size = self.unpack('<I')
                    if size == 0:
                        break
                    raw += self.take(size)
            else:
                size = self.unpack('<H')
                raw = None if size == 0xFFFF else self.take(size)
            if raw is None or kind in (0xA5, 0xAD):
                return raw, 'nvarchar'
            return raw.decode('utf-16-le' if kind in (0xE7, 0xEF) else 'latin-1'), 'nvarchar'
        if kind in (0x26, 0x68, 0x6D, 0x6F):
            self.take(1)
            size = self.unpack('B')
            raw = self.take(size)
            if size == 0:
                return None, {0x26: 'int', 0x68: 'bit', 0x6D: 'float', 0x6F: 'datetime'}[kind]
            if kind == 0x26:
                return int.from_bytes(raw, 'little', signed=True), 'int' if size <= 4 else 'bigint'
            if kind == 0x68:
                return raw[0], 'bit'
            if kind == 0x6D:
                return struct.unpack('<d' if size == 8 else '<f', raw)[0], 'float'
            days, ticks = struct.unpack('<iI', raw)
            moment = datetime.datetime(1900, 1, 1) + datetime.timedelta(days=days, milliseconds=ticks * 10 / 3)
            return moment.strftime('%Y-%m-%d %H:%M:%S.%f')[:23], 'datetime'
        if kind in (0x6A, 0x6C):
            self.take(1)
            self.take(1)
            scale = self.unpack('B')
            size = self.unpack('B')
            if size == 0:
                return None, 'decimal'
            sign = self.unpack('B')
            number = int.from_bytes(self.take(size - 1), 'little')
            return float(decimal.Decimal(number if sign else -number).scaleb(-scale)), 'decimal'
        if kind == 0x2A:
            scale = self.unpack('B')
            size = self.unpack('B')
            if size == 0:
                return None, 'datetime'
            raw = self.take(size)
            time_part = int.from_bytes(raw[:-3], 'little') / 10 ** scale
            day = datetime.date(1, 1, 1) + datetime.timedelta(days=int.from_bytes(raw[-3:], 'little'))
            moment = datetime.datetime.combine(day, datetime.time()) + datetime.timedelta(seconds=time_part)
            return moment.strftime('%Y-%m-%d %H:%M:%S.%f')[:23], 'datetime'
        raise ValueError('unsupported parameter type 0x%02X' % kind)


def type_of(name, values):
    """The SQL type of a result column: its declared type where every value fits it, else one read
    from all its values."""
    declared = COLUMNS.get(name.lower())
    kind = type_info(declared[0]) if declared else b'\x00'

    def fits(value):
        if kind[0] == 0x26:
            return isinstance(value, int) and -2 ** (8 * kind[1] - 1) <= value < 2 ** (8 * kind[1] - 1)
        if kind[0] == 0x68:
            return isinstance(value, int) and value in (0, 1)
        if kind[0] in (0x6D, 0x6A):
            return isinstance(value, (int, float))
        if kind[0] == 0x6F:
            try:
                return isinstance(value, str) and bool(datetime.datetime.fromisoformat(value))
            except ValueError:
                return False
        return isinstance(value, bytes if kind[0] == 0xA5 else str)

    values = [value for value in values if value is not None]
    if declared and all(fits(value) for value in values):
        return declared[0]
    if values and all(isinstance(value, bytes) for value in values):
        return 'varbinary'
    if not values or any(isinstance(value, (str, bytes)) for value in values):
        return 'nvarchar'
    if any(isinstance(value, float) for value in values):
        return 'float'
    return 'int' if all(-2 ** 31 <= value < 2 ** 31 for value in values) else 'bigint'


def type_info(sql_type):
    base = sql_type.split('(')[0].strip()
    if base in ('int', 'integer'):
        return bytes([0x26, 4])
    if base == 'bigint':
        return bytes([0x26, 8])
    if base == 'smallint':
        return bytes([0x26, 2])
    if base == 'tinyint':
        return bytes([0x26, 1])
    if base == 'bit':
        return bytes([0x68, 1])
    if base in ('float', 'real'):
        return bytes([0x6D, 8])
    if base == 'datetime':
        return bytes([0x6F, 8])
    if base in ('decimal', 'numeric', 'money'):
        return bytes([0x6A, 17, 38, scale_of(sql_type)])
    if base == 'varbinary':
        return bytes([0xA5]) + struct.pack('<H', 0xFFFF)
    return bytes([0xE7]) + struct.pack('<H', 0xFFFF) + COLLATION


def scale_of(sql_type):
    match = re.search(r',\s*(\d+)', sql_type)
    return int(match.group(1)) if match else (4 if sql_type.startswith('money') else 0)


def plp(data):
    if data is None:
        return struct.pack('<Q', 0xFFFFFFFFFFFFFFFF)
    return struct.pack('<QI', len(data), len(data)) + data + struct.pack('<I', 0) if data else struct.pack('<QI', 0, 0)


def encode(sql_type, value):
    info = type_info(sql_type)
    kind = info[0]
    if kind in (0x26, 0x68, 0x6D, 0x6F, 0x6A) and value is None:
        return b'\x00'
    if kind == 0x26:
        return bytes([info[1]]) + int(value).to_bytes(info[1], 'little', signed=True)
    if kind == 0x68:
        return b'\x01' + bytes([1 if int(value) else 0])
    if kind == 0x6D:
        return b'\x08' + struct.pack('<d', float(value))
    if kind == 0x6F:
        moment = datetime.datetime.fromisoformat(str(value))
        delta = moment - datetime.datetime(1900, 1, 1)
        ticks = round((delta.seconds + delta.microseconds / 1e6) * 300)
        return b'\x08' + struct.pack('<iI', delta.days, ticks)
    if kind == 0x6A:
        number = int(decimal.Decimal(str(value)).scaleb(info[3]).to_integral_value())
        return b'\x11' + bytes([1 if number >= 0 else 0]) + abs(number).to_bytes(16, 'little')
    if kind == 0xA5:
        return plp(value if value is None or isinstance(value, bytes) else str(value).encode())
    return plp(None if value is None else str(value).encode('utf-16-le'))


def colmetadata(names, types):
    out = b'\x81' + struct.pack('<H', len(names))
    for name, sql_type in zip(names, types):
        declared = COLUMNS.get(name.lower())
        flags = 0x0001 | 0x0008 | (0x0010 if declared and declared[1] else 0)
        out += struct.pack('<IH', 0, flags) + type_info(sql_type) + b_varchar(name)
    return out


def done(token, status, count=0):
    return bytes([token]) + struct.pack('<HHQ', status, 0xC1, count)


def error(number, message):
    body = struct.pack('<iBB', number, 1, 16) + us_varchar(message) + b_varchar('standin') + b_varchar('') + struct.pack('<i', 1)
    return b'\xAA' + struct.pack('<H', len(body)) + body


# ---------------------------------------------------------------------------------------------
# Running SQL
# ---------------------------------------------------------------------------------------------

class Session:
    def __init__(self):
        self.fmtonly = False

    def run(self, sql, params, in_proc):
        """Runs a batch; returns (tokens, whether it failed)."""
        log('SQL: ' + sql.replace('\n', ' ') + ('   PARAMS: %r' % params if params else ''))
        statements = split_statements(sql)
        out = b''
        token = 0xFF if in_proc else 0xFD
        for index, statement in enumerate(statements):
            more = 0x01 if index < len(statements) - 1 or in_proc else 0
            try:
                out += self.statement(statement, params, token, more)
            except sqlite3.Error as ex:
                text = str(ex)
                number = 208 if 'no such table' in text else 207 if 'no such column' in text else 102 if 'syntax' in text else 50000
                log('ERROR %d: %s' % (number, text))
                return out + error(number, text) + done(token, 0x02 | (0x01 if in_proc else 0)), True
        if not statements:
            out += done(token, 0x01 if in_proc else 0)
        return out, False

    def statement(self, statement, params, token, more):
        upper = statement.upper()
        setting = re.match(r'SET\s+(\w+)\s+(ON|OFF)$', upper)
        if setting:
            if setting.group(1) == 'FMTONLY':
                self.fmtonly = setting.group(2) == 'ON'
            return done(token, more)
        assignment = re.match(r'SET\s+@(\w+)\s*=\s*(.*)$', statement, re.I | re.S)
        if assignment:
            params[assignment.group(1)] = DB.execute('SELECT ' + rewrite(assignment.group(2)), params).fetchone()[0]
            return done(token, more)
        schema = re.match(r'CREATE\s+SCHEMA\s+\[?(\w+)\]?$', statement, re.I)
        if schema:
            DB.execute("ATTACH DATABASE ':memory:' AS \"%s\"" % schema.group(1))
            return done(token, more)
        cursor = DB.execute(rewrite(statement), params)
        if re.match(r'(CREATE|ALTER|DROP)\b', upper):
            refresh_columns()
        if cursor.description is None:
            return done(token, more | 0x10, max(cursor.rowcount, 0))
        names = [d[0] for d in cursor.description]
        rows = [] if self.fmtonly else cursor.fetchall()
        types = [type_of(name, [row[i] for row in rows]) for i, name in enumerate(names)]
        out = colmetadata(names, types)
        if self.fmtonly:
            out += self.base_table_info(statement, names)
        for row in rows:
            out += b'\xD1' + b''.join(encode(t, v) for t, v in zip(types, row))
        return out + done(token, more | 0x10, len(rows))

    @staticmethod
    def base_table_info(statement, names):
        """TABNAME and COLINFO, which SqlCommandBuilder reads to build its commands."""
        match = re.search(r'\bFROM\s+([\w\[\]."]+)', statement, re.I)
        if not match:
            return b''
        parts = [p.strip('[]"') for p in match.group(1).split('.')]
        table = bytes([len(parts)]) + b''.join(us_varchar(p) for p in parts)
        out = b'\xA4' + struct.pack('<H', len(table)) + table
        info = b''
        for index, name in enumerate(names):
            declared = COLUMNS.get(name.lower())
            info += bytes([index + 1, 1, 0x08 if declared and declared[1] else 0])
        return out + b'\xA5' + struct.pack('<H', len(info)) + info


# ---------------------------------------------------------------------------------------------
# Connections
# ---------------------------------------------------------------------------------------------

class Handler(socketserver.BaseRequestHandler):
    def read_message(self):
        data, kind = b'', None
        while True:
            header = self.receive(8)
            if not header:
                return None, None
            kind, status, length = header[0], header[1], struct.unpack('>H', header[2:4])[0]
            data += self.receive(length - 8)
            if status & 0x01:
                return kind, data

    def receive(self, n):
        data = b''
        while len(data) < n:
            chunk = self.request.recv(n - len(data))
            if not chunk:
                return b''
            data += chunk
        return data

    def send(self, kind, payload):
        size = 4096 - 8
        chunks = [payload[i:i + size] for i in range(0, len(payload), size)] or [b'']
        for number, chunk in enumerate(chunks):
            last = number == len(chunks) - 1
            header = struct.pack('>BBHHBB', kind, 0x01 if last else 0x00, len(chunk) + 8, 0, (number + 1) % 256, 0)
            self.request.sendall(header + chunk)

    def handle(self):
        session = Session()
        while True:
            kind, data = self.read_message()
            if kind is None:
                return
            with LOCK:
                self.send(0x04, self.answer(kind, data, session))

    def answer(self, kind, data, session):
        if kind == 0x12:
            options = [(0, bytes([11, 0, 0, 0, 0, 0])), (1, b'\x02'), (2, b'\x00'), (3, b''), (4, b'\x00')]
            head, body, offset = b'', b'', len(options) * 5 + 1
            for token, value in options:
                head += struct.pack('>BHH', token, offset + len(body), len(value))
                body += value
            return head + b'\xFF' + body
        if kind == 0x10:
            return self.login(data)
        if kind == 0x01:
            reader = Reader(data)
            reader.take(reader.unpack("<I") - 4)
            return session.run(reader.data[reader.pos:].decode('utf-16-le'), {}, False)[0]
        if kind == 0x03:
            return self.rpc(data, session)
        if kind == 0x06:
            return done(0xFD, 0x20)
        if kind == 0x0E:
            return done(0xFD, 0)
        return error(50000, 'unsupported request %d' % kind) + done(0xFD, 0x02)

    @staticmethod
    def login(data):
        def field(offset):
            start, length = struct.unpack('<HH', data[offset:offset + 4])
            return data[start:start + length * 2].decode('utf-16-le')
        database = field(68) or 'master'
        if not DB.execute('SELECT 1 FROM sys.databases WHERE name = ?', (database,)).fetchone():
            DB.execute('INSERT INTO sys.databases VALUES (?, (SELECT COUNT(*) + 5 FROM sys.databases))', (database,))
        ack = b'\x01' + bytes([0x74, 0x00, 0x00, 0x04]) + b_varchar('standin') + bytes([11, 0, 0, 0])
        out = b'\xAD' + struct.pack('<H', len(ack)) + ack

        def envchange(kind, new, old):
            body = bytes([kind]) + new + old
            return b'\xE3' + struct.pack('<H', len(body)) + body
        out += envchange(1, b_varchar(database), b_varchar('master'))
        out += envchange(7, bytes([5]) + COLLATION, b'\x00')
        out += envchange(4, b_varchar('4096'), b_varchar('4096'))
        return out + done(0xFD, 0)

    @staticmethod
    def rpc(data, session):
        reader = Reader(data)
        reader.take(reader.unpack("<I") - 4)
        length = reader.unpack('<H')
        name = 'sp_executesql' if length == 0xFFFF and reader.unpack('<H') == 10 else reader.take(length * 2).decode('utf-16-le')
        reader.take(2)
        values, outputs = [], []
        while reader.pos < len(reader.data):
            param = reader.take(reader.unpack('B') * 2).decode('utf-16-le').lstrip('@')
            status = reader.unpack('B')
            value, sql_type = reader.value()
            values.append((param, value))
            if status & 0x01:
                outputs.append((param, sql_type))
        if name.lower() != 'sp_executesql':
            return error(2812, "Could not find stored procedure '%s'." % name) + done(0xFE, 0x02)
        params = {param: value for param, value in values[2:]}
        out, failed = session.run(values[0][1], params, True)
        if failed:
            return out + done(0xFE, 0x02)
        out += b'\x79' + struct.pack('<i', 0)
        for ordinal, (param, sql_type) in enumerate(outputs):
            out += b'\xAC' + struct.pack('<H', ordinal) + b_varchar('@' + param) + b'\x01' + struct.pack('<IH', 0, 0x0001)
            out += type_info(sql_type) + encode(sql_type, params.get(param))
        return out + done(0xFE, 0)


class Server(socketserver.ThreadingTCPServer):
    daemon_threads = True
    allow_reuse_address = True


if __name__ == '__main__':
    LOG = sys.argv[2] if len(sys.argv) > 2 else None
    with Server(('127.0.0.1', int(sys.argv[1])), Handler) as server:
        print('listening on 127.0.0.1:%s' % sys.argv[1], flush=True)
        server.serve_forever()
