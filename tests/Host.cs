// What the tests need of the native host: zeroed native objects and CString text.
using System;
using System.IO;
using System.Xml;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

internal static unsafe class Host
{
    internal static T* New<T>() where T : unmanaged => (T*)Module1.memset(Module1.@new((uint)sizeof(T)), 0, (uint)sizeof(T));

    internal static ATL.CStringT* CString(string text)
    {
        ATL.CStringT* s = New<ATL.CStringT>();
        ATL.CStringT.Assign(s, text);
        return s;
    }

    internal static string Text(ATL.CStringT* s) => new string(Module1.GetString((ATL.CSimpleStringT*)s));

    /// <summary>Runs a job on an archive that stores to, or loads from, the stream.</summary>
    internal static void Archive(Stream stream, bool storing, Action<IntPtr> job)
    {
        CArchive* ar = New<CArchive>();
        CArchive.Open(ar, stream, storing);
        job((IntPtr)ar);
        CArchive.Close(ar);
    }

    internal static void Markup(XmlElement element, bool storing, Action<IntPtr> job)
    {
        markup.CMarkupArchive* ar = New<markup.CMarkupArchive>();
        markup.CMarkupArchive.Open(ar, element, storing);
        job((IntPtr)ar);
        markup.CMarkupArchive.Close(ar);
    }
}
