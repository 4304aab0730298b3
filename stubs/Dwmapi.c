/* Stands in for Windows' Dwmapi.dll: the frame call that script.cs makes, printed and answered with
   success (S_OK). */
#include <stdint.h>
#include <stdio.h>

typedef struct
{
    int cxLeftWidth;
    int cxRightWidth;
    int cyTopHeight;
    int cyBottomHeight;
} MARGINS;

uint32_t DwmExtendFrameIntoClientArea(void *hWnd, const MARGINS *margins)
{
    printf("DwmExtendFrameIntoClientArea %p left=%d right=%d top=%d bottom=%d\n", hWnd, margins->cxLeftWidth,
           margins->cxRightWidth, margins->cyTopHeight, margins->cyBottomHeight);
    fflush(stdout);
    return 0;
}
