using System;
using System.Runtime.InteropServices;

namespace gUSB_Programmer
{
    /// <summary>
    /// The hex buffers of the shared Extern: allocates, clears and fills them, and maps target
    /// addresses to buffer elements through the offsets and factors PIC_PRG_SetDeviceType sets.
    /// </summary>
    unsafe class PIC_HEX2
    {
        private Extern ex;

        public PIC_HEX2(Extern ex)
        {
            this.ex = ex;
        }

        /// <summary>
        /// Allocates the buffers in the order of the PIC_BUF_* indices. Their content is undefined
        /// until PIC_HEX_ClearBuffers.
        /// </summary>
        public void PIC_HEX_Init()
        {
            uint[] dwSizes = { Defines.PIC_BUF_CODE_SIZE, Defines.PIC_BUF_DATA_SIZE, Defines.PIC_BUF_CONFIG_SIZE,
                               Defines.PIC_BUF_EXEC_SIZE, Defines.PIC_BUF_ID_MEM_SIZE, Defines.PIC_BUF_DEV_ID_SIZE };

            for (int i = 0; i < Defines.PIC_BUFFERS; i++)
            {
                ex.PicBuf[i].dwMaxSize = dwSizes[i];
                ex.PicBuf[i].pdwData = (uint*)Marshal.AllocHGlobal((int)dwSizes[i] * sizeof(uint));
                ex.PicBuf[i].pwFlags = (ushort*)Marshal.AllocHGlobal((int)dwSizes[i] * sizeof(ushort));
            }
        }

        /// <summary>
        /// A blank element has every bit of its width set, e.g. 0xFFFF for 16 bits and 0xFF for 8.
        /// </summary>
        public void PIC_HEX_ClearBuffers()
        {
            for (int i = 0; i < Defines.PIC_BUFFERS; i++)
            {
                uint dwBlank = (uint)((1UL << ex.PicBuf[i].iBitsPerElement) - 1);

                for (uint n = 0; n < ex.PicBuf[i].dwMaxSize; n++)
                {
                    ex.PicBuf[i].pdwData[n] = dwBlank;
                    ex.PicBuf[i].pwFlags[n] = Defines.PIC_BUFFER_FLAG_UNUSED;
                }
                ex.PicBuf[i].i32LastUsedArrayIndex = -1;
            }
        }

        /// <summary>
        /// Returns 0 on success, otherwise the number of the first bad line.
        /// </summary>
        public long PIC_HEX_LoadFile(string fn)
        {
            if (ex.Config.iClearBufBeforeLoad)
            {
                PIC_HEX_ClearBuffers();
            }
            LoadHex2 loader = new LoadHex2(this.ex);
            return loader.LoadHexFile(fn, "");
        }

        /// <summary>
        /// Stores one byte of the hex file. In an element wider than 8 bits the low bit of the
        /// address picks the byte, low byte first. A byte outside every buffer is dropped.
        /// </summary>
        public void PIC_HEX_EnterByteInBuffer(uint dwLineNumber, uint dwTargetAddress, byte bData)
        {
            int iBuf;
            uint dwIndex;
            int iShift = 0;

            if (!PicBuf_TargetAddressToArrayIndex(dwTargetAddress, out iBuf, out dwIndex))
            {
                return;
            }
            if (ex.PicBuf[iBuf].iBitsPerElement > 8)
            {
                iShift = (int)(dwTargetAddress & 1) * 8;
            }
            ex.PicBuf[iBuf].pdwData[dwIndex] = (ex.PicBuf[iBuf].pdwData[dwIndex] & ~(0xFFu << iShift)) | ((uint)bData << iShift);
            ex.PicBuf[iBuf].pwFlags[dwIndex] |= Defines.PIC_BUFFER_FLAG_USED;
            if (dwIndex > ex.PicBuf[iBuf].i32LastUsedArrayIndex)
            {
                ex.PicBuf[iBuf].i32LastUsedArrayIndex = dwIndex;
            }
        }

        public void PicBuf_SetBufferWord(long dwTargetAddress, uint dwData)
        {
            int iBuf;
            uint dwIndex;

            if (PicBuf_TargetAddressToArrayIndex(dwTargetAddress, out iBuf, out dwIndex))
            {
                ex.PicBuf[iBuf].pdwData[dwIndex] = dwData;
            }
        }

        public void PicBuf_SetMemoryFlags(long dwTargetAddress, ushort wFlags)
        {
            int iBuf;
            uint dwIndex;

            if (PicBuf_TargetAddressToArrayIndex(dwTargetAddress, out iBuf, out dwIndex))
            {
                ex.PicBuf[iBuf].pwFlags[dwIndex] = wFlags;
            }
        }

        /// <summary>
        /// Returns 1 and the word when the address lies in a buffer, otherwise 0.
        /// </summary>
        public int PicBuf_GetBufferWord(long dwTargetAddress, uint* pdwData)
        {
            int iBuf;
            uint dwIndex;

            if (!PicBuf_TargetAddressToArrayIndex(dwTargetAddress, out iBuf, out dwIndex))
            {
                return 0;
            }
            *pdwData = ex.PicBuf[iBuf].pdwData[dwIndex];
            return 1;
        }

        public uint PicBuf_ArrayIndexToTargetAddress(int iWhichMemory, uint dwArrayIndex)
        {
            return ex.PicBuf[iWhichMemory].dwAddressOffset + dwArrayIndex * ex.PicBuf[iWhichMemory].dwAddressFactor;
        }

        /// <summary>
        /// The first buffer, in index order, whose range holds the address wins.
        /// </summary>
        private bool PicBuf_TargetAddressToArrayIndex(long dwTargetAddress, out int iWhichMemory, out uint dwArrayIndex)
        {
            for (iWhichMemory = 0; iWhichMemory < Defines.PIC_BUFFERS; iWhichMemory++)
            {
                long lOffset = dwTargetAddress - ex.PicBuf[iWhichMemory].dwAddressOffset;

                if (lOffset >= 0 && lOffset / ex.PicBuf[iWhichMemory].dwAddressFactor < ex.PicBuf[iWhichMemory].dwMaxSize)
                {
                    dwArrayIndex = (uint)(lOffset / ex.PicBuf[iWhichMemory].dwAddressFactor);
                    return true;
                }
            }
            dwArrayIndex = 0;
            return false;
        }
    }
}
