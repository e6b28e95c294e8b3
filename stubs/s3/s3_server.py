"""Stand-in for the Remote Client's Amazon S3 bucket: serves a folder as the bucket over plain HTTP.

GET /KEY answers the object; GET /?prefix=P answers the S3 list-objects XML (ListBucketResult) of
the keys that start with P. It stands in for the licence server too: the registration folder
(remote-keys-v3) is always refused, so no key can ever be found there.
Python standard library only. Usage: s3_server.py --root FOLDER [--port PORT]
"""
import argparse
import os
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, unquote, urlsplit
from xml.sax.saxutils import escape

REFUSED_FOLDER = "remote-keys-v3"


class BucketHandler(BaseHTTPRequestHandler):
    root = "."

    def log_message(self, *args):
        pass

    def answer(self, status, body, content_type="application/xml"):
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def error(self, status, code):
        self.answer(status, f"<Error><Code>{code}</Code></Error>".encode())

    def keys(self):
        for folder, _, files in os.walk(self.root):
            for name in files:
                yield os.path.relpath(os.path.join(folder, name), self.root).replace(os.sep, "/")

    def do_GET(self):
        url = urlsplit(self.path)
        key = unquote(url.path).lstrip("/")
        if key.split("/")[0] == REFUSED_FOLDER:
            return self.error(403, "AccessDenied")
        if key == "":
            prefix = parse_qs(url.query).get("prefix", [""])[0]
            if prefix.split("/")[0] == REFUSED_FOLDER:
                return self.error(403, "AccessDenied")
            found = sorted(k for k in self.keys() if k.startswith(prefix) and not k.startswith(REFUSED_FOLDER + "/"))
            contents = "".join(f"<Contents><Key>{escape(k)}</Key></Contents>" for k in found)
            body = ('<?xml version="1.0" encoding="UTF-8"?>'
                    '<ListBucketResult xmlns="http://s3.amazonaws.com/doc/2006-03-01/">'
                    f"<Prefix>{escape(prefix)}</Prefix><KeyCount>{len(found)}</KeyCount>{contents}</ListBucketResult>")
            return self.answer(200, body.encode())
        path = os.path.realpath(os.path.join(self.root, key))
        if not path.startswith(os.path.realpath(self.root) + os.sep) or not os.path.isfile(path):
            return self.error(404, "NoSuchKey")
        with open(path, "rb") as f:
            self.answer(200, f.read(), "application/octet-stream")


if __name__ == "__main__":
    parser = argparse.ArgumentParser()
    parser.add_argument("--root", required=True)
    parser.add_argument("--port", type=int, default=8421)
    args = parser.parse_args()
    BucketHandler.root = os.path.abspath(args.root)
    ThreadingHTTPServer(("127.0.0.1", args.port), BucketHandler).serve_forever()
