/*
 * Stand-in delle linee di controllo modem (DTR/RTS) per le pseudo-tty di socat.
 * Una pseudo-tty non ha linee modem: Linux risponde ENOTTY a TIOCMGET/TIOCMSET, e la SerialPort
 * di Mono (libMonoPosixHelper, set_signal, chiamata da Open per DTR e RTS) fallisce allora con
 * "Inappropriate ioctl for device". Caricata con LD_PRELOAD, questa libreria risponde a quelle
 * sole richieste come una porta senza linee attive; una porta seriale vera non passa mai di qui.
 * Compilazione: cc -shared -fPIC -o libptymodem.so ptymodem.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*pfnIoctl)(int, unsigned long, ...);
    va_list ap;
    void *pArg;
    int nRet;

    va_start(ap, request);
    pArg = va_arg(ap, void *);
    va_end(ap);
    if (!pfnIoctl)
        pfnIoctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    nRet = pfnIoctl(fd, request, pArg);
    if (nRet == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET && pArg)
            *(int *)pArg = 0;
        return 0;
    }
    return nRet;
}
