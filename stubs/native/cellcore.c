/* Stands for cellcore.dll, the handheld's cellular library: lineGetGeneralInfo tells what the
   phone on the line is. The maker, model and revision are the host's (uname); the serial number
   (the IMEI slot) and the subscriber number (the IMSI slot) are digits derived from this machine's
   id, so they stay the same on one machine. */
#include "handheld.h"
#include <sys/utsname.h>

#define LINEERR_INVALLINEHANDLE 0x8000002B
#define LINEERR_INVALPOINTER 0x80000035
#define LINEERR_STRUCTURETOOSMALL 0x8000004D

typedef uint32_t DWORD;

/* The buffer starts with 13 DWORDs: total, needed and used size, then a size/offset pair (in bytes
   from the start of the buffer) for the maker, model, revision, serial number and subscriber
   number, which follow as null-terminated UTF-16 strings. */
typedef struct {
    DWORD dwTotalSize, dwNeededSize, dwUsedSize;
    DWORD text[5][2];
} LINEGENERALINFO;

/* n digits from the machine's id and the salt; with luhn the last is a Luhn check digit. */
static void digits(const char *salt, char *out, int n, int luhn)
{
    unsigned char h[32];
    int sum = 0;
    machine_hash(salt, strlen(salt), h, n);
    for (int i = 0; i < n; i++)
        out[i] = '0' + h[i] % 10;
    out[n] = 0;
    if (luhn) {
        for (int i = n - 2, dbl = 1; i >= 0; i--, dbl = !dbl) {
            int v = (out[i] - '0') * (dbl ? 2 : 1);
            sum += v > 9 ? v - 9 : v;
        }
        out[n - 1] = '0' + (10 - sum % 10) % 10;
    }
}

int lineGetGeneralInfo(void *line, unsigned char *buf)
{
    LINEGENERALINFO info;
    struct utsname u;
    char imei[16], imsi[16];
    const char *text[5];
    if (!line)
        return LINEERR_INVALLINEHANDLE;
    if (!buf)
        return LINEERR_INVALPOINTER;
    memcpy(&info, buf, sizeof info.dwTotalSize);
    if (info.dwTotalSize < sizeof info)
        return LINEERR_STRUCTURETOOSMALL;
    uname(&u);
    digits("imei", imei, 15, 1);
    memcpy(imsi, "00101", 5);
    digits("imsi", imsi + 5, 10, 0);
    text[0] = u.sysname;
    text[1] = u.machine;
    text[2] = u.release;
    text[3] = imei;
    text[4] = imsi;
    info.dwNeededSize = sizeof info;
    for (int i = 0; i < 5; i++)
        info.dwNeededSize += 2 * (strlen(text[i]) + 1);
    memset(info.text, 0, sizeof info.text);
    info.dwUsedSize = sizeof info;
    if (info.dwTotalSize >= info.dwNeededSize)
        for (int i = 0; i < 5; i++) {
            info.text[i][0] = 2 * (strlen(text[i]) + 1);
            info.text[i][1] = info.dwUsedSize;
            for (size_t j = 0; j <= strlen(text[i]); j++) {
                buf[info.dwUsedSize++] = (unsigned char)text[i][j];
                buf[info.dwUsedSize++] = 0;
            }
        }
    memcpy(buf, &info, sizeof info);
    return 0;
}
