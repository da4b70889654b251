/* Stand-in for Windows' user32.dll under Mono (libuser32.so): SendMessageA/SendMessageW answer 0.
   For WM_COPYDATA the payload is what the parent window would receive: it is printed to standard
   output as one line, "WM_COPYDATA <target handle> <payload>", so a run shows it. */
#include <stdint.h>
#include <stdio.h>

#define WM_COPYDATA 0x004A

typedef struct
{
    uintptr_t dwData;
    uint32_t cbData;
    void *lpData;
} COPYDATASTRUCT;

static intptr_t send_message(void *hwnd, uint32_t msg, uintptr_t wParam, intptr_t lParam)
{
    if (msg == WM_COPYDATA && lParam)
    {
        const COPYDATASTRUCT *data = (const COPYDATASTRUCT *)lParam;
        uint32_t length = data->cbData;
        const char *text = (const char *)data->lpData;
        while (length > 0 && text[length - 1] == '\0')
            length--;
        printf("WM_COPYDATA %ld ", (long)(intptr_t)hwnd);
        for (uint32_t i = 0; i < length; i++)
            putchar(text[i] == '\n' || text[i] == '\r' ? ' ' : text[i]);
        putchar('\n');
        fflush(stdout);
    }
    return 0;
}

intptr_t SendMessageA(void *hwnd, uint32_t msg, uintptr_t wParam, intptr_t lParam)
{
    return send_message(hwnd, msg, wParam, lParam);
}

intptr_t SendMessageW(void *hwnd, uint32_t msg, uintptr_t wParam, intptr_t lParam)
{
    return send_message(hwnd, msg, wParam, lParam);
}
