#!/usr/bin/env python3
# Stands in for a web radio station's Windows Media streaming server: serves the folder given as argument 1
# (ASX playlists and the PCM WAV files their entries name) on 127.0.0.1 at the port given as argument 2 (8000
# if none, 0 for any free one), each answer with the Supported header such a server sends (017 offers a station's
# stream only with it). Prints the URL it serves once it listens.
import functools, http.server, sys
class Station(http.server.SimpleHTTPRequestHandler):
    extensions_map = {'.asx': 'video/x-ms-asf'}
    def end_headers(self):
        self.send_header('Supported', 'com.microsoft.wm.srvppair, com.microsoft.wm.sswitch, com.microsoft.wm.eosmsg, com.microsoft.wm.predstrm, com.microsoft.wm.startupprofile')
        super().end_headers()
s = http.server.ThreadingHTTPServer(('127.0.0.1', int(sys.argv[2]) if len(sys.argv) > 2 else 8000), functools.partial(Station, directory=sys.argv[1]))
print('http://127.0.0.1:%d/' % s.server_address[1], flush=True)
s.serve_forever()
