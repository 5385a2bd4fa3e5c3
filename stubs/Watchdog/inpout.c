/* Stand-in for the inpout32/inpoutx64 port I/O driver: the I/O ports are kept in process memory;
   Out32 records each write, Inp32 reads the last value written to a port. */
#include <stdint.h>

static uint8_t ports[65536];

uint32_t IsInpOutDriverOpen(void) { return 1; }

void Out32(int16_t port, int16_t data) { ports[(uint16_t)port] = (uint8_t)data; }

int16_t Inp32(int16_t port) { return ports[(uint16_t)port]; }
