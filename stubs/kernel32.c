/*
 * Stand-in for Windows' GetVersionEx (kernel32.dll), loaded under Mono through the dllmap in
 * cdscommon.dll.config. The version comes from the environment variable CDS_WINDOWS_VERSION in
 * the form major.minor.build.producttype, for example 6.1.7601.1 (1 workstation, 3 server).
 * Returns 0, as the API does when it fails, when the variable is unset or malformed.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
    unsigned int dwOSVersionInfoSize;
    unsigned int dwMajorVersion;
    unsigned int dwMinorVersion;
    unsigned int dwBuildNumber;
    unsigned int dwPlatformId;
    char szCSDVersion[128];
    unsigned short wServicePackMajor;
    unsigned short wServicePackMinor;
    unsigned short wSuiteMask;
    unsigned char wProductType;
    unsigned char wReserved;
} OSVERSIONINFO;

int GetVersionEx(OSVERSIONINFO *ver)
{
    const char *text = getenv("CDS_WINDOWS_VERSION");
    unsigned int major, minor, build, productType;
    char rest;

    if (ver->dwOSVersionInfoSize != sizeof(OSVERSIONINFO) || text == NULL
        || sscanf(text, "%u.%u.%u.%u%c", &major, &minor, &build, &productType, &rest) != 4)
        return 0;

    memset(ver, 0, sizeof(OSVERSIONINFO));
    ver->dwOSVersionInfoSize = sizeof(OSVERSIONINFO);
    ver->dwMajorVersion = major;
    ver->dwMinorVersion = minor;
    ver->dwBuildNumber = build;
    ver->dwPlatformId = 2; /* VER_PLATFORM_WIN32_NT */
    ver->wProductType = (unsigned char)productType;
    return 1;
}
