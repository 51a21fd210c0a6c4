using Android.Widget;
using DownMusicTube.DataBase;

namespace DownMusicTube.Adapters
{
    public partial class VideoAdapter
    {
        /// <summary>
        /// Acts on row position for the chosen menu item: plays the video with the chosen player,
        /// or adds it to the favourites under its media _id.
        /// </summary>
        void VerificaFile(int itemId, int position)
        {
            var video = Videos[position];
            switch (itemId)
            {
                case Resource.Id.action_play:
                    PlaylistAdapter.Reproduzir(_context, video.Data, "video/*");
                    break;
                case Resource.Id.action_favorite:
                    var downTubeDatabase = new DownTubeDataBase(_context);
                    var database = downTubeDatabase.WritableDatabase;
                    database.ExecSQL("INSERT INTO playlist(_id, Data, Title, Album, Artist, Duration, Tipo) VALUES(?, ?, ?, ?, ?, ?, 'V')",
                        new Java.Lang.Object[] { video.Id, video.Data, video.Title, video.Album, video.Artist, video.Duration });
                    database.Close();
                    downTubeDatabase.Dispose();
                    Toast.MakeText(_context, "Adicionado aos favoritos!", ToastLength.Short).Show();
                    break;
            }
        }
    }
}
