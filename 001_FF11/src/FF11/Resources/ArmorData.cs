/*
 * Reads one armor item record through a LeftRotateStream with argument 3, in a fixed order: basic
 * fields, ReadEquip32, armor fields, Japanese name, description with 0xBC, and enchant. It then
 * seeks to a fixed offset for the icon.
 */
using System.IO;

namespace FF11.Resources
{
    public class ArmorData : ItemDataContainer
    {
        public ArmorData() : base(ItemDataType.Armor)
        {
        }
        public override void Load(Stream input)
        {
            BinaryReader r = new BinaryReader(new LeftRotateStream(input, 3));
            long pos = r.BaseStream.Position;

            // common data
            this.ReadBasic(r);

            // equip data
            this.ReadEquip32(r);

            // armor data
            this.ReadArmor(r);

            this.ReadNameJP(r);
            this.ReadDescription(r, 0xBC);
            this.ReadEnchant(r);

            // The icon is read 0x200 bytes past where the record began, however far the reads
            // above advanced.
            r.BaseStream.Seek(pos + 0x200, SeekOrigin.Begin);
            this.ReadIcon(r);
        }
    }
}
