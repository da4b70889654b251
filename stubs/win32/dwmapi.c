/* Stand-in for Windows' dwmapi.dll under Mono (libdwmapi.so): desktop composition is off,
   and the other calls answer S_OK (0) as Windows does when there is nothing to do. */
#include <stdint.h>

int DwmIsCompositionEnabled(int *pfEnabled)
{
    if (pfEnabled)
        *pfEnabled = 0;
    return 0;
}

int DwmExtendFrameIntoClientArea(void *hWnd, void *pMarInset)
{
    return 0;
}

int DwmSetWindowAttribute(void *hwnd, int attr, int *attrValue, int attrSize)
{
    return 0;
}
