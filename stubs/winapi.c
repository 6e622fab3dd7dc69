/*
 * Stand-in for the Windows calls of ContextMenu (dwmapi.dll and user32.dll), which Linux lacks.
 * start.sh builds this file twice, as libdwmapi.so and libuser32.so; Mono finds them through
 * LD_LIBRARY_PATH in place of the Windows DLLs. There is no desktop composition here, so
 * DwmIsCompositionEnabled reports it off and ContextMenu keeps to its class-style shadow; the
 * other calls have no window manager to act on and report success.
 */
#include <stdint.h>

int DwmIsCompositionEnabled(int *enabled)
{
    *enabled = 0;
    return 0;
}

int DwmSetWindowAttribute(void *hwnd, int attribute, int *value, int size)
{
    return 0;
}

int DwmExtendFrameIntoClientArea(void *hwnd, void *margins)
{
    return 0;
}

int ReleaseCapture(void)
{
    return 1;
}

intptr_t SendMessage(void *hwnd, int message, int wParam, int lParam)
{
    return 0;
}
