/*
 * Kinds of item record; ArmorData and MaterialData pass Armor and Material to their base.
 */
namespace FF11.Resources
{
    public enum ItemDataType
    {
        Item1,
        Item2,
        Weapon,
        Armor,
        Material,
    }
}
