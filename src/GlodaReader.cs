/*
 * Reads the folderLocations table of an SQLite database file and turns each row into a
 * GlodaFolderInfo holding the folder URI, name, dirty status and indexing priority. The file is
 * opened read-only and must already exist. Any SQLiteException yields null, while a readable table
 * with no rows yields an empty array. Rows whose values cannot be read as the expected types are
 * skipped one at a time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SQLite;
using System.Data.Common;
using System.Data;


namespace cdscommon
{
    //see GlodaConstants.jsm for details on parameters
    
    public class GlodaReader
    {
        /// <summary>
        /// Immutable record of one folderLocations row; its values are set once in the constructor
        /// and exposed only through getters.
        /// </summary>
        public class GlodaFolderInfo
        {
            private string m_folderUri;
            private string m_name;
            private int m_dirtyStatus;
            private int m_indexingPriority;

            public GlodaFolderInfo(string folderUri, string name, int dirtyStatus, int indexingPriority)
            {
                m_folderUri = folderUri;
                m_name = name;
                m_dirtyStatus = dirtyStatus;
                m_indexingPriority = indexingPriority;
            }


            public string FolderUri { get { return m_folderUri; } }
            public string Name { get { return m_name; } }
            public int DirtyStatus { get { return m_dirtyStatus; } }
            public int IndexingPriority { get { return m_indexingPriority; } }
        }


        /// <summary>
        /// Callers must check for null, because SQLiteException is turned into null; other
        /// exception types propagate. FailIfMissing makes Open fail instead of creating a new empty
        /// database file.
        /// </summary>
        public static GlodaFolderInfo[] ReadGlodaFolderInfo(string glodaFile)
        {
            //read database access and read table and create file index
            //according to columns
            List<GlodaFolderInfo> infos = new List<GlodaFolderInfo>();

            SQLiteConnectionStringBuilder csb = new SQLiteConnectionStringBuilder();
            csb.DataSource = glodaFile;
            csb.FailIfMissing = true;
            csb.ReadOnly = true;
            csb.SyncMode = SynchronizationModes.Full;
            try
            {
                using (SQLiteConnection cn = new SQLiteConnection())
                {
                    cn.ConnectionString = csb.ConnectionString;
                    cn.Open();

                    if (cn.State == System.Data.ConnectionState.Open)
                    {
                        using (SQLiteCommand cmd = cn.CreateCommand())
                        {
                            // The column order fixes the reader indexes: 0 folderURI, 1
                            // dirtyStatus, 2 name, 3 indexingPriority. This is why the constructor
                            // call below reads them as 0, 2, 1, 3.
                            string[] columns = new string[] { "folderURI", "dirtyStatus", "name", "indexingPriority" };

                            cmd.CommandType = System.Data.CommandType.Text;
                            string cs = string.Empty;
                            foreach (string c in columns)
                            {
                                if (cs.Length != 0) cs += ", ";
                                cs += c;
                            }
                            // Joins to "select folderURI, dirtyStatus, name, indexingPriority from
                            // folderLocations;".
                            cmd.CommandText = string.Format("select {0} from folderLocations;", cs);

                            using (SQLiteDataReader dr = cmd.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SequentialAccess))
                            {

                                while (dr.Read())
                                {
                                    // Rows from a result shape other than the four expected
                                    // columns are ignored instead of being read at indexes that
                                    // may not exist.
                                    if (dr.FieldCount == columns.Length)
                                    {
                                        try
                                        {
                                            // GetString or GetInt32 throws for a NULL or wrongly
                                            // typed value; the empty catch drops only that row and
                                            // reading continues.
                                            GlodaFolderInfo gfi = new GlodaFolderInfo(dr.GetString(0), dr.GetString(2), dr.GetInt32(1), dr.GetInt32(3));
                                            infos.Add(gfi);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                }
                                dr.Close();
                            }
                        }
                    }
                }

                return infos.ToArray();
            }
            catch (SQLiteException)
            {
                //invalid gloda database
                return null;
            }
        }
    }
}
