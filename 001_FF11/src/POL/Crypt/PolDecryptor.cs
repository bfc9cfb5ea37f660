/*
 * Decrypts 8-byte blocks with a schedule derived from an 8-byte key, undoing PolEncryptor's steps
 * in reverse order. The constructor shuffles and chains the key bytes into one 64-bit value, fills
 * 32 work values by repeated multiplication by 5, and precomputes a byte sum for each.
 * TransformBlock picks a work value from the running position. It first undoes the byte chaining,
 * then the 64-bit arithmetic, and advances the position by 8, so blocks must arrive in stream
 * order.
 */
using System;
using System.Security.Cryptography;

namespace POL.Crypt
{
    public class PolDecryptor : ICryptoTransform, IDisposable
    {
        ulong m_position;
        int m_sum;
        ulong[] m_work = new ulong[32];
        int[] m_work_sum = new int[32];

        public PolDecryptor(byte[] key)
        {
            if (key == null || key.Length != 8)
            {
                // A null or wrong-length key returns early, leaving m_work and m_work_sum at their
                // default zeros.
                return;
            }
            uint[] tmp = new uint[8];

            tmp[0] = (byte)(key[6] + 0x45);
            tmp[1] = key[7];
            tmp[2] = key[4];
            tmp[3] = key[5];
            tmp[4] = key[3];
            tmp[5] = key[0];
            tmp[6] = key[1];
            tmp[7] = key[2];

            for (int i = 1; i < tmp.Length; i++)
            {
                // Each entry is chained to the one before it, so changing one key byte changes
                // every later entry. Only the low 8 bits of each entry are used below.
                tmp[i] = (tmp[i] + (tmp[i - 1] - 0x2C)) ^ ((tmp[i - 1] << 2) ^ 0x45);
            }
            {
                ulong key_val = 0x0000000000000000;
                for (int i = 0; i < tmp.Length; i++)
                {
                    key_val <<= 0x08;
                    // Entries are taken from tmp[7] down to tmp[0], so tmp[0] ends up in the
                    // lowest byte of the 64-bit value.
                    key_val |= tmp[7 - i] & 0xFF;
                }
                m_work[0] = key_val;
            }
            {
                for (int i = 1; i < m_work.Length; i++)
                {
                    // ulong overflow wraps in the default unchecked context: m_work[1] is
                    // 5·m_work[0], m_work[2] is 25·m_work[0], and so on modulo 2^64.
                    m_work[i] = m_work[i - 1] * 5;
                }
            }
            {
                for (int i = 0; i < m_work.Length; i++)
                {
                    ulong val = m_work[i];
                    int sum = 0;
                    for (int j = 0; j < 8; j++)
                    {
                        // Each of the eight bytes adds 0x88, so the sum is 0x440 plus the byte
                        // total, between 0x440 and 0xC38.
                        sum += (int)((val & 0xFF) + 0x88);
                        val >>= 8;
                    }
                    m_work_sum[i] = sum;
                }
            }
        }

        public PolDecryptor()
        {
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
            // The block number modulo 32 selects the work entry, e.g. position 0x108 is block 33,
            // which gives index 1.
            int index = (int)((m_position >> 3) & 0x1F);
            int sum = m_work_sum[index];
            // The first byte of each block is chained with block number XOR 0x45, e.g. position 16
            // gives 2 ^ 0x45 = 0x47.
            int key = ((int)m_position / 8) ^ 0x45;

            int i;
            for (i = 0; i < 8; i++)
            {
                // Each byte becomes (cipher ^ key) - sum, truncated to 8 bits. The next key is
                // this ciphertext byte, which matches the encryptor, whose key is its own output
                // byte.
                outputBuffer[outputOffset + i] = (byte)((inputBuffer[inputOffset + i] ^ key) - sum);
                key = inputBuffer[inputOffset + i];
            }

            ulong tmp = 0;
            for (i = 0; i < 8; i++)
            {
                ulong val = outputBuffer[outputOffset + i];
                // Bytes are assembled little-endian, with outputBuffer[outputOffset] as the lowest
                // byte.
                tmp |= val << (8 * i);
            }
            // These steps reverse the encryptor's swap, XOR, XOR and add. The two XORs commute, so
            // their relative order does not matter.
            tmp -= m_work[index];
            tmp ^= (((m_position |
                    m_position << 10 |
                    m_position << 20 |
                    m_position << 30) + 0xA1652347));
            tmp ^= m_work[index];
            tmp = ((tmp >> 32) | (tmp << 32));
            // Bytes 0 and 4 of each recovered plaintext block are added, the same bytes
            // PolEncryptor adds, so both sums agree over the same data.
            m_sum += (int)(tmp & 0xFF);
            m_sum += (int)((tmp >> 32) & 0xFF);

            for (i = 0; i < 8; i++)
            {
                outputBuffer[outputOffset + i] = (byte)(tmp >> (8 * i));
            }
            m_position += 8;

            return 8;
        }
        /// <summary>
        /// Returns an empty array whatever the input; no final partial block is decrypted here.
        /// </summary>
        public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
        {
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
