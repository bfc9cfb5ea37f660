using System;
using System.Data;
using System.IO;
using FF11;
using FF11.Resources;
using POL;

namespace FF11Example
{
	/// <summary>
	/// Reads an install folder: mono FF11Example.exe FOLDER REGION (Japan, NorthAmerica, Europe).
	/// </summary>
	class Program
	{
		static void Main( string[] args )
		{
			FF11ToolKit kit = new FF11ToolKit( new DirectoryInfo( args[ 0 ] ) );
			// Region must be set before Initialize, which loads that region's string tables.
			kit.Region = (RegionID)Enum.Parse( typeof( RegionID ), args[ 1 ] );
			kit.Initialize();

			Console.WriteLine( "message 0,0: {0}", kit.Strings.GetGameMessage( 0, 0 ) );
			Console.WriteLine( "job 1: {0}", kit.Strings.GetJobName( 1 ) );
			Console.WriteLine( "weather 0: {0}", kit.Strings.GetWeatherName( 0 ) );

			// Only Japan loads item data; for other regions the item lookups find nothing.
			if ( kit.Region == RegionID.Japan )
			{
				DataTable table = ItemDataContainer.m_table;
				for ( int i = 0; i < Math.Min( 3, table.Rows.Count ); i++ )
				{
					DataRow row = table.Rows[ i ];
					ItemDataContainer item = kit.ItemsData[ (int)row[ "basic_id" ] ];
					// Item names are padded with NUL characters.
					Console.WriteLine( "item {0}: {1} {2}", item.ItemId, item.GetType().Name, ( (string)row[ "name_main" ] ).TrimEnd( '\0' ) );
				}
			}

			foreach ( FileSignature signature in kit.FileSignatures )
			{
				Console.WriteLine( "{0} {1}", signature, signature.CheckSignature( kit.BaseDirectory ) );
			}
		}
	}
}
