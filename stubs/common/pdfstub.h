/* Shared helpers of the native PDF engine stand-ins (PdfSecureAPI, PdfValidatorAPI):
 * UTF-16 strings as .NET marshals them with CharSet.Unicode, and a PDF read whole into memory.
 * Plain stand-in code, not the engines themselves. */
#ifndef PDFSTUB_H
#define PDFSTUB_H
#define _GNU_SOURCE
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef uint16_t u16;

/* Error codes, as Talvodor.Pdf.PDFErrorCode declares them. */
enum { E_SUCCESS = 0, E_FILEOPEN = 1, E_FILECREATE = 2, E_NOTPDF = 3, E_NOTOPEN = 4,
       E_ILLEGALARGUMENT = 5,
       E_CONF_VERSION = 0x100, E_CONF_ENCRYPT = 0x101, E_CONF_METADATA = 0x102,
       E_CONF_FORMAT = 0x103, E_CONF_FONT = 0x104 };

static inline size_t u16len(const u16 *s) { size_t n = 0; if (s) while (s[n]) n++; return n; }

static inline u16 *u16dup(const u16 *s)
{
    if (!s) return NULL;
    size_t n = u16len(s);
    u16 *d = malloc((n + 1) * sizeof(u16));
    memcpy(d, s, (n + 1) * sizeof(u16));
    return d;
}

static inline int u16eq(const u16 *a, const u16 *b)
{
    return a && b && u16len(a) == u16len(b) && memcmp(a, b, u16len(a) * sizeof(u16)) == 0;
}

/* UTF-8 to a new UTF-16 string (for messages); characters above U+FFFF are not needed here. */
static inline u16 *u16from(const char *s)
{
    size_t n = strlen(s), j = 0;
    u16 *d = malloc((n + 1) * sizeof(u16));
    for (size_t i = 0; i < n; ) {
        unsigned char c = (unsigned char)s[i];
        if (c < 0x80) { d[j++] = c; i += 1; }
        else if ((c & 0xE0) == 0xC0 && i + 1 < n) { d[j++] = ((c & 0x1F) << 6) | (s[i + 1] & 0x3F); i += 2; }
        else if (i + 2 < n) { d[j++] = ((c & 0x0F) << 12) | ((s[i + 1] & 0x3F) << 6) | (s[i + 2] & 0x3F); i += 3; }
        else break;
    }
    d[j] = 0;
    return d;
}

/* UTF-16 to a new UTF-8 string (for file names); surrogate pairs are joined. */
static inline char *u16to8(const u16 *s)
{
    if (!s) return NULL;
    size_t n = u16len(s), j = 0;
    char *d = malloc(n * 4 + 1);
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n) { c = 0x10000 + ((c - 0xD800) << 10) + (s[i + 1] - 0xDC00); i++; }
        if (c < 0x80) d[j++] = (char)c;
        else if (c < 0x800) { d[j++] = 0xC0 | (c >> 6); d[j++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { d[j++] = 0xE0 | (c >> 12); d[j++] = 0x80 | ((c >> 6) & 0x3F); d[j++] = 0x80 | (c & 0x3F); }
        else { d[j++] = 0xF0 | (c >> 18); d[j++] = 0x80 | ((c >> 12) & 0x3F); d[j++] = 0x80 | ((c >> 6) & 0x3F); d[j++] = 0x80 | (c & 0x3F); }
    }
    d[j] = 0;
    return d;
}

/* Sets an engine object's last error and message (none for success); returns whether it is success. */
static inline int set_error(int *error, u16 **message, int code, const char *text)
{
    *error = code;
    free(*message);
    *message = text ? u16from(text) : NULL;
    return code == E_SUCCESS;
}

/* Reads a whole file; returns NULL when it cannot be read. */
static inline unsigned char *read_file(const u16 *name, size_t *len)
{
    char *path = u16to8(name);
    FILE *f = path ? fopen(path, "rb") : NULL;
    free(path);
    if (!f) return NULL;
    size_t cap = 65536, n = 0, r;
    unsigned char *buf = malloc(cap);
    while ((r = fread(buf + n, 1, cap - n, f)) > 0) {
        n += r;
        if (n == cap) buf = realloc(buf, cap *= 2);
    }
    fclose(f);
    *len = n;
    return buf;
}

static inline int write_file(const u16 *name, const unsigned char *data, size_t len)
{
    char *path = u16to8(name);
    FILE *f = path ? fopen(path, "wb") : NULL;
    free(path);
    if (!f) return 0;
    int ok = fwrite(data, 1, len, f) == len;
    return fclose(f) == 0 && ok;
}

static inline const unsigned char *find(const unsigned char *hay, size_t len, const char *needle)
{
    return memmem(hay, len, needle, strlen(needle));
}

static inline const unsigned char *find_last(const unsigned char *hay, size_t len, const char *needle)
{
    const unsigned char *last = NULL, *p = hay;
    while ((p = find(p, len - (p - hay), needle)) != NULL) { last = p; p++; }
    return last;
}

/* A PDF starts with "%PDF-" within its first 1024 bytes. */
static inline int is_pdf(const unsigned char *data, size_t len)
{
    return data && find(data, len < 1024 ? len : 1024, "%PDF-") != NULL;
}

/* Counts the page objects: "/Type /Page" (with or without the space) not followed by "s". */
static inline int count_pages(const unsigned char *data, size_t len)
{
    int n = 0;
    for (const unsigned char *p = data; (p = find(p, len - (p - data), "/Type")) != NULL; p++) {
        const unsigned char *q = p + 5;
        while (q < data + len && (*q == ' ' || *q == '\r' || *q == '\n')) q++;
        if (q + 5 <= data + len && memcmp(q, "/Page", 5) == 0 && (q + 5 == data + len || q[5] != 's')) n++;
    }
    return n;
}

/* Ends of the revisions: each "%%EOF" (with one line end) closes one. Returns their count. */
static inline int revision_ends(const unsigned char *data, size_t len, size_t *ends, int max)
{
    int n = 0;
    for (const unsigned char *p = data; (p = find(p, len - (p - data), "%%EOF")) != NULL; p += 5) {
        size_t e = (p - data) + 5;
        if (e < len && data[e] == '\r') e++;
        if (e < len && data[e] == '\n') e++;
        if (ends && n < max) ends[n] = e;
        n++;
    }
    return n;
}
#endif
