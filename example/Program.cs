/*
 * Prints the Gloda folder rows of the SQLite file named by the single argument, then the MAPI
 * profile names from the shared session manager and the address book name chosen by the Windows
 * version. A null folder array is reported as an unreadable database, but the program still prints
 * the profiles and the address book.
 */
using System;
using cdscommon;

namespace example
{
    /// <summary>
    /// Prints the folders of a Thunderbird Gloda database, the MAPI profiles and the address book
    /// name.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: example <path of global-messages-db.sqlite>");
                // Exit code 1 is kept for wrong usage; every other path returns 0, including an
                // unreadable database.
                return 1;
            }

            GlodaReader.GlodaFolderInfo[] folders = GlodaReader.ReadGlodaFolderInfo(args[0]);
            if (folders == null)
            {
                Console.WriteLine("{0} is not a readable Gloda database", args[0]);
            }
            else
            {
                foreach (GlodaReader.GlodaFolderInfo folder in folders)
                {
                    Console.WriteLine("{0} {1} dirty={2} priority={3}", folder.Name, folder.FolderUri, folder.DirtyStatus, folder.IndexingPriority);
                }
            }

            Console.WriteLine("MAPI profiles: " + string.Join(", ", RdoSessionManager.Default.ProfileNames));
            Console.WriteLine("Address book: " + WindowsVersion.AddressBookName);
            return 0;
        }
    }
}
