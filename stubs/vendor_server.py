#!/usr/bin/env python3
"""Stand-in for the vendor's server, which cannot be reached here; it listens on this machine only.

It is a licence server that always refuses: the registration check (get_registration_info.php
with type=2) is answered "2", the program's answer for a key that is not correct. The update
check (get_update_info.php) is answered with the text of update.xml beside this file. Every other
request (init_ip.php, the reports of types 1, 3, 4, 5, 6 and 11) gets an empty answer. Each
request is appended to vendor_server.log beside this file.
"""
import argparse
import datetime
import os
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse

HERE = os.path.dirname(os.path.abspath(__file__))


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlparse(self.path)
        query = parse_qs(url.query)
        with open(os.path.join(HERE, "vendor_server.log"), "a", encoding="utf-8") as log:
            log.write(f"{datetime.datetime.now().isoformat(timespec='seconds')} {self.path}\n")
        body = ""
        if url.path.endswith("/get_registration_info.php") and query.get("type") == ["2"]:
            body = "2"
        elif url.path.endswith("/get_update_info.php"):
            with open(os.path.join(HERE, "update.xml"), encoding="utf-8") as update:
                body = update.read()
        data = body.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, format, *args):
        pass


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--port", type=int, default=8765)
    args = parser.parse_args()
    ThreadingHTTPServer(("127.0.0.1", args.port), Handler).serve_forever()


if __name__ == "__main__":
    main()
