/*
 * Stand-in for the keyboard, a device: the DeviceApi library through which Device_SDK talks to
 * it. It keeps each opened keyboard's settings in memory, answers every read with what was last
 * written, restores factory values per area, and calls the notice callback it was handed where
 * the keyboard reports a change (0x9E after a profile switch, 0x9F after the trigger settings
 * are reset).
 *
 * A keyboard holds profiles by name; profile 0 is the onboard one, named u"板载配置". Settings
 * calls go to the current profile. Layer 0 is the normal layer, 1 the Fn layer; keys are 0..67.
 * Areas (DeviceApi_GetProfileData, DeviceApi_RestoreFactory): 1 keys (with macros and DKS),
 * 2 lighting, 3 trigger settings, 4 SOCD.
 *
 * Build: gcc -shared -fPIC -o libDeviceApi.so DeviceApi.c
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <uchar.h>

#define LAYERS 2
#define KEYS 68
#define MAX_DEVICES 32
#define MAX_PROFILES 32
#define NAME_CHARS 64
#define PATH_CHARS 512
#define MACRO_BYTES 256
#define DKS_BYTES 32
#define FN_MACRO 0x98
#define FN_DKS 0xDA
#define LIGHT_BYTES (5 + 7 * 3)
#define DISTANCE_OFFSET 1
#define RT_OFFSET (1 + LAYERS * KEYS * 2)
#define TRIGGER_BYTES (RT_OFFSET + LAYERS * KEYS * 8)
#define SOCD_BYTES 4
#define FIRMWARE_VERSION 0x105

typedef void (*DEVICE_DATA_PROC)(const char16_t *path, unsigned int code, unsigned char *data, unsigned int bytes);

typedef struct {
    unsigned char keys[LAYERS][KEYS];
    /* on, effect, speed, brightness, current colour slot, 7 x (red, green, blue) */
    unsigned char light[LIGHT_BYTES];
    /* low-latency flag, make/break distances (2 bytes a key), rapid-trigger records (8 bytes a key:
       flag, make pos, break pos, make distance, break distance, trigger distance, dead zone) */
    unsigned char trigger[TRIGGER_BYTES];
    /* SOCD on, mode, key 1, key 2 */
    unsigned char socd[SOCD_BYTES];
    unsigned char macro[LAYERS][KEYS][MACRO_BYTES];
    unsigned char dks[LAYERS][KEYS][DKS_BYTES];
} SETTINGS;

typedef struct {
    char16_t name[NAME_CHARS];
    SETTINGS settings;
} PROFILE;

typedef struct {
    char16_t path[PATH_CHARS];
    int open;
    DEVICE_DATA_PROC proc;
    int count;
    int current;
    PROFILE profiles[MAX_PROFILES];
} DEVICE;

/* Each key's own HID code, normal and Fn layer. */
static const unsigned char factory_keys[LAYERS][KEYS] = {
    { 41, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 45, 46, 42, 76, 43, 20, 26, 8, 21, 23, 28, 24,
      12, 18, 19, 47, 48, 49, 75, 57, 4, 22, 7, 9, 10, 11, 13, 14, 15, 51, 52, 40, 78, 225, 29,
      27, 6, 25, 5, 17, 16, 54, 55, 56, 229, 82, 77, 224, 227, 226, 44, 230, 0, 228, 80, 81, 79 },
    { 41, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67, 68, 69, 42, 76, 43, 20, 26, 8, 21, 23, 28, 24,
      12, 18, 19, 47, 48, 49, 75, 57, 4, 22, 7, 9, 10, 11, 13, 14, 15, 51, 52, 40, 78, 225, 29,
      27, 6, 25, 5, 17, 16, 54, 55, 56, 229, 82, 77, 224, 227, 226, 44, 230, 0, 228, 80, 81, 79 },
};

static const unsigned char factory_light[LIGHT_BYTES] = {
    1, 0, 2, 4, 0,
    255, 0, 0, 255, 128, 0, 255, 255, 0, 0, 255, 0, 0, 255, 255, 0, 0, 255, 128, 0, 255,
};

static const unsigned char factory_rt[8] = { 3, 15, 15, 10, 10, 0, 0, 0 };
static const unsigned char factory_socd[SOCD_BYTES] = { 0, 0, 0xFF, 0xFF };

static DEVICE *devices[MAX_DEVICES];

static size_t name_len(const char16_t *s)
{
    size_t n = 0;
    while (s[n])
        n++;
    return n;
}

static int name_eq(const char16_t *a, const char16_t *b)
{
    while (*a && *a == *b) {
        a++;
        b++;
    }
    return *a == *b;
}

/* A profile name the keyboard can hold: not null and shorter than NAME_CHARS. */
static int name_fits(const char16_t *s)
{
    return s && name_len(s) < NAME_CHARS;
}

static void name_copy(char16_t *dst, const char16_t *src, size_t chars)
{
    size_t n = name_len(src);
    if (n >= chars)
        n = chars - 1;
    memcpy(dst, src, n * sizeof(char16_t));
    dst[n] = 0;
}

static void restore(SETTINGS *s, int area)
{
    if (area == 1) {
        memcpy(s->keys, factory_keys, sizeof s->keys);
        memset(s->macro, 0, sizeof s->macro);
        memset(s->dks, 0, sizeof s->dks);
    } else if (area == 2) {
        memcpy(s->light, factory_light, LIGHT_BYTES);
    } else if (area == 3) {
        s->trigger[0] = 0;
        memset(s->trigger + DISTANCE_OFFSET, 10, LAYERS * KEYS * 2);
        for (int i = 0; i < LAYERS * KEYS; i++)
            memcpy(s->trigger + RT_OFFSET + i * 8, factory_rt, 8);
    } else if (area == 4) {
        memcpy(s->socd, factory_socd, SOCD_BYTES);
    }
}

static void add_profile(DEVICE *d, const char16_t *name)
{
    PROFILE *p = &d->profiles[d->count++];
    name_copy(p->name, name, NAME_CHARS);
    for (int area = 1; area <= 4; area++)
        restore(&p->settings, area);
}

/* A null name finds no profile. */
static int find_profile(DEVICE *d, const char16_t *name)
{
    for (int i = 0; name && i < d->count; i++)
        if (name_eq(d->profiles[i].name, name))
            return i;
    return -1;
}

static DEVICE *find_device(const char16_t *path)
{
    for (int i = 0; i < MAX_DEVICES; i++)
        if (devices[i] && name_eq(devices[i]->path, path))
            return devices[i];
    return NULL;
}

/* The keyboard answers only while it is open. */
static DEVICE *opened(const char16_t *path)
{
    DEVICE *d = find_device(path);
    return d && d->open ? d : NULL;
}

static SETTINGS *current(DEVICE *d)
{
    return &d->profiles[d->current].settings;
}

static void notice(DEVICE *d, unsigned char code, unsigned char value)
{
    unsigned char report[8] = { 0, code, 0, value };
    if (d->proc)
        d->proc(d->path, code, report, sizeof report);
}

int DeviceApi_OpenDevice(const char16_t *path, DEVICE_DATA_PROC proc)
{
    DEVICE *d = find_device(path);
    for (int i = 0; !d && i < MAX_DEVICES; i++) {
        if (!devices[i]) {
            d = devices[i] = calloc(1, sizeof(DEVICE));
            name_copy(d->path, path, PATH_CHARS);
            add_profile(d, u"板载配置");
        }
    }
    if (!d)
        return 0;
    d->open = 1;
    d->proc = proc;
    return 1;
}

int DeviceApi_CloseDevice(const char16_t *path)
{
    DEVICE *d = find_device(path);
    if (!d)
        return 0;
    d->open = 0;
    d->proc = NULL;
    return 1;
}

/* The version the keyboard reports: DEVICEAPI_FIRMWARE (e.g. 0x227) when set, else FIRMWARE_VERSION. */
int DeviceApi_GetFirmwareVersion(const char16_t *path)
{
    const char *version = getenv("DEVICEAPI_FIRMWARE");
    if (!opened(path))
        return 0;
    return version ? (int)strtol(version, NULL, 0) : FIRMWARE_VERSION;
}

/* The profile names, each ended by a 0 character; returns how many. */
int DeviceApi_GetProfileNames(const char16_t *path, unsigned char *names, int bytes)
{
    DEVICE *d = opened(path);
    if (!d)
        return 0;
    char16_t *out = (char16_t *)names;
    int room = bytes / (int)sizeof(char16_t), used = 0, i;
    for (i = 0; i < d->count; i++) {
        int n = (int)name_len(d->profiles[i].name) + 1;
        if (used + n > room)
            break;
        memcpy(out + used, d->profiles[i].name, n * sizeof(char16_t));
        used += n;
    }
    return i;
}

int DeviceApi_GetCurrentProfile(const char16_t *path, unsigned char *name, int bytes)
{
    DEVICE *d = opened(path);
    if (!d)
        return 0;
    name_copy((char16_t *)name, d->profiles[d->current].name, bytes / sizeof(char16_t));
    return 1;
}

int DeviceApi_SetCurrentProfile(const char16_t *path, const char16_t *name)
{
    DEVICE *d = opened(path);
    int i = d ? find_profile(d, name) : -1;
    if (i < 0)
        return 0;
    if (i != d->current) {
        d->current = i;
        notice(d, 0x9E, (unsigned char)i);
    }
    return 1;
}

int DeviceApi_AddProfile(const char16_t *path, const char16_t *name)
{
    DEVICE *d = opened(path);
    if (!d || !name_fits(name) || d->count == MAX_PROFILES || find_profile(d, name) >= 0)
        return 0;
    add_profile(d, name);
    return 1;
}

/* The onboard profile cannot be deleted. */
int DeviceApi_DeleteProfile(const char16_t *path, const char16_t *name)
{
    DEVICE *d = opened(path);
    int i = d ? find_profile(d, name) : -1;
    if (i <= 0)
        return 0;
    memmove(&d->profiles[i], &d->profiles[i + 1], (d->count - i - 1) * sizeof(PROFILE));
    d->count--;
    if (d->current == i)
        d->current = 0;
    else if (d->current > i)
        d->current--;
    return 1;
}

int DeviceApi_RenameProfile(const char16_t *path, const char16_t *name, const char16_t *new_name)
{
    DEVICE *d = opened(path);
    int i = d ? find_profile(d, name) : -1;
    if (i <= 0 || !name_fits(new_name) || find_profile(d, new_name) >= 0)
        return 0;
    name_copy(d->profiles[i].name, new_name, NAME_CHARS);
    return 1;
}

int DeviceApi_GetProfileData(const char16_t *path, const char16_t *name, int area, unsigned char *data, int bytes)
{
    DEVICE *d = opened(path);
    int i = d ? find_profile(d, name) : -1;
    if (i < 0)
        return 0;
    SETTINGS *s = &d->profiles[i].settings;
    const void *src = area == 1 ? (void *)s->keys : area == 2 ? (void *)s->light : area == 3 ? (void *)s->trigger : (void *)s->socd;
    int size = area == 1 ? (int)sizeof s->keys : area == 2 ? LIGHT_BYTES : area == 3 ? TRIGGER_BYTES : SOCD_BYTES;
    if (area < 1 || area > 4 || bytes < size)
        return 0;
    memcpy(data, src, size);
    return 1;
}

int DeviceApi_SetLighting(const char16_t *path, const unsigned char *data, int bytes)
{
    DEVICE *d = opened(path);
    if (!d || bytes != LIGHT_BYTES)
        return 0;
    memcpy(current(d)->light, data, LIGHT_BYTES);
    return 1;
}

/* Gives the key a function; a macro (0x98) or DKS (0xDA) comes with its data. */
int DeviceApi_SetKeyFunction(const char16_t *path, int layer, int key, int function, const unsigned char *data, int bytes)
{
    DEVICE *d = opened(path);
    if (!d || layer < 0 || layer >= LAYERS || key < 0 || key >= KEYS)
        return 0;
    SETTINGS *s = current(d);
    if (function == FN_MACRO && bytes > 0) {
        if (bytes > MACRO_BYTES)
            return 0;
        memset(s->macro[layer][key], 0, MACRO_BYTES);
        memcpy(s->macro[layer][key], data, bytes);
    } else if (function == FN_DKS && bytes > 0) {
        if (bytes > DKS_BYTES)
            return 0;
        memset(s->dks[layer][key], 0, DKS_BYTES);
        memcpy(s->dks[layer][key], data, bytes);
    }
    s->keys[layer][key] = (unsigned char)function;
    return 1;
}

/* The data of the key's macro (0x98) or DKS (0xDA). */
int DeviceApi_GetKeyFunction(const char16_t *path, int layer, int key, int function, unsigned char *data, int bytes)
{
    DEVICE *d = opened(path);
    if (!d || layer < 0 || layer >= LAYERS || key < 0 || key >= KEYS || bytes < 0)
        return 0;
    SETTINGS *s = current(d);
    const unsigned char *src = function == FN_DKS ? s->dks[layer][key] : s->macro[layer][key];
    int size = function == FN_DKS ? DKS_BYTES : MACRO_BYTES;
    memcpy(data, src, bytes < size ? bytes : size);
    return 1;
}

/* count records of { key, make distance, break distance }; key 255 sets every key. The keys'
   rapid-trigger records take the same make/break distances. */
int DeviceApi_SetTriggerDistance(const char16_t *path, const unsigned char *records, int count, int low_latency)
{
    DEVICE *d = opened(path);
    if (!d)
        return 0;
    unsigned char *table = current(d)->trigger + DISTANCE_OFFSET + (low_latency ? KEYS * 2 : 0);
    unsigned char *rt = current(d)->trigger + RT_OFFSET + (low_latency ? KEYS * 8 : 0);
    for (int r = 0; r < count; r++) {
        const unsigned char *rec = records + r * 3;
        for (int k = 0; k < KEYS; k++) {
            if (rec[0] == 255 || rec[0] == k) {
                table[k * 2] = rt[k * 8 + 3] = rec[1];
                table[k * 2 + 1] = rt[k * 8 + 4] = rec[2];
            }
        }
    }
    return 1;
}

/* Records of { key, 8-byte rapid-trigger record }; key 255 sets every key. */
int DeviceApi_SetRapidTriggle(const char16_t *path, const unsigned char *records, int bytes, int low_latency)
{
    DEVICE *d = opened(path);
    if (!d || bytes % 9 != 0)
        return 0;
    unsigned char *table = current(d)->trigger + RT_OFFSET + (low_latency ? KEYS * 8 : 0);
    for (int r = 0; r < bytes / 9; r++) {
        const unsigned char *rec = records + r * 9;
        for (int k = 0; k < KEYS; k++)
            if (rec[0] == 255 || rec[0] == k)
                memcpy(table + k * 8, rec + 1, 8);
    }
    return 1;
}

int DeviceApi_GetKeyCollaboration(const char16_t *path, unsigned char *data, const unsigned char *length)
{
    DEVICE *d = opened(path);
    if (!d)
        return 0;
    memcpy(data, current(d)->socd, length[0] < SOCD_BYTES ? length[0] : SOCD_BYTES);
    return 1;
}

int DeviceApi_SetKeyCollaboration(const char16_t *path, const unsigned char *data, int bytes)
{
    DEVICE *d = opened(path);
    if (!d || bytes != SOCD_BYTES)
        return 0;
    memcpy(current(d)->socd, data, SOCD_BYTES);
    return 1;
}

int DeviceApi_GetLowLatency(const char16_t *path)
{
    DEVICE *d = opened(path);
    return d ? current(d)->trigger[0] : 0;
}

int DeviceApi_SetLowLatency(const char16_t *path, int on)
{
    DEVICE *d = opened(path);
    if (!d)
        return 0;
    current(d)->trigger[0] = on ? 1 : 0;
    return 1;
}

int DeviceApi_RestoreFactory(const char16_t *path, int area)
{
    DEVICE *d = opened(path);
    if (!d || area < 1 || area > 4)
        return 0;
    restore(current(d), area);
    if (area == 3)
        notice(d, 0x9F, 0);
    return 1;
}

/* A file path as UTF-8 for fopen. */
static FILE *open_file(const char16_t *file, const char *mode)
{
    char path[PATH_CHARS * 3];
    size_t n = 0;
    for (; *file && n < sizeof path - 4; file++) {
        unsigned c = *file;
        if (c < 0x80) {
            path[n++] = (char)c;
        } else if (c < 0x800) {
            path[n++] = (char)(0xC0 | c >> 6);
            path[n++] = (char)(0x80 | (c & 0x3F));
        } else {
            path[n++] = (char)(0xE0 | c >> 12);
            path[n++] = (char)(0x80 | (c >> 6 & 0x3F));
            path[n++] = (char)(0x80 | (c & 0x3F));
        }
    }
    path[n] = 0;
    return fopen(path, mode);
}

/* The profile's settings as bytes in the file. */
int DeviceApi_ExportProfile(const char16_t *path, const char16_t *file, const char16_t *name)
{
    DEVICE *d = opened(path);
    int i = d ? find_profile(d, name) : -1;
    if (i < 0)
        return 0;
    FILE *f = open_file(file, "wb");
    if (!f)
        return 0;
    size_t written = fwrite(&d->profiles[i].settings, sizeof(SETTINGS), 1, f);
    fclose(f);
    return written == 1;
}

/* The file's settings into the profile of that name, added if there is none. */
int DeviceApi_ImportProfile(const char16_t *path, const char16_t *file, const char16_t *name)
{
    DEVICE *d = opened(path);
    if (!d || !name_fits(name))
        return 0;
    FILE *f = open_file(file, "rb");
    if (!f)
        return 0;
    static SETTINGS read;
    size_t got = fread(&read, sizeof(SETTINGS), 1, f);
    fclose(f);
    int i = find_profile(d, name);
    if (got != 1 || (i < 0 && d->count == MAX_PROFILES))
        return 0;
    if (i < 0) {
        add_profile(d, name);
        i = d->count - 1;
    }
    d->profiles[i].settings = read;
    return 1;
}
