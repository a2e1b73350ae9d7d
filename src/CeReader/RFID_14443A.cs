/*
 * Wraps a native ISO 14443A reader library, turning its integer status codes into booleans and its
 * length-prefixed reply buffers into managed arrays. InitModule opens the module and switches it
 * to ISO 14443A mode. GetID and GetTagID read a card's UID from the request reply. The other
 * methods address the sectors and blocks of sector-based cards (the M1_ methods), Ultralight
 * blocks, or the applications, files, keys and value files of a DESFire card. The class holds no
 * fields, so any selected card, application or authentication lives in the native library between
 * calls. GetFileID and GetFileNo build on getFileIds, and GetFileID also calls GetFileProperty,
 * which decodes the raw buffer from getFileSetting.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Runtime.InteropServices;

namespace CeReader
{
    public class RFID_14443A
    {
        #region 函数
        /// <summary>
        /// Mode number that InitModule hands to RF_ModeSwitch.
        /// </summary>
        const Int32 ISO14443A = 0;
        /// <summary>
        /// VerifySector casts these to int and passes them as the mode argument of
        /// RF_ISO14443A_authentication, so the numbers 0, 1 and 2 are what the native side
        /// receives.
        /// </summary>
        public enum KeyType
        {
            TypeA = 0,
            TypeB = 1,
            TypeDes = 2,

        }
        /// <summary>
        /// GetTagID sets one of these from the request reply. It also reports Unknow when the
        /// request fails or when the reply matches no known pattern.
        /// </summary>
        public enum tagType
        {
            Ultra_light = 0,
            S50 = 1,
            S70 = 2,
            Mifare_DESFire = 3,
            Mifare_Pro = 4,
            Mifare_ProX = 5,
            Mifare_plus = 6,
            Unknow = 7,
        }
        /// <summary>
        /// Values 0 to 4 match the file-type byte that GetFileProperty reads. GetFileID assigns
        /// Unknown before each lookup, so a code outside 0 to 4 does not inherit the previous
        /// file's type.
        /// </summary>
        public enum desfireFileType
        {
            StandardDataFile = 0,
            BackupDataFile = 1,
            ValueFile = 2,
            LinearRecordFile = 3,
            CyclicRecordFile = 4,
            Unknown= 5//文件属性类型未知
        }
        /// <summary>
        /// GetFileProperty maps communication byte 0 to Transparent and bytes 1 or 3 to DES. Any
        /// other byte leaves the field as it was.
        /// </summary>
        public enum encryptionType
        {
            Transparent = 0,
            DES = 1,
            Unknown = 2//加密类型未知
        }
        /// <summary>
        /// Filled by GetFileProperty. Each permission string holds one hex digit. FileSize is set
        /// only for standard and backup files, and MinValue and MaxValue only for value files. That
        /// method does not set InitValue.
        /// </summary>
        public struct fileProperty
        {
            public desfireFileType fileType;
            public UInt32 FileSize;
            public encryptionType encryption;
            public string ReadPermissions;
            public string WritePermissions;
            public string ReadWritePermissions;
            public string ChangeSetting;

            public int MinValue;
            public int MaxValue;

            public int InitValue;
        };
#region import

        /// <summary>
        /// Most imports return an Int32 status that the wrappers below count as success only when
        /// it is 0. This one and RF_ISO14443A_free return bool, which the wrappers pass through
        /// unchanged.
        /// </summary>
        [DllImport("DeviceAPI.dll")]
        private static extern bool RF_ISO14443A_init();

        [DllImport("DeviceAPI.dll")]
        private static extern bool RF_ISO14443A_free();
        
        /// <summary>
        /// GetID and GetTagID parse the reply in pszData: byte 3 is taken as the UID length, and
        /// the UID starts at byte 4.
        /// </summary>
        [DllImport("DeviceAPI.dll")]
        private static extern Int32 RF_ISO14443A_request_Ex(Int32 iMode, Byte[] pszData);

        [DllImport("DeviceAPI.dll")]
        private static extern Int32 RF_ISO14443A_authentication(Int32 iMode, Int32 iBlock, Byte[] pszKey, Int32 iLenKey);

        [DllImport("DeviceAPI.dll")]
        private static extern bool RF_ISO14443A_DesfireAuth(Int32 appNo, Int32 pswNo, Byte[] pswData);

        /// <summary>
        /// M1_ReadData reads the reply as a length byte at index 0 followed by the data from index
        /// 1. readUltData takes four bytes from index 1 without using the length.
        /// </summary>
        [DllImport("DeviceAPI.dll")]
        private static extern Int32 RF_ISO14443A_read(Int32 iBlock, Byte[] pszData);

        [DllImport("DeviceAPI.dll")]
        private static extern Int32 RF_ISO14443A_write(Int32 iBlock, Byte[] pszData, Int32 iLenData);

        [DllImport("DeviceAPI.dll")]
        private static extern Int32 RF_ISO14443A_initval(Int32 iBlock, Int32 iValue);

        [DllImport("DeviceAPI.dll")]
        private static extern Int32 RF_ISO14443A_increment(Int32 iBlockValue, Int32 iBlockResult, Int32 iValue);

        [DllImport("DeviceAPI.dll")]
        private static extern Int32 RF_ISO14443A_decrement(Int32 iBlockValue, Int32 iBlockResult, Int32 iValue);

        [DllImport("DeviceAPI.dll")]
        private static extern Int32 RF_ISO14443A_readval(Int32 iBlock, Byte[] pszValue);
        
        [DllImport("DeviceAPI.dll")]
        private static extern Int32 RF_ModeSwitch(int iMode);

        [DllImport("DeviceAPI.dll")]
        private static extern Int32 RF_ISO14443A_halt();

        [DllImport("DeviceAPI.dll")]
        private static extern Int32 RF_ISO14443A_DESFIRE_RATPSS();

        [DllImport("DeviceAPI.dll")]
        private static extern Int32 RF_ISO14443A_DESFIRE_SELAPP(Byte[] appNo);

        [DllImport("DeviceAPI.dll")]
        private static extern Int32 RF_ISO14443A_DESFIRE_AUTH(Int32 keyNo, Byte[] pwdData, Int32 pwdLen);

        [DllImport("DeviceAPI.dll")]
        private static extern Int32 RF_ISO14443A_DESFIRE_ChangeKey(Int32 keyNo, Byte[] pwdData, Int32 pwdLen);

        [DllImport("DeviceAPI.dll")]
        private static extern Int32 RF_ISO14443A_ul_write(Int32 iBlock, Byte[] pszData, Int32 iLenData);

        /// <summary>
        /// Public, unlike most imports. GetHardware_version wraps it and decodes its
        /// length-prefixed ASCII reply.
        /// </summary>
        [DllImport("DeviceAPI.dll")]
        public static extern Int32 HardwareVersion_Ex(Byte[] pszData);
        #endregion

        #region
        /// <summary>
        /// ultra light
        /// </summary>
        /// <param name="pszData"></param>
        /// <returns></returns>
        [DllImport("DeviceAPI.dll")]
        public static extern Int32 RF_ISO14443A_ul_anticoll(Byte[] pszData);

        [DllImport("DeviceAPI.dll")]
        public static extern Int32 RF_ISO14443A_DESFIRE_GETAPPS(Byte[] appNums, Byte[] appBuf);

        [DllImport("DeviceAPI.dll")]
        public static extern Int32 RF_ISO14443A_DESFIRE_DELAPP(Byte[] appNums);


        [DllImport("DeviceAPI.dll")]
        public static extern Int32 RF_ISO14443A_DESFIRE_ADDAPP(Byte[] appIds, Byte commSetting, Byte fileNums);


        [DllImport("DeviceAPI.dll")]
        public static extern Int32 RF_ISO14443A_DESFIRE_GetPiccInfo(Byte[] visonBuf);

        [DllImport("DeviceAPI.dll")]
        public static extern Int32 RF_ISO14443A_DESFIRE_GetFileIds(Byte[] fileNums, Byte[] fileIds);

        [DllImport("DeviceAPI.dll")]
        public static extern Int32 RF_ISO14443A_DESFIRE_AddStdFile(Byte FileNo, Byte CommSet, byte[] AccessRight, UInt32 FileSize);

        [DllImport("DeviceAPI.dll")]
        public static extern Int32 RF_ISO14443A_DESFIRE_DelFile(byte FileNo);

        [DllImport("DeviceAPI.dll")]
        public static extern Int32 RF_ISO14443A_DESFIRE_GetFileSetting(byte FileNo, Byte[] FileAttriBuf);

        [DllImport("DeviceAPI.dll")]
        private static extern Int32 RF_ISO14443A_DESFIRE_ReadStdFile(byte FileNo, Int32 OffSet, Int32 DataSize, Byte[] DataBuf);

        [DllImport("DeviceAPI.dll")]
        private static extern Int32 RF_ISO14443A_DESFIRE_WriteStdFile(byte FileNo, Int32 OffSet, Int32 DataSize, Byte[] DataBuf);

        [DllImport("DeviceAPI.dll")]
        public static extern Int32 RF_ISO14443A_DESFIRE_GetKeySetting(Byte[] KeySetting, Byte[] KeyNums);

        /// <summary>
        /// EntryPoint binds this differently named managed method to the exported
        /// RF_ISO14443A_DESFIRE_ChangeKeySetting function.
        /// </summary>
        [DllImport("DeviceAPI.dll", EntryPoint = "RF_ISO14443A_DESFIRE_ChangeKeySetting")]
        public static extern Int32 ISO14443A_Desfire_changeKeySetting(Byte KeySetting);

        [DllImport("DeviceAPI.dll")]
        private static extern Int32 RF_ISO14443A_DESFIRE_ChangeFileSetting(byte FileNo, byte CommSet, byte[] AccessRights);

        [DllImport("DeviceAPI.dll")]
        private static extern Int32 RF_ISO14443A_DESFIRE_AddValueFile(byte FileNo, byte CommSet, byte[] AccessRights, int MinValue, int MaxValue, int InitValue);

        [DllImport("DeviceAPI.dll")]
        private static extern Int32 RF_ISO14443A_DESFIRE_GetValueFile(byte FileNo, Int32[] Value);

        [DllImport("DeviceAPI.dll")]
        private static extern Int32 RF_ISO14443A_DESFIRE_CreditValueFile(byte FileNo, Int32 CreValue);

        [DllImport("DeviceAPI.dll")]
        private static extern Int32 RF_ISO14443A_DESFIRE_DebitValueFile(byte FileNo, Int32 DeValue);
        #endregion

#endregion
        #region API
        /// <summary>
        /// 
        /// </summary>
        /// <param name="FileIdS"></param>
        /// <param name="_fileProperty"></param>
        /// <returns></returns>
        public static bool GetFileProperty(string FileIdS, ref fileProperty _fileProperty)
        {
            // The id is parsed as hex, so "0A" gives file number 10. A non-hex string or a value
            // above FF throws out of this method, because nothing here catches it.
            Byte FileNo = System.Convert.ToByte(FileIdS, 16);
            Byte[] FileAttriBuf = new Byte[17];
            // Only three of these four bytes are filled below, so the top byte stays 0 and the
            // size is at most a 24-bit number.
            Byte[] sizeBuf = new byte[4];
            bool flag = getFileSetting(FileNo, FileAttriBuf);
            if (flag)
            {
                // Byte 0 is the file-type code. A code above 4 leaves fileType holding whatever
                // the caller's struct already had.
                if (FileAttriBuf[0] == 0x00)
                    _fileProperty.fileType = desfireFileType.StandardDataFile;
                if (FileAttriBuf[0] == 0x01)
                    _fileProperty.fileType = desfireFileType.BackupDataFile;
                if (FileAttriBuf[0] == 0x02)
                    _fileProperty.fileType = desfireFileType.ValueFile;
                if (FileAttriBuf[0] == 0x03)
                    _fileProperty.fileType = desfireFileType.LinearRecordFile;
                if (FileAttriBuf[0] == 0x04)
                    _fileProperty.fileType = desfireFileType.CyclicRecordFile;

                if (FileAttriBuf[1] == 0x00)
                    _fileProperty.encryption = encryptionType.Transparent;
                if (FileAttriBuf[1] == 0x01 || FileAttriBuf[1] == 0x03)
                    _fileProperty.encryption = encryptionType.DES;

                // Bytes 2 and 3 are each split into two hex digits. "X2" always yields two
                // characters, so Substring(0,1) is the high nibble and Substring(1,1) the low one.
                // For example, byte 2 = 0x3E gives ReadWritePermissions "3" and ChangeSetting "E".
                string readWriteAndChange = FileAttriBuf[2].ToString("X2");
                string readAndWrite = FileAttriBuf[3].ToString("X2");

                _fileProperty.ReadWritePermissions = readWriteAndChange.Substring(0, 1);
                _fileProperty.ChangeSetting = readWriteAndChange.Substring(1, 1);

                // From byte 3, the high nibble becomes ReadPermissions and the low nibble
                // WritePermissions, so 0x12 gives "1" and "2".
                _fileProperty.ReadPermissions = readAndWrite.Substring(0, 1);
                _fileProperty.WritePermissions = readAndWrite.Substring(1, 1);

                // Standard and backup files carry their size in bytes 4 to 6, least significant
                // first on a little-endian platform. For example, 0x00, 0x01, 0x00 gives 256.
                if (FileAttriBuf[0] == 0x00 || FileAttriBuf[0] == 0x01)
                {
                    sizeBuf[0] = FileAttriBuf[4];
                    sizeBuf[1] = FileAttriBuf[5];
                    sizeBuf[2] = FileAttriBuf[6];

                    UInt32 size = BitConverter.ToUInt32(sizeBuf, 0);        //把字符数组转换成十六进制int类型
                    _fileProperty.FileSize = size;
                }
                // Value files carry two 4-byte signed integers: the minimum in bytes 4 to 7 and
                // the maximum in bytes 8 to 11. On a little-endian platform, 0x0A, 0x00, 0x00,
                // 0x00 reads as 10 and four 0xFF bytes read as -1.
                if (FileAttriBuf[0] == 0x02)
                {
                    byte[] minValue = new byte[4] { FileAttriBuf[4], FileAttriBuf[5], FileAttriBuf[6], FileAttriBuf[7] };
                    _fileProperty.MinValue = BitConverter.ToInt32(minValue, 0);
                    byte[] maxValue = new byte[4] { FileAttriBuf[8], FileAttriBuf[9], FileAttriBuf[10], FileAttriBuf[11] };
                    _fileProperty.MaxValue = BitConverter.ToInt32(maxValue, 0);
                }
                // Any field not matched above keeps whatever the struct held before the call.
                return true;

            }
            else
            {
                // When the settings read fails, nothing in the struct is changed.
                return false;
            }
        }


        /// <summary>
        /// Type 1 collects standard and backup data files, and type 2 collects value files. Any
        /// other number returns an empty list, as does a failed file-list read.
        /// </summary>
        public static List<string> GetFileID(Int32 type)
        {
            byte[] fileCnt = new byte[1];         //保存文件数量
            byte[] fileBuf = new byte[60];      //保存文件列表

            bool flag;

            List<string> fileList = new List<string>();

            flag = getFileIds(fileCnt, fileBuf);
            if (flag)
            {
                // The file-number buffer becomes one uppercase hex string without dashes, so file
                // i sits at characters 2i and 2i+1. With file numbers 0x01 and 0x0A, the string
                // starts "010A".
                string strTemp = BitConverter.ToString(fileBuf, 0, fileBuf.Length).Replace("-", "");
                string strID = "";

                fileProperty fpro = new fileProperty();
                // Only the first fileCnt[0] entries count, and the rest of the 60-byte buffer is
                // ignored.
                for (int i = 0; i < fileCnt[0]; i++)
                {
                    strID = strTemp.Substring(i * 2, 2);
                    // fpro is reused on every pass, and GetFileProperty assigns fileType only for
                    // codes 0 to 4. Resetting it here keeps an unrecognised file from being filed
                    // under the previous file's type.
                    fpro.fileType = desfireFileType.Unknown;
                    // Each file costs one more getFileSetting call. A file whose settings cannot
                    // be read is simply skipped.
                    if (GetFileProperty(strID, ref fpro))
                    {
                        if (type == 1)
                        {
                            if (fpro.fileType == desfireFileType.StandardDataFile
                                || fpro.fileType == desfireFileType.BackupDataFile)

                            {
                                fileList.Add(strID);
                            }
                        }
                        else if (type == 2)
                        {
                            if (fpro.fileType == desfireFileType.ValueFile)
                            {
                                fileList.Add(strID);
                            }
                        }
                    }
                }
            }
            return fileList;
        }




        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public static List<string> GetFileNo()
        {
            byte[] fileCnt = new byte[1];         //保存文件数量
            byte[] fileBuf = new byte[60];      //保存文件列表

            // The candidates use the same two-digit uppercase hex form that BitConverter.ToString
            // produces, so they compare equal as plain strings against the card's file numbers.
            List<string> list = new List<string>();
            list.Add("00");
            list.Add("01");
            list.Add("02");
            list.Add("03");
            list.Add("04");
            list.Add("05");
            list.Add("06");
            list.Add("07");
            list.Add("08");
            list.Add("09");
            list.Add("0A");
            list.Add("0B");
            list.Add("0C");
            list.Add("0D");
            list.Add("0E");
            list.Add("0F");

            bool flag;

            flag = getFileIds(fileCnt, fileBuf);
            // If the file list cannot be read, all sixteen candidates are returned unfiltered.
            if (flag)
            {
                string strTemp = BitConverter.ToString(fileBuf, 0, fileBuf.Length).Replace("-", "");
                string strID = "";

                List<string> fileList = new List<string>();

                // Gathers the file numbers the current application already uses, in the same
                // string form as the candidates.
                for (int i = 0; i < fileCnt[0]; i++)
                {
                    strID = strTemp.Substring(i * 2, 2);
                    fileList.Add(strID);
                }
                bool flag1 = false;
                List<string> returnList = new List<string>();
                // Keeps each candidate not found among the existing files, in ascending order.
                // With files 01 and 03 present, the result is 00, 02 and 04 through 0F.
                for (int i = 0; i < list.Count; i++)
                {
                    flag1 = false;

                    for (int j = 0; j < fileList.Count; j++)
                    {
                        if (list[i] == fileList[j])
                        {
                            flag1 = true;
                            break;
                        }
                    }
                    if (!flag1)
                        returnList.Add(list[i]);
                }
                return returnList;
            }
            else
                return list;
        }



        /// <summary>
        /// 
        /// </summary>
        /// <param name="FileNo"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        public static bool GetValueFile(byte FileNo, Int32[] Value)
        {
            // The caller's Value array goes straight to the native call, and only the status
            // decides the result.
            Int32 status = RF_ISO14443A_DESFIRE_GetValueFile(FileNo, Value);

            if (status == 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="FileNo"></param>
        /// <param name="CreValue"></param>
        /// <returns></returns>
        public static bool CreditValueFile(byte FileNo, Int32 CreValue)
        {
            Int32 status = RF_ISO14443A_DESFIRE_CreditValueFile(FileNo, CreValue);

            if (status == 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="FileNo"></param>
        /// <param name="DeValue"></param>
        /// <returns></returns>
        public static bool DebitValueFile(byte FileNo, Int32 DeValue)
        {
            Int32 status = RF_ISO14443A_DESFIRE_DebitValueFile(FileNo, DeValue);

            if (status == 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 来通过此函数修改某个文件的权限设置：  
        /// 文件权限分为三组，分别为Access Rights 1~3，读权限(Read)可以读文件，
        /// 写权限(Write)可以向文件中写入数据，修改权限(ReadWrite)可以读取或修改文件，
        /// 清除权限(Change)可以修改文件中的读、写、修改、清除等文件权限设置。
        /// Change权限比较特殊，只有 Access Right1~2可以拥有Change权限，而且只能选择用文件自己的key 来修改Change
        /// 权限，不能选择master key。
        /// </summary>
        /// <param name="FileNo">文件编号</param>
        /// <param name="CommSet">访问方式,0x00为明码访问，0x01为密码访问，0x03为加密访问</param>
        /// <param name="AccessRights">访问权限，Bit15 ~ Bit 0，从低位到高位，3组权限设置
        /// AccessRights[0] = (Change(4 bit) << 4) || Read(4 bit);        低字节
        /// AccessRights[1] = (Write(4 bit) << 4) || ReadWrite(4 bit);    高字节
        /// </param>
        /// <returns></returns>
        public static bool ChangeFileSetting(byte FileNo, byte CommSet, byte[] AccessRights)
        {
            // AccessRights is passed through unchanged, so its byte layout is whatever the caller
            // built.
            Int32 status = RF_ISO14443A_DESFIRE_ChangeFileSetting(FileNo, CommSet, AccessRights);

            if (status == 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 此函数可在一个已经创建的DESFire应用下创建变量文件。 
        /// 变量文件是DESFire特有的一种文件类型，常用于电子钱包应用。变量文件仅有32位，也可称为带限值的变量文件。
        /// 变量文件会有最小值(min_value)、最大值(max_value)和当前值(value)三个32位的值，可以通过SelectValueFile() 函数设置
        /// 该文件为当前使用文件，然后通过 Credit() 函数对变量文件做增值操作，即是把当前值增加到可增加的最大值 (max_value)；
        /// 或通过Debit()函数对变量文件做扣款操作，即是把当前值扣减到可扣减的最小值(min_value)。
        /// ValueOperation()函数则可对变量文件实施copy或clear的功能。
        /// 注意：文件号在同一个应用下是唯一的，如果出现了重复，会提示创建文件失败。
        /// </summary>
        /// <param name="FileNo">文件编号，整个文件系统中唯一</param>
        /// <param name="CommSet">访问方式,0x00为明码访问，0x01为密码访问，0x03为加密访问</param>
        /// <param name="AccessRights">访问权限，Bit15 ~ Bit 0，从低位到高位，3组权限设置
        /// AccessRights[0] = (Change(4 bit) << 4) || Read(4 bit);        低字节
        /// AccessRights[1] = (Write(4 bit) << 4) || ReadWrite(4 bit);    高字节
        /// </param>
        /// <param name="MinValue">变量文件最小值</param>
        /// <param name="MaxValue">变量文件最大值</param>
        /// <param name="InitValue">变量文件初始值</param>
        /// <returns></returns>
        public static bool AddValueFile(byte FileNo, byte CommSet, byte[] AccessRights, Int32 MinValue, Int32 MaxValue, Int32 InitValue)
        {
            Int32 status = RF_ISO14443A_DESFIRE_AddValueFile(FileNo, CommSet, AccessRights, MinValue, MaxValue, InitValue);
            if (status == 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 此函数读文件时，被读文件如果不是明码方式，则需要做认证后才能读取，否则将读取失败。
        /// 要能正确地读到文件数据，需要做以下几个操作：
        /// （1） 找到要操作的应用，此函数可实现；
        /// （2） 如果被读文件存在，此函数可实现；
        /// （3） 做认证，并认证成功，此函数可实现。
        /// </summary>
        /// <param name="FileNo">要读的文件号， 此文件号必须存在，可先做空白卡测试</param>
        /// <param name="OffSet">文件偏移量</param>
        /// <param name="DataSize">要读取文件的长度</param>
        /// <param name="DataBuf">读取到的数据</param>
        /// <returns></returns>
        public static bool ReadStdFile(byte FileNo, Int32 OffSet, Int32 DataSize, ref Byte[] DataBuf)
        {
            // DataBuf is passed by ref but never replaced here, so any data read ends up only in
            // the array the caller supplied.
            Int32 status = RF_ISO14443A_DESFIRE_ReadStdFile(FileNo, OffSet, DataSize, DataBuf);
            if (status == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 此函数用于对标准文件作写操作，操作之前需要做认证并成功后才能进行写操作，如果将文件设置为明码的写方式，
        /// 则不需要做认证即可进行文件写操作。
        /// </summary>
        /// <param name="FileNo">要写的文件号， 此文件号必须存在，可先做空白卡测试</param>
        /// <param name="OffSet">文件偏移量</param>
        /// <param name="DataSize">要写入文件的长度</param>
        /// <param name="DataBuf">要写入的数据</param>
        /// <returns></returns>
        public static bool WriteStdFile(byte FileNo, Int32 OffSet, Int32 DataSize, Byte[] DataBuf)
        {
            // OffSet, DataSize and DataBuf are passed as given, and the result depends only on the
            // status.
            Int32 status = RF_ISO14443A_DESFIRE_WriteStdFile(FileNo, OffSet, DataSize, DataBuf);
            if (status == 0)
                return true;
            else
                return false;
        }


        /// <summary>
        /// 初始化句柄
        /// </summary>
        /// <returns></returns>
        public static bool InitModule()
        {
            // The mode switch runs after init and its status is ignored, so the return value
            // reflects only RF_ISO14443A_init.
            bool readOK = RF_ISO14443A_init();
            RF_ModeSwitch(ISO14443A);
            return readOK;


        }
        /// <summary>
        /// 卡模块
        /// </summary>
        /// <returns></returns>
        public static bool freeModule()
        {
            // Returns the native release result unchanged.
            return RF_ISO14443A_free();
        }
        /// <summary>
        /// 获取卡数据块
        /// </summary>
        /// <param name="dataToWrite"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool M1_GetBlockData(string dataToWrite, out byte[] data)
        {
            try
            {
                // Converts a hex string into the 16 bytes of one block. The parameter dataToWrite
                // is only input text, and nothing is written to a card here.
                data = new byte[16];
                string[] str = new string[16];
                int length = dataToWrite.Length;
                // Longer input keeps its last 32 characters, so a 34-character string loses its
                // first two.
                if (length > 32)
                {
                    dataToWrite = dataToWrite.Substring(length - 32, 32);
                }
                // Shorter input is left-padded with '0'. For example, "ABC" becomes 29 zeros then
                // ABC, so the block ends in 0x0A, 0xBC.
                if (length < 32)
                {
                    for (int i = length; i < 32; i++)
                    {
                        dataToWrite = "0" + dataToWrite;
                    }
                }
                for (int i = 0; i < 16; i++)
                {
                    str[i] = dataToWrite.Substring(2 * i, 2);
                    // A non-hex pair makes Convert.ToByte throw, and so does a null string
                    // earlier. The catch below turns either into false.
                    data[i] = Convert.ToByte(str[i], 16);
                }
                return true;
            }
            catch (Exception)
            {
                // On failure data is a 4-byte zero array, not 16 bytes, so the return value has to
                // be checked before the array is used.
                data = new byte[4];
                return false;
            }

        }


        /// <summary>
        /// 读取UID
        /// </summary>
        /// <param name="UID"></param>
        /// <returns></returns>
        public static bool GetID(ref byte[] UID)
        {
            // Requests with mode 1 into a 20-byte reply buffer.
            Byte[] pszData = new Byte[20];
            Int32 iRet = RF_ISO14443A_request_Ex(1, pszData);
            if (iRet == 0)
            {
                // The UID length comes from byte 3 and the UID from byte 4 onwards, so a length of
                // 4 copies bytes 4 to 7.
                UID = new Byte[pszData[3]];
                for (int i = 0; i < UID.Length; i++)
                {
                    UID[i] = pszData[i + 4];
                }
                return true;
            }
            else
            {
                // On failure UID is a one-byte array rather than null.
                UID = new byte[1];
                return false;
            }
        }

        /// <summary>
        /// 读取UID 和 卡类型
        /// </summary>
        /// <param name="UID"></param>
        /// <returns></returns>
        public static bool GetTagID(ref byte[] UID, ref tagType type)
        {
           
            Byte[] pszData = new Byte[20];
            Int32 iRet = RF_ISO14443A_request_Ex(1, pszData);
            if (iRet == 0)
            {
                // Starts at Unknow so that only the Ultralight test below can set Ultra_light
                // before the UID is sized.
                type = tagType.Unknow;
                //判断是否为ultra light卡
                if (pszData[1] == 0x44 && pszData[2] == 0x00)
                {
                    // The reply's first byte is used as an index, and the byte it points at must
                    // be 0 for Ultralight. When it is nonzero, the same byte pair is later classed
                    // as Mifare_plus.
                    byte btemp = pszData[pszData[0]];
                    if (btemp == 0x00)
                    {
                        type = tagType.Ultra_light;
                    }

                }
                if (type != tagType.Ultra_light)
                {
                    // For non-Ultralight tags byte 3 is the UID length. A length of 0 returns
                    // false before any copying, and so does a length above 9.
                    Byte flagU = pszData[3];
                    if (flagU == 0x00)
                    {
                        return false;
                    }
                    //ultra_light支持最大9字节的UID，但实际此处只支持7字节
                    UID = new Byte[pszData[3]];
                    if (UID.Length >9)
                        return false;
                }
                // For an Ultralight tag UID has not been reallocated here, so this loop fills the
                // array the caller passed. The anticollision step below then replaces it.
                for (int i = 0; i < UID.Length; i++)
                {
                    UID[i] = pszData[i + 4];
                }
                if (pszData[1] == 0x44 && pszData[2] == 0x00)
                {
                    byte btemp = pszData[pszData[0]];
                    if (btemp == 0x00)
                    {
                        type = tagType.Ultra_light;
                        Byte[] pszDataU = new Byte[20];
                        //获取ultra light卡
                        int status = RF_ISO14443A_ul_anticoll(pszDataU);
                        // The anticollision reply gives a length in byte 0. Only a length of 7
                        // yields a UID, copied from bytes 1 to 7, and any other length leaves a
                        // one-byte UID. If the call itself fails, UID keeps what the copy loop put
                        // there.
                        if (status == 0)
                        {
                            if (pszDataU[0] != 0x07)
                            {
                                UID = new byte[1];
                            }
                            else
                            {
                                UID = new Byte[7];
                                for (int i = 0; i < 7; i++)
                                {
                                    UID[i] = pszDataU[i + 1];
                                }
                            }
                        }
                    }
                    else
                    {
                        type = tagType.Mifare_plus;
                    }

                }
                //S50
                else if (pszData[1] == 0x04 && pszData[2] == 0x00)
                {
                    // Bytes 1 and 2 equal to 0x04, 0x00 give S50, and the following branches test
                    // other pairs the same way. The pair 0x44, 0x03 gives DESFire, not Ultralight,
                    // because byte 2 differs.
                    type = tagType.S50;
                }
                //S70
                else if (pszData[1] == 0x02 && pszData[2] == 0x00)
                {
                    type = tagType.S70;
                }
                //Mifare_DESFire
                else if (pszData[1] == 0x44 && pszData[2] == 0x03)
                {
                    type = tagType.Mifare_DESFire;

                }
                //Mifare_Pro
                else if (pszData[1] == 0x08 && pszData[2] == 0x00)
                {
                    type = tagType.Mifare_Pro;
                }
                //Mifare_Pro_X
                else if (pszData[1] == 0x04 && pszData[2] == 0x03)
                {
                    type = tagType.Mifare_ProX;

                }
                 
                else
                {
                    // An unmatched pair still returns true, with the UID filled and the type left
                    // as Unknow.
                    type = tagType.Unknow;
                }

                return true;
            }
            else
            {
                // On a failed request UID is a one-byte array and type is Unknow.
                UID = new byte[1];
                type = tagType.Unknow;
                return false;
            }
        }

        /// <summary>
        /// RATs and PSS
        /// </summary>
        /// <returns></returns>
        public static bool RatsAndPss()
        {
            // Returns true only for a native status of 0.
            Int32 iRet = RF_ISO14443A_DESFIRE_RATPSS();
            if (iRet == 0)
            {
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// selectApp
        /// </summary>
        /// <param name="appNo"></param>
        /// <returns></returns>
        public static bool selectApp(byte[] appNo)
        {
            // getFileIds and addStdFile are documented as acting on the current application. appNo
            // is handed over as raw bytes.
            int flag = RF_ISO14443A_DESFIRE_SELAPP(appNo);
            if (flag == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// PICC 密钥认证
        /// </summary>
        /// <param name="keyNo">Master</param>
        /// <param name="pwdData"></param>
        /// <param name="pwdLen"></param>
        /// <returns></returns>
        public static bool VerifyDesPiccPsw(Int32 keyNo, Byte[] pwdData, Int32 pwdLen)
        {
            // ReadStdFile and WriteStdFile note that non-plain files need this authentication to
            // have succeeded first.
            int flag = RF_ISO14443A_DESFIRE_AUTH(keyNo, pwdData, pwdLen);
            if (flag == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 修改当前应用（或PICC）的密钥
        /// </summary>
        /// <param name="keyNo"></param>
        /// <param name="pwdData"></param>
        /// <param name="pwdLen"></param>
        /// <returns></returns>
        public static bool ChangeDesPsw(Int32 keyNo, Byte[] pwdData, Int32 pwdLen)
        {
            int flag = RF_ISO14443A_DESFIRE_ChangeKey(keyNo, pwdData, pwdLen);
            if (flag == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 获取应用列表
        /// </summary>
        /// <param name="appNums"></param>
        /// <param name="appBuf"></param>
        /// <returns></returns>
        public static bool getApps(byte[] appNums, byte[] appBuf)
        {
            int flag = RF_ISO14443A_DESFIRE_GETAPPS(appNums, appBuf);
            if (flag == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 删除应用
        /// </summary>
        /// <param name="appNums"></param>
        /// <returns></returns>
        public static bool delApp(byte[] appNums)
        {
            int flag = RF_ISO14443A_DESFIRE_DELAPP(appNums);
            if (flag == 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 添加应用
        /// </summary>
        /// <param name="appIds"></param>
        /// <param name="CommSetting"></param>
        /// <param name="FileNums"></param>
        /// <returns></returns>
        public static bool addApp(Byte[] appIds, Byte CommSetting, Byte FileNums)
        {
            int flag = RF_ISO14443A_DESFIRE_ADDAPP(appIds, CommSetting, FileNums);
            if (flag == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 获取当前应用下的文件列表 
        /// </summary>
        /// <param name="FileNums"></param>
        /// <param name="fileIds"></param>
        /// <returns></returns>
        public static bool getFileIds(byte[] FileNums, byte[] fileIds)
        {
            // GetFileID and GetFileNo read the count from FileNums[0] and the file numbers from
            // fileIds, one byte each.
            int flag = RF_ISO14443A_DESFIRE_GetFileIds(FileNums, fileIds);
            if (flag == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 获取文件属性信息
        /// </summary>
        /// <param name="FileNo"></param>
        /// <param name="FileAttriBuf"></param>
        /// <returns></returns>
        public static bool getFileSetting(Byte FileNo, Byte[] FileAttriBuf)
        {
            // FileAttriBuf receives the raw settings bytes that GetFileProperty decodes.
            int flag = RF_ISO14443A_DESFIRE_GetFileSetting(FileNo, FileAttriBuf);
            if (flag == 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 获取该应用下的信息
        /// </summary>
        /// <param name="appIds"></param>
        public static bool getPiccInfo(Byte[] appIds)
        {
            int flag = RF_ISO14443A_DESFIRE_GetPiccInfo(appIds);
            if (flag == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 向当前应用中添加文件
        /// </summary>
        /// <param name="FileNo"></param>
        /// <param name="CommSet"></param>
        /// <param name="AccessRight"></param>
        /// <param name="FileSize"></param>
        /// <returns></returns>
        public static bool addStdFile(Byte FileNo, Byte CommSet, byte[] AccessRight, UInt32 FileSize)
        {
            // AccessRight and FileSize go to the native call unchanged.
            int flag = RF_ISO14443A_DESFIRE_AddStdFile(FileNo, CommSet, AccessRight, FileSize);
            if (flag == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 在应用下删除当前选中文件
        /// </summary>
        /// <param name="FileNo"></param>
        /// <returns></returns>
        public static bool delFile(byte FileNo)
        {
            // Returns true only for a native status of 0.
            int flag = RF_ISO14443A_DESFIRE_DelFile(FileNo);
            if (flag == 0)
                return true;
            else
                return false;

        }

        /// <summary>
        /// 对扇区进行密码认证
        /// </summary>
        /// <param name="sector"></param>
        /// <param name="key"></param>
        /// <param name="keyType"></param>
        /// <returns></returns>
        public static bool VerifySector(Int32 sector, string key, KeyType keyType)
        {
            // Sectors 0 to 31 start at block sector*4, and sectors 32 to 39 at 0x80 plus 16 per
            // sector. So sector 5 gives block 20, sector 33 gives 128 + 16 = 144, and sector 32
            // gives 128, the same as 32*4.
            Int32 iBlock = 0;
            if ((sector >= 32) && (sector < 40))
            {
                iBlock = 0x80 + (sector - 32) * 16;
            }
            else
                iBlock = sector * 4;
            Byte[] prgbKey = new byte[6];
            try
            {
                // Parses up to six hex pairs and stops once fewer than two characters remain,
                // leaving the rest zero. So "FFFF" gives FF FF 00 00 00 00, and characters past
                // the twelfth are ignored.
                for (int i = 0; i < prgbKey.Length; i++)
                {
                    if (2 * i + 2 > key.Length)
                    {
                        break;
                    }
                    prgbKey[i] = Convert.ToByte(key.Substring(2 * i, 2), 16);
                }
            }
            catch (Exception)
            {
                // A non-hex pair or a null key ends here with false, before any card call.
                return false;
            }
            // The key length is always sent as 6, and the KeyType value as the mode, so TypeDes
            // passes 2.
            Int32 _authStatus = RF_ISO14443A_authentication((int)keyType, iBlock, prgbKey, 6);
            if (_authStatus == 0)
            {
                return true;
            }
            else return false;

        }

        /// <summary>
        /// 写扇块数据
        /// </summary>
        /// <param name="sector"></param>
        /// <param name="block"></param>
        /// <param name="dataW"></param>
        /// <returns></returns>
        public static bool M1_WriteData(int sector, int block, byte[] dataW)
        {

            // Only sectors 0 to 39 are accepted. block is added unchanged to the sector's first
            // block.
            if (sector < 0 || sector >= 40)
            {
                return false;
            }
            else
            {
                int iBlock = 0;
                // Data is cut to 16 bytes or padded with zeros to 16, so a 4-byte array writes
                // those 4 bytes followed by 12 zeros.
                int m = dataW.Length > 16 ? 16 : dataW.Length;
                byte[] iLenData = new byte[16];
                for (int i = 0; i < 16; i++)
                {
                    iLenData[i] = 0x00;
                }
                for (int i = 0; i < m; i++)
                {
                    iLenData[i] = dataW[i];
                }
                if ((sector >= 32) && (sector < 40))
                {
                    iBlock = 0x80 + (sector - 32) * 16;
                }
                else
                {
                    iBlock = sector * 4;
                }
                // For example, sector 35, block 2 targets block 0x80 + 3*16 + 2 = 178.
                int status = RF_ISO14443A_write(iBlock + block, iLenData, iLenData.Length);
                if (status == 0) return true;
                else return false;
            }
        }

        /// <summary>
        /// 读扇块数据
        /// </summary>
        /// <param name="sector"></param>
        /// <param name="block"></param>
        /// <param name="dataInBlock"></param>
        /// <returns></returns>
        public static bool M1_ReadData(int sector, int block, ref byte[] dataInBlock)
        {
            if (sector < 0 || sector >= 40)
            {
                return false;
            }
            else
            {
                int iBlock = 0;
                if ((sector >= 32) && (sector < 40))
                {
                    iBlock = 0x80 + (sector - 32) * 16;
                }
                else
                {
                    iBlock = sector * 4;
                }
                // The reply is a length byte followed by the data. dataInBlock is sized from byte
                // 0 and filled from byte 1, so a length of 16 copies bytes 1 to 16.
                byte[] m_pszData = new byte[20];
                int status = RF_ISO14443A_read(iBlock + block, m_pszData);
                if (status == 0)
                {
                    dataInBlock = new byte[m_pszData[0]];
                    for (int i = 0; i < dataInBlock.Length; i++)
                    {
                        dataInBlock[i] = m_pszData[i + 1];
                    }
                    return true;
                }
                else
                {
                    // On failure dataInBlock is a one-byte array rather than null.
                    dataInBlock = new byte[1];
                    return false;
                }
            }
        }


        /// <summary>
        /// 读取信息
        /// </summary>
        /// <returns></returns>
        public static string GetHardware_version()
        {
            try
            {
                byte[] pszData = new byte[255];
                int status = HardwareVersion_Ex(pszData);
                string VersionHW = "";
                if (status == 0)
                {
                    // The reply is length-prefixed: byte 0 gives the character count and the ASCII
                    // text starts at byte 1.
                    VersionHW = System.Text.Encoding.GetEncoding("ascii").GetString(pszData, 1, pszData[0]);
                }
                // An empty string means either a nonzero status or an exception.
                return VersionHW;
            }
            catch (Exception)
            { return ""; }
        }

        /// <summary>
        /// 读取ultralight数据块中的数据
        /// </summary>
        /// <param name="nBlock"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool readUltData(int nBlock, ref byte[] data)
        {
            try
            {
                byte[] m_pszData = new byte[20];
                int status = RF_ISO14443A_read(nBlock, m_pszData);
                if (status == 0)
                {
                    // Unlike M1_ReadData, byte 0 is not used as a length here, and exactly four
                    // bytes are taken from index 1.
                    data = new byte[4];
                    for (int i = 0; i < data.Length; i++)
                    {
                        data[i] = m_pszData[i + 1];
                    }
                    return true;
                }
                else
                {
                    data = new byte[1];
                    return false;
                }
            }
            catch (Exception)
            {
                // An exception returns false without replacing data.
                return false;
            }
        }






        /// <summary>
        /// 获取ultralight数据块字节数
        /// </summary>
        /// <param name="dataToWrite"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool getUltData(string dataToWrite, out byte[] data)
        {
            try
            {
                // Same conversion as M1_GetBlockData but for four bytes. Input over 8 hex
                // characters keeps its last 8, and shorter input is left-padded with zeros, so
                // "1A2" gives 00 00 01 A2.
                data = new byte[4];
                string[] str = new string[4] { "00", "00", "00", "00" };
                int length = dataToWrite.Length;
                if (length > 8)
                {
                    dataToWrite = dataToWrite.Substring(length - 8, 8);
                }
                if (length < 8)
                {
                    for (int i = length; i < 8; i++)
                    {
                        dataToWrite = "0" + dataToWrite;
                    }
                }
                for (int i = 0; i < 4; i++)
                {
                    str[i] = dataToWrite.Substring(2 * i, 2);
                    data[i] = Convert.ToByte(str[i], 16);
                }
                return true;
            }
            catch (Exception)
            {
                // On failure data is a 4-byte zero array.
                data = new byte[4];
                return false;
            }
        }
        /// <summary>
        /// 写入ultralight数据块
        /// </summary>
        /// <param name="nBlock"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool data_ul_write(int nBlock, byte[] data)
        {
            // Always sends exactly four bytes: longer data is cut and shorter data is padded with
            // zeros, so {0x11} writes 11 00 00 00.
            byte[] dataBytes = new byte[4];
            int length = 4 > data.Length ? data.Length : 4;
            for (int i = 0; i < length; i++)
            {
                dataBytes[i] = data[i];
            }
            int status = RF_ISO14443A_ul_write(nBlock, dataBytes, dataBytes.Length);
            if (status == 0) return true;
            else return false;
        }

        #endregion
    }
}
