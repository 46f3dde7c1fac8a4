#!/usr/bin/env python3
"""Stand-in for the project's Microsoft SQL Server (sql-main.example\\DMZ-SQL,1010 and its two backups), which
cannot be had here.

A TDS 7.4 listener on 127.0.0.1:1010 that answers System.Data.SqlClient: PRELOGIN (encryption not supported),
LOGIN7 (any credentials; LOGINACK, database ENVCHANGE), SQL batches and RPC sp_executesql. The SQL goes to
SQLite: one database file per catalog, created from the T-SQL scripts in db/, the other catalogs attached so that
[db].[dbo].[t] and db..t names work. Only the T-SQL forms the project sends are rewritten (TOP n, IF [NOT] EXISTS
... BEGIN ... END, BEGIN TRY/CATCH, DECLARE/SET variables, BEGIN TRANSACTION/COMMIT/ROLLBACK, COLLATE, GETDATE(),
@@IDENTITY, N'..', string +), and the catalogue views SqlAPI reads (sys.databases, sys.tables, sys.objects,
sys.columns, sys.extended_properties, INFORMATION_SCHEMA.COLUMNS, sys.dm_db_index_usage_stats) are filled from
SQLite's own catalogue and from the time each table was last created, altered or written. Failures go back as
ERROR tokens. No general SQL Server.

Usage: sqlserver.py --schema DIR [--data DIR] [--dir STATE_DIR] [--port 1010]
"""
import argparse
import datetime
import glob
import os
import re
import socketserver
import sqlite3
import struct
import threading

COLLATION = b'\x09\x04\xd0\x00\x34'  # SQL_Latin1_General_CP1_CI_AS
EPOCH_1900 = datetime.datetime(1900, 1, 1)
CHAR_TYPES = ('nvarchar', 'varchar', 'nchar', 'char', 'text', 'ntext')
STATEMENT_WORDS = {'select', 'insert', 'update', 'delete', 'set', 'declare', 'if', 'else', 'begin', 'end', 'commit',
                   'rollback', 'alter', 'create', 'drop', 'use', 'go', 'exec', 'execute', 'print', 'with'}


def log(*args):
    print(datetime.datetime.now().strftime('%H:%M:%S.%f')[:-3], *args, flush=True)


class BigInt(int):
    pass


class TdsError(Exception):
    def __init__(self, number, message):
        Exception.__init__(self, message)
        self.number = number
        self.message = message


# ---------------------------------------------------------------------------------------------------------------
# values read back from SQLite, typed by the declared column type

def _text(b):
    return b.decode('utf-8', 'replace')


def _conv(fn):
    def conv(b):
        try:
            return fn(_text(b))
        except ValueError:
            return _text(b)
    return conv


def _parse_datetime(s):
    s = s.strip().replace('T', ' ')
    for fmt in ('%Y-%m-%d %H:%M:%S.%f', '%Y-%m-%d %H:%M:%S', '%Y-%m-%d %H:%M', '%Y-%m-%d',
                '%d/%m/%Y %H:%M:%S', '%m/%d/%Y %H:%M:%S', '%m/%d/%Y %I:%M:%S %p'):
        try:
            return datetime.datetime.strptime(s, fmt)
        except ValueError:
            pass
    raise ValueError(s)


def _parse_time(s):
    s = s.strip()
    for fmt in ('%H:%M:%S.%f', '%H:%M:%S', '%H:%M'):
        try:
            return datetime.datetime.strptime(s, fmt).time()
        except ValueError:
            pass
    raise ValueError(s)


def _parse_float(s):
    return float(s)


def _parse_int(s):
    return int(float(s)) if '.' in s else int(s)


def _parse_bit(s):
    if s.lower() in ('true', 'false'):
        return s.lower() == 'true'
    return int(float(s)) != 0


for _name in ('int', 'integer', 'smallint', 'tinyint'):
    sqlite3.register_converter(_name, _conv(_parse_int))
sqlite3.register_converter('bigint', _conv(lambda s: BigInt(_parse_int(s))))
sqlite3.register_converter('bit', _conv(_parse_bit))
for _name in ('float', 'real', 'decimal', 'numeric', 'money'):
    sqlite3.register_converter(_name, _conv(_parse_float))
for _name in ('datetime', 'datetime2', 'smalldatetime', 'date'):
    sqlite3.register_converter(_name, _conv(_parse_datetime))
sqlite3.register_converter('time', _conv(_parse_time))
# Text columns need no converter: SQLite hands them back as str ('' stays '', which a converter would get as None).


def db_value(v):
    """A Python value as SQLite stores it."""
    if isinstance(v, datetime.datetime):
        return v.strftime('%Y-%m-%d %H:%M:%S.%f')[:-3]
    if isinstance(v, datetime.time):
        return v.strftime('%H:%M:%S')
    if isinstance(v, datetime.date):
        return v.strftime('%Y-%m-%d')
    if isinstance(v, bool):
        return int(v)
    return v


# ---------------------------------------------------------------------------------------------------------------
# T-SQL tokens

TOKEN_RE = re.compile(r"""
    (?P<ws>\s+)
  | (?P<comment>--[^\n]*|/\*.*?\*/)
  | (?P<str>[Nn]?'(?:[^']|'')*')
  | (?P<qid>\[(?:[^\]]|\]\])*\]|"(?:[^"]|"")*")
  | (?P<var>@@?[A-Za-z_][A-Za-z0-9_]*)
  | (?P<num>\d+(?:\.\d*)?(?:[eE][-+]?\d+)?)
  | (?P<word>[A-Za-z_#][A-Za-z0-9_#$]*)
  | (?P<op><>|!=|>=|<=|\|\||[-+*/%=<>(),.;~&|^!])
""", re.S | re.X)


class Tok:
    __slots__ = ('kind', 'text')

    def __init__(self, kind, text):
        self.kind = kind
        self.text = text

    def low(self):
        return self.text.lower() if self.kind == 'word' else None

    def __repr__(self):
        return self.text


def tokenize(sql):
    toks, pos = [], 0
    while pos < len(sql):
        m = TOKEN_RE.match(sql, pos)
        if not m:
            raise TdsError(102, "Incorrect syntax near '%s'." % sql[pos:pos + 10])
        kind = m.lastgroup
        text = m.group(kind)
        pos = m.end()
        if kind == 'comment':
            toks.append(Tok('ws', ' '))
            continue
        if kind == 'str' and text[0] in 'Nn':
            text = text[1:]
        toks.append(Tok(kind, text))
    return toks


def sig(toks):
    return [t for t in toks if t.kind != 'ws']


def ident_name(tok):
    if tok.kind == 'qid':
        return tok.text[1:-1].replace(']]', ']') if tok.text[0] == '[' else tok.text[1:-1].replace('""', '"')
    return tok.text


def join(toks):
    return ''.join(t.text for t in toks)


# ---------------------------------------------------------------------------------------------------------------
# statement parser: ('sql', toks) ('declare', var, expr) ('set', var, expr) ('if', cond, then, else)
# ('try', body, catch) ('begin_tran',) ('commit',) ('rollback',) ('use', db) ('create_database', db)

class Parser:
    def __init__(self, toks):
        self.t = toks
        self.i = 0

    def skip_ws(self):
        while self.i < len(self.t) and self.t[self.i].kind == 'ws':
            self.i += 1

    def peek(self, n=0):
        j, seen = self.i, -1
        while j < len(self.t):
            if self.t[j].kind != 'ws':
                seen += 1
                if seen == n:
                    return self.t[j]
            j += 1
        return None

    def peek_low(self, n=0):
        t = self.peek(n)
        return t.low() if t is not None else None

    def take(self):
        self.skip_ws()
        t = self.t[self.i]
        self.i += 1
        return t

    def block(self, until=None):
        stmts = []
        while True:
            self.skip_ws()
            if self.i >= len(self.t):
                if until:
                    raise TdsError(102, "Incorrect syntax near the end of the batch: %s expected." % until.upper())
                return stmts
            w = self.peek_low()
            if until and w == 'end' and (until == 'end' or self.peek_low(1) == until.split()[1]):
                self.take()
                if until != 'end':
                    self.take()
                return stmts
            s = self.statement()
            if s is not None:
                stmts.append(s)

    def statement(self):
        t = self.peek()
        w = t.low()
        if t.kind == 'op' and t.text == ';':
            self.take()
            return None
        if w == 'begin':
            w1 = self.peek_low(1)
            if w1 in ('tran', 'transaction'):
                self.take(), self.take()
                return ('begin_tran',)
            if w1 == 'try':
                self.take(), self.take()
                body = self.block('end try')
                catch = []
                if self.peek_low() == 'begin' and self.peek_low(1) == 'catch':
                    self.take(), self.take()
                    catch = self.block('end catch')
                return ('try', body, catch)
            self.take()
            return ('block', self.block('end'))
        if w in ('commit', 'rollback'):
            self.take()
            if self.peek_low() in ('tran', 'transaction', 'work'):
                self.take()
            return (w,)
        if w == 'if':
            self.take()
            cond = self.expression_until_statement()
            then = self.statement_or_block()
            other = None
            if self.peek_low() == 'else':
                self.take()
                other = self.statement_or_block()
            return ('if', cond, then, other)
        if w == 'declare':
            self.take()
            var = self.take().text
            if self.peek_low() == 'as':
                self.take()
            self.take()  # type name
            if self.peek() is not None and self.peek().text == '(':
                self.collect_parens()
            expr = None
            if self.peek() is not None and self.peek().text == '=':
                self.take()
                expr = self.expression_until_statement()
            return ('declare', var, expr)
        if w == 'set' and self.peek(1) is not None and self.peek(1).kind == 'var':
            self.take()
            var = self.take().text
            self.take()  # =
            return ('set', var, self.expression_until_statement())
        if w == 'use':
            self.take()
            return ('use', ident_name(self.take()))
        if w == 'go':
            self.take()
            return None
        if w == 'create' and self.peek_low(1) == 'database':
            self.take(), self.take()
            return ('create_database', ident_name(self.take()))
        return ('sql', self.plain_statement())

    def statement_or_block(self):
        if self.peek_low() == 'begin' and self.peek_low(1) not in ('tran', 'transaction', 'try'):
            self.take()
            return self.block('end')
        s = self.statement()
        return [s] if s is not None else []

    def collect_parens(self):
        depth, out = 0, []
        while self.i < len(self.t):
            t = self.t[self.i]
            self.i += 1
            out.append(t)
            if t.text == '(':
                depth += 1
            elif t.text == ')':
                depth -= 1
                if depth == 0:
                    break
        return out

    def expression_until_statement(self):
        out, depth = [], 0
        while self.i < len(self.t):
            t = self.t[self.i]
            if depth == 0 and t.kind == 'op' and t.text == ';':
                break
            if depth == 0 and t.kind == 'word' and t.low() in STATEMENT_WORDS and out and sig(out):
                break
            if t.text == '(':
                depth += 1
            elif t.text == ')':
                depth -= 1
            out.append(t)
            self.i += 1
        return out

    def plain_statement(self):
        out, depth, case_depth = [], 0, 0
        first = self.peek_low()
        set_seen = False
        while self.i < len(self.t):
            t = self.t[self.i]
            w = t.low()
            if depth == 0 and t.kind == 'op' and t.text == ';':
                self.i += 1
                break
            if depth == 0 and w in STATEMENT_WORDS and sig(out) and case_depth == 0:
                if not (first == 'update' and w == 'set' and not set_seen):
                    break
                set_seen = True
            if w == 'case':
                case_depth += 1
            elif w == 'end' and case_depth:
                case_depth -= 1
            if t.text == '(':
                depth += 1
            elif t.text == ')':
                depth -= 1
            out.append(t)
            self.i += 1
        return out


# ---------------------------------------------------------------------------------------------------------------
# shared state: catalogs, object ids, change times

class State:
    def __init__(self, directory):
        self.dir = directory
        self.lock = threading.RLock()
        self.databases = []  # (name, database_id, create_date)
        self.objects = {}  # (db lower, table lower) -> dict(id, name, created, modified, updated)
        self.next_object_id = 245575913

    def db_file(self, name):
        return os.path.join(self.dir, name + '.sqlite')

    def has_db(self, name):
        return any(d[0].lower() == name.lower() for d in self.databases)

    def db_name(self, name):
        for d in self.databases:
            if d[0].lower() == name.lower():
                return d[0]
        return None

    def create_db(self, name):
        with self.lock:
            if self.has_db(name):
                raise TdsError(1801, "Database '%s' already exists. Choose a different database name." % name)
            open(self.db_file(name), 'wb').close()
            self.databases.append((name, 5 + len(self.databases), datetime.datetime.now()))

    def obj(self, db, table, touch=None):
        """The object record of a table; touch = 'modified' (created/altered) or 'updated' (rows written)."""
        with self.lock:
            key = (db.lower(), table.lower())
            o = self.objects.get(key)
            now = datetime.datetime.now()
            if o is None:
                o = dict(id=self.next_object_id, name=table, created=now, modified=now, updated=now)
                self.next_object_id += 16000
                self.objects[key] = o
            if touch:
                o[touch] = now
            return o


# ---------------------------------------------------------------------------------------------------------------
# one client session: a SQLite connection with the current catalog as main

class Session:
    def __init__(self, state, catalog):
        self.state = state
        self.con = None
        self.catalog = None
        self.trancount = 0
        self.error_message = None
        self.use(catalog or 'master')

    def use(self, catalog):
        name = 'master' if catalog.lower() == 'master' else self.state.db_name(catalog)
        if name is None:
            raise TdsError(911, "Database '%s' does not exist. Make sure that the name is entered correctly." % catalog)
        if self.con is not None:
            self.con.close()
        path = ':memory:' if name == 'master' else self.state.db_file(name)
        con = sqlite3.connect(path, detect_types=sqlite3.PARSE_DECLTYPES, isolation_level=None,
                              check_same_thread=False, timeout=30)
        for d in self.state.databases:
            if d[0] != name:
                con.execute('ATTACH DATABASE ? AS [%s]' % d[0], (self.state.db_file(d[0]),))
        con.execute("ATTACH DATABASE ':memory:' AS sys")
        con.execute("ATTACH DATABASE ':memory:' AS INFORMATION_SCHEMA")
        con.executescript("""
            CREATE TABLE sys.databases (name nvarchar, database_id int, create_date datetime, state_desc nvarchar);
            CREATE TABLE sys.objects (name nvarchar, object_id int, principal_id int, schema_id int, parent_object_id int,
                type nvarchar, type_desc nvarchar, create_date datetime, modify_date datetime);
            CREATE TABLE sys.tables (name nvarchar, object_id int, principal_id int, schema_id int, parent_object_id int,
                type nvarchar, type_desc nvarchar, create_date datetime, modify_date datetime);
            CREATE TABLE sys.columns (object_id int, name nvarchar, column_id int, system_type_id int, is_nullable bit,
                is_identity bit);
            CREATE TABLE sys.extended_properties (class int, class_desc nvarchar, major_id int, minor_id int, name nvarchar,
                value nvarchar);
            CREATE TABLE sys.dm_db_index_usage_stats (database_id int, object_id int, index_id int, user_seeks bigint,
                user_scans bigint, user_lookups bigint, user_updates bigint, last_user_seek datetime,
                last_user_scan datetime, last_user_lookup datetime, last_user_update datetime);
            CREATE TABLE INFORMATION_SCHEMA.COLUMNS (TABLE_CATALOG nvarchar, TABLE_SCHEMA nvarchar, TABLE_NAME nvarchar,
                COLUMN_NAME nvarchar, ORDINAL_POSITION int, IS_NULLABLE nvarchar, DATA_TYPE nvarchar,
                CHARACTER_MAXIMUM_LENGTH int);
        """)
        con.create_function('GETDATE', 0, lambda: db_value(datetime.datetime.now()))
        con.create_function('ISNULL', 2, lambda a, b: b if a is None else a)
        con.create_function('LEN', 1, lambda a: None if a is None else len(str(a).rstrip()))
        con.create_function('ERROR_MESSAGE', 0, lambda: self.error_message)
        con.create_function('OBJECT_NAME', 1, self.object_name)
        con.create_function('OBJECT_ID', 1, self.object_id)
        self.con = con
        self.catalog = name

    def close(self):
        if self.con is not None:
            self.con.close()
            self.con = None

    # catalogue -----------------------------------------------------------------------------------------------

    def user_tables(self, schema='main'):
        return [r[0] for r in self.con.execute(
            "SELECT name FROM [%s].sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%%' ORDER BY rowid" % schema)]

    def object_name(self, object_id):
        for (db, _), o in self.state.objects.items():
            if o['id'] == object_id and db == self.catalog.lower():
                return o['name']
        return None

    def object_id(self, name):
        name = re.sub(r'^(\[?dbo\]?\.)', '', str(name)).strip('[]')
        if self.catalog != 'master' and name.lower() in (t.lower() for t in self.user_tables()):
            return self.state.obj(self.catalog, name)['id']
        return None

    def refresh_catalogue(self):
        c = self.con
        for t in ('databases', 'objects', 'tables', 'columns', 'extended_properties', 'dm_db_index_usage_stats'):
            c.execute('DELETE FROM sys.[%s]' % t)
        c.execute('DELETE FROM INFORMATION_SCHEMA.COLUMNS')
        c.executemany('INSERT INTO sys.databases VALUES (?, ?, ?, ?)',
                      [(n, i, db_value(d), 'ONLINE') for n, i, d in
                       [('master', 1, datetime.datetime(2020, 1, 1)), ('tempdb', 2, datetime.datetime.now()),
                        ('model', 3, datetime.datetime(2020, 1, 1)), ('msdb', 4, datetime.datetime(2020, 1, 1))]
                       + self.state.databases])
        db_id = dict((d[0], d[1]) for d in self.state.databases)
        for d in self.state.databases:
            schema = 'main' if d[0] == self.catalog else d[0]
            for t in self.user_tables(schema):
                o = self.state.obj(d[0], t)
                c.execute('INSERT INTO sys.dm_db_index_usage_stats VALUES (?, ?, 1, 0, 1, 0, 0, NULL, ?, NULL, ?)',
                          (d[1], o['id'], db_value(o['updated']), db_value(o['updated'])))
        if self.catalog == 'master':
            return
        for t in self.user_tables():
            o = self.state.obj(self.catalog, t)
            row = (t, o['id'], None, 1, 0, 'U', 'USER_TABLE', db_value(o['created']), db_value(o['modified']))
            c.execute('INSERT INTO sys.objects VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)', row)
            c.execute('INSERT INTO sys.tables VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)', row)
            for cid, name, decl, notnull, _, pk in c.execute('PRAGMA main.table_info([%s])' % t.replace(']', ']]')).fetchall():
                dtype = (decl or 'nvarchar').split('(')[0].strip().lower()
                if dtype == 'integer':
                    dtype = 'int'
                c.execute('INSERT INTO sys.columns VALUES (?, ?, ?, ?, ?, ?)',
                          (o['id'], name, cid + 1, 0, 0 if notnull else 1, 1 if pk and dtype == 'int' else 0))
                c.execute('INSERT INTO INFORMATION_SCHEMA.COLUMNS VALUES (?, ?, ?, ?, ?, ?, ?, ?)',
                          (self.catalog, 'dbo', t, name, cid + 1, 'NO' if notnull else 'YES', dtype,
                           -1 if dtype in CHAR_TYPES else None))

    # rewriting -----------------------------------------------------------------------------------------------

    def rewrite(self, toks, ddl=False):
        """T-SQL tokens to SQLite text; returns (text, names of variables used)."""
        s = sig(toks)
        out = []
        i = 0
        limit = None
        used = []
        while i < len(s):
            t = s[i]
            w = t.low()
            nxt = s[i + 1] if i + 1 < len(s) else None
            # three- and two-part names: [db].[dbo].[t], db..t, [dbo].[t]
            if t.kind in ('word', 'qid') and nxt is not None and nxt.text == '.' and (not out or out[-1].text != '.'):
                if i + 3 < len(s) and s[i + 2].text == '.' and s[i + 3].kind in ('word', 'qid'):
                    db = ident_name(t)
                    out.append(Tok('qid', '[%s]' % ('main' if db.lower() == self.catalog.lower() else db)))
                    out.append(Tok('op', '.'))
                    i += 3
                    continue
                if i + 4 < len(s) and ident_name(s[i + 2]).lower() == 'dbo' and s[i + 3].text == '.' and \
                        s[i + 4].kind in ('word', 'qid'):
                    db = ident_name(t)
                    out.append(Tok('qid', '[%s]' % ('main' if db.lower() == self.catalog.lower() else db)))
                    out.append(Tok('op', '.'))
                    i += 4
                    continue
                if ident_name(t).lower() == 'dbo' and i + 2 < len(s) and s[i + 2].kind in ('word', 'qid'):
                    i += 2
                    continue
            if w == 'top' and out and out[-1].low() in ('select', 'distinct'):
                if nxt.text == '(':
                    limit = s[i + 2].text
                    i += 4
                else:
                    limit = nxt.text
                    i += 2
                continue
            if w == 'collate' and nxt is not None:
                out.append(t)
                out.append(Tok('word', 'BINARY' if '_cs' in nxt.text.lower() or '_bin' in nxt.text.lower() else 'NOCASE'))
                i += 2
                continue
            if t.kind == 'op' and t.text == '+' and ((out and out[-1].kind == 'str') or (nxt is not None and nxt.kind == 'str')):
                out.append(Tok('op', '||'))
                i += 1
                continue
            if t.kind == 'op' and t.text == '(' and nxt is not None and nxt.low() == 'max' and i + 2 < len(s) and s[i + 2].text == ')':
                i += 3
                continue
            if w in ('clustered', 'nonclustered'):
                i += 1
                continue
            if w == 'identity' and nxt is not None and nxt.text == '(' and out and out[-1].low() == 'int':
                out[-1] = Tok('word', 'INTEGER')
                i += 6
                continue
            if ddl and w in CHAR_TYPES:
                out.append(t)
                i += 1
                if i < len(s) and s[i].text == '(':
                    if s[i + 1].low() == 'max':
                        i += 3
                    else:
                        out.extend(s[i:i + 3])
                        i += 3
                if not (i < len(s) and s[i].low() == 'collate'):
                    out.append(Tok('word', 'COLLATE NOCASE'))
                continue
            if t.kind == 'var':
                if t.text.lower() == '@@identity':
                    out.append(Tok('word', 'last_insert_rowid()'))
                elif t.text.lower() == '@@trancount':
                    out.append(Tok('num', str(self.trancount)))
                elif t.text.lower() == '@@rowcount':
                    out.append(Tok('word', 'changes()'))
                else:
                    name = 'p_' + t.text[1:].lower()
                    used.append(name)
                    out.append(Tok('var', ':' + name))
                i += 1
                continue
            out.append(t)
            i += 1
        text = ''
        for t in out:
            if text and not (t.text in (',', ')', '.') or text.endswith(('(', '.'))):
                text += ' '
            text += t.text
        if limit is not None:
            text += ' LIMIT ' + limit
        return text, used

    # execution -----------------------------------------------------------------------------------------------

    def run_batch(self, sql, params=None):
        """Runs a batch; returns a list of results: ('rows', columns, rows) or ('count', n) or ('done',)."""
        env = {}
        for k, v in (params or {}).items():
            env['p_' + k.lstrip('@').lower()] = db_value(v)
        results = []
        stmts = Parser(tokenize(sql)).block()
        self.exec_block(stmts, env, results)
        return results

    def exec_block(self, stmts, env, results):
        for s in stmts:
            self.exec_stmt(s, env, results)

    def refresh_if_catalogue(self, toks):
        if any(t.kind in ('word', 'qid') and ident_name(t).lower() in ('sys', 'information_schema') for t in toks):
            self.refresh_catalogue()

    def eval_expr(self, toks, env):
        self.refresh_if_catalogue(toks)
        text, used = self.rewrite(toks)
        row = self.execute('SELECT ' + text, used, env).fetchone()
        return row[0] if row else None

    def exec_stmt(self, s, env, results):
        kind = s[0]
        if kind == 'block':
            self.exec_block(s[1], env, results)
        elif kind == 'begin_tran':
            if self.trancount == 0:
                self.con.execute('BEGIN')
            self.trancount += 1
        elif kind == 'commit':
            if self.trancount == 0:
                raise TdsError(3902, 'The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.')
            self.trancount -= 1
            if self.trancount == 0:
                self.con.execute('COMMIT')
        elif kind == 'rollback':
            if self.trancount == 0:
                raise TdsError(3903, 'The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.')
            self.trancount = 0
            self.con.execute('ROLLBACK')
        elif kind == 'declare':
            env['p_' + s[1][1:].lower()] = self.eval_expr(s[2], env) if s[2] else None
        elif kind == 'set':
            env['p_' + s[1][1:].lower()] = self.eval_expr(s[2], env)
        elif kind == 'if':
            if self.eval_expr([Tok('word', 'CASE WHEN')] + s[1] + [Tok('word', 'THEN 1 ELSE 0 END')], env):
                self.exec_block(s[2], env, results)
            elif s[3]:
                self.exec_block(s[3], env, results)
        elif kind == 'try':
            try:
                self.exec_block(s[1], env, results)
            except TdsError as e:
                self.error_message = e.message
                self.exec_block(s[2], env, results)
        elif kind == 'use':
            self.use(s[1])
            results.append(('use', self.catalog))
        elif kind == 'create_database':
            self.state.create_db(s[1])
            self.use(self.catalog)
        elif kind == 'sql':
            self.exec_sql(s[1], env, results)

    def execute(self, text, used, env):
        try:
            return self.con.execute(text, dict((k, env.get(k)) for k in used))
        except sqlite3.Error as e:
            raise sqlite_error(e, text)

    def exec_sql(self, toks, env, results):
        s = sig(toks)
        if not s:
            return
        first = s[0].low()
        ddl = first in ('create', 'alter')
        self.refresh_if_catalogue(s)
        text, used = self.rewrite(toks, ddl)
        if first == 'alter':
            text = re.sub(r'(?i)\bADD\s+(?!COLUMN\b)', 'ADD COLUMN ', text, count=1)
        cur = self.execute(text, used, env)
        if cur.description is not None:
            columns = [d[0] for d in cur.description]
            results.append(('rows', columns, cur.fetchall()))
            return
        target = self.write_target(s)
        if target is not None:
            self.state.obj(target[0], target[1], 'modified' if ddl or first == 'drop' else 'updated')
            if first in ('insert', 'update'):
                self.empty_to_zero(*target)
        results.append(('count', max(cur.rowcount, 0), first))

    def empty_to_zero(self, db, table):
        """SQL Server stores '' written into a number, bit or date column as 0, false, 1900-01-01."""
        schema = 'main' if db == self.catalog else db
        t = '[%s].[%s]' % (schema, table.replace(']', ']]'))
        for _, name, decl, _, _, _ in self.con.execute('PRAGMA [%s].table_info([%s])' % (schema, table.replace(']', ']]'))).fetchall():
            kind = (decl or '').split('(')[0].strip().lower()
            zero = {'int': 0, 'integer': 0, 'smallint': 0, 'tinyint': 0, 'bigint': 0, 'bit': 0, 'float': 0.0, 'real': 0.0,
                    'datetime': '1900-01-01 00:00:00.000', 'time': '00:00:00'}.get(kind)
            if zero is not None:
                self.con.execute('UPDATE %s SET [%s] = ? WHERE [%s] = \'\'' % (t, name, name), (zero,))

    def write_target(self, s):
        """(catalog, table) written by an INSERT, UPDATE, DELETE, CREATE/ALTER TABLE statement."""
        first = s[0].low()
        i = 1
        if first in ('insert', 'delete') and len(s) > 1 and s[1].low() in ('into', 'from'):
            i = 2
        elif first in ('create', 'alter', 'drop'):
            if len(s) < 3 or s[1].low() != 'table':
                return None
            i = 2
        elif first != 'update':
            return None
        names = []
        while i < len(s) and (s[i].kind in ('word', 'qid') or s[i].text == '.'):
            names.append(ident_name(s[i]))
            i += 1
        names = ''.join(n if n == '.' else '\0' + n + '\0' for n in names).split('.')
        names = [n.strip('\0') for n in names]
        table = names[-1]
        db = names[0] if len(names) >= 2 and names[0] and names[0].lower() != 'dbo' else self.catalog
        db = self.state.db_name(db) or self.catalog
        return db, table


def sqlite_error(e, text):
    msg = str(e)
    m = re.match(r'no such table: (?:\w+\.)?(.*)', msg)
    if m:
        return TdsError(208, "Invalid object name '%s'." % m.group(1))
    m = re.match(r'(?:no such column|table .+? has no column named):? ?(.*)', msg)
    if m:
        return TdsError(207, "Invalid column name '%s'." % m.group(1).strip())
    m = re.match(r'near "(.*)": syntax error', msg)
    if m:
        return TdsError(102, "Incorrect syntax near '%s'." % m.group(1))
    if msg.startswith('UNIQUE constraint failed'):
        return TdsError(2627, 'Violation of PRIMARY KEY constraint. Cannot insert duplicate key (%s).' % msg)
    return TdsError(50000, msg)


# ---------------------------------------------------------------------------------------------------------------
# TDS encoding

def b_varchar(s):
    b = s.encode('utf-16-le')
    return bytes([len(s)]) + b


def us_varchar(s):
    return struct.pack('<H', len(s)) + s.encode('utf-16-le')


def env_change(kind, new, old):
    body = bytes([kind]) + b_varchar(new) + b_varchar(old)
    return b'\xe3' + struct.pack('<H', len(body)) + body


def done(status=0, count=None, token=0xfd, curcmd=0xc1):
    if count is not None:
        status |= 0x10
    return bytes([token]) + struct.pack('<HHQ', status, curcmd, count or 0)


def error_token(number, message, severity=16):
    body = struct.pack('<iBB', number, 1, severity) + us_varchar(message) + b_varchar('DMZ-SQL') + b_varchar('') + \
        struct.pack('<i', 1)
    return b'\xaa' + struct.pack('<H', len(body)) + body


def column_kind(values):
    kind = None
    for v in values:
        if v is None:
            continue
        if isinstance(v, bool):
            k = 'bit'
        elif isinstance(v, BigInt):
            k = 'bigint'
        elif isinstance(v, int):
            k = 'int' if -2 ** 31 <= v < 2 ** 31 else 'bigint'
        elif isinstance(v, float):
            k = 'float'
        elif isinstance(v, datetime.datetime):
            k = 'datetime'
        elif isinstance(v, datetime.time):
            k = 'time'
        else:
            k = 'nvarchar'
        if kind is None or kind == k:
            kind = k
        elif {kind, k} <= {'int', 'bigint'}:
            kind = 'bigint'
        elif {kind, k} <= {'int', 'bigint', 'float'}:
            kind = 'float'
        else:
            kind = 'nvarchar'
    return kind or 'nvarchar'


def type_info(kind, long_text):
    if kind == 'int':
        return b'\x26\x04'
    if kind == 'bigint':
        return b'\x26\x08'
    if kind == 'bit':
        return b'\x68\x01'
    if kind == 'float':
        return b'\x6d\x08'
    if kind == 'datetime':
        return b'\x6f\x08'
    if kind == 'time':
        return b'\x29\x07'
    return b'\xe7' + (b'\xff\xff' if long_text else struct.pack('<H', 8000)) + COLLATION


def encode_value(kind, v, long_text):
    if kind == 'nvarchar':
        if v is None:
            return b'\xff' * 8 if long_text else b'\xff\xff'
        if isinstance(v, datetime.datetime):
            v = v.strftime('%Y-%m-%d %H:%M:%S')
        elif isinstance(v, bytes):
            v = v.decode('utf-8', 'replace')
        b = str(v).encode('utf-16-le')
        if long_text:
            return struct.pack('<Q', len(b)) + (struct.pack('<I', len(b)) + b if b else b'') + b'\x00\x00\x00\x00'
        return struct.pack('<H', len(b)) + b
    if v is None:
        return b'\x00'
    if kind == 'int':
        return b'\x04' + struct.pack('<i', int(v))
    if kind == 'bigint':
        return b'\x08' + struct.pack('<q', int(v))
    if kind == 'bit':
        return b'\x01' + bytes([1 if v else 0])
    if kind == 'float':
        return b'\x08' + struct.pack('<d', float(v))
    if kind == 'datetime':
        delta = v - EPOCH_1900
        ticks = round((delta.seconds + delta.microseconds / 1e6) * 300)
        return b'\x08' + struct.pack('<iI', delta.days, ticks)
    if kind == 'time':
        units = ((v.hour * 60 + v.minute) * 60 + v.second) * 10 ** 7 + v.microsecond * 10
        return b'\x05' + units.to_bytes(5, 'little')
    raise ValueError(kind)


def result_set(columns, rows):
    kinds = [column_kind([r[i] for r in rows]) for i in range(len(columns))]
    longs = [k == 'nvarchar' and any(r[i] is not None and len(str(r[i])) > 4000 for r in rows)
             for i, k in enumerate(kinds)]
    out = [b'\x81', struct.pack('<H', len(columns))]
    for name, k, lt in zip(columns, kinds, longs):
        out.append(struct.pack('<IH', 0, 0x0009) + type_info(k, lt) + b_varchar(name[:128]))
    for r in rows:
        out.append(b'\xd1')
        for i, k in enumerate(kinds):
            out.append(encode_value(k, r[i], longs[i]))
    return b''.join(out)


# ---------------------------------------------------------------------------------------------------------------
# TDS decoding (RPC parameters)

class Reader:
    def __init__(self, data, pos=0):
        self.d = data
        self.p = pos

    def take(self, n):
        b = self.d[self.p:self.p + n]
        if len(b) < n:
            raise TdsError(8009, 'The incoming tabular data stream (TDS) remote procedure call (RPC) protocol stream is incorrect.')
        self.p += n
        return b

    def u8(self):
        return self.take(1)[0]

    def u16(self):
        return struct.unpack('<H', self.take(2))[0]

    def u32(self):
        return struct.unpack('<I', self.take(4))[0]

    def left(self):
        return len(self.d) - self.p

    def plp(self):
        total = struct.unpack('<Q', self.take(8))[0]
        if total == 0xffffffffffffffff:
            return None
        out = b''
        while True:
            n = self.u32()
            if n == 0:
                return out
            out += self.take(n)


def days_0001(n):
    return datetime.datetime(1, 1, 1) + datetime.timedelta(days=n)


def read_param_value(r):
    t = r.u8()
    fixed = {0x30: 1, 0x32: 1, 0x34: 2, 0x38: 4, 0x7f: 8, 0x3b: 4, 0x3e: 8, 0x3d: 8, 0x3a: 4, 0x3c: 8, 0x7a: 4, 0x1f: 0}
    if t in fixed:
        return decode_fixed(t, r.take(fixed[t]))
    if t in (0x26, 0x68, 0x6d, 0x6f, 0x6e, 0x24):
        r.u8()
        n = r.u8()
        if n == 0:
            return None
        b = r.take(n)
        base = {0x26: {1: 0x30, 2: 0x34, 4: 0x38, 8: 0x7f}, 0x68: {1: 0x32}, 0x6d: {4: 0x3b, 8: 0x3e},
                0x6f: {4: 0x3a, 8: 0x3d}, 0x6e: {4: 0x7a, 8: 0x3c}}
        if t == 0x24:
            return b.hex()
        return decode_fixed(base[t][n], b)
    if t in (0x6a, 0x6c, 0x37, 0x3f):
        r.u8()
        r.u8()
        scale = r.u8()
        n = r.u8()
        if n == 0:
            return None
        b = r.take(n)
        v = int.from_bytes(b[1:], 'little') / (10 ** scale)
        return v if b[0] == 1 else -v
    if t == 0x28:
        n = r.u8()
        return None if n == 0 else days_0001(int.from_bytes(r.take(n), 'little'))
    if t in (0x29, 0x2a, 0x2b):
        scale = r.u8()
        n = r.u8()
        if n == 0:
            return None
        b = r.take(n)
        tlen = 3 if scale <= 2 else 4 if scale <= 4 else 5
        units = int.from_bytes(b[:tlen], 'little')
        tm = datetime.timedelta(microseconds=units * 10 ** 6 // 10 ** scale)
        if t == 0x29:
            return (datetime.datetime(1900, 1, 1) + tm).time()
        return days_0001(int.from_bytes(b[tlen:tlen + 3], 'little')) + tm
    if t in (0xe7, 0xef, 0xa7, 0xaf, 0xa5, 0xad):
        maxlen = r.u16()
        text = t in (0xe7, 0xef, 0xa7, 0xaf)
        if text:
            r.take(5)
        if maxlen == 0xffff:
            b = r.plp()
        else:
            n = r.u16()
            b = None if n == 0xffff else r.take(n)
        if b is None:
            return None
        if t in (0xe7, 0xef):
            return b.decode('utf-16-le')
        return b.decode('latin-1') if text else b
    if t in (0x63, 0x23, 0x22):
        r.u32()
        if t != 0x22:
            r.take(5)
        n = r.u32()
        if n == 0xffffffff:
            return None
        b = r.take(n)
        return b.decode('utf-16-le') if t == 0x63 else b.decode('latin-1') if t == 0x23 else b
    raise TdsError(8009, 'The stand-in does not read parameter type 0x%02x.' % t)


def decode_fixed(t, b):
    if t == 0x1f:
        return None
    if t in (0x30,):
        return b[0]
    if t == 0x32:
        return b[0] != 0
    if t == 0x34:
        return struct.unpack('<h', b)[0]
    if t == 0x38:
        return struct.unpack('<i', b)[0]
    if t == 0x7f:
        return struct.unpack('<q', b)[0]
    if t == 0x3b:
        return struct.unpack('<f', b)[0]
    if t == 0x3e:
        return struct.unpack('<d', b)[0]
    if t == 0x3d:
        days, ticks = struct.unpack('<iI', b)
        return EPOCH_1900 + datetime.timedelta(days=days, milliseconds=round(ticks * 10 / 3))
    if t == 0x3a:
        days, minutes = struct.unpack('<HH', b)
        return EPOCH_1900 + datetime.timedelta(days=days, minutes=minutes)
    if t == 0x3c:
        hi, lo = struct.unpack('<iI', b)
        return ((hi << 32) + lo) / 10000.0
    if t == 0x7a:
        return struct.unpack('<i', b)[0] / 10000.0
    raise ValueError(t)


def skip_all_headers(data):
    if len(data) >= 4:
        total = struct.unpack('<I', data[:4])[0]
        if 4 <= total <= len(data) and total < 1000:
            return data[total:]
    return data


# ---------------------------------------------------------------------------------------------------------------
# the connection handler

class Handler(socketserver.BaseRequestHandler):
    state = None

    def setup(self):
        self.packet_size = 4096
        self.packet_id = 1
        self.session = None

    def read_message(self):
        data, mtype, status_all = b'', None, 0
        while True:
            head = self.recv_exact(8)
            if head is None:
                return None, None, 0
            mtype, status, length = head[0], head[1], struct.unpack('>H', head[2:4])[0]
            status_all |= status
            body = self.recv_exact(length - 8)
            if body is None:
                return None, None, 0
            data += body
            if status & 0x01:
                return mtype, data, status_all

    def recv_exact(self, n):
        buf = b''
        while len(buf) < n:
            chunk = self.request.recv(n - len(buf))
            if not chunk:
                return None
            buf += chunk
        return buf

    def send_message(self, payload, mtype=0x04):
        size = self.packet_size - 8
        chunks = [payload[i:i + size] for i in range(0, len(payload), size)] or [b'']
        for n, chunk in enumerate(chunks):
            last = n == len(chunks) - 1
            head = struct.pack('>BBHHBB', mtype, 1 if last else 0, len(chunk) + 8, 51, self.packet_id & 0xff, 0)
            self.packet_id += 1
            self.request.sendall(head + chunk)

    def handle(self):
        peer = '%s:%d' % self.client_address
        try:
            while True:
                mtype, data, status = self.read_message()
                if mtype is None:
                    break
                if mtype == 0x12:
                    self.prelogin(data)
                elif mtype == 0x10:
                    self.login(data, peer)
                elif mtype == 0x01:
                    sql = skip_all_headers(data).decode('utf-16-le')
                    log(peer, 'BATCH', repr(sql[:400]), '(reset)' if status & 0x08 else '')
                    self.answer(lambda: self.session.run_batch(sql), rpc=False)
                elif mtype == 0x03:
                    self.rpc(data, peer, status)
                elif mtype == 0x06:
                    log(peer, 'ATTENTION')
                    self.send_message(done(0x20, curcmd=0))
                elif mtype == 0x0e:
                    log(peer, 'TRANSACTION MANAGER request', data[:16].hex())
                    self.send_message(error_token(8009, 'The stand-in does not take transaction manager requests.') +
                                      done(0x02, curcmd=0))
                else:
                    log(peer, 'unknown packet type 0x%02x' % mtype)
                    break
        except (ConnectionError, OSError) as e:
            log(peer, 'connection error', e)
        finally:
            if self.session is not None:
                self.session.close()

    def prelogin(self, data):
        opts, i = {}, 0
        while i < len(data) and data[i] != 0xff:
            tok, off, ln = struct.unpack('>BHH', data[i:i + 5])
            opts[tok] = data[off:off + ln]
            i += 5
        v = opts.get(0, b'')
        log('PRELOGIN client version %s encryption %s instance %r mars %s' % (
            v[:4].hex(), opts.get(1, b'').hex(), opts.get(2, b'').rstrip(b'\0').decode('latin-1'), opts.get(4, b'').hex()))
        items = [(0, bytes([15, 0, 0x07, 0xd0, 0, 0])), (1, b'\x02'), (2, b'\x00'), (3, b''), (4, b'\x00')]
        off = len(items) * 5 + 1
        head, body = b'', b''
        for tok, val in items:
            head += struct.pack('>BHH', tok, off + len(body), len(val))
            body += val
        self.send_message(head + b'\xff' + body)

    def login(self, data, peer):
        tds_version = struct.unpack('<I', data[4:8])[0]
        packet_size = struct.unpack('<I', data[8:12])[0]

        def field(n):
            off, ln = struct.unpack('<HH', data[36 + 4 * n:40 + 4 * n])
            return data[off:off + 2 * ln].decode('utf-16-le')

        user, app, server, database = field(1), field(3), field(4), field(8)
        log(peer, 'LOGIN7 tds 0x%08x packet %d user %r app %r server %r database %r' % (
            tds_version, packet_size, user, app, server, database))
        try:
            self.session = Session(self.state, database or 'master')
        except TdsError as e:
            self.send_message(error_token(4060, 'Cannot open database "%s" requested by the login. The login failed.'
                                          % database, 11) + done(0x02, curcmd=0))
            return
        if 512 <= packet_size <= 32767:
            self.packet_size = packet_size
        ack_body = b'\x01' + struct.pack('>I', 0x74000004) + b_varchar('Microsoft SQL Server') + bytes([15, 0, 0x07, 0xd0])
        payload = env_change(1, self.session.catalog, 'master') + \
            b'\xe3' + struct.pack('<H', 3 + len(COLLATION)) + b'\x07' + bytes([len(COLLATION)]) + COLLATION + b'\x00' + \
            env_change(2, 'us_english', '') + \
            b'\xad' + struct.pack('<H', len(ack_body)) + ack_body + \
            env_change(4, str(self.packet_size), str(packet_size)) + done(0, curcmd=0)
        self.send_message(payload)

    def rpc(self, data, peer, status):
        r = Reader(skip_all_headers(data))
        n = r.u16()
        proc = r.u16() if n == 0xffff else r.take(2 * n).decode('utf-16-le')
        r.u16()
        params = []
        while r.left() > 0:
            if r.d[r.p] in (0x80, 0xff):
                break
            name = r.take(2 * r.u8()).decode('utf-16-le')
            r.u8()
            params.append((name, read_param_value(r)))
        if proc not in (10, 'sp_executesql'):
            log(peer, 'RPC', proc, params)
            self.send_message(error_token(2812, "Could not find stored procedure '%s'." % proc) +
                              done(0x02, curcmd=0, token=0xfe))
            return
        sql = params[0][1] if params else ''
        values = dict(params[2:])
        log(peer, 'RPC %s' % ('sp_executesql (ProcID 10)' if proc == 10 else proc), repr(sql[:400]), params[1][1] if len(params) > 1 else '', values,
            '(reset)' if status & 0x08 else '')
        self.answer(lambda: self.session.run_batch(sql, values), rpc=True)

    def answer(self, run, rpc):
        out = []
        inner = 0xff if rpc else 0xfd
        try:
            results = run()
            for res in results:
                if res[0] == 'rows':
                    out.append(result_set(res[1], res[2]))
                    out.append(done(0x01, len(res[2]), inner))
                elif res[0] == 'count':
                    out.append(done(0x01, res[1], inner, curcmd={'insert': 0xc3, 'update': 0xc5,
                                                                 'delete': 0xc4}.get(res[2], 0xc1)))
                elif res[0] == 'use':
                    out.append(env_change(1, res[1], ''))
            failed = False
        except TdsError as e:
            log('  error', e.number, e.message)
            out.append(error_token(e.number, e.message))
            failed = True
        except Exception as e:
            log('  error', repr(e))
            out.append(error_token(50000, str(e)))
            failed = True
        if failed and self.session.trancount:
            self.session.trancount = 0
            try:
                self.session.con.execute('ROLLBACK')
            except sqlite3.Error:
                pass
        if rpc:
            out.append(b'\x79' + struct.pack('<i', 0))
            out.append(done(0x02 if failed else 0, token=0xfe, curcmd=0xe0))
        else:
            if failed or not out or out[-1][0] != 0xfd:
                out.append(done(0x02 if failed else 0, curcmd=0))
            else:
                last = bytearray(out[-1])
                last[1] &= 0xfe
                out[-1] = bytes(last)
        self.send_message(b''.join(out))


class ThreadingServer(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


def run_script(session, path):
    text = open(path, encoding='utf-8-sig').read()
    for batch in re.split(r'(?im)^\s*GO\s*$', text):
        if batch.strip():
            session.run_batch(batch)


def main():
    ap = argparse.ArgumentParser()
    ap.add_argument('--schema', required=True)
    ap.add_argument('--data')
    ap.add_argument('--dir', default=os.path.join(os.environ.get('RUN', '/tmp/stubs-run'), 'sqlserver'))
    ap.add_argument('--host', default='127.0.0.1')
    ap.add_argument('--port', type=int, default=1010)
    a = ap.parse_args()
    os.makedirs(a.dir, exist_ok=True)
    for f in glob.glob(os.path.join(a.dir, '*.sqlite')):
        os.remove(f)
    state = State(a.dir)
    session = Session(state, 'master')
    for path in sorted(glob.glob(os.path.join(a.schema, '*.sql'))):
        log('schema', path)
        run_script(session, path)
        session.use('master')
    if a.data and os.path.isdir(a.data):
        for path in sorted(glob.glob(os.path.join(a.data, '*.sql'))):
            log('data', path)
            run_script(session, path)
            session.use('master')
    session.close()
    Handler.state = state
    server = ThreadingServer((a.host, a.port), Handler)
    log('listening on %s:%d, databases %s' % (a.host, a.port, ', '.join(d[0] for d in state.databases)))
    server.serve_forever()


if __name__ == '__main__':
    main()
