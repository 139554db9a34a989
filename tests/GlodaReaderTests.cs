/*
 * Tests GlodaReader.ReadGlodaFolderInfo against throwaway files in the temp directory. One file is
 * built as a SQLite folderLocations table with three rows, and the other is plain text. Each test
 * deletes its file in a finally block, so a failed assertion leaves nothing behind.
 */
using System.Data.SQLite;
using System.IO;
using cdscommon;
using Xunit;

public class GlodaReaderTests
{
    [Fact]
    public void ReadsEachFolderAndSkipsRowsWithoutIntegers()
    {
        string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        using (SQLiteConnection cn = new SQLiteConnection("Data Source=" + file))
        {
            cn.Open();
            using (SQLiteCommand cmd = cn.CreateCommand())
            {
                cmd.CommandText = "create table folderLocations (id integer primary key, folderURI text, dirtyStatus integer, name text, indexingPriority integer)";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "insert into folderLocations (folderURI, dirtyStatus, name, indexingPriority) values (@uri, @dirty, @name, @priority)";
                // The third row stores the text "dirty" in the integer dirtyStatus column;
                // SQLite's loose typing accepts it, and the reader is expected to drop that row.
                foreach (object[] row in new[] {
                    new object[] { "mailbox://Inbox", 0, "Inbox", 60 },
                    new object[] { "mailbox://Sent", 2, "Sent", 40 },
                    new object[] { "mailbox://Bad", "dirty", "Bad", 10 } })
                {
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@uri", row[0]);
                    cmd.Parameters.AddWithValue("@dirty", row[1]);
                    cmd.Parameters.AddWithValue("@name", row[2]);
                    cmd.Parameters.AddWithValue("@priority", row[3]);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        try
        {
            GlodaReader.GlodaFolderInfo[] folders = GlodaReader.ReadGlodaFolderInfo(file);

            // Two of the three rows survive. The Sent row at index 1 shows that rows come back in
            // insertion order, with each column mapped to its field.
            Assert.Equal(2, folders.Length);
            Assert.Equal("mailbox://Sent", folders[1].FolderUri);
            Assert.Equal("Sent", folders[1].Name);
            Assert.Equal(2, folders[1].DirtyStatus);
            Assert.Equal(40, folders[1].IndexingPriority);
        }
        finally
        {
            // Pooled connections can keep the file open, so the pools are cleared before the
            // delete.
            SQLiteConnection.ClearAllPools();
            File.Delete(file);
        }
    }

    [Fact]
    public void MissingFileAndNonDatabaseGiveNull()
    {
        string file = Path.GetTempFileName();
        // A non-empty text file makes the reader reject the content itself, and not only a missing
        // path.
        File.WriteAllText(file, "this is no database, just text long enough to fill a header");
        try
        {
            Assert.Null(GlodaReader.ReadGlodaFolderInfo(file));
            // A path that does not exist must also give null rather than an exception.
            Assert.Null(GlodaReader.ReadGlodaFolderInfo(file + ".missing"));
        }
        finally
        {
            File.Delete(file);
        }
    }
}
