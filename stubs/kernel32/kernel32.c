/*
 * Stand-in for the two kernel32 calls that clsWin32 makes, CreateDirectoryW and MoveFile, which
 * Mono lacks off Windows; App.config maps kernel32.dll to this libkernel32.so there.
 * Each takes the UTF-16 path, drops the \\?\ prefix (\\?\UNC\server\share becomes //server/share),
 * turns backslashes into slashes and answers false (0) when the folder cannot be made or the file
 * cannot be moved, as kernel32 does.
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

static char *to_path(const uint16_t *w)
{
    size_t n = 0, o = 0;
    while (w[n]) n++;
    char *p = malloc(n * 3 + 1);
    for (size_t i = 0; i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        if (c == '\\') c = '/';
        if (c < 0x80) p[o++] = c;
        else if (c < 0x800) { p[o++] = 0xC0 | c >> 6; p[o++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { p[o++] = 0xE0 | c >> 12; p[o++] = 0x80 | (c >> 6 & 0x3F); p[o++] = 0x80 | (c & 0x3F); }
        else { p[o++] = 0xF0 | c >> 18; p[o++] = 0x80 | (c >> 12 & 0x3F); p[o++] = 0x80 | (c >> 6 & 0x3F); p[o++] = 0x80 | (c & 0x3F); }
    }
    p[o] = 0;
    if (strncmp(p, "//?/UNC/", 8) == 0) memmove(p + 1, p + 7, o - 6);
    else if (strncmp(p, "//?/", 4) == 0) memmove(p, p + 4, o - 3);
    return p;
}

int CreateDirectoryW(const uint16_t *path, void *security)
{
    char *p = to_path(path);
    int ok = mkdir(p, 0777) == 0;
    free(p);
    return ok;
}

/* Like kernel32, a move to another file system copies the file, then deletes the source. */
int MoveFile(const uint16_t *src, const uint16_t *dst)
{
    char *s = to_path(src), *d = to_path(dst);
    int ok = rename(s, d) == 0;
    if (!ok && errno == EXDEV) {
        FILE *in = fopen(s, "rb"), *out = in ? fopen(d, "wb") : NULL;
        char buf[65536];
        size_t n;
        ok = out != NULL;
        while (ok && (n = fread(buf, 1, sizeof buf, in)) > 0)
            ok = fwrite(buf, 1, n, out) == n;
        if (in) fclose(in);
        if (out && fclose(out) != 0) ok = 0;
        if (ok) unlink(s);
    }
    free(s);
    free(d);
    return ok;
}
