/*
 * Windows Forms page that drives a MIFARE DESFire card through the static CeReader.RFID_14443A
 * reader API. It reads the UID and activates the card, authenticates with the PICC key or an
 * application key, and edits key-setting bytes. It also lists, adds and deletes applications, and
 * creates, inspects, reads, writes and re-permissions standard and value files. Most handlers turn
 * control text into bytes (usually two hex characters per byte), make one or more reader calls,
 * and write the outcome back to text boxes, check boxes or message boxes. No card state is kept in
 * fields, so call order matters: authentication handlers select an application before verifying,
 * and a successful verification enables the key and key-setting controls. After adding or deleting
 * an application, deleting a file or adding a standard file, the handler re-reads the ID list and
 * refills the combo boxes, so later handlers pick from current IDs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using LorveLix.Chinese.Barcode2D;

namespace LorveLix.Chinese.ISO14443A
{
    public partial class Mifare_Desfire : Form
    {
        private System.ComponentModel.IContainer components = null;
        UIInfo.ControlName controlName = new UIInfo.ControlName();
        public Mifare_Desfire()
        {
            InitializeComponent();
        }
        private void Mifare_Desfire_Load(object sender, EventArgs e)
        {
            // Preselect the first key number so comPwdNum.Text is never empty when the application
            // key handlers parse it as hex.
            comPwdNum.SelectedIndex = 0;
        }

        /// <summary>
        /// 读取卡号并激活DESFire卡
        /// </summary>
        private void btnGetUID_Click(object sender, EventArgs e)
        {
            // A one-byte placeholder; GetTagID takes it by ref and can hand back an array of the
            // real UID length, which the display below uses in full.
            Byte[] uid = new Byte[1];
            CeReader.RFID_14443A.tagType type = CeReader.RFID_14443A.tagType.Unknow;
            if (!CeReader.RFID_14443A.GetTagID(ref uid, ref type))
            {
                // Without a UID the activation call below is skipped, so the later DESFire
                // commands run against a card that was not activated here.
                textDesUid.Text = "No card!";
                return;
            }
            // Each UID byte becomes two hex digits with the dashes removed, e.g. {04, A1, 2B}
            // shows as "04A12B".
            textDesUid.Text = BitConverter.ToString(uid, 0, uid.Length).Replace("-", "");
            // Activation comes only after a tag was found, and its result is not checked here.
            CeReader.RFID_14443A.RatsAndPss();
        }

        /// <summary>
        /// 取某一位的值（0或1）
        /// </summary>
        private int getIntegerSomeBit(byte value, int bit)
        {
            // Shift the wanted bit down to position 0 and mask the rest, e.g. value 0x0B: bit 3
            // gives (0x0B >> 3) & 1 = 1, and bit 2 gives (0x02) & 1 = 0.
            return (value >> bit) & 0x01;
        }

        /// <summary>
        /// PICC密钥验证
        /// </summary>
        private void btnVerPiccPsw_Click(object sender, EventArgs e)
        {
            bool bReturn;
            string strTemp = txtPiccPsw.Text.Trim();
            Byte[] appid = new byte[3];

            // Both checks run before any card command, so bad input never reaches selectApp or
            // Convert.ToByte.
            if (string.IsNullOrEmpty(strTemp))
            {
                txtPwdStatus.Text = "The password cannot be blank!";
                return;
            }
            if (!CLR_Regex.isHex(strTemp))
            {
                txtPwdStatus.Text = "Please input hex data.";
                return;
            }

            // Application ID 00 00 00 is the card-level (PICC) application in DESFire, so the
            // verification below uses the card master key rather than an application key.
            appid[0] = 0x00;
            appid[1] = 0x00;
            appid[2] = 0x00;

            bReturn = CeReader.RFID_14443A.selectApp(appid);
            if (bReturn == false)
            {
                txtPwdStatus.Text = "App selection failed!";
                return;
            }

            Byte[] m_lReadBuf = new Byte[16];
            string[] asTemp = new string[16];

            // Normalize the hex text to exactly 32 characters (16 key bytes): longer input keeps
            // only the rightmost 32 characters, and shorter input is left-padded with '0'. For
            // example, "1A2B" becomes 28 zeros followed by "1A2B", giving bytes 00 … 00 1A 2B.
            // Padding to an even length also means an odd-length entry such as "ABC" parses as 0A
            // BC.
            int iLenth = strTemp.Length;

            if (iLenth > 32)
            {
                strTemp = strTemp.Substring(iLenth - 32, 32);
            }
            else if (iLenth < 32)
            {
                for (int i = iLenth; i < 32; i++)
                {
                    strTemp = "0" + strTemp;
                }
            }

            // Each pair of hex characters becomes one byte, in order, so the leftmost pair is
            // m_lReadBuf[0].
            for (int i = 0; i < 16; i++)
            {
                asTemp[i] = strTemp.Substring(2 * i, 2);
                m_lReadBuf[i] = Convert.ToByte(asTemp[i], 16);
            }

            try
            {
                // Key number 0 on the selected card-level application; the whole 16-byte buffer is
                // passed as the key.
                bReturn = CeReader.RFID_14443A.VerifyDesPiccPsw(0x00, m_lReadBuf, m_lReadBuf.Length);
                if (bReturn)
                {
                    txtPwdStatus.Text = "Verification succeeded.";
                    // These controls are turned on only here, so changing the PICC key and reading
                    // or writing its settings becomes available only after a successful
                    // verification. A later failed verification does not turn them off again.
                    btnModPiccPsw.Enabled = true;
                    btnGetPswAttri.Enabled = true;
                    btnSetPswAttri.Enabled = true;
                    ckbIsPswAttrMod.Enabled = true;
                    ckbIsPswMod.Enabled = true;
                    ckbIsDelorAddAppCheck.Enabled = true;
                    ckbIsGetApporPswAttri.Enabled = true;

                    CommonClass.PlaySound();
                }
                else
                    txtPwdStatus.Text = "Verification failed.";
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

       /// <summary>
       /// 更改PICC密钥
       /// </summary>       
        private void btnModPiccPsw_Click(object sender, EventArgs e)
        {
            Byte[] m_lReadBuf;
            string strTemp = txtPiccPsw.Text.Trim();
            // Parsing is left to M1_GetBlockData, and a false result from it is reported as
            // non-hex input. The key length sent is whatever length that parser returns. Unlike
            // verification, this text is not padded to 32 characters here.
            if (string.IsNullOrEmpty(strTemp) || !CeReader.RFID_14443A.M1_GetBlockData(strTemp, out m_lReadBuf))
            {
                txtPwdStatus.Text = "Please input hex data.";
                return;
            }

            // Key number 0 is changed, which relies on the session authenticated by
            // btnVerPiccPsw_Click, the handler that enables this button.
            if (CeReader.RFID_14443A.ChangeDesPsw(0x00, m_lReadBuf, m_lReadBuf.Length))
                txtPwdStatus.Text = "Modification succeeded.";
            else
                txtPwdStatus.Text = "Modification failed.";
        }

        /// <summary>
        /// 读取PICC密钥权限
        /// </summary>        
        private void btnGetPswAttri_Click(object sender, EventArgs e)
        {
            Byte[] plAuthSet = new Byte[1];
            Byte[] keyChangeNub = new Byte[1];

            // A return of 0 is treated as success. plAuthSet[0] receives the key-settings byte,
            // and the second output is not used by this handler.
            int iRet = CeReader.RFID_14443A.RF_ISO14443A_DESFIRE_GetKeySetting(plAuthSet, keyChangeNub);
            if (iRet != 0)
            {
                MessageBox.Show("Getting failed");
                return;
            }
            // Bits 0 to 3 of the settings byte drive the four check boxes, one bit each. Higher
            // bits are ignored. For example, 0x09 checks ckbIsPswAttrMod (bit 0) and ckbIsPswMod
            // (bit 3).
            if (getIntegerSomeBit(plAuthSet[0], 0) == 1)
                ckbIsPswAttrMod.Checked = true;
            else
                ckbIsPswAttrMod.Checked = false;

            if (getIntegerSomeBit(plAuthSet[0], 1) == 1)
                ckbIsDelorAddAppCheck.Checked = true;
            else
                ckbIsDelorAddAppCheck.Checked = false;

            if (getIntegerSomeBit(plAuthSet[0], 2) == 1)
                ckbIsGetApporPswAttri.Checked = true;
            else
                ckbIsGetApporPswAttri.Checked = false;

            if (getIntegerSomeBit(plAuthSet[0], 3) == 1)
                ckbIsPswMod.Checked = true;
            else
                ckbIsPswMod.Checked = false;

        }

        /// <summary>
        /// 设置PICC密钥权限
        /// </summary>       
        private void btnSetPswAttri_Click(object sender, EventArgs e)
        {
            // Builds the settings byte that btnGetPswAttri_Click decodes, using the same
            // check-box-to-bit mapping so that a read followed by a write changes nothing.
            int[] keySettingBits;
            keySettingBits = new int[4];
            if (ckbIsPswAttrMod.Checked == true)
                keySettingBits[0] = 1;
            if (ckbIsDelorAddAppCheck.Checked == true)
                keySettingBits[1] = 1;
            if (ckbIsGetApporPswAttri.Checked == true)
                keySettingBits[2] = 1;
            if (ckbIsPswMod.Checked == true)
                keySettingBits[3] = 1;

            string strAtrri;
            // Digits are joined from bit 3 down to bit 0 to form a binary string, e.g. only
            // ckbIsPswMod and ckbIsPswAttrMod checked gives "1001", which Convert.ToByte(…, 2)
            // turns into 0x09. The upper four bits are always sent as 0.
            strAtrri = keySettingBits[3].ToString() + keySettingBits[2].ToString() + keySettingBits[1].ToString() + keySettingBits[0].ToString();

            int iRet = CeReader.RFID_14443A.ISO14443A_Desfire_changeKeySetting(Convert.ToByte(strAtrri, 2));
            if (iRet == 0)
            {
                MessageBox.Show("Setting succeeded!");
            }
            else
            {
                MessageBox.Show("Setting failed!");
            }

        }

        private void btnGetApps_Click(object sender, EventArgs e)
        {
            // buf[0] receives the application count, and appIDs receives the IDs packed three
            // bytes each. At 60 bytes the buffer holds at most 20 IDs.
            Byte[] buf = new Byte[1];
            Byte[] appIDs = new Byte[60];

            bool ret;
            try
            {
                ret = CeReader.RFID_14443A.getApps(buf, appIDs);

                if (ret)
                {
                    txtMsgShow.Text = "App getting succeeded!";
                    txtAppList.Items.Clear();
                    // As hex text each three-byte ID is six characters, so ID i is the substring
                    // at i*6. For example, count 2 with bytes 01 02 03 A0 B0 C0 yields "010203"
                    // and "A0B0C0".
                    string str = BitConverter.ToString(appIDs, 0, appIDs.Length).Replace("-", "");
                    string sID = "";
                    for (int i = 0; i < buf[0]; i++)
                    {
                        sID = str.Substring((i) * 6, 6);
                        txtAppList.Items.Add(sID);
                        if (i == 0)
                            txtAppList.SelectedIndex = 0;
                    }
                    // The same IDs also fill comAppId, the list that the application-key handlers
                    // read when selecting an application.
                    comAppId.Items.Clear();
                    for (int i = 0; i < buf[0]; i++)
                    {
                        sID = str.Substring((i) * 6, 6);
                        comAppId.Items.Add(sID);
                        if (i == 0)
                            comAppId.SelectedIndex = 0;
                    }
                }
                else
                {
                    txtMsgShow.Text = "App getting failed!";
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnDelApp_Click(object sender, EventArgs e)
        {
            Byte[] buf = new Byte[1];
            Byte[] dataBuf = new Byte[60];

            bool ret;
            // The application ID is taken from the text of txtAppList, whose first six characters
            // are read as three hex bytes, e.g. "A0B0C0" gives {A0, B0, C0}.
            string selectedItem = txtAppList.Text.Trim();
            if (selectedItem.Length == 0)
            {
                txtMsgShow.Text = "App deleting failed!";
                return;
            }
            Byte[] appid = new Byte[3];
            string[] asTemp = new string[3];

            for (int i = 0; i < 3; i++)
            {
                asTemp[i] = selectedItem.Substring(i * 2, 2);
                appid[i] = Convert.ToByte(asTemp[i], 16);
            }
            try
            {
                ret = CeReader.RFID_14443A.delApp(appid);

                if (ret)
                {
                    txtMsgShow.Text = "App deleting succeeded!";

                    //删除App 完毕，再次获取App列表
                    ret = CeReader.RFID_14443A.getApps(buf, dataBuf);

                    //选择App列表
                    if (ret)
                    {
                        txtAppList.Items.Clear();
                        string str = BitConverter.ToString(dataBuf, 0, dataBuf.Length).Replace("-", "");
                        string sID = "";
                        for (int i = 0; i < buf[0]; i++)
                        {
                            sID = str.Substring((i) * 6, 6);
                            txtAppList.Items.Add(sID);
                            if (i == 0)
                                txtAppList.SelectedIndex = 0;
                        }
                        comAppId.Items.Clear();
                        for (int i = 0; i < buf[0]; i++)
                        {
                            sID = str.Substring((i) * 6, 6);
                            comAppId.Items.Add(sID);
                            if (i == 0)
                                comAppId.SelectedIndex = 0;
                        }
                    }
                }
                else
                {
                    txtMsgShow.Text = "App deleting failed!";
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnFormat_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 添加App
        /// </summary>      
        private void btnAddApp_Click(object sender, EventArgs e)
        {
            string strAppId = txtAppAdd.Text.Trim();
            string strKeys = txtFileNums.Text.Trim();
            string strSet = txtCommSetting.Text.Trim();
            string[] asTemp = new string[3];
            Byte[] appID = new Byte[3];
            try
            {
                // The application ID text must start with six hex characters. Shorter text makes
                // Substring throw, which the catch below shows in a message box.
                for (int i = 0; i < 3; i++)
                {
                    asTemp[i] = strAppId.Substring(i * 2, 2);
                    appID[i] = Convert.ToByte(asTemp[i], 16);
                }
                // Both values are parsed as hex, so "0E" is 14, not 0E decimal. Note the argument
                // order in the call below: the txtCommSetting value goes before the txtFileNums
                // value.
                byte keys = Convert.ToByte(strKeys, 16);
                byte comSet = Convert.ToByte(strSet, 16);

                Byte[] buf = new Byte[1];
                Byte[] dataBuf = new Byte[60];

                bool bRet = CeReader.RFID_14443A.addApp(appID, comSet, keys);
                if (bRet == true)
                {
                    txtMsgShow.Text = "App adding succeeded!";
                    //添加App 完毕，再次获取App列表
                    bRet = CeReader.RFID_14443A.getApps(buf, dataBuf);
                    //选择App列表
                    if (bRet == true)
                    {
                        txtAppList.Items.Clear();
                        string str = BitConverter.ToString(dataBuf, 0, dataBuf.Length).Replace("-", "");
                        string sID = "";
                        for (int i = 0; i < buf[0]; i++)
                        {
                            sID = str.Substring((i) * 6, 6);
                            txtAppList.Items.Add(sID);
                            if (i == 0)
                                txtAppList.SelectedIndex = 0;
                        }
                        comAppId.Items.Clear();
                        for (int i = 0; i < buf[0]; i++)
                        {
                            sID = str.Substring((i) * 6, 6);
                            comAppId.Items.Add(sID);
                            if (i == 0)
                                comAppId.SelectedIndex = 0;
                        }
                    }
                }
                else
                {
                    txtMsgShow.Text = "App adding failed!";
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnGetInfo_Click(object sender, EventArgs e)
        {
            // A 35-byte buffer laid out as three length-prefixed parts: [len1][part 1][len2][part
            // 2][len3][part 3]. All three parts together must fit in it.
            Byte[] piccInfo = new Byte[1 + 32 + 1 + 1];
            int moduleInfoLen;
            int atqaLen;
            int atsLen;

            string str1 = "";
            string str2 = "";

            try
            {
                bool ret = CeReader.RFID_14443A.getPiccInfo(piccInfo);
                if (ret)
                {
                    // Each length byte sits right after the previous part. For example, with
                    // moduleInfoLen 3 and atqaLen 2, the second length is at index 4 and the third
                    // at index 3 + 2 + 2 = 7.
                    moduleInfoLen = piccInfo[0];
                    atqaLen = piccInfo[moduleInfoLen + 1];
                    atsLen = piccInfo[moduleInfoLen + atqaLen + 2];

                    str1 = BitConverter.ToString(piccInfo, 0, piccInfo.Length).Replace("-", "");

                    // Offsets are doubled because each byte is two hex characters. Part 1 starts
                    // at character 2 (after one length byte), part 2 at (len1 + 2) * 2, and part 3
                    // at (len1 + len2 + 3) * 2. With lengths 3, 2 and 5, the parts are bytes 1–3,
                    // 5–6 and 8–12.
                    str2 = "Part one: \r\n" + str1.Substring(2, moduleInfoLen * 2) +
                        "\r\nPart two: \r\n" + str1.Substring((moduleInfoLen + 2) * 2, atqaLen * 2) +
                        "\r\nPart three: \r\n" + str1.Substring((moduleInfoLen + atqaLen + 3) * 2, atsLen * 2) + "\r\n";

                    txtMsgShow.Text = str2;
                }
                else
                    txtMsgShow.Text = "Failed";
                
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// 验证App密码
        /// </summary>       
        private void btnChkAppPwd_Click(object sender, EventArgs e)
        {
            try
            {
                // The application to authenticate against comes from comAppId, which
                // btnGetApps_Click and the add and delete handlers fill. Fewer than six hex
                // characters make Substring throw into the catch below.
                string selectedItem = comAppId.Text.Trim();
                Byte[] appid = new Byte[3];
                string[] asTemp = new string[3];
                bool bRet;
                for (int i = 0; i < 3; i++)
                {
                    asTemp[i] = selectedItem.Substring(i * 2, 2);
                    appid[i] = Convert.ToByte(asTemp[i], 16);
                }

                // The application must be selected before its key can be verified, because
                // verification applies to the currently selected application.
                bRet = CeReader.RFID_14443A.selectApp(appid);
                if (bRet == false)
                {
                    MessageBox.Show("App selection failed!");
                    return;
                }

                string str_KeyIndex = comPwdNum.Text.Trim();
                // The key number is read as hex, so a list entry of "0A" selects key 10.
                Byte keyIndex = Convert.ToByte(str_KeyIndex, 16);

                string[] asTemp1 = new string[16];
                Byte[] m_lBuf = new Byte[16];

                string str = txtAppPwd.Text.Trim();
                int iLenth = str.Length;

                // Same 32-character normalization as the PICC key: keep the rightmost 32 hex
                // characters, or left-pad with '0', then split into 16 bytes.
                if (iLenth > 32)
                {
                    str = str.Substring(iLenth - 32, 32);
                }
                else if (iLenth < 32)
                {
                    for (int i = iLenth; i < 32; i++)
                    {
                        str = "0" + str;
                    }
                }

                for (int i = 0; i < 16; i++)
                {
                    asTemp1[i] = str.Substring(2 * i, 2);
                    m_lBuf[i] = Convert.ToByte(asTemp1[i], 16);
                }

                bRet = CeReader.RFID_14443A.VerifyDesPiccPsw(keyIndex, m_lBuf, m_lBuf.Length);
                if (bRet == true)
                {
                    MessageBox.Show("App password verification succeeded!");
                    // A successful verification is what enables the application key-settings
                    // controls, including the numeric control whose value becomes the high nibble
                    // in btnSetAppPwdAtrri_Click.
                    btnGetAppPwdAtrri.Enabled = true;
                    btnSetAppPwdAtrri.Enabled = true;
                    cbAppPwdAtriChgble.Enabled = true;
                    ckADchkPwd.Enabled = true;
                    ckGetAppSetAtri.Enabled = true;
                    ckAppPwdChgble.Enabled = true;
                    nUDchgPwdNum.Enabled = true;
                }
                else
                {
                    MessageBox.Show("App verification failed!");
                }

            }
            catch (Exception ex)
            { MessageBox.Show(ex.Message); }

        }

        /// <summary>
        /// 修改App密码
        /// </summary>       
        private void btnChgAppPwd_Click(object sender, EventArgs e)
        {
            Byte[] m_lBuf;
            string str = txtAppPwd.Text.Trim();
            // As with the PICC key change, parsing goes through M1_GetBlockData and the result is
            // not padded.
            if (string.IsNullOrEmpty(str) || !CeReader.RFID_14443A.M1_GetBlockData(str, out m_lBuf))
            {
                MessageBox.Show("Please input hex data.");
                return;
            }

            // The key changed is the one chosen in comPwdNum, parsed as hex, within whichever
            // application was last selected on the card.
            Byte keyIndex = Convert.ToByte(comPwdNum.Text.Trim(), 16);
            if (CeReader.RFID_14443A.ChangeDesPsw(keyIndex, m_lBuf, m_lBuf.Length))
                MessageBox.Show("App password modification succeeded!");
            else
                MessageBox.Show("App password modification failed!");
        }

        /// <summary>
        /// 获取App在线修改权限
        /// </summary>      
        private void btnGetAppPwdAtrri_Click(object sender, EventArgs e)
        {
            Byte[] keyModeEnable = new Byte[1];
            Byte[] keyVersionNum = new Byte[1];

            // Same reader call as for the PICC settings. It now reports the settings of the
            // currently selected application, because btnChkAppPwd_Click selected it before
            // verifying.
            int iRet = CeReader.RFID_14443A.RF_ISO14443A_DESFIRE_GetKeySetting(keyModeEnable, keyVersionNum);
            if (iRet != 0)
            {
                MessageBox.Show("Getting failed!");
                return;
            }

            // Bits 0 to 3 map to the four application check boxes, in the same positions that
            // btnSetAppPwdAtrri_Click writes them.
            if (getIntegerSomeBit(keyModeEnable[0], 0) == 1)
                cbAppPwdAtriChgble.Checked = true;
            else
                cbAppPwdAtriChgble.Checked = false;

            if (getIntegerSomeBit(keyModeEnable[0], 1) == 1)
                ckADchkPwd.Checked = true;
            else
                ckADchkPwd.Checked = false;

            if (getIntegerSomeBit(keyModeEnable[0], 2) == 1)
                ckGetAppSetAtri.Checked = true;
            else
                ckGetAppSetAtri.Checked = false;

            if (getIntegerSomeBit(keyModeEnable[0], 3) == 1)
                ckAppPwdChgble.Checked = true;
            else
                ckAppPwdChgble.Checked = false;

            // The second output byte is shown as two decimal digits, e.g. 3 shows as "03".
            label5.Text = keyVersionNum[0].ToString("D2");
        }


        /// <summary>
        /// 设置App在线修改权限
        /// </summary>       
        private void btnSetAppPwdAtrri_Click(object sender, EventArgs e)
        {
            int[] keySettingBits;
            keySettingBits = new int[4];
            if (cbAppPwdAtriChgble.Checked == true)
                keySettingBits[0] = 1;
            if (ckADchkPwd.Checked == true)
                keySettingBits[1] = 1;
            if (ckGetAppSetAtri.Checked == true)
                keySettingBits[2] = 1;
            if (ckAppPwdChgble.Checked == true)
                keySettingBits[3] = 1;


            // The numeric control's value in binary forms the high part of the settings byte, with
            // the four check-box bits appended as the low nibble. For example, value 1 with bits 3
            // and 0 set gives "1" + "1001" = "11001" = 0x19, and value 14 with all bits set gives
            // 0xEF. The value must stay within 0–15: a longer binary string exceeds eight digits
            // and Convert.ToByte throws OverflowException.
            string keyValue = Convert.ToString((int)nUDchgPwdNum.Value, 2);
            string strAtrri = keyValue + keySettingBits[3].ToString() + keySettingBits[2].ToString() + keySettingBits[1].ToString() + keySettingBits[0].ToString();
            int iRet = CeReader.RFID_14443A.ISO14443A_Desfire_changeKeySetting(Convert.ToByte(strAtrri,2));
            if (iRet == 0)
            {
                MessageBox.Show("Setting succeeded!");
            }
            else
            {
                MessageBox.Show("Setting failed!");
            }
        }

        private void btnGetFiles_Click(object sender, EventArgs e)
        {
            Byte[] buf = new Byte[1];
            // buf[0] receives the file count, and fileIDs holds one byte per file, so each ID is
            // two hex characters at i*2.
            Byte[] fileIDs = new Byte[60];

            bool ret = CeReader.RFID_14443A.getFileIds(buf, fileIDs);

            if (ret)
            {
                //显示消息
                appMsgBox.Text = "Getting file ID succeeded!";
                //添加列表。

                cbFileId.Items.Clear();
                string str = BitConverter.ToString(fileIDs, 0, fileIDs.Length).Replace("-", "");
                string sID = "";

                // One property record is reused for every file, and its size, type and encryption
                // are reset before each lookup so each file starts from Unknown values.
                CeReader.RFID_14443A.fileProperty p = default(CeReader.RFID_14443A.fileProperty);

                for (int i = 0; i < buf[0]; i++)
                {
                    sID = str.Substring((i) * 2, 2);

                    p.FileSize = 0;
                    p.fileType = CeReader.RFID_14443A.desfireFileType.Unknown;
                    p.encryption = CeReader.RFID_14443A.encryptionType.Unknown;

                    ret = CeReader.RFID_14443A.GetFileProperty(sID, ref p);
                    if (ret == true)
                    {
                        // Only standard and backup data files go into cbFileId. Other file types
                        // are skipped, and the first file added becomes the selection.
                        if (p.fileType == CeReader.RFID_14443A.desfireFileType.StandardDataFile || p.fileType == CeReader.RFID_14443A.desfireFileType.BackupDataFile)
                        {
                            cbFileId.Items.Add(sID);
                            if (cbFileId.Items.Count == 1)
                                cbFileId.SelectedIndex = 0;
                        }
                    }      
                }
            }
            else
            {
                appMsgBox.Text = "Getting file ID failed!";
            }
        }

        //删除App文件
        /// <summary>
        /// 删除App文件
        /// </summary>    
        private void btnDelFile_Click(object sender, EventArgs e)
        {
            if (cbFileId.Text == "")
            {
                MessageBox.Show("Please select the file number!");
                return;
            }
            string strCmbTestFileName = cbFileId.Text.Trim();
            // The selected text is read as a one-byte hex file number, e.g. "0F" is file 15.
            byte fileNo = Convert.ToByte(strCmbTestFileName, 16);

            Byte[] buf = new Byte[1];
            Byte[] fileIDs = new Byte[60];

            //删除支持的文件。
            bool ret = CeReader.RFID_14443A.delFile(fileNo);

            if (ret)
            {
                //显示消息
                appMsgBox.Text = "File deleting succeeded!";

                //重新读取文件列表
                ret = CeReader.RFID_14443A.getFileIds(buf, fileIDs);

                if (ret)
                {
                    //添加列表。
                    cbFileId.Items.Clear();
                    string str = BitConverter.ToString(fileIDs, 0, fileIDs.Length).Replace("-", "");
                    string sID = "";
                    for (int i = 0; i < buf[0]; i++)
                    {
                        sID = str.Substring((i) * 2, 2);
                        cbFileId.Items.Add(sID);
                        if (i == 0)
                            cbFileId.SelectedIndex = 0;
                    }
                }
            }
            else
            {
                appMsgBox.Text = "File deleting failed!";
            }
        }

        /// <summary>
        /// 读取文件属性
        /// </summary>       
        private void btnGetFileAttri_Click(object sender, EventArgs e)
        {
            try
            {

                string strCmbTestFileName = cbFileId.Text.Trim();
                byte fileNo = Convert.ToByte(strCmbTestFileName, 16);

                Byte[] buf = new Byte[17];
                string dataType = "";
                string encryType = "";
                string fileSize1 = "";
                Byte[] fileSize = new Byte[4];
                string textMsg = "";
                // buf receives the file-settings response: byte 0 is the file-type code and byte 1
                // the communication setting. For data files, bytes 4–6 hold the size.
                bool ret = CeReader.RFID_14443A.getFileSetting(fileNo, buf);
                if (ret)
                {
                    if (buf[0] == 0x00)
                        dataType = "Standard data file";
                    if (buf[0] == 0x01)
                        dataType = "Backup data file";
                    if (buf[0] == 0x02)
                        dataType = "Backup value file";
                    if (buf[0] == 0x03)
                        dataType = "Backup linear record file";
                    if (buf[0] == 0x04)
                        dataType = "Backup loop record file";

                    // Codes 0x01 and 0x03 both display as "(3)DES". Any other value leaves
                    // encryType empty.
                    if (buf[1] == 0x00)
                        encryType = "Transparent";
                    if (buf[1] == 0x01 || buf[1] == 0x03)
                        encryType = "(3)DES";

                    // Only the two data-file types get a message. For other types, appMsgBox keeps
                    // its previous text.
                    if (buf[0] == 0x00 || buf[0] == 0x01)
                    {
                        // The three size bytes are copied into the low three bytes of a four-byte
                        // array whose top byte stays 0, then read as a little-endian uint. For
                        // example, 20 00 00 gives 32 bytes.
                        fileSize[0] = buf[4];
                        fileSize[1] = buf[5];
                        fileSize[2] = buf[6];
                        uint value = BitConverter.ToUInt32(fileSize, 0);
                        fileSize1 = value.ToString();

                        textMsg = "Data Type:\r\n" + dataType + "\r\nCommunication Encryption:\r\n" + encryType + "\r\nFile Size:\r\n" + fileSize1 + "Bytes";

                        appMsgBox.Text = textMsg;
                    }
                }
                else
                    appMsgBox.Text = "Property getting failed!";
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        //添加文件
        /// <summary>
        /// 添加标准文件
        /// </summary>      
        private void btnAddStdFile_Click(object sender, EventArgs e)
        {
            if (cbFileNo.Text == "")
            {
                MessageBox.Show("Please select the file number!");
                return;
            }
            Byte[] buf = new Byte[1];
            Byte[] fileIDs = new Byte[60];
            string fileSize = txtFileSize.Text.Trim();
            string fileID = cbFileNo.Text.Trim();
            string ReadPermissions = cbRRight.Text.Trim();
            string WritePermissions = cbWright.Text.Trim();
            string ReadWritePermissions = cbWRright.Text.Trim();
            string ChangeSetting = cbChgSetting.Text.Trim();

            // The size is parsed as decimal. Empty or non-numeric text stops here with a prompt
            // before any card call.
            uint nsFileSize;
            if (!UInt32.TryParse(fileSize, out nsFileSize))
            {
                MessageBox.Show("Please enter the file size!");
                return;
            }
            Byte nsFileId = Convert.ToByte(fileID, 16);
            // The selected index itself is the communication setting, and [0] is its low byte on
            // little-endian machines, so index 2 sends 0x02. An unselected box (index -1) would
            // send 0xFF.
            Byte[] nsCommSet = BitConverter.GetBytes(cbCommSet.SelectedIndex);
            Byte[] nsAccessRight = new Byte[2];

            Byte nsReadPermissions = Convert.ToByte(ReadPermissions, 16);
            Byte nsWritePermissions = Convert.ToByte(WritePermissions, 16);
            Byte nsReadWritePermissions = Convert.ToByte(ReadWritePermissions, 16);
            Byte nsChangeSetting = Convert.ToByte(ChangeSetting, 16);

            // Two access-right bytes, each built from two hex nibbles. Byte 0 holds read-write
            // rights in the high nibble and change rights in the low nibble; byte 1 holds read
            // rights in the high nibble and write rights in the low nibble. Shifts bind before &,
            // and & before |. For example, RW=1, Change=0, Read=E, Write=2 gives {0x10, 0xE2}.
            nsAccessRight[0] = BitConverter.GetBytes((nsReadWritePermissions << 4 & 0xf0) | (nsChangeSetting & 0x0f))[0];
            nsAccessRight[1] = BitConverter.GetBytes((nsReadPermissions << 4 & 0xf0) | nsWritePermissions & 0x0f)[0];

            bool blRet = CeReader.RFID_14443A.addStdFile(nsFileId, nsCommSet[0], nsAccessRight, nsFileSize);

            if (blRet)
            {
                //显示消息
                txtAddFileStatus.Text = "----Standard file adding succeeded----";
                //重新读取文件列表
                blRet = CeReader.RFID_14443A.getFileIds(buf, fileIDs);

                if (blRet)
                {
                    //添加列表。
                    cbFileId.Items.Clear();
                    string str = BitConverter.ToString(fileIDs, 0, fileIDs.Length).Replace("-", "");
                    string sID = "";
                    for (int i = 0; i < buf[0]; i++)
                    {
                        sID = str.Substring((i) * 2, 2);
                        cbFileId.Items.Add(sID);
                        if (i == 0)
                            cbFileId.SelectedIndex = 0;
                    }
                }
            }
            else
            {
                txtAddFileStatus.Text = "----添加标准文件失败----";
            }
        }

        /// <summary>
        /// 获取文件编号
        /// </summary>        
        private void cbFileNo_GotFocus(object sender, EventArgs e)
        {
            // The file-number choices are rebuilt each time the box gains focus, so they follow
            // whatever GetFileNo returns at that moment.
            List<String> fileNo = CeReader.RFID_14443A.GetFileNo();
            cbFileNo.Items.Clear();
            for (int i = 0; i < fileNo.Count; i++)
            {
                cbFileNo.Items.Add(fileNo[i]);
            }
        }

        //读取操作
        /// <summary>
        /// 读取文件数据
        /// </summary>       
        private void btnRead_Click(object sender, EventArgs e)
        {
            if (cbStdFileNo.SelectedIndex < 0)
            {
                MessageBox.Show("Please select the file number!");
                return;
            }

            byte lbFileId = Convert.ToByte(cbStdFileNo.SelectedItem.ToString(), 16);

            // Offset and length are parsed as decimal. cbStdFileNo_SelectedIndexChanged prefills
            // txtMax with the file size, so by default the read covers the whole file from the
            // given offset.
            int nCommOffset = int.Parse(txtStdIdx.Text);
            int nCommMaxCnt = int.Parse(txtMax.Text);

            // The buffer is sized to the requested count, and all of it is decoded below,
            // including any bytes the read did not fill.
            Byte[] buf = new Byte[nCommMaxCnt];

            bool blRet = CeReader.RFID_14443A.ReadStdFile(lbFileId, nCommOffset, nCommMaxCnt, ref buf);

            if (blRet)
            {
                // Each byte is decoded as ASCII, so bytes above 0x7F appear as '?'.
                txtStdContex.Text = System.Text.Encoding.ASCII.GetString(buf, 0, nCommMaxCnt);
            }
            else
            {
                MessageBox.Show("Reading failed!");
            }
        }

        //写操作
        /// <summary>
        /// 写标准文件数据
        /// </summary>     
        private void btnWriteStdFile_Click(object sender, EventArgs e)
        {
            if (cbStdFileNo.SelectedIndex < 0)
            {
                MessageBox.Show("Please select the file number!");
                return;
            }

            byte lbFileId = Convert.ToByte(cbStdFileNo.SelectedItem.ToString(), 16);

            int nCommOffset = int.Parse(txtStdIdx.Text);

            // The text is encoded as ASCII, so non-ASCII characters are written as '?' bytes. The
            // length sent is the full encoded length, starting at the offset in txtStdIdx.
            Byte[] buf = System.Text.Encoding.ASCII.GetBytes(txtStdContex.Text);

            bool blRet = CeReader.RFID_14443A.WriteStdFile(lbFileId, nCommOffset, buf.Length, buf);

            // On success nothing is shown. Only a failed write produces a message.
            if (blRet)
            {
            }
            else
            {
                MessageBox.Show("Writing failed!");
                return;
            }

        }

        /// <summary>
        /// 读文件权限
        /// </summary>      
        private void btnReadFileProperty_Click(object sender, EventArgs e)
        {
            try
            {
                if (cmbFileNo.SelectedIndex < 0)
                {
                    MessageBox.Show("Please select the file number!");
                    return;
                }

                // The permission strings and size are preset so that fields the lookup does not
                // fill read as empty or zero rather than null.
                CeReader.RFID_14443A.fileProperty attribute = default(CeReader.RFID_14443A.fileProperty);
                attribute.WritePermissions = "";
                attribute.ReadPermissions = "";
                attribute.ReadWritePermissions = "";
                attribute.FileSize = 0;
                attribute.encryption = CeReader.RFID_14443A.encryptionType.Unknown;

                bool ret = CeReader.RFID_14443A.GetFileProperty(cmbFileNo.SelectedItem.ToString(), ref attribute);
                if (!ret)
                {
                    MessageBox.Show("Reading failed!");
                    return;
                }

                // Each permission comes back as one hex digit and is prefixed with "0" to match
                // the two-character items in the combo boxes, e.g. "E" selects "0E".
                cmbRead1.SelectedItem = "0" + attribute.ReadPermissions;
                cmbWrite1.SelectedItem = "0" + attribute.WritePermissions;
                cmbReadWrite1.SelectedItem = "0" + attribute.ReadWritePermissions;
                cmbUpData1.SelectedItem = "0" + attribute.ChangeSetting;
                // The encryption enum's numeric value is used directly as the list index, so the
                // order of the list items must follow the enum order.
                cmbEncryption1.SelectedIndex = (int)attribute.encryption;
                textBox1.Text = attribute.FileSize.ToString();
            }
            catch (Exception in_ex)
            {
                MessageBox.Show(in_ex.Message);
            }
        }

        /// <summary>
        /// 更新文件权限
        /// </summary>     
        private void btnUpdateFileProperty_Click(object sender, EventArgs e)
        {
            try
            {
                if (cmbFileNo.SelectedIndex < 0)
                {
                    MessageBox.Show("Please select the file number!");
                    return;
                }

                // The file number is read as hex, and the encryption byte is the selected list
                // index, the inverse of the mapping used when reading properties.
                byte fileNo = Convert.ToByte(cmbFileNo.Text, 16);
                byte encryption = (byte)cmbEncryption1.SelectedIndex;

                string ReadPermissions = cmbRead1.Text.Trim();
                string WritePermissions = cmbWrite1.Text.Trim();
                string ReadWritePermissions = cmbReadWrite1.Text.Trim();
                string ChangeSetting = cmbUpData1.Text.Trim();

                Byte nsReadPermissions = Convert.ToByte(ReadPermissions, 16);
                Byte nsWritePermissions = Convert.ToByte(WritePermissions, 16);
                Byte nsReadWritePermissions = Convert.ToByte(ReadWritePermissions, 16);
                Byte nsChangeSetting = Convert.ToByte(ChangeSetting, 16);

                byte[] nsAccessRight = new byte[2];

                // Same nibble packing as btnAddStdFile_Click and getAccessRight: {RW << 4 |
                // Change, Read << 4 | Write}.
                nsAccessRight[0] = BitConverter.GetBytes((nsReadWritePermissions << 4 & 0xf0) | (nsChangeSetting & 0x0f))[0];
                nsAccessRight[1] = BitConverter.GetBytes((nsReadPermissions << 4 & 0xf0) | nsWritePermissions & 0x0f)[0];

                bool ret = CeReader.RFID_14443A.ChangeFileSetting(fileNo, encryption, nsAccessRight);
                if (!ret)
                {
                    MessageBox.Show("Modification failed!");
                }
                else
                {
                    MessageBox.Show("Modification succeeded!");
                }
            }
            catch (Exception in_ex)
            {
                MessageBox.Show(in_ex.Message);
            }
        }

        /// <summary>
        /// 用文件号列表填充下拉框
        /// </summary>
        private void fillFileNo(ComboBox box, List<String> fileNo)
        {
            // Clears the box before adding, so repeated focus events do not duplicate entries.
            box.Items.Clear();
            for (int i = 0; i < fileNo.Count; i++)
            {
                box.Items.Add(fileNo[i]);
            }
        }

        /// <summary>
        /// 组合文件访问权限
        /// </summary>
        private byte[] getAccessRight(string ReadPermissions, string WritePermissions, string ReadWritePermissions, string ChangeSetting)
        {
            // Each argument is trimmed and parsed as hex, and only its low nibble is kept. For
            // example, "0E" and "1E" both yield E in the packed byte, so values above 0x0F lose
            // their high bits.
            Byte nsReadPermissions = Convert.ToByte(ReadPermissions.Trim(), 16);
            Byte nsWritePermissions = Convert.ToByte(WritePermissions.Trim(), 16);
            Byte nsReadWritePermissions = Convert.ToByte(ReadWritePermissions.Trim(), 16);
            Byte nsChangeSetting = Convert.ToByte(ChangeSetting.Trim(), 16);

            byte[] nsAccessRight = new byte[2];
            // Returns {RW << 4 | Change, Read << 4 | Write}. With RW=3, Change=0, Read=1, Write=2
            // the result is {0x30, 0x12}.
            nsAccessRight[0] = BitConverter.GetBytes((nsReadWritePermissions << 4 & 0xf0) | (nsChangeSetting & 0x0f))[0];
            nsAccessRight[1] = BitConverter.GetBytes((nsReadPermissions << 4 & 0xf0) | nsWritePermissions & 0x0f)[0];
            return nsAccessRight;
        }

        private void cbStdFileNo_GotFocus(object sender, EventArgs e)
        {
            // Refilled on focus from GetFileID(1); the value-file boxes below use GetFileID(2).
            fillFileNo(cbStdFileNo, CeReader.RFID_14443A.GetFileID(1));
        }

        private void cmbFileNo_GotFocus(object sender, EventArgs e)
        {
            fillFileNo(cmbFileNo, CeReader.RFID_14443A.GetFileID(1));
        }

        /// <summary>
        /// 显示所选文件的大小
        /// </summary>
        private void cbStdFileNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs on each selection change. If the property lookup fails, txtMax keeps its old
            // value.
            CeReader.RFID_14443A.fileProperty attribute = default(CeReader.RFID_14443A.fileProperty);
            if (cbStdFileNo.SelectedIndex >= 0 && CeReader.RFID_14443A.GetFileProperty(cbStdFileNo.SelectedItem.ToString(), ref attribute))
            {
                txtMax.Text = attribute.FileSize.ToString();
            }
        }

        private void tabControl2_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching tabs refreshes the file-number box that the new tab uses, by calling the
            // same focus handlers: tab 0 refreshes cbFileNo, tab 1 cbStdFileNo, and any other tab
            // cmbFileNo.
            if (tabControl2.SelectedIndex == 0)
                cbFileNo_GotFocus(sender, e);
            else if (tabControl2.SelectedIndex == 1)
                cbStdFileNo_GotFocus(sender, e);
            else
                cmbFileNo_GotFocus(sender, e);
        }

        private void cmbValuesFileNo_GotFocus(object sender, EventArgs e)
        {
            fillFileNo(cmbValuesFileNo, CeReader.RFID_14443A.GetFileNo());
        }

        private void comboBox_FileNO_GotFocus(object sender, EventArgs e)
        {
            fillFileNo(comboBox_FileNO, CeReader.RFID_14443A.GetFileID(2));
        }

        private void cmb_fileNo_GotFocus(object sender, EventArgs e)
        {
            fillFileNo(cmb_fileNo, CeReader.RFID_14443A.GetFileID(2));
        }

        /// <summary>
        /// 添加变量文件
        /// </summary>
        private void btnAddValueFile_Click(object sender, EventArgs e)
        {
            try
            {
                // The file number is read as hex, and the communication setting is the low byte of
                // the selected index, as for standard files.
                Byte nsFileId = Convert.ToByte(cmbValuesFileNo.Text.Trim(), 16);
                Byte[] nsCommSet = BitConverter.GetBytes(cmbValuesFileCommSet.SelectedIndex);
                Byte[] nsAccessRight = getAccessRight(cmbRead_ValuesFile.Text, cmbWrite_ValuesFile.Text, cmbReadWrite_ValuesFile.Text, cmbChange_ValuesFile.Text);

                // Minimum, maximum and initial values are parsed as signed decimal Int32. Parse
                // errors, like a bad hex file number, land in the catch below.
                bool blRet = CeReader.RFID_14443A.AddValueFile(nsFileId, nsCommSet[0], nsAccessRight,
                    Int32.Parse(txtMinValue.Text), Int32.Parse(txtMaxValue.Text), Int32.Parse(txtInitValue.Text));
                if (blRet)
                    MessageBox.Show("Value file adding succeeded!");
                else
                    MessageBox.Show("Value file adding failed!");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 读取余额
        /// </summary>
        private void btnGetValueFile_Click(object sender, EventArgs e)
        {
            if (comboBox_FileNO.SelectedIndex < 0)
            {
                MessageBox.Show("Please select the file number!");
                return;
            }

            // A one-element array receives the value that the reader call writes back.
            Int32[] value = new Int32[1];
            if (CeReader.RFID_14443A.GetValueFile(Convert.ToByte(comboBox_FileNO.Text, 16), value))
                textBox11.Text = value[0].ToString();
            else
                MessageBox.Show("Reading failed!");
        }

        /// <summary>
        /// 充值
        /// </summary>
        private void btnCreditValueFile_Click(object sender, EventArgs e)
        {
            if (comboBox_FileNO.SelectedIndex < 0)
            {
                MessageBox.Show("Please select the file number!");
                return;
            }

            // The amount is parsed as decimal. On success the balance is shown again by reusing
            // btnGetValueFile_Click, which repeats the selection check and reads the file.
            if (CeReader.RFID_14443A.CreditValueFile(Convert.ToByte(comboBox_FileNO.Text, 16), Int32.Parse(textBox12.Text)))
                btnGetValueFile_Click(sender, e);
            else
                MessageBox.Show("Recharge failed!");
        }

        /// <summary>
        /// 扣款
        /// </summary>
        private void btnDebitValueFile_Click(object sender, EventArgs e)
        {
            if (comboBox_FileNO.SelectedIndex < 0)
            {
                MessageBox.Show("Please select the file number!");
                return;
            }

            // Debit follows the same path as credit: parse the decimal amount, call the reader,
            // then redisplay the balance through btnGetValueFile_Click.
            if (CeReader.RFID_14443A.DebitValueFile(Convert.ToByte(comboBox_FileNO.Text, 16), Int32.Parse(textBox13.Text)))
                btnGetValueFile_Click(sender, e);
            else
                MessageBox.Show("Decrease failed!");
        }

        /// <summary>
        /// 读变量文件权限
        /// </summary>
        private void btn_Read_ValueFile_Click(object sender, EventArgs e)
        {
            if (cmb_fileNo.SelectedIndex < 0)
            {
                MessageBox.Show("Please select the file number!");
                return;
            }

            CeReader.RFID_14443A.fileProperty attribute = default(CeReader.RFID_14443A.fileProperty);
            if (!CeReader.RFID_14443A.GetFileProperty(cmb_fileNo.SelectedItem.ToString(), ref attribute))
            {
                MessageBox.Show("Reading failed!");
                return;
            }

            // Permissions get a "0" prefix to match the two-character combo items, as in
            // btnReadFileProperty_Click. The encryption enum value becomes the list index.
            cmbRead_ValuesFile_P.SelectedItem = "0" + attribute.ReadPermissions;
            cmbWrite_ValuesFile_P.SelectedItem = "0" + attribute.WritePermissions;
            cmbReadWrite_ValuesFile_P.SelectedItem = "0" + attribute.ReadWritePermissions;
            cmbChange_ValuesFile_P.SelectedItem = "0" + attribute.ChangeSetting;
            cmbValuesFileCommSet_P.SelectedIndex = (int)attribute.encryption;
            // Only minimum and maximum are shown. The current balance is read separately by
            // btnGetValueFile_Click.
            txtMinValue_P.Text = attribute.MinValue.ToString();
            txtMaxValue_P.Text = attribute.MaxValue.ToString();
        }

        /// <summary>
        /// 更新变量文件权限
        /// </summary>
        private void btn_Change_Click(object sender, EventArgs e)
        {
            try
            {
                if (cmb_fileNo.SelectedIndex < 0)
                {
                    MessageBox.Show("Please select the file number!");
                    return;
                }

                byte fileNo = Convert.ToByte(cmb_fileNo.Text, 16);
                byte encryption = (byte)cmbValuesFileCommSet_P.SelectedIndex;
                // Access rights are packed through getAccessRight with the same nibble layout used
                // when the value file was created.
                byte[] nsAccessRight = getAccessRight(cmbRead_ValuesFile_P.Text, cmbWrite_ValuesFile_P.Text, cmbReadWrite_ValuesFile_P.Text, cmbChange_ValuesFile_P.Text);

                if (CeReader.RFID_14443A.ChangeFileSetting(fileNo, encryption, nsAccessRight))
                    MessageBox.Show("Modification succeeded!");
                else
                    MessageBox.Show("Modification failed!");
            }
            catch (Exception in_ex)
            {
                MessageBox.Show(in_ex.Message);
            }
        }
    }
}
