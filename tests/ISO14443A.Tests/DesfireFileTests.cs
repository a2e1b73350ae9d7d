using System.Linq;
using System.Windows.Forms;
using CeReader;
using LorveLix.Chinese.ISO14443A;
using Xunit;
using static ISO14443A.Tests.DesfireTests;
using static ISO14443A.Tests.Forms;

namespace ISO14443A.Tests
{
    public class DesfireFileTests
    {
        /// <summary>
        /// Copies the combo's items so they can be compared as a sequence with an expected array.
        /// </summary>
        static object[] Items(Form form, string box)
        {
            return Get<ComboBox>(form, box).Items.Cast<object>().ToArray();
        }

        /// <summary>Creates a data file on File Ope → Data File → Create.</summary>
        static void AddDataFile(Mifare_Desfire form, string fileNo, string size)
        {
            // Outer tab 2 with inner tab 0 is the data-file creation page. Every combo is set so
            // the create does not depend on leftover choices.
            Page(form, 2, "tabControl1", 0);
            Choose(form, "cbFileNo", fileNo);
            Set(form, "txtFileSize", size);
            Choose(form, "cbCommSet", "Transparent");
            Choose(form, "cbRRight", "0E");
            Choose(form, "cbWright", "0E");
            Choose(form, "cbWRright", "00");
            Choose(form, "cbChgSetting", "00");
            Click(form, "btnAddStdFile");
        }

        [Fact]
        public void AppFilePageListsDataFiles_GetShowsTheProperty_DeleteTakesTheFileOff()
        {
            using (Mifare_Desfire form = OpenApp())
            {
                AddDataFile(form, "03", "32");
                AddDataFile(form, "05", "8");
                // File 07 is made through the library, not the form. Its second argument 3 is what
                // later shows as "(3)DES", so the list must reflect everything on the card, not
                // only what the form created.
                Assert.True(RFID_14443A.addStdFile(7, 3, new byte[] { 0xEE, 0xEE }, 16));
                Page(form, 1, "tabControl5", 1);
                Click(form, "btnGetFiles");
                Assert.Equal("Getting file ID succeeded!", Text(form, "appMsgBox"));
                // File numbers are listed as two-digit hex text in ascending order.
                Assert.Equal(new object[] { "03", "05", "07" }, Items(form, "cbFileId"));

                Choose(form, "cbFileId", "03");
                Click(form, "btnGetFileAttri");
                // The reported size, 32Bytes, is the size entered for file 03.
                Assert.Equal("Data Type:\r\nStandard data file\r\nCommunication Encryption:\r\nTransparent\r\nFile Size:\r\n32Bytes",
                    Text(form, "appMsgBox"));
                Choose(form, "cbFileId", "07");
                Click(form, "btnGetFileAttri");
                Assert.Contains("\r\n(3)DES\r\n", Text(form, "appMsgBox"));

                Choose(form, "cbFileId", "05");
                // After the delete, the combo drops "05", and the card itself, asked through
                // getFileIds, reports a count of 2.
                Click(form, "btnDelFile");
                Assert.Equal("File deleting succeeded!", Text(form, "appMsgBox"));
                Assert.Equal(new object[] { "03", "07" }, Items(form, "cbFileId"));
                byte[] count = new byte[1];
                Assert.True(RFID_14443A.getFileIds(count, new byte[60]));
                Assert.Equal(2, count[0]);
            }
        }

        [Fact]
        public void MissingSizeOrFileNoIsReported_GetChoosesTheFirstDataFile()
        {
            using (Mifare_Desfire form = OpenApp())
            {
                // An empty size is refused with exactly one message box.
                AddDataFile(form, "03", "");
                Assert.Equal(new[] { "Please enter the file size!" }, Messages());
                Page(form, 1, "tabControl5", 1);
                // With no file listed or chosen, Delete gives one message and Get Attribute also
                // gives exactly one.
                Click(form, "btnDelFile");
                Assert.Equal(new[] { "Please select the file number!" }, Messages());
                Click(form, "btnGetFileAttri");
                Assert.Single(Messages());

                // Value file 01 is made directly, and data file 03 through the form. Get Files
                // must then preselect "03", skipping the lower-numbered value file.
                Assert.True(RFID_14443A.AddValueFile(1, 0, new byte[] { 0xEE, 0xEE }, 0, 10, 0));
                AddDataFile(form, "03", "8");
                Page(form, 1, "tabControl5", 1);
                Click(form, "btnGetFiles");
                Assert.Equal("03", Text(form, "cbFileId"));
            }
        }

        [Fact]
        public void DataFileCreatedWrittenAndReadBack_ItsPropertyChanges()
        {
            using (Mifare_Desfire form = OpenApp())
            {
                AddDataFile(form, "0A", "12");
                Assert.Equal("----Standard file adding succeeded----", Text(form, "txtAddFileStatus"));
                // Value file 03 is added so the standard-file list can be checked to leave it out;
                // only 0A and 0B appear.
                Assert.True(RFID_14443A.AddValueFile(3, 0, new byte[] { 0xEE, 0xEE }, 0, 10, 0));
                Assert.True(RFID_14443A.addStdFile(0x0B, 3, new byte[] { 0xEE, 0xEE }, 16));

                Get<TabControl>(form, "tabControl2").SelectedIndex = 1;
                Assert.Equal(new object[] { "0A", "0B" }, Items(form, "cbStdFileNo"));
                Choose(form, "cbStdFileNo", "0A");
                // Choosing a file fills txtMax with its size. "Hello DESFir" is exactly 12
                // characters, filling it.
                Assert.Equal("12", Text(form, "txtMax"));
                Set(form, "txtStdContex", "Hello DESFir");
                Click(form, "btnWriteStdFile");
                // The box is cleared before the read, so the text that reappears must come from
                // the card.
                Set(form, "txtStdContex", "");
                Click(form, "btnRead");
                Assert.Equal("Hello DESFir", Text(form, "txtStdContex"));

                // The property page reads back the rights and size given at creation: 0E, 0E, 00
                // and 12.
                Get<TabControl>(form, "tabControl2").SelectedIndex = 2;
                Choose(form, "cmbFileNo", "0A");
                Click(form, "button2");
                Assert.Equal("0E", Text(form, "cmbRead1"));
                Assert.Equal("0E", Text(form, "cmbWrite1"));
                Assert.Equal("00", Text(form, "cmbReadWrite1"));
                Assert.Equal("12", Text(form, "textBox1"));

                // After changing the read right to 01, the combo is put back to 0E before
                // re-reading. That way, the 01 seen afterwards must come from the card.
                Choose(form, "cmbRead1", "01");
                Click(form, "button1");
                Choose(form, "cmbRead1", "0E");
                Click(form, "button2");
                Assert.Equal("01", Text(form, "cmbRead1"));

                Choose(form, "cmbFileNo", "0B");
                Click(form, "button2");
                // File 0B was created with 3, shown here as "3DES", and has size 16.
                Assert.Equal("3DES", Text(form, "cmbEncryption1"));
                Assert.Equal("16", Text(form, "textBox1"));
            }
        }

        [Fact]
        public void ValueFileCreditedAndDebited_LimitsRefuseAndKeepTheBalance()
        {
            using (Mifare_Desfire form = OpenApp())
            {
                // The focus handler is raised as focusing the box would, before "03" is chosen.
                // Min 0, max 1000 and initial 100 set up the limit checks below.
                Page(form, 2, "tabControl1", 1);
                Raise(form, "cmbValuesFileNo_GotFocus");
                Choose(form, "cmbValuesFileNo", "03");
                Choose(form, "cmbValuesFileCommSet", "Transparent");
                Choose(form, "cmbRead_ValuesFile", "0E");
                Choose(form, "cmbWrite_ValuesFile", "0E");
                Choose(form, "cmbReadWrite_ValuesFile", "0E");
                Choose(form, "cmbChange_ValuesFile", "00");
                Set(form, "txtMinValue", "0");
                Set(form, "txtMaxValue", "1000");
                Set(form, "txtInitValue", "100");
                Click(form, "btnAddValueFile");

                Get<TabControl>(form, "tabControl3").SelectedIndex = 1;
                Raise(form, "comboBox_FileNO_GotFocus");
                Choose(form, "comboBox_FileNO", "03");
                Click(form, "btnGetValueFile");
                // 100 + 50 = 150, then 150 - 30 = 120.
                Assert.Equal("100", Text(form, "textBox11"));
                Set(form, "textBox12", "50");
                Click(form, "btnCreditValueFile");
                Assert.Equal("150", Text(form, "textBox11"));
                Set(form, "textBox13", "30");
                Click(form, "btnDebitValueFile");
                Assert.Equal("120", Text(form, "textBox11"));

                // A debit of 121 would leave -1, below the minimum 0, and a credit of 881 would
                // reach 1001, above the maximum 1000. Both must be refused, so a fresh read after
                // clearing the box still gives 120.
                Set(form, "textBox13", "121");
                Click(form, "btnDebitValueFile");
                Set(form, "textBox12", "881");
                Click(form, "btnCreditValueFile");
                Set(form, "textBox11", "");
                Click(form, "btnGetValueFile");
                Assert.Equal("120", Text(form, "textBox11"));

                Get<TabControl>(form, "tabControl3").SelectedIndex = 2;
                Raise(form, "cmb_fileNo_GotFocus");
                Choose(form, "cmb_fileNo", "03");
                Click(form, "btn_Read_ValueFile");
                // The property page returns the limits and write right set at creation.
                Assert.Equal("0", Text(form, "txtMinValue_P"));
                Assert.Equal("1000", Text(form, "txtMaxValue_P"));
                Assert.Equal("0E", Text(form, "cmbWrite_ValuesFile_P"));

                // As with the data file, the combo is reset to 0E before re-reading, so the 01
                // seen must come from the card.
                Choose(form, "cmbWrite_ValuesFile_P", "01");
                Click(form, "btn_Change");
                Choose(form, "cmbWrite_ValuesFile_P", "0E");
                Click(form, "btn_Read_ValueFile");
                Assert.Equal("01", Text(form, "cmbWrite_ValuesFile_P"));
            }
        }
    }
}
