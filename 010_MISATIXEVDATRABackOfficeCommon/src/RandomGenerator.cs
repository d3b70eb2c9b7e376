using System;
using System.Security.Cryptography;
using System.Text;

namespace MISATIX.EVDATRA.BackOffice.Common
{
    public static class RandomGenerator
    {
        private static readonly RandomNumberGenerator mRandom = RandomNumberGenerator.Create();

        private static int NextInt(int min, int max)
        {
            if (max <= min)
                return min;
            byte[] bytes = new byte[4];
            lock (mRandom)
            {
                mRandom.GetBytes(bytes);
            }
            long range = (long)max - min;
            return (int)(min + BitConverter.ToUInt32(bytes, 0) % range);
        }

        public static string RandomString(int size, bool lowerCase)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < size; i++)
            {
                char ch = Convert.ToChar(NextInt(0, 26) + 65);
                sb.Append(ch);
            }
            if (lowerCase)
                return sb.ToString().ToLower();
            return sb.ToString();
        }

        public static int RandomNumber(int min, int max)
        {
            return NextInt(min, max);
        }

        public static string RandomNumber(int size)
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < size; i++)
            {
                sb.Append(NextInt(0, 10).ToString());
            }
            return sb.ToString();
        }
    }
}
