/*
 * Drives the settings screen through text commands and checks what it shows, stores and launches.
 * Choosing in the player dialog switches the row label, MainActivity.TipoPlayer and the Player
 * column of the configuration table together. The second test empties that table after the dialog
 * opens and before a choice is made, so the choice has to insert a row rather than update one. The
 * last test checks the intents handed to other apps by the drawer and action-bar entries.
 */
using DownMusicTube.Activities;
using Xunit;

namespace DownMusicTube.Tests
{
    public class SettingsTests : DeviceTest
    {
        [Fact]
        public void PlayerChoiceIsStoredAndShown()
        {
            Phone.Start();
            Assert.Contains("0: Player de streaming | Sistema de escolhar", Do("nav nav_configuracao"));

            Do("tap 0");
            Assert.Contains("0: Player de streaming | MX Player", Do("dialog 0"));
            // Choosing item 0 sets TipoPlayer to 0 and shows the other label; choosing item 1
            // below brings back the label shown at start.
            Assert.Equal(0, MainActivity.TipoPlayer);

            Do("tap 0");
            Assert.Contains("0: Player de streaming | Sistema de escolhar", Do("dialog 1"));
            Assert.Equal(1, MainActivity.TipoPlayer);
            // The column is read back as text, so the stored value is compared with "1" and not
            // with a number.
            Assert.Equal("1", Query("SELECT Player FROM configuration", c => c.MoveToFirst() ? c.GetString(0) : null));

            Do("nav nav_musicas");
            Assert.Contains("0: Ocean Lights", Do("search ocean"));
        }

        [Fact]
        public void PlayerChoiceWithAnEmptyTableInsertsTheRow()
        {
            Phone.Start();
            Do("nav nav_configuracao", "tap 0");
            // "tap 0" above has already opened the dialog, so the table is empty at the moment the
            // choice is made.
            using (var helper = new DataBase.DownTubeDataBase(Android.App.Application.Context))
                helper.WritableDatabase.ExecSQL("DELETE FROM configuration");

            Do("dialog 0");

            // Reading every row instead of only the first checks that exactly one row exists and
            // that it holds the chosen "0".
            Assert.Equal(new[] { "0" }, Query("SELECT Player FROM configuration", c =>
            {
                var players = new System.Collections.Generic.List<string>();
                while (c.MoveToNext())
                    players.Add(c.GetString(0));
                return players;
            }));
        }

        [Fact]
        public void LinksOpenTheOtherApps()
        {
            Phone.Start();

            Assert.Contains("Intent to other apps: action=android.intent.action.SEND type=message/rfc822 package= data= extras={android.intent.extra.EMAIL=[contato@support.example]}", Do("nav nav_contato"));
            // The drawer entry and the action-bar item are expected to produce the same share
            // chooser, so one string serves both assertions.
            var share = "Intent to other apps: chooser \"Compartilhar App\" over action=android.intent.action.SEND type=text/plain package= data= extras={android.intent.extra.TEXT=MusicTube - https://play.google.com/store/apps/details?id=com.bucketmusicbraravel}";
            Assert.Contains(share, Do("nav nav_compartilhar"));
            Assert.Contains(share, Do("menu actionbar_compartilhar"));
            Assert.Contains("action=android.intent.action.VIEW type= package= data=http://pastebin.com/raw/mP8wtSGj", Do("nav nav_politica"));
            Assert.Contains("action=android.intent.action.VIEW type= package= data=market://details?id=com.bucketmusicbraravel", Do("menu actionbar_avaliar"));
        }
    }
}
