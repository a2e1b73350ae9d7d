/*
 * Drives the ultra_light form. Open picks the card and the page, and then the tests write and read
 * that page and compare textBoxRes exactly. The tests check that a written page reads back, that
 * bad input is refused before any card access, that writing page 0 fails, and that reading with no
 * card gives a single message.
 */
using System.Windows.Forms;
using LorveLix.Chinese.ISO14443A;
using Xunit;
using static ISO14443A.Tests.Forms;

namespace ISO14443A.Tests
{
    public class UltraLightTests
    {
        static ultra_light Open(string card, int page)
        {
            Card(card);
            ultra_light form = Show(new ultra_light());
            Get<ComboBox>(form, "comboBoxPage").SelectedIndex = page;
            return form;
        }

        [Fact]
        public void PageWrittenReadsBack()
        {
            using (ultra_light form = Open("UL", 6))
            {
                Set(form, "textBoxInput", "CAFEBABE");
                Click(form, "btnWrite");
                // The write result lists the 7-byte ID, the type and the page with the written
                // data.
                Assert.Equal("ID: 046B219A3F5280\r\nType: Ultra_light\r\nPage 6 written: CAFEBABE", Text(form, "textBoxRes"));

                Click(form, "btnRead");
                Assert.Equal("ID: 046B219A3F5280\r\nType: Ultra_light\r\nPage 6: CAFEBABE", Text(form, "textBoxRes"));
            }
        }

        [Fact]
        public void EmptyOrNonHexInputIsRefused_IdPageAndMissingCardFail()
        {
            // Page 0 holds UID bytes on an Ultralight, so a well-formed write to it still fails.
            using (ultra_light form = Open("UL", 0))
            {
                Set(form, "textBoxInput", "");
                Click(form, "btnWrite");
                Set(form, "textBoxInput", "XYZ");
                Click(form, "btnWrite");
                // Neither the empty input nor "XYZ" reached the card, so the result box is still
                // empty.
                Assert.Equal("", Text(form, "textBoxRes"));

                Set(form, "textBoxInput", "11223344");
                Click(form, "btnWrite");
                Assert.EndsWith("\r\nWriting failed!", Text(form, "textBoxRes"));

                Card("NONE");
                Click(form, "btnRead");
                // The whole result box is replaced by this message, not added to.
                Assert.Equal("No tag found!", Text(form, "textBoxRes"));
            }
        }
    }
}
