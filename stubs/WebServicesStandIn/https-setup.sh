#!/bin/bash
# Local HTTPS for the web services stand-in (run as root): the remote host names the program's
# code calls are read from src/*.cs ("https://host/..." literals), pointed at 127.0.0.1 in
# /etc/hosts, and served with a certificate from a local CA that Mono is made to trust
# (cert-sync). The CA is made once in the given folder; the server certificate is made again
# only when the host names change. Prints the path of the .pfx for Kestrel (no password).
# Usage: https-setup.sh FOLDER
set -euo pipefail

out="${1:?usage: https-setup.sh FOLDER}"
here="$(cd "$(dirname "$0")" && pwd)"
src="$here/../../src"
mkdir -p "$out"
out="$(cd "$out" && pwd)"

hosts=$(grep -ohE '"[[:space:]]*https://[A-Za-z0-9.-]+' "$src"/*.cs | sed -E 's#^"[[:space:]]*https://##' | sort -u)
if [ -z "$hosts" ]; then
    echo "no https:// host names found in $src" >&2
    exit 1
fi

# Local CA, once.
if [ ! -f "$out/ca.pem" ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -sha256 -days 3650 \
        -keyout "$out/ca.key" -out "$out/ca.pem" -subj "/CN=Web services stand-in local CA" \
        -addext "basicConstraints=critical,CA:TRUE" -addext "keyUsage=critical,keyCertSign,cRLSign" 2>/dev/null
fi

# Server certificate for those names (and localhost), when missing or when the names changed.
names="$(printf '%s\n' $hosts localhost)"
if [ ! -f "$out/server.pfx" ] || [ "$names" != "$(cat "$out/hosts.txt" 2>/dev/null)" ]; then
    san="IP:127.0.0.1"
    for h in $names; do san="$san,DNS:$h"; done
    printf 'basicConstraints=CA:FALSE\nkeyUsage=critical,digitalSignature,keyEncipherment\nextendedKeyUsage=serverAuth\nsubjectAltName=%s\n' "$san" > "$out/server.ext"
    openssl req -newkey rsa:2048 -nodes -sha256 -keyout "$out/server.key" -out "$out/server.csr" \
        -subj "/CN=$(echo "$hosts" | head -n1)" 2>/dev/null
    openssl x509 -req -sha256 -days 825 -in "$out/server.csr" -CA "$out/ca.pem" -CAkey "$out/ca.key" \
        -CAcreateserial -extfile "$out/server.ext" -out "$out/server.pem" 2>/dev/null
    openssl pkcs12 -export -inkey "$out/server.key" -in "$out/server.pem" -certfile "$out/ca.pem" \
        -out "$out/server.pfx" -passout pass:
    echo "$names" > "$out/hosts.txt"
fi

# Host names -> 127.0.0.1 (appended once each).
for h in $hosts; do
    if ! grep -qE "^127\.0\.0\.1[[:space:]]+(.*[[:space:]])?${h//./\\.}([[:space:]]|\$)" /etc/hosts; then
        echo "127.0.0.1 $h" >> /etc/hosts
    fi
done

# Mono trusts the CA: this user's store, and (as root) the machine store for every user.
cert-sync --quiet --user "$out/ca.pem"
if [ "$(id -u)" = 0 ]; then
    cert-sync --quiet "$out/ca.pem"
fi

echo "$out/server.pfx"
