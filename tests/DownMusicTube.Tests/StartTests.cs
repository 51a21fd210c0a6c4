/*
 * Checks what starting the app sets up, how the drawer behaves and how the update check handles a
 * remote list. A start opens the search fragment, creates the Mp3 and Mp4 folders, stores player 1
 * in configuration and keeps a single Atualizacao row. The update tests publish a list, start once
 * to store it, publish another list and run a fresh Launcher. A changed row Id shows that the
 * stored entry was replaced, and a missing or empty remote list produces an error toast.
 */
using System.IO;
using DownMusicTube.Activities;
using DownMusicTube.Models;
using Xunit;

namespace DownMusicTube.Tests
{
    public class StartTests : DeviceTest
    {
        [Fact]
        public void StartShowsTheSearchScreenAndPreparesThePhone()
        {
            var screen = Phone.Start();

            Assert.Contains("[MainActivity] PesquisaYoutubeFragment", screen);
            // The musicaApi list is not rendered at start, so no results show before a search.
            Assert.DoesNotContain("list musicaApi", screen);
            Assert.True(Directory.Exists(Mp3) && Directory.Exists(Mp4));
            Assert.Equal(1, Query("SELECT Player FROM configuration", c => c.MoveToFirst() ? c.GetInt(0) : -1));
            Assert.Single(Table<Atualizacao>().GetObjects());
        }

        [Fact]
        public void DrawerChecksTheItemClosesAndShowsTheSearchBoxOnlyOnTheSearchScreen()
        {
            Phone.Start();

            Assert.Contains("drawer: open", Do("menu home"));
            var favourites = Do("nav nav_favorito");
            Assert.Contains("Snackbar: You selected: Favoritos", favourites);
            Assert.Contains("drawer: closed, checked: nav_favorito", favourites);
            Assert.Contains("[MainActivity] FavoritoFragment", favourites);
            // The search box belongs only to the nav_musicas screen: it is absent on favourites
            // and on nav_search.
            Assert.DoesNotContain("menu_pesquisa", favourites);
            Assert.DoesNotContain("menu_pesquisa", Do("nav nav_search"));
            Assert.Contains("toolbar: menu_pesquisa", Do("nav nav_musicas"));
        }

        const string Stored = "[{\"Versao\": 1, \"DataAtualizacao\": \"2026-12-01\", \"HoraAtualizacao\": \"10:00\"}]";

        /// <summary>
        /// The stored entry is replaced when the version matches and the date is later or the hour
        /// is later on the same date, and also when the version differs even with an earlier date.
        /// It is kept when the entry is identical or when the version matches and the date is
        /// earlier.
        /// </summary>
        [Theory]
        [InlineData("[{\"Versao\": 1, \"DataAtualizacao\": \"2026-12-02\", \"HoraAtualizacao\": \"09:00\"}]", true)]
        [InlineData("[{\"Versao\": 0, \"DataAtualizacao\": \"2026-11-01\", \"HoraAtualizacao\": \"10:00\"}]", true)]
        [InlineData("[{\"Versao\": 1, \"DataAtualizacao\": \"2026-12-01\", \"HoraAtualizacao\": \"11:00\"}]", true)]
        [InlineData(Stored, false)]
        [InlineData("[{\"Versao\": 1, \"DataAtualizacao\": \"2026-11-30\", \"HoraAtualizacao\": \"09:00\"}]", false)]
        public void UpdateCheckReplacesTheStoredListOnlyWhenTheRemoteOneIsNewer(string published, bool replaced)
        {
            Publish(Stored);
            Phone.Start();
            var first = Table<Atualizacao>().GetObjects()[0];

            Publish(published);
            // A second Launcher reruns the start against the newly published list, and its output
            // is discarded because only the table is checked.
            new DownMusicTube.Device.Launcher(TextWriter.Null).Start();

            var now = Table<Atualizacao>().GetObjects();
            Assert.Single(now);
            Assert.Equal(replaced, now[0].Id != first.Id);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("[]")]
        public void FailedUpdateCheckShowsTheErrorToast(string published)
        {
            Publish(Stored);
            Phone.Start();
            Publish(published);

            Assert.Contains("Toast: Erro. Por favor, tente novamente", new DownMusicTube.Device.Launcher(TextWriter.Null).Start());
        }
    }
}
