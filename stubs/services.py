#!/usr/bin/env python3
"""Stand-in for the outside services the program calls, all on this machine (start.sh runs it):
- the server list service of https://server-list.example/: GET /game_center/list_public.php
  (the servers and a summary) and POST /game_center2/ (one server's details and players);
- the avatar service of www.minebbs.com: GET /api/minecraft/user/name/<steam64> (the player's
  avatar address, map and mode) and the avatar itself, a PNG coloured from the id;
- the game servers: each one that is not silent answers the latency query on its UDP port.
Everything comes from servers.json beside this file. Both ports, 443 (https) and 80 (http), serve
every path; the log names the scheme of each request."""
import email.parser
import email.policy
import json
import os
import socket
import ssl
import struct
import sys
import threading
import time
import zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

HERE = os.path.dirname(os.path.abspath(__file__))
with open(os.path.join(HERE, 'servers.json'), encoding='utf-8') as f:
    SERVERS = json.load(f)
QUERY = b'\xff\xff\xff\xffTSource Engine Query\x00'
AVATAR_HOST = 'www.minebbs.com'


def server_row(server):
    return {'hostname': server['name'], 'mode': server['mode'],
            'players': '%d/%d' % (len(server['players']), server['capacity']),
            'address': server['address'], 'plugins': [{'name': p} for p in server['plugins']]}


def server_list():
    summary = {'total_players': sum(len(s['players']) for s in SERVERS),
               'total_capacity': sum(s['capacity'] for s in SERVERS)}
    return [server_row(s) for s in SERVERS] + [summary]


def game_info(address):
    for server in SERVERS:
        if server['address'] == address:
            return {'players': server['players'], 'difficulty': server['difficulty'],
                    'mode': server['mode'], 'tick': server['tick']}
    return None


def player_lookup(steam64):
    for server in SERVERS:
        if any(p['steam64'] == steam64 for p in server['players']):
            page = {'g_image_url': 'http://%s/avatar/%s.png' % (AVATAR_HOST, steam64),
                    'map': server['name'], 'mode': server['mode']}
            return {'query': {'pages': [page]}}
    return None


def avatar_png(steam64, size=64):
    """A plain square PNG whose colour comes from the id's digits."""
    digits = steam64[-9:]
    colour = bytes(int(digits[i:i + 3]) % 256 for i in (0, 3, 6))
    raw = (b'\x00' + colour * size) * size

    def chunk(kind, data):
        return struct.pack('>I', len(data)) + kind + data + struct.pack('>I', zlib.crc32(kind + data))
    return (b'\x89PNG\r\n\x1a\n' + chunk(b'IHDR', struct.pack('>IIBBBBB', size, size, 8, 2, 0, 0, 0))
            + chunk(b'IDAT', zlib.compress(raw)) + chunk(b'IEND', b''))


def form_fields(content_type, body):
    message = email.parser.BytesParser(policy=email.policy.HTTP).parsebytes(
        b'Content-Type: ' + content_type.encode() + b'\r\n\r\n' + body)
    return {part.get_param('name', header='content-disposition'): part.get_content().strip()
            for part in message.iter_parts()}


class Handler(BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'
    scheme = 'http'

    def host(self):
        return self.headers.get('Host', '').split(':')[0]

    def answer(self, status, body, content_type='application/json; charset=utf-8'):
        if not isinstance(body, bytes):
            body = json.dumps(body, ensure_ascii=False).encode()
        self.send_response(status)
        self.send_header('Content-Type', content_type)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        host, path = self.host(), self.path
        if host == 'server-list.example' and path == '/game_center/list_public.php':
            return self.answer(200, server_list())
        if host == AVATAR_HOST and path.startswith('/api/minecraft/user/name/'):
            found = player_lookup(path.rsplit('/', 1)[1])
            return self.answer(200, found) if found else self.answer(404, {'error': 'no such user'})
        if host == AVATAR_HOST and path.startswith('/avatar/') and path.endswith('.png'):
            steam64 = path[len('/avatar/'):-len('.png')]
            if player_lookup(steam64):
                return self.answer(200, avatar_png(steam64), 'image/png')
        self.answer(404, {'error': 'not found'})

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get('Content-Length', 0)))
        if self.host() == 'server-list.example' and self.path == '/game_center2/':
            info = game_info(form_fields(self.headers.get('Content-Type', ''), body).get('addr'))
            return self.answer(200, info) if info else self.answer(404, {'error': 'no such server'})
        self.answer(404, {'error': 'not found'})

    def log_message(self, format, *args):
        sys.stderr.write('%s %s://%s %s\n' % (time.strftime('%H:%M:%S'), self.scheme, self.host(), format % args))
        sys.stderr.flush()


class HttpsHandler(Handler):
    scheme = 'https'


def game_server(server):
    """Answers the latency query with an info reply built from the server's data."""
    host, port = server['address'].split(':')
    sock = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
    sock.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
    sock.bind((host, int(port)))
    reply = (b'\xff\xff\xff\xffI\x11' + b''.join(s.encode() + b'\x00' for s in (server['name'], server['mode'], 'left4dead2', server['mode']))
             + struct.pack('<HBBBccBB', 550, len(server['players']), server['capacity'], 0, b'd', b'l', 0, 1))
    while True:
        data, peer = sock.recvfrom(1400)
        if data == QUERY and not server.get('silent'):
            time.sleep(server.get('delay', 0) / 1000)
            sock.sendto(reply, peer)


def main():
    run = os.path.join(HERE, 'run')
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(os.path.join(run, 'server.crt'), os.path.join(run, 'server.key'))
    https = ThreadingHTTPServer(('127.0.0.1', 443), HttpsHandler)
    https.socket = context.wrap_socket(https.socket, server_side=True)
    http = ThreadingHTTPServer(('127.0.0.1', 80), Handler)
    for server in SERVERS:
        threading.Thread(target=game_server, args=(server,), daemon=True).start()
    threading.Thread(target=http.serve_forever, daemon=True).start()
    print('stand-in services ready', flush=True)
    https.serve_forever()


if __name__ == '__main__':
    main()
