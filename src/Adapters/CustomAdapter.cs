/*
 * Binds each cursor row to the ItemLayoutPlayer layout. The title comes from a parallel list
 * indexed by cursor position, and the description comes from the cursor's Player column.
 */
using Android.App;
using Android.Content;
using Android.Database;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace DownMusicTube.Adapters
{
    public class CustomAdapter : CursorAdapter
    {
        /// <summary>
        /// Indexed by cursor position. It must hold at least as many entries as the cursor has
        /// rows, or BindView throws.
        /// </summary>
        public List<string> Dados;
        private readonly Activity _context;
        public CustomAdapter(Activity context, ICursor cursor, List<string> dados) : base(context, cursor)
        {
            Dados = dados;
            _context = context;
        }

        public override void BindView(View view, Context context, ICursor cursor)
        {
            var titulo = view.FindViewById<TextView>(Resource.Id.titulo);
            var descricao = view.FindViewById<TextView>(Resource.Id.descricao);

            titulo.Text = Dados[cursor.Position];

            var player = cursor.GetInt(cursor.GetColumnIndex("Player"));
            descricao.Text = "Sistema de escolhar";
            // Only a Player value of 0 replaces the default description; any other value keeps it.
            if (player == 0)
                descricao.Text = "MX Player";
        }

        public override View NewView(Context context, ICursor cursor, ViewGroup parent)
        {
            return _context.LayoutInflater.Inflate(Resource.Layout.ItemLayoutPlayer, parent, false);
        }
    }
}
