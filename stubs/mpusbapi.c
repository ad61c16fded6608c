/*
 * STAND-IN for Microchip's USB driver mpusbapi.dll and the hardware behind it, which can't be
 * had here. It is not the driver: it exports the seven _MPUSB* functions that GTP_USB imports
 * and answers as
 *  - one GTP-USB programmer (vid_04d8&pid_ffa2) with a PIC18F4550 on its ICSP lines, whose
 *    flash (erased = 0xFF), write latch, table pointer and device ID are simulated, and which
 *    keeps the firmware parts it is sent;
 *  - one PICkit 2 unit (vid_04d8&pid_0033), firmware 2.32.00, that can enter its bootloader.
 * Its state lasts as long as the process. The build compiles it to libmpusbapi.so, which Mono
 * loads for DllImport("mpusbapi.dll").
 */
#include <stdint.h>
#include <string.h>
#include <strings.h>

#define MPUSB_FAIL    0
#define MPUSB_SUCCESS 1
#define PACKET_SIZE   64

enum { DEV_GTP, DEV_PICKIT, DEVICES };
static const char *vid_pid[DEVICES] = { "vid_04d8&pid_ffa2", "vid_04d8&pid_0033" };

/* One pipe per device and direction: 0 writes, 1 reads. A handle points at one of them. */
typedef struct { int dev; int dir; } pipe_t;
static pipe_t pipes[DEVICES][2] = { { { DEV_GTP, 0 }, { DEV_GTP, 1 } },
                                    { { DEV_PICKIT, 0 }, { DEV_PICKIT, 1 } } };

/* The answer each device holds for the next read; a length of 0 means none. */
static uint8_t answer[DEVICES][PACKET_SIZE];
static uint32_t answer_len[DEVICES];

/* The target: the 22-bit address space of a PIC18F4550. */
#define TARGET_SIZE 0x400000u
#define DEVICE_ID   0x3FFFFEu
#define LATCH_SIZE  32u
static uint8_t memory[TARGET_SIZE];
static uint32_t tblptr;
static uint8_t wreg;
static uint8_t latch[LATCH_SIZE];
static uint32_t latch_used;     /* bit k set: latch[k] was written since the last programming */

/* Firmware parts, indexed as Defines.UPDATE_FIRMWARE_*. */
#define PARTS     6
#define PART_SIZE 0x20000u
static uint8_t part_data[PARTS][PART_SIZE];
static uint32_t part_count[PARTS];
static int part = -1;

static int pickit_bootloader;

__attribute__((constructor)) static void target_init(void)
{
    memset(memory, 0xFF, sizeof memory);
    memory[DEVICE_ID] = 0x00;       /* DEVID1: revision 0 */
    memory[DEVICE_ID + 1] = 0x12;   /* DEVID2: PIC18F4550 */
}

static pipe_t *pipe_of(void *handle, int dir)
{
    for (int d = 0; d < DEVICES; d++)
        if (handle == &pipes[d][dir])
            return handle;
    return 0;
}

/* A core instruction: only MOVLW and MOVWF to the table pointer change anything here. */
static void core_instruction(uint16_t op)
{
    if ((op & 0xFF00) == 0x0E00)
        wreg = (uint8_t)op;
    else if (op == 0x6EF6)
        tblptr = (tblptr & 0x3FFF00) | wreg;
    else if (op == 0x6EF7)
        tblptr = (tblptr & 0x3F00FF) | (uint32_t)wreg << 8;
    else if (op == 0x6EF8)
        tblptr = (tblptr & 0x00FFFF) | (uint32_t)(wreg & 0x3F) << 16;
}

static void latch_write(uint16_t word)
{
    uint32_t k = tblptr & (LATCH_SIZE - 2);
    latch[k] = (uint8_t)word;
    latch[k + 1] = (uint8_t)(word >> 8);
    latch_used |= 3u << k;
}

/* Programs the written latch bytes into the row that holds the table pointer. */
static void latch_program(void)
{
    uint32_t row = tblptr & (TARGET_SIZE - 1) & ~(LATCH_SIZE - 1);
    for (uint32_t k = 0; k < LATCH_SIZE; k++)
        if (latch_used >> k & 1)
            memory[row + k] = latch[k];
    latch_used = 0;
}

/* One 4-bit ICSP command with its payload; a table read returns the byte it shifts out. */
static uint8_t icsp(uint8_t cmd, uint16_t payload)
{
    uint8_t out = 0;
    switch (cmd) {
    case 0x0:                       /* core instruction */
        core_instruction(payload);
        break;
    case 0x9:                       /* table read, post-increment */
        out = memory[tblptr & (TARGET_SIZE - 1)];
        tblptr = (tblptr + 1) & (TARGET_SIZE - 1);
        break;
    case 0xD:                       /* table write, post-increment by 2 */
        latch_write(payload);
        tblptr = (tblptr + 2) & (TARGET_SIZE - 1);
        break;
    case 0xF:                       /* table write, start programming */
        latch_write(payload);
        latch_program();
        break;
    }
    return out;
}

static void gtp_command(const uint8_t *p, uint32_t len)
{
    uint8_t *a = answer[DEV_GTP];
    uint32_t *n = &answer_len[DEV_GTP];

    *n = 0;
    if (len == 0)
        return;
    switch (p[0]) {
    case 0x10:                      /* echo */
        memcpy(a, p, len);
        *n = len;
        break;
    case 0x3E:                      /* detect: a PIC18F does not answer the PIC16F (0x34) entry */
        a[0] = 0x3E;
        a[1] = (len > 1 && p[1] == 0x35) ? memory[DEVICE_ID] : 0;
        a[2] = (len > 1 && p[1] == 0x35) ? memory[DEVICE_ID + 1] : 0;
        *n = 3;
        break;
    case 0x20:                      /* ICSP command: 4-bit command, payload low, payload high */
        if (len >= 4)
            icsp(p[1], (uint16_t)(p[2] | p[3] << 8));
        break;
    case 0x21:                      /* ICSP command that shifts a byte out */
        if (len >= 2) {
            a[0] = 0x21;
            a[1] = icsp(p[1], 0);
            *n = 2;
        }
        break;
    case 0x30:                      /* firmware part that comes next */
        part = (len >= 2 && p[1] < PARTS) ? p[1] : -1;
        if (part >= 0)
            part_count[part] = 0;
        break;
    case 0x31: {                    /* firmware data: length, 24-bit offset, data */
        uint32_t size = len >= 2 ? p[1] : 0;
        uint32_t offset = len >= 5 ? (uint32_t)(p[2] | p[3] << 8 | p[4] << 16) : 0;
        if (part >= 0 && len >= 5 + size && offset + size <= PART_SIZE) {
            memcpy(&part_data[part][offset], p + 5, size);
            if (offset + size > part_count[part])
                part_count[part] = offset + size;
        }
        break;
    }
    case 0x32: {                    /* firmware check: count and byte sum of what the part holds */
        uint32_t count = part >= 0 ? part_count[part] : 0, sum = 0;
        for (uint32_t i = 0; i < count; i++)
            sum += part_data[part][i];
        a[0] = 0x32;
        memcpy(a + 1, &count, 4);
        memcpy(a + 5, &sum, 4);
        *n = 9;
        break;
    }
    }
}

static void pickit_command(const uint8_t *p, uint32_t len)
{
    uint8_t *a = answer[DEV_PICKIT];

    answer_len[DEV_PICKIT] = 0;
    memset(a, 0, PACKET_SIZE);
    if (len == 0)
        return;
    switch (p[0]) {
    case 0x76:                      /* firmware version; the bootloader puts its own in bytes 6-7 */
        if (pickit_bootloader) {
            a[0] = 0x76;
            a[6] = 2;
            a[7] = 1;
        } else {
            a[0] = 2;
            a[1] = 32;
            a[2] = 0;
        }
        answer_len[DEV_PICKIT] = PACKET_SIZE;
        break;
    case 0x6D:                      /* version of the unit's own firmware, not in the bootloader */
        if (!pickit_bootloader) {
            a[0] = 1;
            a[1] = 0;
            a[2] = 3;
            answer_len[DEV_PICKIT] = PACKET_SIZE;
        }
        break;
    case 0x42:                      /* enter bootloader */
    case 0x62:
        pickit_bootloader = 1;
        break;
    case 0xA6:                      /* script, such as Vdd off: accepted */
        break;
    }
}

uint32_t _MPUSBGetDLLVersion(void)
{
    return 0x00010000;
}

uint32_t _MPUSBGetDeviceCount(const char *pVID_PID)
{
    for (int d = 0; d < DEVICES; d++)
        if (pVID_PID && strcasecmp(pVID_PID, vid_pid[d]) == 0)
            return 1;
    return 0;
}

void *_MPUSBOpen(uint32_t instance, const char *pVID_PID, const char *pEP, uint32_t dwDir, uint32_t dwReserved)
{
    (void)dwReserved;
    for (int d = 0; d < DEVICES; d++)
        if (instance == 0 && pVID_PID && strcasecmp(pVID_PID, vid_pid[d]) == 0
            && pEP && strcmp(pEP, "\\MCHP_EP1") == 0 && dwDir <= 1)
            return &pipes[d][dwDir];
    return (void *)-1;              /* INVALID_HANDLE_VALUE */
}

uint32_t _MPUSBWrite(void *handle, void *pData, uint32_t dwLen, uint32_t *pLength, uint32_t dwMilliseconds)
{
    pipe_t *pipe = pipe_of(handle, 0);
    (void)dwMilliseconds;
    if (!pipe || dwLen > PACKET_SIZE) {
        if (pLength)
            *pLength = 0;
        return MPUSB_FAIL;
    }
    if (pipe->dev == DEV_GTP)
        gtp_command(pData, dwLen);
    else
        pickit_command(pData, dwLen);
    if (pLength)
        *pLength = dwLen;
    return MPUSB_SUCCESS;
}

/* Hands over the answer the last write left; with none, the read times out. */
uint32_t _MPUSBRead(void *handle, void *pData, uint32_t dwLen, uint32_t *pLength, uint32_t dwMilliseconds)
{
    pipe_t *pipe = pipe_of(handle, 1);
    uint32_t n;
    (void)dwMilliseconds;
    if (!pipe || answer_len[pipe->dev] == 0) {
        if (pLength)
            *pLength = 0;
        return MPUSB_FAIL;
    }
    n = answer_len[pipe->dev] < dwLen ? answer_len[pipe->dev] : dwLen;
    memcpy(pData, answer[pipe->dev], n);
    answer_len[pipe->dev] = 0;
    if (pLength)
        *pLength = n;
    return MPUSB_SUCCESS;
}

uint32_t _MPUSBReadInt(void *handle, void *pData, uint32_t dwLen, uint32_t *pLength, uint32_t dwMilliseconds)
{
    return _MPUSBRead(handle, pData, dwLen, pLength, dwMilliseconds);
}

int _MPUSBClose(void *handle)
{
    return pipe_of(handle, 0) || pipe_of(handle, 1);
}
