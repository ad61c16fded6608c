using System;
using System.Windows.Forms;		// For GUI functions
using System.Threading;			// For sleep() function

namespace gUSB_Programmer
{
    class PIC18_PRG2
    {
		private uint dwChipFamily = Defines.PIC18_FAMILY_458;
		private uint PIC18F_dwWriteBufferSize_words = 0x4;
		private uint PIC18F_dwEraseBufferSize_words = 0x20;
        private uint dwStartOfOperation;
		private bool PIC18F_fUseOldBulkEraseCommands = false;
		private ToolStripProgressBar progressBar;
		private GTP_USB usbapi = new GTP_USB();
		// ------------------------------------------------
		// Constructor
		// ------------------------------------------------
		public PIC18_PRG2(ToolStripProgressBar progressBar)
		{
			this.progressBar = progressBar;
		}

		/// <summary>
		/// Sizes are counted in words; a write size of 0 selects the per-family default chunk size.
		/// </summary>
		public void PIC18F_SetDeviceFamily(uint dwFamily, uint dwWriteBufSize_wd, uint dwEraseBufSize_wd)
		{
			dwChipFamily = dwFamily;
			PIC18F_dwWriteBufferSize_words = dwWriteBufSize_wd;
			PIC18F_dwEraseBufferSize_words = dwEraseBufSize_wd;
		}
		// ------------------------------------------------
		// Those functions are deprecated
		// ------------------------------------------------
		// All bulk erase functions return false, cause they are deprecated
		// and an external HV programmer is needed!
		public bool PIC18F_EraseChip()
		{
			// Only the four PIC18_FAMILY_* families are dispatched, and every path returns false.
			switch (dwChipFamily)
			{
				case Defines.PIC18_FAMILY_458:
					return PIC18F_EraseChip_458();
				case Defines.PIC18_FAMILY_4580:
				case Defines.PIC18_FAMILY_4550:
				case Defines.PIC18_FAMILY_4680:
					return PIC18F_EraseChip_4550();
				default:
					return false;
			}
		}

        private bool PIC18F_EraseChip_458()
        {
            return false;
        }

        private bool PIC18F_EraseChip_4550()
        {		
			return false;
        }

		// ---------------------------------------------------
		// External functions
		// ---------------------------------------------------
		public bool PIC18F_ReadCodeMemory(uint dwAddress, uint[] pdwDestBuffer, uint dwNumberOfCodeWords)
		{
			bool fReadRet = true;
			
			PIC18F_SetTablePointer(dwAddress);
			for (uint i = 0; i < dwNumberOfCodeWords; i++)
			{
				byte LSB, MSB;
                // Two table reads with post-increment give the low byte, then the high byte; the
                // buffer must hold at least dwNumberOfCodeWords entries.
                if (!usbapi.ReadICSPByte(Defines.PIC18F_TABLE_READ_POST_INCREMENT, out LSB) ||
                    !usbapi.ReadICSPByte(Defines.PIC18F_TABLE_READ_POST_INCREMENT, out MSB))
                {
                    return false;
                }
                pdwDestBuffer[i] = ((uint)MSB << 8) | (LSB);
			}
			
			return fReadRet;
		}

		public unsafe bool PIC18F_ReadDataMemory(uint dwAddress, uint* pdwDestBuffer, uint dwNumberOfBytes)
		{
			bool fReadRet = true;
         
            for (uint i = 0; i < dwNumberOfBytes; i++)
            {
            }
            return fReadRet;
		}

		public unsafe bool PIC18F_WriteCodeMemory(uint dwAddress, uint* pdwSourceData, uint dwNumberOfCodeWords)
		{
			uint size_max_per_transfer = 0x10;	// Default value. Same for PIC18F2550
			bool fRet = true;

			// A non-zero write buffer size wins over the family table; the constructor default of
			// 4 means the table is used only after the family is set with a zero size.
			if (PIC18F_dwWriteBufferSize_words > 0)
			{
				// If the user defined a custom value (value != 0)
				// we use this value to break up the flash data into chunks
				size_max_per_transfer = PIC18F_dwWriteBufferSize_words;
			}
			else
			{
				// If no user specified write buffer exists then use the preset values
				switch (dwChipFamily)
				{
					case Defines.PIC18_FAMILY_458:
						size_max_per_transfer = 4;
						break;
					case Defines.PIC18_FAMILY_4580:
                        size_max_per_transfer = 4;
                        break;
					case Defines.PIC18_FAMILY_4550:
						size_max_per_transfer = 16;
						break;
					case Defines.PIC18_FAMILY_4680:
						size_max_per_transfer = 32;
						break;
					default:
						// An unknown family with no buffer size fails before anything is sent.
						return false;
				}
			}

			uint dwRestCount = dwNumberOfCodeWords;
			uint iter = 0;			

			// The do-while runs at least once, so a count of zero still sets the table pointer and
			// then, because the chunk size is zero, sends nothing.
			do
			{
                // Each code word spans two bytes, so the table pointer advances by iter*2; a
                // second chunk of 4 words after base 0x1000 starts at 0x1008.
                PIC18F_SetTablePointer(dwAddress + (iter << 1));

				uint dwDataAmountPerTransfer = dwRestCount;
				if (dwDataAmountPerTransfer > size_max_per_transfer)
					dwDataAmountPerTransfer = size_max_per_transfer;

				for (uint i = 0; i < dwDataAmountPerTransfer; i++)
				{
	                // Only the low 16 bits of each source value are sent.
	                ushort wData = (ushort)(pdwSourceData[iter + i]);

					ushort w4BitControlCode;
					// The last word of each chunk is sent with Table Write Start Programming and the
					// rest with Table Write Post-Increment by 2, so the final word of every chunk
					// starts the write.
					if (i == dwDataAmountPerTransfer - 1)
						w4BitControlCode = Defines.PIC18F_TABLE_WRITE_START_PROGRAMMING;
					else
						w4BitControlCode = Defines.PIC18F_TABLE_WRITE_POST_INC_BY_2;

					PIC18F_SendProgrammingCommandWithPayload(w4BitControlCode, wData);
				}

				dwRestCount -= dwDataAmountPerTransfer;
				iter += dwDataAmountPerTransfer;
			} while (dwRestCount > 0);
				
			return fRet;
		}

		public unsafe bool PIC18F_WriteDataMemory(uint dwAddress, uint* pdwDestBuffer, uint dwNumberOfBytes)
		{
			uint wData;
			bool fRet = true;
			uint i;
			
			for (i = 0; i < dwNumberOfBytes; i++)
			{
				// Only the low byte of each source value is used.
				wData = pdwDestBuffer[i] & 0xFF;

				byte busy = 0;
				int c = 0;
				do
				{
					c++;
				} while (((busy & 0x02) == 0x02) && (c < 100));
			}
			return fRet;
		}

        // ---------------------------------------------------
        // Utility functions
        // ---------------------------------------------------
		/// <summary>
		/// Loads TBLPTRU, TBLPTRH and TBLPTRL with core instructions: MOVLW with each byte, then
		/// MOVWF to the register.
		/// </summary>
		public void PIC18F_SetTablePointer(uint dwTablePointer)
		{
			PIC18F_SendProgrammingCommandWithPayload(Defines.PIC18F_CORE_INSTRUCTION, (UInt16)(0x0E00 | ((dwTablePointer >> 16) & 0x3F)));	// MOVLW Addr[21:16]
			PIC18F_SendProgrammingCommandWithPayload(Defines.PIC18F_CORE_INSTRUCTION, 0x6EF8);	// MOVWF TBLPTRU
			PIC18F_SendProgrammingCommandWithPayload(Defines.PIC18F_CORE_INSTRUCTION, (UInt16)(0x0E00 | ((dwTablePointer >> 8) & 0xFF)));	// MOVLW Addr[15:8]
			PIC18F_SendProgrammingCommandWithPayload(Defines.PIC18F_CORE_INSTRUCTION, 0x6EF7);	// MOVWF TBLPTRH
			PIC18F_SendProgrammingCommandWithPayload(Defines.PIC18F_CORE_INSTRUCTION, (UInt16)(0x0E00 | (dwTablePointer & 0xFF)));	// MOVLW Addr[7:0]
			PIC18F_SendProgrammingCommandWithPayload(Defines.PIC18F_CORE_INSTRUCTION, 0x6EF6);	// MOVWF TBLPTRL
		}

        public void PIC18F_SendProgrammingCommandWithPayload(UInt16 w4BitControlCode, UInt16 wPayload)
        {
            usbapi.SendICSPCommand((byte)w4BitControlCode, wPayload);
        }
	}	
}
