/* A plain stand-in for the .NET Framework's mscorwks.dll, the Windows-only ClickOnce host.
   CorLaunchApplication starts nothing: it writes the application's full name, then each
   activation entry, one to a line, to standard output (UTF-16 turned into UTF-8).
   Build: gcc -shared -fPIC -o stubs/mscorwks.dll.so stubs/mscorwks.c */
#include <stdint.h>
#include <stdio.h>

#define S_OK 0
#define E_INVALIDARG ((int32_t)0x80070057)

static void put_line(const uint16_t *text)
{
    static const unsigned char lead[] = { 0, 0xC0, 0xE0, 0xF0 };

    for (; *text; text++)
    {
        uint32_t c = *text;
        if (c >= 0xD800 && c < 0xDC00 && text[1] >= 0xDC00 && text[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++text - 0xDC00);

        int more = c < 0x80 ? 0 : c < 0x800 ? 1 : c < 0x10000 ? 2 : 3;
        putchar(lead[more] | c >> (6 * more));
        while (more--)
            putchar(0x80 | ((c >> (6 * more)) & 0x3F));
    }
    putchar('\n');
}

int32_t CorLaunchApplication(uint32_t hostType, const uint16_t *applicationFullName, int32_t manifestPathsCount,
                             const uint16_t **manifestPaths, int32_t activationDataCount, const uint16_t **activationData,
                             void *processInformation)
{
    if (applicationFullName == NULL || applicationFullName[0] == 0)
        return E_INVALIDARG;

    put_line(applicationFullName);
    for (int32_t i = 0; i < activationDataCount; i++)
        put_line(activationData[i]);
    fflush(stdout);
    return S_OK;
}
