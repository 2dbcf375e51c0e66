// Stand-in for the C runtime that the native host links (operator new and delete, memset, fabs,
// the invalid-parameter handler), over the process heap of .NET.
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
    internal static unsafe void* @new(uint size) => (void*)Marshal.AllocHGlobal((int)size);

    internal static unsafe void delete(void* p)
    {
        if (p != null)
        {
            Marshal.FreeHGlobal((IntPtr)p);
        }
    }

    internal static unsafe void* memset(void* dest, int c, uint count)
    {
        for (uint i = 0; i < count; i++)
        {
            ((byte*)dest)[i] = (byte)c;
        }
        return dest;
    }

    internal static double fabs(double x) => Math.Abs(x);

    internal static void _invalid_parameter_noinfo() =>
        throw new ArgumentException("invalid parameter passed to a C runtime function");
}
