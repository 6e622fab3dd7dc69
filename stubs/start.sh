#!/usr/bin/env bash
# Sets up this machine for the stand-ins of stubs/ and starts them in the background; safe to run
# again (it restarts the services). Needs root, python3, openssl, gcc and ca-certificates-mono.
set -e
cd "$(dirname "$0")"
mkdir -p run

# The host names the code calls point at this machine.
grep -q 'server-list.example' /etc/hosts || echo '127.0.0.1 server-list.example www.minebbs.com' >> /etc/hosts

# A stand-in CA and a certificate for both names; the CA is trusted system-wide and, through
# ca-certificates-mono, by Mono. Each CA has a name of its own: Mono's store keeps one
# certificate per name, and would lose a new CA that bears an older one's name.
if [ ! -f run/server.crt ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=Stand-in CA $(date +%s%N)" \
        -keyout run/ca.key -out run/ca.crt 2>/dev/null
    openssl req -newkey rsa:2048 -nodes -subj '/CN=server-list.example' \
        -keyout run/server.key -out run/server.csr 2>/dev/null
    echo 'subjectAltName=DNS:server-list.example,DNS:www.minebbs.com' > run/san.ext
    openssl x509 -req -in run/server.csr -CA run/ca.crt -CAkey run/ca.key -CAcreateserial \
        -days 3650 -extfile run/san.ext -out run/server.crt 2>/dev/null
fi
if ! cmp -s run/ca.crt /usr/local/share/ca-certificates/stand-in-ca.crt; then
    cp run/ca.crt /usr/local/share/ca-certificates/stand-in-ca.crt
    update-ca-certificates > /dev/null 2>&1
fi

# The Windows calls of ContextMenu, found through LD_LIBRARY_PATH=stubs.
gcc -shared -fPIC -o libdwmapi.so winapi.c
cp libdwmapi.so libuser32.so

# The services.
if [ -f run/services.pid ]; then
    kill "$(cat run/services.pid)" 2> /dev/null || true
    sleep 0.5
fi
python3 services.py > run/services.log 2>&1 &
echo $! > run/services.pid
for _ in $(seq 50); do
    grep -q 'ready' run/services.log && exit 0
    sleep 0.2
done
echo "stand-in services did not start; see stubs/run/services.log" >&2
exit 1
