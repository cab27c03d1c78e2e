// Stand-in for the tool's target management library (target discovery, connection state, status
// listeners and each feature's file lists), which can't be had here. Everything comes from the
// plain settings file that the environment variable CONNECTAL_TARGETS names, one entry a line,
// fields separated by '|':
//   target|<handle>|<name>|<unique id>     a target; once connected, its handle is its device id
//   listener|<id>                          a status listener registered by another tool
//   windows|<feature>|<file>|...           a feature's Windows (simulator) files
//   arm|<feature>|<file>|...               a feature's ARM (device) files
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TargetManagementCore
{
    public interface ITarget
    {
        bool Connect();
        bool Disconnect();
        uint GatewayHandle { get; }
        uint BtilHandle { get; }
        uint TargetHandle { get; }
        string UniqueId { get; }
        string Name { get; }
    }

    public class TargetUtility
    {
        public List<string> WindowsFiles = new List<string>();
        public List<string> ArmFiles = new List<string>();
    }

    public static class TargetManager
    {
        static string settingsPath;
        static List<ITarget> targets;
        static List<uint> listeners;
        static Dictionary<string, TargetUtility> utilities;

        // Reads the settings file once for each path the variable names.
        static void Load()
        {
            string path = Environment.GetEnvironmentVariable("CONNECTAL_TARGETS");
            if (targets != null && path == settingsPath)
                return;
            settingsPath = path;
            targets = new List<ITarget>();
            listeners = new List<uint>();
            utilities = new Dictionary<string, TargetUtility>();
            foreach (string[] f in File.ReadAllLines(path).Select(l => l.Split('|')))
            {
                if (f[0] == "target")
                    targets.Add(new Target(uint.Parse(f[1]), f[2], f[3]));
                else if (f[0] == "listener")
                    listeners.Add(uint.Parse(f[1]));
                else if (f[0] == "windows" || f[0] == "arm")
                {
                    if (!utilities.TryGetValue(f[1], out TargetUtility utility))
                        utilities[f[1]] = utility = new TargetUtility();
                    (f[0] == "windows" ? utility.WindowsFiles : utility.ArmFiles).AddRange(f.Skip(2));
                }
            }
        }

        public static ITarget GetTarget(uint targetHandle)
        {
            Load();
            return targets.FirstOrDefault(t => t.TargetHandle == targetHandle);
        }

        public static ITarget[] ListTargets()
        {
            Load();
            return targets.ToArray();
        }

        public static bool RemoveTargetStatusListener(uint listenerId)
        {
            Load();
            return listeners.Remove(listenerId);
        }

        public static TargetUtility GetUtility(string featureName)
        {
            Load();
            utilities.TryGetValue(featureName, out TargetUtility utility);
            return utility;
        }

        class Target : ITarget
        {
            bool connected;

            public Target(uint handle, string name, string uniqueId)
            {
                TargetHandle = handle;
                Name = name;
                UniqueId = uniqueId;
            }

            public uint TargetHandle { get; }
            public string Name { get; }
            public string UniqueId { get; }
            public uint BtilHandle => connected ? TargetHandle : 0;
            public uint GatewayHandle => connected ? TargetHandle : 0;

            public bool Connect()
            {
                connected = true;
                return true;
            }

            public bool Disconnect()
            {
                bool wasConnected = connected;
                connected = false;
                return wasConnected;
            }
        }
    }
}
