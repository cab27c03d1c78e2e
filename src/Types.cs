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

namespace CrtImplementationDetails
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
    [StructLayout(LayoutKind.Explicit, Size = 16)] internal unsafe struct ConnectionMap { [FieldOffset(0)] internal UintLess comp; [FieldOffset(4)] internal ConnectionTreeNodes._Node* _Myhead; [FieldOffset(8)] internal uint _Mysize; [FieldOffset(12)] internal ConnectionNodeAllocator _Alnod; [FieldOffset(13)] internal ConnectionPairAllocator _Alval; }
    [StructLayout(LayoutKind.Explicit, Size = 16)] internal unsafe struct ConnectionTree { [FieldOffset(0)] internal UintLess comp; [FieldOffset(4)] internal ConnectionTreeNodes._Node* _Myhead; [FieldOffset(8)] internal uint _Mysize; [FieldOffset(12)] internal ConnectionNodeAllocator _Alnod; [FieldOffset(13)] internal ConnectionPairAllocator _Alval; }
    [StructLayout(LayoutKind.Explicit, Size = 16)] internal unsafe struct ConnectionTreeVal { [FieldOffset(0)] internal UintLess comp; [FieldOffset(4)] internal ConnectionTreeNodes._Node* _Myhead; [FieldOffset(8)] internal uint _Mysize; [FieldOffset(12)] internal ConnectionNodeAllocator _Alnod; [FieldOffset(13)] internal ConnectionPairAllocator _Alval; }
    [StructLayout(LayoutKind.Explicit, Size = 16)] internal unsafe struct ConnectionTreeNodes
    {
        [FieldOffset(0)] internal UintLess comp; [FieldOffset(4)] internal _Node* _Myhead; [FieldOffset(8)] internal uint _Mysize; [FieldOffset(12)] internal ConnectionNodeAllocator _Alnod; [FieldOffset(13)] internal ConnectionPairAllocator _Alval;
        // Left 0, parent 4, right 8, value 12, colour 20, is-nil 21.
        [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct _Node { }
    }
    internal unsafe struct ConnectionPair { internal uint first; internal CLogConnection* second; }
    internal unsafe struct ConnectionPairBase { internal uint first; internal CLogConnection* second; }
    internal unsafe struct ConnectionConstIterator { internal ConnectionTreeNodes._Node* _Ptr; }
    internal unsafe struct ConnectionIterator { internal ConnectionTreeNodes._Node* _Ptr; }
    internal unsafe struct ConnectionNodeIterator { internal ConnectionTreeNodes._Node* _Ptr; }
    internal struct ConnectionInsertResult { internal ConnectionIterator first; internal bool second; }
    internal struct ConnectionInsertResultBase { internal ConnectionIterator first; internal bool second; }

    // Counter map (key uint, value uint), the same layouts.
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CounterMap { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CounterTree { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CounterTreeVal { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct CounterTreeNodes
    {
        [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct _Node { }
    }
    internal struct CounterPair { internal uint first; internal uint second; }
    internal struct CounterPairBase { internal uint first; internal uint second; }
    internal unsafe struct CounterConstIterator { internal CounterTreeNodes._Node* _Ptr; }
    internal unsafe struct CounterIterator { internal CounterTreeNodes._Node* _Ptr; }
    internal unsafe struct CounterNodeIterator { internal CounterTreeNodes._Node* _Ptr; }
    internal struct CounterInsertResult { internal CounterIterator first; internal bool second; }
    internal struct CounterInsertResultBase { internal CounterIterator first; internal bool second; }

    // Vector of log data pointers: first, last and end at 0, 4, 8, allocator at 12.
    [StructLayout(LayoutKind.Explicit, Size = 16)] internal unsafe struct LogDataVector { [FieldOffset(0)] internal CLogData** _Myfirst; [FieldOffset(4)] internal CLogData** _Mylast; [FieldOffset(8)] internal CLogData** _Myend; [FieldOffset(12)] internal LogDataAllocator _Alval; }
    [StructLayout(LayoutKind.Explicit, Size = 16)] internal unsafe struct LogDataVectorVal { [FieldOffset(0)] internal CLogData** _Myfirst; [FieldOffset(4)] internal CLogData** _Mylast; [FieldOffset(8)] internal CLogData** _Myend; [FieldOffset(12)] internal LogDataAllocator _Alval; }
    internal unsafe struct LogDataConstIterator { internal CLogData** _Ptr; }
    internal unsafe struct LogDataIterator { internal CLogData** _Ptr; }

    // Vector of frame pointers, the same layout.
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct FrameVector { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct FrameVectorValue { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct FrameVectorIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct FrameVectorConstIterator { }

    // The map of Module1.ScreenCaptureAndApps.cs, the same layouts.
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct TreeMap { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct Tree { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct TreeValue { }
    internal struct TreeNodes
    {
        [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct _Node { }
    }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct TreeIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct TreeConstIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct TreeIteratorBase { }

    internal struct UintLess { }
    internal struct ConnectionPairAllocator { }
    internal struct ConnectionNodeAllocator { }
    internal struct LogDataAllocator { }
    internal struct CounterPairAllocator { }
    internal struct CounterNodeAllocator { }
    internal struct FrameAllocator { }
    internal struct TreeNodeAllocator { }
    internal struct TreeValueAllocator { }
    internal struct ConnectionTreeTraits { }
    internal struct CounterTreeTraits { }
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
internal struct CFileBTILManager { internal int m_hConnection; }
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
