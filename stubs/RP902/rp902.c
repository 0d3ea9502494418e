/*
 * Stand-in for the serial side of the RP902 reader: opens the serial device given on the command
 * line and answers the identify requests that evroBex writes to it (version, serial number,
 * Bluetooth MAC). Everything else the reader does is simulated by the STUHFL stand-in.
 *
 * Usage: rp902 DEVICE SERIAL-NUMBER MAC-HEX12 [VERSION]
 *
 * A frame is a 10-byte header (byte 6 command group, byte 7 command code, bytes 8-9 big-endian
 * payload length) and its payload. A request {0x80,0,0,0,0,0,0x10,cmd,0,0} is answered with the
 * same header and one TLV (id cmd, length, value): cmd 1 the version text, 2 the serial number
 * text, 3 the six MAC bytes lowest first.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <fcntl.h>
#include <termios.h>
#include <unistd.h>

static int writeAll(int fd, const uint8_t *p, size_t n)
{
    while (n > 0) {
        ssize_t w = write(fd, p, n);
        if (w <= 0)
            return -1;
        p += w;
        n -= (size_t)w;
    }
    return 0;
}

int main(int argc, char **argv)
{
    if (argc < 4 || strlen(argv[3]) != 12) {
        fprintf(stderr, "usage: %s DEVICE SERIAL-NUMBER MAC-HEX12 [VERSION]\n", argv[0]);
        return 2;
    }
    const char *serial = argv[2];
    const char *version = argc > 4 ? argv[4] : "RP902 1.0.20";
    uint8_t mac[6];
    for (int i = 0; i < 6; i++) {
        unsigned v;
        sscanf(argv[3] + 2 * i, "%2x", &v);
        mac[5 - i] = (uint8_t)v;
    }

    int fd = open(argv[1], O_RDWR | O_NOCTTY);
    if (fd < 0) {
        perror(argv[1]);
        return 1;
    }
    struct termios tio;
    if (tcgetattr(fd, &tio) == 0) {
        cfmakeraw(&tio);
        tcsetattr(fd, TCSANOW, &tio);
    }

    uint8_t buf[4096];
    size_t have = 0;
    for (;;) {
        ssize_t r = read(fd, buf + have, sizeof buf - have);
        if (r <= 0)
            return 0;
        have += (size_t)r;
        while (have >= 10) {
            size_t size = 10 + (size_t)(buf[8] << 8 | buf[9]);
            if (size > sizeof buf) {
                have = 0;
                break;
            }
            if (have < size)
                break;
            if (buf[6] == 0x10 && buf[7] >= 1 && buf[7] <= 3) {
                const uint8_t *value = buf[7] == 3 ? mac : (const uint8_t *)(buf[7] == 1 ? version : serial);
                size_t n = buf[7] == 3 ? 6 : strlen((const char *)value);
                uint8_t out[10 + 2 + 255];
                memcpy(out, buf, 6);
                out[6] = 0x10;
                out[7] = buf[7];
                out[8] = (uint8_t)((n + 2) >> 8);
                out[9] = (uint8_t)(n + 2);
                out[10] = buf[7];
                out[11] = (uint8_t)n;
                memcpy(out + 12, value, n);
                if (writeAll(fd, out, 12 + n) < 0)
                    return 1;
            }
            memmove(buf, buf + size, have - size);
            have -= size;
        }
    }
}
