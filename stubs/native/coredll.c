/* Stand-in for the handheld's coredll.dll, with only the power functions that the client's
   PowerManager calls. It logs each backlight requirement set and released, and posts a resume
   notification to the power-notification queue when the process is continued after being
   stopped (kill -STOP, then kill -CONT). Built by the client's project as libcoredll.so. */
#include <poll.h>
#include <signal.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>

#define PBT_RESUME 0x00000002
#define POWER_STATE_ON 0x00010000
#define MAX_QUEUES 8

static int queue_fds[MAX_QUEUES][2];
static int queue_used[MAX_QUEUES];
static volatile sig_atomic_t notify_fd = -1;
static struct sigaction previous_sigcont;
static intptr_t next_requirement = 1;

static void log_line(const char *format, ...)
{
    va_list args;
    va_start(args, format);
    fputs("coredll: ", stderr);
    vfprintf(stderr, format, args);
    fputc('\n', stderr);
    fflush(stderr);
    va_end(args);
}

/* The device's strings are UTF-16; names here are ASCII. */
static void to_ascii(const uint16_t *text, char *out, size_t size)
{
    size_t i = 0;
    for (; text && text[i] && i + 1 < size; i++)
        out[i] = text[i] < 128 ? (char)text[i] : '?';
    out[i] = '\0';
}

void *SetPowerRequirement(const uint16_t *device, int device_state, int device_flags, void *system_state, int state_flags)
{
    char name[64];
    intptr_t handle = next_requirement++;
    to_ascii(device, name, sizeof name);
    log_line("SetPowerRequirement(%s, D%d) -> requirement %ld held", name, device_state, (long)handle);
    return (void *)handle;
}

int ReleasePowerRequirement(void *requirement)
{
    log_line("ReleasePowerRequirement(requirement %ld) -> released", (long)(intptr_t)requirement);
    return 0;
}

void *CreateMsgQueue(const uint16_t *name, void *options)
{
    for (int i = 0; i < MAX_QUEUES; i++) {
        if (!queue_used[i] && pipe(queue_fds[i]) == 0) {
            queue_used[i] = 1;
            return (void *)(intptr_t)(i + 1);
        }
    }
    return NULL;
}

static int queue_index(void *queue)
{
    intptr_t i = (intptr_t)queue - 1;
    return i >= 0 && i < MAX_QUEUES && queue_used[i] ? (int)i : -1;
}

int ReadMsgQueue(void *queue, void *buffer, int size, int *read_bytes, int timeout, int *flags)
{
    int i = queue_index(queue);
    struct pollfd wait = { i < 0 ? -1 : queue_fds[i][0], POLLIN, 0 };
    if (i < 0 || poll(&wait, 1, timeout) <= 0)
        return 0;
    ssize_t n = read(queue_fds[i][0], buffer, size);
    if (n <= 0)
        return 0;
    *read_bytes = (int)n;
    *flags = 0;
    return 1;
}

int CloseMsgQueue(void *queue)
{
    int i = queue_index(queue);
    if (i < 0)
        return 0;
    close(queue_fds[i][0]);
    close(queue_fds[i][1]);
    queue_used[i] = 0;
    return 1;
}

static void on_continue(int signal_number)
{
    /* POWER_BROADCAST: Message, Flags, Length */
    int32_t broadcast[3] = { PBT_RESUME, POWER_STATE_ON, 0 };
    if (notify_fd >= 0 && write(notify_fd, broadcast, sizeof broadcast) < 0) {
        /* nothing to do in a signal handler */
    }
}

void *RequestPowerNotifications(void *queue, int flags)
{
    int i = queue_index(queue);
    struct sigaction action;
    if (i < 0)
        return NULL;
    notify_fd = queue_fds[i][1];
    memset(&action, 0, sizeof action);
    action.sa_handler = on_continue;
    action.sa_flags = SA_RESTART;
    sigemptyset(&action.sa_mask);
    sigaction(SIGCONT, &action, &previous_sigcont);
    log_line("RequestPowerNotifications: a resume notification follows each kill -CONT");
    return queue;
}

int StopPowerNotifications(void *notifications)
{
    notify_fd = -1;
    sigaction(SIGCONT, &previous_sigcont, NULL);
    log_line("StopPowerNotifications");
    return 1;
}
