/*
 * Stand-in for the Windows host the back end was written for, which cannot be had here: a small library
 * loaded with LD_PRELOAD under Mono on Linux. It gives the code two things Linux lacks:
 *  - drive paths: a path that starts with C:\ or C:/ (or holds /C:\ or /C:/ after the working directory
 *    Mono puts in front of a relative path) is mapped to $WINROOT/C/... with '\' turned to '/'; mkdir makes
 *    the missing parents. A bare Windows port name COMn is mapped to /dev/COMn.
 *  - serial lines on a pseudo-terminal: the modem-line ioctls (TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC) answer
 *    success where the real call fails with ENOTTY (Mono's SerialPort.Open sets DTR/RTS); and, as on Windows, a
 *    serial port (/dev/ttyS*, /dev/ttyUSB*, /dev/ttyACM*, /dev/COMn) is open in one place at a time: a second
 *    open fails with EBUSY while the first is open (so two programs never split one robot link's bytes).
 * Built by stubs/winhost/start into $RUN/winhost.so.
 */
#define _GNU_SOURCE
#include <dirent.h>
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <limits.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/time.h>
#include <sys/types.h>
#include <termios.h>
#include <unistd.h>

#define REAL(ret, name, ...) \
    static ret (*real_##name)(__VA_ARGS__); \
    if (!real_##name) real_##name = (ret (*)(__VA_ARGS__))dlsym(RTLD_NEXT, #name)

/* Maps a Windows path into out (PATH_MAX); returns out when mapped, else the path unchanged. */
static const char *map_path(const char *path, char *out)
{
    const char *rest = NULL;
    if (path == NULL)
        return path;
    if (path[0] == 'C' && path[1] == ':' && (path[2] == '\\' || path[2] == '/'))
        rest = path + 3;
    else
    {
        const char *at = strstr(path, "/C:\\");
        if (at == NULL)
            at = strstr(path, "/C:/");
        if (at != NULL)
            rest = at + 4;
    }
    if (rest != NULL)
    {
        const char *root = getenv("WINROOT");
        int n = snprintf(out, PATH_MAX, "%s/C/%s", root && *root ? root : "/tmp/winroot", rest);
        if (n < 0 || n >= PATH_MAX)
            return path;
        for (char *c = out; *c; c++)
            if (*c == '\\')
                *c = '/';
        return out;
    }
    if (strncmp(path, "COM", 3) == 0 && path[3] != '\0' && strspn(path + 3, "0123456789") == strlen(path + 3))
    {
        snprintf(out, PATH_MAX, "/dev/%s", path);
        return out;
    }
    return path;
}

#define MAPPED(p) char p##_buf[PATH_MAX]; const char *p##_m = map_path(p, p##_buf)

/* A serial port is open in one place at a time (a Windows COM port is): fd is given back, or -1 with EBUSY. */
static int lock_serial(int fd, const char *path)
{
    static const char *const ports[] = { "/dev/ttyS", "/dev/ttyUSB", "/dev/ttyACM", "/dev/COM" };
    if (fd < 0)
        return fd;
    for (size_t i = 0; i < sizeof ports / sizeof ports[0]; i++)
    {
        if (strncmp(path, ports[i], strlen(ports[i])) == 0 && flock(fd, LOCK_EX | LOCK_NB) != 0)
        {
            close(fd);
            errno = EBUSY;
            return -1;
        }
    }
    return fd;
}

int open(const char *path, int flags, ...)
{
    REAL(int, open, const char *, int, ...);
    va_list ap;
    va_start(ap, flags);
    mode_t mode = (flags & (O_CREAT | O_TMPFILE)) ? va_arg(ap, mode_t) : 0;
    va_end(ap);
    MAPPED(path);
    return lock_serial(real_open(path_m, flags, mode), path_m);
}

int open64(const char *path, int flags, ...)
{
    REAL(int, open64, const char *, int, ...);
    va_list ap;
    va_start(ap, flags);
    mode_t mode = (flags & (O_CREAT | O_TMPFILE)) ? va_arg(ap, mode_t) : 0;
    va_end(ap);
    MAPPED(path);
    return lock_serial(real_open64(path_m, flags, mode), path_m);
}

int openat(int dirfd, const char *path, int flags, ...)
{
    REAL(int, openat, int, const char *, int, ...);
    va_list ap;
    va_start(ap, flags);
    mode_t mode = (flags & (O_CREAT | O_TMPFILE)) ? va_arg(ap, mode_t) : 0;
    va_end(ap);
    MAPPED(path);
    return lock_serial(real_openat(dirfd, path_m, flags, mode), path_m);
}

int stat(const char *path, struct stat *buf)
{
    REAL(int, stat, const char *, struct stat *);
    MAPPED(path);
    return real_stat(path_m, buf);
}

int lstat(const char *path, struct stat *buf)
{
    REAL(int, lstat, const char *, struct stat *);
    MAPPED(path);
    return real_lstat(path_m, buf);
}

int stat64(const char *path, struct stat64 *buf)
{
    REAL(int, stat64, const char *, struct stat64 *);
    MAPPED(path);
    return real_stat64(path_m, buf);
}

int lstat64(const char *path, struct stat64 *buf)
{
    REAL(int, lstat64, const char *, struct stat64 *);
    MAPPED(path);
    return real_lstat64(path_m, buf);
}

int fstatat(int dirfd, const char *path, struct stat *buf, int flags)
{
    REAL(int, fstatat, int, const char *, struct stat *, int);
    MAPPED(path);
    return real_fstatat(dirfd, path_m, buf, flags);
}

int fstatat64(int dirfd, const char *path, struct stat64 *buf, int flags)
{
    REAL(int, fstatat64, int, const char *, struct stat64 *, int);
    MAPPED(path);
    return real_fstatat64(dirfd, path_m, buf, flags);
}

int access(const char *path, int mode)
{
    REAL(int, access, const char *, int);
    MAPPED(path);
    return real_access(path_m, mode);
}

int mkdir(const char *path, mode_t mode)
{
    REAL(int, mkdir, const char *, mode_t);
    MAPPED(path);
    if (path_m == path_buf) /* a drive path: make the missing parents first */
    {
        for (char *c = path_buf + 1; *c; c++)
        {
            if (*c != '/')
                continue;
            *c = '\0';
            real_mkdir(path_buf, 0777);
            *c = '/';
        }
    }
    return real_mkdir(path_m, mode);
}

int rmdir(const char *path)
{
    REAL(int, rmdir, const char *);
    MAPPED(path);
    return real_rmdir(path_m);
}

int unlink(const char *path)
{
    REAL(int, unlink, const char *);
    MAPPED(path);
    return real_unlink(path_m);
}

int unlinkat(int dirfd, const char *path, int flags)
{
    REAL(int, unlinkat, int, const char *, int);
    MAPPED(path);
    return real_unlinkat(dirfd, path_m, flags);
}

int rename(const char *from, const char *to)
{
    REAL(int, rename, const char *, const char *);
    MAPPED(from);
    MAPPED(to);
    return real_rename(from_m, to_m);
}

int link(const char *from, const char *to)
{
    REAL(int, link, const char *, const char *);
    MAPPED(from);
    MAPPED(to);
    return real_link(from_m, to_m);
}

int symlink(const char *target, const char *path)
{
    REAL(int, symlink, const char *, const char *);
    MAPPED(target);
    MAPPED(path);
    return real_symlink(target_m, path_m);
}

ssize_t readlink(const char *path, char *buf, size_t size)
{
    REAL(ssize_t, readlink, const char *, char *, size_t);
    MAPPED(path);
    return real_readlink(path_m, buf, size);
}

DIR *opendir(const char *path)
{
    REAL(DIR *, opendir, const char *);
    MAPPED(path);
    return real_opendir(path_m);
}

int chmod(const char *path, mode_t mode)
{
    REAL(int, chmod, const char *, mode_t);
    MAPPED(path);
    return real_chmod(path_m, mode);
}

int utimes(const char *path, const struct timeval times[2])
{
    REAL(int, utimes, const char *, const struct timeval *);
    MAPPED(path);
    return real_utimes(path_m, times);
}

int utimensat(int dirfd, const char *path, const struct timespec times[2], int flags)
{
    REAL(int, utimensat, int, const char *, const struct timespec *, int);
    MAPPED(path);
    return real_utimensat(dirfd, path_m, times, flags);
}

char *realpath(const char *path, char *resolved)
{
    REAL(char *, realpath, const char *, char *);
    MAPPED(path);
    return real_realpath(path_m, resolved);
}

int chdir(const char *path)
{
    REAL(int, chdir, const char *);
    MAPPED(path);
    return real_chdir(path_m);
}

int truncate(const char *path, off_t length)
{
    REAL(int, truncate, const char *, off_t);
    MAPPED(path);
    return real_truncate(path_m, length);
}

int ioctl(int fd, unsigned long request, ...)
{
    REAL(int, ioctl, int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    int saved_errno = errno;
    int result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET && arg != NULL)
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
        errno = saved_errno;
        return 0;
    }
    return result;
}
