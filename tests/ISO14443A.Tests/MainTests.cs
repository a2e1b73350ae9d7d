/*
 * Checks the main window's texts and its Help and Test buttons on an S50 card. It also checks that
 * UIInfo picks Chinese texts under a zh-CN UI culture. The culture test restores the previous
 * culture and reloads the texts, so later tests see English again.
 */
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using LorveLix.Chinese;
using LorveLix.Chinese.ISO14443A;
using Xunit;
using static ISO14443A.Tests.Forms;

namespace ISO14443A.Tests
{
    public class MainTests
    {
        [Fact]
        public void MainWindowShowsTextsAndReaderVersion_HelpOpensItsText()
        {
            Card("S50");
            using (ISO14443AMain main = Show(new ISO14443AMain()))
            {
                Assert.Equal("Protocol: ISO14443A", Text(main, "lblRFID"));
                Assert.Equal("RFID version: ", Text(main, "lblHardwareVersion"));
                Assert.Equal("DeviceAPI stand-in 1.0", Text(main, "lblVersion"));

                Click(main, "buttonHelp");
                HelpForm help = null;
                // Help is not modal, so it is found among the open forms, not in Answered.
                foreach (Form open in Application.OpenForms)
                {
                    help = open as HelpForm ?? help;
                }
                Assert.NotNull(help);
                Assert.Equal("Help", help.Text);
                Assert.Contains("FFFFFFFFFFFF", Text(help, "txtHelp"));
                help.Close();

                // The test form opens modally; it is answered with OK and ends up disposed.
                Click(main, "buttonTest");
                Assert.IsType<TestCardForm>(Answered.Single());
                Assert.True(Answered.Single().IsDisposed);
            }
        }

        [Fact]
        public void ChineseUICultureGivesTheChineseTexts()
        {
            CultureInfo before = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // Only the UI culture is changed, and the texts are reloaded, since the language
                // is picked at load time.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-CN");
                UIInfo.GetControlName("RFID_HF_14443A", "TestCardForm");
                Assert.Equal(UIInfo.LanguageType.CN, UIInfo.languageType);
                Assert.Equal("读卡", new UIInfo.ControlName()["btnTest", "TestCardForm"]);
            }
            finally
            {
                // The culture is restored and reloaded in finally, so a failed assert cannot leave
                // Chinese texts for other tests. The last assert confirms the reload.
                Thread.CurrentThread.CurrentUICulture = before;
                UIInfo.GetControlName("RFID_HF_14443A", "TestCardForm");
            }
            Assert.Equal("Read", new UIInfo.ControlName()["btnTest", "TestCardForm"]);
        }
    }
}
