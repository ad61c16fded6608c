/*
 * Talks to a USB programmer through static read and write handles and two fixed 65-byte report
 * buffers. DetectPICkit2Device closes any open handles, opens new ones through PICkit_USB and can
 * ask for the firmware version. Every later command goes through writeUSB, which wraps the command
 * bytes into a report, and replies come back through readUSB into Usb_read_array. Because buffers
 * and handles are static, all callers share one connection and each reply overwrites the last.
 */
using System;
using System.Windows.Forms;

namespace gUSB_Programmer
{
    public class PICkit_Functions
    {
        public static string FirmwareVersion = "NA";
        public static string MyFirmwareVersion = "NA";
        public static byte[] Usb_write_array = new byte[65];
        public static byte[] Usb_read_array = new byte[65];

        private static IntPtr usbReadHandle = System.IntPtr.Zero;
        private static IntPtr usbWriteHandle = System.IntPtr.Zero;
        private static UInt16 lastPk2number = 0xFF;
        private static bool vddOn = false;
        private static bool targetSelfPowered = false;

        #region DisconnectPICkit2Unit
        /// <summary>
        /// Closes whichever handles are open and resets both to Zero, so a second call, or a call
        /// before any detection, closes nothing.
        /// </summary>
        public static void DisconnectPICkit2Unit()
        {
            if (usbWriteHandle != System.IntPtr.Zero)
            {
                PICkit_USB.CloseHandle(usbWriteHandle);
            }

            if (usbReadHandle != System.IntPtr.Zero)
            {
                PICkit_USB.CloseHandle(usbReadHandle);
            }

            usbReadHandle = System.IntPtr.Zero;
            usbWriteHandle = System.IntPtr.Zero;
        }
        #endregion

        #region GetSerialUnitID
        public static string GetSerialUnitID()
        {
            return PICkit_USB.UnitID;
        }
        #endregion

        #region DetectPICkit2Device
        /// <summary>
        /// pk2ID picks which matching unit to open and is kept in lastPk2number. The new handles
        /// are stored even when the search fails. With readFW false, a unit that is present is
        /// reported as found without any traffic. Otherwise the version query decides between
        /// found, firmwareInvalid, bootloader, readError and writeError.
        /// </summary>
        public static PICkit_Constants.PICkit2USB DetectPICkit2Device(UInt16 pk2ID, bool readFW)
        {
            PICkit_Constants.PICkit2USB returnValue;
            IntPtr readHandle = System.IntPtr.Zero;
            IntPtr writeHandle = System.IntPtr.Zero;

            DisconnectPICkit2Unit();

            bool success = PICkit_USB.Find_This_Device(0x04D8,
                                                0x0033, pk2ID, ref readHandle,
                                                ref writeHandle);

            lastPk2number = pk2ID;
            usbReadHandle = readHandle;
            usbWriteHandle = writeHandle;
            
            if (success && !readFW)
            {
                returnValue = PICkit_Constants.PICkit2USB.found;
            }
            else if (success)
            {
                byte[] command = new byte[1];
                command[0] = 0x76;
                bool blSuccess = writeUSB(command);
                if (blSuccess)
                {
                    success = readUSB();

                    if (success)
                    {
                        FirmwareVersion = String.Format("{0}.{1:D2}.{2:D2}", Usb_read_array[1], Usb_read_array[2], Usb_read_array[3]);
                        // A reply with 2 in byte 1 counts as supported only from minor version 32
                        // on: 2, 32, 0 gives "2.32.00" and found, while 2, 31, 5 gives "2.31.05"
                        // and firmwareInvalid.
                        if (Usb_read_array[1] == 2)
                        {
                            if (((Usb_read_array[2] == 32) && (Usb_read_array[3] >= 0)) || (Usb_read_array[2] > 32))
                            {
                                returnValue = PICkit_Constants.PICkit2USB.found;
                            }
                            else
                            {
                                returnValue = PICkit_Constants.PICkit2USB.firmwareInvalid;
                            }
                        }
                        else if (Usb_read_array[1] == 0x76)
                        {
                            // A reply that echoes the query byte in position 1 comes from the
                            // bootloader; its version is taken from bytes 7 and 8, replacing the
                            // string built above.
                            FirmwareVersion = String.Format("BL {0}.{1}", Usb_read_array[7], Usb_read_array[8]);
                            returnValue = PICkit_Constants.PICkit2USB.bootloader;
                        }
                        else
                        {
                            returnValue = PICkit_Constants.PICkit2USB.firmwareInvalid;
                        }
                    }
                    else
                    {
                        returnValue = PICkit_Constants.PICkit2USB.readError;
                    }
                }
                else
                {
                    returnValue = PICkit_Constants.PICkit2USB.writeError;
                }
            }
            else
            {
                returnValue = PICkit_Constants.PICkit2USB.notFound;
            }

            return returnValue;
        }
        #endregion

        #region VddOff
        /// <summary>
        /// Sends a four-byte command whose last byte depends on targetSelfPowered. vddOn is cleared
        /// only when the write succeeds, and nothing is read back.
        /// </summary>
        public static bool VddOff()
        {
            bool success;
            byte[] command = new byte[4];

            command[0] = 0xA6;
            command[1] = 2;
            command[2] = 0xFE;

            if (targetSelfPowered)
            {
                command[3] = 0xFC;
            }
            else
            {
                command[3] = 0xFD;
            }

            success = writeUSB(command);

            if (success)
                vddOn = false;

            return success;
        }
        #endregion

        #region GetMyVersion
        /// <summary>
        /// Formats reply bytes 1 to 3 like the firmware version, so 1, 5, 3 gives "1.05.03". A
        /// failed write or read gives "1.0.0", and neither version field is changed.
        /// </summary>
        public static string GetMyVersion()
        {
            byte[] command;
            bool success;

            command = new byte[1];
            command[0] = 0x6D;
            success = writeUSB(command);
            
            if (success)
            {
                success = readUSB();

                if (success)
                {
                    return String.Format("{0}.{1:D2}.{2:D2}", Usb_read_array[1], Usb_read_array[2], Usb_read_array[3]);
                }
                else
                {
                    return "1.0.0";
                }
            }
            else
            {
                return "1.0.0";
            }
        }
        #endregion	

        #region MyEnterBootloader
        public static bool MyEnterBootloader()
        {
            byte[] command;
            command = new byte[1];

            command[0] = 0x62;
            bool success = writeUSB(command);

            return success;
        }
        #endregion	

        #region EnterBootloader
        /// <summary>
        /// Sends a different single command byte than MyEnterBootloader; as there, only the outcome
        /// of the write is returned and no reply is read.
        /// </summary>
        public static bool EnterBootloader()
        {
            byte[] command = new byte[1];

            command[0] = 0x42;

            return writeUSB(command);
        }
        #endregion

        #region readUSB
        /// <summary>
        /// Fails unless the read call fills all 65 bytes, so a short read counts as a failure even
        /// if the call itself reported success.
        /// </summary>
        public static bool readUSB()
        {
            bool blSuccess;
            int bytesRead = 0;

            blSuccess = PICkit_USB.ReadFile(usbReadHandle, Usb_read_array, Usb_read_array.Length, ref bytesRead, 0);
            if (bytesRead != Usb_read_array.Length)
            {
                blSuccess = false;
            }

            return blSuccess;
        }
        #endregion

        #region writeUSB
        /// <summary>
        /// Builds the whole report on every call: byte 0 is 0, and bytes 1 to 64 are filled with
        /// 0xAD and then overwritten from index 1 by commandList, so a one-byte command leaves 63
        /// filler bytes. commandList may hold at most 64 bytes, or Array.Copy throws. Success needs
        /// all 65 bytes written.
        /// </summary>
        public static bool writeUSB(byte[] commandList)
        {
            bool blSuccess;
            int bytesWritten = 0;

            Usb_write_array[0] = 0x00;//OutputReports start with a Report ID
            for (int i = 1; i < Usb_write_array.Length; i++)
            {
                Usb_write_array[i] = 0xAD;
            }
            Array.Copy(commandList, 0, Usb_write_array, 1, commandList.Length);

            blSuccess = PICkit_USB.WriteFile(usbWriteHandle, Usb_write_array, Usb_write_array.Length, ref bytesWritten, 0);

            if (bytesWritten != Usb_write_array.Length)
            {
                blSuccess = false;
            }

            return blSuccess;
        }
        #endregion
    }
}
