/*
 * Stand-in for Windows' Imm32.dll (the IME calls ExControl.Imm makes), built as libImm32.so.
 * There is no IME here: whoever plays it (a test, or a run under Xvfb) commits a string with
 * ImmSetCompositionString, and its reading is handed on once through ImmGetCompositionString.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define GCS_RESULTREADSTR 0x0200

static char *reading;
static int reading_len;

intptr_t ImmGetContext(intptr_t hwnd)
{
	return hwnd ? hwnd : 1;
}

int ImmReleaseContext(intptr_t hwnd, intptr_t himc)
{
	(void)hwnd;
	(void)himc;
	return 1;
}

int ImmGetOpenStatus(intptr_t himc)
{
	(void)himc;
	return 1;
}

/* Commits a string: the reading (lpRead, dwReadLen bytes) is kept for GCS_RESULTREADSTR. */
int ImmSetCompositionString(intptr_t himc, int index, const void *comp, int compLen, const void *read, int readLen)
{
	(void)himc;
	(void)index;
	(void)comp;
	(void)compLen;
	free(reading);
	reading = NULL;
	reading_len = 0;
	if (read && readLen > 0) {
		reading = malloc(readLen);
		memcpy(reading, read, readLen);
		reading_len = readLen;
	}
	return 1;
}

/* The reading's length in bytes when asked with no buffer; then its bytes, once. */
int ImmGetCompositionString(intptr_t himc, int index, char *buf, int bufLen)
{
	int len = reading_len;
	(void)himc;
	if (index != GCS_RESULTREADSTR)
		return 0;
	if (!buf || bufLen == 0)
		return len;
	if (len > bufLen)
		len = bufLen;
	memcpy(buf, reading, len);
	if (len < bufLen)
		buf[len] = 0;
	free(reading);
	reading = NULL;
	reading_len = 0;
	return len;
}
