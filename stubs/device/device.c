/* Stand-in for the device interface library (BTIL, SYSTEM, CSSYSTEM, FILE and TXNLAYER calls) and
 * for the device behind it. Device N is the folder <root>/N, where <root> is the environment
 * variable CONNECTAL_DEVICES; an id with no folder is an unknown device. A device path is a path
 * below that folder ('/' and '\' both separate), installed modules go to its folder "mod", and
 * its apps are kept in memory. Status 0 is success. All functions are cdecl. */
#define _XOPEN_SOURCE 700
#include <dirent.h>
#include <errno.h>
#include <ftw.h>
#include <limits.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

typedef unsigned short status;

enum
{
    OK = 0,
    PC_FILE_UNREADABLE = 1,  /* a PC file that can't be read */
    NOT_FOUND = 2,           /* no such device file, folder or app */
    ALREADY_EXISTS = 4,      /* the destination exists and overwrite is off */
    FAILED = 5,              /* any other failure */
    UNKNOWN_DEVICE = 6,      /* an id with no device folder */
    FOLDER_MISSING = 133     /* the destination folder does not exist */
};

/* Writes the host path of a device path into out; 0 for an unknown device. */
static int devicePath(unsigned device, const char *path, char *out)
{
    const char *root = getenv("CONNECTAL_DEVICES");
    struct stat st;
    int n = snprintf(out, PATH_MAX, "%s/%u", root ? root : "", device);
    if (!root || stat(out, &st) != 0 || !S_ISDIR(st.st_mode))
        return 0;
    snprintf(out + n, PATH_MAX - n, "/%s", path ? path : "");
    for (char *c = out + n; *c; c++)
        if (*c == '\\')
            *c = '/';
    return 1;
}

static int isKind(const char *path, int dir)
{
    struct stat st;
    return stat(path, &st) == 0 && (S_ISDIR(st.st_mode) ? dir : !dir);
}

static status result(int rc)
{
    return rc == 0 ? OK : errno == ENOENT ? NOT_FOUND : errno == EEXIST || errno == ENOTEMPTY ? ALREADY_EXISTS : FAILED;
}

/* Copies count bytes from start (0: to the end) of one host file to another. */
static status copyRange(const char *from, const char *to, int overwrite, unsigned start, unsigned count)
{
    char folder[PATH_MAX], buf[65536];
    char *slash;
    FILE *in, *out;
    size_t n;
    snprintf(folder, sizeof folder, "%s", to);
    slash = strrchr(folder, '/');
    if (slash)
        *slash = 0;
    if (slash && !isKind(folder, 1))
        return FOLDER_MISSING;
    if (!overwrite && access(to, F_OK) == 0)
        return ALREADY_EXISTS;
    in = isKind(from, 0) ? fopen(from, "rb") : NULL;
    if (!in || fseek(in, start, SEEK_SET) != 0)
    {
        if (in)
            fclose(in);
        return PC_FILE_UNREADABLE;
    }
    out = fopen(to, "wb");
    if (!out)
    {
        fclose(in);
        return FAILED;
    }
    while ((n = fread(buf, 1, count && count < sizeof buf ? count : sizeof buf, in)) > 0)
    {
        fwrite(buf, 1, n, out);
        if (count && (count -= n) == 0)
            break;
    }
    fclose(in);
    return fclose(out) == 0 ? OK : FAILED;
}

/* The layer is ready when the devices' root folder is there. */
static status ready(void)
{
    const char *root = getenv("CONNECTAL_DEVICES");
    return root && isKind(root, 1) ? OK : FAILED;
}

status BTILVersionCheck(int major, int minor, int build) { return OK; }
status BTIL_Initialize(void) { return ready(); }
void BTIL_Terminate(void) {}
status SYSTEM_Initialize(void) { return ready(); }
void SYSTEM_Terminate(void) {}
status FILE_Initialize(void) { return ready(); }
void FILE_Terminate(void) {}
status CSSYSTEM_Initialize(void) { return ready(); }
void CSSYSTEM_Terminate(void) {}

/* ---- Files ---- */

status FILE_CreateDir(unsigned device, const char *dir)
{
    char p[PATH_MAX];
    if (!devicePath(device, dir, p))
        return UNKNOWN_DEVICE;
    return isKind(p, 1) ? OK : mkdir(p, 0777) == 0 ? OK : errno == ENOENT ? FOLDER_MISSING : result(-1);
}

status FILE_RemoveDir(unsigned device, const char *dir)
{
    char p[PATH_MAX];
    return devicePath(device, dir, p) ? result(rmdir(p)) : UNKNOWN_DEVICE;
}

status FILE_RemoveFile(unsigned device, const char *file)
{
    char p[PATH_MAX];
    if (!devicePath(device, file, p))
        return UNKNOWN_DEVICE;
    return isKind(p, 0) ? result(unlink(p)) : NOT_FOUND;
}

static status renameKind(unsigned device, const char *from, const char *to, int dir)
{
    char a[PATH_MAX], b[PATH_MAX];
    if (!devicePath(device, from, a) || !devicePath(device, to, b))
        return UNKNOWN_DEVICE;
    return isKind(a, dir) ? result(rename(a, b)) : NOT_FOUND;
}

status FILE_RenameDir(unsigned device, const char *from, const char *to) { return renameKind(device, from, to, 1); }
status FILE_RenameFile(unsigned device, const char *from, const char *to) { return renameKind(device, from, to, 0); }

typedef struct
{
    unsigned attributes; /* 0x10 directory, 0x80 normal file, 0x01 read-only */
    unsigned size;
} FILE_GetFileAttribsRspStruct_t;

status FILE_GetFileAttribs(unsigned device, const char *path, FILE_GetFileAttribsRspStruct_t *attribs)
{
    char p[PATH_MAX];
    struct stat st;
    if (!devicePath(device, path, p))
        return UNKNOWN_DEVICE;
    if (stat(p, &st) != 0)
        return NOT_FOUND;
    attribs->attributes = (S_ISDIR(st.st_mode) ? 0x10u : 0x80u) | (access(p, W_OK) == 0 ? 0u : 0x01u);
    attribs->size = S_ISDIR(st.st_mode) ? 0u : (unsigned)st.st_size;
    return OK;
}

status FILE_GetFileSize(unsigned device, const char *file, unsigned *size)
{
    char p[PATH_MAX];
    struct stat st;
    if (!devicePath(device, file, p))
        return UNKNOWN_DEVICE;
    if (stat(p, &st) != 0 || S_ISDIR(st.st_mode))
        return NOT_FOUND;
    *size = (unsigned)st.st_size;
    return OK;
}

static unsigned treeBytes;

static int addFile(const char *path, const struct stat *st, int type, struct FTW *ftw)
{
    if (type == FTW_F)
        treeBytes += (unsigned)st->st_size;
    return 0;
}

status FILE_GetDirSize(unsigned device, const char *dir, unsigned *size)
{
    char p[PATH_MAX];
    if (!devicePath(device, dir, p))
        return UNKNOWN_DEVICE;
    if (!isKind(p, 1))
        return NOT_FOUND;
    treeBytes = 0;
    nftw(p, addFile, 16, FTW_PHYS);
    *size = treeBytes;
    return OK;
}

static status exists(unsigned device, const char *path, unsigned char *found, int dir)
{
    char p[PATH_MAX];
    if (!devicePath(device, path, p))
        return UNKNOWN_DEVICE;
    *found = (unsigned char)isKind(p, dir);
    return OK;
}

status FILE_FileExists(unsigned device, const char *file, unsigned char *found) { return exists(device, file, found, 0); }
status FILE_DirExists(unsigned device, const char *dir, unsigned char *found) { return exists(device, dir, found, 1); }

status FILE_DownloadFile(unsigned device, const char *pcFile, const char *deviceFile, unsigned char overwrite,
                         unsigned start, unsigned count)
{
    char p[PATH_MAX];
    return devicePath(device, deviceFile, p) ? copyRange(pcFile, p, overwrite, start, count) : UNKNOWN_DEVICE;
}

status FILE_UploadFile(unsigned device, const char *deviceFile, const char *pcFile, unsigned char overwrite,
                       unsigned start, unsigned count)
{
    char p[PATH_MAX];
    if (!devicePath(device, deviceFile, p))
        return UNKNOWN_DEVICE;
    return isKind(p, 0) ? copyRange(p, pcFile, overwrite, start, count) : NOT_FOUND;
}

status FILE_IntraDeviceCopy(unsigned device, const char *from, const char *to, unsigned char overwrite)
{
    char a[PATH_MAX], b[PATH_MAX];
    if (!devicePath(device, from, a) || !devicePath(device, to, b))
        return UNKNOWN_DEVICE;
    return isKind(a, 0) ? copyRange(a, b, overwrite, 0, 0) : NOT_FOUND;
}

/* ---- Modules ---- */

static status copyTree(const char *from, const char *to)
{
    DIR *dir;
    struct dirent *e;
    status rc = OK;
    if (isKind(from, 0))
        return copyRange(from, to, 1, 0, 0);
    if (!isKind(from, 1))
        return PC_FILE_UNREADABLE;
    if (!isKind(to, 1) && mkdir(to, 0777) != 0)
        return FAILED;
    dir = opendir(from);
    while (rc == OK && dir && (e = readdir(dir)) != NULL)
    {
        char a[PATH_MAX], b[PATH_MAX];
        if (strcmp(e->d_name, ".") == 0 || strcmp(e->d_name, "..") == 0)
            continue;
        snprintf(a, sizeof a, "%s/%s", from, e->d_name);
        snprintf(b, sizeof b, "%s/%s", to, e->d_name);
        rc = copyTree(a, b);
    }
    if (dir)
        closedir(dir);
    return rc;
}

static const char *baseName(const char *path)
{
    const char *slash = strrchr(path, '/'), *back = strrchr(path, '\\');
    if (back > slash)
        slash = back;
    return slash ? slash + 1 : path;
}

status CSSYSTEM_InstallModule(unsigned device, const char *mifFile, const char *moduleFolder)
{
    char mod[PATH_MAX], target[PATH_MAX];
    status rc;
    if (!devicePath(device, "mod", mod))
        return UNKNOWN_DEVICE;
    if (!isKind(mod, 1) && mkdir(mod, 0777) != 0)
        return FAILED;
    snprintf(target, sizeof target, "%s/%s", mod, baseName(mifFile));
    rc = copyRange(mifFile, target, 1, 0, 0);
    snprintf(target, sizeof target, "%s/%s", mod, baseName(moduleFolder));
    return rc != OK ? rc : copyTree(moduleFolder, target);
}

static int removeEntry(const char *path, const struct stat *st, int type, struct FTW *ftw)
{
    return remove(path);
}

status CSSYSTEM_UninstallModule(unsigned device, const char *name)
{
    char folder[PATH_MAX], mif[PATH_MAX];
    if (!devicePath(device, "mod", folder))
        return UNKNOWN_DEVICE;
    snprintf(mif, sizeof mif, "%s/%s.mif", folder, name);
    strncat(folder, "/", sizeof folder - strlen(folder) - 1);
    strncat(folder, name, sizeof folder - strlen(folder) - 1);
    if (!isKind(mif, 0) && !isKind(folder, 1))
        return NOT_FOUND;
    remove(mif);
    return isKind(folder, 1) ? result(nftw(folder, removeEntry, 16, FTW_DEPTH | FTW_PHYS)) : OK;
}

/* ---- Apps ---- */

typedef struct
{
    unsigned device, info[7]; /* class id, running, foreground, suspended, start flags, last event, its parameter */
} app;

enum { CLASS_ID, RUNNING, FOREGROUND, SUSPENDED, START_FLAGS, LAST_EVENT, LAST_PARAM };

static app apps[256];
static int appCount;

static app *findApp(unsigned device, unsigned classId)
{
    for (int i = 0; i < appCount; i++)
        if (apps[i].device == device && apps[i].info[CLASS_ID] == classId)
            return &apps[i];
    return NULL;
}

static app *runningApp(unsigned device, unsigned classId)
{
    app *a = findApp(device, classId);
    return a && a->info[RUNNING] ? a : NULL;
}

static app *foregroundApp(unsigned device)
{
    for (int i = 0; i < appCount; i++)
        if (apps[i].device == device && apps[i].info[FOREGROUND])
            return &apps[i];
    return NULL;
}

static int known(unsigned device)
{
    char p[PATH_MAX];
    return devicePath(device, "", p);
}

status SYSTEM_StartApp(unsigned device, unsigned classId, unsigned short flags, const char *args)
{
    app *a, *front;
    if (!known(device))
        return UNKNOWN_DEVICE;
    a = findApp(device, classId);
    if (!a)
    {
        if (appCount == (int)(sizeof apps / sizeof apps[0]))
            return FAILED;
        a = &apps[appCount++];
        memset(a, 0, sizeof *a);
        a->device = device;
        a->info[CLASS_ID] = classId;
    }
    if ((front = foregroundApp(device)) != NULL)
        front->info[FOREGROUND] = 0;
    a->info[RUNNING] = a->info[FOREGROUND] = 1;
    a->info[SUSPENDED] = 0;
    a->info[START_FLAGS] = flags;
    return OK;
}

static status stop(unsigned device, unsigned classId)
{
    app *a;
    if (!known(device))
        return UNKNOWN_DEVICE;
    if ((a = runningApp(device, classId)) == NULL)
        return NOT_FOUND;
    a->info[RUNNING] = a->info[FOREGROUND] = a->info[SUSPENDED] = 0;
    return OK;
}

status SYSTEM_StopApp(unsigned device, unsigned appId, unsigned *stoppedAppId)
{
    status rc = stop(device, appId);
    if (rc == OK)
        *stoppedAppId = appId;
    return rc;
}

status CSSYSTEM_ExitProgram(unsigned device, unsigned programHandle, unsigned exitCode)
{
    return stop(device, programHandle);
}

status SYSTEM_DeviceReset(unsigned device)
{
    if (!known(device))
        return UNKNOWN_DEVICE;
    for (int i = 0; i < appCount; i++)
        if (apps[i].device == device)
            stop(device, apps[i].info[CLASS_ID]);
    return OK;
}

static status setSuspended(unsigned device, unsigned suspended, unsigned *appId)
{
    app *a;
    if (!known(device))
        return UNKNOWN_DEVICE;
    if ((a = foregroundApp(device)) == NULL)
        return NOT_FOUND;
    a->info[SUSPENDED] = suspended;
    if (appId)
        *appId = a->info[CLASS_ID];
    return OK;
}

status SYSTEM_SuspendApp(unsigned device, unsigned *suspendedAppId) { return setSuspended(device, 1, suspendedAppId); }
status SYSTEM_ResumeApp(unsigned device) { return setSuspended(device, 0, NULL); }

status SYSTEM_GetForegroundAppId(unsigned device, unsigned *appId)
{
    app *a;
    if (!known(device))
        return UNKNOWN_DEVICE;
    a = foregroundApp(device);
    *appId = a ? a->info[CLASS_ID] : 0;
    return OK;
}

status SYSTEM_GetAppRunningInfo(unsigned device, unsigned classId, unsigned item, unsigned *value)
{
    app *a;
    if (!known(device))
        return UNKNOWN_DEVICE;
    if ((a = runningApp(device, classId)) == NULL || item < 1 || item > 7)
        return NOT_FOUND;
    *value = a->info[item - 1];
    return OK;
}

status SYSTEM_PostEvent(unsigned device, unsigned classId, unsigned short event, unsigned short param, unsigned param32)
{
    app *a;
    if (!known(device))
        return UNKNOWN_DEVICE;
    if ((a = runningApp(device, classId)) == NULL)
        return NOT_FOUND;
    a->info[LAST_EVENT] = event;
    a->info[LAST_PARAM] = param;
    return OK;
}

status SYSTEM_SendEvent(unsigned device, unsigned classId, unsigned short event, unsigned short param, unsigned param32)
{
    return SYSTEM_PostEvent(device, classId, event, param, param32);
}

/* ---- Transaction layer ---- */

status TXNLAYER_CloseStream(void *layer, unsigned device, unsigned extension, unsigned short txnId,
                            const unsigned char *pdu, unsigned short length)
{
    return OK;
}

void TXNLAYER_Terminate(void *layer) {}
