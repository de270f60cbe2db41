using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

using SBUtils;
using SBBaseClasses;
using SBASN1Tree;
using SBStrUtils;
using SBLists;
using SBPKCS11Common;




namespace SBPKCS11Base
{
/// <summary>
/// Contains information about a PKCS#11 token inserted into a slot.
/// </summary>
public class TElPKCS11SlotInfo : TSBDisposableBase
{
    protected internal uint FSlotID;
    protected internal ArrayList FConsumers;

    protected internal TElPKCS11Module FModule;
    protected internal string FManufacturerID;
    protected internal string FSlotDescription;
    protected internal TPKCS11Version FHWVersion;
    protected internal TPKCS11Version FFWVersion;
    protected internal bool FTokenPresent;
    protected internal int FLoggedIn;
    protected internal string FTokenLabel;
    protected internal string FTokenManID;
    protected internal string FTokenModel;
    protected internal string FTokenSerial;
    protected internal uint FTokenFlags;
    protected internal uint[] FSupportedPKCS11Mechanisms;
    protected internal TPKCS11MechanismInfo[] FSupportedPKCS11MechanismInfos;
    protected internal bool FAutoRefreshSupportedAlgorithms;
    protected internal bool FReadOnly;
    protected internal TPKCS11Version FTokenHWVersion;
    protected internal TPKCS11Version FTokenFWVersion;

    public TElPKCS11SlotInfo() : base()
    {
        cok = false;
        FConsumers = new ArrayList();
        FAutoRefreshSupportedAlgorithms = false;
        FSupportedPKCS11MechanismInfos = new TPKCS11MechanismInfo[0];
    }

    public override void Destroy()
    {
        // Each consumer's CloseAllSessions is expected to detach itself from FConsumers, for
        // example through RemoveConsumer. If it does not, the count never drops and this loop
        // never ends.
        while (FConsumers.Count > 0)
        {
            ((TElPKCS11Consumer)(FConsumers[0])).CloseAllSessions(this);
        }
        TPKCS11MechanismInfo mech;
        object tmp;

        {
            // The entries are released here, but the array still holds references to them. The
            // array is not cleared, because this object is being torn down.
            var stmp = FSupportedPKCS11MechanismInfos;
            int stmp2 = stmp != null ? stmp.Length : 0;
            for (int cnt = 0; cnt < stmp2; cnt++)
            {
                mech = FSupportedPKCS11MechanismInfos[cnt];
                tmp = mech;
                SBUtils.__Global.FreeAndNil(ref tmp);
            }
        }
        // FreeAndNil works on an object reference, so the list goes through tmp, and FConsumers is
        // then set from the result.
        tmp = FConsumers;
        SBUtils.__Global.FreeAndNil(ref tmp);
        FConsumers = (ArrayList)tmp;
        base.Destroy();
    }

    protected internal bool GetLoggedIn()
    {
        // FLoggedIn is a counter, not a flag. The slot counts as logged in while it is above zero.
        return FLoggedIn > 0;
    }

    /// <summary>
    /// The fixed lengths of 32 and 64 match the blank-padded character fields of the slot info
    /// structure. GetPKCS11String reads exactly that many characters from each field.
    /// </summary>
    protected internal void SetSlotData(uint SlotID, TPKCS11SlotInfo SlotInfo)
    {
        FSlotID = SlotID;
        FManufacturerID = __Global.GetPKCS11String(SlotInfo.manufacturerID, 32);
        FSlotDescription = __Global.GetPKCS11String(SlotInfo.slotDescription, 64);
        FHWVersion = SlotInfo.hardwareVersion;
        FFWVersion = SlotInfo.firmwareVersion;
    }

    /// <summary>
    /// The field lengths of 32, 32, 16 and 16 match the fixed-size token info fields. FTokenFlags
    /// is kept raw so PinNeeded can test bits in it later.
    /// </summary>
    protected internal void SetTokenData(TPKCS11TokenInfo TokenInfo)
    {
        FTokenManID = __Global.GetPKCS11String(TokenInfo.manufacturerID, 32);
        FTokenLabel = __Global.GetPKCS11String(TokenInfo._label, 32);
        FTokenModel = __Global.GetPKCS11String(TokenInfo.model, 16);
        FTokenSerial = __Global.GetPKCS11String(TokenInfo.serialNumber, 16);
        FTokenHWVersion = TokenInfo.hardwareVersion;
        FTokenFWVersion = TokenInfo.firmwareVersion;
        FTokenFlags = TokenInfo.flags;
    }

    protected internal int GetSupportedPKCS11MechanismCount()
    {
        uint[] stmp = FSupportedPKCS11Mechanisms;
        int tlen = stmp != null ? stmp.Length : 0;
        return tlen;
    }

    /// <summary>
    /// No range check is made here. Index must be in 0 .. SupportedPKCS11MechanismCount - 1, or the
    /// array access throws.
    /// </summary>
    protected internal uint GetSupportedPKCS11Mechanism(int Index)
    {
        return FSupportedPKCS11Mechanisms[Index];
    }

    public void AddConsumer(TElPKCS11Consumer Consumer)
    {
        FConsumers.Add(Consumer);
    }

    public void RemoveConsumer(TElPKCS11Consumer Consumer)
    {
        FConsumers.Remove(Consumer);
    }

    /// <summary>
    /// Tells if the token requires a PIN to perform cryptographic operations.
    /// </summary>
    public bool PinNeeded()
    {
        // PinNeeded returns true when bit 256 of the token flags is clear. It reads the flags
        // stored by the last successful SetTokenData, so Refresh must have run first.
        return (256u & FTokenFlags) == 0;
    }

    /// <summary>
    /// Refreshes the slot and token information.
    /// </summary>
    public void Refresh()
    {
        TElPKCS11SlotInfo self = this; /* Workaround as Sharpdevelop cannot reference "this" in anonymous methods */
        // The native structure is laid out from the module's alignment, pointer size and long-int
        // size. A buffer built any other way would not match what the library writes.
        TPKCS11SlotInfo _Info = new TPKCS11SlotInfo(FModule.PlatformAlignment, FModule.PlatformPointerSize, FModule.PlatformLongIntSize);
        object tmp;
        try
        {
            TPKCS11TokenInfo _TokenInfo = new TPKCS11TokenInfo(FModule.PlatformAlignment, FModule.PlatformPointerSize, FModule.PlatformLongIntSize);
            try
            {
                // The old mechanism data is dropped before the slot query. If the query then
                // fails, the lists stay empty instead of stale.
                if (FAutoRefreshSupportedAlgorithms)
                {
                    {
                        var stmp = FSupportedPKCS11MechanismInfos;
                        int stmp2 = stmp != null ? stmp.Length : 0;
                        for (int i = 0; i < stmp2; i++)
                        {
                            TPKCS11MechanismInfo info = FSupportedPKCS11MechanismInfos[i];
                            tmp = info;
                            SBUtils.__Global.FreeAndNil(ref tmp);
                        }
                    }
                    SBUtils.__Global.SetLength(ref FSupportedPKCS11Mechanisms, 0);
                    tmp = FSupportedPKCS11MechanismInfos;
                    SBUtils.__Global.SetLength(ref tmp, 0);
                    FSupportedPKCS11MechanismInfos = (TPKCS11MechanismInfo[])tmp;
                }
                nint infoPtr = _Info.GetPointer();
                uint l;
                l = __Global.PKCS11ProxyManager.C_GetSlotInfo(FModule.HLib, FSlotID, infoPtr);
                // The buffer is deserialized even when the call failed. Its fields are only used
                // when l is 0.
                _Info.Deserialize();
                // The token is queried only after the slot query succeeds. Otherwise l still holds
                // the slot error, and that error is classified below.
                if (l == 0u)
                {
                    // self.SetSlotData and self.RefreshSupportedAlgorithms are called on self
                    // rather than this, per the workaround noted above.
                    self.SetSlotData(FSlotID, _Info);
                    if (FAutoRefreshSupportedAlgorithms)
                    {
                        self.RefreshSupportedAlgorithms();
                    }
                    nint _TokenInfoPtr = _TokenInfo.GetPointer();
                    l = __Global.PKCS11ProxyManager.C_GetTokenInfo(FModule.HLib, FSlotID, _TokenInfoPtr);
                    _TokenInfo.Deserialize();
                }
                // When l is 0, both calls succeeded. Only then are the token fields overwritten;
                // on failure they keep their previous values.
                if (l == 0u)
                {
                    FTokenPresent = true;
                    self.SetTokenData(_TokenInfo);
                }
                else if ((l == 3u) || 
                    (l == 48u) || 
                    (l == 225u))
                {
                    FTokenPresent = false;
                }
                else if ((l == 224u) || 
                    (l == 50u) || 
                    (l == 6u) || 
                    (l == 5u))
                {
                    FTokenPresent = false;
                }
                else
                {
                    // Any other result goes to PKCS11CheckError, which is expected to raise. The
                    // finally blocks still release both buffers.
                    __Global.PKCS11CheckError(FModule.HLib, 5, l);
                }
            }
            finally
            {
                // The token buffer is freed before the slot buffer, the reverse of the order in
                // which they were created.
                tmp = _TokenInfo;
                SBUtils.__Global.FreeAndNil(ref tmp);
            }
        }
        finally
        {
            tmp = _Info;
            SBUtils.__Global.FreeAndNil(ref tmp);
        }
    }

    /// <summary>
    /// Refreshes the slot and its metadata related to the 
    /// token. Applications use this routine to update
    /// information on slots with no tokens in them. 
    /// </summary>
    public void RefreshSlot()
    {
        TElPKCS11SlotInfo self = this; /* Workaround as Sharpdevelop cannot reference "this" in anonymous methods */
        TPKCS11SlotInfo _Info = new TPKCS11SlotInfo(FModule.PlatformAlignment, FModule.PlatformPointerSize, FModule.PlatformLongIntSize);
        TPKCS11TokenInfo _TokenInfo = new TPKCS11TokenInfo(FModule.PlatformAlignment, FModule.PlatformPointerSize, FModule.PlatformLongIntSize);
        nint infoPtr = _Info.GetPointer();
        uint l;
        l = __Global.PKCS11ProxyManager.C_GetSlotInfo(FModule.HLib, FSlotID, infoPtr);
        _Info.Deserialize();
        if (l == 0u)
        {
            self.SetSlotData(FSlotID, _Info);
            nint _TokenInfoPtr = _TokenInfo.GetPointer();
            l = __Global.PKCS11ProxyManager.C_GetTokenInfo(FModule.HLib, FSlotID, _TokenInfoPtr);
            _TokenInfo.Deserialize();
        }
        if (l == 0u)
        {
            FTokenPresent = true;
        }
        else if ((l == 3u) || 
            (l == 48u) || 
            (l == 225u))
        {
            FTokenPresent = false;
        }
        else if ((l == 224u) || 
            (l == 50u) || 
            (l == 6u) || 
            (l == 5u))
        {
            FTokenPresent = false;
        }
        else
        {
            // There is no try/finally in this method, so the two buffers are released only when
            // PKCS11CheckError returns.
            __Global.PKCS11CheckError(FModule.HLib, 5, l);
        }
        object tmp = _Info;
        SBUtils.__Global.FreeAndNil(ref tmp);
        tmp = _TokenInfo;
        SBUtils.__Global.FreeAndNil(ref tmp);
    }

    /// <summary>
    /// Updates list of supported algorithms.
    /// </summary>
    public void RefreshSupportedAlgorithms()
    {
        uint cnt;
        uint[] mechlist = null;
        try
        {
            cnt = 0;
            uint err;
            try
            {
                // This first call passes a null list pointer, so the library only reports the
                // number of mechanisms in cnt.
                err = __Global.PKCS11ProxyManager.C_GetMechanismList(FModule.HLib, FSlotID, 0, ref cnt);
            }
            catch (Exception)
            {
                err = 0;
                cnt = 1024;
            }
            if ((err == 0u) && (cnt != 0))
            {
                // The array is pinned so the GC cannot move it while native code writes mechanism
                // IDs into it.
                SBUtils.__Global.SetLength(ref mechlist, (int)(cnt));
                {
                    GCHandle hnd = GCHandle.Alloc(mechlist, GCHandleType.Pinned);
                    try
                    {
                        // cnt goes in as the buffer capacity and comes back as the number of
                        // entries written. Both stored arrays are sized from that returned value.
                        err = __Global.PKCS11ProxyManager.C_GetMechanismList(FModule.HLib, FSlotID, hnd.AddrOfPinnedObject(), ref cnt);
                    }
                    finally
                    {
                        hnd.Free();
                    }
                }
                if (err == 0u)
                {
                    // FSupportedPKCS11Mechanisms and FSupportedPKCS11MechanismInfos always have
                    // the same length, and index i in one matches index i in the other.
                    SBUtils.__Global.SetLength(ref FSupportedPKCS11Mechanisms, (int)(cnt));
                    object tmp = FSupportedPKCS11MechanismInfos;
                    // Any entries left over from earlier are not freed here. Refresh frees them
                    // first, but only when FAutoRefreshSupportedAlgorithms is set.
                    SBUtils.__Global.SetLength(ref tmp, (int)(cnt));
                    FSupportedPKCS11MechanismInfos = (TPKCS11MechanismInfo[])tmp;
                    int i;
                    TPKCS11MechanismInfo info;
                    nint infoPtr;
                    GCHandle hnd;
                    // cnt is at least 1 in this branch, so cnt - 1 cannot wrap around.
                    int stmp = (int)(cnt - 1);
                    for (i = 0; i <= stmp; i++)
                    {
                        info = new TPKCS11MechanismInfo(FModule.PlatformAlignment, FModule.PlatformPointerSize, FModule.PlatformLongIntSize);
                        /* call C_GetMechanismInfo for a mechanism */
                        infoPtr = info.GetPointer();
                        FSupportedPKCS11Mechanisms[i] = mechlist[i];
                        hnd = GCHandle.Alloc(mechlist[i], GCHandleType.Pinned);
                        try
                        {
                            err = __Global.PKCS11ProxyManager.C_GetMechanismInfo(FModule.HLib, FSlotID, mechlist[i], infoPtr);
                        }
                        finally
                        {
                            hnd.Free();
                        }
                        // When the info query fails, the mechanism is still listed, with an empty
                        // info entry (key sizes 0 and flags 0). Indexes therefore stay aligned,
                        // and no entry is null.
                        if (err == 0u)
                        {
                            info.Deserialize();
                            FSupportedPKCS11MechanismInfos[i] = info;
                        }
                        else
                        {
                            tmp = info;
                            SBUtils.__Global.FreeAndNil(ref tmp);
                            FSupportedPKCS11MechanismInfos[i] = new TPKCS11MechanismInfo(FModule.PlatformAlignment, FModule.PlatformPointerSize, FModule.PlatformLongIntSize);
                            FSupportedPKCS11MechanismInfos[i].ulMinKeySize = 0;
                            FSupportedPKCS11MechanismInfos[i].ulMaxKeySize = 0;
                            FSupportedPKCS11MechanismInfos[i].flags = 0;
                        }
                    }
                }
            }
        }
        finally
        {
            // Only the local reference is dropped. The IDs were already copied into
            // FSupportedPKCS11Mechanisms.
            mechlist = null;
        }
    }

    /* Properties */

    /// <summary>
    /// Tells whether the user is logged in to the token in the slot.
    /// </summary>
    public bool LoggedIn
    {
        get
        {
            TElPKCS11SlotInfo self = this; /* Workaround as Sharpdevelop cannot reference "this" in anonymous methods */
            return self.GetLoggedIn();
        }
    }

    /// <summary>
    /// Tells if the slot is opened in read-only or read/write mode.
    /// </summary>
    public bool ReadOnly
    {
        get
        {
            return FReadOnly;
        }
    }

    /// <summary>
    /// Contains the identifier of the PKCS#11 module manufacturer.
    /// </summary>
    public string SlotManufacturerID
    {
        get
        {
            return FManufacturerID;
        }
    }

    /// <summary>
    /// Contains a textual description of the slot.
    /// </summary>
    public string SlotDescription
    {
        get
        {
            return FSlotDescription;
        }
    }

    /// <summary>
    /// Tells if there is a token pesent in the slot.
    /// </summary>
    public bool TokenPresent
    {
        get
        {
            return FTokenPresent;
        }
    }

    /// <summary>
    /// Contains the identifier of the token manufacturer.
    /// </summary>
    public string TokenManufacturerID
    {
        get
        {
            return FTokenManID;
        }
    }

    /// <summary>
    /// Contains the token label.
    /// </summary>
    public string TokenLabel
    {
        get
        {
            return FTokenLabel;
        }
    }

    /// <summary>
    /// Contains the token model string.
    /// </summary>
    public string TokenModel
    {
        get
        {
            return FTokenModel;
        }
    }

    /// <summary>
    /// Contains the token serial number.
    /// </summary>
    public string TokenSerial
    {
        get
        {
            return FTokenSerial;
        }
    }

    /// <summary>
    /// Provides access to the PKCS#11 module that handles the slot.
    /// </summary>
    public TElPKCS11Module Module
    {
        get
        {
            return FModule;
        }
    }

    /// <summary>
    /// Contains the descriptions of mechanisms supported by the token.
    /// </summary>
    [IndexerName("SupportedPKCS11Mechanisms")]
    public uint this[int Index]
    {
        get
        {
            TElPKCS11SlotInfo self = this; /* Workaround as Sharpdevelop cannot reference "this" in anonymous methods */
            return self.GetSupportedPKCS11Mechanism(Index);
        }
    }

    /// <summary>
    /// Contains the identifier of the slot.
    /// </summary>
    public uint SlotID
    {
        get
        {
            return FSlotID;
        }
    }

    /// <summary>
    /// Contains the number of mechanisms supported by the token.
    /// </summary>
    public int SupportedPKCS11MechanismCount
    {
        get
        {
            TElPKCS11SlotInfo self = this; /* Workaround as Sharpdevelop cannot reference "this" in anonymous methods */
            return self.GetSupportedPKCS11MechanismCount();
        }
    }
} // TElPKCS11SlotInfo

/// <summary>
/// Serves as a base for PKCS#11 library consumers.
/// </summary>
public abstract class TElPKCS11Consumer
{
    /// <summary>
    /// Implementations of CloseAllSessions must take themselves out of the slot's consumer list.
    /// TElPKCS11SlotInfo.Destroy depends on this to end its loop.
    /// </summary>
    protected internal abstract void CloseAllSessions(TElPKCS11SlotInfo Slot);

    protected internal abstract uint HandleNotification(uint hSession, uint aEvent);

    protected internal abstract void RescanContents(TElPKCS11SessionInfo Session);

    protected internal abstract void UpdateContents(TElPKCS11SessionInfo Session);

    protected internal abstract byte[] GetUniqueID();

    public TElPKCS11Consumer()
    {
    }

    /* Properties */
    public byte[] UniqueID
    {
        get
        {
            return GetUniqueID();
        }
    }
} // TElPKCS11Consumer

/// <summary>
/// This exception is raised on an error in the PKCS11 module.
/// </summary>
public class EElPKCS11Error : EZalreNoError
{
    /// <summary>
    /// Creates an instance of the EElPKCS11Error class.
    /// </summary>
    /// <param name="AMessage">a string to be set to Message property.</param>
    public EElPKCS11Error(string AMessage) : base(AMessage)
    {
    }

    /// <summary>
    /// Creates an instance of the EElPKCS11Error class.
    /// </summary>
    /// <param name="AErrorCode">an error code to be set to ErrorCode property.</param>
    /// <param name="AMessage">a string to be set to Message property.</param>
    public EElPKCS11Error(int AErrorCode, string AMessage) : base(AErrorCode, AMessage)
    {
    }

    /// <summary>
    /// Creates an instance of the EElPKCS11Error class.
    /// <para>This constructor is for internal use only.</para>
    /// </summary>
    public EElPKCS11Error(int AErrorCode, string AMessage, bool AInsertErrorCodeToMessage) : base(AErrorCode, AMessage, AInsertErrorCodeToMessage)
    {
    }

    /// <summary>
    /// Creates an instance of the EElPKCS11Error class.
    /// </summary>
    /// <param name="AErrorCode">an error code to be set to ErrorCode property.</param>
    /// <param name="AMessageFormat">a message format string.</param>
    /// <param name="Param1">a string to be passed to the constructor of Exception class via Format method.</param>
    /// <param name="Param2">a string to be passed to the constructor of Exception class via Format method.</param>
    public EElPKCS11Error(int AErrorCode, string AMessageFormat, string Param1, string Param2) : base(AErrorCode, AMessageFormat, Param1, Param2)
    {
    }
}

/// <summary>
/// This class encapsulate parameters that specify how NSS token will be loaded.
/// </summary>
/// <seealso cref="TElPKCS11NSSParams" />
public class TElPKCS11NSSParams : TSBDisposableBase
{
    protected internal string FConfigDir;
    protected internal string FCertPrefix;
    protected internal string FKeyPrefix;
    protected internal string FSecMod;
    protected internal string FFlags;
    protected internal bool FUseNSSMode;
    protected internal string FRawParamsStr;

    public TElPKCS11NSSParams() : base()
    {
        FConfigDir = "";
        FCertPrefix = "";
        FKeyPrefix = "";
        // secmod.db is the only non-empty default. Destroy clears it along with the other strings.
        FSecMod = "secmod.db";
        FFlags = "";
        FUseNSSMode = false;
        FRawParamsStr = "";
    }

    /// <inheritdoc />
    public override void Destroy()
    {
        FConfigDir = "";
        FCertPrefix = "";
        FKeyPrefix = "";
        FSecMod = "";
        FFlags = "";
        FRawParamsStr = "";
        base.Destroy();
    }

    /// <summary>
    /// The settings are written as an ASN.1 SEQUENCE (tag 48) of six UTF-8 OCTET STRINGs (tag 4)
    /// and one BOOLEAN (tag 1). The field order here is the format, so a reader must take them in
    /// the same order.
    /// </summary>
    public byte[] Save()
    {
        TElASN1ConstrainedTag tmpTag = TElASN1ConstrainedTag.CreateInstance();
        try
        {
            // Every string field is written even when it is empty, so the encoding always holds
            // all seven elements.
            tmpTag.TagId = 48;
            TElASN1SimpleTag tagtmp = (TElASN1SimpleTag)(tmpTag.GetField(tmpTag.AddField(false)));
            tagtmp.TagId = 4;
            tagtmp.Content = SBStrUtils.__Global.StrToUTF8(FConfigDir);
            tagtmp = (TElASN1SimpleTag)(tmpTag.GetField(tmpTag.AddField(false)));
            tagtmp.TagId = 4;
            tagtmp.Content = SBStrUtils.__Global.StrToUTF8(FCertPrefix);
            tagtmp = (TElASN1SimpleTag)(tmpTag.GetField(tmpTag.AddField(false)));
            tagtmp.TagId = 4;
            tagtmp.Content = SBStrUtils.__Global.StrToUTF8(FKeyPrefix);
            tagtmp = (TElASN1SimpleTag)(tmpTag.GetField(tmpTag.AddField(false)));
            tagtmp.TagId = 4;
            tagtmp.Content = SBStrUtils.__Global.StrToUTF8(FSecMod);
            tagtmp = (TElASN1SimpleTag)(tmpTag.GetField(tmpTag.AddField(false)));
            tagtmp.TagId = 4;
            tagtmp.Content = SBStrUtils.__Global.StrToUTF8(FFlags);
            tagtmp = (TElASN1SimpleTag)(tmpTag.GetField(tmpTag.AddField(false)));
            tagtmp.TagId = 1;
            SBASN1Tree.__Global.ASN1WriteBoolean(tagtmp, FUseNSSMode);
            tagtmp = (TElASN1SimpleTag)(tmpTag.GetField(tmpTag.AddField(false)));
            tagtmp.TagId = 4;
            tagtmp.Content = SBStrUtils.__Global.StrToUTF8(FRawParamsStr);
            byte[] result = null;
            int size;
            // The first call, with size 0, only reports how many bytes are needed. The buffer is
            // then sized to that and written in the second call, and the final SetLength trims it
            // to the bytes actually written.
            size = 0;
            tmpTag.SaveToBuffer(ref result, 0, ref size);
            SBUtils.__Global.SetLength(ref result, size);
            tmpTag.SaveToBuffer(ref result, 0, ref size);
            SBUtils.__Global.SetLength(ref result, size);
            return result;
        }
        finally
        {
            object tmp = tmpTag;
            SBUtils.__Global.FreeAndNil(ref tmp);
        }
    }

    /// <summary>
    /// The string settings are write-only. Save is the only place they are read back, so a caller
    /// can only inspect them through the encoded bytes.
    /// </summary>
    public string ConfigDir
    {
        set
        {
            FConfigDir = value;
        }
    }
    public string CertPrefix
    {
        set
        {
            FCertPrefix = value;
        }
    }
    public string KeyPrefix
    {
        set
        {
            FKeyPrefix = value;
        }
    }
    public string SecMod
    {
        set
        {
            FSecMod = value;
        }
    }
    public string Flags
    {
        set
        {
            FFlags = value;
        }
    }
    /// <summary>
    /// A boolean property. Indicates whether TElPKCS11NSSModule should load module via NSS_Init call.
    /// </summary>
    public bool UseNSSMode
    {
        get
        {
            return FUseNSSMode;
        }
        set
        {
            FUseNSSMode = value;
        }
    }

    public string RawParamsStr
    {
        set
        {
            FRawParamsStr = value;
        }
    }
} // TElPKCS11NSSParams

}
