namespace gUSB_Programmer {
    using System;
    using System.IO;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    
    /// <summary>
    /// Applies program-wide defaults to the shared Config held by the Extern it is given, so every
    /// other user of that Extern sees these values.
    /// </summary>
    internal class Config2 {
        private Extern ex;
        
        /// <summary>
        /// The program selection is ORed in bit by bit, so bits already set in iProgramWhat
        /// survive; only the three areas 1, 2 and 4 are added.
        /// </summary>
        public Config2(Extern ex) {
            this.ex = ex;
            //	This line tells the PIC programming driver what it is supposed to program
            ex.Config.iProgramWhat |= 1;
            //	(Program or Verify Flash?)
            ex.Config.iProgramWhat |= 2;
            //	(EEPROM area?)
            ex.Config.iProgramWhat |= 4;
            //	(Program or Verify Config Bits?)
            ex.Config.iUseCompleteChipErase = true;
            //	Exclusively use chip erase -- no row erase.
            ex.Config.iDisconnectAfterProg = true;
            //	Disconnect from PIC programmer after programming/verifying
            ex.Config.iVerifyAtDifferentVoltages = false;
            //	Verify at different supply voltages
            ex.Config.iDontCareForOsccal = false;
            //	Don't touch Osccal
            ex.Config.iDontCareForBGCalib = false;
            //	Don't touch bandgap calibration data
            ex.Config.iClearBufBeforeLoad = true;
            //	The PIC programming software has a memory buffer.  This variable was
            //	true --> ClearEntireEEvar before the PIC programming software loads a .hex
            //	otherwise -->	Don't clear it, future .hex file data over-writes past .hex data
            ex.Config.iNeedPowerBeforeRaisingMCLR = true;
            ex.Config.iVerboseMessages = false;
            //	Display progress messages that nobody cares about
        }
        
        //==============================================================================
        public void CFG_Init() {
            // Unlike the constructor, this leaves iProgramWhat and the erase, verify and message
            // flags untouched and only sets the device, file and interface timing defaults.
            ex.Config.pic_interface_type = 1;
            ex.Config.sz40DeviceName = "unknown";	//	Device name from MpasmWin
            ex.Config.dwUnknownCodeMemorySize = 4096;
            //	Device code memory size - Bytes
            ex.Config.dwUnknownDataMemorySize = 256;
            ex.Config.sz255HexFileName = "M:\\Flash.hex";	//	Hex filename
            ex.Config.sz80InterfaceSupportFile = "MyProg.ini";	//	ini file name
            ex.Config.sz255MplabDevDir = "";	//	Path to MPLAB device Dir
            ex.Config.iExtraRdDelay_us = 3;	//	Default read delay
            ex.Config.iExtraClkDelay_us = 2;	//	Default clock delay
            ex.Config.iSlowInterface = 0;
            ex.Config.iIdleSupplyVoltage = 1;	//	Visi interface defaults to Off
            // Cleared last, so the defaults written above do not count as a user change.
            ex.Config_changed = 0;	//	Anything Change? - No, not yet.
        }
        
        //=====================================================================================
        //	function is called on open, load or set to defaults.
        public void CFG_Load() {
            // Overwrites every field outright, including the flags the constructor merged, so
            // calling this discards earlier settings rather than adding to them.
            ex.Config.pic_interface_type = 1;
            //	Type of Interface
            ex.Config.sz80InterfaceSupportFile = ""; 
            ex.Config.iExtraRdDelay_us = 3;	
            ex.Config.iExtraClkDelay_us = 2;	
            ex.Config.iSlowInterface = 0;
            ex.Config.iIdleSupplyVoltage = 1;	
            //	Visi interface defaults to Off
            ex.Config.sz255HexFileName = "M:\\Flash.hex";	//	Hex filename
            // 7 is 1 | 2 | 4, the same three areas the constructor ORs in, but any other bits are
            // cleared here.
            ex.Config.iProgramWhat = 7;
            ex.Config.iUseCompleteChipErase = true;
            ex.Config.iDisconnectAfterProg = true;
            // Set to true here, while the constructor sets it to false, so the result depends on
            // which of the two ran last.
            ex.Config.iVerifyAtDifferentVoltages = true;
            ex.Config.iDontCareForOsccal = false;
            ex.Config.iDontCareForBGCalib = false;
            ex.Config.iClearBufBeforeLoad = true;
            ex.Config.iNeedPowerBeforeRaisingMCLR = true;
            ex.Config.iVerboseMessages = false;
            ex.Config.sz255MplabDevDir = "";	//	MPLAB sub-directory
            ex.Config.sz40DeviceName = "PIC18F4550";	//	Device name
            ex.Config.iUnknownDevHasFlashMemory = 0;	//	Flash memory?
            ex.Config.dwUnknownCodeMemorySize = 4096;	//	Code memory
            ex.Config.dwUnknownDataMemorySize = 256;	//	Data memory
            // Cleared last, so the loaded defaults are not reported as a change.
            ex.Config_changed = 0;	//	Anything Change? - No, good
        }
    }
}
