#!/usr/bin/env python3
"""Stand-in for the Net2 server: speaks the line protocol Net2Client uses, on 127.0.0.1.

One request line a connection; the reply lines follow and the server closes the connection.
  OPERATORS              -> one "id<TAB>name" line per operator
  SIGNUP id<TAB>password -> "OK level" or "ERROR text"
  VERSION                -> "major.minor.build"
Operators come from a file of "id<TAB>name<TAB>password<TAB>level" lines.
"""
import argparse
import socketserver


def load_operators(path):
    operators = {}
    with open(path, encoding="utf-8") as f:
        for line in f:
            if line.strip():
                op_id, name, password, level = line.rstrip("\n").split("\t")
                operators[int(op_id)] = (name, password, int(level))
    return operators


def answer(request, operators, version):
    command, _, argument = request.partition(" ")
    if command == "OPERATORS":
        return ["%d\t%s" % (op_id, op[0]) for op_id, op in sorted(operators.items())]
    if command == "VERSION":
        return [version]
    if command == "SIGNUP":
        op_id, _, password = argument.partition("\t")
        op = operators.get(int(op_id)) if op_id.lstrip("-").isdigit() else None
        if op is None:
            return ["ERROR unknown operator"]
        if op[1] != password:
            return ["ERROR wrong password"]
        return ["OK %d" % op[2]]
    return ["ERROR unknown request"]


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--port", type=int, default=8025)
    parser.add_argument("--version", default="1.0.0")
    parser.add_argument("--operators", required=True)
    args = parser.parse_args()
    operators = load_operators(args.operators)

    class Handler(socketserver.StreamRequestHandler):
        def handle(self):
            request = self.rfile.readline().decode("utf-8").rstrip("\r\n")
            for line in answer(request, operators, args.version):
                self.wfile.write((line + "\n").encode("utf-8"))

    socketserver.TCPServer.allow_reuse_address = True
    with socketserver.ThreadingTCPServer(("127.0.0.1", args.port), Handler) as server:
        print("net2server listening on 127.0.0.1:%d" % args.port, flush=True)
        server.serve_forever()


if __name__ == "__main__":
    main()
