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
            Place(MainActivity.RootPath + "outside.mp3", "Outside", "Nobody", 1000);

            var songs = Do("nav nav_search");
            Assert.Contains("0: Ocean Lights | 03:25 | Blue Harbor", songs);
            Assert.Contains("1: Ocean Waves for Deep Sleep - One Hour Relaxing Mix | 01:02:03 | Calm Studio", songs);
            Assert.Contains("list listAudios: 2 rows", songs);

            Assert.Contains("list listAudios: 2 rows", Do("hold 1", "popup action_delete", "dialog Não"));
            var left = Do("tap 0 imageMore", "popup action_delete", "dialog Sim");
            Assert.Contains("list listAudios: 1 rows", left);
            Assert.Contains("0: Ocean Waves", left);
            Assert.False(File.Exists(Mp3 + "Ocean Lights.aac"));
            Assert.True(File.Exists(Mp3 + "Ocean Waves for Deep Sleep - One Hour Relaxing Mix.aac"));
        }
    }
}
