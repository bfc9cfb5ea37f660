/*
 * Reads a material item record the same way as ArmorData, but with ReadEquip16 instead of
 * ReadEquip32, no armor fields, and 0x80 instead of 0xBC for the description. The icon again
 * starts 0x200 bytes past the record start.
 */
using System.IO;

namespace FF11.Resources
{
    public class MaterialData : ItemDataContainer
    {
        public MaterialData() : base(ItemDataType.Material)
        {
        }
        public override void Load(Stream input)
        {
            BinaryReader r = new BinaryReader(new LeftRotateStream(input, 3));
            long pos = r.BaseStream.Position;

            this.ReadBasic(r);
            this.ReadEquip16(r);
            this.ReadNameJP(r);
            this.ReadDescription(r, 0x80);
            this.ReadEnchant(r);

            r.BaseStream.Seek(pos + 0x200, SeekOrigin.Begin);
            this.ReadIcon(r);
        }
    }
}
