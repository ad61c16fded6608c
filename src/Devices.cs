/*
 * Holds per-device programming parameters for PIC chips. PicDev_SelectDevice writes them into the
 * shared ex.PIC_DeviceInfo, and the other methods read those fields back, so it must run before
 * they are called. Its config memory size is worked out from the used-locations bitmap. The other
 * methods use the same data to give verify masks, the bit width of ID locations and whether a
 * config address is in use.
 */
using System;

namespace gUSB_Programmer
{
	internal class Devices
	{
		private ushort PicDev_wCfgBitInfoCount;
		private ushort PicDev_wCfgBitInfoIndex;
		private ushort PicDev_wCfgBitSettingCount;
		private ushort PicDev_wCfgBitSettingIndex;
		private ushort PicDev_wNrOfSettingsInField;
		private Extern ex;
		
		public Devices(Extern ex){
			this.ex = ex;
		}
		
		/// <summary>
		/// Fills PIC_DeviceInfo with the data-sheet parameters of the named device. The
		/// PIC18F4550 is the one device known; any other name leaves PIC_DeviceInfo as it was.
		/// </summary>
		public void PicDev_SelectDevice(string sz40DeviceName)
		{
			switch (sz40DeviceName)
			{
			case "PIC18F4550":
				ex.PIC_DeviceInfo.sz40DeviceName = sz40DeviceName;
				ex.PIC_DeviceInfo.iBitsPerInstruction = 16;
				ex.PIC_DeviceInfo.iCodeMemType = Defines.PIC_MT_FLASH;
				ex.PIC_DeviceInfo.lCodeMemSize = 0x4000;
				ex.PIC_DeviceInfo.lCodeMemWriteLatchSize = 32;
				ex.PIC_DeviceInfo.lCodeMemEraseLatchSize = 64;
				ex.PIC_DeviceInfo.lDataMemBase = 0xF00000;
				ex.PIC_DeviceInfo.lDataEEPROMSizeInByte = 256;
				ex.PIC_DeviceInfo.lConfMemBase = 0x300000;
				ex.PIC_DeviceInfo.dwConfMemUsedLocations0 = 0x7F;
				ex.PIC_DeviceInfo.lIdMemBase = 0x200000;
				ex.PIC_DeviceInfo.lIdMemSize = 8;
				ex.PIC_DeviceInfo.lDeviceIdAddr = 0x3FFFFE;
				ex.PIC_DeviceInfo.wEraseAlgo = 0x12;
				ex.PIC_DeviceInfo.wCodeProgAlgo = Defines.PIC_ALGO_PIC18F_OLD;
				ex.PIC_DeviceInfo.lAddressOscCal = -1;
				ex.PicDevInfo_i32ConfMemAddressFactor = 2;
				// This must follow the assignment of dwConfMemUsedLocations0, since the size is
				// derived from that bitmap; 0x7F gives 7.
				ex.PIC_DeviceInfo_iConfMemSize = PicDev_GetConfMemSize();
				break;
			}
		}

		/// <summary>
		/// Returns one more than the highest set bit among the bitmap's low 32 bits, so gaps below
		/// it still count: 0x81 gives 8, and 0 gives 0.
		/// </summary>
		public int PicDev_GetConfMemSize()
		{
			int iSize = 0;
			for (int i = 0; i <= 31; i++)
			{
				if (((ulong)ex.PIC_DeviceInfo.dwConfMemUsedLocations0 & (ulong)(1L << i)) != 0UL)
				{
					iSize = i + 1;
				}
			}
			return iSize;
		}
                
		public uint PicDev_GetVerifyMaskForAddress(uint dwTargetAddress)
		{
			// The config range is lConfMemBase up to, but not including, base plus size times the
			// address factor; for the PIC18F4550 that is 0x300000 to 0x30000E (7 × 2 = 14).
			if ((ulong)dwTargetAddress >= (ulong)this.ex.PIC_DeviceInfo.lConfMemBase && (ulong)dwTargetAddress < (ulong)this.ex.PIC_DeviceInfo.lConfMemBase + (ulong)this.ex.PIC_DeviceInfo_iConfMemSize * (ulong)this.ex.PicDevInfo_i32ConfMemAddressFactor)
			{
				if (dwTargetAddress == this.ex.PIC_DeviceInfo.lDeviceIdAddr)
				{
					return 0;
				}
				if (dwTargetAddress == this.ex.PIC_DeviceInfo.lConfWordAdr && this.ex.PIC_DeviceInfo.iBitsPerInstruction == 14)
				{
					return (uint)this.ex.PIC_DeviceInfo.wCfgmask_unknown | this.ex.PIC_DeviceInfo.wCfgmask_cpbits | this.ex.PIC_DeviceInfo.wCfgmask_pwrte | this.ex.PIC_DeviceInfo.wCfgmask_wdte | this.ex.PIC_DeviceInfo.wCfgmask_oscillator | this.ex.PIC_DeviceInfo.wCfgmask_cpd | this.ex.PIC_DeviceInfo.wCfgmask_lvp | this.ex.PIC_DeviceInfo.wCfgmask_boden | this.ex.PIC_DeviceInfo.wCfgmask_mclre | this.ex.PIC_DeviceInfo.wCfgmask_ddebug | this.ex.PIC_DeviceInfo.wCfgmask_wrcode | this.ex.PIC_DeviceInfo.wCfgmask_bandgap | this.ex.PIC_DeviceInfo.wCfgmask_ccpmx;
				}
				// 24-bit devices have fixed masks for the listed addresses; any other address in
				// the config range falls through to the width-based switch below.
				if (this.ex.PIC_DeviceInfo.iBitsPerInstruction == 24)
				{
					switch (dwTargetAddress)
					{
					case 0xF80000: return 0xC30F;
					case 0xF80002: return 0x803F;
					case 0xF80004: return 0x87B3;
					case 0xF80006: return 0;
					case 0xF80008: return 0;
					case 0xF8000A: return 0x3;
					case 0xF8000C: return 0xC002;
					}
				}
				switch (this.ex.PIC_DeviceInfo.iBitsPerInstruction)
				{
				case 12:
				case 14:
					return 0x3FFF;
				case 16:
					return 0xFFFF;
				case 24:
					return 0xFFFF;
				default:
					return 0xFFFF;
				}
			}
			// The data EEPROM range gets byte-wide masks; for the PIC18F4550 that is 0xF00000 up
			// to 0xF00100.
			if ((ulong)dwTargetAddress >= (ulong)this.ex.PIC_DeviceInfo.lDataMemBase && dwTargetAddress < this.ex.PIC_DeviceInfo.lDataMemBase + this.ex.PIC_DeviceInfo.lDataEEPROMSizeInByte)
			{
				return 0xFF;
			}
			// Addresses outside both ranges are masked to the instruction width, for example
			// 0xFFFF for 16 bits; unknown widths also get 0xFFFF.
			switch (this.ex.PIC_DeviceInfo.iBitsPerInstruction)
			{
			case 8:
				return 0xFF;
			case 12:
				return 0xFFF;
			case 14:
				return 0x3FFF;
			case 16:
				return 0xFFFF;
			case 24:
				return 0xFFFFFF;
			case 32:
				return uint.MaxValue;
			default:
				return 0xFFFF;
			}
		}
                
		/// <summary>
		/// Widths 16 and 24 give 16 bits; any other width of 14 or more gives 14, so 32 gives 14;
		/// anything below 14 gives 12.
		/// </summary>
		public int PicDev_GetNrOfBitsPerIdLocation()
		{
			int result = 12;
			if (this.ex.PIC_DeviceInfo.iBitsPerInstruction == 16 || this.ex.PIC_DeviceInfo.iBitsPerInstruction == 24)
			{
				result = 16;
			}
			else if (this.ex.PIC_DeviceInfo.iBitsPerInstruction >= 14)
			{
				result = 14;
			}
			return result;
		}
		
		public bool PicDev_IsConfigMemLocationValid(uint dwCfgMemAddress)
		{
			bool result = false;
			// The subtraction is done in long, so an address below lConfMemBase gives a negative
			// index, which both bitmap checks reject.
			long lIndex = dwCfgMemAddress - this.ex.PIC_DeviceInfo.lConfMemBase;
			
			if (this.ex.PIC_DeviceInfo.iBitsPerInstruction == 24 || this.ex.PIC_DeviceInfo.iBitsPerInstruction == 16)
			{
				// On 16- and 24-bit devices each config location spans two address units, so
				// 0x300005 maps to index 2.
				lIndex /= 2L;
			}
			if (lIndex >= 0L && lIndex <= 31L)
			{
				if (((int)this.ex.PIC_DeviceInfo.dwConfMemUsedLocations0 & (1 << (int)lIndex)) != 0)
				{
					result = true;
				}
			}
			else
			{
				// Indices 32 to 63 are checked in the second bitmap; anything beyond 63, or any
				// negative index, returns false.
				lIndex -= 32L;
				if (lIndex >= 0L && lIndex <= 31L && ((int)this.ex.PIC_DeviceInfo.dwConfMemUsedLocations2 & (1 << (int)lIndex)) != 0)
				{
					result = true;
				}
			}
			return result;
		}
	}
}
