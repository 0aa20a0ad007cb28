# Stand-in for the address lookup web service: serves GET /address?sha1=H&type=json on 127.0.0.1 from addresses.json.
"""Usage: python3 stubs/lookup_server.py PORT [DATA_FILE]

An entry of the data file whose address text has the SHA-1 H answers its values under "status";
one marked "exists": false answers a status holding "num"; an unknown H answers NO_DATA and an H
that is not 40 hex digits answers VERIFY_NG.
"""
import hashlib
import json
import os
import re
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlparse

FIELDS = ("name", "stundex", "stunum", "gname", "slname", "sname", "chname")


def answer(entries, sha1):
    if not re.fullmatch(r"[0-9a-fA-F]{40}", sha1):
        return {"errorMessage": "VERIFY_NG"}
    for entry in entries:
        if hashlib.sha1(entry["address"].encode("utf-8")).hexdigest() == sha1.lower():
            if not entry.get("exists", True):
                return {"status": {"num": "0"}}
            return {"status": {field: entry[field] for field in FIELDS if field in entry}}
    return {"errorMessage": "NO_DATA"}


def main():
    port = int(sys.argv[1])
    data_file = sys.argv[2] if len(sys.argv) > 2 else os.path.join(os.path.dirname(os.path.abspath(__file__)), "addresses.json")
    with open(data_file, encoding="utf-8") as stream:
        entries = json.load(stream)

    class Handler(BaseHTTPRequestHandler):
        def do_GET(self):
            url = urlparse(self.path)
            if url.path != "/address":
                self.send_error(404)
                return
            body = json.dumps(answer(entries, parse_qs(url.query).get("sha1", [""])[0]), ensure_ascii=False).encode("utf-8")
            self.send_response(200)
            self.send_header("Content-Type", "application/json; charset=utf-8")
            self.send_header("Content-Length", str(len(body)))
            self.end_headers()
            self.wfile.write(body)

    HTTPServer(("127.0.0.1", port), Handler).serve_forever()


if __name__ == "__main__":
    main()
