/*
 * Numeric identifiers for PlayOnline products; FF11ToolKit passes FinalFantasy11 to its base.
 */
namespace POL
{
	public enum ProductID
	{
		FinalFantasy11 = 1,
		TetraMaster = 2,
		Jangrouhou = 3,
		FrontMissionOnline = 4,
		DirgeOfCerberus = 5,
		FantasyEarth = 6,
		PlayOnlineViewer = 1000,
	}
}
