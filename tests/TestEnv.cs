using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

// The tests share one process: the target manager's state and the device's apps live on across
// tests, so they run one at a time, each on targets, device paths and class ids of its own.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test class: a settings file for the target manager stand-in and a device root for
/// the device stand-in (device 7 and device 8 exist), both in a temporary folder.
/// </summary>
public unsafe abstract class TestEnv
{
    internal static readonly string Root = Path.Combine(Path.GetTempPath(), "connectal-" + Guid.NewGuid().ToString("N"));
    internal static readonly string Devices = Path.Combine(Root, "devices");
    internal static readonly string Device7 = Path.Combine(Devices, "7");
    internal static readonly string Pc = Path.Combine(Root, "pc");

    static TestEnv()
    {
        Directory.CreateDirectory(Device7);
        Directory.CreateDirectory(Path.Combine(Devices, "8"));
        Directory.CreateDirectory(Pc);
        string settings = Path.Combine(Root, "targets.txt");
        File.WriteAllLines(settings, new[]
        {
            "target|7|Phone|UID-0007",
            "target|8|Tablet|UID-0008",
            "target|9|Watch|UID-0009",
            "target|10|Phone|UID-0010",
            "listener|40",
            "windows|Audio|C:\\sdk\\audio_win32.dll|C:\\sdk\\codec_win32.dll",
            "arm|Audio|C:\\sdk\\audio_armgcc.mod",
        });
        Environment.SetEnvironmentVariable("CONNECTAL_TARGETS", settings);
        Environment.SetEnvironmentVariable("CONNECTAL_DEVICES", Devices);
    }

    /// <summary>An ANSI copy of s in native memory, as the library's callers pass strings.</summary>
    internal static sbyte* S(string s) => (sbyte*)Marshal.StringToHGlobalAnsi(s);

    /// <summary>Native memory of the given size, zeroed, allocated as the code frees it.</summary>
    internal static void* Zeroed(int size) => Module1.memset(Module1.@new((uint)size), 0, (uint)size);
}
