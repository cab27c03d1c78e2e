/*
 * Wraps the FILE_ layer's device file calls and, for a manager holding a connection handle, turns
 * some device statuses into ConnectAL error codes after checking the PC-side path with
 * GetFileAttributesA. Copying a folder walks the PC folder with Directory. It creates each device
 * folder before sending that folder's files through DownloadFileToDevice. The log part runs a
 * worker thread that waits on hEvent and writes the buffered entries from dwBufferCount to
 * dwBufferLen to the console. CloseLogConnection clears those buffers and closes the events the
 * thread waits on, and the remaining methods release the connection map and log data buffers.
 */
using System.Linq;
 
using System.IO;

using TargetManagementCore;
using System.Runtime.InteropServices;


unsafe partial class Module1
{
    /// <summary>
    /// Each FILE_ wrapper below passes its arguments straight through and returns the FILE_ status
    /// unchanged; the callers here pass the manager's m_hConnection as the device id.
    /// </summary>
    internal static ushort InitializeFileSystem()
    {
        return FILE_Initialize();
    }

    internal static void TerminateFileSystem()
    {
        FILE_Terminate();
    }

    internal static ushort CreateDeviceDir(uint w32DeviceId, sbyte* cszDirPath)
    {
        return FILE_CreateDir(w32DeviceId, cszDirPath);
    }

    internal static ushort RemoveDeviceDir(uint w32DeviceId, sbyte* cszDirPath)
    {
        return FILE_RemoveDir(w32DeviceId, cszDirPath);
    }

    internal static ushort RemoveDeviceFile(uint w32DeviceId, sbyte* cszFilePath)
    {
        return FILE_RemoveFile(w32DeviceId, cszFilePath);
    }

    internal static ushort RenameDeviceDir(uint w32DeviceId, sbyte* cszSrcDirPath, sbyte* cszDestDirPath)
    {
        return FILE_RenameDir(w32DeviceId, cszSrcDirPath, cszDestDirPath);
    }

    internal static ushort RenameDeviceFile(uint w32DeviceId, sbyte* cszSrcFilePath, sbyte* cszDestFilePath)
    {
        return FILE_RenameFile(w32DeviceId, cszSrcFilePath, cszDestFilePath);
    }
    
    internal static ushort GetDeviceFileAttribs(uint w32DeviceId, sbyte* cszFilePath, FILE_GetFileAttribsRspStruct_t* rAttribs)
    {
        return FILE_GetFileAttribs(w32DeviceId, cszFilePath, rAttribs);
    }

    internal static ushort GetDeviceFileSize(uint w32DeviceId, sbyte* cszFilePath, uint* rw32FileSize)
    {
        return FILE_GetFileSize(w32DeviceId, cszFilePath, rw32FileSize);
    }

    internal static ushort GetDeviceDirSize(uint w32DeviceId, sbyte* cszDirPath, uint* rw32DirSize)
    {
        return FILE_GetDirSize(w32DeviceId, cszDirPath, rw32DirSize);
    }

    internal static ushort DeviceFileExists(uint w32DeviceId, sbyte* cszFilePath, bool* rbExists)
    {
        return FILE_FileExists(w32DeviceId, cszFilePath, rbExists);
    }

    internal static ushort DeviceDirExists(uint w32DeviceId, sbyte* cszDirPath, bool* rbExists)
    {
        return FILE_DirExists(w32DeviceId, cszDirPath, rbExists);
    }

    internal static ushort DownloadFileToDevice(uint w32DeviceId, sbyte* cszPCFilePath, sbyte* cszDeviceFilePath, [MarshalAs(UnmanagedType.U1)]bool bOverWrite, uint w32StartOffset, uint w32NumBytesToWrite)
    {
        return FILE_DownloadFile(w32DeviceId, cszPCFilePath, cszDeviceFilePath, bOverWrite, w32StartOffset, w32NumBytesToWrite);
    }

    internal static ushort UploadFileFromDevice(uint w32DeviceId, sbyte* pDeviceFilePath, sbyte* pPCFilePath, [MarshalAs(UnmanagedType.U1)]bool bOverWrite, uint w32StartOffset, uint w32NumBytesToRead)
    {
        return FILE_UploadFile(w32DeviceId, pDeviceFilePath, pPCFilePath, bOverWrite, w32StartOffset, w32NumBytesToRead);
    }

    internal static ushort CopyFileOnDevice(uint w32DeviceId, sbyte* cszSrcFilePath, sbyte* cszDestFilePath, [MarshalAs(UnmanagedType.U1)]bool bOverWrite)
    {
        return FILE_IntraDeviceCopy(w32DeviceId, cszSrcFilePath, cszDestFilePath, bOverWrite);
    }
    
    /// <summary>
    /// Example: a PC source that is a folder fails IsItFile, and SourcePathInvalid comes back
    /// before any device call; with a connection, status 133 becomes DestPathInvalid, statuses 1, 4
    /// and 134 become OperationFailed, and any other status comes back unchanged.
    /// </summary>
    internal static int CopyFileToDevice(CFileBTILManager* p, sbyte* cpszSourcePath, sbyte* cpszDestPath, [MarshalAs(UnmanagedType.U1)]bool bOverwrite)
    {
        //Multiple ret needed for detailed error values
        int ret = IsItFile(cpszSourcePath); // from PC to target. So if source is not a file then its an error.

        if (ret != 0)
        {
            return ret;
        }

        else if (p->m_hConnection != 0)
        {
            ret = DownloadFileToDevice((uint)(p->m_hConnection), cpszSourcePath, cpszDestPath, bOverwrite, 0, 0);

            if (ret == 133)
            {
                return (int)ConnectAL.ErrorCode.FileIO_DestPathInvalid;
            }
            else if (ret == 1 ||
                        ret == 134 ||
                        ret == 4)
            {
                return (int)ConnectAL.ErrorCode.FileIO_OperationFailed;
            }
            else
            {
                return ret;
            }
        }

        // With no connection (m_hConnection == 0) nothing is copied, yet Success is still
        // returned.
        return (int)ConnectAL.ErrorCode.Success;
    }
    
    /// <summary>
    /// The source folder is checked before the destination string. A bad source reports
    /// SourceDirInvalid even when the destination is also empty, and an empty destination fails
    /// with CopyDirFailed even without a connection.
    /// </summary>
    internal static int CopyDirToDevice(CFileBTILManager* p, sbyte* cpszSourcePath, sbyte* cpszDestPath, [MarshalAs(UnmanagedType.U1)]bool bOverwrite)
    {
        int ret = 0;

        // check if this is actualy a directory. 
        //If not its an error.
        ret = IsItDir(cpszSourcePath);
        if (ret != 0)
        {
            return ret;
        }

        if (cpszDestPath == null || (strlen(cpszDestPath) <= 0))
        {
            return (int)(ConnectAL.ErrorCode.FileIO_CopyDirFailed);
        }

        if (p->m_hConnection != 0)
        {
            ret = DownloadDirToDevice(p, cpszSourcePath, cpszDestPath, bOverwrite);

            // Only statuses 1, 4 and 134 become CopyDirFailed; 133, which CopyFileToDevice maps to
            // DestPathInvalid, passes through here unchanged.
            if (ret == 1
                || ret == 4
                || ret == 134)
            {
                return (int)(ConnectAL.ErrorCode.FileIO_CopyDirFailed);
            } 

            else
            {
                return ret;
            }

        }
        else
        {
            return (int)ConnectAL.ErrorCode.Success;
        }
    }
    
    internal static int DownloadDirToDevice(CFileBTILManager* p, sbyte* cpszSourcePath, sbyte* cpszDestPath, bool bOverwrite)
    {
        // Creates the destination folder, copies each file of the PC folder into it and then each
        // subfolder the same way; the first non-zero device status stops the copy.
        int ret = CreateDeviceDir((uint)(p->m_hConnection), cpszDestPath);
        string sDest = new string(cpszDestPath);
        string sSource = new string(cpszSourcePath);
        // The previous step's status is checked at the top of each pass, so a failed
        // CreateDeviceDir stops the copy before the first file; for a folder with no files or
        // subfolders that status is simply returned.
        foreach (string sFile in Directory.GetFiles(sSource))
        {
            if (ret != 0)
                return ret;
            // Device paths are the destination joined with '/' and the PC file's bare name:
            // destination data and PC file logs\a.txt give data/a.txt.
            ret = DownloadFileToDevice((uint)(p->m_hConnection), (sbyte*)Marshal.StringToHGlobalAnsi(sFile),
                (sbyte*)Marshal.StringToHGlobalAnsi(sDest + "/" + Path.GetFileName(sFile)), bOverwrite, 0, 0);
        }
        foreach (string sDir in Directory.GetDirectories(sSource))
        {
            if (ret != 0)
                return ret;
            // Subfolders are handled only after every file at this level, each recursive call
            // creating its own device folder first.
            ret = DownloadDirToDevice(p, (sbyte*)Marshal.StringToHGlobalAnsi(sDir),
                (sbyte*)Marshal.StringToHGlobalAnsi(sDest + "/" + Path.GetFileName(sDir)), bOverwrite);
        }
        return ret;
    }

    /// <summary>
    /// An empty path reports not present with status 0; with no connection the status is also 0,
    /// but *ret keeps whatever value the caller put there.
    /// </summary>
    internal static int FileResidesInDevice(CFileBTILManager* p, sbyte* cpszDestFilePath, bool* ret)
    {
        int Result;
        if (cpszDestFilePath == null || (strlen(cpszDestFilePath) <= 0))
        {
            *ret = false;
            Result = 0;
        }

        else if (p->m_hConnection != 0)
        {
            Result = DeviceFileExists((uint)(p->m_hConnection), cpszDestFilePath, ret);
        }
        else
        {
            Result = 0;
        }
        return Result;
    }


    internal static int DirResidesInDevice(CFileBTILManager* p, sbyte* cpszDestDirPath, bool* ret)
    {
        int retVal;

        if (cpszDestDirPath == null || (strlen(cpszDestDirPath) <= 0))
        {
            *ret = false;
            retVal = 0;
        }

        else if (p->m_hConnection != 0)
        {
            retVal = DeviceDirExists((uint)(p->m_hConnection), cpszDestDirPath, ret);
        }
        else
        {
            retVal = 0;
        }
        return retVal;
    }


    /// <summary>
    /// Folder sizes are not queried; each call reports OperationNotSupported and leaves *nDirSize
    /// untouched.
    /// </summary>
    internal static int GetDirSizeInDevice(CFileGWManager* p, sbyte* cpszDesDirtPath, uint* nDirSize)
    {
        return (int)ConnectAL.ErrorCode.FileIO_OperationNotSupported;
    }
    
    
    
    internal static int IsItDir(sbyte* cpszDestDirPath)
    {
        if (cpszDestDirPath == null || (strlen(cpszDestDirPath) <= 0))
        {
            return ((int)ConnectAL.ErrorCode.FileIO_SourceDirInvalid);
        }

        // 0x10 is the Win32 FILE_ATTRIBUTE_DIRECTORY bit; GetFileAttributesA returns 0xFFFFFFFF
        // (INVALID_FILE_ATTRIBUTES) for a path it cannot query, and that value has the bit set
        // too, hence the second test.
        const int DIR_TYPE = 0x00000010;
        uint attribs = GetFileAttributesA(cpszDestDirPath);
        bool Result = ((attribs & DIR_TYPE) > 0 && attribs != 0XFFFFFFFF);

        if(Result!=false){          
            return (int)ConnectAL.ErrorCode.Success;
        }
        else{           
            return (int)(ConnectAL.ErrorCode.FileIO_SourceDirInvalid);
        }
    }

    internal static int IsItFile(sbyte* cpszDestDirPath)
    {
        if (cpszDestDirPath == null || (strlen(cpszDestDirPath) <= 0))
        {
            return ((int)ConnectAL.ErrorCode.FileIO_SourcePathInvalid);
        }

    
        // The same directory bit must be clear here, so any existing non-folder path counts as a
        // file; a missing path gives 0xFFFFFFFF and fails the second test.
        const int FILE_TYPE = 0x00000010;

        uint attribs = GetFileAttributesA(cpszDestDirPath);
        
        bool Result = ((attribs & FILE_TYPE) == 0 && attribs != 0XFFFFFFFF);

        if (Result == true)
        {
            return (int)ConnectAL.ErrorCode.Success;
        }
        else
        {
            return ((int)ConnectAL.ErrorCode.FileIO_SourcePathInvalid);
        }
    }
    
    internal static int GetFileCount(sbyte* cpszPath)
    {
        // A null or empty path returns the Success code rather than a count; otherwise only files
        // directly in the folder are counted, not those in subfolders.
        if (cpszPath == null || (strlen(cpszPath) <= 0))
        {
            return ((int)ConnectAL.ErrorCode.Success);
        }
        string sPath = new string(cpszPath);
        int count = Directory.GetFiles(sPath).Length;

        return count;
    }

    internal static void ReleaseLogMap(std.ConnectionMap* p)
    {
        DestroyConnectionTree((std.ConnectionTree*)p);
    }



    /// <summary>
    /// MapTidy runs before FreeMapHead because freeing the entries starts from the root link held
    /// in the header.
    /// </summary>
    internal static void DestroyConnectionTree(std.ConnectionTree* p)
    {
        MapTidy(p);
        FreeMapHead((std.ConnectionTreeVal*)p);
    }

    internal static void WriteLogEntry(CLogConnection* p, int i)
    {
        // Entry i is aLogDataArray1[i] bytes of text at the address in aLogDataArray[i].
        if (p->aLogDataArray[i] == 0 || p->aLogDataArray1[i] <= 0)
            return;
        // This string constructor reads exactly the given number of bytes, so the text needs no
        // terminator.
        System.Console.Out.Write(new string((sbyte*)p->aLogDataArray[i], 0, p->aLogDataArray1[i]));
    }

    internal static uint LogThreadProc(void* po)
    {
        CLogConnection* p = (CLogConnection*)(po);
        // The thread records its own id in dwThreadID before its first wait.
        p->dwThreadID = GetCurrentThreadId();

        while (true)
        {
            // 0xFFFFFFFF is INFINITE, so the thread blocks until hEvent is signalled. A return of
            // 0 means WAIT_OBJECT_0; WAIT_FAILED (hEvent closed by CloseLogConnection) ends the
            // thread; any other result loops and waits again.
            uint dwWait = WaitForSingleObject(p->hEvent, 0xFFFFFFFF);
            if (dwWait == 0xFFFFFFFF)
                return 0;
            if (0 == dwWait)
            {
                // hEvent is reset before draining, so a signal that arrives during the drain
                // brings a new pass.
                ResetEvent(p->hEvent);
                // hEventOutStream stays unsignalled while entries are written and is set again
                // once the pass is complete.
                ResetEvent(p->hEventOutStream);

                //length will be inconsisent if 0 as that will not print the data. 
                for (uint i = p->dwBufferCount; i <= p->dwBufferLen; i++)
                {
                    WriteLogEntry(p, (int)i);
                }
                SetEvent(p->hEventOutStream);
            }
        }
    }

    /// <summary>
    /// Clears the first nBufferLen entries and all three counters first. Only then does it post
    /// message 18 to the threads stored in dwThreadId1 and dwThreadId2 and close both event
    /// handles.
    /// </summary>
    internal static void CloseLogConnection(CLogConnection* p)
    {
        for (int i = 0; i < p->nBufferLen; ++i)
        {
            p->aLogDataArray[i] = 0;
            p->aLogDataArray1[i] = 0;
        }
        p->nBufferLen = 0;
        p->dwBufferLen = 0;
        p->dwBufferCount = 0;

        PostThreadMessageW(p->dwThreadId1, 18, 0, 0);
        PostThreadMessageW(p->dwThreadId2, 18, 0, 0);
        CloseHandle(p->hEvent);
        CloseHandle(p->hEventOutStream);
    }

    internal static void ReleaseLogData(CLogData* p)
    {
        // Zeroing aDataBuf after the delete means a second call finds 0 and frees nothing.
        if (p->aDataBuf != 0)
            delete((void*)p->aDataBuf);
        p->aDataBuf = 0;
    }

    internal static void* DeleteLogData(CLogData* p, uint flags)
    {
        ReleaseLogData(p);
        // Bit 0 of flags decides whether the object itself is freed; the buffer is always released,
        // and p is returned either way.
        if ((flags & 1) > 0)
            delete(p);
        return p;
    }
}
