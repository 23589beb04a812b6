/* Stands for coredll.dll, the handheld's system library (the program also names it "Coredll.dll"
   and "CoreDll.dll": empty libraries that need this one, so all share one state). Keys go to the
   focused X window through XTest; the speaker and the LEDs are log files; processes are real child
   processes; windows are X windows; the device id comes from the machine id; the clock is left
   alone; the TAPI line functions answer for the phone's single line. */
#define _GNU_SOURCE
#include "handheld.h"
#include <X11/XKBlib.h>
#include <X11/Xatom.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <X11/extensions/XTest.h>
#include <X11/keysym.h>
#include <dlfcn.h>
#include <errno.h>
#include <pthread.h>
#include <signal.h>
#include <spawn.h>
#include <stdarg.h>
#include <sys/utsname.h>
#include <sys/wait.h>
#include <time.h>

typedef int BOOL;
typedef uint32_t DWORD;

static DWORD last_error;

DWORD GetLastError(void) { return last_error; }

/* Appends one line to the file named by the environment variable env, or else to file in the
   folder of this library, which is the program's folder. */
static void devlog(const char *env, const char *file, const char *fmt, ...)
{
    char path[4096] = "";
    const char *name = getenv(env);
    Dl_info info;
    if (name && *name)
        snprintf(path, sizeof path, "%s", name);
    else {
        if (dladdr((void *)devlog, &info) && info.dli_fname && strrchr(info.dli_fname, '/'))
            snprintf(path, sizeof path, "%.*s", (int)(strrchr(info.dli_fname, '/') + 1 - info.dli_fname), info.dli_fname);
        strncat(path, file, sizeof path - strlen(path) - 1);
    }
    FILE *f = fopen(path, "a");
    if (!f)
        return;
    time_t now = time(NULL);
    char stamp[32];
    strftime(stamp, sizeof stamp, "%Y-%m-%d %H:%M:%S", localtime(&now));
    fprintf(f, "%s\t", stamp);
    va_list ap;
    va_start(ap, fmt);
    vfprintf(f, fmt, ap);
    va_end(ap);
    fputc('\n', f);
    fclose(f);
}

/* The speaker: each sound asked for is one line "time, flags, file" in $HANDHELD_SOUND_LOG or
   sound.log beside the program. */
BOOL PlaySound(const char *sound, void *module, int flags)
{
    devlog("HANDHELD_SOUND_LOG", "sound.log", "0x%05x\t%s", flags, sound ? sound : "");
    return 1;
}

/* The notification LEDs: each setting is one line "time, led, OFF/ON/BLINK" in $HANDHELD_LED_LOG
   or led.log beside the program. */
typedef struct {
    DWORD LedNum, OffOnBlink;
    int TotalCycleTime, OnTime, OffTime, MetaCycleOn, MetaCycleOff;
} NLED_SETTINGS_INFO;

BOOL NLedSetDevice(DWORD id, const NLED_SETTINGS_INFO *info)
{
    static const char *state[] = {"OFF", "ON", "BLINK"};
    if (id != 2 || !info || info->OffOnBlink > 2) {
        last_error = 87;
        return 0;
    }
    devlog("HANDHELD_LED_LOG", "led.log", "%u\t%s", info->LedNum, state[info->OffOnBlink]);
    return 1;
}

/* Touch gestures do not exist here; there is nothing to turn off. */
BOOL DisableGestures(void *hwnd, uint64_t flags, DWORD scope) { return 1; }

/* ---- X windows and keys: this library's own connection to the program's X display ---- */

static Display *dpy;
static pthread_mutex_t xlock = PTHREAD_MUTEX_INITIALIZER;
static int xfailed;

static int xerror(Display *d, XErrorEvent *e)
{
    xfailed = 1;
    return 0;
}

/* Errors while the lock is held (e.g. a window that is gone) are noted, not fatal. */
static Display *xbegin(XErrorHandler *old)
{
    pthread_mutex_lock(&xlock);
    if (!dpy)
        dpy = XOpenDisplay(NULL);
    if (!dpy) {
        pthread_mutex_unlock(&xlock);
        return NULL;
    }
    xfailed = 0;
    *old = XSetErrorHandler(xerror);
    return dpy;
}

static BOOL xend(XErrorHandler old)
{
    XSync(dpy, False);
    XSetErrorHandler(old);
    BOOL ok = !xfailed;
    pthread_mutex_unlock(&xlock);
    return ok;
}

static void press(Display *d, KeySym ks, Bool down)
{
    KeyCode kc = XKeysymToKeycode(d, ks);
    if (kc)
        XTestFakeKeyEvent(d, kc, down, CurrentTime);
}

/* Types one character: its key, with Shift when the character is on the key's second level. A key
   still held down (the one whose press is being answered) is let go first, or the press would
   count for nothing. */
static BOOL type_char(Display *d, unsigned ch)
{
    char down[32];
    KeySym ks = ch == '\b' ? XK_BackSpace : ch == '\r' || ch == '\n' ? XK_Return : ch == '\t' ? XK_Tab
              : ch == 27 ? XK_Escape : ch < 0x100 ? ch : 0x01000000 | ch;
    KeyCode kc = XKeysymToKeycode(d, ks);
    if (!kc)
        return 0;
    Bool shift = XkbKeycodeToKeysym(d, kc, 0, 0) != ks && XkbKeycodeToKeysym(d, kc, 0, 1) == ks;
    XQueryKeymap(d, down);
    if (down[kc / 8] & (1 << (kc % 8)))
        XTestFakeKeyEvent(d, kc, False, CurrentTime);
    if (shift)
        press(d, XK_Shift_L, True);
    XTestFakeKeyEvent(d, kc, True, CurrentTime);
    XTestFakeKeyEvent(d, kc, False, CurrentTime);
    if (shift)
        press(d, XK_Shift_L, False);
    return 1;
}

/* Posts the characters to the window that has the keyboard focus, as typed keys. */
BOOL PostKeybdMessage(void *hwnd, unsigned vkey, unsigned state, unsigned count, const unsigned *shift, const unsigned *chars)
{
    XErrorHandler old;
    Display *d = xbegin(&old);
    if (!d)
        return 0;
    BOOL ok = 1;
    for (unsigned i = 0; i < count && chars; i++)
        ok &= type_char(d, chars[i]);
    return xend(old) && ok;
}

static KeySym vk_keysym(unsigned vk)
{
    if (vk >= '0' && vk <= '9')
        return vk;
    if (vk >= 'A' && vk <= 'Z')
        return vk - 'A' + XK_a;
    if (vk >= 0x70 && vk <= 0x7b)
        return XK_F1 + vk - 0x70;
    if (vk >= 0x25 && vk <= 0x28)
        return XK_Left + vk - 0x25;
    switch (vk) {
    case 0x08: return XK_BackSpace;
    case 0x09: return XK_Tab;
    case 0x0d: return XK_Return;
    case 0x10: return XK_Shift_L;
    case 0x11: return XK_Control_L;
    case 0x12: return XK_Alt_L;
    case 0x1b: return XK_Escape;
    case 0x20: return XK_space;
    case 0x21: return XK_Prior;
    case 0x22: return XK_Next;
    case 0x23: return XK_End;
    case 0x24: return XK_Home;
    case 0x2e: return XK_Delete;
    }
    return NoSymbol;
}

/* Presses (or with flag 2 releases) the key of a virtual-key code. */
void keybd_event(unsigned char vk, unsigned char scan, DWORD flags, DWORD extra)
{
    XErrorHandler old;
    Display *d = xbegin(&old);
    if (!d)
        return;
    if (vk_keysym(vk) != NoSymbol)
        press(d, vk_keysym(vk), !(flags & 2));
    xend(old);
}

static int window_matches(Display *d, Window w, const char *cls, const char *title)
{
    int ok = 1;
    if (title) {
        Atom type;
        int format;
        unsigned long n, after;
        unsigned char *name = NULL;
        char *old = NULL;
        if (XGetWindowProperty(d, w, XInternAtom(d, "_NET_WM_NAME", False), 0, 1024, False,
                               XInternAtom(d, "UTF8_STRING", False), &type, &format, &n, &after, &name) == Success && name)
            ok = strcmp((char *)name, title) == 0;
        else if (XFetchName(d, w, &old) && old)
            ok = strcmp(old, title) == 0;
        else
            ok = 0;
        if (name)
            XFree(name);
        if (old)
            XFree(old);
    }
    if (ok && cls) {
        XClassHint hint = {0};
        ok = XGetClassHint(d, w, &hint) && hint.res_class && strcmp(hint.res_class, cls) == 0;
        if (hint.res_name)
            XFree(hint.res_name);
        if (hint.res_class)
            XFree(hint.res_class);
    }
    return ok;
}

static Window find_window(Display *d, Window parent, const char *cls, const char *title)
{
    Window root, up, *kids = NULL, found = 0;
    unsigned n = 0;
    if (XQueryTree(d, parent, &root, &up, &kids, &n))
        for (unsigned i = 0; i < n && !found; i++)
            found = window_matches(d, kids[i], cls, title) ? kids[i] : find_window(d, kids[i], cls, title);
    if (kids)
        XFree(kids);
    return found;
}

/* The first window whose class and title (where given) match. */
void *FindWindow(const char *cls, const char *title)
{
    XErrorHandler old;
    Display *d = xbegin(&old);
    if (!d)
        return NULL;
    Window w = find_window(d, DefaultRootWindow(d), cls, title);
    xend(old);
    return (void *)w;
}

BOOL BringWindowToTop(void *hwnd)
{
    XErrorHandler old;
    Display *d = xbegin(&old);
    if (!d)
        return 0;
    XRaiseWindow(d, (Window)hwnd);
    return xend(old);
}

/* Raises the window and gives it the keyboard focus when it is shown. */
BOOL SetForegroundWindow(void *hwnd)
{
    XErrorHandler old;
    XWindowAttributes a;
    Display *d = xbegin(&old);
    if (!d)
        return 0;
    XRaiseWindow(d, (Window)hwnd);
    if (XGetWindowAttributes(d, (Window)hwnd, &a) && a.map_state == IsViewable)
        XSetInputFocus(d, (Window)hwnd, RevertToParent, CurrentTime);
    return xend(old);
}

/* Hides (0), minimizes (2, 6, 7) or shows the window; tells whether it was shown before. */
BOOL ShowWindow(void *hwnd, int cmd)
{
    XErrorHandler old;
    XWindowAttributes a;
    Display *d = xbegin(&old);
    if (!d)
        return 0;
    BOOL was = XGetWindowAttributes(d, (Window)hwnd, &a) && a.map_state == IsViewable;
    if (cmd == 0)
        XUnmapWindow(d, (Window)hwnd);
    else if (cmd == 2 || cmd == 6 || cmd == 7)
        XIconifyWindow(d, (Window)hwnd, DefaultScreen(d));
    else
        XMapRaised(d, (Window)hwnd);
    xend(old);
    return was;
}

intptr_t GetClassName(void *hwnd, char *buf, int max)
{
    XErrorHandler old;
    XClassHint hint = {0};
    Display *d = xbegin(&old);
    int len = 0;
    if (!d)
        return 0;
    if (XGetClassHint(d, (Window)hwnd, &hint) && hint.res_class && buf && max > 0) {
        snprintf(buf, max, "%s", hint.res_class);
        len = strlen(buf);
    }
    if (hint.res_name)
        XFree(hint.res_name);
    if (hint.res_class)
        XFree(hint.res_class);
    xend(old);
    return len;
}

/* ---- processes: a handle is the child's pid; the thread handle has bit 30 set as well ---- */

#define THREAD_BIT 0x40000000

typedef struct {
    int32_t hProcess, hThread, dwProcessId, dwThreadId;
} PROCESS_INFORMATION;

/* Splits a command line as a Windows C runtime does: blanks part the arguments, double quotes
   group them, \" is a quote. */
static int split_args(const char *s, char *buf, char **argv, int max)
{
    int n = 0;
    while (s && *s && n < max - 1) {
        while (*s == ' ' || *s == '\t')
            s++;
        if (!*s)
            break;
        argv[n++] = buf;
        for (int quoted = 0; *s && (quoted || (*s != ' ' && *s != '\t')); s++)
            if (*s == '\\' && s[1] == '"')
                *buf++ = *++s;
            else if (*s == '"')
                quoted = !quoted;
            else
                *buf++ = *s;
        *buf++ = 0;
    }
    argv[n] = NULL;
    return n;
}

/* Starts the program (a device path, mapped like the program's own files) with the arguments of
   the command line; a .NET program (a PE file) runs under mono. */
BOOL CreateProcess(const char *image, const char *cmdline, void *pattr, void *tattr, BOOL inherit, DWORD flags,
                   void *env, void *curdir, void *si, PROCESS_INFORMATION *pi)
{
    extern char **environ;
    char path[4096], head[2] = "", *buf = malloc(2 * strlen(cmdline ? cmdline : "") + 2), *argv[68];
    int n = split_args(cmdline, buf, argv + 2, 66);
    char **args = argv + 2;
    if (!image && n > 0)
        image = *args++;
    map_path(image, path, sizeof path);
    FILE *f = fopen(path, "rb");
    if (f) {
        if (fread(head, 1, 2, f) != 2)
            head[0] = 0;
        fclose(f);
    }
    *--args = path;
    if (head[0] == 'M' && head[1] == 'Z')
        *--args = (char *)"mono";
    posix_spawnattr_t attr;
    sigset_t none, all;
    sigemptyset(&none);
    sigfillset(&all);
    posix_spawnattr_init(&attr);
    posix_spawnattr_setsigmask(&attr, &none);
    posix_spawnattr_setsigdefault(&attr, &all);
    posix_spawnattr_setflags(&attr, POSIX_SPAWN_SETSIGMASK | POSIX_SPAWN_SETSIGDEF);
    pid_t pid;
    int err = posix_spawnp(&pid, args[0], NULL, &attr, args, environ);
    posix_spawnattr_destroy(&attr);
    free(buf);
    if (err) {
        last_error = err == ENOENT || err == ENOTDIR ? 2 : err == EACCES ? 5 : err == ENOEXEC ? 193 : 31;
        return 0;
    }
    pi->hProcess = pi->dwProcessId = pi->dwThreadId = pid;
    pi->hThread = pid | THREAD_BIT;
    return 1;
}

/* Looks at the child's state without collecting it; 1 when it has ended, 0 when it runs, -1 when
   the handle is no child of ours. */
static int ended(void *h, siginfo_t *si, int block)
{
    for (;;) {
        si->si_pid = 0;
        if (waitid(P_PID, (pid_t)((intptr_t)h & ~THREAD_BIT), si, WEXITED | WNOWAIT | (block ? 0 : WNOHANG)) == 0)
            return si->si_pid != 0;
        if (errno != EINTR) {
            last_error = 6;
            return -1;
        }
    }
}

/* WAIT_OBJECT_0 (0) when the process has ended, WAIT_TIMEOUT (0x102), or WAIT_FAILED; -1 waits
   for ever. */
DWORD WaitForSingleObject(void *h, int ms)
{
    siginfo_t si;
    struct timespec step = {0, 10000000};
    for (long waited = 0;; waited += 10) {
        int r = ended(h, &si, ms == -1);
        if (r != 0)
            return r > 0 ? 0 : 0xFFFFFFFF;
        if (waited >= ms)
            return 0x102;
        nanosleep(&step, NULL);
    }
}

/* The exit code, or STILL_ACTIVE (259) while the process runs; a process ended by a signal
   reports 128 + the signal. */
BOOL GetExitCodeProcess(void *h, int *code)
{
    siginfo_t si;
    int r = ended(h, &si, 0);
    if (r < 0)
        return 0;
    *code = !r ? 259 : si.si_code == CLD_EXITED ? si.si_status : 128 + si.si_status;
    return 1;
}

static void *reap(void *pid)
{
    while (waitpid((pid_t)(intptr_t)pid, NULL, 0) < 0 && errno == EINTR)
        ;
    return NULL;
}

/* Closing a process handle collects the child, at once or when it ends. */
BOOL CloseHandle(void *h)
{
    siginfo_t si;
    pthread_t t;
    if ((intptr_t)h & THREAD_BIT)
        return 1;
    int r = ended(h, &si, 0);
    if (r > 0)
        waitpid((pid_t)(intptr_t)h, NULL, 0);
    else if (r == 0 && pthread_create(&t, NULL, reap, h) == 0)
        pthread_detach(t);
    return r >= 0;
}

/* ---- system ---- */

/* SPI_GETPLATFORMTYPE (257) and SPI_GETOEMINFO (258) from the host; param is the buffer's size. */
BOOL SystemParametersInfo(int action, int param, char *buf, int winini)
{
    struct utsname u;
    char text[600];
    uname(&u);
    if (action == 257)
        snprintf(text, sizeof text, "%s", u.sysname);
    else if (action == 258)
        snprintf(text, sizeof text, "%s %s", u.sysname, u.machine);
    else {
        last_error = 87;
        return 0;
    }
    if (!buf || param < 0 || (size_t)param < strlen(text) + 1) {
        last_error = 122;
        return 0;
    }
    strcpy(buf, text);
    return 1;
}

/* 20 bytes that stay the same on this machine for the same application data (an HRESULT). */
int GetDeviceUniqueID(const unsigned char *appdata, int applen, int version, unsigned char *out, DWORD *outlen)
{
    if (!outlen || !out || *outlen < 20) {
        if (outlen)
            *outlen = 20;
        return 0x8007007A;
    }
    machine_hash(appdata, applen > 0 ? applen : 0, out, 20);
    *outlen = 20;
    return 0;
}

typedef struct {
    uint16_t wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
} SYSTEMTIME;

/* Accepts a valid local time without setting this machine's clock. */
BOOL SetLocalTime(const SYSTEMTIME *t)
{
    static const int days[] = {31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31};
    int leap = t && t->wMonth == 2 && t->wYear % 4 == 0 && (t->wYear % 100 != 0 || t->wYear % 400 == 0);
    if (!t || t->wMonth < 1 || t->wMonth > 12 || t->wDay < 1 || t->wDay > days[t->wMonth - 1] + leap ||
        t->wHour > 23 || t->wMinute > 59 || t->wSecond > 59 || t->wMilliseconds > 999) {
        last_error = 87;
        return 0;
    }
    return 1;
}

/* ---- TAPI: the phone has one line, device 0, that speaks TAPI 1.4 to 2.0 ---- */

#define LINEERR_BADDEVICEID 0x80000002
#define LINEERR_INCOMPATIBLEAPIVERSION 0x8000000C
#define LINEERR_INVALAPPHANDLE 0x80000015
#define LINEERR_INVALLINEHANDLE 0x8000002B
#define LINEERR_INVALPOINTER 0x80000035
#define LINEERR_STRUCTURETOOSMALL 0x8000004D

typedef struct {
    DWORD dwTotalSize, dwNeededSize, dwUsedSize, dwOptions;
    void *hEvent, *hCompletionPort;
    DWORD dwCompletionKey;
} LINEINITIALIZEEXPARAMS;

static intptr_t handles = 0x7000;

int lineInitializeEx(void **app, void *instance, void *callback, const char *name, DWORD *devs, DWORD *version,
                     LINEINITIALIZEEXPARAMS *params)
{
    if (!app || !devs || !version || !params)
        return LINEERR_INVALPOINTER;
    if (params->dwTotalSize < sizeof *params)
        return LINEERR_STRUCTURETOOSMALL;
    params->dwNeededSize = params->dwUsedSize = sizeof *params;
    *devs = 1;
    *version = 0x00020000;
    *app = (void *)__sync_add_and_fetch(&handles, 1);
    return 0;
}

int lineNegotiateAPIVersion(void *app, DWORD dev, DWORD low, DWORD high, DWORD *version, uintptr_t ext[4])
{
    if (!app)
        return LINEERR_INVALAPPHANDLE;
    if (dev != 0)
        return LINEERR_BADDEVICEID;
    if (!version || !ext)
        return LINEERR_INVALPOINTER;
    if (low > 0x00020000 || high < 0x00010004)
        return LINEERR_INCOMPATIBLEAPIVERSION;
    *version = high < 0x00020000 ? high : 0x00020000;
    memset(ext, 0, 4 * sizeof *ext);
    return 0;
}

int lineOpen(void *app, DWORD dev, void **line, DWORD version, DWORD extversion, void *instance, DWORD privileges,
             DWORD media, void *params)
{
    if (!app)
        return LINEERR_INVALAPPHANDLE;
    if (dev != 0)
        return LINEERR_BADDEVICEID;
    if (!line)
        return LINEERR_INVALPOINTER;
    if (version < 0x00010004 || version > 0x00020000)
        return LINEERR_INCOMPATIBLEAPIVERSION;
    *line = (void *)__sync_add_and_fetch(&handles, 1);
    return 0;
}

int lineClose(void *line) { return line ? 0 : LINEERR_INVALLINEHANDLE; }

int lineShutdown(void *app) { return app ? 0 : LINEERR_INVALAPPHANDLE; }
