/*
 * Stand-in for deleakersdk32.dll, the maker's native leak-tracking engine, which can't be had here.
 * It is no debugger engine: it lets the package's own code run under Mono by reporting, as the
 * engine would, the objects read from a plain text file. Built with gcc into deleakersdk32.dll.
 *
 * Licence: DeleakerSDK_IsRegistered is always false and DeleakerSDK_GetRegisteredUserName always
 * fails, so every run is the trial.
 *
 * Objects: DeleakerSDK_EnumAllocatedObjects reads the file named by the environment variable
 * DELEAKER_OBJECTS, UTF-8, one record a line, fields separated by tabs:
 *     object <TAB> type <TAB> value <TAB> bits
 *     frame <TAB> address <TAB> name <TAB> function name <TAB> source file <TAB> line <TAB> module path
 * type is a DeEnumObjectType number, value and address are hexadecimal (0x optional), bits is 32
 * or 64; each frame line adds a stack entry to the object above it, the allocation's own frame
 * first. Empty lines and lines starting with '#' are passed over; any other line that doesn't fit
 * is reported through OnInfo and skipped.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))
#define S_OK 0
#define E_NOINTERFACE ((int32_t)0x80004002)
#define E_INVALIDARG ((int32_t)0x80070057)
#define E_POINTER ((int32_t)0x80004003)
#define OPTION_MONITORING_ENABLED 1u

typedef uint16_t *BSTR;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;

static const GUID IID_IUnknown = { 0x00000000, 0x0000, 0x0000, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_IDeObject = { 0x6EB212BE, 0x066A, 0x4af6, { 0x88, 0xE3, 0x98, 0x33, 0xF9, 0x45, 0x60, 0x5E } };
static const GUID IID_IDeStackEntry = { 0x6ADF1EE5, 0x961B, 0x4769, { 0xA0, 0x65, 0x66, 0x5D, 0xB0, 0x75, 0xF8, 0xD4 } };
static const GUID IID_IDeStackTrace = { 0x6C939F2F, 0x47CA, 0x4349, { 0xBD, 0x3C, 0xE4, 0xC6, 0x53, 0x10, 0x46, 0xED } };

/* The managed callback, called through its vtable. */
typedef struct Callback Callback;
typedef struct {
    int32_t (*QueryInterface)(Callback *, const GUID *, void **);
    uint32_t (*AddRef)(Callback *);
    uint32_t (*Release)(Callback *);
    int32_t (*OnNewObject)(Callback *, void *);
    int32_t (*OnInfo)(Callback *, BSTR);
    int32_t (*OnProgress)(Callback *, int32_t, int32_t);
    int32_t (*OnFinished)(Callback *);
} CallbackVtbl;
struct Callback { const CallbackVtbl *vtbl; };

/* Every object handed out starts with its vtable, then its reference count and its IID. */
typedef struct { const void *vtbl; int32_t refs; const GUID *iid; } Header;

typedef struct {
    Header h;
    uint64_t address;
    char *name, *function, *file, *module;
    int32_t line;
} Entry;

typedef struct {
    Header h;
    int32_t count;
    Entry **entries;
} Trace;

typedef struct {
    Header h;
    int32_t type;
    uint64_t value;
    int is32;
    Trace *trace;
} Object;

static int monitoring = 1;

static BSTR bstr(const char *utf8)
{
    size_t len = strlen(utf8), n = 0, i = 0;
    uint32_t *p = malloc(4 + (len + 1) * 2);
    uint16_t *s = (uint16_t *)(p + 1);
    while (i < len) {
        unsigned char c = utf8[i];
        uint32_t cp = c;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (more) cp = c & (0x3F >> more);
        for (i++; more > 0 && i < len; more--, i++) cp = (cp << 6) | (utf8[i] & 0x3F);
        if (cp >= 0x10000) {
            s[n++] = 0xD800 + ((cp - 0x10000) >> 10);
            cp = 0xDC00 + ((cp - 0x10000) & 0x3FF);
        }
        s[n++] = cp;
    }
    s[n] = 0;
    *p = n * 2;
    return s;
}

static void bstr_free(BSTR s) { free((uint32_t *)s - 1); }

static void free_entry(Entry *e) { free(e->name); free(e->function); free(e->file); free(e->module); free(e); }
static void free_trace(Trace *t);
static void free_object(Object *o) { free_trace(o->trace); free(o); }

static int32_t query(void *self, const GUID *iid, void **out)
{
    Header *h = self;
    if (memcmp(iid, &IID_IUnknown, sizeof(GUID)) && memcmp(iid, h->iid, sizeof(GUID))) {
        *out = NULL;
        return E_NOINTERFACE;
    }
    __atomic_add_fetch(&h->refs, 1, __ATOMIC_SEQ_CST);
    *out = self;
    return S_OK;
}

static uint32_t add_ref(void *self) { return __atomic_add_fetch(&((Header *)self)->refs, 1, __ATOMIC_SEQ_CST); }

static uint32_t release(void *self)
{
    Header *h = self;
    int32_t left = __atomic_sub_fetch(&h->refs, 1, __ATOMIC_SEQ_CST);
    if (left == 0) {
        if (h->iid == &IID_IDeObject) free_object(self);
        else if (h->iid == &IID_IDeStackTrace) free_trace(self);
        else free_entry(self);
    }
    return left;
}

static void free_trace(Trace *t)
{
    for (int32_t i = 0; i < t->count; i++) release(t->entries[i]);
    free(t->entries);
    free(t);
}

/* IDeStackEntry */
static int32_t entry_address(Entry *e, uint64_t *out) { *out = e->address; return S_OK; }
static int32_t entry_name(Entry *e, BSTR *out) { *out = bstr(e->name); return S_OK; }
static int32_t entry_function(Entry *e, BSTR *out) { *out = bstr(e->function); return S_OK; }
static int32_t entry_file(Entry *e, BSTR *out) { *out = bstr(e->file); return S_OK; }
static int32_t entry_line(Entry *e, int32_t *out) { *out = e->line; return S_OK; }
static int32_t entry_module(Entry *e, BSTR *out) { *out = bstr(e->module); return S_OK; }
static const void *entry_vtbl[] = { query, add_ref, release, entry_address, entry_name, entry_function,
                                    entry_file, entry_line, entry_module };

/* IDeStackTrace */
static int32_t trace_count(Trace *t, int32_t *out) { *out = t->count; return S_OK; }
static int32_t trace_item(Trace *t, int32_t i, Entry **out)
{
    if (i < 0 || i >= t->count) return E_INVALIDARG;
    add_ref(t->entries[i]);
    *out = t->entries[i];
    return S_OK;
}
static const void *trace_vtbl[] = { query, add_ref, release, trace_count, trace_item };

/* IDeObject */
static int32_t object_type(Object *o, int32_t *out) { *out = o->type; return S_OK; }
static int32_t object_type2(Object *o, int32_t *out) { (void)o; *out = 0; return S_OK; }
static int32_t object_value(Object *o, uint64_t *out) { *out = o->value; return S_OK; }
static int32_t object_trace(Object *o, Trace **out) { add_ref(o->trace); *out = o->trace; return S_OK; }
static int32_t object_is32(Object *o, int16_t *out) { *out = o->is32 ? -1 : 0; return S_OK; }
static const void *object_vtbl[] = { query, add_ref, release, object_type, object_type2, object_value,
                                     object_trace, object_is32 };

static void info(Callback *cb, const char *text)
{
    BSTR s = bstr(text);
    cb->vtbl->OnInfo(cb, s);
    bstr_free(s);
}

/* Splits line at tabs into at most max fields; returns how many there are. */
static int split(char *line, char **fields, int max)
{
    int n = 0;
    char *p = line;
    while (n < max) {
        fields[n++] = p;
        p = strchr(p, '\t');
        if (!p) return n;
        *p++ = 0;
    }
    return n + 1;
}

static int parse_hex(const char *s, uint64_t *out)
{
    char *end;
    if (!*s) return 0;
    *out = strtoull(s, &end, 16);
    return *end == 0;
}

/* Reads the file into objects; a line that doesn't fit is reported and skipped. */
static int read_objects(Callback *cb, FILE *f, Object ***objects)
{
    char line[4096], message[4200];
    int count = 0, number = 0;
    Object *current = NULL;
    *objects = NULL;
    while (fgets(line, sizeof line, f)) {
        char *fields[8], *end;
        int n;
        number++;
        line[strcspn(line, "\r\n")] = 0;
        if (!line[0] || line[0] == '#') continue;
        n = split(line, fields, 7);
        if (n == 4 && !strcmp(fields[0], "object")) {
            Object *o = calloc(1, sizeof *o);
            long type = strtol(fields[1], &end, 10);
            if (*fields[1] && !*end && parse_hex(fields[2], &o->value)
                && (!strcmp(fields[3], "32") || !strcmp(fields[3], "64"))) {
                o->h.vtbl = object_vtbl; o->h.refs = 1; o->h.iid = &IID_IDeObject;
                o->type = (int32_t)type;
                o->is32 = !strcmp(fields[3], "32");
                o->trace = calloc(1, sizeof(Trace));
                o->trace->h.vtbl = trace_vtbl; o->trace->h.refs = 1; o->trace->h.iid = &IID_IDeStackTrace;
                *objects = realloc(*objects, (count + 1) * sizeof(Object *));
                (*objects)[count++] = current = o;
                continue;
            }
            free(o);
            current = NULL; /* its frames are skipped with it */
        } else if (n == 7 && !strcmp(fields[0], "frame") && current) {
            Entry *e = calloc(1, sizeof *e);
            long number_of_line = strtol(fields[5], &end, 10);
            if (parse_hex(fields[1], &e->address) && *fields[5] && !*end) {
                Trace *t = current->trace;
                e->h.vtbl = entry_vtbl; e->h.refs = 1; e->h.iid = &IID_IDeStackEntry;
                e->name = strdup(fields[2]);
                e->function = strdup(fields[3]);
                e->file = strdup(fields[4]);
                e->line = (int32_t)number_of_line;
                e->module = strdup(fields[6]);
                t->entries = realloc(t->entries, (t->count + 1) * sizeof(Entry *));
                t->entries[t->count++] = e;
                continue;
            }
            free(e);
        }
        snprintf(message, sizeof message, "Line %d of the objects file is malformed and was skipped", number);
        info(cb, message);
    }
    return count;
}

EXPORT int32_t DeleakerSDK_Init(int32_t bDebugger)
{
    (void)bDebugger;
    return 1;
}

EXPORT int32_t DeleakerSDK_IsRegistered(void)
{
    return 0;
}

EXPORT int32_t DeleakerSDK_GetRegisteredUserName(BSTR *UserName)
{
    *UserName = NULL;
    return 0;
}

EXPORT int32_t DeleakerSDK_EnableOption(uint32_t dwOption, int32_t bEnable)
{
    if (dwOption != OPTION_MONITORING_ENABLED) return 0;
    monitoring = bEnable != 0;
    return 1;
}

EXPORT int32_t DeleakerSDK_EnumAllocatedObjects(Callback *cb)
{
    const char *path = getenv("DELEAKER_OBJECTS");
    FILE *f;
    Object **objects;
    int count;
    if (!cb) return E_POINTER;
    info(cb, "Collecting allocated objects...");
    f = monitoring && path ? fopen(path, "r") : NULL;
    if (f) {
        count = read_objects(cb, f, &objects);
        fclose(f);
        for (int i = 0; i < count; i++) {
            cb->vtbl->OnNewObject(cb, objects[i]);
            release(objects[i]);
            cb->vtbl->OnProgress(cb, i + 1, count);
        }
        free(objects);
    }
    cb->vtbl->OnFinished(cb);
    return S_OK;
}
