/*
 * Stand-in for the native STUHFL library (STUHFL.dll) and the ST25RU3993 reader module behind it.
 * Built with gcc into a shared library named STUHFL.dll for use off Windows; on Windows the real
 * library is used. It exports, Cdecl, the functions that evroBex reaches through STUHFL_cs, with
 * the packed record layouts of STUHFL_cs.NativeStructs.
 *
 * The module is simulated: settings live in memory (what a Set_X stores, Get_X returns) and tag
 * operations act on a simulated tag field, loaded at ConnectEx from the file named by the
 * environment variable TAGACCESS_STANDIN_TAGS (one tag a line: EPC-hex[,TID-hex[,User-hex]];
 * no file, no tags). The board identity (firmware version, serial number, Bluetooth MAC) is asked
 * of the device: a request frame goes out through the write callback, and the reply comes back
 * through PutData.
 */
#define _GNU_SOURCE
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>
#include <time.h>
#include <errno.h>
#include <pthread.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))

#define ERR_NONE 0
#define ERR_IO (-3)
#define ERR_TIMEOUT (-4)
#define ERR_PARAM (-7)
#define ERR_GEN2_SELECT (-65)
#define ERR_GEN2_ACCESS (-66)
#define ERR_GEN2_OTHER (-69)
#define ERR_GEN2_MEMOVERRUN (-72)
#define ERR_GEN2_MEMLOCKED (-73)

#define TAG_REPLY_MEMOVERRUN 3
#define TAG_REPLY_MEMLOCKED 4

#pragma pack(push, 1)
typedef struct { uint8_t info[64]; uint8_t infoLength; } VersionInfo;
typedef struct { uint8_t offset[2]; uint8_t length[2]; } DataRange;
typedef struct { uint8_t parameter; uint8_t data[16]; } DisplayOutput;
typedef struct { uint8_t minutes; uint8_t seconds; } ScreenOffTime;
typedef struct { uint8_t addr; uint8_t data; } Register;
typedef struct { uint8_t profile; } FreqProfile;
typedef struct { uint16_t listeningTime; uint16_t idleTime; uint8_t rssiLogThreshold; uint8_t skipLBTcheck; } FreqLBT;
typedef struct { int8_t txOutputLevel; int8_t rxSensitivity; uint8_t usedAntenna; uint16_t alternateAntennaInterval; uint8_t rxDecode; } TxRxCfg;
typedef struct { uint16_t maxSendingTime; uint16_t minSendingTime; uint8_t mode; } FreqHop;
typedef struct {
    uint8_t fast, autoAck, readTID;
    uint8_t startQ, adaptiveQ, minQ, maxQ, options;
    uint16_t tuningInterval; uint8_t tuningLevel, tuningAlgorithm, falsePositiveDetection;
    uint8_t sel, session, target, toggleTarget, targetDepletionMode;
    uint16_t sensitivityInterval; uint8_t sensitivityEnable;
} Gen2InventoryCfg;
typedef struct { uint8_t tari, blf, coding, trext; } Gen2ProtocolCfg;
typedef struct { uint8_t memoryBank; uint32_t wordPtr; uint8_t numBytesToRead; uint8_t pwd[4]; uint8_t data[255]; } Gen2Read;
typedef struct { uint8_t memoryBank; uint32_t wordPtr; uint8_t pwd[4]; uint8_t data[2]; uint8_t tagReply; } Gen2Write;
typedef struct { uint8_t pwd[4]; uint8_t recommission; uint8_t tagReply; } Gen2Kill;
typedef struct { uint8_t pwd[4]; uint8_t mask[3]; uint8_t tagReply; } Gen2Lock;
typedef struct { uint8_t mode, target, action, memoryBank; uint8_t mask[32]; uint32_t maskBitPointer; uint8_t maskBitLength, truncation; } Gen2Select;
typedef struct { uint8_t rssiMode; uint32_t roundCnt; uint16_t inventoryDelay; uint8_t options; } InventoryOption;
typedef struct {
    uint32_t timestamp; uint8_t antenna, agc, rssiLogI, rssiLogQ; int8_t rssiLinI, rssiLinQ;
    uint8_t pc[2]; uint8_t epcLength; uint8_t epc[64]; uint8_t tidLength; uint8_t tid[64];
} InventoryTag;
typedef struct {
    uint32_t timestamp, roundCnt; uint8_t tuningStatus, rssiLogMean; int8_t sensitivity; uint8_t Q;
    uint32_t frequency; uint16_t adc;
    uint32_t tagCnt, emptySlotCnt, collisionCnt, skipCnt, preambleErrCnt, crcErrCnt, headerErrCnt, rxCountErrCnt;
} InventoryStatistics;
typedef struct { InventoryStatistics statistics; InventoryTag *tagList; uint32_t tagListSize, tagListSizeMax; } InventoryData;
#pragma pack(pop)

typedef int (*ReadCallback)(int port, uint8_t *data, int length);
typedef int (*WriteCallback)(int port, uint8_t *data, int length);
typedef int (*InventoryCallback)(InventoryData *data);

/* ---- module settings ---- */

static struct {
    uint8_t vibrator, beeper, autoOffTime, readMode, operatingMode, dataFormat, dataInfo, dataTerminator;
    uint8_t findDevice[2];
    long timeOffset;
    DataRange dataRange;
    DisplayOutput displayOutput;
    ScreenOffTime screenOffTime;
    uint8_t registers[64];
    FreqProfile profile;
    FreqLBT lbt;
    TxRxCfg txRx;
    FreqHop hop;
    Gen2InventoryCfg inv;
    Gen2ProtocolCfg prot;
} S;

static void defaults(void)
{
    memset(&S, 0, sizeof S);
    S.profile.profile = 2; /* USA */
    S.lbt = (FreqLBT){ 1, 0, 31, 1 };
    S.txRx = (TxRxCfg){ -2, 3, 0, 1, 3 };
    S.hop = (FreqHop){ 400, 400, 0 };
    S.inv = (Gen2InventoryCfg){ 1, 0, 0, 4, 1, 0, 15, 0, 7, 20, 1, 0, 0, 0, 0, 0, 0, 5, 0 };
    S.prot = (Gen2ProtocolCfg){ 2, 0x0C, 3, 1 };
}

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_once_t once = PTHREAD_ONCE_INIT;
static void init(void) { defaults(); }

/* ---- simulated tag field ---- */

enum { BANK_RESERVED, BANK_EPC, BANK_TID, BANK_USER };
#define MAX_TAGS 256
#define MAX_BANK 512

typedef struct {
    uint8_t mem[4][MAX_BANK];
    int size[4];
    uint8_t pwdWrite[5], perma[5]; /* lock fields: kill pwd, access pwd, EPC, TID, User */
    int killed;
} Tag;

static Tag tags[MAX_TAGS];
static int tagCount;

static uint16_t crc16(const uint8_t *p, int n)
{
    uint16_t crc = 0xFFFF;
    for (int i = 0; i < n; i++) {
        crc ^= (uint16_t)(p[i] << 8);
        for (int b = 0; b < 8; b++)
            crc = (crc & 0x8000) ? (uint16_t)((crc << 1) ^ 0x1021) : (uint16_t)(crc << 1);
    }
    return (uint16_t)~crc;
}

static int epcBytes(const Tag *t)
{
    int n = ((t->mem[BANK_EPC][2] >> 3) & 0x1F) * 2;
    return n > t->size[BANK_EPC] - 4 ? t->size[BANK_EPC] - 4 : n;
}

static void updateCrc(Tag *t)
{
    uint16_t crc = crc16(t->mem[BANK_EPC] + 2, 2 + epcBytes(t));
    t->mem[BANK_EPC][0] = (uint8_t)(crc >> 8);
    t->mem[BANK_EPC][1] = (uint8_t)crc;
}

static int parseHex(const char *s, uint8_t *out, int max)
{
    int n = 0;
    while (*s && n < max && isxdigit((unsigned char)s[0]) && isxdigit((unsigned char)s[1])) {
        unsigned v;
        sscanf(s, "%2x", &v);
        out[n++] = (uint8_t)v;
        s += 2;
    }
    return n;
}

static void loadTags(void)
{
    tagCount = 0;
    memset(tags, 0, sizeof tags);
    const char *path = getenv("TAGACCESS_STANDIN_TAGS");
    FILE *f = path ? fopen(path, "r") : NULL;
    if (!f)
        return;
    char line[2048];
    while (tagCount < MAX_TAGS && fgets(line, sizeof line, f)) {
        char *field[3] = { line, NULL, NULL };
        for (int i = 1; i < 3 && field[i - 1] && (field[i] = strchr(field[i - 1], ',')); i++)
            *field[i]++ = 0;
        Tag *t = &tags[tagCount];
        uint8_t epc[62];
        int epcLen = parseHex(field[0], epc, sizeof epc) & ~1;
        if (epcLen == 0)
            continue;
        /* The EPC memory holds 128 bits (or the EPC given, if longer) behind StoredCRC and PC. */
        t->size[BANK_RESERVED] = 8;
        t->size[BANK_EPC] = 4 + (epcLen > 16 ? epcLen : 16);
        t->mem[BANK_EPC][2] = (uint8_t)((epcLen / 2) << 3);
        memcpy(t->mem[BANK_EPC] + 4, epc, epcLen);
        updateCrc(t);
        for (int b = 1; b < 3; b++)
            if (field[b])
                t->size[BANK_TID + b - 1] = parseHex(field[b], t->mem[BANK_TID + b - 1], MAX_BANK) & ~1;
        tagCount++;
    }
    fclose(f);
}

/* Select list, as sent before each inventory and tag access. */
#define MAX_SELECT 8
static Gen2Select selects[MAX_SELECT];
static int selectCount;

static int maskMatches(const Tag *t, const Gen2Select *s)
{
    if (s->memoryBank > BANK_USER || s->maskBitPointer + s->maskBitLength > (uint32_t)t->size[s->memoryBank] * 8)
        return 0;
    for (int i = 0; i < s->maskBitLength; i++) {
        uint32_t p = s->maskBitPointer + i;
        int tagBit = (t->mem[s->memoryBank][p / 8] >> (7 - p % 8)) & 1;
        int maskBit = (s->mask[i / 8] >> (7 - i % 8)) & 1;
        if (tagBit != maskBit)
            return 0;
    }
    return 1;
}

/* A tag answers when alive and its flag is asserted after the select list (Gen2 select actions). */
static int answers(const Tag *t)
{
    if (t->killed)
        return 0;
    int flag = 1;
    for (int i = 0; i < selectCount; i++) {
        int a = selects[i].action & 7;
        if (maskMatches(t, &selects[i])) {
            if (a == 0 || a == 1) flag = 1;
            else if (a == 4 || a == 5) flag = 0;
            else if (a == 3) flag = !flag;
        } else {
            if (a == 0 || a == 2) flag = 0;
            else if (a == 4 || a == 6) flag = 1;
            else if (a == 7) flag = !flag;
        }
    }
    return flag;
}

static Tag *singulate(void)
{
    for (int i = 0; i < tagCount; i++)
        if (answers(&tags[i]))
            return &tags[i];
    return NULL;
}

static uint32_t be32(const uint8_t *p) { return (uint32_t)p[0] << 24 | p[1] << 16 | p[2] << 8 | p[3]; }

/* 1 secured, 0 open (no password sent to a tag that has one), -1 wrong password (no reply). */
static int accessState(const Tag *t, const uint8_t *pwd)
{
    uint32_t given = be32(pwd), own = be32(t->mem[BANK_RESERVED] + 4);
    if (given == 0)
        return own == 0;
    return given == own ? 1 : -1;
}

static int lockField(int bank, uint32_t wordPtr)
{
    return bank == BANK_RESERVED ? (wordPtr < 2 ? 0 : 1) : bank + 1;
}

/* ---- connection ---- */

static int connPort;
static ReadCallback readCb;
static WriteCallback writeCb;
static pthread_cond_t replyCond = PTHREAD_COND_INITIALIZER;
static uint8_t reply[1024];
static int replyLength;

EXPORT int ConnectEx(int port, ReadCallback read, WriteCallback write)
{
    pthread_once(&once, init);
    pthread_mutex_lock(&lock);
    connPort = port;
    readCb = read;
    writeCb = write;
    replyLength = 0;
    selectCount = 0;
    loadTags();
    pthread_mutex_unlock(&lock);
    return ERR_NONE;
}

EXPORT int Disconnect(void)
{
    pthread_mutex_lock(&lock);
    readCb = NULL;
    writeCb = NULL;
    pthread_mutex_unlock(&lock);
    return ERR_NONE;
}

/* Frames from the device: a 10-byte header (byte 6 group, byte 7 code, bytes 8-9 big-endian
 * payload length) and the payload. Identity replies (group 0x10) answer a pending request. */
EXPORT int PutData(const uint8_t *data, int length)
{
    if (!data || length < 10)
        return ERR_PARAM;
    pthread_mutex_lock(&lock);
    if (data[6] == 0x10 && length <= (int)sizeof reply) {
        memcpy(reply, data, length);
        replyLength = length;
        pthread_cond_broadcast(&replyCond);
    }
    pthread_mutex_unlock(&lock);
    return ERR_NONE;
}

/* Asks the device for one identity item and copies the value of the first TLV of the reply. */
static int requestIdentity(uint8_t cmd, uint8_t *value, int max, int *length)
{
    uint8_t request[10] = { 0x80, 0, 0, 0, 0, 0, 0x10, cmd, 0, 0 };
    pthread_mutex_lock(&lock);
    WriteCallback write = writeCb;
    int port = connPort;
    replyLength = 0;
    pthread_mutex_unlock(&lock);
    if (!write || write(port, request, sizeof request) != (int)sizeof request)
        return ERR_IO;

    struct timespec until;
    clock_gettime(CLOCK_REALTIME, &until);
    until.tv_sec += 2;
    int err = ERR_NONE;
    pthread_mutex_lock(&lock);
    while (!(replyLength >= 12 && reply[7] == cmd) && err == ERR_NONE)
        if (pthread_cond_timedwait(&replyCond, &lock, &until) == ETIMEDOUT)
            err = ERR_TIMEOUT;
    if (err == ERR_NONE) {
        int n = reply[11];
        if (n > replyLength - 12) n = replyLength - 12;
        if (n > max) n = max;
        memcpy(value, reply + 12, n);
        *length = n;
    }
    replyLength = 0;
    pthread_mutex_unlock(&lock);
    return err;
}

EXPORT int Get_BoardFWInfo(VersionInfo *info)
{
    int n = 0;
    int err = requestIdentity(1, info->info, sizeof info->info, &n);
    info->infoLength = (uint8_t)n;
    return err;
}

EXPORT int Get_BoardSNInfo(VersionInfo *info)
{
    int n = 0;
    int err = requestIdentity(2, info->info, sizeof info->info, &n);
    int len = 0;
    while (len < n && info->info[len] != 0)
        len++;
    info->infoLength = (uint8_t)len;
    return err;
}

/* The device sends the MAC lowest byte first; the caller gets it in reading order. */
EXPORT int Get_BTMACInfo(uint8_t *mac)
{
    uint8_t wire[6] = { 0 };
    int n = 0;
    int err = requestIdentity(3, wire, sizeof wire, &n);
    if (err == ERR_NONE && n < 6)
        err = ERR_IO;
    if (err == ERR_NONE)
        for (int i = 0; i < 6; i++)
            mac[i] = wire[5 - i];
    return err;
}

/* ---- device settings ---- */

#define BYTE_SETTING(name, field) \
    EXPORT int Get_##name(uint8_t *v) { pthread_once(&once, init); pthread_mutex_lock(&lock); *v = S.field; pthread_mutex_unlock(&lock); return ERR_NONE; } \
    EXPORT int Set_##name(uint8_t *v) { pthread_once(&once, init); pthread_mutex_lock(&lock); S.field = *v; pthread_mutex_unlock(&lock); return ERR_NONE; }
#define RECORD_SETTING(name, type, field) \
    EXPORT int Get_##name(type *v) { pthread_once(&once, init); pthread_mutex_lock(&lock); *v = S.field; pthread_mutex_unlock(&lock); return ERR_NONE; } \
    EXPORT int Set_##name(type *v) { pthread_once(&once, init); pthread_mutex_lock(&lock); S.field = *v; pthread_mutex_unlock(&lock); return ERR_NONE; }

BYTE_SETTING(Vibrator, vibrator)
BYTE_SETTING(Beeper, beeper)
BYTE_SETTING(AutoOffTime, autoOffTime)
BYTE_SETTING(ReadMode, readMode)
BYTE_SETTING(OperatingMode, operatingMode)
BYTE_SETTING(DataFormat, dataFormat)
BYTE_SETTING(DataInfo, dataInfo)
BYTE_SETTING(DataTerminator, dataTerminator)
RECORD_SETTING(DataRange, DataRange, dataRange)
RECORD_SETTING(ScreenOffTime, ScreenOffTime, screenOffTime)
RECORD_SETTING(FreqLBT, FreqLBT, lbt)
RECORD_SETTING(TxRxCfg, TxRxCfg, txRx)
RECORD_SETTING(FreqHop, FreqHop, hop)
RECORD_SETTING(Gen2_InventoryCfg, Gen2InventoryCfg, inv)
RECORD_SETTING(Gen2_ProtocolCfg, Gen2ProtocolCfg, prot)

EXPORT int Set_FreqProfile(FreqProfile *v) { pthread_once(&once, init); pthread_mutex_lock(&lock); S.profile = *v; pthread_mutex_unlock(&lock); return ERR_NONE; }
EXPORT int Get_FreqProfileInfo(FreqProfile *v) { pthread_once(&once, init); pthread_mutex_lock(&lock); *v = S.profile; pthread_mutex_unlock(&lock); return ERR_NONE; }
EXPORT int Set_DisplayOutput(DisplayOutput *v) { pthread_once(&once, init); pthread_mutex_lock(&lock); S.displayOutput = *v; pthread_mutex_unlock(&lock); return ERR_NONE; }

EXPORT int Get_FindDevice(uint8_t *v) { pthread_once(&once, init); pthread_mutex_lock(&lock); memcpy(v, S.findDevice, 2); pthread_mutex_unlock(&lock); return ERR_NONE; }
EXPORT int Set_FindDevice(uint8_t *v) { pthread_once(&once, init); pthread_mutex_lock(&lock); memcpy(S.findDevice, v, 2); pthread_mutex_unlock(&lock); return ERR_NONE; }

EXPORT int Get_Register(Register *r) { pthread_once(&once, init); pthread_mutex_lock(&lock); r->data = S.registers[r->addr % sizeof S.registers]; pthread_mutex_unlock(&lock); return ERR_NONE; }

EXPORT int Set_MultiCmdFlag(int flag) { (void)flag; return ERR_NONE; }
/* The simulated reader is a US unit. */
EXPORT int Get_SKU(uint8_t *v) { *v = 2; return ERR_NONE; }
EXPORT int Get_Temperature(uint8_t *v) { *v = 25; return ERR_NONE; }
EXPORT int Get_BatteryInfo(uint8_t *v) { *v = 100; return ERR_NONE; }

EXPORT int Factory_Reset(void) { pthread_once(&once, init); pthread_mutex_lock(&lock); defaults(); pthread_mutex_unlock(&lock); return ERR_NONE; }

/* Time: years since 2000, month, day, hour, minute, second. The clock runs on from the set value. */
EXPORT int Set_Time(uint8_t *t)
{
    pthread_once(&once, init);
    struct tm tm = { .tm_year = t[0] + 100, .tm_mon = t[1] - 1, .tm_mday = t[2], .tm_hour = t[3], .tm_min = t[4], .tm_sec = t[5] };
    pthread_mutex_lock(&lock);
    S.timeOffset = (long)(timegm(&tm) - time(NULL));
    pthread_mutex_unlock(&lock);
    return ERR_NONE;
}

EXPORT int Get_Time(VersionInfo *info)
{
    pthread_once(&once, init);
    pthread_mutex_lock(&lock);
    time_t now = time(NULL) + S.timeOffset;
    pthread_mutex_unlock(&lock);
    struct tm tm;
    gmtime_r(&now, &tm);
    uint8_t t[6] = { (uint8_t)(tm.tm_year - 100), (uint8_t)(tm.tm_mon + 1), (uint8_t)tm.tm_mday, (uint8_t)tm.tm_hour, (uint8_t)tm.tm_min, (uint8_t)tm.tm_sec };
    memcpy(info->info, t, 6);
    info->infoLength = 6;
    return ERR_NONE;
}

/* ---- Gen2 tag access ---- */

EXPORT int Gen2_Select(Gen2Select *s)
{
    pthread_mutex_lock(&lock);
    if (s->mode == 0 || s->mode == 2)
        selectCount = 0;
    if (s->mode != 0 && selectCount < MAX_SELECT)
        selects[selectCount++] = *s;
    pthread_mutex_unlock(&lock);
    return ERR_NONE;
}

EXPORT int Gen2_Read(Gen2Read *r)
{
    int err = ERR_NONE;
    pthread_mutex_lock(&lock);
    Tag *t = singulate();
    int state = t ? accessState(t, r->pwd) : 0;
    uint32_t start = r->wordPtr * 2;
    if (!t)
        err = ERR_GEN2_SELECT;
    else if (state < 0)
        err = ERR_GEN2_ACCESS;
    else if (r->memoryBank > BANK_USER || start + r->numBytesToRead > (uint32_t)t->size[r->memoryBank])
        err = ERR_GEN2_MEMOVERRUN;
    else if (r->memoryBank == BANK_RESERVED && !state) {
        /* A locked password can't be read without the access password. */
        for (uint32_t w = r->wordPtr; w * 2 < start + r->numBytesToRead; w++)
            if (t->pwdWrite[lockField(BANK_RESERVED, w)])
                err = ERR_GEN2_MEMLOCKED;
    }
    if (err == ERR_NONE)
        memcpy(r->data, t->mem[r->memoryBank] + start, r->numBytesToRead);
    pthread_mutex_unlock(&lock);
    return err;
}

EXPORT int Gen2_Write(Gen2Write *w)
{
    int err = ERR_NONE;
    w->tagReply = 0;
    pthread_mutex_lock(&lock);
    Tag *t = singulate();
    int state = t ? accessState(t, w->pwd) : 0;
    if (!t)
        err = ERR_GEN2_SELECT;
    else if (state < 0)
        err = ERR_GEN2_ACCESS;
    else if (w->memoryBank > BANK_USER || w->wordPtr * 2 + 2 > (uint32_t)t->size[w->memoryBank]) {
        err = ERR_GEN2_MEMOVERRUN;
        w->tagReply = TAG_REPLY_MEMOVERRUN;
    } else {
        int f = lockField(w->memoryBank, w->wordPtr);
        if (t->pwdWrite[f] && (t->perma[f] || !state)) {
            err = ERR_GEN2_MEMLOCKED;
            w->tagReply = TAG_REPLY_MEMLOCKED;
        }
    }
    if (err == ERR_NONE) {
        memcpy(t->mem[w->memoryBank] + w->wordPtr * 2, w->data, 2);
        if (w->memoryBank == BANK_EPC && w->wordPtr > 0)
            updateCrc(t);
    }
    pthread_mutex_unlock(&lock);
    return err;
}

/* mask: 10 mask bits then 10 action bits, two a field (password/write lock, permalock), in the
 * order kill password, access password, EPC, TID, User; most significant bit first. */
EXPORT int Gen2_Lock(Gen2Lock *l)
{
    int err = ERR_NONE;
    l->tagReply = 0;
    uint32_t bits = (uint32_t)l->mask[0] << 16 | l->mask[1] << 8 | l->mask[2];
#define BIT(i) ((bits >> (23 - (i))) & 1)
    pthread_mutex_lock(&lock);
    Tag *t = singulate();
    if (!t)
        err = ERR_GEN2_SELECT;
    else if (accessState(t, l->pwd) != 1)
        err = ERR_GEN2_ACCESS;
    for (int f = 0; f < 5 && err == ERR_NONE; f++) {
        int changesWrite = BIT(2 * f) && BIT(10 + 2 * f) != t->pwdWrite[f];
        int clearsPerma = BIT(2 * f + 1) && !BIT(11 + 2 * f) && t->perma[f];
        if (t->perma[f] && (changesWrite || clearsPerma)) {
            err = ERR_GEN2_MEMLOCKED;
            l->tagReply = TAG_REPLY_MEMLOCKED;
        }
    }
    for (int f = 0; f < 5 && err == ERR_NONE; f++) {
        if (BIT(2 * f)) t->pwdWrite[f] = (uint8_t)BIT(10 + 2 * f);
        if (BIT(2 * f + 1)) t->perma[f] = (uint8_t)BIT(11 + 2 * f);
    }
#undef BIT
    pthread_mutex_unlock(&lock);
    return err;
}

EXPORT int Gen2_Kill(Gen2Kill *k)
{
    int err = ERR_NONE;
    k->tagReply = 0;
    pthread_mutex_lock(&lock);
    Tag *t = singulate();
    uint32_t own = t ? be32(t->mem[BANK_RESERVED]) : 0;
    if (!t)
        err = ERR_GEN2_SELECT;
    else if (own == 0)
        err = ERR_GEN2_OTHER; /* a tag with a zero kill password does not kill */
    else if (be32(k->pwd) != own)
        err = ERR_GEN2_ACCESS;
    else
        t->killed = 1;
    pthread_mutex_unlock(&lock);
    return err;
}

/* ---- inventory runner ---- */

static volatile int stopRequested;

static uint32_t frequencyOf(uint8_t profile)
{
    switch (profile) {
    case 1: return 865700;
    case 2: return 902750;
    case 3: case 7: return 916800;
    case 5: return 920625;
    default: return 920250;
    }
}

static uint32_t millis(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (uint32_t)(ts.tv_sec * 1000 + ts.tv_nsec / 1000000);
}

/* Runs roundCnt rounds (0: until Inventory_RunnerStop), calling the cycle callback after each
 * round and the finished callback at the end, then returns. The tag list gathers the tags of the
 * whole run; with option 1 (unique tags) each tag goes in once. */
EXPORT int Inventory_RunnerStart(InventoryOption *option, InventoryCallback cycle, InventoryCallback finished, InventoryData *data)
{
    pthread_once(&once, init);
    stopRequested = 0;
    data->tagListSize = 0;
    memset(&data->statistics, 0, sizeof data->statistics);
    int reported[MAX_TAGS] = { 0 };
    for (uint32_t round = 0; (option->roundCnt == 0 || round < option->roundCnt) && !stopRequested; round++) {
        pthread_mutex_lock(&lock);
        data->statistics.timestamp = millis();
        data->statistics.roundCnt = round + 1;
        data->statistics.Q = S.inv.startQ;
        data->statistics.frequency = frequencyOf(S.profile.profile);
        for (int i = 0; i < tagCount; i++) {
            Tag *t = &tags[i];
            if (!answers(t))
                continue;
            data->statistics.tagCnt++;
            if ((option->options & 1) && reported[i])
                continue;
            if (data->tagListSize >= data->tagListSizeMax)
                continue;
            reported[i] = 1;
            InventoryTag *it = &data->tagList[data->tagListSize++];
            memset(it, 0, sizeof *it);
            it->timestamp = data->statistics.timestamp;
            it->antenna = S.txRx.usedAntenna;
            it->rssiLogI = it->rssiLogQ = 20;
            memcpy(it->pc, t->mem[BANK_EPC] + 2, 2);
            it->epcLength = (uint8_t)epcBytes(t);
            memcpy(it->epc, t->mem[BANK_EPC] + 4, it->epcLength);
            if (S.inv.readTID) {
                it->tidLength = (uint8_t)(t->size[BANK_TID] > 64 ? 64 : t->size[BANK_TID]);
                memcpy(it->tid, t->mem[BANK_TID], it->tidLength);
            }
        }
        pthread_mutex_unlock(&lock);
        if (cycle)
            cycle(data);
        usleep(1000u * (option->inventoryDelay + 10u));
    }
    if (finished)
        finished(data);
    return ERR_NONE;
}

EXPORT int Inventory_RunnerStop(void)
{
    stopRequested = 1;
    return ERR_NONE;
}
