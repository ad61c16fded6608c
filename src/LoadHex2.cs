/*
 * Parses an Intel HEX text file line by line and hands each data byte, with its full address, to
 * PIC_HEX2.PIC_HEX_EnterByteInBuffer. LoadHexFile keeps a base address, which segment (type 2) and
 * linear (type 4) records set and to which later data records add their 16-bit offset, and it
 * notes the first line that fails. Hex_ParseHexNumber pulls the count, offset, type, data and
 * checksum fields out of each line at fixed column positions.
 */
using System;
using System.IO;

namespace gUSB_Programmer
{
    class LoadHex2
    {
        private Extern ex;
        private PIC_HEX2 pic_hex;

        public LoadHex2(Extern ex)
        {
            this.ex = ex;
            pic_hex = new PIC_HEX2(this.ex);
        }

        /// <summary>
        /// Returns 0 when every record passed its checksum, every type 2 or 4 record had two data
        /// bytes and an end record appeared. Otherwise it returns the number, counted from 1, of
        /// the first bad line, or one past the last line when no end record was seen. A missing
        /// file shows a message and returns 1. Lines shorter than 11 characters or not starting
        /// with ':' are skipped without error but still counted.
        /// </summary>
        public long LoadHexFile(string fname, string sz80ErrorMessage)
        {
            string line;
            int ls;
            uint cnt, offset, record_type;
            byte sum, data;
            byte end_record_seen = 0;
            int ub_off = 0;
            int i;

            UInt64 ui64AddrSet = 0;
            UInt64 ui64AddrSetBase = 0;
            long first_bad_line = 0;
            long line_number = 1;

            if (File.Exists(fname) == false)
            {
                System.Windows.Forms.MessageBox.Show("File not found");
                return line_number;
            }

            StreamReader sr = new StreamReader(fname);
            while ((line = sr.ReadLine()) != null)
            {
                /* together :8 xxxx MM 01346589 C */
                ls = line.Length;
                if (ls >= 11 && line[0] == ':')
                {
                    cnt = Hex_ParseHexNumber(line, 1, 2);
                    offset = Hex_ParseHexNumber(line, 3, 4);
                    record_type = Hex_ParseHexNumber(line, 7, 2);
                    sum = 0;
                    // The checksum covers the count, two address bytes, the type, cnt data bytes
                    // and the checksum byte itself, so cnt + 5 pairs from column 1. Byte addition
                    // wraps, and a good record totals 0: for :0300300002337A1E,
                    // 03+00+30+00+02+33+7A = 0xE2, and adding 1E gives 0x100, which wraps to 0.
                    for (i = 0; i < cnt + 5; i++)
                    {
                        sum = (byte)(sum + Hex_ParseHexNumber(line, 1 + (2 * i), 2));
                    }
                    if (sum == 0)
                    {/* check means adding all number bytes */
                        // Type 5 and any unknown type pass the checksum and are then ignored.
                        switch (record_type)
                        {
                            case 0x05://non standard end address and as long as it is zero its the base not the address
                                //Ignore it
                                break;
                            case 0x00:/* data record */
                                // Each byte i goes to base + offset + i; after a type 4 record
                                // holding 0001, offset 0x0010 and i = 2 give address 0x10012.
                                for (i = 0; i < cnt; i++)
                                {
                                    data = (byte)Hex_ParseHexNumber(line, 9 + (2 * i), 2);
                                    if (ub_off != 0)
                                    {
                                        ui64AddrSet = (ui64AddrSetBase + (UInt64)(offset + i));
                                    }
                                    else
                                    {
                                        ui64AddrSet = (ui64AddrSetBase + (UInt64)(offset + i));
                                    }
                                    pic_hex.PIC_HEX_EnterByteInBuffer((uint)line_number, (uint)ui64AddrSet, data);
                                }
                                break;

                            case 0x01:/* end record */
                                end_record_seen = 1;
                                break;

                            case 0x02:/* paging 8086 extension */
                                // A malformed address record only marks the line bad; the base
                                // stays as it was and parsing goes on.
                                if (cnt != 2)
                                {
                                    if (first_bad_line == 0)
                                    {
                                        first_bad_line = line_number;
                                    }
                                    break;//EXIT
                                }
                                ub_off = 1;
                                // Segment base: the 16-bit value times 16, so 1000 gives 0x10000.
                                ui64AddrSetBase = Hex_ParseHexNumber(line, 9, 4) << 4;
                                break;

                            case 0x04:/* extend linear address record */
                                if (cnt != 2)
                                {
                                    if (first_bad_line == 0)
                                    {
                                        first_bad_line = line_number;
                                    }
                                    break;//EXIT
                                }
                                ub_off = 0;
                                // Linear base: the value moved into the upper 16 bits, so 0001
                                // gives 0x10000.
                                ui64AddrSetBase = Hex_ParseHexNumber(line, 9, 4) << 16;
                                break;

                            default:
                                break;
                        }
                    }
                    else
                    {/* check failed */
                        // A failed checksum skips this record but not the rest of the file; only
                        // the first bad line is kept.
                        if (first_bad_line == 0)
                        {
                            first_bad_line = line_number;
                        }
                    }
                }
            line_number++;
            }
            sr.Close();

            if (first_bad_line == 0 && end_record_seen == 0)
            {
                first_bad_line = line_number;
            }

            return first_bad_line;
        }

        /// <summary>
        /// Reads up to digits hex characters from begin and returns their value, e.g. begin 1 and
        /// digits 2 on ":10..." give 0x10. It stops early at the end of the string or at a ':'. A
        /// non-hex character undoes the shift just made, so "1G" gives 1. If the string starts with
        /// a single quote followed by another character, that character's code is returned whatever
        /// begin is. cp must not be empty.
        /// </summary>
        public uint Hex_ParseHexNumber(string cp, int begin, int digits)
        {
            uint x = 0;
            int i = begin;

            if (cp[0] == '\'' && cp[1] != '\0')
            {
                return cp[1];
            }
            for (; digits-- != 0; i++)
            {/* max 8 hex digits */
                if (i >= cp.Length || cp[i] == ':')
                {
                    /* stop */
                    break;
                }

                x <<= 4;
                if (cp[i] >= '0' && cp[i] <= '9')
                {
                    /* decimal digit */
                    x += (uint)(cp[i] - '0');
                }
                else if (cp[i] >= 'a' && cp[i] <= 'f')
                {
                    /* lowercase hex digit */
                    x += (uint)(cp[i] - 'a' + 10);
                }
                else if (cp[i] >= 'A' && cp[i] <= 'F')
                {
                    /* uppercase hex digit */
                    x += (uint)(cp[i] - 'A' + 10);
                }
                else
                {
                    x >>= 4;
                    break;
                }
            }
            return x;
        }
    }
}
