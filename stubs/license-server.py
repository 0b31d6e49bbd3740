#!/usr/bin/env python3
"""Stand-in for the licence server, which can't be had here.

It answers every activation (POST of {"key": ...}) with a refusal and a message: no key passes.
Listens on localhost, port 8765 or the one given: python3 stubs/license-server.py [port]
"""
import json
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer


class Refuse(BaseHTTPRequestHandler):
    def do_POST(self):
        try:
            key = json.loads(self.rfile.read(int(self.headers.get("Content-Length", 0)))).get("key") or ""
        except (ValueError, AttributeError):
            key = ""
        message = f"The licence server refused the key {key[:5]}..." if key else "The licence server got no key."
        body = json.dumps({"accepted": False, "message": message}).encode()
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


HTTPServer(("localhost", int(sys.argv[1]) if len(sys.argv) > 1 else 8765), Refuse).serve_forever()
