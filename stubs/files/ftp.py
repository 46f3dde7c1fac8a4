# FTP part of the file-server stand-in (see start): serves the folder given as argument on port 2120,
# read-only, to whatever user name and password the client logs in with.
import sys
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


class AnyUser(DummyAuthorizer):
    def validate_authentication(self, username, password, handler):
        if not self.has_user(username):
            self.add_user(username, password, sys.argv[1], perm="elr")


FTPHandler.authorizer = AnyUser()
FTPServer(("127.0.0.1", 2120), FTPHandler).serve_forever()
