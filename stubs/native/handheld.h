/* Helpers shared by the native stand-ins for the handheld's DLLs: paths written the device's way
   and identifiers that stay the same on one machine. */
#ifndef HANDHELD_H
#define HANDHELD_H

#include <dirent.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

/* Maps a device path the way MONO_IOMAP=all does for the managed side: backslashes become slashes
   and each part that does not exist as written takes the spelling of an entry that differs only in
   case. */
static inline void map_path(const char *in, char *out, size_t size)
{
    snprintf(out, size, "%s", in ? in : "");
    for (char *p = out; *p; p++)
        if (*p == '\\')
            *p = '/';
    for (char *start = out; *start;) {
        while (*start == '/')
            start++;
        if (!*start)
            break;
        char *end = start + strcspn(start, "/"), save = *end;
        *end = 0;
        if (access(out, F_OK) != 0) {
            char *dir = start == out ? strdup(".") : strndup(out, start - out);
            DIR *d = opendir(dir);
            struct dirent *e;
            while (d && (e = readdir(d)))
                if (strcasecmp(e->d_name, start) == 0 && strlen(e->d_name) == strlen(start)) {
                    memcpy(start, e->d_name, strlen(start));
                    break;
                }
            if (d)
                closedir(d);
            free(dir);
        }
        *end = save;
        start = end;
    }
}

/* Fills out[n] with bytes derived from this machine's id (/etc/machine-id, else the host name) and
   the given data, so each use gets its own value that stays the same on one machine. */
static inline void machine_hash(const void *data, size_t len, unsigned char *out, size_t n)
{
    char id[256] = "";
    FILE *f = fopen("/etc/machine-id", "r");
    if (!f)
        f = fopen("/var/lib/dbus/machine-id", "r");
    if (f) {
        if (!fgets(id, sizeof id, f))
            id[0] = 0;
        fclose(f);
    }
    if (!id[0])
        gethostname(id, sizeof id - 1);
    for (size_t i = 0; i < n; i += 8) {
        uint64_t h = 14695981039346656037ULL;
        for (size_t k = 0; k <= i; k += 8)
            h = (h ^ 0x5a) * 1099511628211ULL;
        for (const char *p = id; *p && *p != '\n'; p++)
            h = (h ^ (unsigned char)*p) * 1099511628211ULL;
        for (size_t j = 0; j < len; j++)
            h = (h ^ ((const unsigned char *)data)[j]) * 1099511628211ULL;
        h = (h ^ (h >> 33)) * 0xff51afd7ed558ccdULL;
        h = (h ^ (h >> 33)) * 0xc4ceb9fe1a85ec53ULL;
        h ^= h >> 33;
        for (size_t k = 0; k < 8 && i + k < n; k++)
            out[i + k] = (unsigned char)(h >> (8 * k));
    }
}

#endif
