/*
 * Sets up PIC device geometry, reads code memory back into buffers and does the erase bookkeeping,
 * writing every result into the shared ex object. PIC_PRG_Init resets calibration and batch state.
 * PIC_PRG_SetDeviceType normalises the device info and configures the per-region buffers in
 * ex.PicBuf; for PIC18 names it also hands a family, row size and erase size to the PIC18_PRG2
 * helper. PIC_PRG_ReadAll uses the instruction width set there to pick a blank value, reads code
 * through pvReadCode, and either reports whether anything is non-blank or copies words and used
 * flags into the code buffer. PIC_PRG_Erase records calibration values and sets the erased flags
 * according to the device's erase algorithm number; Init's -1 calibration values are what Erase
 * treats as not yet captured.
 */
using System;
using System.Windows.Forms;

namespace gUSB_Programmer
{

    /// <summary>
    /// Keeps only helper references; all device settings, buffers, flags and calibration values are
    /// read from and written to ex.
    /// </summary>
    class PIC_PRG2
    {
        /// <summary>
        /// Bit tested in PIC_PRG_Erase's iEraseOptions to ask for the oscillator and bandgap
        /// calibration values to be captured during the erase.
        /// </summary>
        const int ERASE_INCLUDING_CALIBRATION = Defines.PIC_SAVE_CALIBRATION;

        Extern ex;
        Config2 Config;
        /// <summary>
        /// The PIC18 helper that receives the family and sizes from PIC_PRG_SetDeviceType and
        /// performs the chip erase for erase algorithm 0x12.
        /// </summary>
        PIC18_PRG2 pic18_prg;
        ToolStripProgressBar progressBar;

        /// <summary>
        /// The PIC18 helper built here shares the caller's progress bar.
        /// </summary>
        public PIC_PRG2(Extern ex, ToolStripProgressBar progressBar)
        {
            this.ex = ex;
            this.progressBar = progressBar;
            this.Config = new Config2(ex);
            this.pic18_prg = new PIC18_PRG2(this.progressBar);
        }

        /// <summary>
        /// A value of -1 in both calibration fields means nothing has been captured yet, which lets
        /// PIC_PRG_Erase store the first oscillator word even when it is 0x3FFF. Clearing the
        /// calibration-erased flag lets the next erase with ERASE_INCLUDING_CALIBRATION capture
        /// again.
        /// </summary>
        public void PIC_PRG_Init()
        {
            ex.PIC_lBandgapCalibrationBits = -1;
            ex.PIC_lOscillatorCalibrationWord = -1;
            ex.PIC_iHaveErasedCalibration = false;
            // The batch programming and hex-load task states are switched off for the new session.
            ex.PIC_PRG_iBatchProgState = Defines.BATCH_PROG_OFF;
            ex.PIC_PRG_iBatchProgState2 = Defines.BATCH_PROG_OFF_MY;
            ex.PIC_PRG_iTaskLoadHexFile = Defines.TASK_LOAD_HEX_FILE_OFF;
        }

        /// <summary>
        /// Normalises the device info first, so that the buffer geometry derived from it has a
        /// valid instruction width and write latch size. r is never assigned after its declaration,
        /// so the returned value is false on every path.
        /// </summary>
        public bool PIC_PRG_SetDeviceType()
        {
            bool r = false;
            // Set some defaults
            if (ex.Config.dwUnknownCodeMemorySize > 65536)
            {
                // Caps the size used for unknown devices at 64 K; for example, 131072 becomes
                // 65536.
                ex.Config.dwUnknownCodeMemorySize = 65536;
            }
            // Any width other than 12, 14, 16 or 24 is replaced. The default is 14, unless the
            // programming algorithm is the PIC10F, PIC18F or dsPIC30F one.
            if ((ex.PIC_DeviceInfo.iBitsPerInstruction != 12) &&
                (ex.PIC_DeviceInfo.iBitsPerInstruction != 14) &&
                (ex.PIC_DeviceInfo.iBitsPerInstruction != 16) &&
                (ex.PIC_DeviceInfo.iBitsPerInstruction != 24) )
            {
                ex.PIC_DeviceInfo.iBitsPerInstruction = 14;
                if (ex.PIC_DeviceInfo.wCodeProgAlgo == Defines.PIC_ALGO_PIC10F)
                {  // 12F508/509
                    ex.PIC_DeviceInfo.iBitsPerInstruction = 12;
                }
                if (ex.PIC_DeviceInfo.wCodeProgAlgo == Defines.PIC_ALGO_PIC18F)
                {  // 18Fxxxx
                    ex.PIC_DeviceInfo.iBitsPerInstruction = 16;
                }
                if (ex.PIC_DeviceInfo.wCodeProgAlgo == Defines.PIC_ALGO_dsPIC30F)
                {  // 24Fxxxx, 24Exxxx
                    ex.PIC_DeviceInfo.iBitsPerInstruction = 24;
                }
            }
            // A latch size below 1 is raised to 1. The PIC18 section below then treats 1 like any
            // size other than 32 or 64, and the >= 8 override does not apply to it.
            if (ex.PIC_DeviceInfo.lCodeMemWriteLatchSize < 1)
            {
                ex.PIC_DeviceInfo.lCodeMemWriteLatchSize = 1;
            }
            // now the information in the DeviceInfo can be used to
            // setup the buffers that reflect one configuration bit
            // in codememory, eeprom memory, special function registers, bitband memory, etc.
            ex.PicBuf[Defines.PIC_BUF_CODE].iBitsPerElement = ex.PIC_DeviceInfo.iBitsPerInstruction;
            // Each buffer gets a device base address from the device info, an address factor and
            // an element width. The data buffer is 8 bits wide; config, ID and device-ID are 16
            // bits; code and executive follow the instruction width. The width branches below set
            // the code buffer's factor and override some of the factors set here.
            ex.PicBuf[Defines.PIC_BUF_DATA].dwAddressOffset = (uint)ex.PIC_DeviceInfo.lDataMemBase;
            ex.PicBuf[Defines.PIC_BUF_DATA].dwAddressFactor = 1;
            ex.PicBuf[Defines.PIC_BUF_DATA].iBitsPerElement = 8;
            ex.PicBuf[Defines.PIC_BUF_CONFIG].dwAddressOffset = (uint)ex.PIC_DeviceInfo.lConfMemBase;
            ex.PicBuf[Defines.PIC_BUF_CONFIG].dwAddressFactor = 2;
            ex.PicBuf[Defines.PIC_BUF_CONFIG].iBitsPerElement = 16;
            ex.PicBuf[Defines.PIC_BUF_EXEC].dwAddressOffset = 0x0080_0000;
            ex.PicBuf[Defines.PIC_BUF_EXEC].dwAddressFactor = 2;
            ex.PicBuf[Defines.PIC_BUF_EXEC].iBitsPerElement = ex.PIC_DeviceInfo.iBitsPerInstruction;
            ex.PicBuf[Defines.PIC_BUF_ID_LOCATIONS].dwAddressOffset = (uint)ex.PIC_DeviceInfo.lIdMemBase;
            ex.PicBuf[Defines.PIC_BUF_ID_LOCATIONS].dwAddressFactor = 2;
            ex.PicBuf[Defines.PIC_BUF_ID_LOCATIONS].iBitsPerElement = 16;
            ex.PicBuf[Defines.PIC_BUF_DEVICE_ID].dwAddressOffset = (uint)ex.PIC_DeviceInfo.lDeviceIdAddr;
            ex.PicBuf[Defines.PIC_BUF_DEVICE_ID].dwAddressFactor = 2;
            ex.PicBuf[Defines.PIC_BUF_DEVICE_ID].iBitsPerElement = 16;
            // set the address shift factor
            if (ex.PIC_DeviceInfo.iBitsPerInstruction >= 24)
            {  // dsPIC
                ex.PicBuf[Defines.PIC_BUF_CODE].dwAddressOffset = 0x0000_0000;
                ex.PicBuf[Defines.PIC_BUF_CODE].dwAddressFactor = 2;
                ex.PicBuf[Defines.PIC_BUF_EXEC].dwAddressOffset = 0x0080_0000;  // executive memory
                ex.PicBuf[Defines.PIC_BUF_EXEC].dwAddressFactor = 2;
            }
            else
            if (ex.PIC_DeviceInfo.iBitsPerInstruction >= 16)
            {  // 18Fxxxx
                ex.PicBuf[Defines.PIC_BUF_CODE].dwAddressOffset = 0x0000_0000;
                ex.PicBuf[Defines.PIC_BUF_CODE].dwAddressFactor = 2;
            }
            else
            {  // 12 or 14 bits, 16F...
                ex.PicBuf[Defines.PIC_BUF_CODE].dwAddressOffset = 0x0000_0000;
                ex.PicBuf[Defines.PIC_BUF_CODE].dwAddressFactor = 1;
                ex.PicBuf[Defines.PIC_BUF_DATA].dwAddressFactor = 1;
                ex.PicBuf[Defines.PIC_BUF_CONFIG].dwAddressFactor = 1;
                ex.PicBuf[Defines.PIC_BUF_ID_LOCATIONS].dwAddressFactor = 1;
                ex.PicBuf[Defines.PIC_BUF_DEVICE_ID].dwAddressFactor = 1;
            }
            // ..now for 18Fxxxx
            if ( (ex.PIC_DeviceInfo.sz40DeviceName[3] == '1') &&
                (ex.PIC_DeviceInfo.sz40DeviceName[4] == '8') )
            {
                // PIC18F... family
                uint dwFamily, dwRowSize, dwEraseSize;
                // strip all alphabetical values
                int suffixPos = ex.PIC_DeviceInfo.sz40DeviceName.Length - 1;
                // Walks back from the last character while the preceding one is a digit, so
                // suffixPos ends at the start of the trailing number. For 'PIC18F4550' (length 10)
                // it moves from 9 to 6, and the substring is '4550'.
                while (suffixPos > 0 && Char.IsDigit(ex.PIC_DeviceInfo.sz40DeviceName, suffixPos - 1))
                    suffixPos--;
                var iDeviceNumber = int.Parse(ex.PIC_DeviceInfo.sz40DeviceName.Substring(suffixPos));
                // prepare some default latch size and row size
                if (iDeviceNumber <= 999)
                {  // 18F1234, 18LF1234
                    dwFamily = Defines.PIC18_FAMILY_458;
                    dwRowSize = 0x8;
                    dwEraseSize = 0x40;
                }
                else
                {
                    // Latch size 32 gives the 4550 family and latch size 64 the 4680 family. Any
                    // other value, including the minimum of 1 set above, gives the 4580 family
                    // with row size 8.
                    switch (ex.PIC_DeviceInfo.lCodeMemWriteLatchSize) {
                        case 32: dwFamily = Defines.PIC18_FAMILY_4550; dwRowSize = 0x20; dwEraseSize = 0x40; break;
                        case 64: dwFamily = Defines.PIC18_FAMILY_4680; dwRowSize = 0x40; dwEraseSize = 0x40; break;
                        default: dwFamily = Defines.PIC18_FAMILY_4580; dwRowSize = 0x08; dwEraseSize = 0x40;
                            break;
                    }
                }
                // fix odd limitations in Microchip's datasheets about default write 
                // buffer latches and row sizes
                if ((iDeviceNumber == 2410) ||
                    (iDeviceNumber == 2510) ||
                    (iDeviceNumber == 4410) ||
                    (iDeviceNumber == 4510) ||
                    (iDeviceNumber == 2420) ||
                    (iDeviceNumber == 2520) ||
                    (iDeviceNumber == 4420) ||
                    (iDeviceNumber == 4520) ||
                    (iDeviceNumber == 2480) ||  //industrial and extended
                    (iDeviceNumber == 2580) ||
                    (iDeviceNumber == 4480) ||
                    (iDeviceNumber == 4580) )
                {  // 8 words write buffer and 64 words block erase
                    dwFamily = Defines.PIC18_FAMILY_4580;
                    dwRowSize = 0x8;
                    dwEraseSize = 0x40;
                }
                if ((iDeviceNumber == 2455) ||
                    (iDeviceNumber == 2550) ||
                    (iDeviceNumber == 4455) ||
                    (iDeviceNumber == 4550))
                {  // 32 words write buffer and 64 words block erase
                    dwFamily = Defines.PIC18_FAMILY_4550;
                    dwRowSize = 0x20;
                    dwEraseSize = 0x40;
                }
                if ((iDeviceNumber == 2515) ||
                    (iDeviceNumber == 2610) ||
                    (iDeviceNumber == 4515) ||
                    (iDeviceNumber == 4610) ||
                    (iDeviceNumber == 2525) ||
                    (iDeviceNumber == 2620) ||
                    (iDeviceNumber == 2680) ||
                    (iDeviceNumber == 4280) ||
                    (iDeviceNumber == 4585) ||
                    (iDeviceNumber == 4680) ||
                    (iDeviceNumber == 2585) )
                {  // 64 words write buffer and 64 words block erase
                    dwFamily = Defines.PIC18_FAMILY_4680;
                    dwRowSize = 0x40;
                    dwEraseSize = 0x40;
                }
                // latch sizes from the device info take precedence
                if (ex.PIC_DeviceInfo.lCodeMemWriteLatchSize >= 8)
                    dwRowSize = ex.PIC_DeviceInfo.lCodeMemWriteLatchSize;
                if (ex.PIC_DeviceInfo.lCodeMemEraseLatchSize >= 8)
                    dwEraseSize = ex.PIC_DeviceInfo.lCodeMemEraseLatchSize;
                // Both sizes are halved before being handed over, so row 0x40 and erase 0x40
                // arrive as 32 and 32; integer division drops an odd remainder.
                pic18_prg.PIC18F_SetDeviceFamily(dwFamily, dwRowSize / 2, dwEraseSize / 2);
            }
            return r;
        }

        /// <summary>
        /// With blank_check_only set, only the non-blank verdict is produced; otherwise buffer
        /// words, used flags and last-used indexes are written. The verdict goes to *pfIsNotBlank
        /// when the pointer is non-null. The method returns true on every path, including when the
        /// code read fails.
        /// </summary>
        public unsafe bool PIC_PRG_ReadAll(bool blank_check_only, bool* pfIsNotBlank)
        {
            int code32len;  // value to test for blank space
            long i;
            ushort wFlags;
            bool r = true;
            bool fIsNonBlank = false;
            uint[] CODE32 = new uint[32];
            // This default of 0x3FFF stays for 14-bit devices; 16 bits replace it with 0xFFFF and
            // 24 bits with 0xFFFFFF.
            uint blank_value = 0x0000_3FFF;  // all cpu models of <=14 bits..
            long lCodeMemUsed = -1;
            int iEEPROM_Used = -1;  // -1 or 0 .. N
            int iIDLOC_Used = 0;
            int iSpecialFuncRegister_Used = 0;
            uint ConfigWordAddress;
            long lstart;
            var pic_hex = new PIC_HEX2(ex);
            var dev = new Devices(ex);
            // A 12-bit device skips all reading, so only the false verdict is written out.
            if (ex.PIC_DeviceInfo.iBitsPerInstruction != 12)
            {  // dsPIC or 18Fxxxx
                if ((ex.PIC_DeviceInfo.iBitsPerInstruction == 24) || (ex.PIC_DeviceInfo.iBitsPerInstruction == 16))
                {
                    // code32len counts 16-bit words per instruction: 1 for 16 bits and 2 for 24
                    // bits.
                    code32len = 1;  // 2 bytes = 1 word
                    if (ex.PIC_DeviceInfo.iBitsPerInstruction == 24)
                    {
                        blank_value = 0xff_ffff;  // blank dsPIC=0xff_ffff FlashPIC=0xffff
                        code32len = 2;  // 4 bytes = 2 words
                    }
                    else if (ex.PIC_DeviceInfo.iBitsPerInstruction == 16)
                    {
                        blank_value = 0xffff;
                    }
                    else if (ex.PIC_DeviceInfo.iBitsPerInstruction == 12)
                    {
                        blank_value = 0x0fff;
                    }
                    // When the device-ID address is neither 0 nor -1, words from the
                    // zero-initialised CODE32 array are stored there 2 bytes apart. For 24 bits,
                    // two words go to the address and the address + 2.
                    if ((ex.PIC_DeviceInfo.lDeviceIdAddr != 0) && (ex.PIC_DeviceInfo.lDeviceIdAddr != -1))
                    {  // 18F: offset is device dependend eg 200000h
                        for (i = 0; i < code32len; i++)
                            pic_hex.PicBuf_SetBufferWord((uint)ex.PIC_DeviceInfo.lDeviceIdAddr + 2 * i, CODE32[i]);
                    }
                    // Config words
                    if ((ex.PIC_DeviceInfo.lConfMemBase != 0) && (ex.PIC_DeviceInfo.lConfMemBase != -1))
                    {
                        // Each configuration address, stepping 2 bytes from the base, is passed to
                        // Devices for its verify mask. Any positive count marks the part
                        // non-blank.
                        lstart = dev.PicDev_GetConfMemSize();
                        if (lstart > 0)
                        {  // dsPIC Bootsize
                            for (i = 0; i < lstart; i++)
                            {
                                ConfigWordAddress = (uint)ex.PIC_DeviceInfo.lConfMemBase + 2 * (uint)i;
                                dev.PicDev_GetVerifyMaskForAddress(ConfigWordAddress);
                                fIsNonBlank = true;
                            }
                        }
                    }
                    // EEPROM
                    if (ex.PIC_DeviceInfo.lDataEEPROMSizeInByte > 0)
                    {
                        // A non-zero EEPROM size marks the part non-blank. When buffers are being
                        // filled, the data buffer's last-used index ends at size - 1, for example
                        // 255 for 256 bytes.
                        for (i = 0; i < ex.PIC_DeviceInfo.lDataEEPROMSizeInByte; i++)
                        {
                            fIsNonBlank = true;
                        }
                        if (!blank_check_only)
                        {
                            ex.PicBuf[Defines.PIC_BUF_DATA].i32LastUsedArrayIndex = -1;
                            for (i = 0; i < ex.PIC_DeviceInfo.lDataEEPROMSizeInByte; i++)
                            {
                                ex.PicBuf[Defines.PIC_BUF_DATA].i32LastUsedArrayIndex = i;
                            }
                        }
                    }
                    // code
                    if ((ex.PIC_DeviceInfo.lCodeMemSize >= 4) && (ex.PIC_DeviceInfo.lCodeMemSize <= 0x20000))
                    {
                        uint[] dwBuffer = new uint[ex.PIC_DeviceInfo.lCodeMemSize];
                        if (pvReadCode(0x0000_0000, dwBuffer, (uint)ex.PIC_DeviceInfo.lCodeMemSize))
                        {
                            if (blank_check_only)
                            {
                                for (i = 0; (i < ex.PIC_DeviceInfo.lCodeMemSize) && (i < Defines.PIC_BUF_CODE_SIZE); i++)
                                {
                                    // Any word that differs from blank_value makes the part
                                    // non-blank; the loop still runs to the end.
                                    if (dwBuffer[i] != blank_value)
                                    {
                                        fIsNonBlank = true;
                                    }
                                }
                            }
                            else
                            {  // not blank check only but program and verify
                                // The last-used index starts at -1 and ends at the highest
                                // non-blank word index; it stays -1 when every word is blank.
                                // Buffer addresses are byte addresses, twice the word index, so
                                // word 5 goes to address 10.
                                ex.PicBuf[Defines.PIC_BUF_CODE].i32LastUsedArrayIndex = -1;
                                for (i = 0; (i < ex.PIC_DeviceInfo.lCodeMemSize) && (i < Defines.PIC_BUF_CODE_SIZE); i++)
                                {
                                    pic_hex.PicBuf_SetBufferWord(i * 2, dwBuffer[i]);
                                    if (dwBuffer[i] != blank_value)
                                    {
                                        wFlags = Defines.PIC_BUFFER_FLAG_USED;
                                        ex.PicBuf[Defines.PIC_BUF_CODE].i32LastUsedArrayIndex = i;
                                    }
                                    else
                                    {
                                        wFlags = Defines.PIC_BUFFER_FLAG_UNUSED;
                                    }
                                    // Each word is flagged used when it differs from
                                    // blank_value, unused otherwise.
                                    pic_hex.PicBuf_SetMemoryFlags(i * 2, wFlags);
                                }
                            }  // program, verify
                        }
                    }  // read all code
                }
                else
                {
                    // Reached for 14-bit devices. The used counters keep their initial values, so
                    // the verdict is unchanged and both last-used indexes become -1.
                    fIsNonBlank |= ((lCodeMemUsed != -1) || (iEEPROM_Used > -1) || (iIDLOC_Used != 0) || (iSpecialFuncRegister_Used != 0));
                    if (!blank_check_only)
                    {
                        ex.PicBuf[Defines.PIC_BUF_CODE].i32LastUsedArrayIndex = lCodeMemUsed;
                        ex.PicBuf[Defines.PIC_BUF_DATA].i32LastUsedArrayIndex = iEEPROM_Used;
                    }
                }  // 12 or 14 bits.. classic 16F, no dsPIC
            }
            if (pfIsNotBlank != null)
                *pfIsNotBlank = fIsNonBlank;
            return r;
        }

        /// <summary>
        /// Only 16-bit devices are read, through a new PIC18_PRG2 bound to the same progress bar.
        /// Every other width returns false, and PIC_PRG_ReadAll then leaves the code buffer and the
        /// verdict as they were.
        /// </summary>
        bool pvReadCode(uint dwAddress, uint[] pdwDestBuffer, uint dwNumberOfCodeWords)
        {  // NOTE: called one time only in PIC_PRG_ReadAll
            if (ex.PIC_DeviceInfo.iBitsPerInstruction == 24)
            {  // dsPIC
                return false;
            }
            else
            if (ex.PIC_DeviceInfo.iBitsPerInstruction == 16)
            {  // 18Fxxxx
                var pic18 = new PIC18_PRG2(progressBar);
                return pic18.PIC18F_ReadCodeMemory(dwAddress, pdwDestBuffer, dwNumberOfCodeWords);
            }
            else 
            if (ex.PIC_DeviceInfo.iBitsPerInstruction == 12)
            {
                return false;
            }
            else
            {
                return false;
            }
        }
        public unsafe bool PIC_PRG_Program(uint* pdwSourceData, int n, uint dwMask, int ldcmd, int rdcmd, uint dwDeviceAddress)
        {
            return false;
        }
        public unsafe bool PIC18F_WriteCodeMemory(uint dwAddress, uint* pdwSourceData, uint dwNumberOfCodeWords)
        {
            return false;
        }

        /// <summary>
        /// Returns false only for an erase algorithm number the switch does not handle. The 12-bit
        /// path, simulation and every listed algorithm return true.
        /// </summary>
        public bool PIC_PRG_Erase(int iEraseOptions)
        {
            /*
             * Erase:
             * - Erase is different for eeprom and flash memory
             * - flash memory can be erased by block and by chip
             */
            ushort cword = 0;
            bool fIsCodeProtected;
            bool r = true;
            // 12-bit devices only get their three erased flags set; calibration is neither
            // captured nor marked erased.
            if (ex.PIC_DeviceInfo.iBitsPerInstruction == 12)    // for 12C508/509 erase is always erase devicecode
            {
                ex.PicPrg_iCodeMemErased = true;
                ex.PicPrg_iDataMemErased = true;
                ex.PicPrg_iConfMemErased = true;
            }
            else
            {
                // Calibration is captured only when the caller passes the flag and calibration is
                // not yet marked as erased. The oscillator word is taken only when its address
                // lies inside code memory.
                if (((iEraseOptions & ERASE_INCLUDING_CALIBRATION) != 0) && (!ex.PIC_iHaveErasedCalibration))
                {
                    if ((ex.PIC_DeviceInfo.lAddressOscCal >= 0) && (ex.PIC_DeviceInfo.lAddressOscCal < ex.PIC_DeviceInfo.lCodeMemSize))
                    {
                        if (ex.PIC_PRG_iSimulateOnly)
                        {
                            cword = 0x3478;
                        }
                        // The word is stored unless it is 0x3FFF and a word is already stored, so
                        // a blank reading does not overwrite an earlier capture. After
                        // PIC_PRG_Init the field is -1, so any word is taken; for example, the
                        // simulated 0x3478 is stored.
                        if ((cword != 0x3fff) || (ex.PIC_lOscillatorCalibrationWord < 0))
                        {
                            ex.PIC_lOscillatorCalibrationWord = cword;
                        }
                    }
                    if (ex.PIC_DeviceInfo.wCfgmask_bandgap != 0)
                    {
                        if (ex.PIC_PRG_iSimulateOnly)
                        {
                            cword = 0x11ff;
                        }
                        // Only the mask's bits are kept; for example, the simulated 0x11FF with
                        // mask 0x3000 stores 0x1000.
                        ex.PIC_lBandgapCalibrationBits = cword & ex.PIC_DeviceInfo.wCfgmask_bandgap;
                    }
                }
                // Simulation marks calibration and all three memories as erased without looking at
                // the erase algorithm.
                if (ex.PIC_PRG_iSimulateOnly)
                {
                    ex.PIC_iHaveErasedCalibration = true;
                    ex.PicPrg_iCodeMemErased = true;
                    ex.PicPrg_iDataMemErased = true;
                    ex.PicPrg_iConfMemErased = true;
                }
                else
                {
                    // Algorithms 0x1, 0x7, 0x2, 0xf, 0x10 and 0x15 also mark calibration as
                    // erased, so later calls with ERASE_INCLUDING_CALIBRATION capture nothing
                    // until PIC_PRG_Init clears the flag. Algorithms 0x16, 0x4, 0x5, 0x9, 0x11 and
                    // 0x12 leave that flag as it is.
                    switch (ex.PIC_DeviceInfo.wEraseAlgo)
                    {
                        case 0x1:
                            {  // 12C508/509, 16F84/4x, 16F62x, 70x with bulk erase
                                ex.PicPrg_iCodeMemErased = ex.PicPrg_iConfMemErased = true;
                                ex.PicPrg_iDataMemErased = true;
                                ex.PIC_iHaveErasedCalibration = true;
                                r = true;
                            }
                            break;
                        case 0x7:
                            {  // 16F504
                                ex.PIC_iHaveErasedCalibration = true;
                                ex.PicPrg_iCodeMemErased = ex.PicPrg_iDataMemErased = ex.PicPrg_iConfMemErased = true;
                                r = true;
                            }
                            break;
                        case 0x16:
                            {  // 18F8722, dsPIC33, PIC32
                                ex.PicPrg_iCodeMemErased = ex.PicPrg_iDataMemErased = ex.PicPrg_iConfMemErased = true;
                            }
                            break;
                        case 0x4:
                        case 0x5:
                        case 0x9:
                            {  // 16F87x, 16F62x-b, 16F785 -> full mass erase
                                fIsCodeProtected = false;
                                // A code-protect mask bit that is clear in cword counts as
                                // protected, so with cword 0 any non-zero mask sets the flag.
                                if ((cword & ex.PIC_DeviceInfo.wCfgmask_cpbits) != ex.PIC_DeviceInfo.wCfgmask_cpbits)
                                {   // full Mass Erase
                                    fIsCodeProtected = true;
                                }

                                if ((cword & ex.PIC_DeviceInfo.wCfgmask_cpd) != ex.PIC_DeviceInfo.wCfgmask_cpd)
                                {   // full Mass Erase
                                    fIsCodeProtected = true;
                                }
                                ex.PicPrg_iCodeMemErased = ex.PicPrg_iDataMemErased = ex.PicPrg_iConfMemErased = true;
                                r = true;
                            }
                            break;
                        case 0x17:
                            {  // 12C508/509, 16F84/4x, 16FF62x
                                // With iDontCareForOsccal set, calibration is marked as erased, so
                                // a later call with ERASE_INCLUDING_CALIBRATION no longer captures
                                // the calibration values.
                                if (ex.Config.iDontCareForOsccal)
                                {
                                    ex.PIC_iHaveErasedCalibration = true;
                                }
                                ex.PicPrg_iCodeMemErased = ex.PicPrg_iDataMemErased = ex.PicPrg_iConfMemErased = true;
                                r = true;
                            }
                            break;
                        case 0x2:
                        case 0xf:
                            {  // 16F5x, 16F81, 16F819, 16F870
                                ex.PIC_iHaveErasedCalibration = true;
                                ex.PicPrg_iCodeMemErased = ex.PicPrg_iDataMemErased = ex.PicPrg_iConfMemErased = true;
                                r = true;
                            }
                            break;
                        case 0x3:
                        case 0x8:
                        case 0xa:
                            {  // 16f62x
                                // Computes the protection flag the same way as above, but sets
                                // none of the erased flags and returns true.
                                fIsCodeProtected = false;
                                if ((cword & ex.PIC_DeviceInfo.wCfgmask_cpbits) != ex.PIC_DeviceInfo.wCfgmask_cpbits)
                                {   // full Mass Erase
                                    fIsCodeProtected = true;
                                }

                                if ((cword & ex.PIC_DeviceInfo.wCfgmask_cpd) != ex.PIC_DeviceInfo.wCfgmask_cpd)
                                {   // full Mass Erase
                                    fIsCodeProtected = true;
                                }
                                r = true;
                            }
                            break;
                        case 0x10:
                        case 0x15:
                            {  // special beast, with IDs, (dsPIC)
                                ex.PIC_iHaveErasedCalibration = true;
                                ex.PicPrg_iCodeMemErased = ex.PicPrg_iDataMemErased = ex.PicPrg_iConfMemErased = true;
                                r = true;
                            }
                            break;
                        case 0x11:
                            {
                                // r still holds its initial true here, so the else branch sets the
                                // three erased flags.
                                if (!r)
                                {  // ptype = 0, programmer not ready
                                }
                                else
                                {
                                    ex.PicPrg_iCodeMemErased = ex.PicPrg_iDataMemErased = ex.PicPrg_iConfMemErased = true;
                                } 
                            }
                            break;
                        case 0x12:
                            // The three erased flags are set once the PIC18 helper's chip erase
                            // call returns.
                            pic18_prg.PIC18F_EraseChip();
                            ex.PicPrg_iCodeMemErased = ex.PicPrg_iDataMemErased = ex.PicPrg_iConfMemErased = true;
                            r = true;
                            break;
                        // An unknown algorithm leaves every erased flag at its previous value.
                        default:
                            {
                                r = false;  // no erase cmd for this device
                            }
                            break;
                    }  // switch PIC_DeviceInfo.wEraseAlgo
                }  // real hardware erase
            }  // not 12C508/509
            return r;
        }

    }  // class
}
