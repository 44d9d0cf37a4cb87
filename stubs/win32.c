/* Stand-in for the Windows calls that MainForm makes, built as libkernel32.so and
   libuser32.so: GetTickCount64 is the real time since boot; the cursor and mouse calls do
   nothing. */
#include <time.h>

unsigned long long GetTickCount64(void)
{
    struct timespec now;
    clock_gettime(CLOCK_BOOTTIME, &now);
    return (unsigned long long)now.tv_sec * 1000 + now.tv_nsec / 1000000;
}

int SetCursorPos(int x, int y)
{
    return 1;
}

void mouse_event(int flags, int dx, int dy, int buttons, int extraInfo)
{
}
