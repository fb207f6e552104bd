#!/usr/bin/env python3
"""Stand-in for a FritzBox call monitor (TCP 1012); not a router.

Accepts the client's connections on loopback and, for each line "caller called" that it reads from
standard input (or from the FIFO given with --fifo), sends every connected client one call-monitor
line "date;RING;0;caller;called;SIP0;".

usage: fritzbox_monitor.py [--port 1012] [--fifo PATH]
"""
import argparse, datetime, socket, sys, threading, time

clients = []
lock = threading.Lock()


def accept(server):
    while True:
        conn, _ = server.accept()
        with lock:
            clients.append(conn)
        print("fritzbox-monitor: client connected", flush=True)


def ring(caller, called):
    line = "%s;RING;0;%s;%s;SIP0;\r\n" % (datetime.datetime.now().strftime("%d.%m.%y %H:%M:%S"), caller, called)
    with lock:
        for conn in list(clients):
            try:
                conn.sendall(line.encode("ascii"))
            except OSError:
                clients.remove(conn)
    print("fritzbox-monitor: sent " + line.strip(), flush=True)
    # The client treats each read as one event: keep lines apart.
    time.sleep(0.3)


def serve_lines(stream):
    for text in stream:
        words = text.split()
        if len(words) == 2:
            ring(words[0], words[1])


def main():
    p = argparse.ArgumentParser()
    p.add_argument("--port", type=int, default=1012)
    p.add_argument("--fifo")
    args = p.parse_args()
    server = socket.socket(socket.AF_INET, socket.SOCK_STREAM)
    server.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
    server.bind(("127.0.0.1", args.port))
    server.listen(5)
    threading.Thread(target=accept, args=(server,), daemon=True).start()
    print("fritzbox-monitor listening on 127.0.0.1:%d" % args.port, flush=True)
    if args.fifo:
        while True:
            with open(args.fifo) as f:
                serve_lines(f)
    serve_lines(sys.stdin)


if __name__ == "__main__":
    main()
