#!/usr/bin/env python3
"""Stand-in for TORDEREL, the program on the same workstation; not TORDEREL itself.

- Writes the master-data exports it is given into <appdata>/TORDEREL/: TORDEREL_Adressaten.csv (--adressat) and
  TORDEREL_Institutionen.csv (--institution), one contact "id;name;number[,number...]" each.
- Unless --export-only: listens for the connector on 127.0.0.1 (the port TorderelController uses), appends each CALL
  line it receives to the log file, and sends each DIAL line it reads from standard input (or from the FIFO given with
  --fifo), "DIAL;<callId>;<number>", to every connected client.

usage: torderel.py [--appdata DIR] [--adressat LINE ...] [--institution LINE ...] [--export-only]
                   [--port 24120] [--log FILE] [--fifo PATH]
"""
import argparse, os, socket, sys, threading

clients = []
lock = threading.Lock()


def write_export(appdata, name, lines):
    folder = os.path.join(appdata, "TORDEREL")
    os.makedirs(folder, exist_ok=True)
    with open(os.path.join(folder, name), "w", encoding="utf-8") as f:
        f.writelines(line + "\r\n" for line in lines)


def receive(conn, log):
    with conn, conn.makefile("r", encoding="utf-8", newline="\n") as lines:
        for line in lines:
            line = line.rstrip("\r\n")
            if line.startswith("CALL;"):
                with lock, open(log, "a", encoding="utf-8") as f:
                    f.write(line + "\n")
                print("torderel: received " + line, flush=True)
    with lock:
        if conn in clients:
            clients.remove(conn)


def accept(server, log):
    while True:
        conn, _ = server.accept()
        with lock:
            clients.append(conn)
        print("torderel: connector connected", flush=True)
        threading.Thread(target=receive, args=(conn, log), daemon=True).start()


def send_dials(stream):
    for line in stream:
        line = line.strip()
        if line.startswith("DIAL;"):
            with lock:
                for conn in clients:
                    conn.sendall((line + "\r\n").encode("utf-8"))
            print("torderel: sent " + line, flush=True)


def main():
    p = argparse.ArgumentParser()
    p.add_argument("--appdata", default=os.environ.get("XDG_CONFIG_HOME", os.path.expanduser("~/.config")))
    p.add_argument("--adressat", action="append")
    p.add_argument("--institution", action="append")
    p.add_argument("--export-only", action="store_true")
    p.add_argument("--port", type=int, default=24120)
    p.add_argument("--log", default=os.devnull)
    p.add_argument("--fifo")
    args = p.parse_args()
    if args.adressat is not None:
        write_export(args.appdata, "TORDEREL_Adressaten.csv", args.adressat)
    if args.institution is not None:
        write_export(args.appdata, "TORDEREL_Institutionen.csv", args.institution)
    if args.export_only:
        return
    server = socket.socket(socket.AF_INET, socket.SOCK_STREAM)
    server.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
    server.bind(("127.0.0.1", args.port))
    server.listen(5)
    threading.Thread(target=accept, args=(server, args.log), daemon=True).start()
    print("torderel listening on 127.0.0.1:%d" % args.port, flush=True)
    if args.fifo:
        while True:
            with open(args.fifo) as f:
                send_dials(f)
    send_dials(sys.stdin)


if __name__ == "__main__":
    main()
