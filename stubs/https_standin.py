#!/usr/bin/env python3
"""Stand-in for the HTTPS services the client calls; not the real servers.

One HTTPS server on loopback (certificate from stubs/setup) that answers:
- the Inopla Click2Call API (GET .../v1000/json/<id>/<key>/Click2Call/Direct?a_destination=&b_destination=):
  checks the API id and key it was started with, records the call, answers an error JSON otherwise;
- the client server (POST /contacts/torderel/<connectorId>): keeps the uploaded CSV;
- the webhook server (GET /call/<apikey>/<deviceid>/<number>): records the dial.
Every request it took is appended as one JSON line to the log file.

usage: https_standin.py --log FILE [--port 443] [--api-id ID --api-key KEY] [--cert DIR]
"""
import argparse, base64, email.parser, email.policy, json, os, re, ssl, sys, urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

args = None


def record(entry):
    with open(args.log, "a") as f:
        f.write(json.dumps(entry) + "\n")


class Handler(BaseHTTPRequestHandler):
    def answer(self, status, body):
        data = json.dumps(body).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def auth(self):
        value = self.headers.get("Authorization", "")
        if value.startswith("Basic "):
            return base64.b64decode(value[6:]).decode()
        return None

    def do_GET(self):
        url = urllib.parse.urlsplit(self.path)
        query = urllib.parse.parse_qs(url.query)
        inopla = re.search(r"/v1000/json/([^/]*)/([^/]*)/Click2Call/Direct$", url.path)
        webhook = re.match(r"^/call/([^/]*)/([^/]*)/([^/]*)$", url.path)
        if inopla:
            if (inopla.group(1), inopla.group(2)) != (args.api_id, args.api_key):
                return self.answer(401, {"error": {"code": 401, "message": "invalid api id or key"}})
            a = query.get("a_destination", [""])[0]
            b = query.get("b_destination", [""])[0]
            if not a or not b:
                return self.answer(400, {"error": {"code": 400, "message": "a_destination and b_destination needed"}})
            record({"service": "inopla", "a_destination": a, "b_destination": b})
            return self.answer(200, {"response": {"status": "ok", "a_destination": a, "b_destination": b}})
        if webhook:
            number = urllib.parse.unquote(webhook.group(3))
            record({"service": "webhook", "apikey": webhook.group(1), "deviceid": webhook.group(2),
                    "number": number, "auth": self.auth()})
            return self.answer(200, {"status": "dialing", "number": number})
        self.answer(404, {"error": "not found"})

    def do_POST(self):
        contacts = re.match(r"^/contacts/torderel/([^/]+)$", self.path)
        if not contacts:
            return self.answer(404, {"error": "not found"})
        body = self.rfile.read(int(self.headers.get("Content-Length", "0")))
        head = ("Content-Type: %s\r\n\r\n" % self.headers.get("Content-Type", "")).encode()
        message = email.parser.BytesParser(policy=email.policy.default).parsebytes(head + body)
        parts = [part for part in message.iter_parts() if part.get_param("name", header="content-disposition") == "file"]
        if not parts:
            return self.answer(400, {"error": "file missing"})
        csv = parts[0].get_payload(decode=True).decode("utf-8")
        record({"service": "contacts", "connector": contacts.group(1), "filename": parts[0].get_filename(), "csv": csv})
        self.answer(200, {"status": "stored", "lines": len(csv.splitlines())})

    def log_message(self, fmt, *a):
        sys.stderr.write("https-standin: " + (fmt % a) + "\n")


def main():
    global args
    p = argparse.ArgumentParser()
    p.add_argument("--port", type=int, default=443)
    p.add_argument("--log", required=True)
    p.add_argument("--api-id", default="")
    p.add_argument("--api-key", default="")
    p.add_argument("--cert", default=os.environ.get("CYLARIO_CERTS", os.path.expanduser("~/.cylario/certs")))
    args = p.parse_args()
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    ctx = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    ctx.load_cert_chain(os.path.join(args.cert, "server.crt"), os.path.join(args.cert, "server.key"))
    server.socket = ctx.wrap_socket(server.socket, server_side=True)
    print("https-standin listening on 127.0.0.1:%d" % args.port, flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
