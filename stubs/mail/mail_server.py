#!/usr/bin/env python3
"""Stand-in for the SMTP server that the [Mail Configuration] rows name (smtp.mail.example), which cannot be had here.

Runs Debian's aiosmtpd (python3-aiosmtpd) as a plain SMTP server (no TLS) on HOST:PORT. A client must log in (AUTH
PLAIN or LOGIN; any non-empty user name and password are taken) before MAIL FROM. Each message received is kept as it
arrived in MAIL_DIR/<time>-<n>.eml, with the envelope and the login in X-Envelope-From, X-Envelope-To and X-Auth-User
lines in front of it.

Usage: mail_server.py HOST PORT MAIL_DIR
"""
import datetime
import itertools
import os
import sys
import threading
import warnings

from aiosmtpd.controller import Controller
from aiosmtpd.smtp import AuthResult, LoginPassword


def log(*args):
    print(datetime.datetime.now().strftime('%H:%M:%S.%f')[:-3], *args, flush=True)


def authenticator(server, session, envelope, mechanism, auth_data):
    ok = isinstance(auth_data, LoginPassword) and auth_data.login and auth_data.password
    log(session.peer, 'AUTH', mechanism, auth_data.login if isinstance(auth_data, LoginPassword) else '?',
        'accepted' if ok else 'refused')
    return AuthResult(success=bool(ok), auth_data=auth_data.login.decode('utf-8', 'replace') if ok else None)


class Mailbox:
    def __init__(self, folder):
        self.folder = folder
        self.count = itertools.count(1)

    async def handle_DATA(self, server, session, envelope):
        name = '%s-%d.eml' % (datetime.datetime.now().strftime('%Y%m%d-%H%M%S-%f'), next(self.count))
        head = 'X-Envelope-From: %s\r\nX-Envelope-To: %s\r\nX-Auth-User: %s\r\n' % (
            envelope.mail_from, ', '.join(envelope.rcpt_tos), session.auth_data)
        path = os.path.join(self.folder, name)
        with open(path + '.tmp', 'wb') as f:
            f.write(head.encode('utf-8') + envelope.original_content)
        os.rename(path + '.tmp', path)
        log(session.peer, 'kept', name, envelope.mail_from, '->', envelope.rcpt_tos, len(envelope.original_content), 'bytes')
        return '250 Message accepted for delivery'


def main():
    warnings.simplefilter('ignore')  # plain SMTP with AUTH is what this stand-in is for
    host, port, folder = sys.argv[1], int(sys.argv[2]), sys.argv[3]
    os.makedirs(folder, exist_ok=True)
    controller = Controller(Mailbox(folder), hostname=host, port=port, server_hostname=host, authenticator=authenticator,
                            auth_required=True, auth_require_tls=False, data_size_limit=50 * 1024 * 1024)
    controller.start()
    log('listening on %s:%d, keeping mail in %s' % (host, port, folder))
    threading.Event().wait()


if __name__ == '__main__':
    main()
