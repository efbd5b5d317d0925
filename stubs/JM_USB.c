/* Stand-in for JM_USB.dll, the native library of a USB device programmer. No programmer can be
 * attached here, so this plain replacement exports the same 31 functions, keeps four programmers'
 * state in memory and computes every answer from the calls made. gcc builds it into JM_USB.dll.so
 * beside each assembly that loads it (JM_USB.targets). */
#include <stdio.h>
#include <string.h>

typedef unsigned int u32;
typedef unsigned char u8;

/* JM3's codes */
enum {
    OK = 0, PROG_NULL = 31, PROG_POWERON = 61, PROG_POWEROFF = 62, PROG_FINISH = 63,
    ERROR_CONNECT = 70, ERROR_PARAMETER = 71, ERROR_FILE_NOT_FOUND = 72,
    ERROR_UNKNOWN_COMMAND = 76, ERROR_JMO_FILE = 77, MODE_MONITOR = 80, MODE_PROGRAM = 81,
    bOK = 0x02, bNG = 0x04
};

enum { PROGRAMMERS = 4, SLOTS = 8, PORTS = 4, ADDRESSES = 256, TEXT_SIZE = 16, PATH_SIZE = 260 };
enum { STAND_IN_VERSION = 100, FIRMWARE_VERSION = 210, FIRST_SERIAL_NUMBER = 1001 };

/* Slots and the open project and auto file are kept as slot number + 1, so 0 means none and
 * zeroing the whole state puts it back as it was at load. */
static struct {
    int logged_on;
    u32 mode, baudrate, log;
    struct {
        char name[TEXT_SIZE + 1], password[TEXT_SIZE + 1], files[SLOTS][PATH_SIZE];
        u32 open, autofile, message, power, voltage, counter, status, last_error;
        u32 io[PORTS][ADDRESSES], serial_address, serial_length;
        u8 serial[TEXT_SIZE];
    } jm[PROGRAMMERS];
} s;

static u32 check(u32 n)
{
    return !s.logged_on ? ERROR_CONNECT : n >= PROGRAMMERS ? ERROR_PARAMETER : OK;
}

static u32 check_slot(u32 n, u32 F)
{
    u32 e = check(n);
    return e ? e : F >= SLOTS ? ERROR_PARAMETER : OK;
}

/* OK, or ERROR_FILE_NOT_FOUND where slot F of programmer n is empty */
static u32 check_file(u32 n, u32 F)
{
    u32 e = check_slot(n, F);
    return e ? e : s.jm[n].files[F][0] ? OK : ERROR_FILE_NOT_FOUND;
}

static u32 check_io(u32 n, u32 P, u32 A)
{
    u32 e = check(n);
    return e ? e : P >= PORTS || A >= ADDRESSES ? ERROR_PARAMETER : OK;
}

/* Keeps code as programmer n's last error and returns it. */
static u32 keep(u32 n, u32 code)
{
    if (n < PROGRAMMERS)
        s.jm[n].last_error = code;
    return code;
}

static u32 set_text(u32 n, char *kept, const u8 *p)
{
    u32 e = check(n);
    if (!e && (!p || !p[0]))
        e = ERROR_PARAMETER;
    if (!e)
        strncpy(kept, (const char *)p, TEXT_SIZE);
    return keep(n, e);
}

u32 JM_VER(void) { return STAND_IN_VERSION; }

u32 JM_BAUDRATE(u32 BAUDRATE)
{
    if (!BAUDRATE)
        return ERROR_PARAMETER;
    s.baudrate = BAUDRATE;
    return OK;
}

u32 JM_LOGON(u32 M, u8 *p)
{
    if (M != MODE_MONITOR && M != MODE_PROGRAM)
        return ERROR_PARAMETER;
    s.logged_on = 1;
    s.mode = M;
    for (int n = 0; n < PROGRAMMERS; n++)
        s.jm[n].status = 0;
    return OK;
}

u32 JM_LOGOFF(void) { s.logged_on = 0; return OK; }

u32 JM_EXIT(void) { memset(&s, 0, sizeof s); return OK; }

u32 JM_JM(u32 n) { u32 e = check(n); return e ? keep(n, e) : s.jm[n].status; }
u32 JM_SNO(u32 n) { u32 e = check(n); return e ? keep(n, e) : FIRST_SERIAL_NUMBER + n; }
u32 JM_VERSION(u32 n) { u32 e = check(n); return e ? keep(n, e) : FIRMWARE_VERSION; }
u32 JM_NAME(u32 n) { u32 e = check(n); return e ? keep(n, e) : strlen(s.jm[n].name); }
u32 JM_MODE(u32 n) { u32 e = check(n); return e ? keep(n, e) : s.mode; }
u32 JM_COUNTER(u32 n) { u32 e = check(n); return e ? keep(n, e) : s.jm[n].counter; }
u32 JM_LASTERROR(u32 n) { u32 e = check(n); return e ? e : s.jm[n].last_error; }

u32 JM_SETNAME(u32 n, u8 *p) { return set_text(n, n < PROGRAMMERS ? s.jm[n].name : NULL, p); }
u32 JM_SETPASSWORD(u32 n, u8 *p) { return set_text(n, n < PROGRAMMERS ? s.jm[n].password : NULL, p); }

u32 JM_SETAUTOFILE(u32 n, u32 N)
{
    u32 e = check_file(n, N);
    if (!e)
        s.jm[n].autofile = N + 1;
    return keep(n, e);
}

u32 JM_MESSAGE(u32 n, u32 P)
{
    u32 e = check(n);
    if (!e)
        s.jm[n].message = P;
    return keep(n, e);
}

u32 JM_POWER(u32 n, u32 P, u32 V)
{
    u32 e = check(n);
    if (!e && P != PROG_POWERON && P != PROG_POWEROFF)
        e = ERROR_PARAMETER;
    if (!e) {
        s.jm[n].power = P;
        s.jm[n].voltage = V;
    }
    return keep(n, e);
}

u32 JM_WRITELOG(u32 p) { s.log = p; return OK; }

u32 JM_DOWNLOAD(u32 n, u32 F, u8 *p)
{
    char path[PATH_SIZE] = "";
    u32 e = check_slot(n, F);
    if (e)
        return keep(n, e);
    if (p)
        strncpy(path, (const char *)p, PATH_SIZE - 1);
    FILE *file = fopen(path, "rb");
    if (!file)
        return keep(n, ERROR_FILE_NOT_FOUND);
    int empty = fgetc(file) == EOF;
    fclose(file);
    if (empty)
        return keep(n, ERROR_JMO_FILE);
    char *name = path;
    for (char *c = path; *c; c++)
        if (*c == '/' || *c == '\\')
            name = c + 1;
    strcpy(s.jm[n].files[F], name);
    return keep(n, OK);
}

u32 JM_FILE(u32 n, u32 F) { return keep(n, check_file(n, F)); }

u32 JM_FID(u32 n, u32 F, u8 *p)
{
    u32 e = check_file(n, F);
    if (!e)
        strcpy((char *)p, s.jm[n].files[F]);
    return keep(n, e);
}

u32 JM_DELETE(u32 n, u32 N)
{
    u32 e = check_file(n, N);
    if (!e)
        s.jm[n].files[N][0] = 0;
    return keep(n, e);
}

u32 JM_FORMAT(u32 n)
{
    u32 e = check(n);
    if (!e)
        memset(s.jm[n].files, 0, sizeof s.jm[n].files);
    return keep(n, e);
}

u32 JM_OPENJMO(u32 n, u32 N)
{
    u32 e = check_file(n, N);
    if (!e)
        s.jm[n].open = N + 1;
    return keep(n, e);
}

u32 JM_CLOSEJMO(u32 n)
{
    u32 e = check(n);
    if (!e)
        s.jm[n].open = 0;
    return keep(n, e);
}

u32 JM_START(u32 n, u32 P)
{
    u32 e = check(n);
    if (e)
        return keep(n, e);
    if (P < PROG_NULL || P > PROG_FINISH)
        e = ERROR_UNKNOWN_COMMAND;
    else if (!s.jm[n].open)
        e = ERROR_JMO_FILE;
    else
        s.jm[n].counter++;
    s.jm[n].status = e ? bNG : bOK;
    return keep(n, e);
}

u32 JM_RUN(u32 n, u32 P) { return JM_START(n, P); }

u32 JM_RESET(u32 n)
{
    u32 e = check(n);
    if (!e)
        s.jm[n].status = s.jm[n].open = 0;
    return keep(n, e);
}

u32 JM_WRITEIO(u32 n, u32 P, u32 A, u32 D)
{
    u32 e = check_io(n, P, A);
    if (!e)
        s.jm[n].io[P][A] = D;
    return keep(n, e);
}

u32 JM_READIO(u32 n, u32 P, u32 A)
{
    u32 e = check_io(n, P, A);
    return e ? keep(n, e) : s.jm[n].io[P][A];
}

u32 JM_SERIAL(u32 n, u32 P, u32 L, u8 *p)
{
    u32 e = check(n);
    if (!e && (L < 1 || L > TEXT_SIZE))
        e = ERROR_PARAMETER;
    if (!e) {
        s.jm[n].serial_address = P;
        s.jm[n].serial_length = L;
        memcpy(s.jm[n].serial, p, L);
    }
    return keep(n, e);
}
