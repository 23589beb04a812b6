/* Stands in for the handheld's GPS intermediate driver (gpsapi.dll), as SolneLor.Location.Gps
   calls it: GPSOpenDevice, GPSGetPosition, GPSGetDeviceState, GPSCloseDevice. Instead of a
   receiver it replays a track file, read when the device is opened:
     path: $SOLNELOR_GPS_TRACK, else gps_track.txt beside this library (beside SolneLor.exe)
     one fix per line:  latitude longitude [speed_knots [heading_degrees [seconds]]]
       decimal degrees (north and east positive), separated by blanks or commas; seconds is how
       long the fix lasts (default 1); blank lines and lines starting with # are skipped.
   The fix's time is the current UTC time, in whole seconds. After the last line its fix is held.
   Without a readable track the receiver is off and positions carry no valid fields. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef struct { double lat, lon; float speed, heading; int seconds; } fix_t;

static fix_t *fixes;
static int nfixes;
static time_t opened;
static int handle;

enum { VALID_TIME = 1, VALID_LAT = 2, VALID_LON = 4, VALID_SPEED = 8, VALID_HEADING = 16 };
enum { STATE_OFF = 0, STATE_ON = 1 };
enum { ERROR_SUCCESS = 0, ERROR_INVALID_PARAMETER = 87 };

static void load_track(void)
{
    char path[4096];
    const char *env = getenv("SOLNELOR_GPS_TRACK");
    Dl_info info;
    if (env && *env)
        snprintf(path, sizeof path, "%s", env);
    else if (dladdr((void *)load_track, &info) && info.dli_fname) {
        snprintf(path, sizeof path, "%s", info.dli_fname);
        char *slash = strrchr(path, '/');
        size_t dir = slash ? (size_t)(slash + 1 - path) : 0;
        snprintf(path + dir, sizeof path - dir, "gps_track.txt");
    } else
        snprintf(path, sizeof path, "gps_track.txt");

    free(fixes);
    fixes = NULL;
    nfixes = 0;
    FILE *f = fopen(path, "r");
    if (!f)
        return;
    char line[512];
    while (fgets(line, sizeof line, f)) {
        double v[5] = { 0, 0, 0, 0, 1 };
        int n = 0;
        char *p = line + strspn(line, " \t,");
        if (*p == '#')
            continue;
        while (n < 5) {
            char *end;
            double d = strtod(p, &end);
            if (end == p)
                break;
            v[n++] = d;
            p = end + strspn(end, " \t,\r\n");
        }
        if (n < 2)
            continue;
        fixes = realloc(fixes, (nfixes + 1) * sizeof *fixes);
        fixes[nfixes++] = (fix_t){ v[0], v[1], (float)v[2], (float)v[3], v[4] < 1 ? 1 : (int)v[4] };
    }
    fclose(f);
}

static const fix_t *current_fix(void)
{
    if (nfixes == 0)
        return NULL;
    long t = (long)(time(NULL) - opened);
    for (int i = 0; i < nfixes; i++) {
        if (t < fixes[i].seconds)
            return &fixes[i];
        t -= fixes[i].seconds;
    }
    return &fixes[nfixes - 1];
}

void *GPSOpenDevice(void *new_location_event, void *state_event, const void *name, uint32_t flags)
{
    load_track();
    opened = time(NULL);
    return &handle;
}

uint32_t GPSCloseDevice(void *device)
{
    free(fixes);
    fixes = NULL;
    nfixes = 0;
    return ERROR_SUCCESS;
}

/* Fills the leading fields of the position record: valid-field bits at 8, SYSTEMTIME at 16,
   latitude and longitude (double) at 32 and 40, speed and heading (float) at 48 and 52. */
uint32_t GPSGetPosition(void *device, unsigned char *pos, uint32_t max_age, uint32_t flags)
{
    uint32_t size;
    if (device != &handle || !pos)
        return ERROR_INVALID_PARAMETER;
    memcpy(&size, pos + 4, 4);
    if (size < 56)
        return ERROR_INVALID_PARAMETER;
    memset(pos + 8, 0, size - 8);
    const fix_t *fx = current_fix();
    if (!fx)
        return ERROR_SUCCESS;

    time_t now = time(NULL);
    struct tm tm;
    gmtime_r(&now, &tm);
    uint16_t st[8] = { tm.tm_year + 1900, tm.tm_mon + 1, tm.tm_wday, tm.tm_mday, tm.tm_hour, tm.tm_min, tm.tm_sec, 0 };
    uint32_t valid = VALID_TIME | VALID_LAT | VALID_LON | VALID_SPEED | VALID_HEADING;
    memcpy(pos + 8, &valid, 4);
    memcpy(pos + 16, st, sizeof st);
    memcpy(pos + 32, &fx->lat, 8);
    memcpy(pos + 40, &fx->lon, 8);
    memcpy(pos + 48, &fx->speed, 4);
    memcpy(pos + 52, &fx->heading, 4);
    return ERROR_SUCCESS;
}

/* Service state at 8, device (receiver) state at 12. */
uint32_t GPSGetDeviceState(unsigned char *dev)
{
    uint32_t size, service = STATE_ON, state = nfixes > 0 ? STATE_ON : STATE_OFF;
    if (!dev)
        return ERROR_INVALID_PARAMETER;
    memcpy(&size, dev + 4, 4);
    if (size < 16)
        return ERROR_INVALID_PARAMETER;
    memcpy(dev + 8, &service, 4);
    memcpy(dev + 12, &state, 4);
    return ERROR_SUCCESS;
}
