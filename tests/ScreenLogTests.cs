/*
 * Drives the screen-capture connector, request/response callback data, stream and frame accessors,
 * the frame pointer vector and the log connection through Module1, using zeroed native structures
 * whose fields are set by hand or at raw byte offsets. Each test builds its own objects, so tests
 * share no state except the per-device app-running information that Info reads for device 7.
 * Within a test the order of calls matters: gates, reference counts and event signals carry from
 * one assertion to the next.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;

public unsafe class ScreenLogTests : TestEnv
{
    /// <summary>
    /// The failure code that the gated, waiting and size-checking calls below return; every success
    /// path returns 0 or 1 instead.
    /// </summary>
    const int Fail = -2147467259;
    const uint Cap = 17047461;

    /// <summary>
    /// Reference count 1 and device 7 match what Info queries; m_bCallbackInitialized stays 0, so
    /// callers see the closed callback gate until they set it.
    /// </summary>
    static CSICPConnector* Conn()
    {
        var c = (CSICPConnector*)Zeroed(sizeof(CSICPConnector));
        c->m_iInterlockedRef = 1;
        c->m_w32SrcDeviceId = 7;
        c->m_hScreenCaptureRequestMutex = Module1.CreateMutexW(null, 0, null);
        c->m_pInterface = (TXNLAYER_Interface*)Zeroed(4);
        return c;
    }

    static uint Info(uint item)
    {
        // The sentinel shows that GetAppRunningInfo really wrote the value, and the outer assert
        // requires its status to be 0.
        uint v = 0xDEAD;
        Assert.Equal(0, Module1.GetAppRunningInfo(7, Cap, item, &v));
        return v;
    }

    // Screen capture session: start-up, the callback gate, capture app start and its events, shutdown.
    [Fact]
    public void CaptureSession()
    {
        var c = Conn();
        Assert.Equal(1, Module1.ConnectorStartUp(c));
        // With the callback gate closed, start, update and terminate all fail even though start-up
        // returned 1.
        Assert.Equal(Fail, Module1.ConnectorStartCapture(c));
        Assert.Equal(Fail, Module1.ConnectorRequestUpdate(c, true));
        Assert.Equal(Fail, Module1.ConnectorTerminateCallback(c));
        c->m_bCallbackInitialized = 1;
        Assert.Equal(0, Module1.ConnectorStartCapture(c));
        // Starting capture sets item 2 to 1; the update then sets item 6 to 28672 and item 7 to 1,
        // and stopping moves them to 28673 and 0.
        Assert.Equal(1u, Info(2));
        Assert.Equal(0, Module1.ConnectorRequestUpdate(c, true));
        Assert.Equal(28672u, Info(6));
        Assert.Equal(1u, Info(7));
        Assert.Equal(1, Module1.ConnectorStopCapture(c));
        Assert.Equal(28673u, Info(6));
        Assert.Equal(0u, Info(7));
        // An unknown device: the app start fails (1) and the stop event is not sent (0).
        c->m_w32SrcDeviceId = 99;
        Assert.Equal(1, Module1.ConnectorStartCapture(c));
        Assert.Equal(0, Module1.ConnectorStopCapture(c));
        c->m_w32SrcDeviceId = 7;
        // A request buffer is supplied so terminate has one to release; it must come back null
        // with the gate cleared.
        c->m_pRequestBuf = Zeroed(8);
        Assert.Equal(0, Module1.ConnectorTerminateCallback(c));
        Assert.Equal(0, c->m_bCallbackInitialized);
        Assert.True(c->m_pRequestBuf == null);
        Module1.ConnectorShutDown(c);
    }

    // Screen data kept from the connector's own device only; screen id; references and destructor.
    [Fact]
    public void ScreenDataAndRefs()
    {
        var c = Conn();
        c->m_bCallbackInitialized = 1;
        byte* pdu = (byte*)Zeroed(5);
        // Distinct bytes 10..14 let memcmp show that the kept buffer is a copy and not the
        // caller's pointer.
        for (int i = 0; i < 5; i++) pdu[i] = (byte)(i + 10);
        Module1.ScreenDataCB(7, 0, 0, 1, 0, pdu, 5, c);
        byte* kept = (byte*)c->m_pRequestBuf;
        Assert.True(kept != null && kept != pdu);
        Assert.Equal(0, Module1.memcmp(kept, pdu, 5));
        byte* other = (byte*)Zeroed(5);
        // Data from device 8, or from device 7 with a third argument of 1, is ignored: the kept
        // pointer and its bytes stay as they were.
        Module1.ScreenDataCB(8, 0, 0, 1, 0, other, 5, c);
        Module1.ScreenDataCB(7, 0, 1, 1, 0, other, 5, c);
        Assert.True(c->m_pRequestBuf == kept);
        Assert.Equal(0, Module1.memcmp(kept, pdu, 5));
        Assert.Equal(0, Module1.ConnectorSetScreenID(c, 3));
        Assert.Equal(3u, c->m_screenID);
        // Conn started the count at 1, so AddRef gives 2 and two releases reach 0.
        Assert.Equal(2u, Module1.ConnectorAddRef(c));
        Assert.Equal(1u, Module1.ConnectorRelease(c));
        Assert.Equal(0u, Module1.ConnectorRelease(c));
    }

    // Request/response: the callback delivers status and result from any thread and wakes the waiter.
    [Fact]
    public void RequestResponse()
    {
        // 0xEE is a sentinel, so the later 5 can only come from the callback.
        byte st = 0xEE;
        uint r = 0;
        var d = (CBData*)Zeroed(sizeof(CBData));
        d->dwRef = 1;
        Module1.InitCBData(d, &st, &r);
        // With no callback yet, a 50 ms wait times out with Fail.
        Assert.Equal(Fail, Module1.CBDataWait(d, 50));
        byte* pl = (byte*)Zeroed(4);
        pl[0] = 1; pl[1] = 2; pl[2] = 3; pl[3] = 4;
        // The extra reference is for the callback thread; it gives it back, which is why dwRef is
        // 1 after the join.
        Assert.Equal(2u, Module1.CBDataAddRef(d));
        // Status 5 is taken from the third argument, and the payload bytes 01 02 03 04 become
        // 0x01020304, the first byte being most significant.
        var t = new Thread(() => Module1.ReqRespCB(7, 0, 5, 1, pl, 4, d));
        t.Start();
        Assert.Equal(0, Module1.CBDataWait(d, 5000));
        t.Join();
        Assert.Equal(5, st);
        Assert.Equal(0x01020304u, r);
        Assert.Equal(1, d->dwRef);
        Assert.Equal(2u, Module1.CBDataAddRef(d));
        r = 77;
        // A second response with status 0 and a 3-byte payload sets the status but leaves the
        // result at 77, and it still signals the waiter.
        Module1.ReqRespCB(7, 0, 0, 2, pl, 3, d);
        Assert.Equal(0, st);
        Assert.Equal(77u, r);
        Assert.Equal(0, Module1.CBDataWait(d, 0));
        // The zero-timeout wait consumed the signal, so the next wait times out again.
        Assert.Equal(Fail, Module1.CBDataWait(d, 50));
        Assert.Equal(0u, Module1.CBDataRelease(d));
    }

    // Session header read into the stream, session reset; session number/handle and image format.
    [Fact]
    public void StreamSession()
    {
        var s = (CPSLSICPStream*)Zeroed(sizeof(CPSLSICPStream));
        byte* b = (byte*)s;
        // The session pointer at offset 32 is null, so both getters fall back to 0.
        Assert.Equal(0, Module1.GetSessionNumber(s));
        Assert.Equal(0, Module1.GetServerHandle(s));
        // In the session block the ushort at 8 is the session number and the int at 12 is the
        // server handle; its address goes to stream offset 32.
        byte* ses = (byte*)Zeroed(20);
        *(ushort*)(ses + 8) = 0x1234;
        *(int*)(ses + 12) = -5;
        *(byte**)(b + 32) = ses;
        Assert.Equal(0x1234, Module1.GetSessionNumber(s));
        Assert.Equal(-5, Module1.GetServerHandle(s));
        // These offsets are filled with -1 so that the reset done by the header read shows up as
        // zeroes.
        foreach (int o in new[] { 0, 20, 24, 28, 40, 44, 48, 68 }) *(int*)(b + o) = -1;
        // Header layout: ushort 0 is the source id, ushort 2 the payload type, byte 4 the priority
        // and ushort 6 the transaction option; the read returns 20.
        byte* h = (byte*)Zeroed(20);
        *(ushort*)h = 0xBEEF;
        *(ushort*)(h + 2) = 0x8001;
        h[4] = 0xF0;
        *(ushort*)(h + 6) = 0xCAFE;
        Assert.Equal(20u, Module1.StreamReadSessionHeader(s, h, 3));
        Assert.Equal(0xBEEFu, s->w32XMitSrcID);
        Assert.Equal(0x8001u, s->w32XMitPayLoadTypeCode);
        Assert.Equal(0xF0u, s->w32XMitQnPriority);
        Assert.Equal(0xCAFEu, s->w32XMitTxnOption);
        // The reset clears the session pointer at 32 and offsets 40, 44, 48 and 68, so the server
        // handle then reads 0.
        foreach (int o in new[] { 32, 40, 44, 48, 68 }) Assert.Equal(0, *(int*)(b + o));
        Assert.Equal(0, Module1.GetServerHandle(s));
        // Ints at offsets 4, 8, 12 and 16 are read back as width, height, depth and bits per
        // pixel.
        for (int i = 1; i <= 4; i++) *(int*)(b + 4 * i) = i * 10;
        uint w = 0, hh = 0, dp = 0, bp = 0;
        Assert.Equal(0, Module1.GetImageFormat(s, &w, &hh, &dp, &bp, 9));
        Assert.Equal(new uint[] { 10, 20, 30, 40 }, new[] { w, hh, dp, bp });
        bp = 0;
        // Null outputs are skipped, and the last argument (9 or 0) does not change the results.
        Assert.Equal(0, Module1.GetImageFormat(s, null, null, null, &bp, 0));
        Assert.Equal(40u, bp);
    }

    // Frames pushed into the stream's vector across growths, read back; the stream's references.
    [Fact]
    public void StreamFrames()
    {
        var s = (CPSLSICPStream*)Zeroed(sizeof(CPSLSICPStream));
        *(int*)((byte*)s + 36) = 1;
        // The frame vector is embedded in the stream at offset 52.
        var v = (std.FrameVector*)((byte*)s + 52);
        var f = new CPSLSICPFrame*[7];
        for (int i = 0; i < 7; i++)
        {
            f[i] = (CPSLSICPFrame*)Zeroed(sizeof(CPSLSICPFrame));
            // InitFrame stores the id and the parent stream, as checked for f[6] (id 106).
            Module1.InitFrame(f[i], i + 100, s);
            // Data types run from 13 to 19, so f[3] reports 16; bcr is false for type 16 and true
            // for 15 and 17.
            f[i]->nDataType = i + 13;
            CPSLSICPFrame* x = f[i];
            // Seven pushes go past the vector's capacity more than once; the reads below check
            // that order and values survive.
            Module1.FrameVectorPushBack(v, &x);
        }
        Assert.Equal(7, Module1.GetFrameCount(s));
        for (uint i = 0; i < 7; i++)
        {
            Assert.True(*Module1.FrameVectorAt(v, i) == f[i]);
            Assert.True(*Module1.FrameVectorAtUnchecked(v, i) == f[i]);
        }
        Assert.Equal(106, f[6]->nFrameID);
        Assert.True(f[6]->pParent == s);
        Assert.Equal(16u, Module1.GetFrameDataType(f[3]));
        Assert.False(Module1.bcr(f[3]));
        Assert.True(Module1.bcr(f[2]) && Module1.bcr(f[4]));
        f[0]->nTimestamp = 1000;
        f[0]->nOriginalTicksDuration = 40;
        uint st = 0, du = 0;
        Assert.Equal(0, Module1.GetFrameTiming(f[0], &st, &du));
        Assert.Equal(1000u, st);
        Assert.Equal(40u, du);
        // Null outputs still give success.
        Assert.Equal(0, Module1.GetFrameTiming(f[0], null, null));
        Assert.Equal(2u, Module1.StreamAddRef(s));
        Assert.Equal(1u, Module1.StreamRelease(s));
        Assert.Equal(0u, Module1.StreamRelease(s));
    }

    // Pushing the vector's own element while it is full: the value survives the reallocation.
    [Fact]
    public void PushOwnElementWhenFull()
    {
        // Sixteen zeroed bytes serve as an empty vector.
        var v = (std.FrameVector*)Zeroed(16);
        for (int i = 1; i <= 6; i++)
        {
            // These small pointer values are only stored and compared, never dereferenced.
            var x = (CPSLSICPFrame*)i;
            Module1.FrameVectorPushBack(v, &x);
        }
        // Size equal to capacity means the next push must reallocate.
        Assert.Equal(Module1.FrameVectorSize(v), Module1.FrameVectorCapacity(v));
        // The pushed address points into the buffer being replaced, so the value 1 must be read
        // before that buffer is freed.
        Module1.FrameVectorPushBack(v, Module1.FrameVectorAtUnchecked(v, 0));
        Assert.Equal(7u, Module1.FrameVectorSize(v));
        Assert.True(*Module1.FrameVectorAt(v, 6) == (CPSLSICPFrame*)1);
        Assert.True(*Module1.FrameVectorAt(v, 5) == (CPSLSICPFrame*)6);
        Module1.FrameVectorTidy(v);
        Assert.Equal(0u, Module1.FrameVectorSize(v));
    }

    // Frame data sizes: size query, full call, too-small sizes and null pointers.
    [Fact]
    public void FrameDataSizes()
    {
        var f = (CPSLSICPFrame*)Zeroed(sizeof(CPSLSICPFrame));
        var info = (tagBITMAPINFO*)Zeroed(16);
        void* pay = Zeroed(4);
        int ct = -1;
        uint sz = 9;
        // Depth 16 needs 12 colour entries; with a payload given and info null, sz keeps its 9.
        Assert.Equal(1, Module1.GetFrameBitmapSizes(f, 640, 480, 16, 1280, 2, null, &ct, pay, &sz));
        Assert.Equal(12, ct);
        Assert.Equal(9u, sz);
        ct = -1;
        // Depth 15 with info present and no payload leaves ct alone and reports 1280 × 480 =
        // 614400 bytes.
        Assert.Equal(1, Module1.GetFrameBitmapSizes(f, 640, 480, 15, 1280, 2, info, &ct, null, &sz));
        Assert.Equal(-1, ct);
        Assert.Equal(614400u, sz);
        // For these depths no colour entries are needed, and the size is stride × height = 40 × 3
        // = 120.
        foreach (int dep in new[] { 8, 14, 17, 24, 32 })
        {
            ct = -1;
            Assert.Equal(1, Module1.GetFrameBitmapSizes(f, 10, 3, dep, 40, 4, null, &ct, null, &sz));
            Assert.Equal(0, ct);
            Assert.Equal(120u, sz);
        }
        ct = 12; sz = 120;
        // Exactly 12 entries and 120 bytes are enough for depth 15.
        Assert.Equal(0, Module1.GetFrameBitmapSizes(f, 10, 3, 15, 40, 2, info, &ct, pay, &sz));
        ct = 50; sz = 500;
        // Larger-than-needed inputs succeed, and the outputs are overwritten with 0 and 120.
        Assert.Equal(0, Module1.GetFrameBitmapSizes(f, 10, 3, 24, 40, 3, info, &ct, pay, &sz));
        Assert.Equal(0, ct);
        Assert.Equal(120u, sz);
        ct = 11; sz = 120;
        // One entry short, or one byte short at 239, fails; so does a null ct or a null sz.
        Assert.Equal(Fail, Module1.GetFrameBitmapSizes(f, 10, 3, 16, 40, 2, info, &ct, pay, &sz));
        ct = 12; sz = 119;
        Assert.Equal(Fail, Module1.GetFrameBitmapSizes(f, 10, 3, 16, 40, 2, info, &ct, pay, &sz));
        Assert.Equal(Fail, Module1.GetFrameBitmapSizes(f, 10, 3, 16, 40, 2, null, null, null, &sz));
        Assert.Equal(Fail, Module1.GetFrameBitmapSizes(f, 10, 3, 16, 40, 2, null, &ct, null, null));
    }

    // The log thread writes entries dwBufferCount..dwBufferLen when signalled, then sets the out event.
    [Fact]
    public void LogThreadWritesEntries()
    {
        var c = (CLogConnection*)Zeroed(sizeof(CLogConnection));
        // Entries 1..4 are written: "ab" (length 2), "" (length 0), nothing for the null entry,
        // and "cde" (length 3), which gives "abcde".
        string[] tx = { "X", "abc", "Q", null, "cdef", "Y" };
        int[] len = { 1, 2, 0, 4, 3, 1 };
        for (int i = 0; i < 6; i++)
        {
            c->aLogDataArray[i] = tx[i] == null ? 0 : (int)S(tx[i]);
            c->aLogDataArray1[i] = len[i];
        }
        // Both events are manual-reset and start unsignalled.
        c->hEvent = Module1.CreateEventW(null, 1, 0, null);
        c->hEventOutStream = Module1.CreateEventW(null, 1, 0, null);
        c->dwBufferCount = 1;
        c->dwBufferLen = 4;
        new Thread(() => Module1.LogThreadProc(c)) { IsBackground = true }.Start();
        // Console output is captured while the thread writes, and the original writer is restored
        // in finally.
        var old = Console.Out;
        var sw = new StringWriter();
        Console.SetOut(sw);
        try
        {
            Module1.SetEvent(c->hEvent);
            Assert.Equal(0u, Module1.WaitForSingleObject(c->hEventOutStream, 5000));
        }
        finally { Console.SetOut(old); }
        Assert.Equal("abcde", sw.ToString());
        Assert.NotEqual(0u, c->dwThreadID);
        // The thread stores its own id, not the caller's.
        Assert.NotEqual(Module1.GetCurrentThreadId(), c->dwThreadID);
        // A thread that comes to its wait after the connection is closed ends.
        Module1.CloseLogConnection(c);
        var late = new Thread(() => Module1.LogThreadProc(c)) { IsBackground = true };
        late.Start();
        Assert.True(late.Join(5000));
    }

    // Closing clears nBufferLen entries and lengths and zeroes the counts.
    [Fact]
    public void CloseLogConnectionClears()
    {
        var c = (CLogConnection*)Zeroed(sizeof(CLogConnection));
        for (int i = 0; i < 3; i++)
        {
            c->aLogDataArray[i] = i + 5;
            c->aLogDataArray1[i] = i + 1;
        }
        // nBufferLen 2 clears only entries 0 and 1 of both arrays; entry 2 keeps 7 and 3.
        c->nBufferLen = 2;
        c->dwBufferCount = 1;
        c->dwBufferLen = 2;
        c->hEvent = Module1.CreateEventW(null, 1, 0, null);
        c->hEventOutStream = Module1.CreateEventW(null, 1, 0, null);
        Module1.CloseLogConnection(c);
        Assert.Equal(new[] { 0, 0, 7, 0, 0, 3 }, new[] { c->aLogDataArray[0], c->aLogDataArray[1], c->aLogDataArray[2],
            c->aLogDataArray1[0], c->aLogDataArray1[1], c->aLogDataArray1[2] });
        Assert.Equal(0, c->nBufferLen);
        Assert.Equal(0u, c->dwBufferLen);
        Assert.Equal(0u, c->dwBufferCount);
    }

    // Deleting log data always frees its buffer; flag bit 0 also frees the object.
    [Fact]
    public void DeleteLogDataFlags()
    {
        var d = (CLogData*)Zeroed(sizeof(CLogData));
        d->aDataBuf = (int)Zeroed(8);
        // With flag 0 the buffer is freed and aDataBuf zeroed, and the object itself comes back.
        Assert.True(Module1.DeleteLogData(d, 0) == d);
        Assert.Equal(0, d->aDataBuf);
        d->aDataBuf = (int)Zeroed(8);
        // With flag 1 the same pointer is returned, and d is not read after the call.
        Assert.True(Module1.DeleteLogData(d, 1) == d);
    }
}
