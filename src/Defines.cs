/*
 * Gathers the shared constants for a PIC programmer. These are bit masks for erase, program,
 * buffer-state, action and caller flags, plus sequential codes for programming algorithms,
 * interface types, port access modes and power-up order. It also holds step values for several
 * small state machines: batch programming, hex file loading and firmware updates. The class holds
 * no state and no methods, so each value only gains meaning where other code compares or combines
 * it. Masks are built from single shifted bits and can be ORed together, while plain codes are
 * meant to be compared one value at a time.
 */
using System;

namespace gUSB_Programmer {
    /// <summary>
    /// Every member is const, so C# copies each value into the code that references it. After
    /// changing a value, all referencing code must be rebuilt for the change to take effect.
    /// </summary>
    class Defines {

        /// <summary>
        /// Both strings hold the same text "Ok", so comparing a reply with either constant gives
        /// the same result and cannot tell the two cases apart.
        /// </summary>
        public const string AVAILABLE_UPDATE = "Ok";
        public const string HARDWARE_OK      = "Ok";

        public const int INDEX_OF_LABEL_ADDRESS_MY = 3;
        public const int INDEX_OF_LABEL_CONFIG_MY  = 11;

        #region PIC Defines
        /// <summary>
        /// Erase targets each take one of bits 0 to 2, so any subset can be ORed into one byte, and
        /// PIC_ERASE_ALL works out to 1 | 2 | 4 = 7.
        /// </summary>
        public const byte PIC_ERASE_CODE      = (1 << 0);
        public const byte PIC_ERASE_DATA      = (1 << 1);
        public const byte PIC_ERASE_CONFIG    = (1 << 2);
        /// <summary>
        /// PIC_ERASE_ALL covers only bits 0 to 2. The calibration flag below sits at bit 7, outside
        /// that mask, so it has to be ORed in separately: 7 | 0x80 gives 0x87.
        /// </summary>
        public const byte PIC_ERASE_ALL       = (PIC_ERASE_CODE | PIC_ERASE_DATA | PIC_ERASE_CONFIG);
        // extra flag for saving calibration parameters
        public const byte PIC_SAVE_CALIBRATION = (1 << 7);
         
        /// <summary>
        /// Algorithm codes are selectors compared one at a time, not bit flags. They run from 0
        /// (unknown) to 23 with no gaps, so a new algorithm would take 24 to keep the sequence
        /// unbroken.
        /// </summary>
        public const byte PIC_ALGO_UNKNOWN            = 0;
        public const byte PIC_ALGO_16FXX              = 1;
        public const byte PIC_ALGO_12FXX              = 2;
        public const byte PIC_ALGO_16F81X             = 3;
        public const byte PIC_ALGO_16F87X             = 4;
        public const byte PIC_ALGO_16F87XA            = 5;
        public const byte PIC_ALGO_16CXX              = 6;
        public const byte PIC_ALGO_ERASE_16F62XA      = 7;
        public const byte PIC_ALGO_ERASE_16F81X       = 8;
        public const byte PIC_ALGO_ERASE_16F87X       = 9;
        public const byte PIC_ALGO_ERASE_16F87XA      = 10;
        public const byte PIC_ALGO_DATA_EEPROM_16XXX  = 11;
        public const byte PIC_ALGO_CONFIG_MEM_16XXX   = 12;
        public const byte PIC_ALGO_CONFIG_MEM_16F81X  = 13;
        public const byte PIC_ALGO_CONFIG_MEM_16F87XA = 14;
        public const byte PIC_ALGO_16F630             = 15;
        // 16F7x7 PIC18FPIC:BUS=2
        public const byte PIC_ALGO_16F7X7             = 16;
        // 30F5011
        public const byte PIC_ALGO_dsPIC30F           = 17;
        // 18F458
        public const byte PIC_ALGO_PIC18F             = 18;
        // 18F4550 PIC18FPIC:BUS=3
        public const byte PIC_ALGO_PIC18F_OLD         = 19;
        public const byte PIC_ALGO_PIC10F             = 20;
        // 16F877, 16F818, 10F204
        public const byte PIC_ALGO_PIC16F7X           = 21;
        public const byte PIC_ALGO_PIC16F716          = 22;
        public const byte PIC_ALGO_ERASE_12F6XX       = 23;

        /// <summary>
        /// The PIC18 family codes are 10, 20, 21 and 22, not consecutive, so they cannot serve
        /// directly as indexes into a short zero-based table.
        /// </summary>
        public const byte PIC18_FAMILY_458  = 10;
        public const byte PIC18_FAMILY_4580 = 20;
        public const byte PIC18_FAMILY_4550 = 21;
        public const byte PIC18_FAMILY_4680 = 22;

        // 18F* core instruction 
        public const byte PIC18F_CORE_INSTRUCTION = 0b0000;
        // Shift out TABLAT register
        public const byte PIC18F_SHIFT_OUT_TABLAT_REGISTER = 0b0010;
        // Table Read Post-Increment
        public const byte PIC18F_TABLE_READ_POST_INCREMENT = 0b1001; 
        // 1100 0000  Table Write
        public const byte PIC18F_TABLE_WRITE = 0b1100;
        // 1101 0000  Table Write Post-Increment by 2
        public const byte PIC18F_TABLE_WRITE_POST_INC_BY_2 = 0b1101;
        // 1111  Table Write Start Programming 
        public const byte PIC18F_TABLE_WRITE_START_PROGRAMMING = 0b1111;

        /// <summary>
        /// Interface types run from 0 to 12. PIC_INTF_TYPE_MAX is 13, one past the last real type,
        /// so it fits as a count or as an exclusive upper bound when checking a stored type.
        /// </summary>
        public const byte PIC_INTF_TYPE_UNKNOWN            = 0;
        public const byte PIC_INTF_TYPE_COM84              = 1;
        public const byte PIC_INTF_TYPE_PIP84_V1           = 2;
        public const byte PIC_INTF_TYPE_PIP84_V2           = 3;
        public const byte PIC_INTF_TYPE_LKM_FLASHPR_V1     = 4;
        public const byte PIC_INTF_TYPE_TAIT_7406_4066     = 5;
        public const byte PIC_INTF_TYPE_TAIT_7407_4066     = 6;
        public const byte PIC_INTF_TYPE_TAIT_7406_PNP      = 7;
        public const byte PIC_INTF_TYPE_TAIT_7407_PNP      = 8;
        public const byte PIC_INTF_TYPE_LPT_AN589          = 9;
        public const byte PIC_INTF_TYPE_CUSTOM_LPT         = 10;
        public const byte PIC_INTF_TYPE_CUSTOM_COM         = 11;
        public const byte PIC_INTF_TYPE_JDM2               = 12;
        public const byte PIC_INTF_TYPE_MAX                = 13;

         // this is valid for firmware version >= 1.0.0.18
        public const int PIC_HW_COM_ADDR_MIN = 0x200;
        /// <summary>
        /// Together with PIC_HW_COM_ADDR_MIN, this bounds the port address range 0x200 to 0x3F8,
        /// that is 512 to 1016.
        /// </summary>
        public const int PIC_HW_COM_ADDR_MAX = 0x3F8;
        #endregion

        #region Settings
        /// <summary>
        /// Holds a bare file name with no folder part.
        /// </summary>
        public const string CFG_INI_FILE_NAME = "settings.ini";

        /// <summary>
        /// Program flags reuse the erase bit values, so one mask describes both kinds of operation.
        /// For example, PIC_PROGRAM_CODE | PIC_PROGRAM_DATA = 3, the same as PIC_ERASE_CODE |
        /// PIC_ERASE_DATA.
        /// </summary>
        public const byte PIC_PROGRAM_CODE   = PIC_ERASE_CODE;
        public const byte PIC_PROGRAM_DATA   = PIC_ERASE_DATA;
        public const byte PIC_PROGRAM_CONFIG = PIC_ERASE_CONFIG;
        public const byte PIC_PROGRAM_ALL = PIC_ERASE_ALL;

        /// <summary>
        /// Port access modes 0 to 3 are mutually exclusive codes, not bits, so they are not meant
        /// to be combined.
        /// </summary>
        public const byte CFG_PORTACCESS_SMPORT        = 0;
        public const byte CFG_PORTACCESS_PORTTALK      = 1;
        public const byte CFG_PORTACCESS_ALREADY_GRANTED = 2;
        public const byte CFG_PORTACCESS_USE_API_ONLY  = 3;

        /// <summary>
        /// Power-up order codes: 0 and 1 name the two sequences, and 2 marks an unknown order, so
        /// any value above 1 selects neither sequence.
        /// </summary>
        public const byte PROGMODE_VPP_THEN_VDD = 0; 
        public const byte PROGMODE_VDD_THEN_VPP = 1; 
        public const byte PROGMODE_VPP_VDD_UNKNOWN = 2;
        #endregion

        #region Buffer mgmt
        /// <summary>
        /// Buffer ids 0 to 5 are consecutive, so they can index an array of PIC_BUFFERS entries.
        /// </summary>
        public const byte PIC_BUF_CODE       = 0x00;
        /// <summary>
        /// 0x10000 is 65536, exactly the number of 16-bit addresses 0 to 0xFFFF. It is a uint
        /// because 65536 is one more than a ushort can hold.
        /// </summary>
        public const uint PIC_BUF_CODE_SIZE  = 0x10000; // PIC16F887 11700 words, some PICs have more (many more)
        // 16F887 - 128, 16F877 - 256, 18F452 - 768, 1k, 4k - currently used for 18F4580, 16C62 - 128, 18C242 max. - 256, CAN? - 1k
        public const byte PIC_BUF_DATA          = 0x01;
        /// <summary>
        /// The remaining sizes are 0x1000 = 4096 for data, 0x40 = 64 for config, 0x400 = 1024 for
        /// exec, and 8 each for ID locations and device ID.
        /// </summary>
        public const ushort PIC_BUF_DATA_SIZE   = 0x1000;
        // used for configuration words = PIC16F887 has 26 words, 16F877 - 9 words, 86 - 8 words
        public const byte PIC_BUF_CONFIG        = 0x02;
        public const ushort PIC_BUF_CONFIG_SIZE = 0x40;
        // PIC10F stores reset vector in extra memory
        public const byte PIC_BUF_EXEC          = 0x03;
        public const ushort PIC_BUF_EXEC_SIZE   = 0x400;
        // User ID & customer ID (16F690 ...)
        public const byte PIC_BUF_ID_LOCATIONS  = 0x04;
        public const ushort PIC_BUF_ID_MEM_SIZE = 0x8;
        // for PIC18F silicon and other rev. (sometimes different ID for old and new revisions)
        public const byte PIC_BUF_DEVICE_ID     = 0x05;
        public const ushort PIC_BUF_DEV_ID_SIZE = 0x8;

        /// <summary>
        /// Unused means no bits set. The other flags are separate bits 0 to 4 that can stack: a
        /// used buffer that failed verification is 1 | 4 = 5.
        /// </summary>
        public const byte PIC_BUFFER_FLAG_UNUSED = 0x00;
        public const byte PIC_BUFFER_FLAG_USED   = (1 << 0);
        public const byte PIC_BUFFER_FLAG_PRG_ERROR = (1 << 1);
        public const byte PIC_BUFFER_FLAG_VFY_ERROR = (1 << 2);
        public const byte PIC_BUFFER_FLAG_DEAD      = (1 << 3);
        public const byte PIC_BUFFER_FLAG_SPECIAL   = (1 << 4);

        /// <summary>
        /// Derived from the last buffer id: 5 + 1 = 6 buffers. A buffer id added after
        /// PIC_BUF_DEVICE_ID needs this expression moved to the new last id, or arrays sized by it
        /// will be one short.
        /// </summary>
        public const byte PIC_BUFFERS =  (PIC_BUF_DEVICE_ID + 1);
        #endregion

        #region Hex file handling
        public const byte PIC_HEX_WORDS_PER_HEX_DUMP = 8;
        #endregion

        #region Tasks
        #region PIC programming
        /// <summary>
        /// Batch states jump from 0x04 to 0x09, so values 5 to 8 name no state.
        /// </summary>
        public const byte BATCH_PROG_OFF            = 0x00;
        public const byte BATCH_PROG_PREP_START     = 0x01;
        public const byte BATCH_PROG_WAIT_START     = 0x02;
        public const byte BATCH_PROG_WAIT_START2    = 0x03;
        public const byte BATCH_PROG_STARTED        = 0x04;
        public const byte BATCH_PROG_TERMINATE      = 0x09;

        /// <summary>
        /// This set repeats the values above exactly, so a state from either set compares equal to
        /// the same-named state in the other.
        /// </summary>
        public const byte BATCH_PROG_OFF_MY            = 0x00;
        public const byte BATCH_PROG_PREP_START_MY     = 0x01;
        public const byte BATCH_PROG_WAIT_START_MY     = 0x02;
        public const byte BATCH_PROG_WAIT_START2_MY    = 0x03;
        public const byte BATCH_PROG_STARTED_MY        = 0x04;
        public const byte BATCH_PROG_TERMINATE_MY      = 0x09;

        #endregion
        #region Hex file loading
        /// <summary>
        /// Hex loading steps are numbered 1 to 4 from start to terminate, with 0 meaning the task
        /// is off.
        /// </summary>
        public const byte TASK_LOAD_HEX_FILE_OFF        = 0x00;
        public const byte TASK_LOAD_HEX_FILE_START      = 0x01;
        public const byte TASK_LOAD_HEX_FILE_READ       = 0x02;
        public const byte TASK_LOAD_HEX_FILE_UPDATE     = 0x03;
        public const byte TASK_LOAD_HEX_FILE_TERMINATE  = 0x04;
        #endregion
        #region Firmware Update of 4i1
        /// <summary>
        /// The 4i1 update adds ENTER_BOOTLOADER, DELAY and CHECK_GTP as codes 4, 5 and 6, after
        /// TERMINATE at 3, so the numeric order does not match the step names' order.
        /// </summary>
        public const byte TASK_UPDATE_FIRMWARE_4I1_UND_OFF        = 0x00;
        public const byte TASK_UPDATE_FIRMWARE_4I1_UND_START      = 0x01;
        public const byte TASK_UPDATE_FIRMWARE_4I1_UND_GO         = 0x02;
        public const byte TASK_UPDATE_FIRMWARE_4I1_UND_TERMINATE  = 0x03;
        public const byte TASK_UPDATE_FIRMWARE_4I1_UND_ENTER_BOOTLOADER  = 0x04;
        public const byte TASK_UPDATE_FIRMWARE_4I1_UND_DELAY             = 0x05;
        /// <summary>
        /// DELAY_MAX is a limit, not a state. At 200 it stays clear of the state codes 0 to 6, and
        /// as a byte it cannot exceed 255.
        /// </summary>
        public const byte TASK_UPDATE_FIRMWARE_4I1_UND_DELAY_MAX         = 200;
        public const byte TASK_UPDATE_FIRMWARE_4I1_UND_CHECK_GTP         = 0x06;
        #endregion
        #region Firmware Update of 3i1 MVI 
        /// <summary>
        /// Each firmware update task reuses codes 0 to 3. A state byte therefore only means
        /// something once it is known which update task it belongs to.
        /// </summary>
        public const byte TASK_UPDATE_FIRMWARE_3I1_MVI_OFF        = 0x00;
        public const byte TASK_UPDATE_FIRMWARE_3I1_MVI_START      = 0x01;
        public const byte TASK_UPDATE_FIRMWARE_3I1_MVI_GO         = 0x02;
        public const byte TASK_UPDATE_FIRMWARE_3I1_MVI_TERMINATE  = 0x03;
        #endregion
        #region Firmware Update of 3i1 VIS 
        public const byte TASK_UPDATE_FIRMWARE_3I1_VIS_OFF        = 0x00;
        public const byte TASK_UPDATE_FIRMWARE_3I1_VIS_START      = 0x01;
        public const byte TASK_UPDATE_FIRMWARE_3I1_VIS_GO         = 0x02;
        public const byte TASK_UPDATE_FIRMWARE_3I1_VIS_TERMINATE  = 0x03;
        #endregion
        #region Firmware Update of 2i1 PRO 
        public const byte TASK_UPDATE_FIRMWARE_2I1_PRO_OFF        = 0x00;
        public const byte TASK_UPDATE_FIRMWARE_2I1_PRO_START      = 0x01;
        public const byte TASK_UPDATE_FIRMWARE_2I1_PRO_GO         = 0x02;
        public const byte TASK_UPDATE_FIRMWARE_2I1_PRO_TERMINATE  = 0x03;
        #endregion
        #region Firmware Update of PIC PROGRAMMER PRO (3)
        public const byte TASK_UPDATE_FIRMWARE_PIC_PRO_OFF        = 0x00;
        public const byte TASK_UPDATE_FIRMWARE_PIC_PRO_START      = 0x01;
        public const byte TASK_UPDATE_FIRMWARE_PIC_PRO_GO         = 0x02;
        public const byte TASK_UPDATE_FIRMWARE_PIC_PRO_TERMINATE  = 0x03;
        #endregion
        #region Firmware Update of PIC BASIC PRO
        public const byte TASK_UPDATE_FIRMWARE_PIC_BAS_OFF        = 0x00;
        public const byte TASK_UPDATE_FIRMWARE_PIC_BAS_START      = 0x01;
        public const byte TASK_UPDATE_FIRMWARE_PIC_BAS_GO         = 0x02;
        public const byte TASK_UPDATE_FIRMWARE_PIC_BAS_TERMINATE  = 0x03;
        #endregion
        #region Firmware Update of AVR BASIC PRO
        public const byte TASK_UPDATE_FIRMWARE_AVR_BAS_OFF        = 0x00;
        public const byte TASK_UPDATE_FIRMWARE_AVR_BAS_START      = 0x01;
        public const byte TASK_UPDATE_FIRMWARE_AVR_BAS_GO         = 0x02;
        public const byte TASK_UPDATE_FIRMWARE_AVR_BAS_TERMINATE  = 0x03;
        #endregion
        #region Firmware Update of PIC PROGRAMMER PRO 3
        public const byte TASK_UPDATE_FIRMWARE_PIC_PRO_3_OFF        = 0x00;
        public const byte TASK_UPDATE_FIRMWARE_PIC_PRO_3_START      = 0x01;
        public const byte TASK_UPDATE_FIRMWARE_PIC_PRO_3_GO         = 0x02;
        public const byte TASK_UPDATE_FIRMWARE_PIC_PRO_3_TERMINATE  = 0x03;
        #endregion

        /// <summary>
        /// Firmware image selectors 0 to 5 are single exclusive choices, not flags.
        /// </summary>
        public const byte UPDATE_FIRMWARE_BOOT_PRI         = 0x00; // primary bootloader rev. ?
        public const byte UPDATE_FIRMWARE_BOOT_SEC         = 0x01; // secondary bootloader rev. M
        public const byte UPDATE_FIRMWARE_BODY_PIC         = 0x02; // PIC body
        public const byte UPDATE_FIRMWARE_BODY_AVR         = 0x03; // AVR body
        public const byte UPDATE_FIRMWARE_BODY_PIC32MX     = 0x04; // PIC32MX body
        public const byte UPDATE_FIRMWARE_BODY_PICKIT2     = 0x05; // PICkit2 body
        #endregion

        /// <summary>
        /// Memory type is a plain two-way code: 0 for EPROM, 1 for flash.
        /// </summary>
        public const byte PIC_MT_EPROM                   = 0x00;
        public const byte PIC_MT_FLASH                   = 0x01;

        /// <summary>
        /// Display mode is a two-way code, where 0 limits the view to used locations.
        /// </summary>
        public const byte UCM_SHOW_USED_LOCATIONS_ONLY   = 0x00;
        public const byte UCM_SHOW_ALL_LOCATIONS         = 0x01;

        /// <summary>
        /// Actions are bit flags that can be requested together: erase, write and verify give 8 |
        /// 16 | 4 = 28, and 0 requests nothing.
        /// </summary>
        public const byte PIC_ACTION_NONE                = 0x00;
        public const byte PIC_ACTION_READ                = (1 << 0);
        public const byte PIC_ACTION_BLANK_CHECK         = (1 << 1);
        public const byte PIC_ACTION_VERIFY              = (1 << 2);
        public const byte PIC_ACTION_ERASE               = (1 << 3);
        public const byte PIC_ACTION_WRITE               = (1 << 4);
 
        #region Main window defines
        // these defines are used in batch mode mostly
        public const byte MP_USAGE_NOTHING               = 0x00;
        /// <summary>
        /// Usage codes 0 to 5 are sequential and exclusive, so only one applies at a time.
        /// </summary>
        public const byte MP_USAGE_BUSY                  = 0x01;
        public const byte MP_USAGE_INFO                  = 0x02;
        public const byte MP_USAGE_WARNING               = 0x03;
        public const byte MP_USAGE_ERROR                 = 0x04;
        public const byte MP_USAGE_COMMAND_TIMER         = 0x05;

        /// <summary>
        /// Caller flags use bits 0 to 2 and bit 7, leaving bits 3 to 6 free. A main-window caller
        /// that also saves configuration is 1 | 128 = 129.
        /// </summary>
        public const byte APPL_CALLER_UNKNOWN            = 0x00;
        public const byte APPL_CALLER_MAIN               = (1 << 0);
        public const byte APPL_CALLER_PIC_PRG            = (1 << 1);
        public const byte APPL_CALLER_PIC_HEX            = (1 << 2);
        public const byte APPL_CALLER_SAVE_CFG           = (1 << 7);
        #endregion

    }

}
