/*
 * Checks that TestCardForm counts every read attempt in labelSum and only successful reads in
 * labelSuccess, and that Clear resets both counters and empties the result box. A second test
 * calls GetTagID directly to check that it fills in the type and UID.
 */
using System.Windows.Forms;
using LorveLix.Chinese.ISO14443A;
using Xunit;
using static ISO14443A.Tests.Forms;

namespace ISO14443A.Tests
{
    public class TestCardTests
    {
        [Fact]
        public void ReadCountsTotalAndSuccessfulReads_ClearResetsThem()
        {
            Card("S50");
            using (TestCardForm form = Show(new TestCardForm()))
            {
                Click(form, "btnTest");
                Assert.StartsWith("ID:5A3C912E   Type: S50", Text(form, "textBoxRes"));
                Assert.Equal("1", Text(form, "labelSum"));
                Assert.Equal("1", Text(form, "labelSuccess"));

                // With no card present, F9 starts another read through the KeyDown handler. The
                // total rises to 2 while successes stay at 1.
                Card("NONE");
                Raise(form, "TestCardForm_KeyDown", new KeyEventArgs(Keys.F9));
                Assert.Equal("2", Text(form, "labelSum"));
                Assert.Equal("1", Text(form, "labelSuccess"));

                Click(form, "buttonClear");
                Assert.Equal("0", Text(form, "labelSum"));
                Assert.Equal("0", Text(form, "labelSuccess"));
                Assert.Equal("", Text(form, "textBoxRes"));
            }
        }

        [Fact]
        public void TagIdIsReadWhateverTypeTheCallerHolds()
        {
            Card("S50");
            // A null buffer and the default type go in, and GetTagID replaces both.
            byte[] uid = null;
            CeReader.RFID_14443A.tagType type = default(CeReader.RFID_14443A.tagType);
            Assert.True(CeReader.RFID_14443A.GetTagID(ref uid, ref type));
            Assert.Equal(CeReader.RFID_14443A.tagType.S50, type);
            // BitConverter gives "5A-3C-91-2E", and removing the dashes leaves the plain hex ID.
            Assert.Equal("5A3C912E", System.BitConverter.ToString(uid).Replace("-", ""));
        }
    }
}
