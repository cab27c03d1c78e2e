// The types that the Module1 files use: error codes, start-up state, the container layouts
// (std) and the native structures, laid out for a 32-bit process (4-byte pointers).
using System.Runtime.InteropServices;

namespace ConnectAL
{
    internal enum ErrorCode
    {
        Success = 0,
        GENERIC_FAILURE = -2147467259,
        Conn_NoTargetId = 0x0CA10001,
        Conn_TargetBTILHandleNull = 0x0CA10002,
        Conn_NotSupported = 0x0CA1001E,
        FileIO_InvalidPointer = 0x0CA10101,
        FileIO_InvalidFeatureName = 0x0CA10102,
        FileIO_DestPathInvalid = 0x0CA10103,
        FileIO_OperationFailed = 0x0CA10104,
        FileIO_CopyDirFailed = 0x0CA10105,
        FileIO_OperationNotSupported = 0x0CA10106,
        FileIO_SourceDirInvalid = 0x0CA10107,
        FileIO_SourcePathInvalid = 0x0CA10108,
    }
}

namespace b
{
    internal class Progress
    {
        internal enum State { Uninitialized, Started, Completed }
    }
}

namespace std
{
    // Connection map (key uint, value CLogConnection*): comparator at 0, head node at 4, size at 8,
    // node allocator at 12, value allocator at 13.
    [StructLayout(LayoutKind.Explicit, Size = 16)] internal unsafe struct jx { [FieldOffset(0)] internal af af; [FieldOffset(4)] internal kh._Node* _Myhead; [FieldOffset(8)] internal uint _Mysize; [FieldOffset(12)] internal km _Alnod; [FieldOffset(13)] internal ke _Alval; }
    [StructLayout(LayoutKind.Explicit, Size = 16)] internal unsafe struct jy { [FieldOffset(0)] internal af af; [FieldOffset(4)] internal kh._Node* _Myhead; [FieldOffset(8)] internal uint _Mysize; [FieldOffset(12)] internal km _Alnod; [FieldOffset(13)] internal ke _Alval; }
    [StructLayout(LayoutKind.Explicit, Size = 16)] internal unsafe struct ki { [FieldOffset(0)] internal af af; [FieldOffset(4)] internal kh._Node* _Myhead; [FieldOffset(8)] internal uint _Mysize; [FieldOffset(12)] internal km _Alnod; [FieldOffset(13)] internal ke _Alval; }
    [StructLayout(LayoutKind.Explicit, Size = 16)] internal unsafe struct kh
    {
        [FieldOffset(0)] internal af af; [FieldOffset(4)] internal _Node* _Myhead; [FieldOffset(8)] internal uint _Mysize; [FieldOffset(12)] internal km _Alnod; [FieldOffset(13)] internal ke _Alval;
        // Left 0, parent 4, right 8, value 12, colour 20, is-nil 21.
        [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct _Node { }
    }
    internal unsafe struct kk { internal uint first; internal CLogConnection* second; }
    internal unsafe struct kn { internal uint first; internal CLogConnection* second; }
    internal unsafe struct jv { internal kh._Node* _Ptr; }
    internal unsafe struct jz { internal kh._Node* _Ptr; }
    internal unsafe struct kl { internal kh._Node* _Ptr; }
    internal struct kp { internal jz first; internal bool second; }
    internal struct kq { internal jz first; internal bool second; }

    // Counter map (key uint, value uint), the same layouts.
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct lc { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct ld { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct li { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct lj
    {
        [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct _Node { }
    }
    internal struct lk { internal uint first; internal uint second; }
    internal struct ln { internal uint first; internal uint second; }
    internal unsafe struct lb { internal lj._Node* _Ptr; }
    internal unsafe struct lh { internal lj._Node* _Ptr; }
    internal unsafe struct ll { internal lj._Node* _Ptr; }
    internal struct lp { internal lh first; internal bool second; }
    internal struct lq { internal lh first; internal bool second; }

    // Vector of log data pointers: first, last and end at 0, 4, 8, allocator at 12.
    [StructLayout(LayoutKind.Explicit, Size = 16)] internal unsafe struct ka { [FieldOffset(0)] internal CLogData** _Myfirst; [FieldOffset(4)] internal CLogData** _Mylast; [FieldOffset(8)] internal CLogData** _Myend; [FieldOffset(12)] internal kc _Alval; }
    [StructLayout(LayoutKind.Explicit, Size = 16)] internal unsafe struct kj { [FieldOffset(0)] internal CLogData** _Myfirst; [FieldOffset(4)] internal CLogData** _Mylast; [FieldOffset(8)] internal CLogData** _Myend; [FieldOffset(12)] internal kc _Alval; }
    internal unsafe struct jw { internal CLogData** _Ptr; }
    internal unsafe struct kb { internal CLogData** _Ptr; }

    // Vector of frame pointers, the same layout.
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct ns { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct nw { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct nt { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct nr { }

    // The map of ConnectAL/Module1.cs, the same layouts.
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct pg { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct ph { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct pn { }
    internal struct pm
    {
        [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct _Node { }
    }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct pi { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct pd { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct pr { }

    internal struct af { }
    internal struct ke { }
    internal struct km { }
    internal struct kc { }
    internal struct le { }
    internal struct lm { }
    internal struct nu { }
    internal struct pq { }
    internal struct pj { }
    internal struct ko { }
    internal struct lo { }
    internal struct exception { }
    internal struct locale { internal struct facet { } }
    internal struct _Container_base0 { }
    internal struct _Iterator_base0 { }
    internal struct _Scalar_ptr_iterator_tag { }
}

// Screen stream: source id 0, width 4, height 8, colour depth 12, bytes per pixel 16, payload type
// 20, priority 24, option 28, session buffer 32, reference count 36, counters 40 to 48, frame
// vector 52, 68.
[StructLayout(LayoutKind.Explicit, Size = 72)]
internal struct CPSLSICPStream { [FieldOffset(0)] internal uint w32XMitSrcID; [FieldOffset(20)] internal uint w32XMitPayLoadTypeCode; [FieldOffset(24)] internal uint w32XMitQnPriority; [FieldOffset(28)] internal uint w32XMitTxnOption; }

// Session header: session number (ushort) at 8, server handle (int) at 12.
[StructLayout(LayoutKind.Sequential, Size = 20)]
internal struct XMitSession { internal ushort w16XMitSrcID; internal ushort w16XMitPayLoadTypeCode; internal byte w8XMitQnPriority; internal ushort w16XMitOption; }

internal unsafe struct CPSLSICPFrame { internal int nFrameID; internal CPSLSICPStream* pParent; internal int nTimestamp; internal int nOriginalTicksDuration; internal int nDataType; }

internal unsafe struct CSICPConnector
{
    internal int m_iInterlockedRef;
    internal int m_bCallbackInitialized;
    internal TXNLAYER_Interface* m_pInterface;
    internal void* m_pRequestBuf;
    internal uint m_w32SrcDeviceId;
    internal void* m_hScreenCaptureRequestMutex;
    internal uint m_screenID;
}

// One transaction layer handle at 0.
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct TXNLAYER_Interface { }

internal unsafe struct CBData { internal byte* pbCallbackResult; internal uint* puResponseResult; internal void* hEvent; internal int dwRef; }

internal struct CShellBTILManager { internal uint m_u32DevId; }
internal struct CFileBTILManager { internal int baHconnection; }
internal struct CShellGWManager { }
internal struct CFileGWManager { }
internal struct CModuleBTILManager { }
internal struct SYSTEMExtension { }
internal struct FILEExtension { }

// Running info items 1 to 7, in order.
internal struct ConnectAL_RunningAppInfo { internal uint ClassId; internal uint Running; internal uint Foreground; internal uint Suspended; internal uint StartFlags; internal uint LastEvent; internal uint LastEventParam; }

internal unsafe struct CLogConnection
{
    internal uint dwThreadID;
    internal void* hEvent;
    internal void* hEventOutStream;
    internal uint dwBufferCount;
    internal uint dwBufferLen;
    internal int nBufferLen;
    // Entry i: the address of its text and its length in bytes.
    internal fixed int aLogDataArray[100];
    internal fixed int aLogDataArray1[100];
    internal uint dwThreadId1;
    internal uint dwThreadId2;
}

internal struct CLogData { internal int aDataBuf; }

internal struct FILE_GetFileAttribsRspStruct_t { internal uint w32Attributes; internal uint w32FileSize; }
internal struct FILE_GetDirectoryEntriesRspStructC_t { }

internal struct HDC__ { }
internal struct HBITMAP__ { }
internal struct HWND__ { }
internal struct HINSTANCE__ { }
internal struct _iobuf { }
internal struct _SECURITY_ATTRIBUTES { }
internal struct _devicemodeW { }
internal struct _WIN32_FIND_DATAW { }
internal struct _finddata64i32_t { }
internal struct tagBITMAPINFO { }
internal struct tm { }
internal struct IUnknown { }
internal struct _EXCEPTION_POINTERS { }
internal struct _s__ThrowInfo { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _GUID { }
