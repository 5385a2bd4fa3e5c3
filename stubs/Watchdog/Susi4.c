/* Stand-in for the Advantech SUSI4 library (Susi4.dll): library state and watchdog timers kept in
   process memory. An expired timer is where the board would reset; its trigger then fails. */
#include <stdint.h>
#include <time.h>

#define SUSI_STATUS_NOT_INITIALIZED 0xFFFFFFFFu
#define SUSI_STATUS_INITIALIZED 0xFFFFFFFEu
#define SUSI_STATUS_INVALID_PARAMETER 0xFFFFFEFFu
#define SUSI_STATUS_UNSUPPORTED 0xFFFFFCFFu
#define SUSI_STATUS_TIMEOUT 0xFFFFFBFEu
#define SUSI_STATUS_ERROR 0xFFFFF0FFu
#define SUSI_STATUS_SUCCESS 0u
#define SUSI_ID_WDT_MAX_TIME 15 /* the item the caller queries (its own name: maxTime) */

#ifndef WDT_COUNT
#define WDT_COUNT 1
#endif
#ifndef WDT_MAX_MS
#define WDT_MAX_MS 65535000u
#endif

static int initialized;
static struct { int running; uint32_t event, reset; int64_t deadline; } wdt[WDT_COUNT];

static int64_t now_ms(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return (int64_t)t.tv_sec * 1000 + t.tv_nsec / 1000000;
}

static uint32_t check(uint32_t id)
{
    if (!initialized) return SUSI_STATUS_NOT_INITIALIZED;
    return id < WDT_COUNT ? SUSI_STATUS_SUCCESS : SUSI_STATUS_UNSUPPORTED;
}

uint32_t SusiLibInitialize(void)
{
    if (initialized) return SUSI_STATUS_INITIALIZED;
    initialized = 1;
    return SUSI_STATUS_SUCCESS;
}

uint32_t SusiLibUninitialize(void)
{
    if (!initialized) return SUSI_STATUS_NOT_INITIALIZED;
    initialized = 0;
    for (int i = 0; i < WDT_COUNT; i++) wdt[i].running = 0;
    return SUSI_STATUS_SUCCESS;
}

uint32_t SusiWDogGetCaps(uint32_t id, uint32_t item, uint32_t *value)
{
    uint32_t s = check(id);
    if (s) return s;
    if (!value) return SUSI_STATUS_INVALID_PARAMETER;
    if (item != SUSI_ID_WDT_MAX_TIME) return SUSI_STATUS_UNSUPPORTED;
    *value = WDT_MAX_MS;
    return SUSI_STATUS_SUCCESS;
}

uint32_t SusiWDogStart(uint32_t id, uint32_t delay, uint32_t event, uint32_t reset, uint32_t type)
{
    uint32_t s = check(id);
    if (s) return s;
    if (delay > WDT_MAX_MS || event > WDT_MAX_MS || reset > WDT_MAX_MS || (event == 0 && reset == 0))
        return SUSI_STATUS_INVALID_PARAMETER;
    (void)type;
    wdt[id].event = event;
    wdt[id].reset = reset;
    wdt[id].deadline = now_ms() + delay + event + reset;
    wdt[id].running = 1;
    return SUSI_STATUS_SUCCESS;
}

uint32_t SusiWDogTrigger(uint32_t id)
{
    uint32_t s = check(id);
    if (s) return s;
    if (!wdt[id].running) return SUSI_STATUS_ERROR;
    int64_t t = now_ms();
    if (t > wdt[id].deadline) return SUSI_STATUS_TIMEOUT;
    wdt[id].deadline = t + wdt[id].event + wdt[id].reset;
    return SUSI_STATUS_SUCCESS;
}

uint32_t SusiWDogStop(uint32_t id)
{
    uint32_t s = check(id);
    if (s) return s;
    wdt[id].running = 0;
    return SUSI_STATUS_SUCCESS;
}
