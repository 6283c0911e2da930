#!/usr/bin/env python3
# Stands in for the wireless audio client on the network: answers each SSDP M-SEARCH sent to
# 239.255.255.250:1900 with an X-AV-Client-Info header naming the maker and model that the search asks
# for, and the Location given as argument 1.
# Run it inside the same network namespace as the searching program.
import socket, struct, sys
s = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
s.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
s.bind(('', 1900))
s.setsockopt(socket.IPPROTO_IP, socket.IP_ADD_MEMBERSHIP, struct.pack('4s4s', socket.inet_aton('239.255.255.250'), socket.inet_aton('127.0.0.1')))
while True:
    data, peer = s.recvfrom(10240)
    if data.startswith(b'M-SEARCH'):
        print('M-SEARCH from %s:%d' % peer, flush=True)
        s.sendto(('HTTP/1.1 200 OK\r\nST: upnp:rootdevice\r\nX-AV-Client-Info: av=5.0; cn="SonyCorporation"; mn="CPF-IX001"\r\nLocation: %s\r\n\r\n' % sys.argv[1]).encode(), peer)
