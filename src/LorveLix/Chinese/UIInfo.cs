/*
 * Loads the display texts of one form from the embedded UIInfo.xml resource into a static table
 * keyed "form.key". The language is chosen from the current UI culture each time a form's texts
 * are loaded. ControlName then looks texts up by key and form name, so every form reads the same
 * shared table.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace LorveLix.Chinese
{
    /// <summary>
    /// 界面显示信息：从程序内嵌的 UIInfo.xml 读取各窗体控件的中英文名称
    /// </summary>
    public class UIInfo
    {
        public enum LanguageType
        {
            EN,
            CN
        };

        public static LanguageType languageType;
        private static Dictionary<string, string> texts = new Dictionary<string, string>();

        /// <summary>
        /// 按当前界面语言装载某一窗体的显示名称
        /// </summary>
        public static void GetControlName(string module, string form)
        {
            // Any culture whose two-letter code is "zh", such as zh-CN or zh-TW, gives CN; every
            // other culture gives EN.
            languageType = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh" ? LanguageType.CN : LanguageType.EN;
            XmlDocument doc = new XmlDocument();
            using (System.IO.Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("UIInfo.xml"))
            {
                doc.Load(stream);
            }
            // Each Control element under the matching module and form supplies its Key attribute.
            // The text is read from the attribute named after the enum value, "EN" or "CN".
            foreach (XmlElement control in doc.SelectNodes("/UIInfo/Module[@Name='" + module + "']/Form[@Name='" + form + "']/Control"))
            {
                // Reloading overwrites the same keys, so calling this again under another culture
                // switches a form's texts to that language.
                texts[form + "." + control.GetAttribute("Key")] = control.GetAttribute(languageType.ToString());
            }
        }

        public class ControlName
        {
            public string this[string key, string form]
            {
                // An unloaded or unknown key throws KeyNotFoundException rather than returning
                // null.
                get { return texts[form + "." + key]; }
            }
        }
    }
}
