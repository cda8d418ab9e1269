#!/usr/bin/python3
# The project's own SMTP server for the sending tests (Debian's python3-aiosmtpd): 127.0.0.1:2525, no TLS,
# AUTH PLAIN and LOGIN required, one user talsatest / talsatest-pw. Each message it receives is stored as a
# file <time>-<id>.eml in the folder given (default /var/tmp/talsanix-smtp). Runs until killed.
import os, sys, threading, time, uuid, warnings
from aiosmtpd.controller import Controller
from aiosmtpd.smtp import AuthResult

FOLDER = sys.argv[1] if len(sys.argv) > 1 else "/var/tmp/talsanix-smtp"


class Store:
    async def handle_DATA(self, server, session, envelope):
        name = "%d-%s.eml" % (time.time_ns(), uuid.uuid4().hex)
        with open(os.path.join(FOLDER, name + ".part"), "wb") as f:
            f.write(envelope.original_content)
        os.rename(os.path.join(FOLDER, name + ".part"), os.path.join(FOLDER, name))
        return "250 OK"


def authenticate(server, session, envelope, mechanism, auth_data):
    return AuthResult(success=auth_data.login == b"talsatest" and auth_data.password == b"talsatest-pw", handled=False)


warnings.simplefilter("ignore")  # AUTH without TLS is meant: the server is for this machine only
os.makedirs(FOLDER, exist_ok=True)
controller = Controller(Store(), hostname="127.0.0.1", port=2525, authenticator=authenticate,
                        auth_required=True, auth_require_tls=False)
controller.start()
print("smtp: 127.0.0.1:2525 ready (user talsatest), messages in " + FOLDER, flush=True)
threading.Event().wait()
