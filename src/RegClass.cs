using System;
using System.Text.RegularExpressions;

using Studio.LicenseControl.Functions;

namespace Studio.LicenseControl
{
    using System.Runtime.InteropServices;

       /// <summary>
       /// Exposed to COM under ProgId "RegClass". Registered clients bind to this Guid, so it must
       /// stay the same. Every result is a string: "-1" means invalid input or a mismatch, "-2"
       /// means the license file could not be accessed.
       /// </summary>
       [ClassInterface(ClassInterfaceType.None)]
       [Guid("7A13F9B2-D234-48FD-9648-3C736CC603E5")]
       [ProgId("RegClass")]
       [ComVisible(true)]

      
    public class RegClass
    {

        /// <summary>
        /// This function creates the SITE code
        /// </summary>
        /// <param name="strMacID">MAC ID Address</param>
        /// <param name="binApp">Application Name in Hex Format</param>
        /// <returns>SITE Code</returns>
        public string CreateSiteCode(string strMacID, string binApp)
        {
            string valCode;
            string encCode;
            // The validated "MAC,app" text is encrypted with a fixed seed, so the same MAC and
            // application always give the same site code.
            valCode = ValidateCode(strMacID, binApp);
            if (valCode != "-1")
            {
                encCode = CryptSiteCode("C", valCode);
                if (encCode!="")
                {
                return encCode;
                }
                else
                {
                return "-1";
                }
            }
            else
            {
                return "-1";
            }

        }
        /// <summary>
        /// This function creates the SITE key
        /// </summary>
        /// <param name="strMacID">MAC ID Address</param>
        /// <param name="binApp">Application Name in Hex Format</param>
        /// <returns>A string</returns>
        public string CreateSiteKey(string strMacID, string binApp)
        {
            try
            {
                string valCode;
                string encCode;
                valCode = ValidateCode(strMacID, binApp);
                if (valCode != "-1")
                {
                    // CryptSiteKey starts from a random seed, so each call gives a different key
                    // for the same inputs. All of these keys decrypt to the same "MAC,app".
                    encCode = CryptSiteKey("C", valCode);
                    if (encCode != "")
                    {
                        return encCode;
                    }
                    else
                    {
                        return "-1";
                    }
                }
                else
                {
                    return "-1";
                }
            }
            catch (ArgumentNullException)
            {
                return "-1";
            }

        }
        /// <summary>
        /// Validates a SITE code given by user
        /// </summary>
        /// <param name="strMacID">The MAC ID</param>
        /// <param name="hexApp">The Application in hex app</param>
        /// <returns>A string</returns>
        public string ValidateCode(string strMacID,string hexApp)
        {
            // Dashes are removed first so that both "AA-BB-CC-DD-EE-FF" and 12 bare characters
            // pass the length check.
            strMacID = strMacID.Replace("-", "");
            string finalString;
            int lenMac = strMacID.Length;
            //check if valid mac ID and hex app (lenght)
            if (lenMac == 12)
            {
                // The pattern is unanchored, so IsMatch is true when any single character is an
                // uppercase hex digit. hexApp must also be exactly 8 characters.
                Regex rHex = new Regex("[A-F0-9]");
                bool _wrongChars = rHex.IsMatch(hexApp);
                if (_wrongChars)
                {
                    if (hexApp.Length != 8)
                    {
                        _wrongChars = false;
                    }
                    if ((_wrongChars))
                    {
                        finalString = strMacID.Replace("-", "") + "," + hexApp;
                        return finalString;
                    }
                    else
                    {
                        return "-1";
                    }
                }
                else
                {
                    return "-1";
                }
            }
            else
            {
                return "-1";
            }
         }

        /// <summary>
        /// Validates an encrypted SITE code/KEY given by user
        /// </summary>
        /// <param name="strCode">A Site code / key</param>
        /// <returns>A string</returns>
        public string ValidateCryptCode(string strCode)
        {
            if (strCode != "")
            {
                // Spaces are ignored only for the checks. The original string is returned, and
                // callers detect success by comparing the result with their own input.
                string cryptoCode = strCode.Replace(" ", "");
                Regex rHex = new Regex("[^A-F0-9]");
                bool _isCorrect = rHex.IsMatch(cryptoCode);
                int _length = cryptoCode.Length;
                // 42 hex digits are one seed byte plus 20 encrypted characters (12 of MAC, 8 of
                // app), at two digits each.
                if (!_isCorrect & (_length == 42))
                {
                    return strCode;
                }
                else
                {
                    return "-1";
                }
            }
            else
            {
                return "-1";
            }
        }
        /// <summary>
        /// Validates all, and writes a License file if needed
        /// </summary>
        /// <param name="strCode">Site Code</param>
        /// <param name="strKey">Site KEY</param>
        /// <param name="strPath">Path where the license file will be writed if strType = S</param>
        /// <param name="strType">S-> Site Validation, L-> Local License Validation</param>
        /// <returns>A string</returns>
        public string Validate(string strCode, string strKey, string strType, string strPath = "")
        {
            string siteCode = GetSiteCodeInfo(strCode);
            string[] arrSiteCode;
            if (siteCode.ToString() != "-1") //if site is valid
            {
                arrSiteCode = siteCode.Split(',');
                string siteKey = GetSiteKeyInfo(strKey);
                if (siteKey.ToString() != "-1")
                {
                    string[] arrSiteKey = siteKey.Split(',');
                    // Only the MAC part of the code and the key is compared. The application part
                    // is not.
                    if ((arrSiteKey[0] == arrSiteCode[0]) & (strType == "S"))
                    {
                        //*** Write License.lic File ***
                      string _result=  DashFunc.WriteLicense(strPath, strKey);
                      // With type S the key is saved and read back. "0" is returned only if the
                      // stored first line still has the 42-digit format.
                      if (_result!="-2")
                      {
                          //*** Validate License
                          string _licInfo = DashFunc.ReadLicense(strPath);
                          _licInfo.Replace("-","");
                          _licInfo = ValidateCryptCode(_licInfo);
                          if(_licInfo!="-1")
                          {
                              return "0";
                          }
                          else
                          {
                              return "-1";
                          }
                      }
                      else
                      {
                          return "-2";
                      }
                    }
                    else if ((arrSiteKey[0] == arrSiteCode[0]) & (strType == "L"))
                    {
                        // With type L the decrypted "MAC,app" from the key is returned instead of
                        // "0".
                        return arrSiteKey[0]+","+arrSiteKey[1];
                    }
                    else
                    {
                        return "-1";
                    }
                }
                else
                {
                    return "-1";
                }
            }
            else
            {
                return "-1";
            }
        }


        /// <summary>
        /// This function validates and encrypts a MAC+APP given by user
        /// </summary>
        /// <param name="strType">Tells the type to encrypt (SITECODE=C / SITEKEY=D)</param>
        /// <param name="strCode">Code to encrypt(MACID+APPLICATION/Length included)</param>
        /// <returns>A string</returns>
        public string CryptSiteCode(string strType, string strCode)
        {
            string al = "GJT2EM2482UFN29IUFFN990NFFW1FMR1092V92V9319873H183C426VG2V801G173VF13V8017838V01611978QWLGBPLN";
            int lenAl = al.Length;
            int k = 0; int i = 0; string n; int d = 0; int b; int c; string _hexVal = "";

            strCode = strCode.Replace(",", "");
            strCode = strCode.Replace("-", "");
            strCode = strCode.Replace(".", "");
            strCode = strCode.Replace(" ", "");
            if (strCode == "")
            {
                return "-1";
            }
            if (strType == "C")
            {
                // This fixed seed becomes the first two hex digits of the output. Each output byte
                // then becomes the seed for the next character, so the bytes are chained.
                c = 220;
                b = strCode.Length; //length of MAC+APP

                _hexVal = DashFunc.AscToHex(c.ToString(), 2); //Covert the first key to hex
                _hexVal = _hexVal.ToUpper();
                for (i = 1; i <= b; i++)
                {
                    n = strCode.Substring(i - 1, 1); //only one string
                    // Adding the seed modulo 255 keeps d in 0..254. The XOR with a table character
                    // below 128 keeps n in 0..255, so it always fits in two hex digits.
                    d = Convert.ToInt32(DashFunc.DecToAsc(n, 1)) + c; //1st.xor
                    d = d % 255;
                    n = d.ToString();
                    // k walks the table from 1 to lenAl and then wraps back to 1.
                    if (k < lenAl)
                    {
                        k++;
                    }
                    else
                    {
                        k = 1;
                    }
                    n = Convert.ToString(d ^ (Convert.ToInt32(DashFunc.DecToAsc(al.Substring(k - 1, 1), 1)))); //2nd. xor
                    string strHexVal = DashFunc.AscToHex(n, 2);
                    _hexVal = _hexVal.ToString() + strHexVal.ToString(); //salida
                    _hexVal = _hexVal.ToUpper();
                    c= Convert.ToInt32(n);
                }
                _hexVal = GenerateEncryptCode(_hexVal, 4); //Generation of a SITECODE
                return _hexVal;

            }
            else if (strType == "D")
            {
                 // ShuffleCode swaps neighbouring characters, which undoes the swap made in
                 // GenerateEncryptCode. Spaces were already stripped above.
                 strCode = ShuffleCode(strCode);
                 k = 0; 
                 i = 2; 
                 // The first byte is the seed. Each later byte is XORed with the table and then
                 // has the seed subtracted modulo 255, which inverts the encrypting step.
                 c = Convert.ToInt32(strCode.Substring(0, 2), 16); //first key for al
                 do
                 {
                     d = Convert.ToInt32(strCode.Substring(i, 2), 16);
                     if (k < lenAl)
                     {
                         k++;
                     }
                     else
                     {
                         k = 1;
                     }
                     n = Convert.ToString(d ^ (Convert.ToInt32(DashFunc.DecToAsc(al.Substring(k - 1, 1), 1)))); //1st. xor

                     if (Convert.ToInt32(n) <= c)
                     {
                         n = Convert.ToString(255 + Convert.ToInt32(n) - c); //2nd. xor
                     }

                     else n = Convert.ToString(Convert.ToInt32(n) - c);
                     _hexVal = _hexVal + Convert.ToChar(Convert.ToInt32(n));

                     // The ciphertext byte, not the decoded one, becomes the next seed. This
                     // matches c = n in the encrypting loop.
                     c = Convert.ToInt32(strCode.Substring(i,2),16);
                     i = i + 2;
                 } while (i < strCode.Length);

                 _hexVal = GenerateDecryptCode(_hexVal);
                 return _hexVal;
            }
            else
            {
                return "-1";
            }
        }
        /// <summary>
        /// This function encrypts an SITE KEY given by user
        /// </summary>
        /// <param name="strType">Tells the type to encrypt (SITECODE=C / SITEKEY=D)</param>
        /// <param name="strCode">Code to encrypt(MACID+APPLICATION/Length included)</param>
        /// <returns>A string</returns>
        public string CryptSiteKey(string strType, string strCode)
        {
            string al = "WOFQ29FJGH1AGNB39FJGAPOQ0XMNV0Q379CQHC0QIHC01K10JG1P1T0I310JV0ALA0N4VKDLWPT839GKVMNFHTWPGKBKF";
            int lenAl = al.Length;
            int k = 0; int i = 0; string n; int d = 0; int b; int c; string _hexVal = "";
            Random _rand = new Random();
            strCode = strCode.Replace(",", "");
            strCode = strCode.Replace("-", "");
            strCode = strCode.Replace(".", "");
            strCode = strCode.Replace(" ", "");

            if (strCode == "")
            {
                return "-1";
            }
            if (strType == "C")
            {

                {
                    // The random seed is 0..255 and is stored as the first two hex digits, so
                    // decryption can recover it.
                    c = Convert.ToInt32(_rand.Next(0, 256)); ;
                    b = strCode.Length;

                    _hexVal = DashFunc.AscToHex(c.ToString(), 2); //Covert first key to hex
                    _hexVal = _hexVal.ToUpper();
                    for (i = 1; i <= b; i++)
                    {
                        n = strCode.Substring(i - 1, 1); //only one string
                        d = Convert.ToInt32(DashFunc.DecToAsc(n.ToString(), 1)) + c; //1st.xor
                        d = d % 255;
                        n = d.ToString();
                        if (k < lenAl)
                        {
                            k++; //next string al
                        }
                        else
                        {
                            k = 1;
                        }
                        n = Convert.ToString(d ^ (Convert.ToInt32(DashFunc.DecToAsc(al.Substring(k - 1, 1), 1)))); //2nd. xor
                        string strHexVal = DashFunc.AscToHex(n, 2);
                        _hexVal = _hexVal.ToString() + strHexVal.ToString(); //output
                        _hexVal = _hexVal.ToUpper();
                        c = Convert.ToInt32(n);
                    }
                    _hexVal = GenerateEncryptCode(_hexVal, 4); //Generation of a SITEKEY
                    return _hexVal;
                }
            }
            else if (strType == "D")
            {
                strCode = ShuffleCode(strCode);
                k = 0; i = 2; c = Convert.ToInt32(strCode.Substring(0, 2), 16); //first key for al
                do
                {
                    d = Convert.ToInt32(strCode.Substring(i, 2), 16);
                    if (k < lenAl)
                    {
                        k++;
                    }
                    else
                    {
                        k = 1;
                    }
                    n = Convert.ToString(d ^ (Convert.ToInt32(DashFunc.DecToAsc(al.Substring(k - 1, 1), 1)))); //1st. xor
                    if (Convert.ToInt32(n) <= c)
                    {
                        n = Convert.ToString(255 + Convert.ToInt32(n) - c); //2nd. xor
                    }
                    else n = Convert.ToString(Convert.ToInt32(n) - c);
                    _hexVal = _hexVal + Convert.ToChar(Convert.ToInt32(n));
                    c = Convert.ToInt32(strCode.Substring(i, 2), 16);
                    i = i + 2;
                } while (i < strCode.Length);
                _hexVal = GenerateDecryptCode(_hexVal);
                return _hexVal;
            }
            else
            {
                return "-1";
            }
        }

        /// <summary>
        /// Generac code of a string
        /// </summary>
        /// <param name="strCode">String to convert</param>
        /// <param name="length">Split parametermer</param>
        /// <returns>A strintg</returns>
        public string GenerateEncryptCode(string strCode, int length)
        {
            string code = "";
            int i = 0; int ext; string strList = "";
            //check the length of the string->in  this application is >=18;
            ext = strCode.Length % 4;
            strCode = ShuffleCode(strCode);
            if (ext > 0)
            {
                strList = strCode.Substring(strCode.Length - (ext), ext);
                strCode = strCode.Substring(0, (strCode.Length - ext));
            }
            while (i < strCode.Length)
            {
                code += strCode.Substring(i, length);
                i += length;
                code += " ";
            }

            if (strList != "") //if there is a rest
            {
                code += strList;
            }
            return code;
        }

        public string GenerateDecryptCode(string strCode)
        {
            string code = "";
            int i = 0;
            // Pairs are taken at 0, 2, ..., 10, so the first 12 characters form six dash-separated
            // pairs and the rest follows a comma. For example, 20 characters give
            // "AA-BB-CC-DD-EE-FF,12345678". The input needs at least 12 characters.
            while (i < 11)
            {
                code = code + strCode.Substring(i, 2) + "-";
                i = i + 2;
            }
            code = code.Substring(0, code.Length - 1);
            code = code + "," + strCode.Substring(i);
            return code;
        }

        public string GetSiteCodeInfo(string strCode)
        {
            try
            {
                string valCode;
                string decCode;

                // ValidateCryptCode returns its input unchanged on success, so equality means the
                // format check passed. Any exception during decryption also yields "-1".
                valCode = ValidateCryptCode(strCode);
                if (valCode == strCode)
                {
                    decCode = CryptSiteCode("D", strCode);
                    return decCode;
                }
                else
                {
                    return "-1";
                }                
            }
            catch (Exception)
            {
                return "-1";
            }
        }

        public string GetSiteKeyInfo(string strCode)
        {
            string valCode;
            string decCode;

            valCode = ValidateCryptCode(strCode);
            if (valCode == strCode)
            {
                decCode = CryptSiteKey("D", strCode);
                return decCode;
            }
            else
            {
                return "-1";
            }
        }
       
        public string LoadLicense(string strPath,string strCode)
        {
            // The stored license line is a site key. It is checked against the given site code
            // with type L, which returns "MAC,app" when the MACs match.
            string caneta = DashFunc.ReadLicense(strPath);
            if (caneta != "-2" & caneta != "-1")
            {
                string retVal=Validate(strCode,caneta,"L",strPath);
                return retVal;
            }
            else
            {
                return "-1";
            }
        }

        public string ShuffleCode(string strCode)
        {
            // Each pair is swapped, so "ABCD" becomes "BADC" and applying it twice restores the
            // input. An odd last character is dropped. Input longer than 42 characters throws,
            // because cadena has 42 slots.
            string[] cadena = new string[42]; string sCode = ""; string svar = "";

            for (int i = 0; i < (strCode.Length); i++)
            {
                cadena[i] = strCode.Substring(i, 1);
                if ((i % 2) != 0)
                {
                    sCode = sCode + cadena[i] + svar;
                }
                else
                {
                    svar = cadena[i];
                }
            }
            return sCode;
        }
        

        //function not used
        public string hex2binary(string hexvalue)
        {
            string binaryval = "";
            binaryval = Convert.ToString(Convert.ToInt32(hexvalue, 16), 2);
            return binaryval;
        }
    }
}
