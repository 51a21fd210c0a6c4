/*
 * Defines DownMusicTube.db3 for Android's SQLiteOpenHelper, which calls OnCreate the first time
 * the file is opened and OnUpgrade when DatabaseVersion exceeds the stored version. OnCreate
 * builds the playlist, configuration and Musicas tables, and PlaylistProvider reads playlist.
 */
using Android.Content;
using Android.Database;
using Android.Database.Sqlite;

namespace DownMusicTube.DataBase
{
    public class DownTubeDataBase : SQLiteOpenHelper
    {
        /// <summary>
        /// playlist._id has no primary key or uniqueness constraint, so duplicate ids are accepted.
        /// </summary>
        const string create_table_playlist = @"
CREATE TABLE [playlist] ( 
	[_id] INTEGER, 
	[Data] VARCHAR(250) NULL, 
	[Title] VARCHAR(100) NULL, 
	[Album] VARCHAR(100) NULL, 
	[Artist] VARCHAR(100) NULL,
	[Duration] VARCHAR(20) NULL,
	[Tipo] CHAR(1) NULL  
)";

        const string create_table_config = @"
CREATE TABLE [configuration] ( 
	[_id] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL UNIQUE, 
	[Player] CHAR(1) NULL 
)";

        const string create_table_musicas = @"
CREATE TABLE [Musicas] ( 
	[_id] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL UNIQUE, 
	[id] VARCHAR(250) NULL, 
	[title] VARCHAR(100) NULL, 
	[urlVideo] VARCHAR(100) NULL,
	[urlImg] VARCHAR(250) NULL,
	[duracao] VARCHAR(20) NULL,
	[ano] VARCHAR(100) NULL,
	[channel] VARCHAR(100) NULL 
)";

        const string create_table_atualizacao = @"
CREATE TABLE [Musicas] ( 
	[_id] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL UNIQUE, 
	[Versao] INTEGER NULL, 
	[DataAtualizacao] VARCHAR(30) NULL,
	[HoraAtualizacao] VARCHAR(15) NULL  
)";

        const string DatabaseName = "DownMusicTube.db3";
        /// <summary>
        /// Raising this makes the helper call OnUpgrade on existing files, and OnUpgrade throws.
        /// </summary>
        const int DatabaseVersion = 1;

        public DownTubeDataBase(Context context) : base(context, DatabaseName, null, DatabaseVersion) { }

        public override void OnCreate(SQLiteDatabase db)
        {
            // Runs only when the file does not yet exist, so tables added here are not created on
            // devices that already have the file.
            db.ExecSQL(create_table_playlist);
            db.ExecSQL(create_table_config);
            db.ExecSQL(create_table_musicas);
        }

        public override void OnUpgrade(SQLiteDatabase db, int oldVersion, int newVersion)
        {
            throw new Java.Lang.UnsupportedOperationException();
        }
    }
}
