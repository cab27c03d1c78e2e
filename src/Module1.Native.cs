/*
 * Declares, as raw externs on Module1, the native functions this program calls directly, together
 * with fixed-address static fields that hold startup and shutdown progress and the bounds of an
 * exit list. The imports come from the C and C++ runtimes (msvcrt, MSVCR100, msvcp100), from
 * kernel32, user32, gdi32 and ws2_32, and from BTIL.dll. The runtime imports cover memory,
 * strings, files, time and C++ exception support. The system imports cover handles, events,
 * mutexes, directories, screen bitmaps and byte order. The BTIL.dll imports cover file, system,
 * application and transaction-layer calls, each returning a ushort status. No managed wrapper sits
 * between callers and these entry points, so callers own every buffer, terminator and handle they
 * pass, and must pair each call that opens or allocates with its matching release.
 */
using std;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	/// <summary>
	/// FixedAddressValueType pins this static to one address for the life of the application
	/// domain, so native code that has taken its address keeps seeing the same storage; the same
	/// holds for every field declared here.
	/// </summary>
	[FixedAddressValueType]
	internal static int Initialized;

	/// <summary>
	/// CrtImplementationDetails.Progress.State values record how far a stage has advanced, rather
	/// than the plain yes or no of a bool, so a reader can tell a stage that never started from one
	/// that began but did not finish.
	/// </summary>
	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress.State InitializedVtables;

	/// <summary>
	/// A one-byte managed bool at a fixed address; native readers must treat it as a single byte,
	/// not a four-byte Win32 BOOL.
	/// </summary>
	[FixedAddressValueType]
	internal static bool IsDefaultDomain;

	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress.State InitializedNative;

	/// <summary>
	/// Int counterpart to Initialized, at its own fixed address so native shutdown code can read it
	/// directly.
	/// </summary>
	[FixedAddressValueType]
	internal static int Uninitialized;

	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress.State InitializedPerProcess;

	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress.State InitializedPerAppDomain;

	/// <summary>
	/// Untyped pointer; if it holds a value produced by EncodePointer, it has to pass through
	/// DecodePointer before anyone can dereference it.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static void* OnExitBegin;

	/// <summary>
	/// Int size kept beside OnExitBegin; its unit and upper bound are decided where it is written,
	/// not here.
	/// </summary>
	[FixedAddressValueType]
	internal static int ExitListSize;

	/// <summary>
	/// Unsigned size for the per-domain exit list that the two function-pointer fields below
	/// delimit.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	/// <summary>
	/// Pointer to an array of parameterless unmanaged function pointers (delegate*&lt;void&gt;);
	/// taken with __onexitend_app_domain, the pair can bracket the entries that are already filled.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// End bound for __onexitbegin_app_domain; the number of used slots is the pointer difference,
	/// so with begin at slot 0 and end at slot 3, three entries are in use.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// ReliabilityContract WillNotCorruptState with Cer.Success lets this call appear inside a
	/// constrained execution region. DecodePointer reverses EncodePointer within the same process,
	/// so a value encoded in one process cannot be decoded in another.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	public unsafe static extern void* DecodePointer(void* Ptr);

	/// <summary>
	/// Returns the runtime's encoded form of a null pointer. An encoded list pointer is therefore
	/// tested against this value, not against a literal null.
	/// </summary>
	[DllImport("MSVCR100.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_encoded_null")]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* _encoded_null();

	/// <summary>
	/// Encodes a pointer with a per-process value; the result is only usable after DecodePointer
	/// and must never be dereferenced directly.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	public unsafe static extern void* EncodePointer(void* Ptr);

	/// <summary>
	/// ThisCall passes p0 as the C++ this pointer (ECX on x86). The facet must come from the same
	/// msvcp100 runtime, because its reference count is managed there.
	/// </summary>
	[DllImport("msvcp100.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ReleaseFacet", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ReleaseFacet(std.locale.facet* p0);

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "malloc", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void* @new(uint p0);

	/// <summary>
	/// Part of the msvcrt C++ exception support, alongside the register, filter, rethrow and
	/// unregister entry points declared below.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxQueryExceptionSize", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int __CxxQueryExceptionSize();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxDetectRethrow", SetLastError = true)]
	internal unsafe static extern int __CxxDetectRethrow(void* p0);

	/// <summary>
	/// StdCall, unlike the Cdecl runtime helpers around it. p0 is the thrown object and p1
	/// describes its type for catch matching; the call does not return normally.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "_CxxThrowException", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	/// <summary>
	/// Frees a block from GlobalAlloc. It returns null on success and hands the handle back on
	/// failure, so a non-null result means nothing was released.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GlobalFree", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* GlobalFree(void* p0);

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxUnregisterExceptionObject", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

	/// <summary>
	/// Bound to msvcrt free under the name delete. No C++ destructor runs; only the raw block is
	/// released.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "free", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void delete(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxExceptionFilter", SetLastError = true)]
	internal unsafe static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "free", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void DeleteArray(void* p0);

	/// <summary>
	/// p0 carries GlobalAlloc flags and p1 the size in bytes; a zero result signals failure, and
	/// GetLastError then gives the reason.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GlobalAlloc", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* GlobalAlloc(uint p0, uint p1);

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxRegisterExceptionObject", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

	/// <summary>
	/// Unlike memcpy, memmove copes with overlapping source and destination, for example when
	/// shifting a buffer left by one byte inside itself. p2 is a byte count.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "memmove", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void* memmove(void* p0, void* p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__ExceptionPtrCopy", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void __ExceptionPtrCopy(void* p0, void* p1);

	/// <summary>
	/// Takes a null-terminated narrow message and raises the C++ length_error through msvcp100, so
	/// control leaves through native exception unwinding.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcp100.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RaiseLengthError", SetLastError = true)]
	internal unsafe static extern void RaiseLengthError(sbyte* p0);

	/// <summary>
	/// Same pattern as RaiseLengthError, but it raises out_of_range.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcp100.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "RaiseRangeError", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void RaiseRangeError(sbyte* p0);

	/// <summary>
	/// ThisCall overload: p0 is the exception being built, and p1 is the exception it is copied
	/// from.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcp100.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ConstructException", SetLastError = true)]
	internal unsafe static extern std.exception* ConstructException(std.exception* p0, std.exception* p1);

	/// <summary>
	/// The second ConstructException overload, bound to the same entry point; p1 points to a
	/// pointer to a narrow message string.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcp100.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ConstructException", SetLastError = true)]
	internal unsafe static extern std.exception* ConstructException(std.exception* p0, sbyte** p1);

	/// <summary>
	/// ThisCall destructor counterpart for an exception object built by ConstructException; it runs
	/// on p0 without freeing p0's own storage.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcp100.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "DestroyException", SetLastError = true)]
	internal unsafe static extern void DestroyException(std.exception* p0);

	/// <summary>
	/// The regions must not overlap; use memmove when they might. Returns p0.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "memcpy", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void* memcpy(void* p0, void* p1, uint p2);

	/// <summary>
	/// Bound as native code inside this image through MethodImplOptions.Unmanaged rather than a
	/// DllImport; PreserveSig returns the ushort status unchanged.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern ushort SYSTEM_SendKeypress(uint p0, ushort p1, uint p2);

	/// <summary>
	/// Like every BTIL.dll import here, it is Cdecl and returns a ushort status code that is passed
	/// back untranslated; no exception is raised on failure, so each caller must test the value.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal static extern ushort SYSTEM_SendEvent(uint p0, uint p1, ushort p2, ushort p3, uint p4);

	/// <summary>
	/// Copies up to and including the terminator, with no bound on length; p0 must hold strlen(p1)
	/// + 1 bytes, so "abc" needs 4.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "strcpy", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern sbyte* strcpy(sbyte* p0, sbyte* p1);

	/// <summary>
	/// Whether the other SYSTEM_ entry points can be used before this call succeeds is determined
	/// inside BTIL.dll; the shown code records no order between them.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal static extern ushort SYSTEM_Initialize();

	/// <summary>
	/// Native method of this image, flagged Unmanaged with no DllImport; only its signature, a byte
	/// count in and an untyped pointer out, is visible.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* NewArray(uint p0);

	/// <summary>
	/// p4 and p5 are output locations for a ushort and a pointer to an array of response-struct
	/// pointers. They have the same types as the pair FILE_ReleaseDirectoryEntries accepts.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ushort FILE_GetDirectoryEntries(uint p0, sbyte* p1, byte p2, ushort p3, ushort* p4, FILE_GetDirectoryEntriesRspStructC_t** p5);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ushort FILE_CreateDir(uint p0, sbyte* p1);

	/// <summary>
	/// The bool p3 is marshaled as one byte (U1) rather than the four-byte default, so it matches a
	/// one-byte native bool.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ushort FILE_DownloadFile(uint p0, sbyte* p1, sbyte* p2, [MarshalAs(UnmanagedType.U1)] bool p3, uint p4, uint p5);

	/// <summary>
	/// bool* points at a one-byte managed bool, so the native side must write exactly one byte
	/// there; the ushort result reports whether the query ran, separate from the answer stored in
	/// p2.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ushort FILE_FileExists(uint p0, sbyte* p1, bool* p2);

	/// <summary>
	/// Appends p1 at p0's terminator; p0 must hold strlen(p0) + strlen(p1) + 1 bytes, for example 3
	/// + 4 + 1 = 8 for "abc" plus "defg".
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "strcat", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern sbyte* strcat(sbyte* p0, sbyte* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ushort FILE_RemoveFile(uint p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ushort FILE_RemoveDir(uint p0, sbyte* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ushort FILE_RenameFile(uint p0, sbyte* p1, sbyte* p2);

	/// <summary>
	/// Returns a search handle as int, or -1 when nothing matches. The int width matches intptr_t
	/// only in a 32-bit process. Continue with _findnext64i32 and finish with _findclose.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_findfirst64i32", SetLastError = true)]
	internal unsafe static extern int _findfirst64i32(sbyte* p0, _finddata64i32_t* p1);

	/// <summary>
	/// Unmanaged native method of this image; its parameters mirror the entry array and ushort
	/// count that FILE_GetDirectoryEntries writes.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void FILE_ReleaseDirectoryEntries(FILE_GetDirectoryEntriesRspStructC_t** p0, ushort p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ushort FILE_DirExists(uint p0, sbyte* p1, bool* p2);

	/// <summary>
	/// ANSI form. It fails with ERROR_ALREADY_EXISTS (183) when the path exists and creates no
	/// missing parent directories. A nonzero result means success.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "CreateDirectoryA", SetLastError = true)]
	internal unsafe static extern int CreateDirectoryA(sbyte* p0, _SECURITY_ATTRIBUTES* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ushort FILE_IntraDeviceCopy(uint p0, sbyte* p1, sbyte* p2, [MarshalAs(UnmanagedType.U1)] bool p3);

	/// <summary>
	/// Returns a negative, zero or positive value by byte-wise comparison, so only the sign carries
	/// meaning.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "strcmp", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int strcmp(sbyte* p0, sbyte* p1);

	/// <summary>
	/// Only the low byte of p1 is stored, repeated p2 times; memset(p, 0x1FF, 4) writes four 0xFF
	/// bytes.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "memset", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* memset(void* p0, int p1, uint p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ushort FILE_UploadFile(uint p0, sbyte* p1, sbyte* p2, [MarshalAs(UnmanagedType.U1)] bool p3, uint p4, uint p5);

	/// <summary>
	/// Closes a handle from _findfirst64i32; 0 means success.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_findclose", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int _findclose(int p0);

	/// <summary>
	/// Returns 0 while entries remain and -1 once the listing is exhausted; the entry is written
	/// into p1 each time.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_findnext64i32", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int _findnext64i32(int p0, _finddata64i32_t* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ushort FILE_GetFileAttribs(uint p0, sbyte* p1, FILE_GetFileAttribsRspStruct_t* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ushort FILE_RenameDir(uint p0, sbyte* p1, sbyte* p2);

	/// <summary>
	/// Counts bytes before the terminator, so "abc" gives 3 and a buffer to copy it must be 4.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "strlen", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern uint strlen(sbyte* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ushort FILE_GetDirSize(uint p0, sbyte* p1, uint* p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ushort FILE_GetFileSize(uint p0, sbyte* p1, uint* p2);

	/// <summary>
	/// FILE_Initialize and FILE_Terminate form a pair around the FILE_ calls; the status code
	/// reports whether setup succeeded.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal static extern ushort FILE_Initialize();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal static extern void FILE_Terminate();

	/// <summary>
	/// Native method of this image that takes one untyped pointer and returns nothing.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ConnectGW_ReleaseMemory(void* p0);

	/// <summary>
	/// Loads a DLL from a wide path and returns null on failure. A non-null module must later be
	/// passed to FreeLibrary exactly once per successful load.
	/// </summary>
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "LoadLibraryW", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern HINSTANCE__* LoadLibraryW(char* p0);

	/// <summary>
	/// Unmanaged native method of this image that returns an int status.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int ConnectGW_Initialize();

	/// <summary>
	/// Converts narrow to wide text; p2 is the destination capacity in wide characters. The result
	/// is the count written, or 0xFFFFFFFF (size_t -1 as uint) on an invalid multibyte sequence.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "mbstowcs", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern uint mbstowcs(char* p0, sbyte* p1, uint p2);

	/// <summary>
	/// Returns INVALID_FILE_ATTRIBUTES (0xFFFFFFFF) when the path cannot be queried. Test that
	/// value before checking bits such as FILE_ATTRIBUTE_DIRECTORY (0x10), because 0xFFFFFFFF has
	/// every bit set.
	/// </summary>
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetFileAttributesA", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern uint GetFileAttributesA(sbyte* p0);

	/// <summary>
	/// ThisCall on a container base object, via the msvcp100 entry point.
	/// </summary>
	[DllImport("msvcp100.dll", CallingConvention = CallingConvention.ThisCall, EntryPoint = "OrphanContainer", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void OrphanContainer(_Container_base0* p0);

	/// <summary>
	/// Closes kernel handles such as those from CreateEventW and CreateMutexW; find handles from
	/// FindFirstFileW go to FindClose instead.
	/// </summary>
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "CloseHandle", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int CloseHandle(void* p0);

	/// <summary>
	/// Gives the id of the calling thread, the value PostThreadMessageW expects as its target.
	/// </summary>
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetCurrentThreadId", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern uint GetCurrentThreadId();

	/// <summary>
	/// p1 nonzero makes a manual-reset event and p2 nonzero starts it signaled; p3 may name the
	/// event. Returns null on failure.
	/// </summary>
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "CreateEventW", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void* CreateEventW(_SECURITY_ATTRIBUTES* p0, int p1, int p2, char* p3);

	/// <summary>
	/// Clears a manual-reset event; an auto-reset event clears itself when a single waiter is
	/// released.
	/// </summary>
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ResetEvent", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int ResetEvent(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SetEvent", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int SetEvent(void* p0);

	/// <summary>
	/// p1 is a timeout in milliseconds, with 0xFFFFFFFF meaning wait forever. The result is 0 when
	/// the object is signaled, 0x102 on timeout and 0xFFFFFFFF on failure.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "WaitForSingleObject", SetLastError = true)]
	internal unsafe static extern uint WaitForSingleObject(void* p0, uint p1);

	/// <summary>
	/// Posts to a thread's queue without waiting. It fails if the target thread has not yet created
	/// a message queue. The uint and int parameters match WPARAM and LPARAM only in a 32-bit
	/// process.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("user32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "PostThreadMessageW", SetLastError = true)]
	internal static extern int PostThreadMessageW(uint p0, uint p1, uint p2, int p3);

	/// <summary>
	/// Releases one reference from LoadLibraryW; the module unloads only after its last reference
	/// is freed.
	/// </summary>
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "FreeLibrary", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int FreeLibrary(HINSTANCE__* p0);

	/// <summary>
	/// Returns a pointer into a runtime-owned buffer, so a later call can overwrite it. Copy the tm
	/// fields before calling again; null means the time could not be converted.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_localtime64", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern tm* _localtime64(long* p0);

	/// <summary>
	/// Network to host order: the bytes 00 00 01 2C, read on little-endian x86 as 0x2C010000, come
	/// back as 0x0000012C, which is 300.
	/// </summary>
	[DllImport("ws2_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ntohl", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern uint ntohl(uint p0);

	/// <summary>
	/// 16-bit form: bytes 01 BB, read as 0xBB01, return 0x01BB, which is 443.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("ws2_32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ntohs", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern ushort ntohs(ushort p0);

	/// <summary>
	/// Copies at most p2 bytes and adds no terminator when the source is that long or longer;
	/// strncpy(d, "abcdef", 4) leaves "abcd" unterminated. Shorter sources are padded with zeros.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "strncpy", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern sbyte* strncpy(sbyte* p0, sbyte* p1, uint p2);

	/// <summary>
	/// Native method of this image flagged Unmanaged; takes one uint and returns a ushort status.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern ushort LOG_StartLog(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern ushort LOG_Initialize();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ushort CSSYSTEM_UninstallModule(uint p0, sbyte* p1);

	/// <summary>
	/// Wide path. It fails on a read-only file, and _chmod with write permission can clear that
	/// attribute first.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "DeleteFileW", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int DeleteFileW(char* p0);

	/// <summary>
	/// Passing null for p0 still returns the current time as seconds since 1970 UTC; a non-null p0
	/// also receives the value.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_time64", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern long _time64(long* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal static extern void CSSYSTEM_Terminate();

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "wcscpy", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern char* wcscpy(char* p0, char* p1);

	/// <summary>
	/// Returns 0 once no entries remain, and GetLastError then gives ERROR_NO_MORE_FILES (18). The
	/// listing includes the "." and ".." entries.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "FindNextFileW", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int FindNextFileW(void* p0, _WIN32_FIND_DATAW* p1);

	/// <summary>
	/// Compares UTF-16 code units and returns a value whose sign alone matters; handy for skipping
	/// "." and "..".
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "wcscmp", SetLastError = true)]
	internal unsafe static extern int wcscmp(char* p0, char* p1);

	/// <summary>
	/// Wide to narrow conversion; p2 is the destination size in bytes. A character that cannot be
	/// converted yields 0xFFFFFFFF.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "wcstombs", SetLastError = true)]
	internal unsafe static extern uint wcstombs(sbyte* p0, char* p1, uint p2);

	/// <summary>
	/// Removes only an empty directory, so its files and subdirectories have to be deleted first.
	/// </summary>
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "RemoveDirectoryW", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int RemoveDirectoryW(char* p0);

	/// <summary>
	/// Closes a FindFirstFileW handle; CloseHandle is not the matching call for it.
	/// </summary>
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "FindClose", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int FindClose(void* p0);

	/// <summary>
	/// Reads the calling thread's last Win32 error. The msvcrt imports report through errno, which
	/// this call does not see.
	/// </summary>
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetLastError", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern uint GetLastError();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ushort CSSYSTEM_InstallModule(uint p0, sbyte* p1, sbyte* p2);

	/// <summary>
	/// p0 is the buffer size in wide characters. The result is the path length without its
	/// terminator, or, when the buffer is too small, the size required including the terminator.
	/// The path ends with a backslash.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetTempPathW", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern uint GetTempPathW(uint p0, char* p1);

	/// <summary>
	/// Counts UTF-16 code units before the terminator, not bytes; a byte size is twice the count
	/// plus 2.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "wcslen", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern uint wcslen(char* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal static extern ushort CSSYSTEM_Initialize();

	/// <summary>
	/// p1 is a permission mask; write permission (0x80) clears a file's read-only attribute.
	/// Returns 0 on success and -1 on failure.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_chmod", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int _chmod(sbyte* p0, int p1);

	/// <summary>
	/// Milliseconds since boot in a uint that wraps about every 49.7 days (2^32 ms). Subtract in
	/// uint to span one wrap: 0x100 - 0xFFFFFF00 gives 0x200, which is 512 ms.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetTickCount", SetLastError = true)]
	internal static extern uint GetTickCount();

	/// <summary>
	/// Bound to strstr: returns a pointer into p0 at the first occurrence of p1, or null. An empty
	/// p1 returns p0 itself.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "strstr", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern sbyte* FindSubstring(sbyte* p0, sbyte* p1);

	/// <summary>
	/// Wide form of CreateDirectoryA with the same rules: the parent must already exist, and an
	/// existing path fails with error 183.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "CreateDirectoryW", SetLastError = true)]
	internal unsafe static extern int CreateDirectoryW(char* p0, _SECURITY_ATTRIBUTES* p1);

	/// <summary>
	/// Returns INVALID_HANDLE_VALUE (all bits set) on failure rather than null. The first match is
	/// already written to p1 before FindNextFileW runs.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "FindFirstFileW", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void* FindFirstFileW(char* p0, _WIN32_FIND_DATAW* p1);

	/// <summary>
	/// Appends at p0's terminator; p0 needs room, counted in wide characters, for both strings plus
	/// one.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "wcscat", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern char* wcscat(char* p0, char* p1);

	/// <summary>
	/// Copies a rectangle p3 wide and p4 high from p5 at (p6, p7) to p0 at (p1, p2). p8 is the
	/// raster operation, where SRCCOPY is 0x00CC0020; a zero result signals failure.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("gdi32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "BitBlt", SetLastError = true)]
	internal unsafe static extern int BitBlt(HDC__* p0, int p1, int p2, int p3, int p4, HDC__* p5, int p6, int p7, uint p8);

	/// <summary>
	/// Flushes and closes a stream from fopen_s, after which the pointer must not be used.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "fclose", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int fclose(_iobuf* p0);

	/// <summary>
	/// On failure it returns null and leaves the old block valid, so the result belongs in a
	/// temporary before it replaces the original pointer.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "realloc", SetLastError = true)]
	internal unsafe static extern void* realloc(void* p0, uint p1);

	/// <summary>
	/// Returns the number of whole items written, not bytes: writing 10 items of 4 bytes returns 10
	/// on success.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "fwrite", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern uint fwrite(void* p0, uint p1, uint p2, _iobuf* p3);

	/// <summary>
	/// Pairs with CreateDCW and CreateCompatibleDC; a DC from GetDC goes to ReleaseDC instead.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("gdi32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "DeleteDC", SetLastError = true)]
	internal unsafe static extern int DeleteDC(HDC__* p0);

	/// <summary>
	/// p3 receives a pointer to pixel memory that the bitmap owns and DeleteObject frees. p2
	/// selects the color-table usage, where 0 means RGB values.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("gdi32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "CreateDIBSection", SetLastError = true)]
	internal unsafe static extern HBITMAP__* CreateDIBSection(HDC__* p0, tagBITMAPINFO* p1, uint p2, void** p3, void* p4, uint p5);

	/// <summary>
	/// Returns the number of scan lines copied, or 0 on failure. The bitmap must not be selected
	/// into any DC at the time. Rows are padded to 4 bytes: 10 pixels at 24 bpp is 30 bytes, padded
	/// to 32.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("gdi32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetDIBits", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int GetDIBits(HDC__* p0, HBITMAP__* p1, uint p2, uint p3, void* p4, tagBITMAPINFO* p5, uint p6);

	/// <summary>
	/// Fails for an object still selected into a DC, so the previous object has to be selected back
	/// first.
	/// </summary>
	[DllImport("gdi32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "DeleteObject", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int DeleteObject(void* p0);

	/// <summary>
	/// Returns the object it replaced; keep it and select it back before deleting either the DC or
	/// the new object.
	/// </summary>
	[DllImport("gdi32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "SelectObject", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void* SelectObject(HDC__* p0, void* p1);

	/// <summary>
	/// Returns whole items read; fewer than p2 means end of file or an error, so reading 10 items
	/// of 4 bytes and getting 7 leaves 28 valid bytes.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "fread", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern uint fread(void* p0, uint p1, uint p2, _iobuf* p3);

	/// <summary>
	/// Passing null gives a memory DC compatible with the screen. It starts with a 1x1 monochrome
	/// bitmap until another bitmap is selected.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("gdi32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "CreateCompatibleDC", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern HDC__* CreateCompatibleDC(HDC__* p0);

	/// <summary>
	/// Returns 0 and stores the stream in p0 on success, or returns an errno value on failure; p2
	/// is the mode string, such as "rb".
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "fopen_s", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int fopen_s(_iobuf** p0, sbyte* p1, sbyte* p2);

	/// <summary>
	/// The DC passed in sets the color format; a fresh memory DC here yields a monochrome bitmap,
	/// so the screen DC is the usual source.
	/// </summary>
	[DllImport("gdi32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "CreateCompatibleBitmap", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern HBITMAP__* CreateCompatibleBitmap(HDC__* p0, int p1, int p2);

	/// <summary>
	/// Returns msvcrt's standard stream array, in which index 0 is stdin, 1 is stdout and 2 is
	/// stderr.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__iob_func", SetLastError = true)]
	internal unsafe static extern _iobuf* __iob_func();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "free", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void free(void* p0);

	/// <summary>
	/// Byte-wise comparison of p2 bytes; only the sign of the result carries meaning, and no
	/// terminator is needed.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "memcmp", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int memcmp(void* p0, void* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ushort SYSTEM_StartApp(uint p0, uint p1, ushort p2, sbyte* p3);

	/// <summary>
	/// p1 is an output location for a uint written by BTIL.dll.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ushort SYSTEM_SuspendApp(uint p0, uint* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ushort SYSTEM_StopApp(uint p0, uint p1, uint* p2);

	/// <summary>
	/// The foreground id comes back through p1; read it only when the returned status reports
	/// success.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ushort SYSTEM_GetForegroundAppId(uint p0, uint* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ushort SYSTEM_GetAppRunningInfo(uint p0, uint p1, uint p2, uint* p3);

	/// <summary>
	/// Same parameter layout as SYSTEM_SendEvent but a separate BTIL.dll entry point.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal static extern ushort SYSTEM_PostEvent(uint p0, uint p1, ushort p2, ushort p3, uint p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal static extern ushort SYSTEM_ResumeApp(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal static extern ushort SYSTEM_DeviceReset(uint p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal static extern ushort CSSYSTEM_ExitProgram(uint p0, uint p1, uint p2);

	/// <summary>
	/// Takes an untyped pointer, the same kind TXNLAYER_CloseStream takes as its first argument.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern void TXNLAYER_Terminate(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal static extern void BTIL_Terminate();

	/// <summary>
	/// Only the owning thread can release; a mutex created with initial ownership starts out owned
	/// by its creator.
	/// </summary>
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ReleaseMutex", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int ReleaseMutex(void* p0);

	/// <summary>
	/// Deletes a file by narrow path; returns 0 on success and -1 on failure.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_unlink", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int _unlink(sbyte* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal unsafe static extern ushort TXNLAYER_CloseStream(void* p0, uint p1, uint p2, ushort p3, byte* p4, ushort p5);

	/// <summary>
	/// Creates a DC for a device or driver named by the wide strings, released with DeleteDC. Null
	/// p3 takes the default device settings.
	/// </summary>
	[DllImport("gdi32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "CreateDCW", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern HDC__* CreateDCW(char* p0, char* p1, char* p2, _devicemodeW* p3);

	/// <summary>
	/// p1 is the destination size in bytes including the terminator, so copying "abc" needs at
	/// least 4. Returns 0 on success.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "strcpy_s", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int strcpy_s(sbyte* p0, uint p1, sbyte* p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal static extern ushort BTILVersionCheck(int p0, int p1, int p2);

	/// <summary>
	/// Suspends the calling thread for p0 milliseconds; 0 gives up the rest of its time slice.
	/// </summary>
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "Sleep", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void Sleep(uint p0);

	/// <summary>
	/// Releases a DC obtained for window p0; DCs from CreateDCW or CreateCompatibleDC go to
	/// DeleteDC.
	/// </summary>
	[DllImport("user32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ReleaseDC", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int ReleaseDC(HWND__* p0, HDC__* p1);

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "malloc", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void* malloc(uint p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal static extern ushort BTIL_Initialize();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[DllImport("BTIL.dll", CallingConvention = CallingConvention.Cdecl)]
	internal static extern void SYSTEM_Terminate();

	/// <summary>
	/// p1 nonzero makes the calling thread the initial owner; p2 may name the mutex. Returns null
	/// on failure.
	/// </summary>
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "CreateMutexW", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* CreateMutexW(_SECURITY_ATTRIBUTES* p0, int p1, char* p2);

	/// <summary>
	/// Releases current waiters and resets the event in one step; a thread not yet waiting misses
	/// the pulse.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "PulseEvent", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int PulseEvent(void* p0);

	/// <summary>
	/// Unmanaged native method of this image that returns an untyped pointer.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void* _getFiberPtrId();

	/// <summary>
	/// Reports a runtime error by number and ends the process, so it does not return.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_amsg_exit", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _amsg_exit(int p0);

	/// <summary>
	/// Native method of this image that sets the stack-protection cookie; it must run before any
	/// function that checks that cookie.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void __security_init_cookie();

	/// <summary>
	/// Runs registered exit handlers and flushes streams without ending the process.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_cexit", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _cexit();

	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__FrameUnwindFilter", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	/// <summary>
	/// Calls the current terminate handler, which aborts the process by default.
	/// </summary>
	[DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "terminate", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void terminate();
}
