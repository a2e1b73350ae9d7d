using System.Linq;
using System.Windows.Forms;
using CeReader;
using LorveLix.Chinese.ISO14443A;
using Xunit;
using static ISO14443A.Tests.Forms;

namespace ISO14443A.Tests
{
    public class DesfireTests
    {
        /// <summary>
        /// The bytes of the application ID "A1B2C3" that OpenApp creates.
        /// </summary>
        static readonly byte[] App = { 0xA1, 0xB2, 0xC3 };

        /// <summary>The Desfire screen after Read ID on a new DESFire card.</summary>
        static Mifare_Desfire Open()
        {
            // The card is put in the field before the form exists, and Read ID runs after the form
            // is shown. Together these activate the card for the steps that follow.
            Card("DESFIRE");
            Mifare_Desfire form = Show(new Mifare_Desfire());
            Click(form, "btnGetUID");
            return form;
        }

        /// <summary>Shows a page as a user does: the tab, then the tab inside it.</summary>
        public static void Page(Form form, int top, string tabs, int index)
        {
            // The outer tab is switched first, so the inner tab control is on the visible page
            // when its index changes.
            Get<TabControl>(form, "tabDesPicc").SelectedIndex = top;
            Get<TabControl>(form, tabs).SelectedIndex = index;
        }

        public static void Choose(Form form, string box, object item)
        {
            Get<ComboBox>(form, box).SelectedItem = item;
        }

        static void AddApp(Mifare_Desfire form, string aid, string keys)
        {
            // Outer tab 0 with inner tab 1 is the application creation page. The keys argument
            // goes into txtFileNums, and "0F" is always used as the setting.
            Page(form, 0, "tabControl4", 1);
            Set(form, "txtAppAdd", aid);
            Set(form, "txtFileNums", keys);
            Set(form, "txtCommSetting", "0F");
            Click(form, "btnAddApp");
        }

        /// <summary>Creates application A1B2C3 and verifies its key 0 on the App Ope tab.</summary>
        public static Mifare_Desfire OpenApp()
        {
            // The two keys made here let other tests check that a change to one key leaves the
            // other alone.
            Mifare_Desfire form = Open();
            AddApp(form, "A1B2C3", "2");
            Page(form, 1, "tabControl5", 0);
            Get<ComboBox>(form, "comAppId").SelectedItem = "A1B2C3";
            Set(form, "txtAppPwd", "0");
            Click(form, "btnChkAppPwd");
            return form;
        }

        static bool Verifies(byte[] aid, int keyNo, string key)
        {
            byte[] bytes;
            RFID_14443A.M1_GetBlockData(key, out bytes);
            // The application is selected first, so keyNo is checked within it. The tests pass
            // three zero bytes to reach the card-level master key.
            return RFID_14443A.selectApp(aid) && RFID_14443A.VerifyDesPiccPsw(keyNo, bytes, bytes.Length);
        }

        [Fact]
        public void ReadIdShowsUidAndActivatesTheCard()
        {
            using (Mifare_Desfire form = Open())
            {
                Assert.Equal("046B219A3F5280", Text(form, "textDesUid"));
                Assert.True(RFID_14443A.getApps(new byte[1], new byte[60]));
            }
            // With no card in the field, a new form's Read ID reports "No card!".
            Card("NONE");
            using (Mifare_Desfire form = Show(new Mifare_Desfire()))
            {
                Click(form, "btnGetUID");
                Assert.Equal("No card!", Text(form, "textDesUid"));
            }
        }

        [Fact]
        public void MasterKeyVerifiesOnlyWithTheRightKey_ModifyChangesIt()
        {
            using (Mifare_Desfire form = Open())
            {
                // A wrong key fails and "00" verifies. The 16-byte key set by Modify is then
                // checked through the library, where the old key fails and the new one passes.
                Set(form, "txtPiccPsw", "1234");
                Click(form, "btnVerPiccPsw");
                Assert.Equal("Verification failed.", Text(form, "txtPwdStatus"));

                Set(form, "txtPiccPsw", "00");
                Click(form, "btnVerPiccPsw");
                Assert.Equal("Verification succeeded.", Text(form, "txtPwdStatus"));

                Set(form, "txtPiccPsw", "11223344556677889900AABBCCDDEEFF");
                Click(form, "btnModPiccPsw");
                Assert.Equal("Modification succeeded.", Text(form, "txtPwdStatus"));
                Assert.False(Verifies(new byte[3], 0, "00"));
                Assert.True(Verifies(new byte[3], 0, "11223344556677889900AABBCCDDEEFF"));
            }
        }

        [Fact]
        public void KeySettingsSetThenGetGiveBackTheFourBits()
        {
            using (Mifare_Desfire form = Open())
            {
                // The card key is verified first. Two boxes are cleared after Set, so the true
                // values seen after Get must come from the card.
                Set(form, "txtPiccPsw", "0");
                Click(form, "btnVerPiccPsw");
                Get<CheckBox>(form, "ckbIsPswAttrMod").Checked = true;
                Get<CheckBox>(form, "ckbIsDelorAddAppCheck").Checked = false;
                Get<CheckBox>(form, "ckbIsGetApporPswAttri").Checked = true;
                Get<CheckBox>(form, "ckbIsPswMod").Checked = false;
                Click(form, "btnSetPswAttri");

                Get<CheckBox>(form, "ckbIsPswAttrMod").Checked = false;
                Get<CheckBox>(form, "ckbIsGetApporPswAttri").Checked = false;
                Click(form, "btnGetPswAttri");
                Assert.True(Get<CheckBox>(form, "ckbIsPswAttrMod").Checked);
                Assert.False(Get<CheckBox>(form, "ckbIsDelorAddAppCheck").Checked);
                Assert.True(Get<CheckBox>(form, "ckbIsGetApporPswAttri").Checked);
                Assert.False(Get<CheckBox>(form, "ckbIsPswMod").Checked);
            }
        }

        [Fact]
        public void ApplicationsCreatedAreListed_DeletedOneIsGone()
        {
            using (Mifare_Desfire form = Open())
            {
                // Applications are listed in creation order. A delete removes the entry from both
                // this list and the App Ope tab's list.
                AddApp(form, "112233", "1");
                AddApp(form, "445566", "1");
                Assert.Equal("App adding succeeded!", Text(form, "txtMsgShow"));
                ComboBox list = Get<ComboBox>(form, "txtAppList");
                Assert.Equal(new object[] { "112233", "445566" }, list.Items.Cast<object>());

                list.SelectedItem = "112233";
                Click(form, "btnDelApp");
                Assert.Equal(new object[] { "445566" }, list.Items.Cast<object>());
                Assert.Equal(new object[] { "445566" }, Get<ComboBox>(form, "comAppId").Items.Cast<object>());
            }
        }

        [Fact]
        public void ShortAppIdAndNonHexAppKeyAreReported()
        {
            using (Mifare_Desfire form = Open())
            {
                // "0A0B" is two bytes, short of a three-byte AID. It gives one message, and
                // nothing is listed.
                AddApp(form, "0A0B", "1");
                Assert.Single(Messages());
                Assert.Empty(Get<ComboBox>(form, "txtAppList").Items);

                AddApp(form, "A1B2C3", "1");
                Page(form, 1, "tabControl5", 0);
                Get<ComboBox>(form, "comAppId").SelectedItem = "A1B2C3";
                // A non-hex key gives one message and leaves the attribute button disabled.
                Set(form, "txtAppPwd", "XYZ");
                Click(form, "btnChkAppPwd");
                Assert.Single(Messages());
                Assert.False(Get<Button>(form, "btnGetAppPwdAtrri").Enabled);
            }
        }

        [Fact]
        public void ApplicationChosenOnAppOpeTabIsVerified_ItsKeyChangeTakes()
        {
            using (Mifare_Desfire form = Open())
            {
                AddApp(form, "A1B2C3", "2");
                AddApp(form, "0A0B0C", "1");
                // A different application is selected on the first tab, to show that App Ope uses
                // its own comAppId choice.
                Get<ComboBox>(form, "txtAppList").SelectedItem = "0A0B0C";
                Page(form, 1, "tabControl5", 0);
                Get<ComboBox>(form, "comAppId").SelectedItem = "A1B2C3";
                Get<ComboBox>(form, "comPwdNum").SelectedItem = "01";
                Set(form, "txtAppPwd", "0");
                Click(form, "btnChkAppPwd");
                Assert.True(Get<Button>(form, "btnGetAppPwdAtrri").Enabled);

                Click(form, "btnGetAppPwdAtrri");
                // label5 shows "02", the key count given when A1B2C3 was created.
                Assert.Equal("02", Text(form, "label5"));

                // Only key 1 changes to CAFE; key 0 of the same application still verifies with
                // "0".
                Set(form, "txtAppPwd", "CAFE");
                Click(form, "btnChgAppPwd");
                Assert.False(Verifies(App, 1, "0"));
                Assert.True(Verifies(App, 1, "CAFE"));
                Assert.True(Verifies(App, 0, "0"));
            }
        }
    }
}
