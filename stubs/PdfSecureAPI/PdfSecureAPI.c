/* Stand-in for the native PdfSecureAPI engine that Talvodor.PdfSecure.Secure calls through
 * DllImport. Plain C: it keeps the document in memory, counts its pages and revisions, keeps
 * info entries (written as an incremental update on save), metadata, stamps, sessions and
 * signatures as plain state. It does not encrypt or sign. There is no license key: the license
 * calls always refuse, and nothing else depends on them. */
#include "pdfstub.h"
#include <stdarg.h>

#define API __attribute__((visibility("default")))
typedef int BOOL;

typedef struct { uint32_t (*getLength)(void *); int32_t (*seek)(void *, int64_t); int64_t (*tell)(void *);
                 uint32_t (*read)(void *, void *, uint32_t); uint32_t (*write)(void *, const void *, uint32_t);
                 void (*release)(void *); void *handle; } StreamDescriptor;
typedef struct { void *data; uint32_t size; } ByteArray;
typedef struct { int kind; int signedState; } Sig;
typedef struct { u16 *key, *value; } Entry;

typedef struct Secure {
    struct Secure *next;
    int error; u16 *message;
    unsigned char *doc; size_t docLen;
    Entry *entries; int entryCount;
    unsigned char *saved; ByteArray savedArray;
    unsigned char *metadata; ByteArray metadataArray;
    int stamps, session, sessionProperties;
    Sig **sigs; int sigCount;
    BOOL noCache, forceEncryption, forceSignature, linearize;
} Secure;

static Secure *objects;

static BOOL fail(Secure *o, int code, const char *fmt, ...)
{
    char text[512];
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(text, sizeof text, fmt, ap);
    va_end(ap);
    return set_error(&o->error, &o->message, code, text);
}

static BOOL ok(Secure *o) { return set_error(&o->error, &o->message, E_SUCCESS, NULL); }

static BOOL need_doc(Secure *o) { return o->doc ? 1 : fail(o, E_NOTOPEN, "No document is open."); }

static void close_doc(Secure *o)
{
    free(o->doc); o->doc = NULL; o->docLen = 0;
    for (int i = 0; i < o->entryCount; i++) { free(o->entries[i].key); free(o->entries[i].value); }
    free(o->entries); o->entries = NULL; o->entryCount = 0;
    for (int i = 0; i < o->sigCount; i++) free(o->sigs[i]);
    free(o->sigs); o->sigs = NULL; o->sigCount = 0;
    free(o->metadata); o->metadata = NULL;
    o->stamps = 0;
}

/* The metadata of an opened document is its uncompressed XMP packet, when it has one. */
static void take_document(Secure *o, unsigned char *data, size_t len)
{
    o->doc = data; o->docLen = len;
    const unsigned char *b = find(data, len, "<?xpacket begin"), *e = b ? find(b, len - (b - data), "<?xpacket end") : NULL;
    if (e && (e = find(e, len - (e - data), "?>")) != NULL) {
        size_t n = e + 2 - b;
        o->metadata = malloc(n);
        memcpy(o->metadata, b, n);
        o->metadataArray.data = o->metadata; o->metadataArray.size = (uint32_t)n;
    }
}

static long number_after(const unsigned char *data, size_t len, const char *key, long fallback)
{
    const unsigned char *p = find_last(data, len, key);
    return p ? strtol((const char *)p + strlen(key), NULL, 10) : fallback;
}

/* The document as saved: as it is, or with an incremental update holding a new info dictionary
 * when entries were set. */
static unsigned char *save_bytes(Secure *o, size_t *outLen)
{
    size_t cap = o->docLen + 512, n = o->docLen;
    for (int i = 0; i < o->entryCount; i++) cap += u16len(o->entries[i].key) * 4 + u16len(o->entries[i].value) * 4 + 16;
    unsigned char *out = malloc(cap);
    memcpy(out, o->doc, o->docLen);
    if (o->entryCount > 0) {
        long size = number_after(o->doc, o->docLen, "/Size", 1), root = number_after(o->doc, o->docLen, "/Root", 1);
        long prev = number_after(o->doc, o->docLen, "startxref", 0);
        size_t objOffset = n + 1;
        n += sprintf((char *)out + n, "\n%ld 0 obj\n<<", size);
        for (int i = 0; i < o->entryCount; i++) {
            char *key = u16to8(o->entries[i].key);
            n += sprintf((char *)out + n, " /%s <FEFF", key);
            free(key);
            for (const u16 *v = o->entries[i].value; *v; v++) n += sprintf((char *)out + n, "%04X", *v);
            out[n++] = '>';
        }
        size_t xref = n + strlen(" >>\nendobj\n");
        n += sprintf((char *)out + n, " >>\nendobj\nxref\n0 1\n0000000000 65535 f \n%ld 1\n%010zu 00000 n \n"
                     "trailer\n<< /Size %ld /Root %ld 0 R /Info %ld 0 R /Prev %ld >>\nstartxref\n%zu\n%%%%EOF\n",
                     size, objOffset, size + 1, root, size, prev, xref);
    }
    *outLen = n;
    return out;
}

static Sig *find_sig(Secure *o, void *sig, int *index)
{
    for (int i = 0; i < o->sigCount; i++) if ((void *)o->sigs[i] == sig) { if (index) *index = i; return o->sigs[i]; }
    return NULL;
}

static BOOL add_sig(Secure *o, int kind)
{
    if (!need_doc(o)) return 0;
    Sig *s = calloc(1, sizeof(Sig));
    s->kind = kind;
    s->signedState = kind != 2; /* a signature field (kind 2) stays unsigned until SignSignatureField */
    o->sigs = realloc(o->sigs, (o->sigCount + 1) * sizeof(Sig *));
    o->sigs[o->sigCount++] = s;
    return ok(o);
}

static BOOL sign_sig(Secure *o, void *sig)
{
    if (!need_doc(o)) return 0;
    Sig *s = find_sig(o, sig, NULL);
    if (!s) return fail(o, E_ILLEGALARGUMENT, "The signature is not part of this document.");
    s->signedState = 1;
    return ok(o);
}

#define OBJ(h, failure) Secure *o = (Secure *)(h); if (!o) return failure;

API void PdfSecureInitialize(void) {}

API void *PdfSecureCreateObject(void)
{
    Secure *o = calloc(1, sizeof(Secure));
    o->next = objects;
    objects = o;
    return o;
}

API void PdfSecureDestroyObject(void *h)
{
    for (Secure **p = &objects; *p; p = &(*p)->next) {
        if (*p == h) {
            Secure *o = *p;
            *p = o->next;
            close_doc(o);
            free(o->message); free(o->saved); free(o);
            return;
        }
    }
}

API void PdfSecureTerminate(void)
{
    while (objects) PdfSecureDestroyObject(objects);
}

API BOOL PdfSecureSetLicenseKeyW(const u16 *key) { (void)key; return 0; }
API BOOL PdfSecureGetLicenseIsValid(void) { return 0; }

API const u16 *PdfSecureGetProductVersionW(void)
{
    static u16 *version;
    if (!version) version = u16from("0.0 (stand-in)");
    return version;
}

API int PdfSecureGetErrorCode(void *h) { OBJ(h, E_NOTOPEN) return o->error; }
API const u16 *PdfSecureGetErrorMessageW(void *h) { OBJ(h, NULL) return o->message; }

API BOOL PdfSecureOpenW(void *h, const u16 *fileName, const u16 *password)
{
    OBJ(h, 0) (void)password;
    close_doc(o);
    size_t len;
    unsigned char *data = fileName ? read_file(fileName, &len) : NULL;
    if (!data) { char *n = u16to8(fileName); fail(o, E_FILEOPEN, "Cannot open file \"%s\".", n ? n : "(null)"); free(n); return 0; }
    if (!is_pdf(data, len)) { free(data); return fail(o, E_NOTPDF, "The file is not a PDF document."); }
    take_document(o, data, len);
    return ok(o);
}

API BOOL PdfSecureOpenMemW(void *h, const void *ptr, size_t length, const u16 *password)
{
    OBJ(h, 0) (void)password;
    close_doc(o);
    if (!is_pdf(ptr, length)) return fail(o, E_NOTPDF, "The data is not a PDF document.");
    unsigned char *data = malloc(length);
    memcpy(data, ptr, length);
    take_document(o, data, length);
    return ok(o);
}

API BOOL PdfSecureClose(void *h)
{
    OBJ(h, 0)
    if (!need_doc(o)) return 0;
    close_doc(o);
    return ok(o);
}

API int PdfSecureGetPageCount(void *h) { OBJ(h, -1) return o->doc ? count_pages(o->doc, o->docLen) : (need_doc(o), -1); }

API void PdfSecureSetInfoEntryW(void *h, const u16 *key, const u16 *value)
{
    OBJ(h, )
    if (!need_doc(o)) return;
    if (!key || !*key || !value) { fail(o, E_ILLEGALARGUMENT, "Key and value are required."); return; }
    for (int i = 0; i < o->entryCount; i++)
        if (u16eq(o->entries[i].key, key)) { free(o->entries[i].value); o->entries[i].value = u16dup(value); ok(o); return; }
    o->entries = realloc(o->entries, (o->entryCount + 1) * sizeof(Entry));
    o->entries[o->entryCount].key = u16dup(key);
    o->entries[o->entryCount++].value = u16dup(value);
    ok(o);
}

API const u16 *PdfSecureGetInfoEntryW(void *h, const u16 *key)
{
    OBJ(h, NULL)
    for (int i = 0; i < o->entryCount; i++) if (u16eq(o->entries[i].key, key)) { ok(o); return o->entries[i].value; }
    fail(o, E_ILLEGALARGUMENT, "The info entry is not set.");
    return NULL;
}

API BOOL PdfSecureSaveAsW(void *h, const u16 *fileName, const u16 *userPwd, const u16 *ownerPwd, int permissions,
                          int keyLength, const u16 *strF, const u16 *stmF)
{
    OBJ(h, 0) (void)userPwd; (void)ownerPwd; (void)permissions; (void)keyLength; (void)strF; (void)stmF;
    if (!need_doc(o)) return 0;
    size_t len;
    unsigned char *out = save_bytes(o, &len);
    int written = fileName && write_file(fileName, out, len);
    free(out);
    if (!written) { char *n = u16to8(fileName); fail(o, E_FILECREATE, "Cannot write file \"%s\".", n ? n : "(null)"); free(n); return 0; }
    return ok(o);
}

API BOOL PdfSecureSaveInMemoryW(void *h, const u16 *userPwd, const u16 *ownerPwd, int permissions, int keyLength,
                                const u16 *strF, const u16 *stmF)
{
    OBJ(h, 0) (void)userPwd; (void)ownerPwd; (void)permissions; (void)keyLength; (void)strF; (void)stmF;
    if (!need_doc(o)) return 0;
    size_t len;
    free(o->saved);
    o->saved = save_bytes(o, &len);
    o->savedArray.data = o->saved; o->savedArray.size = (uint32_t)len;
    return ok(o);
}

API const ByteArray *PdfSecureGetPdf(void *h)
{
    OBJ(h, NULL)
    if (!o->saved) { fail(o, E_NOTOPEN, "Nothing was saved in memory."); return NULL; }
    ok(o);
    return &o->savedArray;
}

API BOOL PdfSecureBeginSessionW(void *h, const u16 *provider)
{
    OBJ(h, 0)
    if (!provider || !*provider) return fail(o, E_ILLEGALARGUMENT, "A provider is required.");
    o->session = 1; o->sessionProperties = 0;
    return ok(o);
}

API BOOL PdfSecureEndSession(void *h)
{
    OBJ(h, 0)
    if (!o->session) return fail(o, E_NOTOPEN, "No session is open.");
    o->session = 0;
    return ok(o);
}

API BOOL PdfSecureSetSessionPropertyStringW(void *h, const u16 *name, const u16 *value)
{
    OBJ(h, 0) (void)value;
    if (!o->session) return fail(o, E_NOTOPEN, "No session is open.");
    if (!name || !*name) return fail(o, E_ILLEGALARGUMENT, "A property name is required.");
    o->sessionProperties++;
    return ok(o);
}

API BOOL PdfSecureSetSessionPropertyBytesW(void *h, const u16 *name, const void *ptr, size_t length)
{
    (void)ptr; (void)length;
    return PdfSecureSetSessionPropertyStringW(h, name, name);
}

API BOOL PdfSecureTestSession(void *h)
{
    OBJ(h, 0)
    return o->session ? ok(o) : fail(o, E_NOTOPEN, "No session is open.");
}

API BOOL PdfSecureAddSignature(void *h, void *sig) { OBJ(h, 0) (void)sig; return add_sig(o, 0); }
API BOOL PdfSecureAddDocMDPSignature(void *h, void *sig, int access)
{
    OBJ(h, 0) (void)sig;
    if (access < 1 || access > 3) return fail(o, E_ILLEGALARGUMENT, "Access permissions must be 1, 2 or 3.");
    return add_sig(o, 1);
}
API BOOL PdfSecureAddSignatureField(void *h, void *sig) { OBJ(h, 0) (void)sig; return add_sig(o, 2); }
API BOOL PdfSecureAddPreparedSignature(void *h, void *sig) { OBJ(h, 0) (void)sig; return add_sig(o, 3); }
API BOOL PdfSecureAddTimeStampSignature(void *h, void *sig) { OBJ(h, 0) (void)sig; return add_sig(o, 4); }
API BOOL PdfSecureSignSignatureField(void *h, void *sig) { OBJ(h, 0) return sign_sig(o, sig); }
API BOOL PdfSecureSignPreparedSignature(void *h, void *sig) { OBJ(h, 0) return sign_sig(o, sig); }

API BOOL PdfSecureRemoveSignatureField(void *h, void *sig)
{
    OBJ(h, 0)
    int i;
    if (!need_doc(o)) return 0;
    if (!find_sig(o, sig, &i)) return fail(o, E_ILLEGALARGUMENT, "The signature is not part of this document.");
    free(o->sigs[i]);
    memmove(o->sigs + i, o->sigs + i + 1, (o->sigCount - i - 1) * sizeof(Sig *));
    o->sigCount--;
    return ok(o);
}

API int PdfSecureGetSignatureCount(void *h) { OBJ(h, -1) return o->doc ? o->sigCount : (need_doc(o), -1); }

API void *PdfSecureGetSignature(void *h, int index)
{
    OBJ(h, NULL)
    if (index < 0 || index >= o->sigCount) { fail(o, E_ILLEGALARGUMENT, "Signature index %d is out of range.", index); return NULL; }
    ok(o);
    return o->sigs[index];
}

API BOOL PdfSecureValidateSignature(void *h, void *sig)
{
    OBJ(h, 0)
    Sig *s = find_sig(o, sig, NULL);
    if (!s) return fail(o, E_ILLEGALARGUMENT, "The signature is not part of this document.");
    return s->signedState ? ok(o) : fail(o, E_ILLEGALARGUMENT, "The signature field is not signed.");
}

API int PdfSecureGetRevisionCount(void *h)
{
    OBJ(h, -1)
    if (!need_doc(o)) return -1;
    ok(o);
    return revision_ends(o->doc, o->docLen, NULL, 0);
}

/* Revision 0 is the oldest. A null buffer asks for the size only. */
API size_t PdfSecureGetRevision(void *h, int index, void *buffer, size_t bufferLength)
{
    OBJ(h, 0)
    if (!need_doc(o)) return 0;
    size_t ends[256];
    int n = revision_ends(o->doc, o->docLen, ends, 256);
    if (index < 0 || index >= n || index >= 256) { fail(o, E_ILLEGALARGUMENT, "Revision %d is out of range.", index); return 0; }
    if (buffer) memcpy(buffer, o->doc, ends[index] < bufferLength ? ends[index] : bufferLength);
    ok(o);
    return ends[index];
}

API const ByteArray *PdfSecureGetMetadata(void *h)
{
    OBJ(h, NULL)
    if (!o->metadata) { fail(o, E_NOTOPEN, "The document has no metadata."); return NULL; }
    ok(o);
    return &o->metadataArray;
}

static BOOL set_metadata(Secure *o, unsigned char *data, size_t len)
{
    free(o->metadata);
    o->metadata = data;
    o->metadataArray.data = data; o->metadataArray.size = (uint32_t)len;
    return ok(o);
}

API BOOL PdfSecureSetMetadataW(void *h, const u16 *fileName)
{
    OBJ(h, 0)
    if (!need_doc(o)) return 0;
    size_t len;
    unsigned char *data = fileName ? read_file(fileName, &len) : NULL;
    if (!data) return fail(o, E_FILEOPEN, "Cannot open the metadata file.");
    return set_metadata(o, data, len);
}

API BOOL PdfSecureSetMetadataStream(void *h, StreamDescriptor *sd)
{
    OBJ(h, 0)
    if (!sd) return fail(o, E_ILLEGALARGUMENT, "A stream is required.");
    BOOL result = 0;
    if (need_doc(o)) {
        uint32_t len = sd->getLength(sd->handle), n = 0, r;
        unsigned char *data = malloc(len + 1);
        sd->seek(sd->handle, 0);
        while (n < len && (r = sd->read(sd->handle, data + n, len - n)) > 0) n += r;
        result = n == len ? set_metadata(o, data, len) : (free(data), fail(o, E_FILEOPEN, "The metadata stream could not be read."));
    }
    sd->release(sd->handle);
    return result;
}

API BOOL PdfSecureAddStampsW(void *h, const u16 *fileName)
{
    OBJ(h, 0)
    if (!need_doc(o)) return 0;
    size_t len;
    unsigned char *data = fileName ? read_file(fileName, &len) : NULL;
    if (!data) return fail(o, E_FILEOPEN, "Cannot open the stamp file.");
    free(data);
    if (len == 0) return fail(o, E_ILLEGALARGUMENT, "The stamp file is empty.");
    o->stamps++;
    return ok(o);
}

API BOOL PdfSecureAddStampsMem(void *h, const void *ptr, size_t length)
{
    OBJ(h, 0)
    if (!need_doc(o)) return 0;
    if (!ptr || length == 0) return fail(o, E_ILLEGALARGUMENT, "The stamp data is empty.");
    o->stamps++;
    return ok(o);
}

API BOOL PdfSecureGetNoCache(void *h) { OBJ(h, 0) return o->noCache; }
API void PdfSecureSetNoCache(void *h, BOOL v) { OBJ(h, ) o->noCache = v; }
API BOOL PdfSecureGetForceEncryption(void *h) { OBJ(h, 0) return o->forceEncryption; }
API void PdfSecureSetForceEncryption(void *h, BOOL v) { OBJ(h, ) o->forceEncryption = v; }
API BOOL PdfSecureGetForceSignature(void *h) { OBJ(h, 0) return o->forceSignature; }
API void PdfSecureSetForceSignature(void *h, BOOL v) { OBJ(h, ) o->forceSignature = v; }
API BOOL PdfSecureGetLinearize(void *h) { OBJ(h, 0) return o->linearize; }
API void PdfSecureSetLinearize(void *h, BOOL v) { OBJ(h, ) o->linearize = v; }
