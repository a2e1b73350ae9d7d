/*
 * Drives the Mifare_One form the way a user would, through the helpers in ISO14443A.Tests.Forms.
 * Open picks the card the reader presents and sets the card type, sector and block, and then the
 * tests fill in the text boxes, click buttons and check textBoxRes. A read that follows a write
 * must show the same data back. Refused input must leave the result box empty or show a message.
 * The last test bypasses the form and calls RFID_14443A directly to check the sector range.
 */
using System.Windows.Forms;
using CeReader;
using LorveLix.Chinese.ISO14443A;
using Xunit;
using static ISO14443A.Tests.Forms;

namespace ISO14443A.Tests
{
    public class MifareOneTests
    {
        static Mifare_One Open(string card, int sector, int block)
        {
            Card(card);
            Mifare_One form = Show(new Mifare_One());
            // The S70 entry sits at index 1 and every other card type at index 0.
            Get<ComboBox>(form, "comboBoxTagType").SelectedIndex = card == "S70" ? 1 : 0;
            Get<ComboBox>(form, "comboBoxSector").SelectedIndex = sector;
            Get<ComboBox>(form, "comboBoxBlock").SelectedIndex = block;
            return form;
        }

        [Fact]
        public void BlockWrittenWithKeyAReadsBack()
        {
            using (Mifare_One form = Open("S50", 1, 2))
            {
                Set(form, "textBoxInput", "00112233445566778899AABBCCDDEEFF");
                Click(form, "btnWrite");
                Assert.StartsWith("ID: 5A3C912E\r\nType: S50\r\nAuthentication succeeded.", Text(form, "textBoxRes"));

                Click(form, "btnRead");
                Assert.EndsWith("\r\nSector: 1  Block: 2 data:\r\n00112233445566778899AABBCCDDEEFF", Text(form, "textBoxRes"));
            }
        }

        [Fact]
        public void S70SixteenBlockSectorReadsBack()
        {
            // Block 10 can be chosen here only because S70 sectors 32 to 39 hold 16 blocks instead
            // of 4.
            using (Mifare_One form = Open("S70", 35, 10))
            {
                // Input shorter than a block is padded on the left with zeros. "CAFE" reads back
                // as 28 zeros followed by CAFE, which is 32 hex digits.
                Set(form, "textBoxInput", "CAFE");
                Get<ComboBox>(form, "comboBoxKey").SelectedIndex = 1;
                Click(form, "btnWrite");
                Click(form, "btnRead");
                Assert.EndsWith("\r\n0000000000000000000000000000CAFE", Text(form, "textBoxRes"));
            }
        }

        [Fact]
        public void WrongKeyFailsAuthentication()
        {
            using (Mifare_One form = Open("S50", 3, 0))
            {
                // This key does not match the card's key, so authentication fails before any read.
                Set(form, "textBoxKey", "A0A1A2A3A4A5");
                Click(form, "btnRead");
                Assert.EndsWith("\r\nAuthentication failed!", Text(form, "textBoxRes"));
            }
        }

        /// <summary>
        /// The first two cases target block 0 of sector 0 and the trailer block of sector 1. The
        /// last two give empty input and input that is not hex ("12G4"). In every case the result
        /// box must stay empty.
        /// </summary>
        [Theory]
        [InlineData(0, 0, "00")]
        [InlineData(1, 3, "00")]
        [InlineData(1, 0, "")]
        [InlineData(1, 0, "12G4")]
        public void RefusedWritesReachNoCard(int sector, int block, string input)
        {
            using (Mifare_One form = Open("S50", sector, block))
            {
                Set(form, "textBoxInput", input);
                Click(form, "btnWrite");
                Assert.Equal("", Text(form, "textBoxRes"));
            }
        }

        [Fact]
        public void KeyOfWrongLengthIsRefused()
        {
            using (Mifare_One form = Open("S50", 1, 0))
            {
                // "FFFF" has 4 of the required 12 digits, so a message appears and no
                // authentication is attempted.
                Set(form, "textBoxKey", "FFFF");
                Click(form, "btnRead");
                Assert.DoesNotContain("Authentication", Text(form, "textBoxRes"));
                Assert.Equal(new[] { "The key must be 12 hexadecimal digits!" }, Messages());
            }
        }

        [Fact]
        public void SectorFortyIsRefused_ThoughTheSectorItWouldMapToIsUnlocked()
        {
            Card("S70");
            // A one-byte buffer is passed in and filled through ref.
            byte[] data = new byte[1];
            RFID_14443A.tagType type = RFID_14443A.tagType.Unknow;
            Assert.True(RFID_14443A.GetTagID(ref data, ref type));
            // Sector 34 is authenticated first, so a failure on sector 40 below comes from the
            // range check and not from the key. An S70 has sectors 0 to 39.
            Assert.True(RFID_14443A.VerifySector(34, "FFFFFFFFFFFF", RFID_14443A.KeyType.TypeA));
            Assert.False(RFID_14443A.M1_ReadData(40, 0, ref data));
            Assert.False(RFID_14443A.M1_WriteData(40, 0, new byte[16]));
        }
    }
}
