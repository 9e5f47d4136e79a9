/*
 * Copies arraySize unmanaged structures, laid out back to back from arrayPtr, into a new managed
 * array, releasing each element's unmanaged contents once it has been copied.
 */
using System;
using System.Runtime.InteropServices;

namespace MELDENEX
{
    public static class Marshalling
    {
        public static void ExtractArray<T>(int arraySize, IntPtr arrayPtr, out T[] array) where T : struct
        {
            // Create output array
            array = new T[arraySize];

            // Marshal array
            IntPtr currentPtr = arrayPtr;
            for (int i = 0; i < arraySize; ++i)
            {
                array[i] = (T)Marshal.PtrToStructure(currentPtr, typeof(T));
                Marshal.DestroyStructure(currentPtr, typeof(T));
                // Advances by the marshalled size of T.
                currentPtr = (IntPtr)(currentPtr.ToInt64() + Marshal.SizeOf(array[i]));
            }
        }
    }
}
