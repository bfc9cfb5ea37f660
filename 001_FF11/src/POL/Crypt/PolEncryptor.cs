/*
 * Encrypts 8-byte blocks with the same key schedule as PolDecryptor, which undoes each step in
 * reverse. TransformBlock first adds two plaintext bytes to a running sum. It then swaps the
 * 32-bit halves, XORs in the block's work value and a position mask, and adds the work value.
 * Finally it chains the bytes so each output byte depends on the previous one. The position
 * advances by 8 per block, so decryption must see blocks in the same order. TransformFinalBlock
 * zero-pads a short tail to one full block.
 */
using System;
using System.Security.Cryptography;

namespace POL.Crypt
{
    public class PolEncryptor : ICryptoTransform, IDisposable
    {
        ulong m_position;
        int m_sum;
        ulong[] m_work = new ulong[32];
        int[] m_work_sum = new int[32];

        public PolEncryptor(byte[] key)
        {
            // A null key makes key.Length throw. A wrong length returns with both work tables left
            // at zero.
            if (key.Length != 8)
            {
                return;
            }
            uint[] tmp = new uint[8];
            {
                tmp[0] = (byte)(key[6] + 0x45);
                tmp[1] = key[7];
                tmp[2] = key[4];
                tmp[3] = key[5];
                tmp[4] = key[3];
                tmp[5] = key[0];
                tmp[6] = key[1];
                tmp[7] = key[2];
            }
            {
                for (int i = 1; i < tmp.Length; i++)
                {
                    // This derivation matches PolDecryptor's, so both sides build identical tables
                    // from the same key.
                    tmp[i] = (tmp[i] + (tmp[i - 1] - 0x2C)) ^ ((tmp[i - 1] << 2) ^ 0x45);
                }
            }
            {
                ulong key_val = 0x0000000000000000;
                for (int i = 0; i < tmp.Length; i++)
                {
                    key_val <<= 0x08;
                    key_val |= tmp[7 - i] & 0xFF;
                }
                m_work[0] = key_val;
            }
            {
                for (int i = 1; i < m_work.Length; i++)
                {
                    // Consecutive work values differ by a factor of 5, wrapping modulo 2^64, and
                    // the 32 entries cycle with the block number.
                    m_work[i] = m_work[i - 1] * 5;
                }
            }
            {
                // Each m_work_sum entry is the work value's eight bytes plus 0x88 apiece, a value
                // from 0x440 to 0xC38.
                for (int i = 0; i < m_work.Length; i++)
                {
                    ulong val = m_work[i];
                    int sum = 0;
                    for (int j = 0; j < 8; j++)
                    {
                        sum += (int)((val & 0xFF) + 0x88);
                        val >>= 8;
                    }
                    m_work_sum[i] = sum;
                }
            }
        }

        public void Dispose()
        {
        }

        public bool CanReuseTransform
        {
            get { return true; }
        }
        public bool CanTransformMultipleBlocks
        {
            get { return false; }
        }
        public int InputBlockSize
        {
            get { return 8; }
        }
        public int OutputBlockSize
        {
            get { return 8; }
        }
        public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            // The block number modulo 32 picks the entry, e.g. position 0x108 is block 33, which
            // gives index 1.
            int index = (int)((m_position >> 3) & 0x1F);

            ulong tmp = 0;
            int i;
            for (i = 0; i < 8; i++)
            {
                ulong val = inputBuffer[inputOffset + i];
                tmp |= val << (8 * i);
            }
            // The sum takes plaintext bytes 0 and 4 before any transformation.
            m_sum += (int)(tmp & 0xFF);
            m_sum += (int)((tmp >> 32) & 0xFF);

            tmp = ((tmp >> 32) | (tmp << 32));
            tmp ^= m_work[index];
            // Worked example: at position 8 the OR gives 0x200802008, and adding 0xA1652347 yields
            // 0x2A1E5434F. The shifts act on a ulong, so nothing is lost below bit 64.
            tmp ^= (((m_position |
                    m_position << 10 |
                    m_position << 20 |
                    m_position << 30) + 0xA1652347));
            // The work value is added here, so the decryptor subtracts it first.
            tmp += m_work[index];

            for (i = 0; i < 8; i++)
            {
                outputBuffer[outputOffset + i] = (byte)(tmp >> (8 * i));
            }

            int sum = m_work_sum[index];
            // The first byte is chained with block number XOR 0x45, e.g. position 16 gives 2 ^
            // 0x45 = 0x47.
            int key = ((int)m_position / 8) ^ 0x45;
            for (i = 0; i < 8; i++)
            {
                // Each byte becomes (byte + sum) ^ key, truncated to 8 bits. The result keys the
                // next byte, so a change spreads to every later byte in the block.
                outputBuffer[outputOffset + i] = (byte)((outputBuffer[outputOffset + i] + sum) ^ key);
                key = outputBuffer[outputOffset + i];
            }
            m_position += 8;

            return 8;
        }
        public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
        {
            // For a tail of, say, 3 bytes, the 3 bytes are copied, five zeros are appended, and
            // the block is encrypted as usual, returning 8 bytes. A count of 0 returns an empty
            // array.
            if ((inputCount & 0x07) != 0)
            {
                byte[] tmp_buffer = new byte[0x08];
                byte[] out_buffer = new byte[0x08];

                int i;
                for (i = 0; i < inputCount; i++)
                {
                    tmp_buffer[i] = inputBuffer[inputOffset + i];
                }

                for (i = inputCount; i < 0x08; i++)
                {
                    tmp_buffer[i] = 0;
                }

                // The padded block goes through TransformBlock, so it also advances the position
                // and the running sum.
                TransformBlock(tmp_buffer, 0, 0x08, out_buffer, 0);
                return out_buffer;
            }
            return new byte[0];
        }

        /// <summary>
        /// Position and Sum are private and are readable only inside this class.
        /// </summary>
        int Position
        {
            get { return (int)m_position; }
        }
        int Sum
        {
            get { return m_sum; }
        }
    }
}
