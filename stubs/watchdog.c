/* Stand-in for the USB watchdog device. It makes a pseudo-terminal, links it under a serial
   port name (/dev/ttyUSB0 unless another is given), answers the program's probe and prints each
   command it gets. Like the device, when no byte comes within the delay it resets the machine:
   here it only prints that it would. */
#define _XOPEN_SOURCE 600
#define _DEFAULT_SOURCE
#include <fcntl.h>
#include <poll.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <termios.h>
#include <unistd.h>

static const char *linkName = "/dev/ttyUSB0";

static void stop(int signalNumber)
{
    unlink(linkName);
    _exit(0);
}

int main(int argc, char **argv)
{
    int master, slave, delay = 0, armed = 0;
    unsigned char command, parameter;
    struct termios raw;
    struct pollfd input;

    if (argc > 1)
        linkName = argv[1];
    master = posix_openpt(O_RDWR | O_NOCTTY);
    if (master < 0 || grantpt(master) || unlockpt(master))
    {
        perror("pseudo-terminal");
        return 1;
    }
    /* The slave is kept open here, raw, so the master sees no hang-up between two opens. */
    slave = open(ptsname(master), O_RDWR | O_NOCTTY);
    tcgetattr(slave, &raw);
    cfmakeraw(&raw);
    tcsetattr(slave, TCSANOW, &raw);
    unlink(linkName);
    if (symlink(ptsname(master), linkName))
    {
        perror(linkName);
        return 1;
    }
    signal(SIGINT, stop);
    signal(SIGTERM, stop);
    setvbuf(stdout, NULL, _IOLBF, 0);
    printf("watchdog on %s\n", linkName);
    input.fd = master;
    input.events = POLLIN;
    for (;;)
    {
        if (poll(&input, 1, armed ? delay * 1000 : -1) == 0)
        {
            printf("no command for %d s: reset\n", delay);
            armed = 0;
            continue;
        }
        if (read(master, &command, 1) != 1)
            continue;
        armed = delay > 0;
        switch (command)
        {
        case 128:
            /* A probe starts a new session: answers that nobody read are dropped. */
            tcflush(slave, TCIFLUSH);
            write(master, "\x81\x09\x00", 3);
            printf("status\n");
            break;
        case 227:
            if (read(master, &parameter, 1) == 1)
                printf("setting %d\n", parameter);
            write(master, "\xe4\x00", 2);
            break;
        case 243:
            printf("sound on\n");
            break;
        case 244:
            printf("sound off\n");
            break;
        case 255:
            printf("hard reboot: reset\n");
            break;
        default:
            /* A delay in tens of seconds. */
            if (command * 10 != delay)
                printf("delay %d s\n", command * 10);
            delay = command * 10;
            armed = 1;
            break;
        }
    }
}
