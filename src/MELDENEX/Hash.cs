/*
 * Combines two to six values into one int hash with a multiply-and-add chain: it starts at SEED,
 * then for each argument in order multiplies by MULTIPLIER and adds that argument's GetHashCode.
 * Argument order matters, so GetHash(a, b) and GetHash(b, a) usually differ.
 */
namespace MELDENEX
{
    public static class Hash
    {
        private const int SEED = 31;
        private const int MULTIPLIER = 8191;

        /// <summary>
        /// With two ints, whose hash is their own value, GetHash(1, 2) is (31 * 8191 + 1) * 8191 +
        /// 2 = 253922 * 8191 + 2 = 2079875104. Larger inputs overflow and wrap around in the
        /// default unchecked context, and a null reference argument throws on GetHashCode.
        /// </summary>
        public static int GetHash<T1, T2>(T1 arg0, T2 arg1)
        {
            int result = SEED;
            result = (result * MULTIPLIER) + arg0.GetHashCode();
            result = (result * MULTIPLIER) + arg1.GetHashCode();

            return result;
        }

        /// <summary>
        /// Same chain with one more step; each extra argument multiplies every earlier contribution
        /// by another 8191.
        /// </summary>
        public static int GetHash<T1, T2, T3>(T1 arg0, T2 arg1, T3 arg2)
        {
            int result = SEED;
            result = (result * MULTIPLIER) + arg0.GetHashCode();
            result = (result * MULTIPLIER) + arg1.GetHashCode();
            result = (result * MULTIPLIER) + arg2.GetHashCode();

            return result;
        }

        public static int GetHash<T1, T2, T3, T4>(T1 arg0, T2 arg1, T3 arg2, T4 arg3)
        {
            int result = SEED;
            result = (result * MULTIPLIER) + arg0.GetHashCode();
            result = (result * MULTIPLIER) + arg1.GetHashCode();
            result = (result * MULTIPLIER) + arg2.GetHashCode();
            result = (result * MULTIPLIER) + arg3.GetHashCode();

            return result;
        }

        public static int GetHash<T1, T2, T3, T4, T5>(T1 arg0, T2 arg1, T3 arg2, T4 arg3, T5 arg4)
        {
            int result = SEED;
            result = (result * MULTIPLIER) + arg0.GetHashCode();
            result = (result * MULTIPLIER) + arg1.GetHashCode();
            result = (result * MULTIPLIER) + arg2.GetHashCode();
            result = (result * MULTIPLIER) + arg3.GetHashCode();
            result = (result * MULTIPLIER) + arg4.GetHashCode();

            return result;
        }

        public static int GetHash<T1, T2, T3, T4, T5, T6>(T1 arg0, T2 arg1, T3 arg2, T4 arg3, T5 arg4, T6 arg5)
        {
            int result = SEED;
            result = (result * MULTIPLIER) + arg0.GetHashCode();
            result = (result * MULTIPLIER) + arg1.GetHashCode();
            result = (result * MULTIPLIER) + arg2.GetHashCode();
            result = (result * MULTIPLIER) + arg3.GetHashCode();
            result = (result * MULTIPLIER) + arg4.GetHashCode();
            result = (result * MULTIPLIER) + arg5.GetHashCode();

            return result;
        }
    }
}
