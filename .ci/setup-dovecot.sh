#!/usr/bin/env bash
# Installs, configures and starts Debian's dovecot (IMAP + POP3) on 127.0.0.1 for the mail tests.
# Run as root on a fresh machine; running it again is harmless. No systemd: dovecot is started directly.
#   IMAP 127.0.0.1:143, POP3 127.0.0.1:110, no TLS, plain login allowed.
#   Test user: talsatest / talsatest-pw (passwd-file), maildir under /var/tmp/talsanix-mail.
set -euo pipefail

CONF_DIR=/etc/dovecot/talsanix
CONF=$CONF_DIR/dovecot.conf
MAIL_ROOT=/var/tmp/talsanix-mail
MAIL_USER=talsamail

export DEBIAN_FRONTEND=noninteractive
if ! command -v dovecot >/dev/null || ! dpkg -s dovecot-imapd dovecot-pop3d >/dev/null 2>&1; then
    apt-get update -qq
    apt-get install -y -qq dovecot-imapd dovecot-pop3d >/dev/null
fi

# The package may have started an instance with its own configuration; it would hold the ports.
dovecot stop >/dev/null 2>&1 || true

id -u "$MAIL_USER" >/dev/null 2>&1 || useradd -r -M -d "$MAIL_ROOT" -s /usr/sbin/nologin "$MAIL_USER"
mkdir -p "$CONF_DIR" "$MAIL_ROOT"
chown "$MAIL_USER:$MAIL_USER" "$MAIL_ROOT"
MAIL_UID=$(id -u "$MAIL_USER")
MAIL_GID=$(id -g "$MAIL_USER")

echo 'talsatest:{PLAIN}talsatest-pw' > "$CONF_DIR/users"
chmod 640 "$CONF_DIR/users"
chgrp dovecot "$CONF_DIR/users"

cat > "$CONF" <<EOF
protocols = imap pop3
listen = 127.0.0.1
base_dir = /run/dovecot-talsanix
ssl = no
disable_plaintext_auth = no
auth_mechanisms = plain login
log_path = /var/log/dovecot-talsanix.log
first_valid_uid = $MAIL_UID
mail_location = maildir:$MAIL_ROOT/%u/Maildir
pop3_uidl_format = %08Xu%08Xv
namespace inbox {
  inbox = yes
  separator = /
}
passdb {
  driver = passwd-file
  args = scheme=PLAIN username_format=%u $CONF_DIR/users
}
userdb {
  driver = static
  args = uid=$MAIL_UID gid=$MAIL_GID home=$MAIL_ROOT/%u
}
EOF

if [ -f /run/dovecot-talsanix/master.pid ] && kill -0 "$(cat /run/dovecot-talsanix/master.pid)" 2>/dev/null; then
    dovecot -c "$CONF" reload
else
    dovecot -c "$CONF" </dev/null >/dev/null 2>&1
fi

# Wait until both ports answer.
for i in $(seq 1 50); do
    if (exec 3<>/dev/tcp/127.0.0.1/143) 2>/dev/null && (exec 3<>/dev/tcp/127.0.0.1/110) 2>/dev/null; then
        echo "dovecot: IMAP 127.0.0.1:143 and POP3 127.0.0.1:110 ready (user talsatest)"
        exit 0
    fi
    sleep 0.2
done
echo "dovecot did not start; see /var/log/dovecot-talsanix.log" >&2
exit 1
