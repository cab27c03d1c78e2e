using System.IO;
using Xunit;
using E = ConnectAL.ErrorCode;

public unsafe class DeviceTests : TestEnv
{
    static string PcDir(string n) => Directory.CreateDirectory(Path.Combine(Pc, "dvt", n)).FullName;
    static string DevDir(string n) { Directory.CreateDirectory(Path.Combine(Device7, "dvt", n)); return "dvt/" + n; }
    static string D7(string rel) => Path.Combine(Device7, rel);
    static CFileBTILManager* Files(int c) { var p = (CFileBTILManager*)Zeroed(sizeof(CFileBTILManager)); p->m_hConnection = c; return p; }
    static CShellBTILManager* Shell(uint d) { var p = (CShellBTILManager*)Zeroed(sizeof(CShellBTILManager)); p->m_u32DevId = d; return p; }
    static ConnectAL_RunningAppInfo* Info() => (ConnectAL_RunningAppInfo*)Zeroed(sizeof(ConnectAL_RunningAppInfo));

    // CopyFileToDevice: the copy, the source check and the mapping of the device's answers.
    [Fact]
    public void CopyFileToDevice_CopiesAndMapsAnswers()
    {
        string src = Path.Combine(PcDir("cf"), "a.txt"), dst = DevDir("cf") + "/a.txt";
        File.WriteAllText(src, "one");
        var p = Files(7);
        Assert.Equal(0, Module1.CopyFileToDevice(p, S(src), S(dst), false));
        Assert.Equal("one", File.ReadAllText(D7(dst)));
        Assert.Equal((int)E.FileIO_SourcePathInvalid, Module1.CopyFileToDevice(p, S(src + ".no"), S(dst), true));
        Assert.Equal((int)E.FileIO_DestPathInvalid, Module1.CopyFileToDevice(p, S(src), S("dvt/cf/none/a.txt"), true));
        File.WriteAllText(src, "two");
        Assert.Equal((int)E.FileIO_OperationFailed, Module1.CopyFileToDevice(p, S(src), S(dst), false));
        Assert.Equal("one", File.ReadAllText(D7(dst)));
        Assert.Equal(0, Module1.CopyFileToDevice(p, S(src), S(dst), true));
        Assert.Equal("two", File.ReadAllText(D7(dst)));
        // Other answers pass through: 6 is the stand-in's unknown device.
        Assert.Equal(6, Module1.CopyFileToDevice(Files(99), S(src), S(dst), true));
        Assert.Equal(0, Module1.CopyFileToDevice(Files(0), S(src), S("dvt/cf/b.txt"), true));
        Assert.False(File.Exists(D7("dvt/cf/b.txt")));
    }

    // CopyDirToDevice: a tree with a subfolder arrives whole; source, destination and connection rules.
    [Fact]
    public void CopyDirToDevice_CopiesTree()
    {
        string src = PcDir("cd/tree"), dst = DevDir("cd") + "/tree";
        Directory.CreateDirectory(Path.Combine(src, "sub"));
        File.WriteAllText(Path.Combine(src, "a.txt"), "a");
        File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "bb");
        var p = Files(7);
        Assert.Equal(0, Module1.CopyDirToDevice(p, S(src), S(dst), false));
        Assert.Equal("a", File.ReadAllText(D7(dst + "/a.txt")));
        Assert.Equal("bb", File.ReadAllText(D7(dst + "/sub/b.txt")));
        // The files exist now and overwrite is off: answer 4.
        Assert.Equal((int)E.FileIO_CopyDirFailed, Module1.CopyDirToDevice(p, S(src), S(dst), false));
        Assert.Equal((int)E.FileIO_SourceDirInvalid, Module1.CopyDirToDevice(p, S(Path.Combine(src, "a.txt")), S(dst), true));
        Assert.Equal((int)E.FileIO_CopyDirFailed, Module1.CopyDirToDevice(p, S(src), S(""), true));
        Assert.Equal(0, Module1.CopyDirToDevice(Files(0), S(src), S("dvt/cd/off"), true));
        Assert.False(Directory.Exists(D7("dvt/cd/off")));
    }

    // FileResidesInDevice / DirResidesInDevice: present, absent, wrong kind, empty path, no connection.
    [Fact]
    public void ResidesInDevice_AnswersPresence()
    {
        string d = DevDir("res");
        File.WriteAllText(D7(d + "/f"), "x");
        var p = Files(7);
        bool b = false;
        Assert.Equal(0, Module1.FileResidesInDevice(p, S(d + "/f"), &b));
        Assert.True(b);
        Assert.Equal(0, Module1.FileResidesInDevice(p, S(d + "/g"), &b));
        Assert.False(b);
        b = true;
        Assert.Equal(0, Module1.FileResidesInDevice(p, S(d), &b));
        Assert.False(b);
        b = true;
        Assert.Equal(0, Module1.FileResidesInDevice(p, S(""), &b));
        Assert.False(b);
        Assert.Equal(0, Module1.DirResidesInDevice(p, S(d), &b));
        Assert.True(b);
        Assert.Equal(0, Module1.DirResidesInDevice(p, S(d + "/f"), &b));
        Assert.False(b);
        b = true;
        Assert.Equal(0, Module1.DirResidesInDevice(p, null, &b));
        Assert.False(b);
        // No connection: 0, and the caller's value stays.
        b = true;
        Assert.Equal(0, Module1.FileResidesInDevice(Files(0), S(d + "/g"), &b));
        Assert.Equal(0, Module1.DirResidesInDevice(Files(0), S(d + "/g"), &b));
        Assert.True(b);
    }

    // Device folder wrappers: create, exists, size of the tree, attributes, rename, remove.
    [Fact]
    public void DeviceDirWrappers()
    {
        string d = DevDir("dw");
        bool e = false;
        uint n = 0;
        var at = (FILE_GetFileAttribsRspStruct_t*)Zeroed(sizeof(FILE_GetFileAttribsRspStruct_t));
        Assert.Equal(0, Module1.CreateDeviceDir(7, S(d + "/x")));
        Assert.Equal(0, Module1.DeviceDirExists(7, S(d + "/x"), &e));
        Assert.True(e);
        File.WriteAllText(D7(d + "/x/a"), "abc");
        Directory.CreateDirectory(D7(d + "/x/s"));
        File.WriteAllText(D7(d + "/x/s/b"), "defgh");
        Assert.Equal(0, Module1.GetDeviceDirSize(7, S(d + "/x"), &n));
        Assert.Equal(8u, n);
        Assert.Equal(0, Module1.GetDeviceFileAttribs(7, S(d + "/x"), at));
        Assert.Equal(0x10u, at->w32Attributes);
        Assert.Equal(0u, at->w32FileSize);
        Assert.Equal(0, Module1.RenameDeviceDir(7, S(d + "/x"), S(d + "/y")));
        Assert.Equal(0, Module1.DeviceDirExists(7, S(d + "/x"), &e));
        Assert.False(e);
        Assert.True(Directory.Exists(D7(d + "/y/s")));
        Assert.Equal(0, Module1.CreateDeviceDir(7, S(d + "/z")));
        Assert.Equal(0, Module1.RemoveDeviceDir(7, S(d + "/z")));
        Assert.False(Directory.Exists(D7(d + "/z")));
        Assert.Equal(6, Module1.CreateDeviceDir(99, S(d + "/w")));
        Assert.Equal(6, Module1.GetDeviceDirSize(99, S(d + "/y"), &n));
    }

    // Device file wrappers: size, attributes, partial upload, copy on device, rename, remove, exists.
    [Fact]
    public void DeviceFileWrappers()
    {
        string d = DevDir("fw"), pc = Path.Combine(PcDir("fw"), "u.txt");
        File.WriteAllText(D7(d + "/a"), "0123456789");
        bool e = false;
        uint n = 0;
        var at = (FILE_GetFileAttribsRspStruct_t*)Zeroed(sizeof(FILE_GetFileAttribsRspStruct_t));
        Assert.Equal(0, Module1.GetDeviceFileSize(7, S(d + "/a"), &n));
        Assert.Equal(10u, n);
        Assert.Equal(0, Module1.GetDeviceFileAttribs(7, S(d + "/a"), at));
        Assert.Equal(0x80u, at->w32Attributes);
        Assert.Equal(10u, at->w32FileSize);
        Assert.Equal(0, Module1.UploadFileFromDevice(7, S(d + "/a"), S(pc), false, 2, 5));
        Assert.Equal("23456", File.ReadAllText(pc));
        Assert.Equal(0, Module1.CopyFileOnDevice(7, S(d + "/a"), S(d + "/b"), false));
        Assert.Equal("0123456789", File.ReadAllText(D7(d + "/b")));
        Assert.Equal(4, Module1.CopyFileOnDevice(7, S(d + "/a"), S(d + "/b"), false));
        Assert.Equal(0, Module1.RenameDeviceFile(7, S(d + "/b"), S(d + "/c")));
        Assert.Equal(0, Module1.DeviceFileExists(7, S(d + "/b"), &e));
        Assert.False(e);
        Assert.Equal(0, Module1.DeviceFileExists(7, S(d + "/c"), &e));
        Assert.True(e);
        Assert.Equal(0, Module1.RemoveDeviceFile(7, S(d + "/c")));
        Assert.False(File.Exists(D7(d + "/c")));
        Assert.Equal(6, Module1.GetDeviceFileSize(99, S(d + "/a"), &n));
        Assert.Equal(6, Module1.DeviceFileExists(99, S(d + "/a"), &e));
        n = 77;
        Assert.Equal((int)E.FileIO_OperationNotSupported, Module1.GetDirSizeInDevice((CFileGWManager*)Zeroed(sizeof(CFileGWManager)), S(d), &n));
        Assert.Equal(77u, n);
    }

    // Local path checks: IsItDir, IsItFile, IsDirectory, IsFile, and GetFileCount (top level only).
    [Fact]
    public void LocalPathChecks()
    {
        string d = PcDir("lp"), f = Path.Combine(d, "a"), m = Path.Combine(d, "none");
        File.WriteAllText(f, "");
        File.WriteAllText(Path.Combine(d, "b"), "");
        Directory.CreateDirectory(Path.Combine(d, "s"));
        File.WriteAllText(Path.Combine(d, "s", "c"), "");
        int dirBad = (int)E.FileIO_SourceDirInvalid, fileBad = (int)E.FileIO_SourcePathInvalid;
        Assert.Equal(0, Module1.IsItDir(S(d)));
        Assert.Equal(dirBad, Module1.IsItDir(S(f)));
        Assert.Equal(dirBad, Module1.IsItDir(S(m)));
        Assert.Equal(dirBad, Module1.IsItDir(S("")));
        Assert.Equal(dirBad, Module1.IsItDir(null));
        Assert.Equal(0, Module1.IsItFile(S(f)));
        Assert.Equal(fileBad, Module1.IsItFile(S(d)));
        Assert.Equal(fileBad, Module1.IsItFile(S(m)));
        Assert.Equal(fileBad, Module1.IsItFile(S("")));
        Assert.Equal(fileBad, Module1.IsItFile(null));
        Assert.Equal(1, Module1.IsDirectory(S(d)));
        Assert.Equal(0, Module1.IsDirectory(S(f)));
        Assert.Equal(0, Module1.IsDirectory(S(m)));
        Assert.Equal(1, Module1.IsFile(S(f)));
        Assert.Equal(0, Module1.IsFile(S(d)));
        Assert.Equal(0, Module1.IsFile(S(m)));
        Assert.Equal(2, Module1.GetFileCount(S(d)));
        Assert.Equal(0, Module1.GetFileCount(S("")));
        Assert.Equal(0, Module1.GetFileCount(null));
    }

    // Module system: a .mif file and a module folder install under the device's "mod" and uninstall.
    [Fact]
    public void Modules_InstallAndUninstall()
    {
        string pc = PcDir("mod"), mif = Path.Combine(pc, "dvtmod.mif"), dir = Path.Combine(pc, "dvtmod");
        File.WriteAllText(mif, "m");
        Directory.CreateDirectory(Path.Combine(dir, "s"));
        File.WriteAllText(Path.Combine(dir, "s", "c.bin"), "c");
        Assert.Equal(0, Module1.InitializeModuleSystem());
        Assert.Equal(0, Module1.InstallModule(7, S(mif), S(dir)));
        Assert.Equal("m", File.ReadAllText(D7("mod/dvtmod.mif")));
        Assert.Equal("c", File.ReadAllText(D7("mod/dvtmod/s/c.bin")));
        Assert.Equal(0, Module1.UninstallModule(7, S("dvtmod")));
        Assert.False(File.Exists(D7("mod/dvtmod.mif")));
        Assert.False(Directory.Exists(D7("mod/dvtmod")));
        Module1.TerminateModuleSystem();
    }

    // The module library queries answer a fixed status and write no output.
    [Fact]
    public void ModuleQueries_NotSupported()
    {
        var m = (CModuleBTILManager*)Zeroed(sizeof(CModuleBTILManager));
        uint c = 5, s = 6;
        bool b = true;
        Assert.Equal(211877918, Module1.GetCollections(m, null, &c, &s));
        Assert.Equal(211877918, Module1.GetVolumes(m, null, &c, &s));
        Assert.Equal(211877918, Module1.ModuleExists(m, 7, S("x"), S("y"), &b));
        Assert.Equal(211877918, Module1.GetModuleVersion(m, 7, S("x"), S("y"), null, &s));
        Assert.Equal(5u, c);
        Assert.Equal(6u, s);
        Assert.True(b);
    }

    // App control through CShellBTILManager: start, running info, post event, exit; the record is
    // zeroed when the app is no longer running.
    [Fact]
    public void Shell_StartInfoEventExit()
    {
        var p = Shell(7);
        var r = Info();
        uint c = 0x7E01;
        Assert.Equal(0, Module1.ShellStartApp(p, c, S("-x"), 3));
        Assert.Equal(0, Module1.ShellGetRunningAppInfo(p, c, r));
        Assert.Equal(c, r->ClassId);
        Assert.Equal(1u, r->Running);
        Assert.Equal(1u, r->Foreground);
        Assert.Equal(0u, r->Suspended);
        Assert.Equal(3u, r->StartFlags);
        Assert.Equal(0u, r->LastEvent);
        Assert.Equal(0u, r->LastEventParam);
        Assert.Equal(0, Module1.ShellPostEvent(p, c, 5, 9, 0));
        Assert.Equal(0, Module1.ShellGetRunningAppInfo(p, c, r));
        Assert.Equal(5u, r->LastEvent);
        Assert.Equal(9u, r->LastEventParam);
        Assert.Equal(0, Module1.ShellExitProgram(p, c));
        Assert.Equal(2, Module1.ShellGetRunningAppInfo(p, c, r));
        Assert.Equal(new ConnectAL_RunningAppInfo(), *r);
        Assert.Equal(2, Module1.ShellPostEvent(p, c, 1, 1, 0));
    }

    // ShellResetDevice resets the device: every app on it stops (device 8).
    [Fact]
    public void Shell_ResetStopsAll()
    {
        var p = Shell(8);
        var r = Info();
        Assert.Equal(0, Module1.ShellStartApp(p, 0x7E21, null, 0));
        Assert.Equal(0, Module1.ShellStartApp(p, 0x7E22, null, 0));
        Assert.Equal(0, Module1.ShellResetDevice(p));
        Assert.Equal(2, Module1.ShellGetRunningAppInfo(p, 0x7E21, r));
        Assert.Equal(2, Module1.ShellGetRunningAppInfo(p, 0x7E22, r));
    }

    // A shell manager with device id 0 returns 0 from every call and leaves device and record alone.
    [Fact]
    public void Shell_NoDeviceDoesNothing()
    {
        var p7 = Shell(7);
        var p0 = Shell(0);
        var r = Info();
        uint c = 0x7E31;
        Assert.Equal(0, Module1.ShellStartApp(p0, 0x7E32, null, 0));
        Assert.Equal(2, Module1.ShellGetRunningAppInfo(p7, 0x7E32, r));
        Assert.Equal(0, Module1.ShellStartApp(p7, c, null, 0));
        Assert.Equal(0, Module1.ShellPostEvent(p0, c, 5, 5, 0));
        Assert.Equal(0, Module1.ShellExitProgram(p0, c));
        Assert.Equal(0, Module1.ShellResetDevice(p0));
        Assert.Equal(0, Module1.ShellResumeApp(p0));
        r->ClassId = 99;
        Assert.Equal(0, Module1.ShellGetRunningAppInfo(p0, c, r));
        Assert.Equal(99u, r->ClassId);
        Assert.Equal(0, Module1.ShellGetRunningAppInfo(p7, c, r));
        Assert.Equal(1u, r->Running);
        Assert.Equal(0u, r->LastEvent);
        Assert.Equal(0, Module1.ShellExitProgram(p7, c));
    }

    // Device wrappers: foreground (GetForegroundAppId), suspend (SuspendApp), resume (ShellResumeApp), stop (StopApp).
    [Fact]
    public void Device_SuspendResumeForegroundStop()
    {
        var p = Shell(7);
        var r = Info();
        uint c = 0x7E41, id = 0;
        Assert.Equal(0, Module1.ShellStartApp(p, c, null, 0));
        Assert.Equal(0, Module1.GetForegroundAppId(7, &id));
        Assert.Equal(c, id);
        id = 0;
        Assert.Equal(0, Module1.SuspendApp(7, &id));
        Assert.Equal(c, id);
        Assert.Equal(0, Module1.ShellGetRunningAppInfo(p, c, r));
        Assert.Equal(1u, r->Suspended);
        Assert.Equal(0, Module1.ShellResumeApp(p));
        Assert.Equal(0, Module1.ShellGetRunningAppInfo(p, c, r));
        Assert.Equal(0u, r->Suspended);
        id = 0;
        Assert.Equal(0, Module1.StopApp(7, c, &id));
        Assert.Equal(c, id);
        Assert.Equal(2, Module1.ShellGetRunningAppInfo(p, c, r));
        Assert.Equal(2, Module1.StopApp(7, c, &id));
    }

    // Unsupported shell calls answer fixed statuses: 211877918 (BTIL) and 211877922 (gateway).
    [Fact]
    public void Shell_UnsupportedCalls()
    {
        var p = Shell(7);
        var g = (CShellGWManager*)Zeroed(sizeof(CShellGWManager));
        bool b = false;
        uint c = 0;
        Assert.Equal(211877918, Module1.bfo(p, 1, &b));
        Assert.Equal(211877918, Module1.bft(p, 1, &b));
        Assert.Equal(211877922, Module1.bge(g, &c));
        Assert.Equal(211877922, Module1.bgf(g));
        Assert.Equal(211877922, Module1.bgj(g, &c));
        Assert.Equal(211877922, Module1.GatewayShellGetRunningAppInfo(g, 1, Info()));
        Assert.Equal(211877922, Module1.GatewayShellPostEvent(g, 1, 1, 1, 0));
    }
}
