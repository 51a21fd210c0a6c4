using Android.App;
using Android.Content;
using Android.Widget;
using DownMusicTube.Activities;
using DownMusicTube.DataBase;
using System.IO;

namespace DownMusicTube.Adapters
{
    public partial class PlaylistAdapter
    {
        /// <summary>
        /// Acts on row position for the chosen menu item: plays the file by its type, or removes
        /// the row from the favourites through PlaylistProvider and reloads the list.
        /// </summary>
        void VerificaFile(int itemId, int position)
        {
            var playlist = Videos[position];
            _typeArquivo = playlist.Tipo == "V" ? "video/*" : "audio/*";
            switch (itemId)
            {
                case Resource.Id.action_play:
                    Reproduzir(_context, playlist.Data, _typeArquivo);
                    break;
                case Resource.Id.action_remove:
                    _context.ContentResolver.Delete(PlaylistProvider.CONTENT_URI, "_id = ?", new[] { playlist._id.ToString() });
                    _fragment.LoadData();
                    break;
            }
        }

        /// <summary>
        /// Opens the file in MX Player when it is the chosen player (TipoPlayer 0), otherwise lets
        /// the user choose the app.
        /// </summary>
        internal static void Reproduzir(Activity context, string path, string type)
        {
            if (!File.Exists(path))
            {
                Toast.MakeText(context, "Arquivo não encontrado!", ToastLength.Long).Show();
                return;
            }

            var intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(Android.Net.Uri.Parse("file://" + path), type);
            if (MainActivity.TipoPlayer == 0)
            {
                intent.SetPackage("com.mxtech.videoplayer.ad");
                context.StartActivity(intent);
            }
            else
            {
                context.StartActivity(Intent.CreateChooser(intent, "Reproduzir com"));
            }
        }
    }
}
