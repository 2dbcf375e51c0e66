// The example host: it plays the native application's part, allocating the objects that the
// module expects in native memory and calling the module's functions as the application would.
using System;
using System.Globalization;
using System.IO;
using Dundas.Gauges.WinControl;

internal static unsafe class Program
{
    /// <summary>
    /// Memory comes from the module's own allocator and is zero-filled, so any field the code below
    /// does not set starts at 0, false or null. For example, box-&gt;m_bIsEditbox is never assigned
    /// and stays false.
    /// </summary>
    private static void* Alloc(int size) => Module1.memset(Module1.@new((uint)size), 0, (uint)size);

    private static int Main(string[] args)
    {
        // Both the default culture for new threads and the current thread's culture are set to
        // invariant, so doubles print with a dot (3.25, not 3,25) on any machine.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Exactly one argument, the layout path, is accepted; anything else exits with code 2.
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: Example.exe LAYOUT.xml");
            return 2;
        }

        // A gauge container with a gauge control, and the layout file's text in a CString.
        CGaugeContainer* gauge = (CGaugeContainer*)Alloc(sizeof(CGaugeContainer));
        // The handle is initialised before a control is assigned to it, and it is freed only after
        // the last AccessGauge further down.
        Module1.InitGaugeHandle((GaugeHandle*)gauge);
        Module1.AssignGauge((GaugeHandle*)gauge, new GaugeContainer());
        ATL.CStringT* layout = (ATL.CStringT*)Alloc(sizeof(ATL.CStringT));
        ATL.CStringT.Assign(layout, File.ReadAllText(args[0]));
        // The range and value are applied after the layout has loaded, so the printed pointer and
        // scale values show what those calls left on the loaded parts.
        bool loaded = Module1.LoadGauge(gauge, layout);
        Module1.SetGaugeRange(gauge, 10, 90);
        Module1.SetGaugeValue(gauge, 42);
        GaugeContainer control = Module1.AccessGauge((GaugeHandle*)gauge);
        Console.WriteLine($"gauge layout loaded: {loaded}, {control.CircularGauges.Count} circular, {control.LinearGauges.Count} linear, " +
            $"{control.NumericIndicators.Count} numeric, {control.StateIndicators.Count} state");
        // PrintGauge reads index 0 of both collections, so a gauge in the layout with no Pointer
        // or no Scale element throws here.
        foreach (GaugeBase g in control.CircularGauges)
        {
            PrintGauge("circular", g);
        }
        foreach (GaugeBase g in control.LinearGauges)
        {
            PrintGauge("linear", g);
        }
        Module1.FreeGaugeHandle((GaugeHandle*)gauge);

        // An edit box stored through one part's serializer and loaded through the other's.
        CXAMLEditBox* box = (CXAMLEditBox*)Alloc(sizeof(CXAMLEditBox));
        box->m_fSizeX = 120;
        box->m_fSizeY = 24;
        box->m_dValue = 3.25;
        box->m_nGaugeShapeType = 2;
        box->m_bShowAA = true;
        box->m_bGradientControlLayer = true;
        ATL.CStringT.Assign(&box->m_pGaugeData, "G1");
        MemoryStream stream = new MemoryStream();
        CArchive* ar = (CArchive*)Alloc(sizeof(CArchive));
        // The same CArchive block is opened twice on one stream, first for storing and later for
        // loading, and it is closed after each use.
        CArchive.Open(ar, stream, true);
        Module1.dlj(box, ar);
        CArchive.Close(ar);
        Console.WriteLine($"edit box stored: {stream.Length} bytes");

        CXAMLEditBox* copy = (CXAMLEditBox*)Alloc(sizeof(CXAMLEditBox));
        // Rewinding to 0 makes the load read from the first stored byte; without it the load would
        // start at the end of the stream.
        stream.Position = 0;
        CArchive.Open(ar, stream, false);
        Module1.Serialize(copy, ar);
        CArchive.Close(ar);
        Console.WriteLine($"edit box loaded: size {copy->m_fSizeX} x {copy->m_fSizeY}, value {copy->m_dValue}, shape {copy->m_nGaugeShapeType}, " +
            $"anti-alias {copy->m_bShowAA}, edit box {copy->m_bIsEditbox}, gradient {copy->m_bGradientControlLayer}, " +
            $"gauge data \"{new string(Module1.GetString((ATL.CSimpleStringT*)&copy->m_pGaugeData))}\"");
        return 0;
    }

    private static void PrintGauge(string kind, GaugeBase g)
    {
        // GetByIndex returns object, so the result is cast back to the base types.
        PointerBase p = (PointerBase)g.Pointers.GetByIndex(0);
        ScaleBase s = (ScaleBase)g.Scales.GetByIndex(0);
        Console.WriteLine($"{kind} gauge: first pointer {p.Value}, first scale {s.Minimum} to {s.Maximum}");
    }
}
