// Stand-in for MD5Custom.MD5: setting Value hashes it (UTF-8) and FingerPrint is the upper-case hex digest.
using System;

namespace MD5Custom
{
    public class MD5
    {
        private string value;

        public string Value
        {
            get { return value; }
            set
            {
                this.value = value;
                byte[] hash = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(value ?? string.Empty));
                FingerPrint = Convert.ToHexString(hash);
            }
        }

        public string FingerPrint { get; private set; }
    }
}
