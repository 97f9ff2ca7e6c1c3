#!/usr/bin/env python3
"""Stand-in for the game's remote config server (the host in Manager_GetURL's URLs).

Serves the files of the config/ folder beside this script by the last part of the request path, on
127.0.0.1 at the port from argv[1], else env CONFIG_PORT, else 8765. It also answers requests sent to
it as an HTTP proxy (absolute URLs: "GET http://host/xqj/BallData.json"), so a run reaches it with
http_proxy=http://127.0.0.1:PORT. Anything else gets 404. Each request is logged.
"""
import os, sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import urlsplit

ROOT = os.path.join(os.path.dirname(os.path.abspath(__file__)), "config")


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        name = urlsplit(self.path).path.rsplit("/", 1)[-1]
        path = os.path.join(ROOT, name)
        if not name or name.startswith(".") or not os.path.isfile(path):
            self.send_error(404)
            return
        with open(path, "rb") as f:
            data = f.read()
        self.send_response(200)
        self.send_header("Content-Type", "application/json" if name.endswith(".json") else "text/plain")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, fmt, *args):
        sys.stderr.write("[config_server] %s\n" % (fmt % args))


if __name__ == "__main__":
    port = int(sys.argv[1] if len(sys.argv) > 1 else os.environ.get("CONFIG_PORT", "8765"))
    print("[config_server] serving %s on 127.0.0.1:%d" % (ROOT, port), file=sys.stderr, flush=True)
    HTTPServer(("127.0.0.1", port), Handler).serve_forever()
