/*
 * Stand-in for the maker's native licensing SDK library "Licensing" (libLicensing.so),
 * which can't be had. It exports only the functions that the .NET wrapper
 * TalvoDor.FourHeights.Licensing calls. Strings cross as UTF-16 (CharSet.Unicode),
 * handles are reference-counted and the last error is kept per thread.
 *
 * Key format: groups joined by '-', the first group the decimal license id and the
 * others letters and digits ("1042-7HQX-K2LM" has id 1042). Any other key fails with
 * ERR_UNKNOWN_FORMAT and a message.
 * The Os-scope system fingerprint is a 64-bit FNV-1a hash of /etc/machine-id (of the
 * host name where there is none), as 16 hex digits.
 */
#define _DEFAULT_SOURCE
#include <ctype.h>
#include <stdatomic.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <uchar.h>
#include <unistd.h>

/* ErrorCode in src/TalvoDor.FourHeights.Licensing/Internal/ErrorCode.cs */
enum { ERR_SUCCESS = 0, ERR_NOT_SUPPORTED = 1, ERR_UNKNOWN_FORMAT = 7 };
enum { SCOPE_OS = 0 };

typedef struct { atomic_int refs; int id; } License;

static _Thread_local int last_error;
static _Thread_local char16_t last_message[256];

static void set_error(int code, const char *message)
{
    size_t i = 0;
    for (; message[i] && i < 255; i++)
        last_message[i] = (char16_t)(unsigned char)message[i];
    last_message[i] = 0;
    last_error = code;
}

/* Copies s into buffer (nBufferSize chars with the terminating 0); returns the size s needs. */
static size_t copy_out(const char16_t *s, char16_t *buffer, size_t nBufferSize)
{
    size_t n = 0;
    while (s[n])
        n++;
    if (buffer && nBufferSize) {
        size_t m = n < nBufferSize - 1 ? n : nBufferSize - 1;
        memcpy(buffer, s, m * sizeof(char16_t));
        buffer[m] = 0;
    }
    return n + 1;
}

void Licensing_Initialize(void) {}
void Licensing_Uninitialize(void) {}

int Licensing_GetLastError(void) { return last_error; }

size_t Licensing_GetLastErrorMessageW(char16_t *pBuffer, size_t nBufferSize)
{
    return last_message[0] ? copy_out(last_message, pBuffer, nBufferSize) : 0;
}

void Licensing_SetLastErrorW(int errorCode, const char16_t *errorMessage)
{
    size_t i = 0;
    for (; errorMessage && errorMessage[i] && i < 255; i++)
        last_message[i] = errorMessage[i];
    last_message[i] = 0;
    last_error = errorCode;
}

void Licensing_AddRef(void *handle)
{
    if (handle)
        atomic_fetch_add(&((License *)handle)->refs, 1);
}

void Licensing_Release(void *handle)
{
    if (handle && atomic_fetch_sub(&((License *)handle)->refs, 1) == 1)
        free(handle);
}

int Licensing_Equals(void *handle, void *handleOther) { return handle == handleOther; }

int Licensing_GetHashCode(void *handle) { return (int)((uintptr_t)handle ^ ((uintptr_t)handle >> 32)); }

void *Licensing_License_NewW(const char16_t *licenseKey)
{
    size_t i = 0;
    long long id = 0;
    for (; licenseKey && licenseKey[i] >= '0' && licenseKey[i] <= '9' && id <= INT32_MAX; i++)
        id = id * 10 + (licenseKey[i] - '0');
    /* the id group, then one or more '-' each followed by a group of letters and digits */
    int ok = i > 0 && id <= INT32_MAX && licenseKey[i] == '-';
    for (; ok && licenseKey[i]; i++) {
        if (licenseKey[i] == '-')
            ok = licenseKey[i + 1] != 0 && licenseKey[i + 1] != '-';
        else
            ok = licenseKey[i] < 128 && isalnum(licenseKey[i]);
    }
    if (!ok) {
        set_error(ERR_UNKNOWN_FORMAT, "Unknown license key format: expected groups joined by '-', the first the decimal license id (e.g. 1042-7HQX-K2LM)");
        return NULL;
    }
    License *license = malloc(sizeof *license);
    atomic_init(&license->refs, 1);
    license->id = (int)id;
    set_error(ERR_SUCCESS, "");
    return license;
}

int Licensing_License_GetId(void *handle)
{
    set_error(ERR_SUCCESS, "");
    return ((License *)handle)->id;
}

size_t Licensing_License_ComputeSystemFingerprintW(void *handle, int scope, char16_t *pBuffer, size_t nBufferSize)
{
    (void)handle;
    if (scope != SCOPE_OS) {
        set_error(ERR_NOT_SUPPORTED, "Only the Os scope is supported");
        return 0;
    }
    char source[256] = "";
    FILE *f = fopen("/etc/machine-id", "r");
    if (!f || !fgets(source, sizeof source, f) || !source[0])
        gethostname(source, sizeof source - 1);
    if (f)
        fclose(f);
    source[strcspn(source, "\r\n")] = 0;

    uint64_t hash = 0xcbf29ce484222325ULL;
    for (const char *p = source; *p; p++)
        hash = (hash ^ (unsigned char)*p) * 0x100000001b3ULL;

    char hex[17];
    char16_t fingerprint[17];
    snprintf(hex, sizeof hex, "%016llx", (unsigned long long)hash);
    for (int i = 0; i < 17; i++)
        fingerprint[i] = (char16_t)hex[i];
    set_error(ERR_SUCCESS, "");
    return copy_out(fingerprint, pBuffer, nBufferSize);
}
