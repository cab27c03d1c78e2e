using System;
using TargetManagementCore;
using System.Runtime.InteropServices;
using System.Collections.Generic; // for list

unsafe partial class Module1
{
    // Target Management
    // Description : EstablishConnection is implemented by invoking GetTarget() for the Target Management Core Class 
    // Conditions : Target should be present in the TargetList 
    internal static int ConnectAL_EstablishConnection(uint targetId)
    {
        // Looks the id up in the TargetManager list; an unknown id is reported as Conn_NoTargetId
        // rather than a connect failure.
        ITarget Target = null;
        Target = TargetManager.GetTarget(targetId);
        if (Target == null)
            return ((int)ConnectAL.ErrorCode.Conn_NoTargetId);
        // Connect() reporting false maps to GENERIC_FAILURE; the two error codes let callers tell
        // an unknown id from a failed connection.
        return (Target.Connect() == true) ? (int)(ConnectAL.ErrorCode.Success) : (int)(ConnectAL.ErrorCode.GENERIC_FAILURE);
    }

    // UnregisterTargetStatusCallback is implemented using the RemoveTargetStatusListener implemented in Target Management Core Class
    internal static int ConnectAL_UnregisterTargetStatusCallback(uint callbackId) //callback id
    {
        bool bResult;
        // A false result from the listener removal is reported as Conn_NoTargetId, the same code
        // as an unknown target.
        bResult = TargetManager.RemoveTargetStatusListener(callbackId);
        if (bResult == false)
            return ((int)ConnectAL.ErrorCode.Conn_NoTargetId);
        return ((int)(ConnectAL.ErrorCode.Success));
    }

    //GetGatewayHandle() and GetBTILHandle() are implemented using Target interface properties provided by TargetManagementCore Library
    internal static int ConnectAL_GetGatewayHandle(uint targetId, uint* gatewayHandle)
    {
        ITarget Target = null;
        Target = TargetManager.GetTarget(targetId);
        if (Target == null)
            return ((int)ConnectAL.ErrorCode.Conn_NoTargetId);

        // The target is checked before the pointer, so an unknown id with a null pointer returns
        // Conn_NoTargetId.
        if (gatewayHandle == null)
            return ((int)ConnectAL.ErrorCode.FileIO_InvalidPointer);

        // Any exception while reading the handle or writing through the caller's pointer is
        // reported as an invalid pointer.
        try
        {
            *gatewayHandle = Target.GatewayHandle;
        }
        catch (Exception)
        {
            return (int)(ConnectAL.ErrorCode.FileIO_InvalidPointer);
        }

        return ((int)(ConnectAL.ErrorCode.Success));
    }

    internal static int ConnectAL_GetBTILHandle(uint targetId, uint* btilHandle)
    {
        ITarget Target = null;
        Target = TargetManager.GetTarget(targetId);
        if (Target == null)
            return ((int)ConnectAL.ErrorCode.Conn_NoTargetId);

        if (btilHandle == null)
            return ((int)ConnectAL.ErrorCode.FileIO_InvalidPointer);
        else
        {
            try
            {
                *btilHandle = Target.BtilHandle;

                // A zero handle counts as a failure: the value is still written out, but Success
                // is not returned.
                if (*btilHandle == 0)
                    return ((int)(ConnectAL.ErrorCode.Conn_TargetBTILHandleNull));

                InitializeSystem();
            }
            catch (Exception)
            {
                return (int)(ConnectAL.ErrorCode.FileIO_InvalidPointer);
            }

            return ((int)(ConnectAL.ErrorCode.Success));
        }
    }

    /// <summary>
    /// Not supported; the arguments are ignored and nothing is written to diagHandle.
    /// </summary>
    internal static int ConnectAL_GetDiagHandle(uint targetId, uint* diagHandle)
    {
        return ((int)(ConnectAL.ErrorCode.Conn_NotSupported));
    }

    //GetGatewayStatus() and GetBTILStatus() are not supported
    internal static int ConnectAL_GetGatewayStatus(uint targetId, uint* targetStatus)
    {
        return ((int)(ConnectAL.ErrorCode.Conn_NotSupported));
    }

    internal static int ConnectAL_GetBTILStatus(uint targetId, uint* targetStatus)
    {
        return ((int)(ConnectAL.ErrorCode.Conn_NotSupported));
    }

    //GetDiagStatus() is not supported
    internal static int ConnectAL_GetDiagStatus(uint targetId, uint* targetStatus)
    {
        return ((int)(ConnectAL.ErrorCode.Conn_NotSupported));
    }

    //GetTargetUniqueIdentifier and GetTargetName is implemented using Target interface provided by TargetManagementCore Library
    internal static int ConnectAL_GetTargetUniqueIdentifier(uint targetId, sbyte* targetIdentifier, uint* pSize)
    {
        ITarget Target = null;
        Target = TargetManager.GetTarget(targetId);

        if (Target == null)
            return ((int)ConnectAL.ErrorCode.Conn_NoTargetId);

        if (pSize == null)
            return ((int)(ConnectAL.ErrorCode.FileIO_InvalidPointer));

        try
        {
            // Size query: when the caller passes *pSize == 0, only the length is written and the
            // buffer is not touched, so targetIdentifier may be null here.
            if (0 == *pSize)
            {
                //In order to find the number of characters in UniqueIdentifier, leave targetIdentifier NULL and set *size to 0. 
                //The output parameter size will contain the number of characters in the string.
                *pSize = (uint)Target.UniqueId.Length;
                return ((int)ConnectAL.ErrorCode.Success);
            }

            // The buffer is checked only after the size query, because a size query may pass a
            // null buffer.
            if (targetIdentifier == null)
                return ((int)(ConnectAL.ErrorCode.FileIO_InvalidPointer));

            // At most *pSize bytes are copied: a buffer of Length bytes gets the id with no
            // terminator, one of Length + 1 bytes gets the terminator too.
            sbyte* pTemp = (sbyte*)Marshal.StringToHGlobalAnsi(Target.UniqueId);
            strncpy(targetIdentifier, pTemp, *pSize); //pTemp will be terminated by '\0'
            Marshal.FreeHGlobal((IntPtr)pTemp);
        }
        catch (Exception)
        {
            return (int)(ConnectAL.ErrorCode.FileIO_InvalidPointer);
        }

        return ((int)(ConnectAL.ErrorCode.Success));
    }

    internal static int ConnectAL_GetTargetName(uint targetId, sbyte* targetName, uint* pSize)
    {
        ITarget Target = null;
        Target = TargetManager.GetTarget(targetId);

        if (Target == null)
            return ((int)ConnectAL.ErrorCode.Conn_NoTargetId);

        if (pSize == null)
            return ((int)(ConnectAL.ErrorCode.FileIO_InvalidPointer));

        try
        {
            // Same two-call pattern as the unique id: first call with *pSize == 0 to get the
            // length, then call again with a buffer and its size in *pSize.
            if (0 == *pSize)
            {
                //In order to find the number of characters in the target name, leave targetName NULL and set *size to 0. 
                //The output parameter size will contain the number of characters in the string.
                *pSize = (uint)Target.Name.Length;
                return ((int)ConnectAL.ErrorCode.Success);
            }

            if (targetName == null)
                return ((int)(ConnectAL.ErrorCode.FileIO_InvalidPointer));

            // At most *pSize bytes are copied, the terminator only when the buffer has room for it.
            sbyte* pTemp = (sbyte*)Marshal.StringToHGlobalAnsi(Target.Name);
            strncpy(targetName, pTemp, *pSize); //pTemp will be terminated by '\0'
            Marshal.FreeHGlobal((IntPtr)pTemp);

        }
        catch (Exception)
        {
            return (int)(ConnectAL.ErrorCode.FileIO_InvalidPointer);
        }

        return ((int)(ConnectAL.ErrorCode.Success));
    }

    // ReleaseTarget is implemented by invoking Disconnect() API of Target Management Core Class 
    internal static int ConnectAL_ReleaseTarget(uint targetId)
    {
        ITarget Target = null;
        Target = TargetManager.GetTarget(targetId);
        if (Target == null)
            return ((int)ConnectAL.ErrorCode.Conn_NoTargetId);
        // Disconnect() reporting false maps to GENERIC_FAILURE, the same way Connect() does in
        // EstablishConnection.
        return (Target.Disconnect() == true) ? ((int)ConnectAL.ErrorCode.Success) : ((int)ConnectAL.ErrorCode.GENERIC_FAILURE);
    }

    /// File IO Wrapper functions

    internal static int GetBrewmpFiles(sbyte* featureName, bool isSimTarget, ref List<string> brewmpFiles)
    {
        string strfeatureName = null;
        TargetUtility targetUtility = null;

        if (featureName == null)
            return (int)(ConnectAL.ErrorCode.FileIO_InvalidFeatureName);

        // featureName must be a null-terminated string; it is used to select the utility entry.
        strfeatureName = new string(featureName);
        targetUtility = TargetManager.GetUtility(strfeatureName);
        if (targetUtility == null)
            return (int)(ConnectAL.ErrorCode.FileIO_InvalidFeatureName);

        // Simulator targets take the Windows file list and device targets take the ARM file list.
        if (true == isSimTarget)
        {
            // The ref argument is pointed at the utility's list, not filled with a copy of it.
            brewmpFiles = targetUtility.WindowsFiles;
        }
        else
        {
            brewmpFiles = targetUtility.ArmFiles;
        }

        return ((int)ConnectAL.ErrorCode.Success);
    }

    internal static sbyte* GetModuleName(string brewmpFileName)
    {
        string strModuleName = null;
        int nIndexOfArmgcc = 0;
        int foundIndex = 0;

        //get the fileName from the longFile Name
        foundIndex = brewmpFileName.LastIndexOf('\\');
        // With no backslash, LastIndexOf gives -1, so the Substring below keeps the whole name.

        strModuleName = brewmpFileName.Substring(foundIndex + 1);
        // The toolchain suffixes are tried in order _ARMGCC, _RVCT, _WIN32, case-insensitively.
        // For example "C:\\x\\foo_armgcc.mod" gives "foo".
        nIndexOfArmgcc = strModuleName.ToUpper().IndexOf("_ARMGCC");
        if (nIndexOfArmgcc < 0)
        {
            nIndexOfArmgcc = strModuleName.ToUpper().IndexOf("_RVCT");
        }
        if (nIndexOfArmgcc < 0)
        {
            nIndexOfArmgcc = strModuleName.ToUpper().IndexOf("_WIN32");
        }
        // A suffix at index 0 is not used as a cut point, so the name falls back to cutting at the
        // first dot.
        if (nIndexOfArmgcc > 0)
        {
            strModuleName = strModuleName.Substring(0, nIndexOfArmgcc);
        }
        else
        {
            // Without a known suffix the name is cut at the first dot, so "a.b.c" gives "a".
            nIndexOfArmgcc = strModuleName.IndexOf('.');
            if (nIndexOfArmgcc > 0)
                strModuleName = strModuleName.Substring(0, nIndexOfArmgcc);
        }

        // Returns unmanaged ANSI memory from StringToHGlobalAnsi; the returned pointer owns it.
        sbyte* pTemp = (sbyte*)Marshal.StringToHGlobalAnsi(strModuleName);
        return pTemp;
    }

    internal static int MarshalTargetInfoString(string targetInfoString, sbyte* targetInfo, uint* pSize)
    {
        if (pSize == null)
            return ((int)ConnectAL.ErrorCode.FileIO_InvalidPointer);

        try
        {
            // Same size-query protocol as the target name: *pSize == 0 asks for the length only,
            // so targetInfo may be null on that call.
            if (0 == *pSize)
            {
                //In order to find the number of characters in version string, leave targetInfo NULL and set *pSize to 0. 
                //The output parameter pSize will contain the number of characters in the string.
                *pSize = (uint)targetInfoString.Length;
                return ((int)ConnectAL.ErrorCode.Success);
            }

            if (targetInfo == null)
                return ((int)(ConnectAL.ErrorCode.FileIO_InvalidPointer));

            sbyte* pTemp = (sbyte*)Marshal.StringToHGlobalAnsi(targetInfoString);
            strncpy(targetInfo, pTemp, *pSize);// pTemp will be terminated by '\0'
            Marshal.FreeHGlobal((IntPtr)pTemp);
        }
        catch (Exception)
        {
            return (int)(ConnectAL.ErrorCode.FileIO_InvalidPointer);
        }

        return ((int)(ConnectAL.ErrorCode.Success));
    }

    internal static int ConnectAL_GetTargetHandleFromName(sbyte* targetName, uint* targetHandle)
    {
        ITarget[] targetList = null;
        string name = null;
        // A null output pointer returns Conn_NoTargetId, not FileIO_InvalidPointer as in the other
        // getters.
        if (targetHandle == null)
        {
            return (int)ConnectAL.ErrorCode.Conn_NoTargetId;
        }
        name = new string(targetName);
        targetList = TargetManager.ListTargets();

        foreach (ITarget Target in targetList)
        {
            // The name match is exact and case-sensitive, and the first match in list order wins;
            // duplicate names after it are never returned.
            if (Target.Name == name)
            {
                *targetHandle = Target.TargetHandle;
                return (int)ConnectAL.ErrorCode.Success;
            }
        }

        // No match returns GENERIC_FAILURE and leaves *targetHandle unchanged.
        return (int)ConnectAL.ErrorCode.GENERIC_FAILURE;
    }

    internal static int ConnectAL_GetTargetHandleFromUniqueId(sbyte* uniqueId, uint* targetHandle)
    {
        ITarget[] targetList = null;
        string name = null;
        if (targetHandle == null)
        {
            return (int)ConnectAL.ErrorCode.Conn_NoTargetId;
        }
        name = new string(uniqueId);
        targetList = TargetManager.ListTargets();

        foreach (ITarget Target in targetList)
        {
            // The match is exact and ordinal; the first target in list order with this id is used.
            if (Target.UniqueId == name)
            {
                *targetHandle = Target.TargetHandle;
                return (int)ConnectAL.ErrorCode.Success;
            }
        }

        return (int)ConnectAL.ErrorCode.GENERIC_FAILURE;
    }
}
