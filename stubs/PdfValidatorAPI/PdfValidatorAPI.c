/* Stand-in for the native PdfValidatorAPI engine that Talvodor.PdfValidate.PdfValidator and
 * PdfError call through DllImport. Plain C: it checks a few real rules of the compliance against
 * the document's bytes (header version, binary comment, end of file marker; for PDF/A also
 * encryption, XMP metadata, embedded fonts and, for PDF/A-1, transparency) and records one error
 * per finding. There is no license key: the license calls always refuse, and nothing else
 * depends on them. */
#include "pdfstub.h"
#include <stdarg.h>

#define API __attribute__((visibility("default")))
typedef int BOOL;

typedef struct { u16 *fileName; int count, code; u16 *message; int objectNo, pageNo; } Finding;

typedef struct Validator {
    struct Validator *next;
    int error; u16 *message;
    unsigned char *doc; size_t docLen; u16 *fileName; int compliance;
    Finding *findings; int findingCount, cursor;
    unsigned categories;
    int reportingLevel; BOOL stopOnError, noTempFiles;
} Validator;

enum { C_FORMAT = 0x1, C_PDF = 0x2, C_ENCRYPT = 0x4, C_TRANSP = 0x400, C_FONT = 0x100, C_METADATA = 0x10000 };

static Validator *objects;

static BOOL fail(Validator *o, int code, const char *text) { return set_error(&o->error, &o->message, code, text); }

static BOOL ok(Validator *o) { return set_error(&o->error, &o->message, E_SUCCESS, NULL); }

static void clear_findings(Validator *o)
{
    for (int i = 0; i < o->findingCount; i++) { free(o->findings[i].fileName); free(o->findings[i].message); }
    free(o->findings); o->findings = NULL; o->findingCount = 0; o->cursor = 0; o->categories = 0;
}

static void close_doc(Validator *o)
{
    free(o->doc); o->doc = NULL; o->docLen = 0;
    free(o->fileName); o->fileName = NULL;
    clear_findings(o);
}

/* Records one finding; returns 0 when validation must stop (StopOnError). */
static int report(Validator *o, unsigned category, int code, int objectNo, int pageNo, const char *fmt, ...)
{
    char text[512];
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(text, sizeof text, fmt, ap);
    va_end(ap);
    o->findings = realloc(o->findings, (o->findingCount + 1) * sizeof(Finding));
    Finding *f = &o->findings[o->findingCount++];
    f->fileName = u16dup(o->fileName); f->count = 1; f->code = code; f->message = u16from(text);
    f->objectNo = objectNo; f->pageNo = pageNo;
    o->categories |= category;
    return !o->stopOnError;
}

static int is_pdfa(int compliance) { return (compliance & 0xFF) != 0; }

/* The compliance the document claims: PDF/A from its XMP pdfaid entries, else its header version. */
static int claimed_compliance(const unsigned char *d, size_t n)
{
    const unsigned char *part = find(d, n, "pdfaid:part"), *conf = find(d, n, "pdfaid:conformance");
    if (part && conf) {
        part += 11; conf += 18;
        while (*part == '>' || *part == '=' || *part == '"' || *part == '\'') part++;
        while (*conf == '>' || *conf == '=' || *conf == '"' || *conf == '\'') conf++;
        int level = (*conf | 0x20) == 'a' ? 3 : (*conf | 0x20) == 'u' ? 2 : 1;
        if (*part == '1') return level == 3 ? 0x1402 : 0x1401;
        if (*part == '2') return 0x1700 | level;
        if (*part == '3') return 0x1710 | level;
    }
    const unsigned char *h = find(d, n < 1024 ? n : 1024, "%PDF-");
    return h && h[5] == '1' && h[7] >= '0' && h[7] <= '7' ? 0x1000 | ((h[7] - '0') << 8) : 0;
}

/* Object number of the "N 0 obj" that holds position p, or 0. */
static int object_of(const unsigned char *d, const unsigned char *p)
{
    const unsigned char *o = NULL;
    for (const unsigned char *q = d; (q = find(q, p - q, " obj")) != NULL && q < p; q++) o = q;
    if (!o) return 0;
    const unsigned char *s = o - 1;
    while (s > d && s[-1] >= '0' && s[-1] <= '9') s--;            /* generation */
    while (s > d && s[-1] == ' ') s--;
    while (s > d && s[-1] >= '0' && s[-1] <= '9') s--;            /* number */
    return atoi((const char *)s);
}

static void validate(Validator *o)
{
    const unsigned char *d = o->doc;
    size_t n = o->docLen;
    int c = o->compliance, allowed = (c >> 8) & 0xFF;
    const unsigned char *h = find(d, n < 1024 ? n : 1024, "%PDF-");
    int version = h ? (h[5] - '0') * 16 + (h[7] - '0') : 0;
    if (version > allowed && !report(o, C_PDF, E_CONF_VERSION, 0, 0, "The PDF version %d.%d is above %d.%d, which the compliance allows.",
                                     version >> 4, version & 15, allowed >> 4, allowed & 15)) return;
    const unsigned char *tail = n > 32 ? d + n - 32 : d;
    if (!find(tail, d + n - tail, "%%EOF") && !report(o, C_FORMAT, E_CONF_FORMAT, 0, 0, "The file does not end with %%%%EOF.")) return;
    if (!is_pdfa(c)) return;

    const unsigned char *line = h ? memchr(h, '\n', n - (h - d)) : NULL;
    int high = 0;
    if (line && line[1] == '%') for (const unsigned char *p = line + 2; p < d + n && *p != '\n' && *p != '\r'; p++) high += *p > 127;
    if (high < 4 && !report(o, C_FORMAT, E_CONF_FORMAT, 0, 0, "The header is not followed by a comment of four or more binary bytes.")) return;
    const unsigned char *enc = find(d, n, "/Encrypt");
    if (enc && !report(o, C_ENCRYPT, E_CONF_ENCRYPT, 0, 0, "The document is encrypted.")) return;
    if ((!find(d, n, "/Metadata") || !find(d, n, "<?xpacket")) &&
        !report(o, C_METADATA, E_CONF_METADATA, 0, 0, "The document has no XMP metadata.")) return;
    for (const unsigned char *p = d; (p = find(p, n - (p - d), "/BaseFont")) != NULL; p++) {
        const unsigned char *end = find(p, n - (p - d), "endobj"), *start = d;
        for (const unsigned char *q = d; (q = find(q, p - q, " obj")) != NULL && q < p; q++) start = q;
        if (!end || find(start, end - start, "/FontDescriptor") || find(start, end - start, "/DescendantFonts")) continue;
        char name[64] = "";
        sscanf((const char *)p + 9, " /%63[^/ \r\n>]", name);
        if (!report(o, C_FONT, E_CONF_FONT, object_of(d, p), 0, "The font %s is not embedded.", name)) return;
    }
    if ((c & 0xFF00) == 0x1400) {
        const unsigned char *mask = find(d, n, "/SMask");
        if (mask && !report(o, C_TRANSP, E_CONF_FORMAT, object_of(d, mask), 0, "PDF/A-1 does not allow transparency (a soft mask).")) return;
    }
}

#define OBJ(h, failure) Validator *o = (Validator *)(h); if (!o) return failure;

API void PdfValidatorInitialize(void) {}

API void *PdfValidatorCreateObject(void)
{
    Validator *o = calloc(1, sizeof(Validator));
    o->next = objects;
    objects = o;
    return o;
}

API void PdfValidatorDestroyObject(void *h)
{
    for (Validator **p = &objects; *p; p = &(*p)->next) {
        if (*p == h) {
            Validator *o = *p;
            *p = o->next;
            close_doc(o);
            free(o->message); free(o);
            return;
        }
    }
}

API void PdfValidatorTerminate(void) { while (objects) PdfValidatorDestroyObject(objects); }
API BOOL PdfValidatorSetLicenseKeyW(const u16 *key) { (void)key; return 0; }
API BOOL PdfValidatorGetLicenseIsValid(void) { return 0; }

API const u16 *PdfValidatorGetProductVersionW(void)
{
    static u16 *version;
    if (!version) version = u16from("0.0 (stand-in)");
    return version;
}

API int PdfValidatorGetErrorCode(void *h) { OBJ(h, E_NOTOPEN) return o->error; }
API const u16 *PdfValidatorGetErrorMessageW(void *h) { OBJ(h, NULL) return o->message; }

static BOOL take(Validator *o, unsigned char *data, size_t len, const u16 *fileName, int compliance)
{
    if (!is_pdf(data, len)) { free(data); return fail(o, E_NOTPDF, "The data is not a PDF document."); }
    o->doc = data; o->docLen = len; o->compliance = compliance;
    o->fileName = fileName ? u16dup(fileName) : u16from("");
    return ok(o);
}

API BOOL PdfValidatorOpenW(void *h, const u16 *fileName, const u16 *password, int compliance)
{
    OBJ(h, 0) (void)password;
    close_doc(o);
    size_t len;
    unsigned char *data = fileName ? read_file(fileName, &len) : NULL;
    if (!data) return fail(o, E_FILEOPEN, "The file cannot be opened.");
    return take(o, data, len, fileName, compliance);
}

API BOOL PdfValidatorOpenMemW(void *h, const void *ptr, size_t length, const u16 *password, int compliance)
{
    OBJ(h, 0) (void)password;
    close_doc(o);
    unsigned char *data = malloc(length + 1);
    memcpy(data, ptr, length);
    return take(o, data, length, NULL, compliance);
}

API BOOL PdfValidatorClose(void *h)
{
    OBJ(h, 0)
    if (!o->doc) return fail(o, E_NOTOPEN, "No document is open.");
    close_doc(o);
    return ok(o);
}

API BOOL PdfValidatorValidate(void *h)
{
    OBJ(h, 0)
    if (!o->doc) return fail(o, E_NOTOPEN, "No document is open.");
    clear_findings(o);
    validate(o);
    if (o->findingCount == 0) return ok(o);
    return fail(o, o->findings[0].code, "The document does not conform to the compliance.");
}

API void *PdfValidatorGetFirstError(void *h)
{
    OBJ(h, NULL)
    o->cursor = 0;
    return o->cursor < o->findingCount ? &o->findings[o->cursor] : NULL;
}

API void *PdfValidatorGetNextError(void *h)
{
    OBJ(h, NULL)
    if (o->cursor < o->findingCount) o->cursor++;
    return o->cursor < o->findingCount ? &o->findings[o->cursor] : NULL;
}

API unsigned PdfValidatorGetCategories(void *h) { OBJ(h, 0) return o->categories; }

API const u16 *PdfValidatorGetCategoryTextW(void *h, unsigned category)
{
    static const char *names[] = { "Format", "PDF", "Encryption", "Color", "Rendering", "Alternate", "PostScript",
        "External", "Font", "Unicode", "Transparency", "Annotation", "Multimedia", "Print", "Appearance", "Action",
        "Metadata", "Structure", "Optional content" };
    static u16 *texts[19];
    (void)h;
    for (int i = 0; i < 19; i++)
        if (category == (1u << i)) return texts[i] ? texts[i] : (texts[i] = u16from(names[i]));
    return NULL;
}

API int PdfValidatorGetCompliance(void *h)
{
    OBJ(h, 0)
    return o->doc ? claimed_compliance(o->doc, o->docLen) : 0;
}

API int PdfValidatorGetReportingLevel(void *h) { OBJ(h, 0) return o->reportingLevel; }
API void PdfValidatorSetReportingLevel(void *h, int v) { OBJ(h, ) o->reportingLevel = v; }
API BOOL PdfValidatorGetStopOnError(void *h) { OBJ(h, 0) return o->stopOnError; }
API void PdfValidatorSetStopOnError(void *h, BOOL v) { OBJ(h, ) o->stopOnError = v; }
API BOOL PdfValidatorGetNoTempFiles(void *h) { OBJ(h, 0) return o->noTempFiles; }
API void PdfValidatorSetNoTempFiles(void *h, BOOL v) { OBJ(h, ) o->noTempFiles = v; }

API BOOL PdfValidatorSetProfileW(void *h, const u16 *fileName)
{
    OBJ(h, 0)
    size_t len;
    unsigned char *data = fileName ? read_file(fileName, &len) : NULL;
    if (!data) return fail(o, E_FILEOPEN, "The profile cannot be read.");
    free(data);
    return ok(o);
}

API BOOL PdfValidatorSetProfileMem(void *h, const void *ptr, size_t length)
{
    OBJ(h, 0)
    return ptr && length > 0 ? ok(o) : fail(o, E_ILLEGALARGUMENT, "The profile is empty.");
}

/* The errors: PdfError owns a copy made by ErrorDupObject and frees it with ErrorFreeObject. */
API void *PdfValidatorErrorDupObject(void *h)
{
    Finding *f = h, *d;
    if (!f) return NULL;
    d = malloc(sizeof(Finding));
    *d = *f;
    d->fileName = u16dup(f->fileName); d->message = u16dup(f->message);
    return d;
}

API void PdfValidatorErrorFreeObject(void *h)
{
    Finding *f = h;
    if (!f) return;
    free(f->fileName); free(f->message); free(f);
}

static int copy_text(const u16 *text, u16 *buffer, int length)
{
    int n = (int)u16len(text);
    if (buffer && length > 0) {
        int m = n < length - 1 ? n : length - 1;
        if (text) memcpy(buffer, text, m * sizeof(u16));
        buffer[m] = 0;
    }
    return n;
}

API int PdfValidatorErrorGetFileNameW(void *h, u16 *buffer, int length) { Finding *f = h; return f ? copy_text(f->fileName, buffer, length) : 0; }
API int PdfValidatorErrorGetMessageW(void *h, u16 *buffer, int length) { Finding *f = h; return f ? copy_text(f->message, buffer, length) : 0; }
API int PdfValidatorErrorGetCount(void *h) { Finding *f = h; return f ? f->count : 0; }
API int PdfValidatorErrorGetErrorCode(void *h) { Finding *f = h; return f ? f->code : E_NOTOPEN; }
API int PdfValidatorErrorGetObjectNo(void *h) { Finding *f = h; return f ? f->objectNo : -1; }
API int PdfValidatorErrorGetPageNo(void *h) { Finding *f = h; return f ? f->pageNo : -1; }
