/* Stands for toolhelp.dll, the handheld's process snapshots: a snapshot reads the running
   processes from /proc, and Process32First/Process32Next hand them out one PROCESSENTRY32 at a
   time. A snapshot handle is a small number (1..32). */
#include "handheld.h"
#include <pthread.h>
#include <sys/stat.h>

typedef uint32_t DWORD;

/* Byte offsets in PROCESSENTRY32; szExeFile holds 260 UTF-16 characters. */
enum { USAGE = 4, PID = 8, HEAP = 12, THREADS = 20, PARENT = 24, PRIORITY = 28, EXEFILE = 36,
       MEMBASE = 556, ACCESSKEY = 560, ENTRY_SIZE = 564 };

typedef struct {
    DWORD pid, parent, threads, heap, membase, uid;
    int priority;
    char name[260];
} entry;

typedef struct {
    entry *list;
    int count, next;
} snapshot;

static snapshot snaps[32];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* Fills e from /proc/<pid>; a mono process is named after the .exe it runs. */
static int read_process(const char *pid, entry *e)
{
    char path[64], line[4096], *p;
    unsigned long long f[50] = {0};
    struct stat st;
    snprintf(path, sizeof path, "/proc/%s/stat", pid);
    FILE *fp = fopen(path, "r");
    if (!fp)
        return 0;
    size_t len = fread(line, 1, sizeof line - 1, fp);
    fclose(fp);
    line[len] = 0;
    char *open = strchr(line, '('), *close = strrchr(line, ')');
    if (!open || !close)
        return 0;
    snprintf(e->name, sizeof e->name, "%.*s", (int)(close - open - 1), open + 1);
    p = close + 2;
    /* f[i] is field i + 3 of stat (state is field 3) */
    for (int i = 1; i < 50 && *p; i++) {
        p = strchr(p, ' ');
        if (!p)
            break;
        f[i] = strtoull(++p, NULL, 10);
    }
    e->pid = atoi(pid);
    e->parent = f[1];
    e->priority = (int)f[15];
    e->threads = f[17];
    e->membase = f[23];
    e->heap = f[44];
    snprintf(path, sizeof path, "/proc/%s", pid);
    e->uid = stat(path, &st) == 0 ? st.st_uid : 0;
    snprintf(path, sizeof path, "/proc/%s/cmdline", pid);
    if ((fp = fopen(path, "r"))) {
        len = fread(line, 1, sizeof line - 1, fp);
        fclose(fp);
        line[len] = 0;
        char *base = strrchr(line, '/') ? strrchr(line, '/') + 1 : line;
        if (strncmp(base, "mono", 4) == 0)
            for (p = line + strlen(line) + 1; p < line + len; p += strlen(p) + 1)
                if (strlen(p) > 4 && strcasecmp(p + strlen(p) - 4, ".exe") == 0) {
                    snprintf(e->name, sizeof e->name, "%s", strrchr(p, '/') ? strrchr(p, '/') + 1 : p);
                    break;
                }
    }
    return 1;
}

/* Only processes (flag TH32CS_SNAPPROCESS, 2) are listed; -1 when no snapshot can be taken. */
void *CreateToolhelp32Snapshot(DWORD flags, DWORD pid)
{
    int cap = 64;
    snapshot s = {malloc(cap * sizeof(entry)), 0, 0};
    DIR *d = opendir("/proc");
    struct dirent *de;
    if (!d)
        return (void *)-1;
    while ((flags & 2) && (de = readdir(d))) {
        if (de->d_name[0] < '1' || de->d_name[0] > '9' || strspn(de->d_name, "0123456789") != strlen(de->d_name))
            continue;
        if (s.count == cap)
            s.list = realloc(s.list, (cap *= 2) * sizeof *s.list);
        if (read_process(de->d_name, &s.list[s.count]))
            s.count++;
    }
    closedir(d);
    pthread_mutex_lock(&lock);
    intptr_t h = -1;
    for (int i = 0; i < 32 && h < 0; i++)
        if (!snaps[i].list) {
            snaps[i] = s;
            h = i + 1;
        }
    pthread_mutex_unlock(&lock);
    if (h < 0)
        free(s.list);
    return (void *)h;
}

static int walk(void *handle, unsigned char *buf, int first)
{
    intptr_t h = (intptr_t)handle;
    DWORD size;
    int ok = 0;
    if (!buf || h < 1 || h > 32)
        return 0;
    memcpy(&size, buf, 4);
    pthread_mutex_lock(&lock);
    snapshot *s = &snaps[h - 1];
    if (first)
        s->next = 0;
    if (s->list && size >= ENTRY_SIZE && s->next < s->count) {
        entry *e = &s->list[s->next++];
        DWORD v[][2] = {{USAGE, 1}, {PID, e->pid}, {HEAP, e->heap}, {THREADS, e->threads}, {PARENT, e->parent},
                        {PRIORITY, (DWORD)e->priority}, {MEMBASE, e->membase}, {ACCESSKEY, e->uid}};
        memset(buf + 4, 0, ENTRY_SIZE - 4);
        for (size_t i = 0; i < sizeof v / sizeof v[0]; i++)
            memcpy(buf + v[i][0], &v[i][1], 4);
        for (int i = 0; e->name[i] && i < 259; i++)
            buf[EXEFILE + 2 * i] = (unsigned char)e->name[i];
        ok = 1;
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

int Process32First(void *h, unsigned char *buf) { return walk(h, buf, 1); }

int Process32Next(void *h, unsigned char *buf) { return walk(h, buf, 0); }

int CloseToolhelp32Snapshot(void *handle)
{
    intptr_t h = (intptr_t)handle;
    if (h < 1 || h > 32)
        return 0;
    pthread_mutex_lock(&lock);
    free(snaps[h - 1].list);
    snaps[h - 1].list = NULL;
    pthread_mutex_unlock(&lock);
    return 1;
}
