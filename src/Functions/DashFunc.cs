using System;
using System.Text;
using System.IO;

namespace Studio.LicenseControl.Functions
{
    class DashFunc
    {
      
        /// <summary>
        /// This function converts a decimal value into a binary value
        /// </summary>
        /// <param name="decValue">Decimal Value</param>
        /// <returns>A string</returns>
        public static string DecToBin(int decValue)
        {
            // Repeated halving yields the bits lowest first, so the string is reversed at the end.
            // For example, 6 gives 0,1,1 and then "110". Zero or a negative value gives an empty
            // string.
            int cardinal;
            char[] ch;
            string binValues = "";
            while (decValue > 0)
            {
                cardinal = decValue % 2;
                binValues += cardinal;
                decValue = decValue / 2;
            }
            ch = binValues.ToCharArray();
            Array.Reverse(ch);
            binValues = new string(ch);
            return binValues;
        }
        /// <summary>
        /// This function converts a decimal value into ASCII value
        /// </summary>
        /// <param name="decValue">A decimal value to convert</param>
        /// <param name="quantity">How many characters</param>
        /// <returns>Ascii value</returns>
        public static string DecToAsc(string decValue, int quantity)
        {
            string ascValues = "";
            int i;
            // Each character becomes its ASCII byte written in decimal, so "A" with quantity 1
            // gives "65". Characters outside ASCII become 63. quantity must not exceed the byte
            // count, or the indexing throws.
            byte[] asciiBytes = Encoding.ASCII.GetBytes(decValue);
            for (i = 0; i < quantity; i++)
            {
                ascValues += asciiBytes[i];
            }
            return ascValues;
        }
        
        public static string AscToHex(string ascValue, int fields)
        {
            int i,j;
            // ascValue must be a decimal number. Its lowercase hex is left-padded with zeros to
            // fields digits, so "220" gives "dc" and "5" gives "05". Longer results are not cut.
            string hex = int.Parse(ascValue).ToString("x");
            j=hex.Length;
            if (j < fields)
            {
                for (i = 1; i <= (fields - j); i++)
                {
                    hex = "0" + hex;
                }
            }
            return hex;
        }

        public static void WriteLog(string OutDir, string FileName, string StringToWrite)
        {
            if (!System.IO.Directory.Exists(OutDir))
            {
                System.IO.Directory.CreateDirectory(OutDir);
            }
            // The file is opened in append mode, so each call adds one line.
            using (StreamWriter outfile = new StreamWriter(OutDir + @"\" + FileName, true))
            {
                outfile.WriteLine(StringToWrite);
                outfile.Close();
            }
        }

        public static string WriteLicense(string OutDir, string StringToWrite)
        {
            try
            {
                if (!System.IO.Directory.Exists(OutDir))
                {
                    System.IO.Directory.CreateDirectory(OutDir);
                }
                // The file is overwritten on each call. Only access denial maps to "-2", and other
                // IO errors propagate.
                using (StreamWriter outfile = new StreamWriter(OutDir + @"\StudioLicense.lic", false))
                {
                    outfile.WriteLine(StringToWrite);
                    outfile.Close();
                    return "Ok";
                }
            }
            catch (UnauthorizedAccessException)
            {
                return "-2";
            }
  
        }
        public static string ReadLicense(string OutDir)
        {
            try
            {
                string _retval;
                _retval = "";
                // "-1" means there is no license file and "-2" means access was denied. Otherwise
                // only the first line is returned.
                if (!File.Exists(OutDir + @"\StudioLicense.lic"))
                {
                    return "-1";
                }
                using (StreamReader outfile = new StreamReader(OutDir + @"\StudioLicense.lic", true))
                {
                    _retval=outfile.ReadLine();
                    outfile.Close();
                    return _retval;
                }
            }
            catch (UnauthorizedAccessException)
            {
                return "-2";
            }
        }
    }
}
