using System;
using System.Runtime.CompilerServices;

namespace PelteVik.HubSpot.Configuration
{
    public class PasswordFunctions
    {
        /// <summary>
        /// Encrypts a string by shifting each character by the string's length
        /// </summary>
        /// <param name="strCipher">Un-Encrypted (Decrypted) String</param>
        /// <returns>Encrypted String</returns>
        public static string EncryptPassword(string strCipher)
        {
            string strResult = "";
            int i = 0;

            // Empty input returns an empty string; null input throws.
            for(i = 0; i < strCipher.Length; i++)
            {
                // i and (Length - i) cancel, so every character moves by the string length; "abc"
                // (length 3) becomes "def". Sums past U+FFFF wrap in the char cast.
                strResult += (char)(strCipher[i] + i + (strCipher.Length - i));
            }

            return strResult;
        }

        /// <summary>
        /// Decrypts a string by shifting each character back by the string's length
        /// </summary>
        /// <param name="strCipher">Encrypted String</param>
        /// <returns>Un-Encrypted (Decrypted) String</returns>
        public static string DecyrptPassword(string strCipher)
        {
            string strResult = "";
            int i = 0;

            for (i = 0; i < strCipher.Length; i++)
            {
                // Reverses the shift only because encrypted and plain strings have equal length.
                strResult += (char)(strCipher[i] - i - (strCipher.Length - i));
            }

            return strResult;
        }
    }
}
