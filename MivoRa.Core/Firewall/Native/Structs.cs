/*
 * Sequential-layout mirrors of the native WFP enumerations and structures used to open a session
 * and add a provider, sublayer and filters. Raw pointers stand where the native layout holds
 * pointers. Field order and sizes must match the native definitions, because the structs are
 * passed by address straight to fwpuclnt.dll.
 */
using System;
using System.Runtime.InteropServices;

namespace MivoRa.Firewall.Native;

/// <summary>
/// Values are the native data-type codes that WFP reads from a value's type field.
/// </summary>
internal enum FwpType : uint
{
    UInt8 = 1,
    UInt16 = 2,
    UInt32 = 3,
    UInt64 = 4,
    ByteArray16 = 11,
    ByteBlob = 12, // executable paths, resolved through FwpmGetAppIdFromFileName0
}

internal enum FwpMatch : uint
{
    Equal = 0,
    /// <summary>
    /// Matches when every bit of the condition value is set in the field.
    /// </summary>
    FlagsAllSet = 6,
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal unsafe struct FWPM_DISPLAY_DATA0
{
    public char* name;
    public char* description;
}

[StructLayout(LayoutKind.Sequential)]
internal unsafe struct FWPM_SESSION0
{
    public Guid sessionKey;
    public FWPM_DISPLAY_DATA0 displayData;
    public uint flags;
    public uint txnWaitTimeoutInMSec;
    public uint processId;
    public void* sid;
    public char* username;
    public int kernelMode; // BOOL
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal unsafe struct FWPM_PROVIDER0
{
    public Guid providerKey;
    public FWPM_DISPLAY_DATA0 displayData;
    public uint flags;
    public FWP_BYTE_BLOB providerData;
    public char* serviceName;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal unsafe struct FWPM_SUBLAYER0
{
    public Guid subLayerKey;
    public FWPM_DISPLAY_DATA0 displayData;
    public uint flags;
    public Guid* providerKey;
    public FWP_BYTE_BLOB providerData;
    /// <summary>
    /// Higher weights place the sublayer earlier in WFP's sublayer evaluation order.
    /// </summary>
    public ushort weight;
}

/// <summary>
/// Eight bytes hold either a small scalar inline or an address, giving the struct the same size as
/// the native value union.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct FWP_VALUE0
{
    public FwpType type;
    public ulong value; // a pointer for UINT64, BYTE_ARRAY16 and FWP_BYTE_BLOB
}

[StructLayout(LayoutKind.Sequential)]
internal unsafe struct FWP_BYTE_BLOB
{
    public uint size;
    /// <summary>
    /// size is the byte count at data.
    /// </summary>
    public byte* data;
}

[StructLayout(LayoutKind.Sequential)]
internal unsafe struct FWPM_FILTER_CONDITION0
{
    public Guid fieldKey;
    public FwpMatch matchType;
    public FWP_VALUE0 conditionValue;
}

[StructLayout(LayoutKind.Sequential)]
internal struct FWPM_ACTION0
{
    public uint type;
    public Guid filterType;
}

[StructLayout(LayoutKind.Sequential)]
internal unsafe struct FWPM_FILTER_CONTEXT0
{
    /// <summary>
    /// Two ulongs give this slot its sixteen bytes, and AddFilter leaves it zero.
    /// </summary>
    public ulong low;
    public ulong high;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal unsafe struct FWPM_FILTER0
{
    public Guid filterKey;
    public FWPM_DISPLAY_DATA0 displayData;
    public uint flags;
    public Guid* providerKey;
    public FWP_BYTE_BLOB providerData;
    public Guid layerKey;
    public Guid subLayerKey;
    public FWP_VALUE0 weight;
    public uint numFilterConditions;
    public FWPM_FILTER_CONDITION0* filterCondition;
    public FWPM_ACTION0 action;
    public FWPM_FILTER_CONTEXT0 providerContextKey;
    /// <summary>
    /// AddFilter leaves these output fields zero, and the new id comes back through
    /// FwpmFilterAdd0's id argument instead.
    /// </summary>
    public Guid* reserved;
    public ulong filterId;
    public FWP_VALUE0 effectiveWeight;
}
