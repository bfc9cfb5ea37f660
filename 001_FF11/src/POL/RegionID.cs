/*
 * Product regions. FF11ToolKit.ConfigRegistry gives Japan and Europe their own registry keys and
 * sends all other values to the US key.
 */
namespace POL
{
	public enum RegionID
	{
		Japan,
		NorthAmerica,
		Europe,
		Unknown,
	}
}
