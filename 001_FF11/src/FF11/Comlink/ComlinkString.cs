/*
 * Converts between ASCII text and a packed form of 6-bit big-endian codes, where 1–26 stand for
 * lowercase letters, 27–52 for uppercase letters and 62 for a space.
 */
using System;
using System.Text;
using System.IO;

namespace FF11.Comlink {
    class ComlinkString {
        static string ToString(byte[] comlink) {
            // Sizes the output from the total bit count, e.g. 3 input bytes give 24/6 = 4
            // character slots.
            byte[] str = new byte[comlink.Length*8/6];
            using (BitReaderBE reader = new BitReaderBE(new MemoryStream(comlink))) {
                // Any exception while reading or decoding makes the method return String.Empty.
                try {
                    for (int i = 0; i < str.Length; ++i) {
                        byte c = (byte)(reader.ReadBits(6));
                        // A code of 0 or 63 ends the text, and the else below also stops on 53–61;
                        // 1 becomes 97 ('a') and 27 becomes 65 ('A').
                        if (c == 63 || c == 0) break;
                        if (c == 62) c = 32;
                        else if (c < 27) c += 96;
                        else if (c < 53) c += 38;
                        else break;
                        str[i] = c;
                    }
                    return Encoding.ASCII.GetString(str);
                } catch { return String.Empty; }
            }
        }
        static byte[] FromString(string str) {
            byte[] bstr = Encoding.ASCII.GetBytes(str);
            // Allows eight bytes per five characters, rounded up: 7 characters give (7+4)/5*8 = 16
            // bytes, which is 96 bits for the 42 used.
            byte[] comlink = new byte[(bstr.Length+4)/5*8];
            using (BitWriterBE writer = new BitWriterBE(new MemoryStream(comlink))) {
                try {
                    for (int i = 0; i < bstr.Length; ++i) {
                        byte c = bstr[i];
                        // Reverses the decoding map; a NUL character ends the input early.
                        if (c == 32) c = 62;
                        else if (c >= 'a' && c <= 'z') c -= 96;
                        else if (c >= 'A' && c <= 'Z') c -= 38;
                        else if (c == 0) break;
                        writer.WriteBits(6, c);
                    }
                    return comlink;
                } catch { return new byte[0]; }
            }
        }
    }
}
