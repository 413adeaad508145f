using System.Security.Principal;
using System.Security.Cryptography;

namespace Valbetro.PPTshare.Core.Security
{
    /// <summary>
    /// Holds static helpers only; the private constructor stops instances from being created.
    /// </summary>
    public sealed class CommonUtil
    {
        // Private constructor prevents this object from being
        // instantiated by mere mortals.
        private CommonUtil() 
        { 
        }

        // A simple byte compare method. compares every byte in
        // the two arrays

        public static bool CompareBytes(byte[] array1, byte[] array2)
        {
            // Two empty arrays compare equal, and a null argument throws NullReferenceException.
            if (array1.Length != array2.Length)
                return false;

            for (int i = 0; i < array1.Length; i++)
            {
                if (array1[i] != array2[i])
                    return false;
            }

            return true;
        }
    }
}
