/* Stands in for Windows' user32.dll: the window calls that script.cs makes, printed and answered
   with success; nothing changes on screen. */
#include <stdint.h>
#include <stdio.h>

#define WINDOW ((void *)0x1000)

void *GetActiveWindow(void)
{
    printf("GetActiveWindow %p\n", WINDOW);
    fflush(stdout);
    return WINDOW;
}

int SetWindowLong(void *hWnd, int nIndex, uint32_t dwNewLong)
{
    printf("SetWindowLong %p index=%d style=0x%x\n", hWnd, nIndex, dwNewLong);
    fflush(stdout);
    return 1;
}

int SetWindowPos(void *hWnd, void *hWndInsertAfter, int X, int Y, int cx, int cy, uint32_t uFlags)
{
    printf("SetWindowPos %p %s x=%d y=%d cx=%d cy=%d flags=%u\n", hWnd,
           hWndInsertAfter == (void *)-1 ? "topmost" : "not topmost", X, Y, cx, cy, uFlags);
    fflush(stdout);
    return 1;
}

int SetLayeredWindowAttributes(void *hwnd, uint32_t crKey, uint8_t bAlpha, uint32_t dwFlags)
{
    printf("SetLayeredWindowAttributes %p key=0x%x alpha=%u flags=0x%x\n", hwnd, crKey, bAlpha, dwFlags);
    fflush(stdout);
    return 1;
}
