/*
 * Converts between bytes and a custom 64-character text, as ICryptoTransform objects for
 * CryptoStream. The encoder packs up to 3 bytes big-endian into 24 bits and splits them into 6-bit
 * indexes into its character table. The decoder maps each character back to 6 bits through a byte
 * table and regroups the bits into bytes. No padding characters are written or expected, so a
 * short last group just yields fewer characters or bytes.
 */
using System.Text;
using System.Security.Cryptography;
 
namespace POL.Crypt{
 public class ToPolBase64Transform : ICryptoTransform{
  public ToPolBase64Transform (){
  }
 
  public bool CanReuseTransform{
   get { return true; }
  }
 
  public bool CanTransformMultipleBlocks{
   get { return false; }
  }
 
  public int InputBlockSize{
   get { return 3; }
  }
 
  public int OutputBlockSize{
   get { return 4; }
  }
 
  /// <summary>
  /// Throws if more than 3 bytes are given, and returns the number of characters written.
  /// </summary>
  public int TransformBlock (byte [] inputBuffer, int inputOffset, int inputCount, byte [] outputBuffer, int outputOffset) {
   if (inputCount > InputBlockSize) throw new System.ArgumentException ("inputCount");
 
   int concat_data = 0;
   int output_length = 0;
 
   // Missing bytes stay zero, so a short group is still aligned to the top of the 24 bits.
   for (int i = 0;i < InputBlockSize;i ++){
    concat_data <<= 8;
    if (i < inputCount) concat_data |= inputBuffer [inputOffset + i];
   }
 
   // Emits ceil(inputCount*8/6) characters, top bits first. Three bytes give shifts 18, 12, 6 and
   // 0 for four characters, and one byte gives two characters.
   for (int j = 0; j < inputCount * 8; j += 6){
   byte temp_byte = m_encode_tab [(concat_data >> (InputBlockSize * 8) - j - 6) & 0x3f];
    outputBuffer [outputOffset + output_length ++] =temp_byte;
   }
 
   return output_length;
  }
 
  /// <summary>
  /// Buffer size is ceil(bits/6). For example, 2 bytes make 16 bits, which gives (16+5)/6 = 3.
  /// </summary>
  public byte [] TransformFinalBlock (byte [] inputBuffer, int inputOffset, int inputCount) {
   byte [] output = new byte [(inputCount * 8 + 5) / 6];
 
   TransformBlock (inputBuffer, inputOffset, inputCount, output, 0);
 
   return output;
  }
 
  public void Dispose () {}
 
  /// <summary>
  /// Indexed by a 6-bit value from 0 to 63.
  /// </summary>
  static byte [] m_encode_tab = System.Text.Encoding.ASCII.GetBytes ("TSG8IncW3HFKokOg79qzeCmZs2yBYEQVAUxR5rbwi4P@jMDLtpvad0f_J1hlN6uX");
 }

 public class FromPolBase64Transform : ICryptoTransform{
  public FromPolBase64Transform (){
  }
 
  public bool CanReuseTransform{
   get { return true; }
  }
 
  public bool CanTransformMultipleBlocks{
   get { return false; }
  }
 
  public int InputBlockSize{
   get { return 4; }
  }
 
  public int OutputBlockSize{
   get { return 3; }
  }
 
  /// <summary>
  /// Characters that are absent are treated as zero bits. One byte comes out for each whole group
  /// of 8 input bits.
  /// </summary>
  public int TransformBlock (byte [] inputBuffer, int inputOffset, int inputCount, byte [] outputBuffer, int outputOffset) {
   if (inputCount > InputBlockSize) throw new System.ArgumentException ("inputCount");
 
   int concat_data = 0;
   int output_length = 0;
 
   for (int i = 0;i < InputBlockSize;i ++){
    concat_data <<= 6;
    if (i < inputCount) concat_data |= m_decode_tab [inputBuffer [inputOffset + i]];
   }
   // Each byte is cut from the top: output bytes 0, 1 and 2 shift right by 16, 8 and 0, and the
   // byte cast drops the higher bits.
   for(int j = 8;j <= inputCount*6;j += 8){
   outputBuffer [outputOffset + output_length] =(byte)(concat_data >> ((OutputBlockSize - output_length - 1) * 8));
    output_length ++;
   }
 
   return output_length;
  }

  /// <summary>
  /// Buffer size is floor(chars*6/8). For example, 3 characters make 18 bits, which gives 18/8 =
  /// 2.
  /// </summary>
  public byte [] TransformFinalBlock (byte [] inputBuffer, int inputOffset, int inputCount) {
   byte [] output = new byte [inputCount * 6 / 8];
 
   TransformBlock (inputBuffer, inputOffset, inputCount, output, 0);
 
   return output;
  }
 
  public void Dispose () {}
 
  /// <summary>
  /// Indexed by the input character's byte value.
  /// </summary>
  static byte [] m_decode_tab = new byte [] {
   64, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255,
   255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 
   255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255,
   53, 57, 25, 8, 41, 36, 61, 16, 3, 17, 255, 255, 255, 255, 255, 
   255, 43, 32, 27, 21, 46, 29, 10, 2, 9, 4, 56, 11, 47, 45, 60, 14, 42, 30, 35, 1, 0,
   33, 31, 7, 63, 28, 23,255, 255, 255, 255, 55, 255, 51, 38, 6, 52, 20, 54, 15, 58, 
   40, 44, 13, 59, 22, 5, 12, 49, 18, 37, 24, 48, 62, 50, 39, 34, 26, 19, 0, 0, 0, 0,0};
 }
 
}
