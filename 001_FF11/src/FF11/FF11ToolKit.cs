/*
 * Holds the file, string and item-data collections for product FinalFantasy11 on top of a
 * PolToolKit, and passes the toolkit itself to each collection's constructor. Both constructors
 * create the file collection. The strings and item data stay null until Initialize or the two
 * Initialize methods run. Initialize builds item data before strings and logs the directory,
 * version, region and elapsed seconds. If it fails, it clears all three collections and rethrows.
 * ConfigRegistry opens a local-machine registry key chosen by product region.
 */
using System;
using System.IO;
using FF11.Resources;
using Microsoft.Win32;
using POL;

namespace FF11
{
    public enum ProductVersion
    {
        Undefined,
        Normal,
        RiseOfTheZilart,
        ChainsOfPromathia,
        TreasuresOfAhturhgan,
    }
    public class FF11ToolKit : PolToolKit
	{
        /// <summary>
        /// Created by both constructors; this is the only collection that Initialize does not
        /// build.
        /// </summary>
        FileCollection m_files;
        StringCollection m_strings;
        ItemDataCollection m_items_data;

        public FF11ToolKit(DirectoryInfo dir) : 
            base(ProductID.FinalFantasy11, dir)
        {
            m_files = new FileCollection(this);
        }
        public FF11ToolKit():
            base(ProductID.FinalFantasy11)
        {
            m_files = new FileCollection(this);
        }

		// --------------------------------------------------------------------
        #region Initialize

        public void Initialize()
        {
            try
            {
                Console.WriteLine("FF11ToolKit ");
                Console.WriteLine(" dir={0}", this.BaseDirectory);
                Console.WriteLine(" ver={0}", this.PatchVesrion);
                Console.WriteLine(" region={0}", this.ProductRegion);

                // Environment.TickCount counts milliseconds, so dividing the difference by 1000f
                // gives seconds, e.g. 2500 ticks print as 2.5.
                int t1 = Environment.TickCount;

                this.InitializeItemsData();
                this.InitializeStrings();

                int t2 = Environment.TickCount;

                Console.WriteLine("FF11ToolKit initialized ok.");
                Console.WriteLine("time={0}sec", (t2 - t1) / 1000f);
            }
            catch (Exception e)
            {
                Console.WriteLine("FF11ToolKit initialized failed.");
                Console.WriteLine(e.ToString());
                // The constructor-built file collection is cleared as well, so after a failed
                // Initialize every collection property returns null.
                m_files = null;
                m_strings = null;
                m_items_data = null;
                // The caller still sees the failure once the collections above have been cleared.
                throw e;
            }
        }

        public void InitializeStrings()
        {
            m_strings = new StringCollection(this);
        }
        public void InitializeItemsData()
        {
            m_items_data = new ItemDataCollection(this);
        }
        #endregion

		// --------------------------------------------------------------------
        #region Property

        public FileCollection Files
        {
            get { return m_files; }
        }
        public StringCollection Strings
        {
            get { return m_strings; }
        }
        public ItemDataCollection ItemsData
        {
            get { return m_items_data; }
        }
        public RegistryKey ConfigRegistry
        {
            get
            {
                string path;
                // Japan and Europe get their own keys. NorthAmerica, Unknown and any other value
                // fall to the default US path, even though the default label sits between the two
                // cases.
                switch (this.ProductRegion)
                {
                    case RegionID.Japan:
                        path = "SOFTWARE\\PlayOnline\\SQUARE\\FinalFantasyXI";
                        break;
                    default:
                        path = "SOFTWARE\\PlayOnlineUS\\SquareEnix\\FinalFantasyXI";
                        break;
                    case RegionID.Europe:
                        path = "SOFTWARE\\PlayOnlineEU\\SquareEnix\\FinalFantasyXI";
                        break;
                }
                // OpenSubKey returns null when the key does not exist, so callers of this property
                // get null instead of an exception.
                return Registry.LocalMachine.OpenSubKey(path);
            }
        }
        #endregion
	}
}
