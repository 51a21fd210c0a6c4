/*
 * Exposes a read-only view of audio items. Audios wraps the private _audios collection, so changes
 * made to _audios show through the wrapper and its change notifications.
 */
using DownTubeMusic.PCL.Models;
using System.Collections.ObjectModel;

namespace DownMusicTube.ViewModel
{
    public class AudiosViewModel
    {
        public ReadOnlyObservableCollection<Audio> Audios { get; private set; }
        readonly ObservableCollection<Audio> _audios = new ObservableCollection<Audio>();

        public AudiosViewModel()
        {
            Audios = new ReadOnlyObservableCollection<Audio>(_audios);
        }
    }
}
