/*
 * Stand-in for the Windows console calls of kernel32 that log4net's ColoredConsoleAppender
 * makes (CommonInformation's Log.cs writes to it), so that the log runs under Mono on Linux. Mono finds it as
 * libKernel32.so beside the assemblies. Text colours become ANSI escape sequences.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>

typedef struct { int16_t x, y; } Coord;
typedef struct { int16_t left, top, right, bottom; } SmallRect;
typedef struct { Coord size; Coord cursorPosition; uint16_t attributes; SmallRect window; Coord maximumWindowSize; } ScreenBufferInfo;

#define STD_ERROR_HANDLE ((uint32_t)-12)
#define FOREGROUND_INTENSITY 0x0008
#define BACKGROUND_INTENSITY 0x0080

static uint16_t currentAttributes = 0x0007;

int GetConsoleOutputCP(void)
{
    return 65001; /* UTF-8 */
}

intptr_t GetStdHandle(uint32_t type)
{
    return type == STD_ERROR_HANDLE ? STDERR_FILENO : STDOUT_FILENO;
}

int GetConsoleScreenBufferInfo(intptr_t handle, ScreenBufferInfo *info)
{
    memset(info, 0, sizeof(*info));
    info->size.x = 80;
    info->size.y = 25;
    info->attributes = currentAttributes;
    return 1;
}

/* Windows colour bits are blue 1, green 2, red 4; ANSI colour numbers are red 1, green 2, blue 4. */
static int AnsiColour(uint16_t bits)
{
    return ((bits & 4) ? 1 : 0) | (bits & 2) | ((bits & 1) ? 4 : 0);
}

/* The attributes that GetConsoleScreenBufferInfo reported first bring back the terminal's own colours. */
int SetConsoleTextAttribute(intptr_t handle, uint16_t attributes)
{
    char escape[32];
    int length = attributes == 0x0007 ? snprintf(escape, sizeof(escape), "\033[0m") : snprintf(escape, sizeof(escape), "\033[0;%s%d;%d%sm",
                          (attributes & FOREGROUND_INTENSITY) ? "1;" : "", 30 + AnsiColour(attributes & 7),
                          40 + AnsiColour((attributes >> 4) & 7), (attributes & BACKGROUND_INTENSITY) ? ";5" : "");
    currentAttributes = attributes;
    return write((int)handle, escape, length) == length;
}
