/*
 * Keeps the photo library in one SQLite file, opened when the object is made, with folders and
 * their ticks, files waiting to be imported, one row per imported photo and that photo's
 * orientation variants. Every method builds its SQL through Command, which binds the values by
 * position, and runs it while holding the lock on this object, so a transaction or a read loop is
 * not mixed with another thread's statements through the same object. Data goes Folders, then
 * Queue, then Originals and CARCI. A folder is removed in two calls, DeleteFolder_FirstStep and
 * then DeleteFolder.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;

namespace oblaria
{
    /// <summary>
    /// A folder of photos in the library.
    /// </summary>
    public class FolderNode
    {
        /// <summary>
        /// Row id in Folders. It is zero on a new node until AddNewGroupFolderNode or
        /// ReadRootFolderNodes fills it.
        /// </summary>
        public int IdFolders;
        public int IdUpperFolders;
        public string Path;
        public string Name;
        public FolderNodeTypes Type;
        /// <summary>
        /// Stored as 1 or 0 in the Chacked column; a new node starts ticked.
        /// </summary>
        public bool chacked = true;
        /// <summary>
        /// Count of Originals rows carrying this folder's id, filled only by ReadRootFolderNodes.
        /// ToString puts it in brackets after the path, so a folder with 12 photos reads "path
        /// (12)".
        /// </summary>
        public int NumberOfImages;

        public FolderNode(string path, string name, FolderNodeTypes type)
        {
            Path = path;
            Name = name;
            Type = type;
        }

        public override string ToString()
        {
            return Path + " (" + NumberOfImages + ")";
        }
    }

    /// <summary>
    /// A file waiting to be imported.
    /// </summary>
    public class QueueElement
    {
        /// <summary>
        /// Row id in Queue, the key DeleteFromQueue removes by.
        /// </summary>
        public int IdQueue;
        public string FullName;
        public int IdFolders;

        public QueueElement(int idQueue, string fullName, int idFolders)
        {
            IdQueue = idQueue;
            FullName = fullName;
            IdFolders = idFolders;
        }
    }

    /// <summary>
    /// What a writing query did.
    /// </summary>
    public class DbQueryResult
    {
        public int RowsAffected;
        /// <summary>
        /// Value of last_insert_rowid() read right after the insert, under the same lock.
        /// </summary>
        public long LastInsertId;
    }

    /// <summary>
    /// The local library database: &lt;base&gt;\database\maindb2.db, an SQLite file. Tables: Folders
    /// (the folders and their ticks), Queue (files waiting), Originals (one row per imported photo,
    /// by MD5) and CARCI (eight orientation variants per photo with their Lab grids). One
    /// connection serves every thread; each call holds it alone.
    /// </summary>
    public class DataModel_Local1
    {
        /// <summary>
        /// The single connection for every call. It is opened in the constructor and closed only by
        /// close.
        /// </summary>
        private SqliteConnection connection;

        public DataModel_Local1()
        {
            // The path is built with backslashes, and then every backslash in it, including any in
            // the base folder, is turned into the platform's separator. Where that separator is
            // '/', "\database\maindb2.db" becomes "/database/maindb2.db".
            string file = MainForm.Instance.GetCurrentMyPicturesFolder() + "\\database\\maindb2.db";
            file = file.Replace('\\', System.IO.Path.DirectorySeparatorChar);
            connection = new SqliteConnection("Data Source=" + file + ";Version=3;");
            connection.Open();
            // Each table is created only when it is missing, so opening an existing library keeps
            // its rows. The index on Originals.MD5 speeds searches of that table by MD5.
            Execute("CREATE TABLE IF NOT EXISTS Folders (IdFolders INTEGER PRIMARY KEY AUTOINCREMENT, IdUpperFolders INTEGER, Path TEXT, Name TEXT, Type INTEGER, Chacked INTEGER)");
            Execute("CREATE TABLE IF NOT EXISTS Queue (IdQueue INTEGER PRIMARY KEY AUTOINCREMENT, FullName TEXT, IdFolders INTEGER)");
            Execute("CREATE TABLE IF NOT EXISTS Originals (IdOriginals INTEGER PRIMARY KEY AUTOINCREMENT, MD5 TEXT, FullName TEXT, IdFolders INTEGER, IsAbstract INTEGER)");
            Execute("CREATE TABLE IF NOT EXISTS CARCI (IdCARCI INTEGER PRIMARY KEY AUTOINCREMENT, IdFolders INTEGER, MD5 TEXT, OrientationOrig INTEGER, OrientationCurrent INTEGER, Mirror INTEGER, L90 INTEGER, R90 INTEGER, R180 INTEGER, LabData TEXT)");
            Execute("CREATE INDEX IF NOT EXISTS OriginalsMD5 ON Originals (MD5)");
        }

        private SqliteCommand Command(string sql, params object[] values)
        {
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.Add(new SqliteParameter("@p" + i, values[i]));
            }
            return command;
        }

        /// <summary>
        /// Returns the number of rows the statement changed.
        /// </summary>
        private int Execute(string sql, params object[] values)
        {
            lock (this)
            {
                using (SqliteCommand command = Command(sql, values)) return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Inserts the folder and writes its new row id and parent id back into the node. The
        /// INSERT and the last_insert_rowid query share one lock, so no other insert through this
        /// object can come between them and change the id read. The long id is cast to int.
        /// </summary>
        public DbQueryResult AddNewGroupFolderNode(ref FolderNode folderNode, int idUpperFolders)
        {
            DbQueryResult result = new DbQueryResult();
            lock (this)
            {
                using (SqliteCommand command = Command("INSERT INTO Folders (IdUpperFolders, Path, Name, Type, Chacked) VALUES (@p0, @p1, @p2, @p3, @p4)",
                    idUpperFolders, folderNode.Path, folderNode.Name, (int)folderNode.Type, folderNode.chacked ? 1 : 0))
                {
                    result.RowsAffected = command.ExecuteNonQuery();
                }
                using (SqliteCommand command = Command("SELECT last_insert_rowid()"))
                {
                    result.LastInsertId = (long)command.ExecuteScalar();
                }
            }
            folderNode.IdFolders = (int)result.LastInsertId;
            folderNode.IdUpperFolders = idUpperFolders;
            return result;
        }

        /// <summary>
        /// Every folder with its tick and the number of photos imported from it.
        /// </summary>
        public ArrayList ReadRootFolderNodes()
        {
            ArrayList folders = new ArrayList();
            // The COUNT subquery gives 0 for a folder with no imported photos, so every folder is
            // listed, in order of creation.
            lock (this)
            {
                using (SqliteCommand command = Command("SELECT f.IdFolders, f.IdUpperFolders, f.Path, f.Name, f.Type, f.Chacked, (SELECT COUNT(*) FROM Originals o WHERE o.IdFolders = f.IdFolders) FROM Folders f ORDER BY f.IdFolders"))
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Columns are read by position, in the order of the SELECT list.
                        FolderNode node = new FolderNode(reader.GetString(2), reader.GetString(3), (FolderNodeTypes)reader.GetInt32(4));
                        node.IdFolders = reader.GetInt32(0);
                        node.IdUpperFolders = reader.GetInt32(1);
                        node.chacked = reader.GetInt32(5) != 0;
                        node.NumberOfImages = reader.GetInt32(6);
                        folders.Add(node);
                    }
                }
            }
            return folders;
        }

        public void UpdateFolderNodes_Chacked(FolderNode folderNode)
        {
            Execute("UPDATE Folders SET Chacked = @p0 WHERE IdFolders = @p1", folderNode.chacked ? 1 : 0, folderNode.IdFolders);
        }

        /// <summary>
        /// All files go in one transaction. When an insert throws, the transaction is disposed
        /// without Commit and none of the files are kept. Every item must be a FileData, or the
        /// foreach cast throws. An empty list commits nothing.
        /// </summary>
        public void InsertIdFoldersAndFilesToQueue(ArrayList fileDatas, int idFolders)
        {
            lock (this)
            {
                using (SqliteTransaction transaction = connection.BeginTransaction())
                {
                    foreach (FileData file in fileDatas)
                    {
                        using (SqliteCommand command = Command("INSERT INTO Queue (FullName, IdFolders) VALUES (@p0, @p1)", file.FullName, idFolders)) command.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Oldest first: AUTOINCREMENT ids only grow, so ordering by IdQueue gives the order of
        /// insertion.
        /// </summary>
        public ArrayList GetQueueElementsArrayList()
        {
            ArrayList queue = new ArrayList();
            lock (this)
            {
                using (SqliteCommand command = Command("SELECT IdQueue, FullName, IdFolders FROM Queue ORDER BY IdQueue"))
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read()) queue.Add(new QueueElement(reader.GetInt32(0), reader.GetString(1), reader.GetInt32(2)));
                }
            }
            return queue;
        }

        public void DeleteFromQueue(QueueElement queueElement)
        {
            Execute("DELETE FROM Queue WHERE IdQueue = @p0", queueElement.IdQueue);
        }

        /// <summary>
        /// Rows of the table whose column equals the value; table and column are the caller's names.
        /// </summary>
        public int ReadCountOfRows(string table, string column, DbType type, string value)
        {
            lock (this)
            {
                // Only the value is bound, as @p0. Its DbType is then set to the given type, so
                // the string is passed to the database as that type. COUNT comes back as a long,
                // which Convert turns into an int.
                using (SqliteCommand command = Command("SELECT COUNT(*) FROM " + table + " WHERE " + column + " = @p0", value))
                {
                    command.Parameters[0].DbType = type;
                    return Convert.ToInt32(command.ExecuteScalar());
                }
            }
        }

        /// <summary>
        /// IsAbstract is stored as 1 or 0.
        /// </summary>
        public void InsertNewFileToOriginals(QueueElement queueElement, string md5, bool isAbstract)
        {
            Execute("INSERT INTO Originals (MD5, FullName, IdFolders, IsAbstract) VALUES (@p0, @p1, @p2, @p3)", md5, queueElement.FullName, queueElement.IdFolders, isAbstract ? 1 : 0);
        }

        /// <summary>
        /// All variants are written in one transaction. LabData is taken from GetLabData, so it is
        /// the grid as the element is currently turned. IdCARCI is not written: the database
        /// assigns it, and the elements keep whatever IdCARCI they had.
        /// </summary>
        public void InsertNewCARCIToDB(ArrayList carciElements)
        {
            lock (this)
            {
                using (SqliteTransaction transaction = connection.BeginTransaction())
                {
                    foreach (CARCIElement e in carciElements)
                    {
                        using (SqliteCommand command = Command("INSERT INTO CARCI (IdFolders, MD5, OrientationOrig, OrientationCurrent, Mirror, L90, R90, R180, LabData) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)",
                            e.IdFolders, e.MD5, (int)e.OrientationOrig, (int)e.OrientationCurrent, e.Mirror ? 1 : 0, e.L90 ? 1 : 0, e.R90 ? 1 : 0, e.R180 ? 1 : 0, e.GetLabData()))
                        {
                            command.ExecuteNonQuery();
                        }
                    }
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// The CARCI rows of the folders ticked in the list (MainForm.GetIdsOfSelectedFolders),
        /// with their grids still as LabData text.
        /// </summary>
        public ArrayList SelectAllCARCIToArrayList()
        {
            // The id list comes in brackets, such as "(3, 7)". Trimming the brackets and splitting
            // on commas gives 3 and 7, which are bound as @p0 and @p1, and the query reads IN
            // (@p0, @p1). An entry that is not an integer makes int.Parse throw before the
            // database is queried.
            string[] ids = MainForm.Instance.GetIdsOfSelectedFolders().Trim('(', ')').Split(',');
            object[] values = new object[ids.Length];
            string[] names = new string[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                values[i] = int.Parse(ids[i].Trim());
                names[i] = "@p" + i;
            }
            ArrayList rows = new ArrayList();
            lock (this)
            {
                using (SqliteCommand command = Command("SELECT IdCARCI, IdFolders, MD5, OrientationOrig, OrientationCurrent, Mirror, L90, R90, R180, LabData FROM CARCI WHERE IdFolders IN (" + string.Join(", ", names) + ") ORDER BY IdCARCI", values))
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Only LabData holds the grid. Until ParseLabData runs, the L, A and B
                        // properties read zero.
                        CARCIElement e = new CARCIElement();
                        e.IdCARCI = reader.GetInt32(0);
                        e.IdFolders = reader.GetInt32(1);
                        e.MD5 = reader.GetString(2);
                        e.OrientationOrig = (ENUM_ORIENTATION)reader.GetInt32(3);
                        e.OrientationCurrent = (ENUM_ORIENTATION)reader.GetInt32(4);
                        e.Mirror = reader.GetInt32(5) != 0;
                        e.L90 = reader.GetInt32(6) != 0;
                        e.R90 = reader.GetInt32(7) != 0;
                        e.R180 = reader.GetInt32(8) != 0;
                        e.LabData = reader.GetString(9);
                        rows.Add(e);
                    }
                }
            }
            return rows;
        }

        /// <summary>
        /// First step of removing a folder: the folder and the files it still had waiting.
        /// </summary>
        public void DeleteFolder_FirstStep(int idFolders)
        {
            // Each statement commits on its own. The folder's Originals and CARCI rows stay until
            // DeleteFolder is called with the same id.
            Execute("DELETE FROM Queue WHERE IdFolders = @p0", idFolders);
            Execute("DELETE FROM Folders WHERE IdFolders = @p0", idFolders);
        }

        /// <summary>
        /// Second step: the photos imported from the folder and their variants.
        /// </summary>
        public void DeleteFolder(int idFolders)
        {
            // The variants are deleted before the photos they belong to.
            Execute("DELETE FROM CARCI WHERE IdFolders = @p0", idFolders);
            Execute("DELETE FROM Originals WHERE IdFolders = @p0", idFolders);
        }

        /// <summary>
        /// Empties the photo tables and the queue but keeps every Folders row with its tick.
        /// AUTOINCREMENT ids go on counting from where they were.
        /// </summary>
        public void CleanAllImagesFromDB()
        {
            Execute("DELETE FROM CARCI");
            Execute("DELETE FROM Originals");
            Execute("DELETE FROM Queue");
        }

        public void close()
        {
            lock (this)
            {
                connection.Close();
            }
        }
    }
}
