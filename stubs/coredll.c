/*
 * Stand-in for the touch-panel board's kernel drivers and for the Windows CE calls of coredll.dll
 * and toolhelp.dll, which do not exist here. Built as libcoredll.so; Mono reaches it as coredll.dll
 * beside the assembly, and as CoreDll.dll and toolhelp.dll through Galvefen.dll.config.
 * Only the calls the project makes are here:
 *   GetCursorPos                        the pointer's position on the X display ($DISPLAY)
 *   CreateFile, DeviceIoControl,        the board's drivers ADC1:, DSS1: and DSK1:; their state
 *   CloseHandle                         lives in one file shared by every process, as the hardware
 *                                       is ($GALVEFEN_BOARD, default /tmp/galvefen-board)
 *   CreateToolhelp32Snapshot, Process32First, Process32Next, CloseToolhelp32Snapshot,
 *   OpenProcess, TerminateProcess       the processes in /proc
 */
#include <ctype.h>
#include <dirent.h>
#include <fcntl.h>
#include <signal.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/file.h>
#include <unistd.h>
#include <X11/Xlib.h>

#define INVALID_HANDLE_VALUE ((intptr_t) -1)
#define ADC1 ((intptr_t) 0x101)
#define DSS1 ((intptr_t) 0x102)
#define DSK1 ((intptr_t) 0x103)

/* ---- the cursor ---- */

struct point { int32_t x, y; };

int GetCursorPos(struct point *p)
{
    static Display *display;
    Window root, child;
    int rx, ry, wx, wy;
    unsigned int mask;

    if (display == NULL)
        display = XOpenDisplay(NULL);
    if (display == NULL)
        return 0;
    if (!XQueryPointer(display, DefaultRootWindow(display), &root, &child, &rx, &ry, &wx, &wy, &mask))
        return 0;
    p->x = rx;
    p->y = ry;
    return 1;
}

/* ---- the board ---- */

/* pwm[] holds the words request 810 gives: 0 status, 1 enable, 2 mode/inverse/clock divide,
   3 loop, 4-11 positions in pairs, 12-27 output registers. */
struct board {
    int32_t lcd;
    uint32_t dio_dir[2];
    uint32_t dio[2];
    uint32_t pwm[28];
    uint8_t record[64];
};

/* A power reset keeps the DSK1 record, the last member; the factory state replaces it too. */
static void power_on(struct board *b, int factory)
{
    memset(b, 0, factory ? sizeof *b : offsetof(struct board, record));
    b->lcd = 1;
    if (factory)
        memcpy(b->record + 4, "0012F3A4B5C6", 12);
}

/* Reads the board's state under an exclusive lock; board_close writes it back and unlocks. */
static int board_open(struct board *b)
{
    const char *path = getenv("GALVEFEN_BOARD");
    int fd = open(path && *path ? path : "/tmp/galvefen-board", O_RDWR | O_CREAT, 0666);

    if (fd >= 0)
        flock(fd, LOCK_EX);
    if (fd < 0 || read(fd, b, sizeof *b) != (ssize_t) sizeof *b)
        power_on(b, 1);
    return fd;
}

static void board_close(int fd, const struct board *b)
{
    if (fd < 0)
        return;
    if (lseek(fd, 0, SEEK_SET) == 0 && write(fd, b, sizeof *b) != (ssize_t) sizeof *b)
        perror("galvefen board");
    close(fd);
}

static uint32_t le32(const uint8_t *p, int size)
{
    uint32_t v = 0;
    for (int i = 0; i < 4 && i < size; i++)
        v |= (uint32_t) p[i] << (8 * i);
    return v;
}

static void put_le32(uint8_t *p, int size, uint32_t v)
{
    for (int i = 0; i < 4 && i < size; i++)
        p[i] = (uint8_t) (v >> (8 * i));
}

static void set_field(uint32_t *word, int shift, uint32_t mask, uint32_t value)
{
    *word = (*word & ~(mask << shift)) | ((value & mask) << shift);
}

/* The day the stand-in was built stands for the date of the board's image. */
static void image_date(uint8_t *out, int size)
{
    static const char months[] = "JanFebMarAprMayJunJulAugSepOctNovDec";
    const char *date = __DATE__;
    int month = (int) (strstr(months, (char[]) { date[0], date[1], date[2], 0 }) - months) / 3 + 1;
    int day = atoi(date + 4), year = atoi(date + 7);

    put_le32(out, size, (uint32_t) (day | month << 8 | (year & 0xff) << 16 | (year >> 8) << 24));
}

static int adc1(struct board *b, int req, uint32_t arg, uint8_t *out, int out_size)
{
    uint32_t value = le32(out, out_size);
    char name[32];
    const char *level;
    int group = (int) (arg >> 8), bit = (int) (arg & 0xff);

    switch (req) {
    case 621: case 622: case 623: case 625:
        if (arg > 1)
            return 0;
        if (req == 621)
            put_le32(out, out_size, b->dio_dir[arg]);
        else if (req == 622)
            b->dio_dir[arg] = value;
        else if (req == 623)
            put_le32(out, out_size, b->dio[arg] & 0xff);
        else
            b->dio[arg] = value & 0xff;
        return 1;
    case 624:
        if (group > 1 || bit > 7)
            return 0;
        set_field(&b->dio[group], bit, 1, value != 0);
        return 1;
    case 805:
        snprintf(name, sizeof name, "GALVEFEN_ADC%u", arg);
        level = getenv(name);
        put_le32(out, out_size, level ? (uint32_t) strtoul(level, NULL, 0) : 0);
        return 1;
    case 626:
        power_on(b, 0);
        return 1;
    case 627:
        image_date(out, out_size);
        return 1;
    case 628:
        b->lcd = (int32_t) value;
        return 1;
    case 629:
        put_le32(out, out_size, (uint32_t) b->lcd);
        return 1;
    case 810:
        if (arg >= 28)
            return 0;
        put_le32(out, out_size, b->pwm[arg]);
        return 1;
    case 811: case 812: case 813: case 814: case 815:
        if (arg > 3)
            return 0;
        if (req == 811) {
            set_field(&b->pwm[0], (int) arg, 1, value != 0);
            set_field(&b->pwm[1], (int) arg, 1, value != 0);
        } else if (req == 812)
            set_field(&b->pwm[2], 4 * (int) arg, 0xf, value);
        else if (req == 813)
            set_field(&b->pwm[2], 16 + (int) arg, 1, value != 0);
        else if (req == 814)
            set_field(&b->pwm[2], 24 + 2 * (int) arg, 3, value);
        else
            set_field(&b->pwm[3], 4 * (int) arg, 0xf, value);
        return 1;
    case 816:
        if (arg > 15)
            return 0;
        set_field(&b->pwm[4 + arg / 2], 16 * (int) (arg % 2), 0xffff, value);
        return 1;
    case 817:
        if (arg > 15)
            return 0;
        b->pwm[12 + arg] = value;
        return 1;
    }
    return 0;
}

intptr_t CreateFile(const char *name, uint32_t access, uint32_t share, void *attributes,
                    uint32_t creation, uint32_t flags, intptr_t templ)
{
    if (strcmp(name, "ADC1:") == 0)
        return ADC1;
    if (strcmp(name, "DSS1:") == 0)
        return DSS1;
    if (strcmp(name, "DSK1:") == 0)
        return DSK1;
    return INVALID_HANDLE_VALUE;
}

int DeviceIoControl(intptr_t device, int code, uint8_t *in, int in_size, uint8_t *out, int out_size,
                    int *returned, void *overlapped)
{
    int req = ((code >> 2) & 0xfff) - 0xa00, ok = 0;
    uint32_t arg = le32(in, in_size);
    struct board b;
    int fd;

    if (device != ADC1 && device != DSS1 && device != DSK1)
        return 0;
    fd = board_open(&b);
    if (device == ADC1)
        ok = adc1(&b, req, arg, out, out_size);
    else if (device == DSS1)
        ok = req == 450;
    else if (req == 4 && in_size >= 1 && in[0] == 99 && out_size >= 64)
        ok = (memcpy(out, b.record, 64), 1);
    else if (req == 13 && in_size >= 64)
        ok = (memcpy(b.record, in, 64), 1);
    board_close(fd, &b);
    if (returned)
        *returned = ok ? 4 : 0;
    return ok;
}

intptr_t CloseHandle(intptr_t handle)
{
    return 1;
}

/* ---- the processes ---- */

#define TH32CS_SNAPPROCESS 2
#define PROCESSENTRY32_SIZE 564

struct snapshot {
    int count, next;
    int pids[];
};

intptr_t CreateToolhelp32Snapshot(uint32_t flags, uint32_t process)
{
    struct snapshot *s = calloc(1, sizeof *s), *grown;
    DIR *dir = opendir("/proc");
    struct dirent *e;

    if (s == NULL || dir == NULL || !(flags & TH32CS_SNAPPROCESS)) {
        free(s);
        if (dir)
            closedir(dir);
        return INVALID_HANDLE_VALUE;
    }
    while ((e = readdir(dir)) != NULL) {
        if (!isdigit((unsigned char) e->d_name[0]))
            continue;
        grown = realloc(s, sizeof *s + (s->count + 1) * sizeof s->pids[0]);
        if (grown == NULL)
            break;
        s = grown;
        s->pids[s->count++] = atoi(e->d_name);
    }
    closedir(dir);
    return (intptr_t) s;
}

static const char *base_name(const char *path)
{
    const char *name = path;
    for (const char *p = path; *p; p++)
        if (*p == '/' || *p == '\\')
            name = p + 1;
    return name;
}

/* The executable's file name; for a program that mono runs, the .exe it runs. */
static int process_name(int pid, char *name, size_t size)
{
    char path[64], cmdline[4096];
    ssize_t length;
    FILE *f;

    snprintf(path, sizeof path, "/proc/%d/cmdline", pid);
    if ((f = fopen(path, "r")) == NULL)
        return 0;
    length = (ssize_t) fread(cmdline, 1, sizeof cmdline - 1, f);
    fclose(f);
    cmdline[length > 0 ? length : 0] = 0;
    snprintf(name, size, "%s", base_name(cmdline));
    if (strncmp(name, "mono", 4) == 0) {
        for (char *arg = cmdline + strlen(cmdline) + 1; arg < cmdline + length; arg += strlen(arg) + 1) {
            size_t n = strlen(arg);
            if (n > 4 && strcasecmp(arg + n - 4, ".exe") == 0) {
                snprintf(name, size, "%s", base_name(arg));
                break;
            }
        }
    }
    if (*name)
        return 1;
    snprintf(path, sizeof path, "/proc/%d/comm", pid);
    if ((f = fopen(path, "r")) == NULL)
        return 0;
    if (fgets(name, (int) size, f) == NULL)
        *name = 0;
    fclose(f);
    name[strcspn(name, "\n")] = 0;
    return 1;
}

int Process32Next(intptr_t snapshot, uint8_t *entry)
{
    struct snapshot *s = (struct snapshot *) snapshot;
    char name[260];

    while (s->next < s->count) {
        int pid = s->pids[s->next++];
        if (!process_name(pid, name, sizeof name))
            continue;
        memset(entry + 4, 0, PROCESSENTRY32_SIZE - 4);
        put_le32(entry + 8, 4, (uint32_t) pid);
        for (size_t i = 0; name[i]; i++) {
            entry[36 + 2 * i] = (uint8_t) name[i];
        }
        return 1;
    }
    return 0;
}

int Process32First(intptr_t snapshot, uint8_t *entry)
{
    ((struct snapshot *) snapshot)->next = 0;
    return Process32Next(snapshot, entry);
}

int CloseToolhelp32Snapshot(intptr_t snapshot)
{
    free((struct snapshot *) snapshot);
    return 1;
}

intptr_t OpenProcess(uint32_t access, int inherit, uint32_t pid)
{
    return kill((pid_t) pid, 0) == 0 ? (intptr_t) pid : 0;
}

int TerminateProcess(intptr_t process, uint32_t exit_code)
{
    return process > 0 && kill((pid_t) process, SIGKILL) == 0;
}
