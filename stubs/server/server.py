"""Stand-in for the project's local server.py, which is not in this repo.

It binds TARIFF_BIND_HOST:PORT, as the desktop shell's LocalServerHost sets them, and serves the
files of its own folder, so local mode has an origin to start, probe, load and stop.
"""
import functools
import http.server
import os


def main():
    folder = os.path.dirname(os.path.abspath(__file__))
    handler = functools.partial(http.server.SimpleHTTPRequestHandler, directory=folder)
    address = (os.environ["TARIFF_BIND_HOST"], int(os.environ["PORT"]))
    with http.server.ThreadingHTTPServer(address, handler) as server:
        server.serve_forever()


if __name__ == "__main__":
    main()
