/*
 * Stand-in for the Windows user32.dll, which Linux lacks: only GetSystemMetrics, which OGLScr
 * imports for the primary screen's size. Mono finds it as libuser32.so beside the .exe.
 * Index 0 (SM_CXSCREEN) and 1 (SM_CYSCREEN) answer the X display's width and height; like
 * Windows, any other index or a failure answers 0.
 */
#include <X11/Xlib.h>

int GetSystemMetrics(int nIndex)
{
    Display *display = XOpenDisplay(NULL);
    int value = 0;

    if (display == NULL)
        return 0;
    if (nIndex == 0)
        value = DisplayWidth(display, DefaultScreen(display));
    else if (nIndex == 1)
        value = DisplayHeight(display, DefaultScreen(display));
    XCloseDisplay(display);
    return value;
}
