/*
 * STAND-IN for the Windows shell (shell32, shlwapi, ole32, kernel32, user32).
 *
 * ShortcutEditor was written for Windows; on Linux under Mono this small library exports the
 * functions and COM objects that the program reaches, doing the work on this machine's file
 * system. It is not part of the program and not a Windows shell: see README.md and
 * ../../../shared/WINAPI.md.
 *
 * - Paths are spoken with backslashes rooted at '\': /home/u/a.lnk is \home\u\a.lnk. Either
 *   separator is taken on input; '\' becomes '/' only where the disk is touched.
 * - An ID list item is one path component: a 2-byte size, then the name in UTF-16 (no NUL).
 *   The empty list is the desktop, which is the file-system root.
 * - Shell links read and write the public Shell Link (.lnk) layout.
 * - Window handles are ignored; icons are blank libgdiplus bitmaps.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <dirent.h>
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>
#include <wctype.h>

typedef uint16_t WCHAR;
typedef int32_t HRESULT;
typedef uint32_t ULONG;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;

#define EXPORT __attribute__((visibility("default")))
#define S_OK 0
#define S_FALSE 1
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_POINTER ((HRESULT)0x80004003)
#define E_FAIL ((HRESULT)0x80004005)
#define E_INVALIDARG ((HRESULT)0x80070057)
#define E_OUTOFMEMORY ((HRESULT)0x8007000E)
#define REGDB_E_CLASSNOTREG ((HRESULT)0x80040154)
#define HR_WIN32(e) ((HRESULT)(0x80070000u | ((e) & 0xFFFF)))
#define HR_NOT_FOUND HR_WIN32(2)

#define SFGAO_CANRENAME 0x10u
#define SFGAO_CANDELETE 0x20u
#define SFGAO_LINK 0x10000u
#define SFGAO_HIDDEN 0x80000u
#define SFGAO_FILESYSANCESTOR 0x10000000u
#define SFGAO_FILESYSTEM 0x40000000u
#define SHGDN_INFOLDER 0x1u
#define SHGDN_FORPARSING 0x8000u
#define SHCONTF_FOLDERS 0x20
#define SHCONTF_NONFOLDERS 0x40
#define SHCONTF_INCLUDEHIDDEN 0x80

static const GUID IID_IUnknown = {0x00000000, 0, 0, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};
static const GUID IID_IShellFolder = {0x000214E6, 0, 0, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};
static const GUID IID_IEnumIDList = {0x000214F2, 0, 0, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};
static const GUID IID_IShellLinkW = {0x000214F9, 0, 0, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};
static const GUID IID_IPersistFile = {0x0000010B, 0, 0, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};
static const GUID IID_IPersist = {0x0000010C, 0, 0, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};
static const GUID IID_IDataObject = {0x0000010E, 0, 0, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};
static const GUID CLSID_ShellLink = {0x00021401, 0, 0, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};

static int guid_eq(const GUID *a, const GUID *b) { return memcmp(a, b, sizeof(GUID)) == 0; }

/* ---------------------------------------------------------------- strings */

static size_t w_len(const WCHAR *s) { size_t n = 0; if (s) while (s[n]) n++; return n; }

static WCHAR *w_dup_n(const WCHAR *s, size_t n)
{
    WCHAR *r = malloc((n + 1) * sizeof(WCHAR));
    if (!r) return NULL;
    if (n) memcpy(r, s, n * sizeof(WCHAR));
    r[n] = 0;
    return r;
}

static WCHAR *w_dup(const WCHAR *s) { return w_dup_n(s ? s : (const WCHAR *)u"", s ? w_len(s) : 0); }

/* UTF-16 (n units) to a malloc'd UTF-8 string. */
static char *w_to_utf8(const WCHAR *s, size_t n)
{
    char *r = malloc(n * 3 + 1), *p = r;
    if (!r) return NULL;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000) {
            c = 0x10000 + ((c - 0xD800) << 10) + (s[i + 1] - 0xDC00);
            i++;
        }
        if (c < 0x80) *p++ = (char)c;
        else if (c < 0x800) { *p++ = 0xC0 | (c >> 6); *p++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *p++ = 0xE0 | (c >> 12); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
        else { *p++ = 0xF0 | (c >> 18); *p++ = 0x80 | ((c >> 12) & 0x3F); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
    }
    *p = 0;
    return r;
}

/* UTF-8 to a malloc'd UTF-16 string; *out_n gets its length. */
static WCHAR *utf8_to_w(const char *s, size_t *out_n)
{
    size_t len = strlen(s), n = 0;
    WCHAR *r = malloc((len + 1) * sizeof(WCHAR));
    if (!r) return NULL;
    for (size_t i = 0; i < len;) {
        uint32_t c = (unsigned char)s[i];
        int extra = c < 0x80 ? 0 : c < 0xE0 ? 1 : c < 0xF0 ? 2 : 3;
        if (extra) c &= 0x3F >> extra;
        i++;
        for (int k = 0; k < extra && i < len; k++, i++) c = (c << 6) | ((unsigned char)s[i] & 0x3F);
        if (c >= 0x10000) { c -= 0x10000; r[n++] = 0xD800 + (c >> 10); r[n++] = 0xDC00 + (c & 0x3FF); }
        else r[n++] = (WCHAR)c;
    }
    r[n] = 0;
    if (out_n) *out_n = n;
    return r;
}

static void w_copy_to(WCHAR *dst, size_t cch, const WCHAR *src)
{
    if (!dst || cch == 0) return;
    size_t n = w_len(src);
    if (n >= cch) n = cch - 1;
    if (n) memcpy(dst, src, n * sizeof(WCHAR));
    dst[n] = 0;
}

/* ---------------------------------------------------------------- ID lists */

static uint16_t rd16(const uint8_t *p) { return (uint16_t)(p[0] | (p[1] << 8)); }
static uint32_t rd32(const uint8_t *p) { return p[0] | (p[1] << 8) | (p[2] << 16) | ((uint32_t)p[3] << 24); }
static void wr16(uint8_t *p, uint16_t v) { p[0] = v & 0xFF; p[1] = v >> 8; }
static void wr32(uint8_t *p, uint32_t v) { p[0] = v & 0xFF; p[1] = (v >> 8) & 0xFF; p[2] = (v >> 16) & 0xFF; p[3] = v >> 24; }

EXPORT uint32_t ILGetSize(const uint8_t *pidl)
{
    if (!pidl) return 0;
    uint32_t size = 0;
    for (const uint8_t *p = pidl; rd16(p); p += rd16(p)) size += rd16(p);
    return size + 2;
}

EXPORT void ILFree(void *pidl) { free(pidl); }

EXPORT uint8_t *ILClone(const uint8_t *pidl)
{
    if (!pidl) return NULL;
    uint32_t n = ILGetSize(pidl);
    uint8_t *r = malloc(n);
    if (r) memcpy(r, pidl, n);
    return r;
}

EXPORT uint8_t *ILCloneFirst(const uint8_t *pidl)
{
    if (!pidl) return NULL;
    uint16_t cb = rd16(pidl);
    uint8_t *r = malloc(cb + 2u);
    if (!r) return NULL;
    memcpy(r, pidl, cb);
    wr16(r + cb, 0);
    return r;
}

EXPORT uint8_t *ILGetNext(uint8_t *pidl)
{
    if (!pidl || rd16(pidl) == 0) return NULL;
    return pidl + rd16(pidl);
}

EXPORT uint8_t *ILFindLastID(uint8_t *pidl)
{
    if (!pidl) return NULL;
    uint8_t *last = pidl;
    for (uint8_t *p = pidl; rd16(p); p += rd16(p)) last = p;
    return last;
}

EXPORT int ILRemoveLastID(uint8_t *pidl)
{
    if (!pidl || rd16(pidl) == 0) return 0;
    wr16(ILFindLastID(pidl), 0);
    return 1;
}

EXPORT uint8_t *ILCombine(const uint8_t *a, const uint8_t *b)
{
    if (!a && !b) return NULL;
    if (!a) return ILClone(b);
    if (!b) return ILClone(a);
    uint32_t na = ILGetSize(a) - 2, nb = ILGetSize(b);
    uint8_t *r = malloc(na + nb);
    if (!r) return NULL;
    memcpy(r, a, na);
    memcpy(r + na, b, nb);
    return r;
}

EXPORT int ILIsEqual(const uint8_t *a, const uint8_t *b)
{
    if (!a || !b) return a == b;
    uint32_t na = ILGetSize(a), nb = ILGetSize(b);
    return na == nb && memcmp(a, b, na) == 0;
}

EXPORT uint8_t *ILFindChild(const uint8_t *parent, uint8_t *child)
{
    if (!parent || !child) return NULL;
    if (rd16(parent) == 0) return child;
    for (;;) {
        uint16_t cp = rd16(parent), cc = rd16(child);
        if (cp == 0) return child;
        if (cc != cp || memcmp(parent, child, cp) != 0) return NULL;
        parent += cp;
        child += cc;
    }
}

/* A list of components (UTF-16 names). */
typedef struct { WCHAR **names; size_t *lens; size_t count; } Parts;

static void parts_free(Parts *p)
{
    for (size_t i = 0; i < p->count; i++) free(p->names[i]);
    free(p->names);
    free(p->lens);
    p->names = NULL; p->lens = NULL; p->count = 0;
}

static int parts_add(Parts *p, const WCHAR *s, size_t n)
{
    WCHAR **names = realloc(p->names, (p->count + 1) * sizeof(WCHAR *));
    if (!names) return 0;
    p->names = names;
    size_t *lens = realloc(p->lens, (p->count + 1) * sizeof(size_t));
    if (!lens) return 0;
    p->lens = lens;
    p->names[p->count] = w_dup_n(s, n);
    p->lens[p->count] = n;
    p->count++;
    return 1;
}

/* Splits a path on either separator; "." parts and empty parts are skipped, ".." goes up. */
static void parts_from_path(Parts *p, const WCHAR *s)
{
    size_t n = w_len(s), start = 0;
    for (size_t i = 0; i <= n; i++) {
        if (i == n || s[i] == '\\' || s[i] == '/') {
            size_t len = i - start;
            if (len == 1 && s[start] == '.') {
            } else if (len == 2 && s[start] == '.' && s[start + 1] == '.') {
                if (p->count) { p->count--; free(p->names[p->count]); }
            } else if (len) {
                parts_add(p, s + start, len);
            }
            start = i + 1;
        }
    }
}

static void parts_from_pidl(Parts *p, const uint8_t *pidl)
{
    for (const uint8_t *q = pidl; q && rd16(q); q += rd16(q))
        parts_add(p, (const WCHAR *)(q + 2), (rd16(q) - 2) / 2);
}

static uint8_t *pidl_from_parts(const Parts *p, size_t from, size_t to)
{
    size_t size = 2;
    for (size_t i = from; i < to; i++) size += 2 + p->lens[i] * 2;
    uint8_t *r = malloc(size), *q = r;
    if (!r) return NULL;
    for (size_t i = from; i < to; i++) {
        wr16(q, (uint16_t)(2 + p->lens[i] * 2));
        memcpy(q + 2, p->names[i], p->lens[i] * 2);
        q += 2 + p->lens[i] * 2;
    }
    wr16(q, 0);
    return r;
}

/* "\a\b" for components a, b ("\" for none), in UTF-16. */
static WCHAR *parts_to_wpath(const Parts *p, size_t count, WCHAR sep, int rooted)
{
    size_t n = 1;
    for (size_t i = 0; i < count; i++) n += 1 + p->lens[i];
    WCHAR *r = malloc((n + 1) * sizeof(WCHAR)), *q = r;
    if (!r) return NULL;
    if (count == 0 && rooted) *q++ = sep;
    for (size_t i = 0; i < count; i++) {
        if (rooted || i) *q++ = sep;
        memcpy(q, p->names[i], p->lens[i] * 2);
        q += p->lens[i];
    }
    *q = 0;
    return r;
}

/* The host path ("/a/b") of components, malloc'd UTF-8. */
static char *parts_to_host(const Parts *p, size_t count)
{
    WCHAR *w = parts_to_wpath(p, count, '/', 1);
    if (!w) return NULL;
    char *r = w_to_utf8(w, w_len(w));
    free(w);
    return r;
}

/* ---------------------------------------------------------------- the namespace */

static HRESULT hr_from_errno(int e)
{
    switch (e) {
    case ENOENT: case ENOTDIR: return HR_NOT_FOUND;
    case EACCES: case EPERM: return HR_WIN32(5);
    case EEXIST: return HR_WIN32(183);
    case ENOTEMPTY: return HR_WIN32(145);
    default: return E_FAIL;
    }
}

static int is_lnk_name(const WCHAR *s, size_t n)
{
    return n >= 4 && s[n - 4] == '.' && towlower(s[n - 3]) == 'l' && towlower(s[n - 2]) == 'n' && towlower(s[n - 1]) == 'k';
}

/* Attributes of an existing host path, or an error. */
static HRESULT attributes_of(const char *host, const WCHAR *name, size_t len, uint32_t *out)
{
    struct stat st;
    if (stat(host, &st) != 0 && lstat(host, &st) != 0) return hr_from_errno(errno);
    uint32_t a;
    if (S_ISDIR(st.st_mode)) a = SFGAO_FILESYSANCESTOR | SFGAO_FILESYSTEM;
    else a = SFGAO_FILESYSTEM | (is_lnk_name(name, len) ? SFGAO_LINK : 0);
    if (len && name[0] == '.') a |= SFGAO_HIDDEN;
    if (strcmp(host, "/") != 0) a |= SFGAO_CANRENAME | SFGAO_CANDELETE;
    *out = a;
    return S_OK;
}

typedef struct { void *vtbl; volatile int ref; Parts parts; } Folder;
typedef struct { void *vtbl; volatile int ref; Parts parts; size_t pos; } EnumList;
typedef struct { void *vtbl; volatile int ref; } DataObjectStub;

static void *folder_vtbl[13];
static void *enum_vtbl[7];
static void *dataobject_vtbl[12];

static Folder *folder_new(const Parts *parts, size_t count)
{
    Folder *f = calloc(1, sizeof(Folder));
    if (!f) return NULL;
    f->vtbl = folder_vtbl;
    f->ref = 1;
    for (size_t i = 0; i < count; i++) parts_add(&f->parts, parts->names[i], parts->lens[i]);
    return f;
}

/* The folder's parts followed by those of a relative pidl. */
static void folder_join(Folder *f, const uint8_t *pidl, Parts *out)
{
    for (size_t i = 0; i < f->parts.count; i++) parts_add(out, f->parts.names[i], f->parts.lens[i]);
    parts_from_pidl(out, pidl);
}

static HRESULT unk_qi(void *self, const GUID *iid, void **ppv, const GUID *own)
{
    if (!ppv) return E_POINTER;
    if (guid_eq(iid, &IID_IUnknown) || guid_eq(iid, own)) {
        __atomic_add_fetch(&((Folder *)self)->ref, 1, __ATOMIC_SEQ_CST);
        *ppv = self;
        return S_OK;
    }
    *ppv = NULL;
    return E_NOINTERFACE;
}

static ULONG f_addref(Folder *f) { return __atomic_add_fetch(&f->ref, 1, __ATOMIC_SEQ_CST); }
static ULONG f_release(Folder *f)
{
    int r = __atomic_sub_fetch(&f->ref, 1, __ATOMIC_SEQ_CST);
    if (r == 0) { parts_free(&f->parts); free(f); }
    return r;
}
static HRESULT f_qi(Folder *f, const GUID *iid, void **ppv) { return unk_qi(f, iid, ppv, &IID_IShellFolder); }

static HRESULT f_parse(Folder *f, void *hwnd, void *pbc, const WCHAR *name, ULONG *eaten, uint8_t **ppidl, uint32_t *attrs)
{
    (void)hwnd; (void)pbc;
    if (!ppidl) return E_POINTER;
    *ppidl = NULL;
    if (!name) return E_INVALIDARG;
    Parts rel = {0}, full = {0};
    parts_from_path(&rel, name);
    for (size_t i = 0; i < f->parts.count; i++) parts_add(&full, f->parts.names[i], f->parts.lens[i]);
    for (size_t i = 0; i < rel.count; i++) parts_add(&full, rel.names[i], rel.lens[i]);
    char *host = parts_to_host(&full, full.count);
    uint32_t a = 0;
    HRESULT hr = rel.count ? attributes_of(host, rel.names[rel.count - 1], rel.lens[rel.count - 1], &a) : E_INVALIDARG;
    if (hr == S_OK) {
        *ppidl = pidl_from_parts(&rel, 0, rel.count);
        if (eaten) *eaten = (ULONG)w_len(name);
        if (attrs) *attrs &= a;
    }
    free(host);
    parts_free(&rel);
    parts_free(&full);
    return hr;
}

static int name_cmp(const WCHAR *a, size_t na, const WCHAR *b, size_t nb)
{
    for (size_t i = 0; i < na && i < nb; i++) {
        wint_t x = towlower(a[i]), y = towlower(b[i]);
        if (x != y) return x < y ? -1 : 1;
    }
    if (na != nb) return na < nb ? -1 : 1;
    return 0;
}

static int entry_cmp(const void *x, const void *y)
{
    const WCHAR *a = *(WCHAR *const *)x, *b = *(WCHAR *const *)y;
    return name_cmp(a, w_len(a), b, w_len(b));
}

static HRESULT f_enum(Folder *f, void *hwnd, int flags, EnumList **out)
{
    (void)hwnd;
    if (!out) return E_POINTER;
    *out = NULL;
    char *host = parts_to_host(&f->parts, f->parts.count);
    DIR *d = opendir(host);
    if (!d) { HRESULT hr = hr_from_errno(errno); free(host); return hr; }
    EnumList *e = calloc(1, sizeof(EnumList));
    e->vtbl = enum_vtbl;
    e->ref = 1;
    size_t hlen = strlen(host);
    struct dirent *de;
    WCHAR **names = NULL;
    size_t count = 0;
    while ((de = readdir(d)) != NULL) {
        if (!strcmp(de->d_name, ".") || !strcmp(de->d_name, "..")) continue;
        if (de->d_name[0] == '.' && !(flags & SHCONTF_INCLUDEHIDDEN)) continue;
        char *child = malloc(hlen + strlen(de->d_name) + 2);
        sprintf(child, "%s%s%s", host, hlen > 1 ? "/" : "", de->d_name);
        struct stat st;
        int isdir = stat(child, &st) == 0 && S_ISDIR(st.st_mode);
        free(child);
        if (isdir ? !(flags & SHCONTF_FOLDERS) : !(flags & SHCONTF_NONFOLDERS)) continue;
        names = realloc(names, (count + 1) * sizeof(WCHAR *));
        names[count++] = utf8_to_w(de->d_name, NULL);
    }
    closedir(d);
    free(host);
    qsort(names, count, sizeof(WCHAR *), entry_cmp);
    for (size_t i = 0; i < count; i++) { parts_add(&e->parts, names[i], w_len(names[i])); free(names[i]); }
    free(names);
    *out = e;
    return S_OK;
}

static HRESULT f_bind(Folder *f, const uint8_t *pidl, void *pbc, const GUID *iid, void **ppv)
{
    (void)pbc;
    if (!ppv) return E_POINTER;
    *ppv = NULL;
    if (!guid_eq(iid, &IID_IShellFolder) && !guid_eq(iid, &IID_IUnknown)) return E_NOINTERFACE;
    Parts full = {0};
    folder_join(f, pidl, &full);
    char *host = parts_to_host(&full, full.count);
    struct stat st;
    HRESULT hr = S_OK;
    if (stat(host, &st) != 0) hr = hr_from_errno(errno);
    else if (!S_ISDIR(st.st_mode)) hr = HR_WIN32(267);
    if (hr == S_OK) *ppv = folder_new(&full, full.count);
    free(host);
    parts_free(&full);
    return hr;
}

static HRESULT f_bind_storage(Folder *f, const uint8_t *pidl, void *pbc, const GUID *iid, void **ppv)
{
    (void)f; (void)pidl; (void)pbc; (void)iid;
    if (ppv) *ppv = NULL;
    return E_NOTIMPL;
}

/* Folders before files, then names without case, level by level. */
static HRESULT f_compare(Folder *f, intptr_t lparam, const uint8_t *a, const uint8_t *b)
{
    (void)lparam;
    Parts pa = {0}, pb = {0};
    folder_join(f, a, &pa);
    folder_join(f, b, &pb);
    int r = 0;
    size_t base = f->parts.count;
    for (size_t i = base; r == 0; i++) {
        int ea = i >= pa.count, eb = i >= pb.count;
        if (ea || eb) { r = ea && eb ? 0 : ea ? -1 : 1; break; }
        if (!name_cmp(pa.names[i], pa.lens[i], pb.names[i], pb.lens[i])) continue;
        char *ha = parts_to_host(&pa, i + 1), *hb = parts_to_host(&pb, i + 1);
        struct stat sa, sb;
        int da = stat(ha, &sa) == 0 && S_ISDIR(sa.st_mode), db = stat(hb, &sb) == 0 && S_ISDIR(sb.st_mode);
        free(ha); free(hb);
        r = da != db ? (da ? -1 : 1) : name_cmp(pa.names[i], pa.lens[i], pb.names[i], pb.lens[i]);
    }
    parts_free(&pa);
    parts_free(&pb);
    return r < 0 ? 0x0000FFFF : r > 0 ? 1 : 0;
}

static HRESULT f_create_view(Folder *f, void *hwnd, const GUID *iid, void **ppv)
{
    (void)f; (void)hwnd; (void)iid;
    if (ppv) *ppv = NULL;
    return E_NOTIMPL;
}

static HRESULT f_attributes(Folder *f, uint32_t cidl, const uint8_t **apidl, uint32_t *inout)
{
    if (!inout) return E_POINTER;
    uint32_t all = 0xFFFFFFFFu;
    for (uint32_t i = 0; i < cidl || (cidl == 0 && i == 0); i++) {
        Parts full = {0};
        folder_join(f, cidl ? apidl[i] : NULL, &full);
        char *host = parts_to_host(&full, full.count);
        uint32_t a = 0;
        HRESULT hr = full.count ? attributes_of(host, full.names[full.count - 1], full.lens[full.count - 1], &a)
                                : attributes_of(host, NULL, 0, &a);
        free(host);
        parts_free(&full);
        if (hr != S_OK) return hr;
        all &= a;
    }
    *inout &= all;
    return S_OK;
}

static HRESULT f_ui_object(Folder *f, void *hwnd, uint32_t cidl, const uint8_t **apidl, const GUID *iid, uint32_t *reserved, void **ppv)
{
    (void)f; (void)hwnd; (void)cidl; (void)apidl; (void)reserved;
    if (!ppv) return E_POINTER;
    *ppv = NULL;
    if (!guid_eq(iid, &IID_IDataObject)) return E_NOINTERFACE;
    DataObjectStub *d = calloc(1, sizeof(DataObjectStub));
    d->vtbl = dataobject_vtbl;
    d->ref = 1;
    *ppv = d;
    return S_OK;
}

/* Writes a STRRET of type WSTR: the type at +0, a malloc'd string at +8. */
static void strret_set(uint8_t *strret, WCHAR *s)
{
    wr32(strret, 0);
    memcpy(strret + 8, &s, sizeof(s));
}

static HRESULT f_display_name(Folder *f, const uint8_t *pidl, uint32_t flags, uint8_t *strret)
{
    if (!strret) return E_POINTER;
    Parts full = {0}, rel = {0};
    folder_join(f, pidl, &full);
    parts_from_pidl(&rel, pidl);
    WCHAR *name;
    if (full.count == 0)
        name = w_dup((flags & SHGDN_FORPARSING) ? (const WCHAR *)u"\\" : (const WCHAR *)u"/");
    else if ((flags & SHGDN_FORPARSING) && !(flags & SHGDN_INFOLDER))
        name = parts_to_wpath(&full, full.count, '\\', 1);
    else if ((flags & SHGDN_FORPARSING) && rel.count > 1)
        name = parts_to_wpath(&rel, rel.count, '\\', 0);
    else
        name = w_dup(full.names[full.count - 1]);
    parts_free(&full);
    parts_free(&rel);
    strret_set(strret, name);
    return S_OK;
}

static HRESULT f_set_name(Folder *f, void *hwnd, const uint8_t *pidl, const WCHAR *name, uint32_t flags, uint8_t **out)
{
    (void)hwnd; (void)flags;
    if (out) *out = NULL;
    if (!name || !w_len(name)) return E_INVALIDARG;
    for (const WCHAR *c = name; *c; c++) if (*c == '/' || *c == '\\') return HR_WIN32(123);
    Parts from = {0}, to = {0};
    folder_join(f, pidl, &from);
    if (from.count == 0) { parts_free(&from); return E_INVALIDARG; }
    for (size_t i = 0; i + 1 < from.count; i++) parts_add(&to, from.names[i], from.lens[i]);
    parts_add(&to, name, w_len(name));
    char *hf = parts_to_host(&from, from.count), *ht = parts_to_host(&to, to.count);
    HRESULT hr = S_OK;
    struct stat st;
    if (strcmp(hf, ht) != 0 && lstat(ht, &st) == 0) hr = HR_WIN32(183);
    else if (rename(hf, ht) != 0) hr = hr_from_errno(errno);
    if (hr == S_OK && out) *out = pidl_from_parts(&to, to.count - 1, to.count);
    free(hf); free(ht);
    parts_free(&from);
    parts_free(&to);
    return hr;
}

static void *folder_vtbl[13] = {
    f_qi, f_addref, f_release, f_parse, f_enum, f_bind, f_bind_storage, f_compare, f_create_view,
    f_attributes, f_ui_object, f_display_name, f_set_name,
};

static HRESULT e_qi(EnumList *e, const GUID *iid, void **ppv) { return unk_qi(e, iid, ppv, &IID_IEnumIDList); }
static ULONG e_addref(EnumList *e) { return __atomic_add_fetch(&e->ref, 1, __ATOMIC_SEQ_CST); }
static ULONG e_release(EnumList *e)
{
    int r = __atomic_sub_fetch(&e->ref, 1, __ATOMIC_SEQ_CST);
    if (r == 0) { parts_free(&e->parts); free(e); }
    return r;
}
static HRESULT e_next(EnumList *e, ULONG celt, uint8_t **rgelt, ULONG *fetched)
{
    ULONG n = 0;
    while (n < celt && e->pos < e->parts.count) {
        rgelt[n++] = pidl_from_parts(&e->parts, e->pos, e->pos + 1);
        e->pos++;
    }
    if (fetched) *fetched = n;
    return n == celt ? S_OK : S_FALSE;
}
static HRESULT e_skip(EnumList *e, ULONG celt)
{
    e->pos += celt;
    if (e->pos > e->parts.count) { e->pos = e->parts.count; return S_FALSE; }
    return S_OK;
}
static HRESULT e_reset(EnumList *e) { e->pos = 0; return S_OK; }
static HRESULT e_clone(EnumList *e, void **ppv) { (void)e; if (ppv) *ppv = NULL; return E_NOTIMPL; }
static void *enum_vtbl[7] = { e_qi, e_addref, e_release, e_next, e_skip, e_reset, e_clone };

/* IDataObject: every method answers E_NOTIMPL (WINAPI.md 4). */
static HRESULT d_qi(DataObjectStub *d, const GUID *iid, void **ppv) { return unk_qi(d, iid, ppv, &IID_IDataObject); }
static ULONG d_addref(DataObjectStub *d) { return __atomic_add_fetch(&d->ref, 1, __ATOMIC_SEQ_CST); }
static ULONG d_release(DataObjectStub *d)
{
    int r = __atomic_sub_fetch(&d->ref, 1, __ATOMIC_SEQ_CST);
    if (r == 0) free(d);
    return r;
}
static HRESULT d_notimpl(void) { return E_NOTIMPL; }
static void *dataobject_vtbl[12] = {
    d_qi, d_addref, d_release, d_notimpl, d_notimpl, d_notimpl, d_notimpl, d_notimpl, d_notimpl,
    d_notimpl, d_notimpl, d_notimpl,
};

/* ---------------------------------------------------------------- shell32 exports */

static HRESULT pidl_from_host(const char *host, uint8_t **out)
{
    size_t n;
    WCHAR *w = utf8_to_w(host, &n);
    Parts p = {0};
    parts_from_path(&p, w);
    free(w);
    *out = pidl_from_parts(&p, 0, p.count);
    parts_free(&p);
    return S_OK;
}

EXPORT HRESULT SHGetFolderLocation(void *hwnd, int csidl, void *token, uint32_t reserved, uint8_t **out)
{
    (void)hwnd; (void)token; (void)reserved;
    if (!out) return E_POINTER;
    *out = NULL;
    const char *home = getenv("HOME");
    char path[4096];
    struct stat st;
    switch (csidl) {
    case 0x00: /* DESKTOP */
    case 0x01: /* INTERNET: the desktop's own namespace here */
        return pidl_from_host("/", out);
    case 0x05: /* PERSONAL */
        if (!home) return HR_NOT_FOUND;
        snprintf(path, sizeof path, "%s", home);
        break;
    case 0x0B: /* STARTMENU */
        if (!home) return HR_NOT_FOUND;
        snprintf(path, sizeof path, "%s/.local/share/applications", home);
        break;
    default:
        return E_INVALIDARG;
    }
    if (stat(path, &st) != 0 || !S_ISDIR(st.st_mode)) return HR_NOT_FOUND;
    return pidl_from_host(path, out);
}

EXPORT int SHGetPathFromIDListW(const uint8_t *pidl, WCHAR *buf)
{
    if (!pidl || !buf) return 0;
    Parts p = {0};
    parts_from_pidl(&p, pidl);
    WCHAR *w = parts_to_wpath(&p, p.count, '\\', 1);
    parts_free(&p);
    w_copy_to(buf, 260, w);
    int ok = w_len(w) < 260;
    free(w);
    return ok;
}

EXPORT HRESULT SHParseDisplayName(const WCHAR *name, void *pbc, uint8_t **out, uint32_t in, uint32_t *attrs)
{
    (void)pbc;
    if (!out) return E_POINTER;
    *out = NULL;
    if (attrs) *attrs = 0;
    if (!name || (name[0] != '\\' && name[0] != '/')) return HR_NOT_FOUND;
    Parts p = {0};
    parts_from_path(&p, name);
    char *host = parts_to_host(&p, p.count);
    uint32_t a = 0;
    HRESULT hr = p.count ? attributes_of(host, p.names[p.count - 1], p.lens[p.count - 1], &a) : attributes_of(host, NULL, 0, &a);
    if (hr == S_OK) {
        *out = pidl_from_parts(&p, 0, p.count);
        if (attrs) *attrs = a & in;
    }
    free(host);
    parts_free(&p);
    return hr;
}

EXPORT HRESULT SHGetDesktopFolder(void **out)
{
    if (!out) return E_POINTER;
    Parts none = {0};
    *out = folder_new(&none, 0);
    return *out ? S_OK : E_OUTOFMEMORY;
}

EXPORT HRESULT SHBindToParent(uint8_t *pidl, const GUID *iid, void **out, uint8_t **last)
{
    if (!out) return E_POINTER;
    *out = NULL;
    if (!pidl) return E_INVALIDARG;
    if (!guid_eq(iid, &IID_IShellFolder) && !guid_eq(iid, &IID_IUnknown)) return E_NOINTERFACE;
    Parts p = {0};
    parts_from_pidl(&p, pidl);
    size_t parent = p.count ? p.count - 1 : 0;
    *out = folder_new(&p, parent);
    parts_free(&p);
    if (last) *last = rd16(pidl) ? ILFindLastID(pidl) : pidl;
    return *out ? S_OK : E_OUTOFMEMORY;
}

/* Both overloads (pidl or path) land here; only iIcon is read by the program (WINAPI.md 4). */
EXPORT uintptr_t SHGetFileInfo(const void *pidl_or_path, uint32_t attr, uint8_t *info, uint32_t cb, uint32_t flags)
{
    (void)attr;
    if (!pidl_or_path && (flags & 0x4000)) return 1;
    if (!info || cb < 16) return 0;
    memset(info, 0, 16);
    return 1;
}

EXPORT int SHGetIconOverlayIndexW(const WCHAR *path, int index) { (void)path; (void)index; return -1; }

/* libgdiplus: an HICON under Mono is a GpImage*, so a blank bitmap serves as the icon. */
extern int GdiplusStartup(uintptr_t *token, const void *input, void *output);
extern int GdipCreateBitmapFromScan0(int w, int h, int stride, int format, void *scan0, void **bitmap);
extern int GdipDisposeImage(void *image);
static pthread_once_t gdiplus_once = PTHREAD_ONCE_INIT;
static void gdiplus_start(void)
{
    struct { uint32_t version; void *callback; int suppress_bg; int suppress_codecs; } in = {1, NULL, 0, 0};
    uintptr_t token;
    GdiplusStartup(&token, &in, NULL);
}

EXPORT void *ExtractAssociatedIconW(void *hinst, WCHAR *path, uint16_t *index)
{
    (void)hinst; (void)path;
    if (index) *index = 0;
    pthread_once(&gdiplus_once, gdiplus_start);
    void *bitmap = NULL;
    if (GdipCreateBitmapFromScan0(32, 32, 0, 0x26200A, NULL, &bitmap) != 0) return NULL;
    return bitmap;
}

static int remove_tree(const char *path)
{
    struct stat st;
    if (lstat(path, &st) != 0) return -1;
    if (S_ISDIR(st.st_mode)) {
        DIR *d = opendir(path);
        if (!d) return -1;
        struct dirent *de;
        while ((de = readdir(d)) != NULL) {
            if (!strcmp(de->d_name, ".") || !strcmp(de->d_name, "..")) continue;
            char *child = malloc(strlen(path) + strlen(de->d_name) + 2);
            sprintf(child, "%s/%s", path, de->d_name);
            int r = remove_tree(child);
            free(child);
            if (r != 0) { closedir(d); return -1; }
        }
        closedir(d);
        return rmdir(path);
    }
    return unlink(path);
}

/* Creates the folder and its missing parents. */
static void make_dirs(char *path)
{
    for (char *p = path + 1; *p; p++)
        if (*p == '/') { *p = 0; mkdir(path, 0700); *p = '/'; }
    mkdir(path, 0700);
}

/* Moves the item to this machine's trash, the freedesktop layout: $XDG_DATA_HOME (else
 * ~/.local/share)/Trash/files/NAME, with info/NAME.trashinfo; NAME.2, NAME.3... when taken. */
static int to_trash(const char *src)
{
    const char *data = getenv("XDG_DATA_HOME"), *home = getenv("HOME"), *name = strrchr(src, '/') + 1;
    char trash[4096], dst[4500], info[4500], free_name[300];
    if (data && *data) snprintf(trash, sizeof trash, "%s/Trash", data);
    else snprintf(trash, sizeof trash, "%s/.local/share/Trash", home ? home : "");
    snprintf(dst, sizeof dst, "%s/files", trash);
    make_dirs(dst);
    snprintf(info, sizeof info, "%s/info", trash);
    make_dirs(info);
    int fd = -1;
    struct stat st;
    for (int n = 1; fd < 0; n++) {
        snprintf(free_name, sizeof free_name, n == 1 ? "%s" : "%s.%d", name, n);
        snprintf(dst, sizeof dst, "%s/files/%s", trash, free_name);
        snprintf(info, sizeof info, "%s/info/%s.trashinfo", trash, free_name);
        if (lstat(dst, &st) == 0) continue;
        fd = open(info, O_WRONLY | O_CREAT | O_EXCL, 0600);
        if (fd < 0 && errno != EEXIST) return -1;
    }
    FILE *f = fdopen(fd, "w");
    fputs("[Trash Info]\nPath=", f);
    for (const unsigned char *c = (const unsigned char *)src; *c; c++)
        if (isalnum(*c) || strchr("/-._~", *c)) fputc(*c, f); else fprintf(f, "%%%02X", *c);
    char date[32];
    time_t now = time(NULL);
    strftime(date, sizeof date, "%Y-%m-%dT%H:%M:%S", localtime(&now));
    fprintf(f, "\nDeletionDate=%s\n", date);
    fclose(f);
    if (rename(src, dst) == 0) return 0;
    unlink(info);
    return -1;
}

/* The host path of one entry of a double-NUL list; *next moves past it. */
static char *op_path(const WCHAR **next)
{
    const WCHAR *s = *next;
    if (!s || !*s) return NULL;
    *next = s + w_len(s) + 1;
    Parts p = {0};
    parts_from_path(&p, s);
    char *host = parts_to_host(&p, p.count);
    parts_free(&p);
    return host;
}

/* SHFILEOPSTRUCTW on x64: hwnd@0, wFunc@8, pFrom@16, pTo@24, fFlags@32. */
EXPORT int SHFileOperationW(uint8_t *op)
{
    uint32_t func = rd32(op + 8);
    const WCHAR *from;
    memcpy(&from, op + 16, sizeof(from));
    int failed = 0;
    char *src;
    while ((src = op_path(&from)) != NULL) {
        if (func == 3) { /* FO_DELETE; FOF_ALLOWUNDO (0x40) sends the item to the trash */
            failed |= ((rd16(op + 32) & 0x40) ? to_trash(src) : remove_tree(src)) != 0;
        } else {
            failed = 1; /* only Delete is offered: no item reports CANCOPY or CANMOVE (WINAPI.md 4) */
        }
        free(src);
    }
    return failed;
}

/* ---------------------------------------------------------------- shlwapi */

EXPORT HRESULT StrRetToBufW(uint8_t *strret, const void *pidl, WCHAR *buf, uint32_t cch)
{
    (void)pidl;
    if (!strret || !buf) return E_INVALIDARG;
    if (rd32(strret) != 0) return E_INVALIDARG;
    WCHAR *s;
    memcpy(&s, strret + 8, sizeof(s));
    w_copy_to(buf, cch, s);
    free(s);
    memset(strret + 8, 0, sizeof(s));
    return S_OK;
}

/* Digits compare by value, the rest by character without case. */
EXPORT int StrCmpLogicalW(const WCHAR *a, const WCHAR *b)
{
    if (!a || !b) return a == b ? 0 : a ? 1 : -1;
    while (*a && *b) {
        if (iswdigit(*a) && iswdigit(*b)) {
            while (*a == '0') a++;
            while (*b == '0') b++;
            const WCHAR *sa = a, *sb = b;
            while (iswdigit(*a)) a++;
            while (iswdigit(*b)) b++;
            size_t na = a - sa, nb = b - sb;
            if (na != nb) return na < nb ? -1 : 1;
            for (size_t i = 0; i < na; i++) if (sa[i] != sb[i]) return sa[i] < sb[i] ? -1 : 1;
            continue;
        }
        wint_t x = towlower(*a), y = towlower(*b);
        if (x != y) return x < y ? -1 : 1;
        a++; b++;
    }
    return *a ? 1 : *b ? -1 : 0;
}

/* ---------------------------------------------------------------- shell link */

#define LNK_HEADER 0x4C
#define F_IDLIST 0x1u
#define F_LINKINFO 0x2u
#define F_NAME 0x4u
#define F_RELPATH 0x8u
#define F_WORKDIR 0x10u
#define F_ARGS 0x20u
#define F_ICON 0x40u
#define F_UNICODE 0x80u
#define F_EXPSTRING 0x200u
#define F_LINKINFO_MASK (F_IDLIST | F_LINKINFO | F_EXPSTRING)

typedef struct {
    void *vtbl;            /* IShellLinkW */
    void *persist_vtbl;    /* IPersistFile, a second vtable on the same object */
    volatile int ref;
    pthread_mutex_t lock;
    uint8_t header[LNK_HEADER];
    int has_header;
    uint8_t *idlist; uint32_t idlist_size;     /* as read, kept while the target is unchanged */
    uint8_t *linkinfo; uint32_t linkinfo_size;
    WCHAR *target;                             /* the target path */
    WCHAR *str[5];                             /* name, relative path, working dir, args, icon */
    uint8_t *extra; uint32_t extra_size;       /* extra data blocks, without the terminal block */
    int target_changed;
} Link;

static void *link_vtbl[21];
static void *persist_vtbl[9];

static Link *link_of_persist(void *p) { return (Link *)((uint8_t *)p - offsetof(Link, persist_vtbl)); }

static void link_clear(Link *l)
{
    free(l->idlist); l->idlist = NULL; l->idlist_size = 0;
    free(l->linkinfo); l->linkinfo = NULL; l->linkinfo_size = 0;
    free(l->target); l->target = w_dup(NULL);
    for (int i = 0; i < 5; i++) { free(l->str[i]); l->str[i] = NULL; }
    free(l->extra); l->extra = NULL; l->extra_size = 0;
    l->has_header = 0;
    l->target_changed = 0;
}

static Link *link_new(void)
{
    Link *l = calloc(1, sizeof(Link));
    if (!l) return NULL;
    l->vtbl = link_vtbl;
    l->persist_vtbl = persist_vtbl;
    l->ref = 1;
    pthread_mutex_init(&l->lock, NULL);
    l->target = w_dup(NULL);
    return l;
}

static HRESULT link_qi(Link *l, const GUID *iid, void **ppv)
{
    if (!ppv) return E_POINTER;
    if (guid_eq(iid, &IID_IUnknown) || guid_eq(iid, &IID_IShellLinkW)) *ppv = l;
    else if (guid_eq(iid, &IID_IPersistFile) || guid_eq(iid, &IID_IPersist)) *ppv = &l->persist_vtbl;
    else { *ppv = NULL; return E_NOINTERFACE; }
    __atomic_add_fetch(&l->ref, 1, __ATOMIC_SEQ_CST);
    return S_OK;
}
static ULONG link_addref(Link *l) { return __atomic_add_fetch(&l->ref, 1, __ATOMIC_SEQ_CST); }
static ULONG link_release(Link *l)
{
    int r = __atomic_sub_fetch(&l->ref, 1, __ATOMIC_SEQ_CST);
    if (r == 0) { link_clear(l); free(l->target); pthread_mutex_destroy(&l->lock); free(l); }
    return r;
}

static HRESULT link_get_path(Link *l, WCHAR *buf, int cch, void *finddata, uint32_t flags)
{
    (void)finddata; (void)flags;
    pthread_mutex_lock(&l->lock);
    w_copy_to(buf, cch > 0 ? (size_t)cch : 0, l->target);
    HRESULT hr = w_len(l->target) ? S_OK : S_FALSE;
    pthread_mutex_unlock(&l->lock);
    return hr;
}

/* The ID list of the stored target path; a path that is not rooted at '\' has none. */
static HRESULT link_get_idlist(Link *l, uint8_t **out)
{
    if (!out) return E_POINTER;
    pthread_mutex_lock(&l->lock);
    *out = NULL;
    HRESULT hr = S_FALSE;
    if (l->target[0] == '\\') {
        Parts p = {0};
        parts_from_path(&p, l->target);
        *out = pidl_from_parts(&p, 0, p.count);
        parts_free(&p);
        hr = S_OK;
    }
    pthread_mutex_unlock(&l->lock);
    return hr;
}

static void link_set_target(Link *l, WCHAR *target)
{
    if (w_len(target) != w_len(l->target) || memcmp(target, l->target, w_len(target) * 2) != 0) l->target_changed = 1;
    free(l->target);
    l->target = target;
}

static HRESULT link_set_idlist(Link *l, const uint8_t *pidl)
{
    pthread_mutex_lock(&l->lock);
    WCHAR *target;
    if (pidl) {
        Parts p = {0};
        parts_from_pidl(&p, pidl);
        target = parts_to_wpath(&p, p.count, '\\', 1);
        parts_free(&p);
    } else {
        target = w_dup(NULL);
    }
    link_set_target(l, target);
    pthread_mutex_unlock(&l->lock);
    return S_OK;
}

static HRESULT link_set_path(Link *l, const WCHAR *path)
{
    pthread_mutex_lock(&l->lock);
    link_set_target(l, w_dup(path));
    pthread_mutex_unlock(&l->lock);
    return S_OK;
}

static HRESULT link_get_str(Link *l, int i, WCHAR *buf, int cch)
{
    pthread_mutex_lock(&l->lock);
    w_copy_to(buf, cch > 0 ? (size_t)cch : 0, l->str[i] ? l->str[i] : (const WCHAR *)u"");
    pthread_mutex_unlock(&l->lock);
    return S_OK;
}

static HRESULT link_set_str(Link *l, int i, const WCHAR *s)
{
    pthread_mutex_lock(&l->lock);
    free(l->str[i]);
    l->str[i] = s && *s ? w_dup(s) : NULL;
    pthread_mutex_unlock(&l->lock);
    return S_OK;
}

static HRESULT link_get_description(Link *l, WCHAR *buf, int cch) { return link_get_str(l, 0, buf, cch); }
static HRESULT link_set_description(Link *l, const WCHAR *s) { return link_set_str(l, 0, s); }
static HRESULT link_get_workdir(Link *l, WCHAR *buf, int cch) { return link_get_str(l, 2, buf, cch); }
static HRESULT link_set_workdir(Link *l, const WCHAR *s) { return link_set_str(l, 2, s); }
static HRESULT link_notimpl(void) { return E_NOTIMPL; }

static void *link_vtbl[21] = {
    link_qi, link_addref, link_release,
    link_get_path, link_get_idlist, link_set_idlist, link_get_description, link_set_description,
    link_get_workdir, link_set_workdir,
    link_notimpl, link_notimpl,  /* Get/SetArguments */
    link_notimpl, link_notimpl,  /* Get/SetHotkey */
    link_notimpl, link_notimpl,  /* Get/SetShowCmd */
    link_notimpl, link_notimpl,  /* Get/SetIconLocation */
    link_notimpl,                /* SetRelativePath */
    link_notimpl,                /* Resolve */
    link_set_path,
};

/* Reads a NUL-terminated string of the LinkInfo (ANSI or UTF-16) at off. */
static WCHAR *linkinfo_str(const uint8_t *li, uint32_t size, uint32_t off, int wide)
{
    if (off == 0 || off >= size) return w_dup(NULL);
    if (wide) {
        size_t n = 0;
        while (off + 2 * n + 1 < size && rd16(li + off + 2 * n)) n++;
        WCHAR *r = malloc((n + 1) * 2);
        for (size_t i = 0; i < n; i++) r[i] = rd16(li + off + 2 * i);
        r[n] = 0;
        return r;
    }
    size_t n = 0;
    while (off + n < size && li[off + n]) n++;
    WCHAR *r = malloc((n + 1) * 2);
    for (size_t i = 0; i < n; i++) r[i] = li[off + i];
    r[n] = 0;
    return r;
}

static WCHAR *w_cat(const WCHAR *a, const WCHAR *sep, const WCHAR *b)
{
    size_t na = w_len(a), ns = w_len(sep), nb = w_len(b);
    WCHAR *r = malloc((na + ns + nb + 1) * 2);
    memcpy(r, a, na * 2);
    memcpy(r + na, sep, ns * 2);
    memcpy(r + na + ns, b, nb * 2);
    r[na + ns + nb] = 0;
    return r;
}

/* The target path from the LinkInfo: local base path + common path suffix, or the network
 * share name + suffix. */
static WCHAR *linkinfo_target(const uint8_t *li, uint32_t size)
{
    if (size < 0x1C) return w_dup(NULL);
    uint32_t hsize = rd32(li + 4), flags = rd32(li + 8);
    int unicode = hsize >= 0x24;
    WCHAR *base = NULL, *suffix;
    if (unicode && rd32(li + 0x20)) suffix = linkinfo_str(li, size, rd32(li + 0x20), 1);
    else suffix = linkinfo_str(li, size, rd32(li + 0x18), 0);
    if (flags & 1) {
        if (unicode && rd32(li + 0x1C)) base = linkinfo_str(li, size, rd32(li + 0x1C), 1);
        else base = linkinfo_str(li, size, rd32(li + 0x10), 0);
    } else if ((flags & 2) && rd32(li + 0x14) + 0x14 <= size) {
        uint32_t cnrl = rd32(li + 0x14);
        uint32_t net = rd32(li + cnrl + 8);
        WCHAR *share = linkinfo_str(li + cnrl, size - cnrl, net, 0);
        base = w_cat(share, w_len(suffix) ? (const WCHAR *)u"\\" : (const WCHAR *)u"", (const WCHAR *)u"");
        free(share);
    } else {
        base = w_dup(NULL);
    }
    WCHAR *r = w_cat(base, (const WCHAR *)u"", suffix);
    free(base);
    free(suffix);
    return r;
}

static HRESULT link_parse(Link *l, const uint8_t *d, size_t n)
{
    if (n < LNK_HEADER || rd32(d) != LNK_HEADER || memcmp(d + 4, &CLSID_ShellLink, 16) != 0) return E_FAIL;
    memcpy(l->header, d, LNK_HEADER);
    l->has_header = 1;
    uint32_t flags = rd32(d + 0x14);
    size_t pos = LNK_HEADER;
    if (flags & F_IDLIST) {
        if (pos + 2 > n) return E_FAIL;
        uint32_t size = rd16(d + pos);
        if (pos + 2 + size > n) return E_FAIL;
        l->idlist = malloc(size + 1);
        memcpy(l->idlist, d + pos + 2, size);
        l->idlist_size = size;
        pos += 2 + size;
    }
    if (flags & F_LINKINFO) {
        if (pos + 4 > n) return E_FAIL;
        uint32_t size = rd32(d + pos);
        if (size < 4 || pos + size > n) return E_FAIL;
        l->linkinfo = malloc(size);
        memcpy(l->linkinfo, d + pos, size);
        l->linkinfo_size = size;
        free(l->target);
        l->target = linkinfo_target(l->linkinfo, size);
        pos += size;
    }
    static const uint32_t bits[5] = {F_NAME, F_RELPATH, F_WORKDIR, F_ARGS, F_ICON};
    int wide = (flags & F_UNICODE) != 0;
    for (int i = 0; i < 5; i++) {
        if (!(flags & bits[i])) continue;
        if (pos + 2 > n) return E_FAIL;
        uint32_t count = rd16(d + pos);
        pos += 2;
        uint32_t bytes = count * (wide ? 2 : 1);
        if (pos + bytes > n) return E_FAIL;
        WCHAR *s = malloc((count + 1) * 2);
        for (uint32_t k = 0; k < count; k++) s[k] = wide ? rd16(d + pos + 2 * k) : d[pos + k];
        s[count] = 0;
        l->str[i] = s;
        pos += bytes;
    }
    size_t start = pos;
    while (pos + 4 <= n) {
        uint32_t size = rd32(d + pos);
        if (size < 4 || pos + size > n) break;
        pos += size;
    }
    l->extra_size = (uint32_t)(pos - start);
    l->extra = malloc(l->extra_size + 1);
    memcpy(l->extra, d + start, l->extra_size);
    return S_OK;
}

static char *host_of(const WCHAR *path)
{
    Parts p = {0};
    parts_from_path(&p, path);
    char *host = parts_to_host(&p, p.count);
    parts_free(&p);
    return host;
}

static HRESULT pf_qi(void *p, const GUID *iid, void **ppv) { return link_qi(link_of_persist(p), iid, ppv); }
static ULONG pf_addref(void *p) { return link_addref(link_of_persist(p)); }
static ULONG pf_release(void *p) { return link_release(link_of_persist(p)); }
static HRESULT pf_get_class(void *p, GUID *clsid) { (void)p; if (!clsid) return E_POINTER; *clsid = CLSID_ShellLink; return S_OK; }

static HRESULT pf_load(void *p, const WCHAR *path, uint32_t mode)
{
    (void)mode;
    Link *l = link_of_persist(p);
    if (!path) return E_INVALIDARG;
    char *host = host_of(path);
    FILE *fp = fopen(host, "rb");
    free(host);
    if (!fp) return hr_from_errno(errno);
    uint8_t *data = NULL;
    size_t n = 0, cap = 0, got;
    do {
        if (n + 65536 > cap) { cap = (n + 65536) * 2; data = realloc(data, cap); }
        got = fread(data + n, 1, cap - n, fp);
        n += got;
    } while (got > 0);
    fclose(fp);
    pthread_mutex_lock(&l->lock);
    link_clear(l);
    HRESULT hr = link_parse(l, data, n);
    if (hr != S_OK) link_clear(l);
    pthread_mutex_unlock(&l->lock);
    free(data);
    return hr;
}

typedef struct { uint8_t *d; size_t n, cap; } Buf;
static void buf_put(Buf *b, const void *src, size_t n)
{
    if (b->n + n > b->cap) { b->cap = (b->n + n) * 2 + 256; b->d = realloc(b->d, b->cap); }
    memcpy(b->d + b->n, src, n);
    b->n += n;
}
static void buf_u16(Buf *b, uint16_t v) { uint8_t t[2]; wr16(t, v); buf_put(b, t, 2); }
static void buf_u32(Buf *b, uint32_t v) { uint8_t t[4]; wr32(t, v); buf_put(b, t, 4); }

/* A LinkInfo with a VolumeID and the local base path, in ANSI ('?' for what ANSI lacks) and in
 * UTF-16. */
static void linkinfo_build(Buf *out, const WCHAR *target)
{
    size_t n = w_len(target);
    const uint32_t hsize = 0x24, volsize = 0x11;
    uint32_t volume = hsize, base = volume + volsize, suffix = base + (uint32_t)n + 1;
    uint32_t base_w = suffix + 1, suffix_w = base_w + (uint32_t)(n + 1) * 2;
    uint32_t total = suffix_w + 2;
    buf_u32(out, total);
    buf_u32(out, hsize);
    buf_u32(out, 1);        /* VolumeIDAndLocalBasePath */
    buf_u32(out, volume);
    buf_u32(out, base);
    buf_u32(out, 0);        /* no CommonNetworkRelativeLink */
    buf_u32(out, suffix);
    buf_u32(out, base_w);
    buf_u32(out, suffix_w);
    buf_u32(out, volsize);
    buf_u32(out, 3);        /* DRIVE_FIXED */
    buf_u32(out, 0);        /* serial number */
    buf_u32(out, 0x10);     /* label offset */
    buf_put(out, "", 1);
    for (size_t i = 0; i < n; i++) { uint8_t c = target[i] < 0x80 ? (uint8_t)target[i] : '?'; buf_put(out, &c, 1); }
    buf_put(out, "\0\0", 2); /* base NUL, empty suffix */
    for (size_t i = 0; i <= n; i++) buf_u16(out, target[i]);
    buf_u16(out, 0);
}

/* Extra data blocks that describe the old target, dropped when the target changes. */
static int extra_describes_target(uint32_t sig)
{
    return sig == 0xA0000001 || sig == 0xA0000003 || sig == 0xA0000005 || sig == 0xA000000B || sig == 0xA000000C;
}

static HRESULT pf_save(void *p, const WCHAR *path, int remember)
{
    (void)remember;
    Link *l = link_of_persist(p);
    if (!path) return E_INVALIDARG;
    pthread_mutex_lock(&l->lock);
    uint8_t header[LNK_HEADER];
    if (l->has_header) {
        memcpy(header, l->header, LNK_HEADER);
    } else {
        memset(header, 0, LNK_HEADER);
        wr32(header, LNK_HEADER);
        memcpy(header + 4, &CLSID_ShellLink, 16);
        wr32(header + 0x3C, 1); /* SW_SHOWNORMAL */
    }
    uint32_t flags = rd32(header + 0x14);
    int keep_target = !l->target_changed && l->has_header;
    if (!keep_target) flags &= ~F_LINKINFO_MASK;
    flags |= F_UNICODE;
    static const uint32_t bits[5] = {F_NAME, F_RELPATH, F_WORKDIR, F_ARGS, F_ICON};
    for (int i = 0; i < 5; i++) flags = l->str[i] ? flags | bits[i] : flags & ~bits[i];
    Buf out = {0}, li = {0};
    if (!keep_target && w_len(l->target)) { linkinfo_build(&li, l->target); flags |= F_LINKINFO; }
    wr32(header + 0x14, flags);
    buf_put(&out, header, LNK_HEADER);
    if (keep_target && (flags & F_IDLIST)) { buf_u16(&out, (uint16_t)l->idlist_size); buf_put(&out, l->idlist, l->idlist_size); }
    if (keep_target && (flags & F_LINKINFO)) buf_put(&out, l->linkinfo, l->linkinfo_size);
    if (!keep_target && li.n) buf_put(&out, li.d, li.n);
    for (int i = 0; i < 5; i++) {
        if (!l->str[i]) continue;
        size_t n = w_len(l->str[i]);
        buf_u16(&out, (uint16_t)n);
        for (size_t k = 0; k < n; k++) buf_u16(&out, l->str[i][k]);
    }
    for (uint32_t pos = 0; pos + 8 <= l->extra_size;) {
        uint32_t size = rd32(l->extra + pos), sig = rd32(l->extra + pos + 4);
        if (keep_target || !extra_describes_target(sig)) buf_put(&out, l->extra + pos, size);
        pos += size;
    }
    buf_u32(&out, 0);
    pthread_mutex_unlock(&l->lock);
    char *host = host_of(path);
    HRESULT hr = S_OK;
    FILE *fp = fopen(host, "wb");
    if (!fp) hr = hr_from_errno(errno);
    else {
        if (fwrite(out.d, 1, out.n, fp) != out.n) hr = E_FAIL;
        if (fclose(fp) != 0) hr = E_FAIL;
    }
    free(host);
    free(out.d);
    free(li.d);
    return hr;
}

static HRESULT pf_save_completed(void *p, const WCHAR *path) { (void)p; (void)path; return S_OK; }
static HRESULT pf_notimpl(void) { return E_NOTIMPL; }
static void *persist_vtbl[9] = {
    pf_qi, pf_addref, pf_release, pf_get_class, pf_notimpl, pf_load, pf_save, pf_save_completed, pf_notimpl,
};

/* ---------------------------------------------------------------- ole32 */

EXPORT HRESULT CoCreateInstance(const GUID *clsid, void *outer, uint32_t ctx, const GUID *iid, void **ppv)
{
    (void)ctx;
    if (!ppv) return E_POINTER;
    *ppv = NULL;
    if (outer) return 0x80040110; /* CLASS_E_NOAGGREGATION */
    if (!guid_eq(clsid, &CLSID_ShellLink)) return REGDB_E_CLASSNOTREG;
    Link *l = link_new();
    if (!l) return E_OUTOFMEMORY;
    HRESULT hr = link_qi(l, iid, ppv);
    link_release(l);
    return hr;
}


/* ---------------------------------------------------------------- kernel32 */

/* A global block: a header with the size and lock count, then the data. */
typedef struct { size_t size; int locks; } GlobalBlock;

EXPORT void *GlobalAlloc(uint32_t flags, size_t bytes)
{
    GlobalBlock *b = (flags & 0x40) ? calloc(1, sizeof(GlobalBlock) + bytes) : malloc(sizeof(GlobalBlock) + bytes);
    if (!b) { errno = 8; return NULL; }
    b->size = bytes;
    b->locks = 0;
    return b;
}
EXPORT void *GlobalLock(GlobalBlock *b)
{
    if (!b) { errno = 6; return NULL; }
    b->locks++;
    return b + 1;
}
EXPORT int GlobalUnlock(GlobalBlock *b)
{
    if (!b) { errno = 6; return 0; }
    if (b->locks == 0) { errno = 158; return 0; }
    b->locks--;
    errno = 0;
    return b->locks > 0;
}
EXPORT void *GlobalFree(GlobalBlock *b) { free(b); return NULL; }

/* ---------------------------------------------------------------- user32 */

EXPORT intptr_t SendMessageW(void *hwnd, uint32_t msg, uintptr_t w, intptr_t l) { (void)hwnd; (void)msg; (void)w; (void)l; return 0; }
EXPORT int PostMessageW(void *hwnd, uint32_t msg, uintptr_t w, intptr_t l) { (void)hwnd; (void)msg; (void)w; (void)l; return 1; }
EXPORT void *GetCapture(void) { return NULL; }
EXPORT void *GetFocus(void) { return NULL; }
EXPORT int IsChild(void *parent, void *hwnd) { (void)parent; (void)hwnd; return 0; }
EXPORT int AddClipboardFormatListener(void *hwnd) { (void)hwnd; return 1; }

/* Stable ids from 0xC000 on, one per distinct name. */
static pthread_mutex_t formats_lock = PTHREAD_MUTEX_INITIALIZER;
static WCHAR *formats[256];
static uint32_t format_count;

EXPORT uint32_t RegisterClipboardFormatW(const WCHAR *name)
{
    if (!name || !*name) { errno = 87; return 0; }
    pthread_mutex_lock(&formats_lock);
    uint32_t id = 0;
    for (uint32_t i = 0; i < format_count && !id; i++)
        if (!name_cmp(formats[i], w_len(formats[i]), name, w_len(name))) id = 0xC000 + i;
    if (!id && format_count < 256) { formats[format_count] = w_dup(name); id = 0xC000 + format_count++; }
    pthread_mutex_unlock(&formats_lock);
    if (!id) errno = 8;
    return id;
}

EXPORT int DestroyIcon(void *icon)
{
    if (icon) GdipDisposeImage(icon);
    return 1;
}
