/*
 * Holds the mutable state that the main window, the programming code and the views all read and
 * write through one shared instance; it has no logic of its own. T_CONFIG carries the user
 * settings, T_DEVICE_INFO the parameters of the chosen part, and each T_PIC_BUFFER maps array
 * indexes to target addresses over unmanaged memory. The class is unsafe only because T_PIC_BUFFER
 * holds raw pointers. The PicPrg_ and PIC_PRG_ fields record how far an erase, program or verify
 * run has got.
 */
using System;

namespace gUSB_Programmer
{
    /// <summary>
    /// The state every class shares: the settings, the parameters of the selected device, the six
    /// memory buffers and the programming flags. The main window makes one and hands it on.
    /// </summary>
    unsafe class Extern
    {
        /// <summary>
        /// Being [Flags], any further member needs its own power of two, so that several can be
        /// combined with | in Config_changed.
        /// </summary>
        [Flags]
        public enum MakeDirty
        {
            Config = 1
        }

        /// <summary>
        /// T_CONFIG is a struct stored inline in Extern, so a change must go through
        /// ex.Config.field; copying Config into a local and editing the local leaves the shared
        /// settings unchanged.
        /// </summary>
        public struct T_CONFIG
        {
            public int iProgramWhat;
            public bool iUseCompleteChipErase;
            public bool iDisconnectAfterProg;
            public bool iVerifyAtDifferentVoltages;
            public bool iDontCareForOsccal;
            public bool iDontCareForBGCalib;
            public bool iClearBufBeforeLoad;
            public bool iNeedPowerBeforeRaisingMCLR;
            public bool iVerboseMessages;
            public int pic_interface_type;
            public string sz40DeviceName;
            public uint dwUnknownCodeMemorySize;
            public uint dwUnknownDataMemorySize;
            public string sz255HexFileName;
            public string sz80InterfaceSupportFile;
            public string sz255MplabDevDir;
            public int iExtraRdDelay_us;
            public int iExtraClkDelay_us;
            public int iSlowInterface;
            public int iIdleSupplyVoltage;
            public int iUnknownDevHasFlashMemory;
        }

        /// <summary>
        /// Sizes count instructions (code) or bytes (data EEPROM, latches); the bases are target
        /// addresses, and -1 marks one the device does not have.
        /// </summary>
        public struct T_DEVICE_INFO
        {
            public string sz40DeviceName;
            public int iBitsPerInstruction;
            public int iCodeMemType;
            public ushort wCodeProgAlgo;
            public ushort wEraseAlgo;
            public int iCmd_LoadProg;
            public int iCmd_ReadProg;
            public long lCodeMemSize;
            public uint lCodeMemWriteLatchSize;
            public uint lCodeMemEraseLatchSize;
            public long lAddressOscCal;
            public long lDataMemBase;
            public long lDataEEPROMSizeInByte;
            public long lConfMemBase;
            public long lConfWordAdr;
            public uint dwConfMemUsedLocations0;
            public uint dwConfMemUsedLocations2;
            public long lIdMemBase;
            public long lIdMemSize;
            public long lDeviceIdAddr;
            public ushort wCfgmask_unknown;
            public ushort wCfgmask_cpbits;
            public ushort wCfgmask_pwrte;
            public ushort wCfgmask_wdte;
            public ushort wCfgmask_oscillator;
            public ushort wCfgmask_cpd;
            public ushort wCfgmask_lvp;
            public ushort wCfgmask_boden;
            public ushort wCfgmask_mclre;
            public ushort wCfgmask_ddebug;
            public ushort wCfgmask_wrcode;
            public ushort wCfgmask_bandgap;
            public ushort wCfgmask_ccpmx;
        }

        /// <summary>
        /// Element i holds the target address dwAddressOffset + i * dwAddressFactor. The arrays
        /// are unmanaged, dwMaxSize elements long, and i32LastUsedArrayIndex is -1 when nothing is
        /// used.
        /// </summary>
        public struct T_PIC_BUFFER
        {
            /// <summary>
            /// For example, with dwAddressOffset 8192 and dwAddressFactor 2, element 3 holds the
            /// word at address 8192 + 3 * 2 = 8198.
            /// </summary>
            public uint dwAddressOffset;
            public uint dwAddressFactor;
            public int iBitsPerElement;
            public long i32LastUsedArrayIndex;
            public uint dwMaxSize;
            /// <summary>
            /// Copying a T_PIC_BUFFER copies these pointers, so writes through a copy still reach
            /// the same memory, but a new i32LastUsedArrayIndex set on the copy is lost.
            /// </summary>
            public uint* pdwData;
            public ushort* pwFlags;
        }

        public T_CONFIG Config;
        public MakeDirty Config_changed;

        public T_DEVICE_INFO PIC_DeviceInfo;
        /// <summary>
        /// These two sit outside T_DEVICE_INFO, so assigning a whole new PIC_DeviceInfo leaves them
        /// unchanged.
        /// </summary>
        public int PIC_DeviceInfo_iConfMemSize;
        public int PicDevInfo_i32ConfMemAddressFactor;

        /// <summary>
        /// Elements are structs edited in place through PicBuf[i].field; until something fills them
        /// they are all zero, with null pointers, dwMaxSize 0 and i32LastUsedArrayIndex 0 rather
        /// than -1.
        /// </summary>
        public T_PIC_BUFFER[] PicBuf = new T_PIC_BUFFER[Defines.PIC_BUFFERS];

        public long PIC_lBandgapCalibrationBits;
        public long PIC_lOscillatorCalibrationWord;
        public bool PIC_iHaveErasedCalibration;
        public int PIC_PRG_iBatchProgState;
        public int PIC_PRG_iBatchProgState2;
        public int PIC_PRG_iTaskLoadHexFile;
        public bool PIC_PRG_iSimulateOnly;

        /// <summary>
        /// Like every field here, these flags start false and change only when other code sets
        /// them.
        /// </summary>
        public bool PicPrg_iCodeMemErased;
        public bool PicPrg_iCodeMemVerified;
        public bool PicPrg_iDataMemErased;
        public bool PicPrg_iDataMemVerified;
        public bool PicPrg_iConfMemErased;
        public bool PicPrg_iConfMemProgrammed;
        public bool PicPrg_iConfMemVerified;
        public bool PicPrg_iConfWordProgrammed;
        public bool PicPrg_iConfWordVerified;

        public bool m_update_code_mem_display;
        public bool m_update_data_mem_display;
        public bool m_update_id_and_config_display;
    }
}
