/* Stand-in for the Win32 (kernel32, user32) and C++ runtime (msvcp100) functions that the library
 * and its example call, for a 32-bit Linux process: file attributes, events and mutexes, thread
 * ids, thread messages and the container error and debug hooks. Each function keeps the calling
 * convention its DllImport declares. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/stat.h>
#include <sys/syscall.h>
#include <time.h>
#include <unistd.h>

#define WINAPI __attribute__((stdcall))
#define WAIT_TIMEOUT 0x102u
#define WAIT_FAILED 0xFFFFFFFFu
#define INFINITE 0xFFFFFFFFu

unsigned WINAPI GetFileAttributesA(const char *path)
{
    struct stat st;
    if (stat(path, &st) != 0)
        return 0xFFFFFFFFu;
    return S_ISDIR(st.st_mode) ? 0x10u : 0x80u; /* directory, or a normal file */
}

unsigned WINAPI GetCurrentThreadId(void)
{
    return (unsigned)syscall(SYS_gettid);
}

/* An event (manual or auto reset) or a mutex. A closed handle is kept, marked closed, so that a
 * later call on it fails as on Windows; a wait already pending on it goes on. */
typedef struct
{
    int isMutex, manualReset, signalled, closed;
    unsigned owner, count;
} object;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t changed = PTHREAD_COND_INITIALIZER;

static object *create(int isMutex, int manualReset, int signalled)
{
    object *o = calloc(1, sizeof *o);
    o->isMutex = isMutex;
    o->manualReset = manualReset;
    o->signalled = signalled;
    return o;
}

void *WINAPI CreateEventW(void *security, int manualReset, int initialState, const void *name)
{
    return create(0, manualReset, initialState);
}

void *WINAPI CreateMutexW(void *security, int initialOwner, const void *name)
{
    object *o = create(1, 0, 0);
    if (initialOwner)
    {
        o->owner = GetCurrentThreadId();
        o->count = 1;
    }
    return o;
}

static int setSignal(object *o, int signalled)
{
    if (!o || o->closed)
        return 0;
    pthread_mutex_lock(&lock);
    o->signalled = signalled;
    pthread_cond_broadcast(&changed);
    pthread_mutex_unlock(&lock);
    return 1;
}

int WINAPI SetEvent(object *o) { return setSignal(o, 1); }
int WINAPI ResetEvent(object *o) { return setSignal(o, 0); }

int WINAPI ReleaseMutex(object *o)
{
    int ok;
    pthread_mutex_lock(&lock);
    ok = o && o->count > 0 && o->owner == GetCurrentThreadId();
    if (ok && --o->count == 0)
    {
        o->owner = 0;
        pthread_cond_broadcast(&changed);
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

static int ready(object *o, unsigned self)
{
    return o->isMutex ? (o->count == 0 || o->owner == self) : o->signalled;
}

static struct timespec after(unsigned milliseconds)
{
    struct timespec t;
    clock_gettime(CLOCK_REALTIME, &t);
    t.tv_sec += milliseconds / 1000;
    t.tv_nsec += (long)(milliseconds % 1000) * 1000000L;
    if (t.tv_nsec >= 1000000000L)
    {
        t.tv_sec++;
        t.tv_nsec -= 1000000000L;
    }
    return t;
}

static int earlier(struct timespec a, struct timespec b)
{
    return a.tv_sec < b.tv_sec || (a.tv_sec == b.tv_sec && a.tv_nsec < b.tv_nsec);
}

/* Under Mono, a thread blocked in a wait keeps the runtime from exiting: once the runtime shuts
 * down, a pending wait ends with WAIT_FAILED, as the end of the process ends it on Windows. */
static int runtimeStopping(void)
{
    int (*stopping)(void) = (int (*)(void))dlsym(RTLD_DEFAULT, "mono_runtime_is_shutting_down");
    return stopping && stopping();
}

unsigned WINAPI WaitForSingleObject(object *o, unsigned milliseconds)
{
    unsigned self = GetCurrentThreadId(), result = 0;
    struct timespec deadline = after(milliseconds), slice;
    if (!o || o->closed)
        return WAIT_FAILED;
    pthread_mutex_lock(&lock);
    for (;;)
    {
        if (ready(o, self))
        {
            if (o->isMutex)
            {
                o->owner = self;
                o->count++;
            }
            else if (!o->manualReset)
                o->signalled = 0;
            break;
        }
        if (milliseconds != INFINITE && !earlier(after(0), deadline))
        {
            result = WAIT_TIMEOUT;
            break;
        }
        if (runtimeStopping())
        {
            result = WAIT_FAILED;
            break;
        }
        slice = after(200);
        pthread_cond_timedwait(&changed, &lock, milliseconds != INFINITE && earlier(deadline, slice) ? &deadline : &slice);
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int WINAPI CloseHandle(object *o)
{
    if (!o || o->closed)
        return 0;
    o->closed = 1;
    return 1;
}

/* No thread has a message queue here, so posting fails as it does on Windows for such a thread. */
int WINAPI PostThreadMessageW(unsigned threadId, unsigned msg, unsigned wParam, int lParam)
{
    return 0;
}

/* The C++ runtime's container errors: uncaught, they end the process. */
void RaiseRangeError(const char *message)
{
    fprintf(stderr, "%s\n", message);
    abort();
}

void RaiseLengthError(const char *message)
{
    fprintf(stderr, "%s\n", message);
    abort();
}

/* Iterators are not tracked in this build: there is nothing to orphan. */
void __attribute__((thiscall)) OrphanContainer(void *container)
{
}
