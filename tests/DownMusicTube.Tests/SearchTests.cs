using System.IO;
using System.Linq;
using System.Text;
using DownMusicTube.Models;
using Xunit;

namespace DownMusicTube.Tests
{
    public class SearchTests : DeviceTest
    {
        [Fact]
        public void SearchListsStoresAndShowsAgainTheMatchingSongs()
        {
            Phone.Start();

            var found = Do("search OCEAN");
            Assert.Contains("0: Ocean Lights | 3:25", found);
            // The search list shows the API's durations, with hours unpadded as in 1:02:03, unlike
            // the zero-padded 04:15 on the nav_search screen.
            Assert.Contains("1: Ocean Waves for Deep Sleep - One Hour Relaxing Mix | 1:02:03", found);
            var summer = Do("search summer");
            Assert.Contains("0: The Longest Summer Road Trip Song Ever Written (Offic... | 4:02", summer);
            // Only the last search is stored: after summer the table holds its one song and none
            // of the ocean results.
            Assert.Equal(new[] { "Lg4hT8uC2dE" }, Table<Musicas>().GetObjects().Select(m => m.id));
            var covers = Do("search drive");
            Assert.Contains("0: Midnight Drive | 3:07", covers);
            Assert.Contains("1: Midnight Drive | 3:19", covers);

            Do("nav nav_search");
            // Coming back to nav_musicas lists the stored drive results again.
            Assert.Contains("1: Midnight Drive | 3:19", Do("nav nav_musicas"));
        }

        [Theory]
        [InlineData(1, "", "Toast: Erro. Por favor, tente novamente")]
        [InlineData(0, "ocean", "Toast: Músicas não encontradas!")]
        [InlineData(null, "ocean", "Toast: Index was out of range")]
        public void SearchFailuresShowTheirToastAndNoSongs(int? publishedVersion, string query, string toast)
        {
            // Null takes the update list down; the other cases publish a list with that Versao.
            Publish(publishedVersion == null ? null : $"[{{\"Versao\": {publishedVersion}, \"DataAtualizacao\": \"2026-12-01\", \"HoraAtualizacao\": \"10:00\"}}]");
            Phone.Start();

            var screen = Do("search " + query);
            Assert.Contains(toast, screen);
            Assert.DoesNotContain("list musicaApi", screen);
        }

        [Fact]
        public void SearchOnAnotherScreenDoesNothing()
        {
            Phone.Start();

            Assert.DoesNotContain("Procurando", Do("nav nav_configuracao", "search ocean"));
            Assert.Empty(Table<Musicas>().GetObjects());
        }

        [Fact]
        public void DownloadSavesTheStreamUnderASafeNameAndScansIt()
        {
            Phone.Start();

            Assert.Contains("Toast: Download completed!", Download("back in black", 0));
            // The slash of AC/DC becomes an underscore in the file name, and 255000 ms is 255 s,
            // shown as 04:15.
            var file = Mp3 + "AC_DC: Back in Black.aac";
            Assert.StartsWith("DMTAG|AC/DC: Back in Black|Thunder Records|255000\n", Encoding.UTF8.GetString(File.ReadAllBytes(file)));
            Assert.Contains("0: AC/DC: Back in Black | 04:15 | Thunder Records", Do("nav nav_search"));
        }
    }
}
