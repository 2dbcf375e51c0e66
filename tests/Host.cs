// What the tests need of the native host: zeroed native objects and CString text.
using System;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

internal static unsafe class Host
{
    internal static T* New<T>() where T : unmanaged => (T*)Module1.memset(Module1.@new((uint)sizeof(T)), 0, (uint)sizeof(T));

    internal static ATL.bh* CString(string text)
    {
        ATL.bh* s = New<ATL.bh>();
        ATL.bh.Assign(s, text);
        return s;
    }

    internal static string Text(ATL.bh* s) => new string(Module1.dgg((ATL.bn*)s));
}
