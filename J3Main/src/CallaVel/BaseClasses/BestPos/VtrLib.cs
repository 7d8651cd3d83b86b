using System;
using System.Linq;
using System.Text;

namespace CallaVel.BaseClasses.BestPos
{
    public class VtrLib
    {
        #region String common handling routine                                :Common funtion
        /// <summary>
        /// Repeat the string to return tag
        /// </summary>
        public static string RepeatString(string tag, int count)
        {
            string FillString = "";
            for (int i = 0; i < count; i++)
            {
                FillString += tag;
            }
            return FillString;
        }

        public static string HLeft(string Value, int Length, out int ModIs)
        {
            ModIs = 0;
            int i = 0;
            for (int j = 0; j < Value.Length; j++)
            {
                char temp = Value[j];
                // Counts a character of Unicode category OtherLetter as two bytes and any other as
                // one; the count stops as soon as the total reaches Length or overshoots it by
                // one.
                i += System.Globalization.CharUnicodeInfo.GetUnicodeCategory(temp).ToString() == "OtherLetter" ? 2 : 1;
                if (i == Length)
                    return Value.Substring(0, j + 1);
                else if (i == Length + 1)
                {
                    ModIs = 1;
                    if (Length != 1)
                        return Value.Substring(0, j);
                    else
                        return "";
                }
            }
            // Text whose whole width fits in Length is returned unchanged.
            return Value;
        }

        /// <summary>
        /// Front the length of a string corresponding to the character
        /// </summary>
        /// <param name="Value">character</param>
        /// <param name="Length">It is longer than the cut</param>
        /// <returns>character</returns>
        public static string HLeft(string Value, int Length)
        {
            int ModIs = 0;
            return (HLeft(Value, Length, out ModIs));
        }

        public static string HRight(string Value, int Length, out int ModIs)
        {
            ModIs = 0;
            int i = 0;
            // Same measuring as HLeft, but walks from the end so the kept part is the rightmost
            // Length bytes.
            for (int j = Value.Length - 1; j >= 0; j--)
            {
                i += System.Globalization.CharUnicodeInfo.GetUnicodeCategory(Value[j]).ToString() == "OtherLetter" ? 2 : 1;
                if (i == Length)
                    return Value.Substring(j, Value.Length - j);
                else if (i == Length + 1)
                {
                    ModIs = 1;
                    if (Length != 1)
                        return Value.Substring(j + 1, Value.Length - (j + 1));
                    else
                        return "";
                }
            }
            return Value;
        }

        /// <summary>
        /// Rear from the length of a string corresponding to the character
        /// </summary>
        /// <param name="Value">character</param>
        /// <param name="Length">It is longer than the cut</param>
        /// <returns>character</returns>
        public static string HRight(string Value, int Length)
        {
            int ModIs = 0;
            return (HRight(Value, Length, out ModIs));
        }

        public static string HMid(string Value, int StartIndex, int Length, out int ModIs)
        {
            ModIs = 0;
            int i = 0;
            int j = 0;
            string Result = "";
            int Len = 0;
            foreach (char temp in Value)
            {
                j = System.Globalization.CharUnicodeInfo.GetUnicodeCategory(temp).ToString() == "OtherLetter" ? 2 : 1;
                i += j;
                // StartIndex is a zero-based byte offset; a character is kept only once the
                // running width passes it, so a two-byte character that begins before StartIndex
                // but ends after it is still included.
                if (i >= StartIndex + 1)
                {
                    Result += temp.ToString();
                    Len += j;
                    if (Len == Length)
                        return Result;
                    else if (Len == Length + 1)
                    {
                        ModIs = 1;
                        if (Length != 1)
                            return Result.Substring(0, Result.Length - 1);
                        else
                            return "";
                    }
                }
            }
            return Result;
        }

        /// <summary>
        /// In the middle of the length of a string corresponding on StartIndex the Length of the character
        /// </summary>
        /// <param name="Value">character</param>
        /// <param name="StartIndex">character number</param>
        /// <param name="Length">It is longer than the cut</param>
        /// <returns>Next: Start or cut the end</returns>
        public static string HMid(string Value, int StartIndex, int Length)
        {
            int ModIs = 0;
            return (HMid(Value, StartIndex, Length, out ModIs));
        }

        /// <summary>
        /// Length of a string corresponds to the length.
        /// </summary>
        /// <param name="Value">character</param>
        /// <returns>Character length</returns>
        public static int LenH(string Value)
        {
            int i = 0;
            foreach (char temp in Value)
                i += System.Globalization.CharUnicodeInfo.GetUnicodeCategory(temp).ToString() == "OtherLetter" ? 2 : 1;
            return i;
        }

        /// <summary>
        /// Is character double-byte?
        /// </summary>
        /// <param name="Value">character</param>
        /// <returns>Result</returns>
        public static bool IsAll2ByteChar(string Value)
        {
            // An empty string has no character to fail the test, so it returns true.
            foreach (char temp in Value)
                if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(temp).ToString() != "OtherLetter")
                    return false;
            return true;
        }

        /// <summary>
        /// Index location of the string is doubled.
        /// </summary>
        /// <param name="Value">character</param>
        /// <param name="Index">zero-based character position</param>
        /// <returns>Result</returns>
        public static bool Is2ByteChar(string Value, int Index)
        {
            return System.Globalization.CharUnicodeInfo.GetUnicodeCategory(Value[Index]).ToString() == "OtherLetter";
        }
        #endregion

        #region Ascii                                                         :Ascii Common function

        /// <summary>
        /// The data input originating Ascii
        /// </summary>
        public static string MsgType(string m_msg, EnumMsgType m_enumMsgType, int m_size)
        {
            string str = "";
            string fillCh = "";
            if (m_enumMsgType == EnumMsgType.tposetasc)
                fillCh = " ";
            else
                fillCh = "0";

            // Builds m_size + 1 fill characters, one more than the field width, so the final cut
            // always has enough padding even for an empty message.
            for (int j = 0; j <= m_size; j++)
            {
                str += fillCh;
            }
            // Text fields are left-aligned and space-padded, other fields right-aligned and
            // zero-padded; e.g. "12" at size 5 gives "12   " or "00012". A message longer than the
            // field is cut to its leftmost or rightmost width.
            if (m_enumMsgType == EnumMsgType.tposetasc)
                str = HLeft(m_msg + str, m_size);
            else
                str = HRight(str + m_msg, m_size);

            return str;
        }
        #endregion

        #region Dll                                                           :Dll funtion

        /// <summary>
        /// Create a byte array filled with spaces
        /// </summary>
        /// <param name="length">byte array size</param>
        /// <returns>(Fields withdrawal to any) a space to fill your byte array.</returns>
        public static byte[] NewByteArray_FillSpace(int length)
        {
            byte[] returnValue = new byte[length];
            // Space-filled rather than zeroed so that Trim later removes whatever the native call
            // did not write.
            byte tempByte = System.Convert.ToByte(' ');
            for (int i = 0; i < length; i++)
            {
                returnValue[i] = tempByte;
            }
            return returnValue;
        }

        /// <summary>
        /// Call the DLL to convert the tablet signature. (Hanuriit member only)
        /// </summary>
        /// <param name="SignBmpPath">tablet signature BMP file you saved the path</param>
        /// <returns>Hanuriit secret the 'tablet signature data you load or EDI data DB'</returns>
        public static string Dll_BmpToData_SMTSignEnc_Hanuriit(string SignBmpPath)
        {
            // Buffers are passed by reference to their first element, so the native library writes
            // into them in place; 2048 and 256 bytes are the capacities it gets.
            byte[] edcsig = NewByteArray_FillSpace(2048);
            byte[] rndkey = NewByteArray_FillSpace(256);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            try
            {
                // Only a return of 1 builds a record; any other result, or an exception, returns
                // an empty string.
                if (VtrDllImport.SMT_Sign_Encrypt(new System.Text.StringBuilder("SIGN_KEY_PLACEHOLDER"), System.Convert.ToByte('0'), new System.Text.StringBuilder(SignBmpPath), ref edcsig[0], ref rndkey[0]) == 1)
                {
                    // The buffers start as all spaces, so Trim removes the unused padding the
                    // library did not overwrite; the length written below is taken after trimming.
                    string key1 = System.Text.Encoding.ASCII.GetString(edcsig).Trim();
                    string key2 = System.Text.Encoding.ASCII.GetString(rndkey).Trim();

                    // Record layout is a header, 0x1C separator, four-digit zero-padded length of
                    // the signature text, the signature text, separator, agent id, separator,
                    // random key and a closing carriage return; e.g. a 300-character signature
                    // gives "0300".
                    sb.Append("S1YYYNDB");
                    sb.Append(System.Convert.ToChar(0x1C));
                    sb.Append(String.Format("{0:d4}", key1.Length));
                    sb.Append(key1);
                    sb.Append(System.Convert.ToChar(0x1C));
                    sb.Append("SMT-AGENT-AA1000");
                    sb.Append(System.Convert.ToChar(0x1C));
                    sb.Append(key2);
                    sb.Append(System.Convert.ToChar(0x0D));
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Call the DLL to Hanuriit secret 'EDI data DB' tablet signature.BMP conversion. (Hanuriit member only)
        /// </summary>
        /// <param name="hanuriitSignData">Hanuriit secret the 'tablet signature data you load or EDI data DB'</param>
        /// <param name="outSignBmpPath">tablet signature BMP file you save the path</param>
        /// <returns>Result is successful or its.(Success-1, Failure-1 or less))</returns>
        public static int Dll_DataToBmp_SMT_SignDECData_Hanuriit(string hanuriitSignData, string outSignBmpPath)
        {
            int returnValue = -1;
            string key = null;
            byte[] byte_key = null;

            try
            {
                // Drops a fixed 13-character head and a 51-character tail (50 plus one terminator)
                // from the stored record and hands only the middle to the library, so input
                // shorter than 64 characters makes Substring throw, which is caught and leaves -1.
                key = hanuriitSignData.Substring(13, hanuriitSignData.Length - 13 - 50 - 1);

                byte_key = System.Text.Encoding.ASCII.GetBytes("SIGN_KEY_PLACEHOLDER" + "\0");
                byte[] data = System.Text.Encoding.ASCII.GetBytes(key + "\0");
                byte[] path = System.Text.Encoding.ASCII.GetBytes(outSignBmpPath + "\0");

                returnValue = VtrDllImport.SMT_SignDECData2(0, ref byte_key[0], ref data[0], ref path[0]);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }

            return returnValue;
        }
        #endregion
    }
}
