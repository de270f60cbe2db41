/* Plain stand-in for the Windows print spooler (winspool.drv) for Linux runs: the RAW-printing
 * calls the program makes through its unchanged DllImport("winspool.Drv") reach this library.
 * A printer is a folder <printers>/<printer name> ('\\', '/' and ':' in a name become '_'), where
 * <printers> is WINSPOOL_DIR, else OBDEREX_PRINTERS_DIR, else ~/.local/share/OBDEREX.Desk/Printers
 * ($XDG_DATA_HOME/OBDEREX.Desk/Printers when set): the folder the installed-printer list of the
 * WinForms stand-in (stubs/WindowsForms) is read from. OpenPrinter fails for a printer without a
 * folder, as the spooler does for an unknown printer. Each document (StartDocPrinter .. EndDocPrinter) is written
 * byte for byte to <printer folder>/<time>_<job>_<document name>.prn. */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>

#define ERROR_INVALID_PRINTER_NAME 1801
#define ERROR_INVALID_HANDLE 6

typedef struct { char *pDocName; char *pOutputFile; char *pDataType; } DOC_INFO_1A;

typedef struct {
    char dir[4096];
    FILE *job;
    char part[4200];
    char done[4200];
} printer_t;

static int job_counter = 0;

static const char *root_dir(void)
{
    static char fallback[4096];
    const char *dir = getenv("WINSPOOL_DIR");
    const char *data;
    if (dir && *dir) return dir;
    dir = getenv("OBDEREX_PRINTERS_DIR");
    if (dir && *dir) return dir;
    data = getenv("XDG_DATA_HOME");
    if (data && *data)
        snprintf(fallback, sizeof fallback, "%s/OBDEREX.Desk/Printers", data);
    else
        snprintf(fallback, sizeof fallback, "%s/.local/share/OBDEREX.Desk/Printers", getenv("HOME") ? getenv("HOME") : "");
    return fallback;
}

static void safe_name(const char *in, char *out, size_t size)
{
    size_t i = 0;
    for (; in && in[i] && i + 1 < size; i++)
        out[i] = (in[i] == '\\' || in[i] == '/' || in[i] == ':') ? '_' : in[i];
    out[i] = 0;
}

int OpenPrinterA(const char *name, void **handle, void *defaults)
{
    char safe[1024];
    struct stat st;
    printer_t *p;
    (void)defaults;
    if (!name || !*name || !handle) { errno = ERROR_INVALID_PRINTER_NAME; return 0; }
    safe_name(name, safe, sizeof safe);
    p = calloc(1, sizeof *p);
    snprintf(p->dir, sizeof p->dir, "%s/%s", root_dir(), safe);
    if (stat(p->dir, &st) != 0 || !S_ISDIR(st.st_mode)) {
        free(p);
        *handle = NULL;
        errno = ERROR_INVALID_PRINTER_NAME;
        return 0;
    }
    *handle = p;
    return 1;
}

int StartDocPrinterA(void *handle, int level, DOC_INFO_1A *info)
{
    printer_t *p = handle;
    char doc[256];
    struct timespec ts;
    (void)level;
    if (!p || p->job) { errno = ERROR_INVALID_HANDLE; return 0; }
    safe_name(info && info->pDocName ? info->pDocName : "document", doc, sizeof doc);
    clock_gettime(CLOCK_REALTIME, &ts);
    job_counter++;
    snprintf(p->done, sizeof p->done, "%s/%lld%03ld_%d_%s.prn", p->dir, (long long)ts.tv_sec, ts.tv_nsec / 1000000, job_counter, doc);
    snprintf(p->part, sizeof p->part, "%s.part", p->done);
    p->job = fopen(p->part, "wb");
    return p->job ? job_counter : 0;
}

int StartPagePrinter(void *handle) { return handle != NULL; }

int EndPagePrinter(void *handle) { return handle != NULL; }

int WritePrinter(void *handle, const void *bytes, int count, int *written)
{
    printer_t *p = handle;
    size_t n;
    if (written) *written = 0;
    if (!p || !p->job || count < 0) { errno = ERROR_INVALID_HANDLE; return 0; }
    n = fwrite(bytes, 1, (size_t)count, p->job);
    if (written) *written = (int)n;
    return n == (size_t)count;
}

int EndDocPrinter(void *handle)
{
    printer_t *p = handle;
    if (!p || !p->job) { errno = ERROR_INVALID_HANDLE; return 0; }
    fclose(p->job);
    p->job = NULL;
    return rename(p->part, p->done) == 0;
}

int ClosePrinter(void *handle)
{
    printer_t *p = handle;
    if (!p) { errno = ERROR_INVALID_HANDLE; return 0; }
    if (p->job) EndDocPrinter(p);
    free(p);
    return 1;
}
