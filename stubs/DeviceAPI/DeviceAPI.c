/*
 * Stand-in for the handheld's DeviceAPI.dll (the ISO14443A reader), built as
 * libDeviceAPI.so so that Mono can load it for DllImport("DeviceAPI.dll").
 * It is not the device: it simulates one card in the field, chosen by the
 * environment variable DEVICEAPI_CARD (S50, S70, UL, DESFIRE or NONE; default
 * S50) each time RF_ISO14443A_init runs, and does the card's work on its memory.
 * Entries declared bool in C# return 1 for success; all others return 0 for
 * success and non-zero for a refusal.
 */
#include <stdlib.h>
#include <string.h>

enum { S50, S70, UL, DESFIRE, NONE };

static int card = S50;
static unsigned char mem[256][16];   /* Mifare Classic blocks, or Ultralight pages (4 bytes each) */
static int authSector = -1;

static const unsigned char uid4[4] = { 0x5A, 0x3C, 0x91, 0x2E };
static const unsigned char uid7[7] = { 0x04, 0x6B, 0x21, 0x9A, 0x3F, 0x52, 0x80 };

/* ---------- DESFire ---------- */
#define MAX_APPS 20
#define MAX_FILES 16
typedef struct {
    int used, type, comm, size, value, min, max;
    unsigned char access[2];
    unsigned char *data;
} File;
typedef struct {
    int used, nkeys;
    unsigned char aid[3], settings;
    unsigned char keys[14][16];
    File files[MAX_FILES];
} App;

static App apps[MAX_APPS + 1];       /* apps[0] is the card level, AID 000000 */
static int sel, authKey = -1, selected, active;

static void newCard(void)
{
    int i, b;
    const char *name = getenv("DEVICEAPI_CARD");
    card = S50;
    if (name && !strcmp(name, "S70")) card = S70;
    if (name && !strcmp(name, "UL")) card = UL;
    if (name && !strcmp(name, "DESFIRE")) card = DESFIRE;
    if (name && !strcmp(name, "NONE")) card = NONE;

    memset(mem, 0, sizeof mem);
    authSector = -1;
    if (card == S50 || card == S70) {
        memcpy(mem[0], uid4, 4);
        mem[0][4] = uid4[0] ^ uid4[1] ^ uid4[2] ^ uid4[3];
        mem[0][5] = card == S50 ? 0x08 : 0x18;
        for (b = 0; b < (card == S50 ? 64 : 256); b++) {
            if ((b < 128 && b % 4 == 3) || (b >= 128 && b % 16 == 15)) {
                memset(mem[b], 0xFF, 16);
                mem[b][6] = 0xFF; mem[b][7] = 0x07; mem[b][8] = 0x80; mem[b][9] = 0x69;
            }
        }
    }
    if (card == UL) {
        unsigned char *p = &mem[0][0];   /* pages are 4 bytes, laid out in a row */
        p[0] = uid7[0]; p[1] = uid7[1]; p[2] = uid7[2]; p[3] = 0x88 ^ uid7[0] ^ uid7[1] ^ uid7[2];
        memcpy(p + 4, uid7 + 3, 4);
        p[8] = uid7[3] ^ uid7[4] ^ uid7[5] ^ uid7[6];
    }

    for (i = 0; i <= MAX_APPS; i++) {
        for (b = 0; b < MAX_FILES; b++) free(apps[i].files[b].data);
    }
    memset(apps, 0, sizeof apps);
    apps[0].used = 1;
    apps[0].nkeys = 1;
    apps[0].settings = 0x0F;
    sel = 0; authKey = -1; selected = 0; active = 0;
}

int RF_ISO14443A_init(void) { newCard(); return 1; }
int RF_ISO14443A_free(void) { return 1; }
int RF_ModeSwitch(int mode) { (void)mode; return 0; }

int HardwareVersion_Ex(unsigned char *buf)
{
    const char *text = "DeviceAPI stand-in 1.0";
    buf[0] = (unsigned char)strlen(text);
    memcpy(buf + 1, text, buf[0]);
    return 0;
}

int RF_ISO14443A_request_Ex(int mode, unsigned char *buf)
{
    static const unsigned char atqa[4][2] = { { 0x04, 0x00 }, { 0x02, 0x00 }, { 0x44, 0x00 }, { 0x44, 0x03 } };
    static const unsigned char sak[4] = { 0x08, 0x18, 0x00, 0x20 };
    int n = card == S50 || card == S70 ? 4 : 7;
    (void)mode;
    if (card == NONE) return 1;
    buf[1] = atqa[card][0];
    buf[2] = atqa[card][1];
    buf[3] = (unsigned char)n;
    memcpy(buf + 4, n == 4 ? uid4 : uid7, n);
    buf[0] = (unsigned char)(4 + n);
    buf[buf[0]] = sak[card];
    authSector = -1;
    selected = 1; active = 0; sel = 0; authKey = -1;
    return 0;
}

int RF_ISO14443A_ul_anticoll(unsigned char *buf)
{
    if (card != UL) return 1;
    buf[0] = 7;
    memcpy(buf + 1, uid7, 7);
    return 0;
}

/* ---------- Mifare Classic and Ultralight ---------- */
static int classic(void) { return card == S50 || card == S70; }
static int blocks(void) { return card == S50 ? 64 : 256; }
static int sectorOf(int block) { return block < 128 ? block / 4 : 32 + (block - 128) / 16; }
static int trailerOf(int sector) { return sector < 32 ? sector * 4 + 3 : 128 + (sector - 32) * 16 + 15; }

int RF_ISO14443A_authentication(int keyType, int block, const unsigned char *key, int len)
{
    const unsigned char *t;
    authSector = -1;
    if (!classic() || block < 0 || block >= blocks() || len != 6) return 1;
    t = mem[trailerOf(sectorOf(block))];
    if (memcmp(keyType == 0 ? t : t + 10, key, 6)) return 1;
    authSector = sectorOf(block);
    return 0;
}

int RF_ISO14443A_read(int block, unsigned char *buf)
{
    int i;
    if (card == UL) {
        unsigned char *p = &mem[0][0];
        if (block < 0 || block >= 16) return 1;
        buf[0] = 16;
        for (i = 0; i < 16; i++) buf[1 + i] = p[(block * 4 + i) % 64];
        return 0;
    }
    if (!classic() || block < 0 || block >= blocks() || sectorOf(block) != authSector) return 1;
    buf[0] = 16;
    memcpy(buf + 1, mem[block], 16);
    return 0;
}

int RF_ISO14443A_write(int block, const unsigned char *data, int len)
{
    if (!classic() || block <= 0 || block >= blocks() || len != 16 || sectorOf(block) != authSector) return 1;
    memcpy(mem[block], data, 16);
    return 0;
}

int RF_ISO14443A_ul_write(int page, const unsigned char *data, int len)
{
    if (card != UL || page < 2 || page >= 16 || len != 4) return 1;
    memcpy(&mem[0][0] + page * 4, data, 4);
    return 0;
}

/* ---------- DESFire ---------- */
int RF_ISO14443A_DESFIRE_RATPSS(void)
{
    if (card != DESFIRE || !selected) return 1;
    active = 1;
    return 0;
}

static App *findApp(const unsigned char *aid)
{
    int i;
    for (i = 0; i <= MAX_APPS; i++) {
        if (apps[i].used && !memcmp(apps[i].aid, aid, 3)) return &apps[i];
    }
    return NULL;
}

int RF_ISO14443A_DESFIRE_SELAPP(const unsigned char *aid)
{
    App *a;
    if (!active) return 1;
    authKey = -1;
    a = findApp(aid);
    if (!a) return 1;
    sel = (int)(a - apps);
    return 0;
}

int RF_ISO14443A_DESFIRE_AUTH(int keyNo, const unsigned char *key, int len)
{
    if (!active) return 1;
    authKey = -1;
    if (keyNo < 0 || keyNo >= apps[sel].nkeys || len != 16 || memcmp(apps[sel].keys[keyNo], key, 16)) return 1;
    authKey = keyNo;
    return 0;
}

int RF_ISO14443A_DESFIRE_ChangeKey(int keyNo, const unsigned char *key, int len)
{
    if (!active || keyNo < 0 || keyNo >= apps[sel].nkeys || len != 16 || authKey < 0) return 1;
    if (authKey != 0 && authKey != keyNo) return 1;
    memcpy(apps[sel].keys[keyNo], key, 16);
    return 0;
}

int RF_ISO14443A_DESFIRE_GetKeySetting(unsigned char *settings, unsigned char *keyCount)
{
    if (!active) return 1;
    settings[0] = apps[sel].settings;
    keyCount[0] = (unsigned char)apps[sel].nkeys;
    return 0;
}

int RF_ISO14443A_DESFIRE_ChangeKeySetting(unsigned char settings)
{
    if (!active || authKey != 0) return 1;
    apps[sel].settings = settings;
    return 0;
}

int RF_ISO14443A_DESFIRE_GETAPPS(unsigned char *count, unsigned char *buf)
{
    int i, n = 0;
    if (!active) return 1;
    for (i = 1; i <= MAX_APPS; i++) {
        if (apps[i].used) memcpy(buf + 3 * n++, apps[i].aid, 3);
    }
    count[0] = (unsigned char)n;
    return 0;
}

int RF_ISO14443A_DESFIRE_ADDAPP(const unsigned char *aid, unsigned char settings, unsigned char keyCount)
{
    int i;
    static const unsigned char zero[3];
    if (!active || !memcmp(aid, zero, 3) || findApp(aid) || keyCount < 1 || keyCount > 14) return 1;
    for (i = 1; i <= MAX_APPS; i++) {
        if (!apps[i].used) {
            memset(&apps[i], 0, sizeof apps[i]);
            apps[i].used = 1;
            memcpy(apps[i].aid, aid, 3);
            apps[i].settings = settings;
            apps[i].nkeys = keyCount;
            return 0;
        }
    }
    return 1;
}

int RF_ISO14443A_DESFIRE_DELAPP(const unsigned char *aid)
{
    int i;
    App *a;
    if (!active) return 1;
    a = findApp(aid);
    if (!a || a == apps) return 1;
    for (i = 0; i < MAX_FILES; i++) free(a->files[i].data);
    memset(a, 0, sizeof *a);
    if (a == &apps[sel]) { sel = 0; authKey = -1; }
    return 0;
}

int RF_ISO14443A_DESFIRE_GetPiccInfo(unsigned char *buf)
{
    static const unsigned char hw[7] = { 0x04, 0x01, 0x01, 0x00, 0x02, 0x18, 0x05 };
    static const unsigned char sw[7] = { 0x04, 0x01, 0x01, 0x00, 0x06, 0x18, 0x05 };
    static const unsigned char ats[6] = { 0x06, 0x75, 0x77, 0x81, 0x02, 0x80 };
    if (!active) return 1;
    buf[0] = 21;
    memcpy(buf + 1, hw, 7);
    memcpy(buf + 8, sw, 7);
    memcpy(buf + 15, uid7, 7);
    buf[22] = 2; buf[23] = 0x44; buf[24] = 0x03;
    buf[25] = 6;
    memcpy(buf + 26, ats, 6);
    return 0;
}

static File *findFile(int no)
{
    if (!active || sel == 0 || no < 0 || no >= MAX_FILES || !apps[sel].files[no].used) return NULL;
    return &apps[sel].files[no];
}

/* A nibble E is free, F denied, any other the key number that must be authenticated. */
static int allowed(int nibble) { return nibble == 0x0E || (nibble != 0x0F && nibble == authKey); }
static int mayRead(File *f) { return allowed(f->access[1] >> 4) || allowed(f->access[0] >> 4); }
static int mayWrite(File *f) { return allowed(f->access[1] & 0x0F) || allowed(f->access[0] >> 4); }

int RF_ISO14443A_DESFIRE_GetFileIds(unsigned char *count, unsigned char *ids)
{
    int i, n = 0;
    if (!active || sel == 0) return 1;
    for (i = 0; i < MAX_FILES; i++) {
        if (apps[sel].files[i].used) ids[n++] = (unsigned char)i;
    }
    count[0] = (unsigned char)n;
    return 0;
}

static File *newFile(int no, int type, int comm, const unsigned char *access)
{
    File *f;
    if (!active || sel == 0 || no < 0 || no >= MAX_FILES || apps[sel].files[no].used) return NULL;
    f = &apps[sel].files[no];
    memset(f, 0, sizeof *f);
    f->type = type;
    f->comm = comm;
    f->access[0] = access[0];
    f->access[1] = access[1];
    return f;
}

int RF_ISO14443A_DESFIRE_AddStdFile(unsigned char no, unsigned char comm, const unsigned char *access, unsigned int size)
{
    File *f;
    if (size < 1 || size > 8192) return 1;
    f = newFile(no, 0, comm, access);
    if (!f) return 1;
    f->data = calloc(size, 1);
    f->size = (int)size;
    f->used = 1;
    return 0;
}

int RF_ISO14443A_DESFIRE_AddValueFile(unsigned char no, unsigned char comm, const unsigned char *access, int min, int max, int value)
{
    File *f;
    if (min > max || value < min || value > max) return 1;
    f = newFile(no, 2, comm, access);
    if (!f) return 1;
    f->min = min; f->max = max; f->value = value;
    f->used = 1;
    return 0;
}

int RF_ISO14443A_DESFIRE_DelFile(unsigned char no)
{
    File *f = findFile(no);
    if (!f) return 1;
    free(f->data);
    memset(f, 0, sizeof *f);
    return 0;
}

int RF_ISO14443A_DESFIRE_GetFileSetting(unsigned char no, unsigned char *buf)
{
    File *f = findFile(no);
    if (!f) return 1;
    memset(buf, 0, 17);
    buf[0] = (unsigned char)f->type;
    buf[1] = (unsigned char)f->comm;
    buf[2] = f->access[0];
    buf[3] = f->access[1];
    if (f->type == 2) {
        memcpy(buf + 4, &f->min, 4);    /* little-endian, as on the handheld */
        memcpy(buf + 8, &f->max, 4);
    } else {
        buf[4] = f->size & 0xFF; buf[5] = (f->size >> 8) & 0xFF; buf[6] = (f->size >> 16) & 0xFF;
    }
    return 0;
}

int RF_ISO14443A_DESFIRE_ChangeFileSetting(unsigned char no, unsigned char comm, const unsigned char *access)
{
    File *f = findFile(no);
    if (!f || !allowed(f->access[0] & 0x0F)) return 1;
    f->comm = comm;
    f->access[0] = access[0];
    f->access[1] = access[1];
    return 0;
}

int RF_ISO14443A_DESFIRE_ReadStdFile(unsigned char no, int offset, int size, unsigned char *buf)
{
    File *f = findFile(no);
    if (!f || f->type == 2 || !mayRead(f) || offset < 0 || size < 0 || offset + size > f->size) return 1;
    memcpy(buf, f->data + offset, size);
    return 0;
}

int RF_ISO14443A_DESFIRE_WriteStdFile(unsigned char no, int offset, int size, const unsigned char *buf)
{
    File *f = findFile(no);
    if (!f || f->type == 2 || !mayWrite(f) || offset < 0 || size < 0 || offset + size > f->size) return 1;
    memcpy(f->data + offset, buf, size);
    return 0;
}

int RF_ISO14443A_DESFIRE_GetValueFile(unsigned char no, int *value)
{
    File *f = findFile(no);
    if (!f || f->type != 2 || !(mayRead(f) || mayWrite(f))) return 1;
    value[0] = f->value;
    return 0;
}

int RF_ISO14443A_DESFIRE_CreditValueFile(unsigned char no, int amount)
{
    File *f = findFile(no);
    if (!f || f->type != 2 || !allowed(f->access[0] >> 4) || amount < 0 || (long long)f->value + amount > f->max) return 1;
    f->value += amount;
    return 0;
}

int RF_ISO14443A_DESFIRE_DebitValueFile(unsigned char no, int amount)
{
    File *f = findFile(no);
    if (!f || f->type != 2 || !(mayRead(f) || mayWrite(f)) || amount < 0 || (long long)f->value - amount < f->min) return 1;
    f->value -= amount;
    return 0;
}
