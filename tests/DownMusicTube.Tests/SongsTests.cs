/*
 * Checks the song list built from files on the phone and deleting from it. Two downloads and a
 * file in the Mp3 folder are listed, while a file directly under RootPath is not, which gives
 * three rows. A delete started by a long press or by the row's more button removes the row and the
 * file only when the dialog is answered with Sim.
 */
using System.IO;
using DownMusicTube.Activities;
using Xunit;

namespace DownMusicTube.Tests
{
    public class SongsTests : DeviceTest
    {
        [Fact]
        public void SongsOnThePhoneAreListedAndTheChosenOneDeletedAfterSim()
        {
            Phone.Start();
            Download("ocean", 0);
            Download("ocean", 1);
            Place(Mp3 + "zebra.mp3", "Zebra Crossing", "Nobody", 1000);
            Place(MainActivity.RootPath + "outside.mp3", "Outside", "Nobody", 1000);

            var songs = Do("nav nav_search");
            Assert.Contains("0: Ocean Lights | 03:25 | Blue Harbor", songs);
            Assert.Contains("1: Ocean Waves for Deep Sleep - One Hour Relaxing Mix | 01:02:03 | Calm Studio", songs);
            Assert.Contains("list listAudios: 3 rows", songs);

            Scroll();
            var kept = Do("hold 1", "popup action_delete", "dialog Não");
            Assert.Equal(1, Popups(kept));
            Assert.Contains("list listAudios: 3 rows", kept);
            var left = Do("tap 0 imageMore", "popup action_delete", "dialog Sim");
            Assert.Equal(1, Popups(left));
            Assert.Contains("list listAudios: 2 rows", left);
            // Once row 0 is gone, the second download moves to index 0, so the next delete at
            // index 0 removes it and leaves Zebra Crossing first.
            Assert.Contains("0: Ocean Waves", left);
            Assert.False(File.Exists(Mp3 + "Ocean Lights.aac"));
            Assert.Contains("0: Zebra Crossing", Do("hold 0", "popup action_delete", "dialog Sim"));
            Assert.False(File.Exists(Mp3 + "Ocean Waves for Deep Sleep - One Hour Relaxing Mix.aac"));
        }
    }
}
