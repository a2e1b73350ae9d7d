/*
 * Checks whether a string is made only of hexadecimal digits, at least one of them.
 */
using System.Text.RegularExpressions;

namespace LorveLix.Chinese.Barcode2D
{
    public class CLR_Regex
    {
        /// <summary>
        /// 是否全部为十六进制字符
        /// </summary>
        public static bool isHex(string text)
        {
            return Regex.IsMatch(text, "^[0-9A-Fa-f]+$");
        }
    }
}
