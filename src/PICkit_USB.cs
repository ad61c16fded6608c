using System;

namespace gUSB_Programmer
{
    /// <summary>
    /// Opens a PICkit 2 unit through the same Microchip driver that GTP_USB imports, and moves its
    /// 65-byte reports. Byte 0 of a report is the report ID, which stays on this side of the
    /// driver; bytes 1..64 are the packet.
    /// </summary>
    public class PICkit_USB
    {
        public static string UnitID = "";

        private const string PIPE = "\\MCHP_EP1";
        private const uint MPUSB_SUCCESS = 1;
        private const uint TIMEOUT_MS = 1000;

        /// <summary>
        /// Returns false when no unit with that index is there. Both handles are opened on the
        /// same endpoint; the direction tells them apart.
        /// </summary>
        public static unsafe bool Find_This_Device(ushort p_VendorID, ushort p_ProductID, ushort p_index,
                                                   ref IntPtr p_ReadHandle, ref IntPtr p_WriteHandle)
        {
            string vid_pid = String.Format("vid_{0:x4}&pid_{1:x4}", p_VendorID, p_ProductID);

            if (p_index >= GTP_USB._MPUSBGetDeviceCount(vid_pid))
            {
                return false;
            }
            p_WriteHandle = (IntPtr)GTP_USB._MPUSBOpen(p_index, vid_pid, PIPE, 0u, 0u);
            p_ReadHandle = (IntPtr)GTP_USB._MPUSBOpen(p_index, vid_pid, PIPE, 1u, 0u);
            if (p_WriteHandle == new IntPtr(-1) || p_ReadHandle == new IntPtr(-1))
            {
                return false;
            }
            UnitID = vid_pid + " Ind.#" + p_index;
            return true;
        }

        public static bool WriteFile(IntPtr handle, byte[] buffer, int count, ref int done, int overlapped)
        {
            return Transfer(true, handle, buffer, count, ref done);
        }

        public static bool ReadFile(IntPtr handle, byte[] buffer, int count, ref int done, int overlapped)
        {
            return Transfer(false, handle, buffer, count, ref done);
        }

        public static unsafe bool CloseHandle(IntPtr handle)
        {
            return GTP_USB._MPUSBClose((void*)handle);
        }

        /// <summary>
        /// done counts the report ID too, so a whole report is count bytes.
        /// </summary>
        private static unsafe bool Transfer(bool fWrite, IntPtr handle, byte[] buffer, int count, ref int done)
        {
            uint length = 0;
            uint r;

            fixed (byte* p = buffer)
            {
                if (fWrite)
                {
                    r = GTP_USB._MPUSBWrite((void*)handle, p + 1, (uint)count - 1, &length, TIMEOUT_MS);
                }
                else
                {
                    r = GTP_USB._MPUSBRead((void*)handle, p + 1, (uint)count - 1, &length, TIMEOUT_MS);
                }
            }
            done = (r == MPUSB_SUCCESS) ? (int)length + 1 : 0;
            return r == MPUSB_SUCCESS;
        }
    }
}
