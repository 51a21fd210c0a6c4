using System.IO;
using System.Text;
using Xunit;

namespace DownMusicTube.Tests
{
    public class BrowserTests : DeviceTest
    {
        [Fact]
        public void ConvertersSaveTheOpenVideoAsMp3AndMp4()
        {
            Phone.Start();
            var page = Do("nav nav_youtube", "open https://www.youtube.com/watch?v=mD7rV1kF3sX");
            Assert.Contains("WebView https://www.youtube.com/watch?v=mD7rV1kF3sX \"Midnight Drive\"", page);

            Assert.Contains("Toast: Download completed!", Do("menu action_setting"));
            // The file starts with a tag line of title, channel and length in milliseconds: 187000
            // ms is the 3:07 that search shows for this song.
            Assert.StartsWith("DMTAG|Midnight Drive|Silver Lane|187000\n", Encoding.UTF8.GetString(File.ReadAllBytes(Mp3 + "Midnight Drive.mp3")));
            Assert.Contains("Toast: Download completed!", Do("menu action_mp4"));
            Assert.StartsWith("DMTAG|Midnight Drive|", Encoding.UTF8.GetString(File.ReadAllBytes(Mp4 + "Midnight Drive.mp4")));
        }

        [Fact]
        public void ConvertersExplainWhyNothingWasSaved()
        {
            Phone.Start();

            var home = Do("nav nav_youtube");
            Assert.Contains("WebView https://m.youtube.com/ \"YouTube\"", home);
            // With no watch page open, the MP4 converter asks for a video to be chosen first.
            Assert.Contains("Toast: Selecione o vídeo que deseja realizar o download.", Do("menu action_mp4"));
            Do("open https://www.youtube.com/watch?v=oW5sL3eP7zQ");
            // A video that is too long gives this toast, and neither converter writes a file.
            Assert.Contains("Toast: Your Video is too long. Try in MP4 Format.", Do("menu action_setting"));
            Assert.Empty(Directory.GetFiles(Mp3));
            Assert.Empty(Directory.GetFiles(Mp4));
        }
    }
}
