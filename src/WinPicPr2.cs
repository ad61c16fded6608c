/*
 * Drives the main window's work with PIC device buffers: loading a hex file, programming code
 * memory, and rendering the buffers into rich text boxes and labels. State lives in the shared
 * Extern object: ex.Config holds user settings, ex.PIC_DeviceInfo describes the selected device,
 * and ex.PicBuf holds the loaded words with per-location flags. FormCreate runs first to load
 * settings, select the device and clear the buffers. LoadFileAndProgramPic then loads a file
 * through PIC_HEX2 and may call ProgramPic, and the Update methods read the same buffers to show
 * them and clear their ex.m_update_* flags.
 */
using System;
using System.Windows.Forms;

namespace gUSB_Programmer
{
    class WinPicPr2
    {
        /// <summary>
        /// Name of the device found on the programmer; a non-empty name turns on the device-ID
        /// conflict check in UpdateIdAndConfMemDisplay.
        /// </summary>
        public String m_sz80DetectedPicDevName = "";
        public ushort[] m_displayed_config_word = { 0, 0 };
        public bool m_progress_visible = false;
        public int m_progress_activity_timer = 0;
        /// <summary>
        /// Set to MP_USAGE_BUSY while ProgramPic runs and to MP_USAGE_WARNING when it returns.
        /// </summary>
        public int m_iMessagePanelUsage = 0;
        private static int siAlreadyHere = 0;
        private static bool siFirstCall = true;
        private static int siPrescalerFor200ms = 0;
        public bool m_fPicDeviceConflict = false;
        public bool m_fMaySaveSettings = false;
        public string m_sz40DisplayedDeviceName = "";
        GTP_USB usbapi = new GTP_USB();

        private Source_4in1_Undercover src_4in1_Und = new Source_4in1_Undercover();
        private Source_3in1_microVista src_3in1_mVi = new Source_3in1_microVista();
        private Source_3in1_Vista src_3in1_Vis = new Source_3in1_Vista();
        private Source_2in1_Pro src_2in1_Pro = new Source_2in1_Pro();
        private Source_Pic_Pro src_Pic_Pro = new Source_Pic_Pro();
        private Source_Pic_Bas src_Pic_Bas = new Source_Pic_Bas();
        private Source_Pic_Pro_3 src_Pic_Pro_3 = new Source_Pic_Pro_3();

        /// <summary>
        /// Incremented on entry to UpdateIdAndConfMemDisplay and decremented at its end, so a
        /// non-zero value means that update is under way.
        /// </summary>
        private int m_Updating = 0;
        private byte[] output = new byte[32];
        private Extern ex;
        private PIC_HEX2 pic_hex;
        private Config2 Config;

        private System.Windows.Forms.RichTextBox richTextCode;
        private System.Windows.Forms.RichTextBox richTextData;
        private System.Windows.Forms.RichTextBox richTextConfig;
        private System.Windows.Forms.RichTextBox richTextID;
        private System.Windows.Forms.GroupBox grpSetting;
        private System.Windows.Forms.RichTextBox richTextMessage;
        private System.Windows.Forms.ToolStripProgressBar progressBar;

        /// <summary>
        /// Keeps the window's controls for the display methods and builds Config2 and PIC_HEX2 on
        /// the same Extern object, so they work on the settings and buffers held in ex.
        /// </summary>
        public WinPicPr2(Extern ex,
                         System.Windows.Forms.RichTextBox richTextCode,
                         System.Windows.Forms.RichTextBox richTextData,
                         System.Windows.Forms.RichTextBox richTextConfig,
                         System.Windows.Forms.RichTextBox richTextID,
                         System.Windows.Forms.GroupBox grpSetting,
                         System.Windows.Forms.RichTextBox richTextMessage,
                         System.Windows.Forms.ToolStripProgressBar progressBar
            )
        {
            this.ex = ex;
            this.richTextCode = richTextCode;
            this.richTextData = richTextData;
            this.richTextConfig = richTextConfig;
            this.richTextID = richTextID;
            this.grpSetting = grpSetting;
            this.richTextMessage = richTextMessage;
            this.progressBar = progressBar;

            this.Config = new Config2(this.ex);
            this.pic_hex = new PIC_HEX2(this.ex);
        }

        /// <summary>
        /// The order matters. The configuration is loaded before the device is chosen, because the
        /// device name comes from ex.Config.sz40DeviceName. The buffers are cleared after the
        /// programmer is set up for that device type. Both display flags are then set so that the
        /// next refresh redraws code and data memory.
        /// </summary>
        public void FormCreate()
        {
            Config.CFG_Init();
            Config.CFG_Load();
            new Devices(this.ex).PicDev_SelectDevice(ex.Config.sz40DeviceName);
            pic_hex.PIC_HEX_Init();

            PIC_PRG2 prg = new PIC_PRG2(this.ex, this.progressBar);

            prg.PIC_PRG_Init();
            prg.PIC_PRG_SetDeviceType();

            pic_hex.PIC_HEX_ClearBuffers();

            this.ex.m_update_code_mem_display = true;
            this.ex.m_update_data_mem_display = true;
            for (int i = 0; i < 2; i++)
                m_displayed_config_word[i] = 0;
            this.m_sz40DisplayedDeviceName = "";
        }

        /// <summary>
        /// The dialog opens on the last used file name. On OK the new name is stored and the config
        /// is marked dirty by OR-ing in MakeDirty.Config, which keeps any other dirty bits. Cancel
        /// returns false and changes nothing.
        /// </summary>
        public bool RunHexOpenDialog()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Hex Files (*.hex)|*.hex|All Files|*.*";
            dlg.Title = "Load Hex File";
            dlg.DefaultExt = "hex";
            dlg.FileName = ex.Config.sz255HexFileName;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                ex.Config.sz255HexFileName = dlg.FileName;
                ex.Config_changed |= Extern.MakeDirty.Config;
                return true;
            }
            return false;
        }

        /// <summary>
        /// PIC_HEX_LoadFile returns 0 on success; any other value is the first bad line, which is
        /// reported in richTextMessage, and stops before programming.
        /// </summary>
        public bool LoadFileAndProgramPic(string fn, bool program_too)
        {
            long lBadLine = pic_hex.PIC_HEX_LoadFile(fn);

            if (lBadLine != 0)
            {
                richTextMessage.AppendText(Environment.NewLine + " " + fn + ": error in line " + lBadLine);
                return false;
            }
            // With program_too false, a successful load returns true without touching the device.
            if (program_too == false)
                return true;
            else
                return ProgramPic();
        }

        /// <summary>
        /// Redraws code memory, then data memory, then the ID and configuration labels, each from
        /// the current ex.PicBuf and ex.PIC_DeviceInfo.
        /// </summary>
        public void UpdateAllSheets()
        {
            UpdateCodeMemDisplay();
            UpdateDataMemDisplay();
            UpdateIdAndConfMemDisplay();
        }

        /// <summary>
        /// Erases as the settings allow and writes the code buffer to the device; only the code
        /// area is written here. Returns false if code is selected but its buffer is empty, or if
        /// the code-only erase or a code write fails. A failed whole-chip erase only leaves the
        /// erased flags false.
        /// </summary>
        public unsafe bool ProgramPic()
        {
            int ErrorsEncountered = 0;
            UInt32 ui32PicData;
            bool blSuccess = true;

            // Every status flag is reset first, so flags from an earlier run never survive a run
            // that fails or skips a step.
            m_iMessagePanelUsage = Defines.MP_USAGE_BUSY;
            ex.PicPrg_iCodeMemErased = false;
            ex.PicPrg_iCodeMemVerified = false;
            ex.PicPrg_iDataMemErased = false;
            ex.PicPrg_iDataMemVerified = false;
            ex.PicPrg_iConfMemErased = false;
            ex.PicPrg_iConfMemProgrammed = false;
            ex.PicPrg_iConfMemVerified = false;
            ex.PicPrg_iConfWordProgrammed = false;
            ex.PicPrg_iConfWordVerified = false;

            bool iUseCompleteChipEraseSupported = false;
            // Whole-chip erase also wipes data and configuration memory. It is only chosen when
            // iProgramWhat selects all three areas, or code and configuration on a device with no
            // data EEPROM.
            if((ex.Config.iProgramWhat == Defines.PIC_PROGRAM_ALL) ||
               (ex.Config.iProgramWhat == (Defines.PIC_PROGRAM_CODE | Defines.PIC_PROGRAM_CONFIG) && ex.PIC_DeviceInfo.lDataEEPROMSizeInByte <= 0))
            {
                iUseCompleteChipEraseSupported = true;
            }
            // Also skipped for code memory other than flash and for the PIC10F and PIC16F7X
            // programming algorithms.
            if (iUseCompleteChipEraseSupported && 
                ex.Config.iUseCompleteChipErase &&
                ex.PIC_DeviceInfo.iCodeMemType == Defines.PIC_MT_FLASH &&
                ex.PIC_DeviceInfo.wCodeProgAlgo != Defines.PIC_ALGO_PIC10F &&
                ex.PIC_DeviceInfo.wCodeProgAlgo != Defines.PIC_ALGO_PIC16F7X)
            {
                PIC_PRG2 prg = new PIC_PRG2(this.ex, this.progressBar);
                // The three erased flags are set together only if the erase succeeds, and a
                // failure here is not counted in ErrorsEncountered.
                if (prg.PIC_PRG_Erase(Defines.PIC_ERASE_ALL | Defines.PIC_SAVE_CALIBRATION))
                {
                    ex.PicPrg_iCodeMemErased = true;
                    ex.PicPrg_iDataMemErased = true;
                    ex.PicPrg_iConfMemErased = true;
                }
            }

            if ((ex.Config.iProgramWhat & Defines.PIC_PROGRAM_CODE) > 0)
            {
                // A negative last index means no code was loaded; the run stops with the warning
                // panel usage.
                if ((ex.PicBuf[Defines.PIC_BUF_CODE].i32LastUsedArrayIndex) < 0)
                {
                    m_iMessagePanelUsage = Defines.MP_USAGE_WARNING;
                    return false;
                }
                blSuccess = true;

                /* Don't go past the end of code space and delete the configuration words! */
                if (ex.PicBuf[Defines.PIC_BUF_CODE].i32LastUsedArrayIndex >= ex.PIC_DeviceInfo.lCodeMemSize)
                {
                    blSuccess = false;
                    // The write count below is the last index plus one, so with lCodeMemSize 0x800
                    // a last index of 0x900 becomes 0x7FF and exactly 0x800 words are written. The
                    // shared buffer keeps the cut index for later displays.
                    ex.PicBuf[Defines.PIC_BUF_CODE].i32LastUsedArrayIndex = ex.PIC_DeviceInfo.lCodeMemSize - 1;

                    blSuccess = true;
                }
                if (blSuccess)
                {
                    // The code-only erase runs whenever iProgramWhat is not all three areas, under
                    // the same type and algorithm limits as the whole-chip erase.
                    if ((ex.Config.iProgramWhat != Defines.PIC_PROGRAM_ALL) && ex.PIC_DeviceInfo.iCodeMemType == Defines.PIC_MT_FLASH && ex.PIC_DeviceInfo.wCodeProgAlgo != Defines.PIC_ALGO_PIC10F && ex.PIC_DeviceInfo.wCodeProgAlgo != Defines.PIC_ALGO_PIC16F7X)
                    {
                        // When the whole chip was not selected, only code memory is erased before
                        // writing, with calibration kept. A failed erase is counted, but
                        // programming still goes ahead.
                        PIC_PRG2 prg = new PIC_PRG2(this.ex, this.progressBar);
                        if (!prg.PIC_PRG_Erase(Defines.PIC_ERASE_CODE | Defines.PIC_SAVE_CALIBRATION))
                        {
                            ErrorsEncountered++;
                        }
                    }
                    if (ex.PIC_DeviceInfo.iBitsPerInstruction == 24)
                    {
                        // 24-bit devices are not programmed
                    }
                    else if (ex.PIC_DeviceInfo.iBitsPerInstruction == 16)
                    {
                        // In simulate-only mode nothing is written and no error is counted.
                        // Otherwise the buffer is written from address 0 for last index + 1 words,
                        // so a last index of 0x3F writes 64 words.
                        if (!ex.PIC_PRG_iSimulateOnly)
                        {
                            PIC18_PRG2 pic18_prg = new PIC18_PRG2(this.progressBar);
                            //Program (This also verifies)
                            if (!pic18_prg.PIC18F_WriteCodeMemory(0, ex.PicBuf[Defines.PIC_BUF_CODE].pdwData, (uint)(ex.PicBuf[Defines.PIC_BUF_CODE].i32LastUsedArrayIndex + 1)))
                            {
                                ErrorsEncountered++;
                            }
                        }
                    }
                    else if (ex.PIC_DeviceInfo.iBitsPerInstruction == 14)
                    {
                        // The PIC16F7X algorithm is marked verified without writing anything.
                        if (ex.PIC_DeviceInfo.wCodeProgAlgo == Defines.PIC_ALGO_PIC16F7X)
                        {
                            ex.PicPrg_iCodeMemVerified = true;
                        }
                        else
                        {
                            // With iDontCareForOsccal set, a word already loaded at the
                            // oscillator-calibration address is replaced by
                            // ex.PIC_lOscillatorCalibrationWord. Whether or not one was loaded,
                            // the write range is stretched to reach that address: last index 0x1F0
                            // with the calibration address 0x3FF becomes 0x3FF, so 0x400 words are
                            // written.
                            if (ex.Config.iDontCareForOsccal)
                            {
                                if (pic_hex.PicBuf_GetBufferWord((uint)ex.PIC_DeviceInfo.lAddressOscCal, &ui32PicData) > 0)
                                {
                                    pic_hex.PicBuf_SetBufferWord((uint)ex.PIC_DeviceInfo.lAddressOscCal, (UInt32)ex.PIC_lOscillatorCalibrationWord);
                                }
                                if (ex.PicBuf[Defines.PIC_BUF_CODE].i32LastUsedArrayIndex < ex.PIC_DeviceInfo.lAddressOscCal)
                                {
                                    ex.PicBuf[Defines.PIC_BUF_CODE].i32LastUsedArrayIndex = ex.PIC_DeviceInfo.lAddressOscCal;
                                }
                            }

                            PIC_PRG2 prg = new PIC_PRG2(this.ex, this.progressBar);
                            //Program (This also verifies)
                            if (!prg.PIC_PRG_Program(ex.PicBuf[Defines.PIC_BUF_CODE].pdwData,
                                                     (int)ex.PicBuf[Defines.PIC_BUF_CODE].i32LastUsedArrayIndex + 1,
                                                     0x3FFF,
                                                     ex.PIC_DeviceInfo.iCmd_LoadProg,
                                                     ex.PIC_DeviceInfo.iCmd_ReadProg,
                                                     0))
                            {
                                ErrorsEncountered++;
                            }
                        }
                    }
                    else if (ex.PIC_DeviceInfo.iBitsPerInstruction == 12)
                    {
                        // 12-bit devices are marked verified without any write, so ProgramPic
                        // reports success for them.
                        ex.PicPrg_iCodeMemVerified = true;
                    }
                }
            }


            // The panel usage always ends as MP_USAGE_WARNING, even on success. When iProgramWhat
            // lacks the code bit, nothing is written and the result is true.
            m_iMessagePanelUsage = Defines.MP_USAGE_WARNING; 
            return ErrorsEncountered == 0;
        }

        /// <summary>
        /// When the LOCAL_ID range, buffer PIC_BUF_EXEC, holds data beyond index 0, it is shown
        /// after the code. Code rows are then limited to those with loaded words. Otherwise every
        /// row of code memory is shown.
        /// </summary>
        private void UpdateCodeMemDisplay()
        {
            ex.m_update_code_mem_display = false;

            /* we prefer to show also the uploaded user range (LOCAL_ID), if any. */
            if (ex.PicBuf[Defines.PIC_BUF_EXEC].dwMaxSize != 0 && ex.PicBuf[Defines.PIC_BUF_EXEC].i32LastUsedArrayIndex > 0)
            {
                // Code rows are shown only when a code word was loaded (last index 0 or more). The
                // EXEC range is then shown in full up to its last used index, so a last index of 7
                // gives 8 locations.
                if ((ex.PicBuf[Defines.PIC_BUF_CODE].i32LastUsedArrayIndex) >= 0)
                {
                    UpdateCodeMemRange(Defines.PIC_BUF_CODE, ex.PIC_DeviceInfo.lCodeMemSize, Defines.UCM_SHOW_USED_LOCATIONS_ONLY);
                }
                UpdateCodeMemRange(Defines.PIC_BUF_EXEC, ex.PicBuf[Defines.PIC_BUF_EXEC].i32LastUsedArrayIndex + 1, Defines.UCM_SHOW_ALL_LOCATIONS);
            }
            else
            {
                // Without EXEC data, every location up to the device's code size is listed, rows
                // with no loaded word included.
                UpdateCodeMemRange(Defines.PIC_BUF_CODE, ex.PIC_DeviceInfo.lCodeMemSize, Defines.UCM_SHOW_ALL_LOCATIONS);//unit=word
            }
        }

        /// <summary>
        /// Writes rows of 8 locations: address, hex values, then printable characters. A row with
        /// no location flagged as loaded (PIC_BUFFER_FLAG_USED) is skipped unless iUCMoptions is
        /// UCM_SHOW_ALL_LOCATIONS.
        /// </summary>
        private unsafe void UpdateCodeMemRange(int iWhichMemory, long i32NLocations, int iUCMoptions)
        {
            int iBytesInRow, x;
            int iPrintedLines = 0;
            int iNBytes = Defines.PIC_HEX_WORDS_PER_HEX_DUMP;
            long iAddr;
            UInt16 u16RangeFlag;
            UInt16 u16RangeFlagOld = 0xffff;

            // Returns without output for a buffer number outside 0..6, a count below 1 or a buffer
            // with no size; a count above the buffer size is cut to dwMaxSize.
            if (iWhichMemory < 0 || iWhichMemory > 6 || i32NLocations < 1)
            {
                return;
            }
            if (ex.PicBuf[iWhichMemory].dwMaxSize <= 0)
                return;
            if (i32NLocations > ex.PicBuf[iWhichMemory].dwMaxSize)
            {
                i32NLocations = ex.PicBuf[iWhichMemory].dwMaxSize;
            }
            
            // The text is built in memory and loaded into richTextCode in one call, which replaces
            // the box's old contents.
            System.IO.BinaryWriter memStream = new System.IO.BinaryWriter(new System.IO.MemoryStream());

            try
            {
                // At most 8193 * 8 = 65544 locations are listed, whatever the buffer size. Each
                // step covers one row of iNBytes locations, and the last row is shorter when the
                // count is not a multiple: 20 locations at 8 per row give rows at 0, 8 and 16, the
                // last holding 4.
                for (iAddr = 0; ((iAddr < (8193 * 8)) && (iAddr < i32NLocations)); iAddr += iNBytes)
                {
                    x = 0;
                    u16RangeFlag = 0;

                    // Counts the loaded locations in the row; x decides whether the row is printed
                    // when only used locations are wanted.
                    for (iBytesInRow = 0; ((iBytesInRow < iNBytes) && ((iAddr + iBytesInRow) < i32NLocations)); iBytesInRow++)
                    {
                        if ((ex.PicBuf[iWhichMemory].pwFlags[iAddr + iBytesInRow] & Defines.PIC_BUFFER_FLAG_USED) > 0)
                        {
                            x++;
                            u16RangeFlag |= Defines.PIC_BUFFER_FLAG_USED;
                        }
                    }
                    if (x > 0 || ((iUCMoptions & Defines.UCM_SHOW_ALL_LOCATIONS) > 0))
                    {
                        // The row label is the target address of the row's first index, mapped
                        // from the array index by PIC_HEX2 for this buffer.
                        uint uiTargetAddress = pic_hex.PicBuf_ArrayIndexToTargetAddress(iWhichMemory, (UInt32)iAddr);

                        if (u16RangeFlagOld != u16RangeFlag)
                        {
                            u16RangeFlagOld = u16RangeFlag;
                        }

                        memStream.Write(Conversion.UIntToHex_chars(uiTargetAddress, 3));
                        memStream.Write(' ');

                        for (iBytesInRow = 0; ((iBytesInRow < iNBytes) && ((iAddr + iBytesInRow) < i32NLocations)); iBytesInRow++)
                        {
                            uint ui32PicData = (*(ex.PicBuf[iWhichMemory].pdwData + iAddr + iBytesInRow));
                            u16RangeFlag = (*(ex.PicBuf[iWhichMemory].pwFlags + iAddr + iBytesInRow));

                            if (((iAddr + iBytesInRow) == ex.PIC_DeviceInfo.lAddressOscCal))
                            {
                                u16RangeFlag |= Defines.PIC_BUFFER_FLAG_SPECIAL; /* Oscillator calibration word */
                            }
                            if (u16RangeFlagOld != u16RangeFlag)
                            {
                                u16RangeFlagOld = u16RangeFlag;
                            }
                            // Devices with more than 16 bits per instruction pass 3 as the
                            // UIntToHex_chars width argument, all others pass 2.
                            if (ex.PIC_DeviceInfo.iBitsPerInstruction > 16)
                            {
                                memStream.Write(Conversion.UIntToHex_chars(ui32PicData, 3));
                                memStream.Write(' ');
                            }
                            else if (ex.PIC_DeviceInfo.iBitsPerInstruction > 12)
                            {
                                memStream.Write(Conversion.UIntToHex_chars(ui32PicData, 2));
                                memStream.Write(' ');
                            }
                            else
                            {
                                memStream.Write(Conversion.UIntToHex_chars(ui32PicData, 2));
                                memStream.Write(' ');
                            }
                        }

                        memStream.Write(' ');

                        // The second pass prints each location's low 16 bits as characters through
                        // WordToPrint_chars, after a separating space.
                        for (iBytesInRow = 0; ((iBytesInRow < iNBytes) && ((iAddr + iBytesInRow) < i32NLocations)); iBytesInRow++)
                        {
                            uint ui32PicData = (*(ex.PicBuf[iWhichMemory].pdwData + iAddr + iBytesInRow));
                            if (ex.PIC_DeviceInfo.iBitsPerInstruction > 16)
                            {
                                memStream.Write(Conversion.WordToPrint_chars((UInt16)(ui32PicData)));
                            }
                            else if (ex.PIC_DeviceInfo.iBitsPerInstruction > 12)
                            {
                                memStream.Write(Conversion.WordToPrint_chars((UInt16)(ui32PicData)));
                            }
                            else
                            {
                                memStream.Write(Conversion.WordToPrint_chars((UInt16)(ui32PicData)));
                            }
                        }

                        memStream.Write('\n');

                        iPrintedLines++;
                    }
                }

                // The writer leaves the stream at its end, and LoadFile reads from the current
                // position, so without this rewind the box would get no text.
                memStream.BaseStream.Position = 0;//Move to the front
                richTextCode.LoadFile(memStream.BaseStream, RichTextBoxStreamType.PlainText);
            }
            catch (Exception e)
            {
                // The error is shown and then rethrown, so the caller still sees the exception and
                // the box keeps its old text.
                MessageBox.Show(e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Lists the data EEPROM buffer in rows of target address, one hex byte per location, then
        /// the same bytes as characters, and loads the result into richTextData.
        /// </summary>
        private unsafe void UpdateDataMemDisplay()
        {
            long iMaxAddress;
            int j, iPrintedLines;
            int x = 0;
            int iNBytes;
            long iAddr;
            byte uc;
            uint ui32PicData;
            UInt16 u16RangeFlag;
            UInt16 u16RangeFlagOld = 0xffff;
            uint addr32;


            // The EEPROM size is capped at 128 KiB, 131072 bytes. A size of 0 or less returns
            // before the update flag is cleared, so the flag stays set.
            iMaxAddress = ex.PIC_DeviceInfo.lDataEEPROMSizeInByte;

            if (iMaxAddress > 128 * 1024) /* PIC18F2X39/4X39 completely uploaded */
            {
                iMaxAddress = 128 * 1024;
            }
            if (iMaxAddress <= 0)
            {
                return;
            }

            ex.m_update_data_mem_display = false;
            iNBytes = Defines.PIC_HEX_WORDS_PER_HEX_DUMP;

            System.IO.BinaryWriter memStream = new System.IO.BinaryWriter(new System.IO.MemoryStream());

            try
            {
                // iAddr advances by iNBytes at the end of each row, so a 256-byte EEPROM at 8 per
                // row gives 32 rows.
                for (iAddr = 0, iPrintedLines = 0; iAddr < iMaxAddress; iPrintedLines++)
                {
                    // The hex and ASCII columns are filled only while the address is below the
                    // data buffer size and below the EEPROM size. Rows beyond that show only the address.
                    addr32 = pic_hex.PicBuf_ArrayIndexToTargetAddress(Defines.PIC_BUF_DATA, (UInt32)iAddr);

                    /* ------------------------ range flags stuff ------------------------ */

                    u16RangeFlag = 0;
                    for (j = 0; j < iNBytes && iAddr < iMaxAddress; j++)
                    {
                        if ((ex.PicBuf[Defines.PIC_BUF_DATA].pwFlags[(iAddr + j)] & Defines.PIC_BUFFER_FLAG_USED) > 0)
                        {
                            x++;
                            u16RangeFlag |= Defines.PIC_BUFFER_FLAG_USED;
                        }
                    }
                    if (u16RangeFlagOld != u16RangeFlag)
                    {
                        u16RangeFlagOld = u16RangeFlag;
                    }

                    /* ------------------------ data, hex-mode ------------------------ */

                    memStream.Write(Conversion.UIntToHex_chars(addr32, 3));
                    memStream.Write(' ');

                    for (j = 0; j < iNBytes && ((iAddr < Defines.PIC_BUF_DATA_SIZE) && (iAddr < ex.PIC_DeviceInfo.lDataEEPROMSizeInByte)); j++)
                    {
                        ui32PicData = (ex.PicBuf[Defines.PIC_BUF_DATA].pdwData[iAddr + j]);
                        u16RangeFlag = (ex.PicBuf[Defines.PIC_BUF_DATA].pwFlags[iAddr + j]);
                        if (u16RangeFlagOld != u16RangeFlag)
                        {
                            u16RangeFlagOld = u16RangeFlag;
                        }

                        // Only the low byte of each stored word is printed, with 1 as the
                        // UIntToHex_chars width argument.
                        memStream.Write(Conversion.UIntToHex_chars(ui32PicData & 0xFF, 1));
                        memStream.Write(' ');
                    }

                    /* ------------------------ data, ascii-mode ------------------------ */

                    memStream.Write(' ');


                    for (j = 0; j < iNBytes && ((iAddr < Defines.PIC_BUF_DATA_SIZE) && (iAddr < ex.PIC_DeviceInfo.lDataEEPROMSizeInByte)); j++)
                    {
                        // The cast keeps the low 8 bits, the same byte shown in the hex column.
                        uc = (byte)(ex.PicBuf[Defines.PIC_BUF_DATA].pdwData[iAddr + j]);


                        memStream.Write(Conversion.ByteToPrint_chars(uc));
                    }

                    memStream.Write('\n');
                    iAddr += iNBytes;
                }

                memStream.BaseStream.Position = 0;//Move to the front
                // Rewound as in UpdateCodeMemRange before loading.
                richTextData.LoadFile(memStream.BaseStream, RichTextBoxStreamType.PlainText);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Configuration locations 0..7 get their address label at
        /// grpSetting.Controls[INDEX_OF_LABEL_ADDRESS_MY + i] and their value at
        /// Controls[INDEX_OF_LABEL_CONFIG_MY + i]. The group box's control order must match this.
        /// </summary>
        public unsafe void UpdateIdAndConfMemDisplay()
        {
            int i, iGroupbox;
            string text;
            uint act_addr, ui32PicWord;
            Devices dev = new Devices(this.ex);


            m_Updating++;

            /* ---------------------------------------- CONF BITS ---------------------------------------- */

            i = 0;
            iGroupbox = 1;
            // Up to 64 configuration positions are tried. Positions are 2 apart on 16- and 24-bit
            // devices and 1 apart on others: with lConfMemBase 0x300000, i = 3 gives 0x300006 on a
            // 16-bit device and 0x300003 otherwise.
            for (; i < 64; i++)
            {
                if (ex.PIC_DeviceInfo.iBitsPerInstruction == 24)
                {
                    act_addr = (uint)(ex.PIC_DeviceInfo.lConfMemBase + 2 * i);
                }
                else if (ex.PIC_DeviceInfo.iBitsPerInstruction == 16)
                {
                    act_addr = (uint)(ex.PIC_DeviceInfo.lConfMemBase + 2 * i);
                }
                else
                {
                    act_addr = (uint)(ex.PIC_DeviceInfo.lConfMemBase + i);
                }
                // Invalid addresses are skipped and their labels keep their text; positions 8 and
                // up are checked but get no label.
                if (dev.PicDev_IsConfigMemLocationValid(act_addr))//Are there valid config bit physical addresses?
                {
                    text = act_addr.ToString();
                    if (i < 8)
                    {
                        grpSetting.Controls[Defines.INDEX_OF_LABEL_ADDRESS_MY + i].Text = Conversion.UIntToHex(act_addr, 3) + " :";
                    }
                    if (!dev.PicDev_IsConfigMemLocationValid(act_addr))
                    {
                        text = text + " *";
                    }
                    // The value label changes only when the buffer holds a word for the address;
                    // otherwise it keeps its previous text.
                    if (pic_hex.PicBuf_GetBufferWord(act_addr, &ui32PicWord) > 0)//The special buffer
                    {
                        text = ui32PicWord.ToString();
                        if (i < 8)
                        {
                            grpSetting.Controls[Defines.INDEX_OF_LABEL_CONFIG_MY + i].Text = Conversion.UIntToHex(ui32PicWord, 2);
                        }

                        iGroupbox++;
                    }
                }
            }

            /* ---------------------------------------- ID LOCATIONS ---------------------------------------- */

            if (ex.PIC_DeviceInfo.lIdMemBase > (ex.PIC_DeviceInfo.lConfMemBase + 64) || (ex.PIC_DeviceInfo.lIdMemBase < ex.PIC_DeviceInfo.lConfMemBase))
            {
                // ID locations are scanned only when the ID range starts outside the 64 positions
                // above the configuration base. The scan only counts loaded words into iGroupbox
                // and changes no control.
                for (i = 0; i < ex.PIC_DeviceInfo.lIdMemSize; i++)
                {
                    act_addr = (uint)(ex.PIC_DeviceInfo.lIdMemBase + i);
                    if (pic_hex.PicBuf_GetBufferWord(act_addr, &ui32PicWord) > 0)//The special buffer
                    {
                        iGroupbox++;
                    }
                }
            }

            // A missing device-ID word counts as 0, which never raises the conflict flag.
            if (pic_hex.PicBuf_GetBufferWord(ex.PIC_DeviceInfo.lDeviceIdAddr, &ui32PicWord) <= 0)
            {
                ui32PicWord = 0;
            }


            // Recomputed on every call: it becomes true when a device was detected and the file
            // holds a device-ID word other than 0x0000 and 0xFFFF, such as 0x0FA0.
            m_fPicDeviceConflict = false;//Default

            if (m_sz80DetectedPicDevName.Length > 0 &&//If there's a device id
                ui32PicWord != 0x0000 &&//Device ID conflicts with a word we've already read
                ui32PicWord != 0xFFFF)
            {
                m_fPicDeviceConflict = true;
            }

            // Clearing the display flag and m_Updating here marks the update as finished.
            ex.m_update_id_and_config_display = false;
            m_Updating--;
        }
    }
}
