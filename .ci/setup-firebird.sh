#!/bin/sh
# Firebird for TalsaNix: Debian's Firebird 3 client library and embedded engine.
# The program opens its database with the embedded server (ServerType=1), so no
# server process is started here. Run as root; running it again changes nothing.
set -e

PACKAGES="firebird3.0-server-core libfbclient2"

missing=""
for p in $PACKAGES; do
    dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends $missing
fi
