/* Loaded with LD_PRELOAD so that Mono's SerialPort opens a pseudo-terminal: a pty refuses the
   modem-line requests (TIOCMGET and the rest) with ENOTTY, and this answers them instead. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int modemLines = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*realIoctl)(int, unsigned long, void *);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (!realIoctl)
        realIoctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    result = realIoctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY)
    {
        switch (request)
        {
        case TIOCMGET: *(int *)arg = modemLines; return 0;
        case TIOCMSET: modemLines = *(int *)arg; return 0;
        case TIOCMBIS: modemLines |= *(int *)arg; return 0;
        case TIOCMBIC: modemLines &= ~*(int *)arg; return 0;
        }
    }
    return result;
}
