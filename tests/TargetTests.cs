/*
 * Drives Module1's target lookup, string, connection, handle, callback, feature-file and
 * module-name calls against the settings TestEnv writes: targets 7 to 10, listener 40 and the
 * Audio file lists. Target state outlives each test, so a test that connects a target releases it
 * before it ends. Protocol is the shared check for the three calls that copy a string into a
 * caller buffer.
 */
using System.Collections.Generic;
using Xunit;
using E = ConnectAL.ErrorCode;
public unsafe class TargetTests : TestEnv
{
    /// <summary>
    /// Fail is what lookups return on no match and what release returns for an unconnected target;
    /// NoId and Ptr are read from ErrorCode rather than written as literals.
    /// </summary>
    const int Ok = 0, Fail = -2147467259, NoId = (int)E.Conn_NoTargetId, Ptr = (int)E.FileIO_InvalidPointer;
    /// <summary>
    /// Matches the (buffer, size pointer) shape of the string getters, so Protocol can call each of
    /// them through a lambda.
    /// </summary>
    unsafe delegate int Get(sbyte* b, uint* s);

    // GetTargetHandleFromName: exact, case-sensitive match, first in list order wins; no match leaves *h alone
    [Fact]
    public void FindsByName()
    {
        // Pointers must be 4 bytes, so these tests pass only in a 32-bit process.
        Assert.Equal(4, sizeof(void*));
        uint h;
        Assert.Equal(Ok, Module1.ConnectAL_GetTargetHandleFromName(S("Tablet"), &h));
        Assert.Equal(8u, h);
        Assert.Equal(Ok, Module1.ConnectAL_GetTargetHandleFromName(S("Phone"), &h));
        // Targets 7 and 10 are both named Phone; list order makes 7 the match.
        Assert.Equal(7u, h);
        // The preset 99 shows that a failed lookup leaves the output untouched; "phone" misses
        // because matching is case-sensitive.
        h = 99;
        Assert.Equal(Fail, Module1.ConnectAL_GetTargetHandleFromName(S("phone"), &h));
        Assert.Equal(99u, h);
        // A null output pointer yields Conn_NoTargetId, not the pointer error.
        Assert.Equal(NoId, Module1.ConnectAL_GetTargetHandleFromName(S("Tablet"), null));
    }

    // GetTargetHandleFromUniqueId: found, not found (output kept), null output
    [Fact]
    public void FindsByUniqueId()
    {
        uint h = 99;
        // The settings hold only UID-0007 to UID-0010.
        Assert.Equal(Fail, Module1.ConnectAL_GetTargetHandleFromUniqueId(S("UID-0011"), &h));
        Assert.Equal(99u, h);
        Assert.Equal(Ok, Module1.ConnectAL_GetTargetHandleFromUniqueId(S("UID-0010"), &h));
        Assert.Equal(10u, h);
        Assert.Equal(NoId, Module1.ConnectAL_GetTargetHandleFromUniqueId(S("UID-0010"), null));
    }

    // Size query (*pSize == 0, buffer may be null), copy of at most *pSize bytes, null buffer, null pSize
    static void Protocol(Get f, string want)
    {
        uint s = 0;
        // A size query needs s == 0 and writes the length without a terminator, e.g. 5 for
        // "Watch".
        Assert.Equal(Ok, f(null, &s));
        Assert.Equal((uint)want.Length, s);
        // s is now nonzero, so the null buffer is an error rather than another size query.
        Assert.Equal(Ptr, f(null, &s));
        // The buffer is zeroed, so a copy that writes no terminator still reads back as a string.
        var b = (sbyte*)Zeroed(32);
        // s = 1 copies one byte, e.g. "W" from "Watch".
        s = 1;
        Assert.Equal(Ok, f(b, &s));
        Assert.Equal(want.Substring(0, 1), new string(b));
        s = (uint)want.Length;
        Assert.Equal(Ok, f(b, &s));
        Assert.Equal(want, new string(b));
        Assert.Equal(Ptr, f(b, null));
    }

    // GetTargetName, GetTargetUniqueIdentifier, MarshalTargetInfoString; unknown target first
    [Fact]
    public void ReadsStrings()
    {
        Protocol((b, s) => Module1.ConnectAL_GetTargetName(9, b, s), "Watch");
        Protocol((b, s) => Module1.ConnectAL_GetTargetUniqueIdentifier(10, b, s), "UID-0010");
        Protocol((b, s) => Module1.MarshalTargetInfoString("v1.2.30", b, s), "v1.2.30");
        uint z = 0;
        // An unknown target is rejected before the buffer is checked, and nothing is written to z.
        Assert.Equal(NoId, Module1.ConnectAL_GetTargetName(99, null, &z));
        Assert.Equal(NoId, Module1.ConnectAL_GetTargetUniqueIdentifier(99, null, null));
        Assert.Equal(0u, z);
    }

    // EstablishConnection / ReleaseTarget: unknown id, release of an unconnected target
    [Fact]
    public void ConnectsAndReleases()
    {
        Assert.Equal(NoId, Module1.ConnectAL_EstablishConnection(99));
        Assert.Equal(NoId, Module1.ConnectAL_ReleaseTarget(99));
        Assert.Equal(Fail, Module1.ConnectAL_ReleaseTarget(8));
        Assert.Equal(Ok, Module1.ConnectAL_EstablishConnection(8));
        Assert.Equal(Ok, Module1.ConnectAL_ReleaseTarget(8));
        Assert.Equal(Fail, Module1.ConnectAL_ReleaseTarget(8));
    }

    // GetBTILHandle: zero handle before Connect is written but not Success; GetGatewayHandle; target checked before pointer
    [Fact]
    public void ReadsHandles()
    {
        uint h = 5, g = 5;
        // Before a connection, the BTIL handle is written as 0 and reported as null, while the
        // gateway call writes 0 and succeeds.
        Assert.Equal((int)E.Conn_TargetBTILHandleNull, Module1.ConnectAL_GetBTILHandle(9, &h));
        Assert.Equal(0u, h);
        Assert.Equal(Ok, Module1.ConnectAL_GetGatewayHandle(9, &g));
        Assert.Equal(0u, g);
        Assert.Equal(Ok, Module1.ConnectAL_EstablishConnection(9));
        Assert.Equal(Ok, Module1.ConnectAL_GetBTILHandle(9, &h));
        Assert.Equal(9u, h);
        Assert.Equal(Ok, Module1.ConnectAL_GetGatewayHandle(9, &g));
        Assert.Equal(9u, g);
        Assert.Equal(Ptr, Module1.ConnectAL_GetBTILHandle(9, null));
        Assert.Equal(Ptr, Module1.ConnectAL_GetGatewayHandle(9, null));
        // The target is checked before the pointer.
        Assert.Equal(NoId, Module1.ConnectAL_GetBTILHandle(99, null));
        Assert.Equal(NoId, Module1.ConnectAL_GetGatewayHandle(99, null));
        // Leaves target 9 unconnected for later tests.
        Assert.Equal(Ok, Module1.ConnectAL_ReleaseTarget(9));
    }

    // UnregisterTargetStatusCallback: a failed removal reports Conn_NoTargetId
    [Fact]
    public void Unregisters()
    {
        // Listener 40 comes from the settings. Once it is removed, it reports NoId like the
        // unknown 41.
        Assert.Equal(Ok, Module1.ConnectAL_UnregisterTargetStatusCallback(40));
        Assert.Equal(NoId, Module1.ConnectAL_UnregisterTargetStatusCallback(40));
        Assert.Equal(NoId, Module1.ConnectAL_UnregisterTargetStatusCallback(41));
    }

    // Diag handle and the status queries are not supported; nothing is written
    [Fact]
    public void NotSupported()
    {
        uint v = 5;
        int n = (int)E.Conn_NotSupported;
        Assert.Equal(n, Module1.ConnectAL_GetDiagHandle(7, &v));
        Assert.Equal(n, Module1.ConnectAL_GetGatewayStatus(7, &v));
        Assert.Equal(n, Module1.ConnectAL_GetBTILStatus(7, &v));
        Assert.Equal(n, Module1.ConnectAL_GetDiagStatus(7, &v));
        // None of the four calls wrote to v.
        Assert.Equal(5u, v);
    }

    // GetBrewmpFiles: simulator takes the Windows list, device the ARM list
    [Fact]
    public void GetsFeatureFiles()
    {
        var l = new List<string>();
        Assert.Equal(Ok, Module1.GetBrewmpFiles(S("Audio"), true, ref l));
        Assert.Equal(new[] { "C:\\sdk\\audio_win32.dll", "C:\\sdk\\codec_win32.dll" }, l);
        Assert.Equal(Ok, Module1.GetBrewmpFiles(S("Audio"), false, ref l));
        // The list is replaced, not appended to: the ARM list has one file.
        Assert.Equal(new[] { "C:\\sdk\\audio_armgcc.mod" }, l);
        int bad = (int)E.FileIO_InvalidFeatureName;
        Assert.Equal(bad, Module1.GetBrewmpFiles(S("Video"), true, ref l));
        Assert.Equal(bad, Module1.GetBrewmpFiles(null, true, ref l));
    }

    // GetModuleName: file part, cut at _ARMGCC/_RVCT/_WIN32 (in that order, any case) or else at the first dot
    [Fact]
    public void NamesModules()
    {
        string M(string f) => new string(Module1.GetModuleName(f));
        Assert.Equal("audio", M("C:\\sdk\\audio_armgcc.mod"));
        Assert.Equal("foo", M("foo_armgcc.mod"));
        Assert.Equal("b", M("x\\b_Rvct.mod"));
        Assert.Equal("c", M("x\\c_WIN32.dll"));
        // _ARMGCC is tried first, so the earlier _rvct is kept.
        Assert.Equal("d_rvct", M("x\\d_rvct_ARMGCC.mod"));
        Assert.Equal("a", M("x\\a.b.c"));
        // A marker at the very start is not used as a cut, so the name ends at the first dot.
        Assert.Equal("_win32", M("x\\_win32.dll"));
    }
}
