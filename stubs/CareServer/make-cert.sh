#!/bin/sh
# Stand-in for the care server's certificate: makes a self-signed localhost certificate for the
# care server stand-in (stubs/CareServer/cert/localhost.pem + .key, read by the server) and puts
# it into the machine's trust store, so the app's HttpClient checks it as it would a real one.
# Run as root (update-ca-certificates). Re-running makes a fresh certificate.
set -e
dir="$(cd "$(dirname "$0")" && pwd)/cert"
mkdir -p "$dir"
openssl req -x509 -newkey rsa:2048 -sha256 -nodes -days 825 \
  -keyout "$dir/localhost.key" -out "$dir/localhost.pem" \
  -subj "/CN=localhost" \
  -addext "subjectAltName=DNS:localhost,IP:127.0.0.1" \
  -addext "basicConstraints=critical,CA:TRUE" \
  -addext "keyUsage=critical,digitalSignature,keyEncipherment,keyCertSign" \
  -addext "extendedKeyUsage=serverAuth" 2>/dev/null
cp "$dir/localhost.pem" /usr/local/share/ca-certificates/mydosecoach-careserver-localhost.crt
update-ca-certificates >/dev/null 2>&1
echo "care server certificate: $dir/localhost.pem (trusted)"
