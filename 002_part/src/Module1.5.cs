using System;
using System.Windows;

// The module's own functions that the other files call and none defined: the gcroot readers of
// 002_part, the object info and runtime classes, and the numeric object's serialization.
internal partial class Module1
{
    private static unsafe CRuntimeClass* editBoxClass;
    private static unsafe CRuntimeClass* drawButtonClass;
    private static unsafe CRuntimeClass* modernSliderClass;

    internal static unsafe FrameworkElement cxd(ex* a) => GetLogicalRoot(a);

    internal static unsafe FrameworkElement cxe(ex* a) => GetNamedRoot(a);

    /// <summary>SXAMLGaugeInfo constructor: every field cleared.</summary>
    internal static unsafe SXAMLGaugeInfo* cgi(SXAMLGaugeInfo* a)
    {
        *a = default(SXAMLGaugeInfo);
        return a;
    }

    /// <summary>CXAMLObject::SetInfo: the object takes a copy of the info.</summary>
    internal static unsafe void ddb(CXAMLObject* a, SXAMLObjInfo* info) => a->m_ObjInfo = *info;

    internal static unsafe CRuntimeClass* coa() =>
        editBoxClass != null ? editBoxClass : editBoxClass = CRuntimeClass.Make("CXAMLEditBox", sizeof(CXAMLEditBox));

    internal static unsafe CRuntimeClass* dkl() =>
        drawButtonClass != null ? drawButtonClass : drawButtonClass = CRuntimeClass.Make("CXAMLDrawButton", sizeof(CXAMLDrawButton));

    internal static unsafe CRuntimeClass* dlk() =>
        modernSliderClass != null ? modernSliderClass : modernSliderClass = CRuntimeClass.Make("CXAMLModernSlider", sizeof(CXAMLModernSlider));

    /// <summary>A new IXAMLObject holding *d, with one reference.</summary>
    internal static unsafe IXAMLObject* MakeXAMLReferenceCountedObject(void** d)
    {
        IXAMLObject* o = (IXAMLObject*)@new((uint)sizeof(IXAMLObject));
        o->m_pObject = *d;
        o->m_nRefs = 1;
        return o;
    }

    /// <summary>CXAMLDrawNumeric::Serialize: the numeric object's size, ahead of what derived classes add.</summary>
    internal static unsafe void coj(CXAMLDrawNumeric* a, CArchive* ar)
    {
        if (bwt(ar) != 0)
        {
            bwu(ar, a->m_fSizeX);
            bwu(ar, a->m_fSizeY);
        }
        else
        {
            bwv(ar, &a->m_fSizeX);
            bwv(ar, &a->m_fSizeY);
        }
    }

    /// <summary>CXAMLDrawNumeric's refresh after a property check: the managed half keeps nothing to refresh.</summary>
    internal static unsafe void cop(CXAMLDrawNumeric* a)
    {
    }

    internal static unsafe void ded(CXAMLDrawNumeric* a, CArchive* ar) => coj(a, ar);

    internal static unsafe void dej(CXAMLDrawNumeric* a) => cop(a);

    /// <summary>The nearest whole number, halves away from zero: 49.6 gives 50.</summary>
    internal static long ROUNDL(double x) => (long)Math.Round(x, MidpointRounding.AwayFromZero);
}
