using System;
using System.IO;
using System.Windows.Forms;

namespace gUSB_Programmer
{
    /// <summary>
    /// The programmer's commands. Each is one packet out and, where the programmer answers, one
    /// packet back; byte 0 of both is the command code.
    /// </summary>
    public partial class GTP_USB
    {
        private const byte CMD_ECHO = 0x10;
        private const byte CMD_ICSP_SEND = 0x20;
        private const byte CMD_ICSP_READ = 0x21;
        private const byte CMD_FIRMWARE_PART = 0x30;
        private const byte CMD_FIRMWARE_DATA = 0x31;
        private const byte CMD_FIRMWARE_CHECK = 0x32;
        private const int PACKET_SIZE = 64;
        private const int FIRMWARE_BYTES_PER_PACKET = 32;

        private unsafe void Send(byte[] packet)
        {
            fixed (byte* p = packet)
            {
                SendPacket(p, (uint)packet.Length);
            }
        }

        /// <summary>
        /// Sends the packet and returns the answer, which is empty when the programmer sends none.
        /// </summary>
        private unsafe byte[] Transfer(byte[] packet)
        {
            byte[] answer = new byte[PACKET_SIZE];
            uint length = PACKET_SIZE;

            Send(packet);
            fixed (byte* p = answer)
            {
                ReceivePacket(p, &length);
            }
            Array.Resize(ref answer, (int)length);
            return answer;
        }

        public string TestHardwareStandard()
        {
            if (CountDevice() == 0)
            {
                return "not found";
            }
            if (Transfer(new byte[] { CMD_ECHO }).Length == 0)
            {
                return "does not answer";
            }
            return Defines.HARDWARE_OK;
        }

        /// <summary>
        /// Sends a full packet of a test pattern and compares the echo byte by byte.
        /// </summary>
        public string TestHardwareExtend()
        {
            byte[] pattern = new byte[PACKET_SIZE];
            pattern[0] = CMD_ECHO;
            for (int i = 1; i < PACKET_SIZE; i++)
            {
                pattern[i] = (byte)(0x55 ^ i);
            }

            byte[] answer = Transfer(pattern);
            if (answer.Length != PACKET_SIZE)
            {
                return "echo is " + answer.Length + " of " + PACKET_SIZE + " bytes";
            }
            for (int i = 0; i < PACKET_SIZE; i++)
            {
                if (answer[i] != pattern[i])
                {
                    return "echo differs at byte " + i;
                }
            }
            return Defines.HARDWARE_OK;
        }

        /// <summary>
        /// sCommand is the detect command in hex, e.g. "3E35000000010000" for PIC18F. The answer
        /// carries the target's device ID word, low byte first; 0x0000 and 0xFFFF mean that no
        /// device of that family answered.
        /// </summary>
        public string DetectDevice(string sCommand)
        {
            byte[] packet = new byte[sCommand.Length / 2];
            for (int i = 0; i < packet.Length; i++)
            {
                packet[i] = Convert.ToByte(sCommand.Substring(2 * i, 2), 16);
            }

            byte[] answer = Transfer(packet);
            uint wDeviceId = answer.Length >= 3 ? (uint)(answer[1] | (answer[2] << 8)) : 0;
            if (wDeviceId == 0x0000 || wDeviceId == 0xFFFF)
            {
                return "no device";
            }
            return Conversion.UIntToHex(wDeviceId, 2);
        }

        /// <summary>
        /// Clocks one 4-bit ICSP command and its 16-bit payload into the target.
        /// </summary>
        public void SendICSPCommand(byte b4BitCommand, ushort wPayload)
        {
            Send(new byte[] { CMD_ICSP_SEND, b4BitCommand, (byte)wPayload, (byte)(wPayload >> 8) });
        }

        /// <summary>
        /// Clocks one 4-bit ICSP command, such as a table read, and returns the byte the target
        /// shifts out. Returns false when the programmer does not answer.
        /// </summary>
        public bool ReadICSPByte(byte b4BitCommand, out byte bData)
        {
            byte[] answer = Transfer(new byte[] { CMD_ICSP_READ, b4BitCommand });
            bData = answer.Length >= 2 ? answer[1] : (byte)0;
            return answer.Length >= 2;
        }

        private void updateFirmwarePIC(ToolStripProgressBar progressBar, RichTextBox richTextBox)
        {
            updateFirmwarePart(Defines.UPDATE_FIRMWARE_BODY_PIC, "BODY_PIC.bin", progressBar, richTextBox);
        }

        private void updateFirmwareAVR(ToolStripProgressBar progressBar, RichTextBox richTextBox)
        {
            updateFirmwarePart(Defines.UPDATE_FIRMWARE_BODY_AVR, "BODY_AVR.bin", progressBar, richTextBox);
        }

        private void updateFirmwareBODY_PIC2(ToolStripProgressBar progressBar, RichTextBox richTextBox)
        {
            updateFirmwarePart(Defines.UPDATE_FIRMWARE_BODY_PICKIT2, "BODY_PICKIT2.bin", progressBar, richTextBox);
        }

        private void updateFirmwareBOOT_SEC(ToolStripProgressBar progressBar, RichTextBox richTextBox)
        {
            updateFirmwarePart(Defines.UPDATE_FIRMWARE_BOOT_SEC, "BOOT_SEC.bin", progressBar, richTextBox);
        }

        private void updateFirmwareBOOT_PRI(ToolStripProgressBar progressBar, RichTextBox richTextBox)
        {
            updateFirmwarePart(Defines.UPDATE_FIRMWARE_BOOT_PRI, "BOOT_PRI.bin", progressBar, richTextBox);
        }

        /// <summary>
        /// Writes the image firmware\fileName beside the program into part bPart: names the part,
        /// sends the image in packets of [command, length, 24-bit offset, data], then compares the
        /// count and the byte sum the programmer received with the file's own.
        /// </summary>
        private void updateFirmwarePart(byte bPart, string fileName, ToolStripProgressBar progressBar, RichTextBox richTextBox)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "firmware", fileName);
            if (!File.Exists(path))
            {
                richTextBox.AppendText(Environment.NewLine + " " + path + " is missing, nothing was sent");
                return;
            }
            byte[] image = File.ReadAllBytes(path);
            uint dwSum = 0;

            progressBar.Value = 0;
            Send(new byte[] { CMD_FIRMWARE_PART, bPart });
            for (int offset = 0; offset < image.Length; offset += FIRMWARE_BYTES_PER_PACKET)
            {
                int n = Math.Min(FIRMWARE_BYTES_PER_PACKET, image.Length - offset);
                byte[] packet = new byte[5 + n];
                packet[0] = CMD_FIRMWARE_DATA;
                packet[1] = (byte)n;
                packet[2] = (byte)offset;
                packet[3] = (byte)(offset >> 8);
                packet[4] = (byte)(offset >> 16);
                Array.Copy(image, offset, packet, 5, n);
                Send(packet);
                progressBar.Value = (int)(100L * (offset + n) / image.Length);
            }
            foreach (byte b in image)
            {
                dwSum += b;
            }

            byte[] answer = Transfer(new byte[] { CMD_FIRMWARE_CHECK });
            if (answer.Length < 9)
            {
                richTextBox.AppendText(Environment.NewLine + " " + fileName + ": the programmer does not answer");
                return;
            }
            uint dwCount = BitConverter.ToUInt32(answer, 1);
            uint dwReceivedSum = BitConverter.ToUInt32(answer, 5);
            if (dwCount != image.Length || dwReceivedSum != dwSum)
            {
                richTextBox.AppendText(Environment.NewLine + " " + fileName + ": verify failed, the programmer received "
                                       + dwCount + " of " + image.Length + " bytes, sum " + dwReceivedSum.ToString("X8")
                                       + " instead of " + dwSum.ToString("X8"));
                return;
            }
            richTextBox.AppendText(Environment.NewLine + " " + fileName + ": " + image.Length + " bytes written, verified");
        }
    }
}
