/*
 * Treats an int as a 32-bit set of bit indices, with bit 0 as the lowest bit. The helpers convert
 * to and from arrays of set positions, test masks, and set or clear a single bit.
 */
using System;
using System.Collections.Generic;

namespace MELDENEX
{
    public static class IntExtensions
    {
        /// <summary>
        /// The uint cast makes the shift logical, so a negative input also lists bit 31. For
        /// example, 10 (binary 1010) gives [1, 3], and -1 gives 0 through 31.
        /// </summary>
        public static int[] ToFlagArray(this int flags)
        {
            var result = new List<int>();

            uint bits = (uint)flags;
            int flag = 0;

            while (bits > 0)
            {
                if ((bits & 0x1) == 0x1)
                    result.Add(flag);
                flag++;
                bits >>= 1;
            }

            return result.ToArray();
        }

        /// <summary>
        /// Returns the index only when exactly one bit is set: 8 gives 3, while 6 stops at its set
        /// bit 1 and returns -1. Zero and negative values skip the loop and return -1.
        /// </summary>
        public static int GetSingleFlagIndex(this int flags)
        {
            int result = 0;
            while (flags > 0)
            {
                if (flags == 1)
                {
                    return result;
                }

                if ((flags & 1) == 1)
                {
                    return -1;
                }

                result++;
                flags = flags >> 1;
            }

            return -1;
        }

		public static int ToFlag(this int[] flags)
		{
			int result = 0;

			for (int i = 0; i < flags.Length; i++)
			{
				result |= (1 << flags[i]);
			}

			return result;
		}

		public static bool HasFlag(this int me, int flag)
		{
			return (me & flag) == flag;
		}
		
		public static bool HasFlag(this int me, Enum value)
		{
			int mask = Convert.ToInt32(value);
			return (me & mask) == mask;
		}

        public static int AddIndex(int me, byte index)
        {
            int mask = 1 << index;
            me |= mask;
            return me;
        }

		public static int RemoveIndex(int me, byte index)
		{
			int mask = 1 << index;
			// OR-ing first forces the bit on, so the XOR always turns it off: 10 with index 1
			// becomes 8, and 8 stays 8.
			me = (me | mask) ^ mask;
			return me;
		}

		public static byte[] GetIndexes(this int me)
        {
            var list = new byte[32];

            int count = 0;
            for (byte i = 0; i < list.Length; i++)
            {
                if ((me & (1 << i)) != 0)
                {
                    list[count] = i;
                    count++;
                }
            }

            Array.Resize(ref list, count);

            return list;
        }
    }
}
