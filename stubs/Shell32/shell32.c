/* Plain stand-in for shell32's FindExecutable for Linux runs (the program's unchanged
 * DllImport("shell32.dll") reaches it): the program that opens a file by its association is the
 * desktop's opener, xdg-open, when it is installed. Returns > 32 with its path on success,
 * 2 (SE_ERR_FNF) for a missing file, 31 (SE_ERR_NOASSOC) when there is no opener. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

long FindExecutable(const char *file, const char *directory, char *result)
{
    const char *path = getenv("PATH");
    char candidate[4096];
    char full[4096];
    (void)directory;
    if (result) result[0] = 0;
    if (!file || access(file, F_OK) != 0) return 2;
    while (path && *path) {
        const char *end = strchr(path, ':');
        size_t len = end ? (size_t)(end - path) : strlen(path);
        snprintf(candidate, sizeof candidate, "%.*s/xdg-open", (int)len, path);
        if (len > 0 && access(candidate, X_OK) == 0) {
            if (!realpath(candidate, full)) strncpy(full, candidate, sizeof full - 1);
            if (result) { strncpy(result, full, 1023); result[1023] = 0; }
            return 42;
        }
        path = end ? end + 1 : NULL;
    }
    return 31;
}

/* SHAddToRecentDocs: the desktop here keeps no recent-documents list of the shell's kind; the
   call is accepted and does nothing (the path is UTF-16 from .NET and is not read). */
void SHAddToRecentDocs(unsigned int flags, const void *path)
{
    (void)flags;
    (void)path;
}
