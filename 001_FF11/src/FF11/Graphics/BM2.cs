/*
 * Enumerations for BM2 images: a format code (raw or one of the DXT variants) and a version value
 * naming raw, DirectX or WinRaw layouts.
 */
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace FF11.Graphics
{
    public enum BM2Format
    {
        UnknownFormat = 0,      // 不明
        RawFormat = 10,         // RAW
        /// <summary>
        /// Each DXT value packs its own name's four ASCII letters into an int, high byte first,
        /// ending in the digit.
        /// </summary>
        FormatDXT1 = 0x44585431,               // DXT1 
        FormatDXT2 = 0x44585432,               // DXT2 
        FormatDXT3 = 0x44585433,               // DXT3 
        FormatDXT4 = 0x44585434,               // DXT4 
        FormatDXT5 = 0x44585435,               // DXT5 
    }

    public enum BM2Version
    {
        RawVersion1 = 0,
        RawVersion2 = 1,
        DirectXVersion = 2,
        WinRaw = 3,
    }
}
