#!/bin/sh
# Stand-in for the app maker's web service: points this machine's file store address (https://filestore-dev.example,
# the file store of ServerType AndroidSimulator) at the stand-in. Maps the host name to 127.0.0.1 in /etc/hosts and
# makes, once per machine, a self-signed CA plus a certificate for that host (/etc/appservice-standin, used by the
# service on port 443), with the CA installed as trusted. Idempotent; needs root.
set -e
HOST=filestore-dev.example
DIR=/etc/appservice-standin
CA_INSTALLED=/usr/local/share/ca-certificates/appservice-standin-ca.crt

grep -q "[[:space:]]$HOST\$" /etc/hosts || echo "127.0.0.1 $HOST" >> /etc/hosts

mkdir -p "$DIR"
if [ ! -f "$DIR/filestore.pfx" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=App service stand-in CA" \
    -keyout "$DIR/ca.key" -out "$DIR/ca.crt" 2>/dev/null
  openssl req -newkey rsa:2048 -nodes -subj "/CN=$HOST" -keyout "$DIR/filestore.key" -out "$DIR/filestore.csr" 2>/dev/null
  printf "subjectAltName=DNS:%s\nextendedKeyUsage=serverAuth\n" "$HOST" > "$DIR/filestore.ext"
  openssl x509 -req -in "$DIR/filestore.csr" -CA "$DIR/ca.crt" -CAkey "$DIR/ca.key" -CAcreateserial -days 3650 \
    -extfile "$DIR/filestore.ext" -out "$DIR/filestore.crt" 2>/dev/null
  openssl pkcs12 -export -passout pass: -inkey "$DIR/filestore.key" -in "$DIR/filestore.crt" -out "$DIR/filestore.pfx"
fi

if ! cmp -s "$DIR/ca.crt" "$CA_INSTALLED"; then
  mkdir -p /usr/local/share/ca-certificates
  cp "$DIR/ca.crt" "$CA_INSTALLED"
  update-ca-certificates >/dev/null
fi
