using System;

// The module's own helpers under the XAML objects: the gauge info constructor, the object info
// setter, the runtime classes, the reference-counted object and the numeric object's serialization.
internal partial class Module1
{
    private static unsafe CRuntimeClass* editBoxClass;
    private static unsafe CRuntimeClass* drawButtonClass;
    private static unsafe CRuntimeClass* modernSliderClass;

    /// <summary>SXAMLGaugeInfo constructor: every field cleared.</summary>
    internal static unsafe SXAMLGaugeInfo* ConstructGaugeInfo(SXAMLGaugeInfo* a)
    {
        *a = default(SXAMLGaugeInfo);
        return a;
    }

    /// <summary>CXAMLObject::SetInfo: the object takes a copy of the info.</summary>
    internal static unsafe void SetInfo(CXAMLObject* a, SXAMLObjInfo* info) => a->m_ObjInfo = *info;

    internal static unsafe CRuntimeClass* GetEditBoxThisClass() =>
        editBoxClass != null ? editBoxClass : editBoxClass = CRuntimeClass.Make("CXAMLEditBox", sizeof(CXAMLEditBox));

    internal static unsafe CRuntimeClass* GetDrawButtonThisClass() =>
        drawButtonClass != null ? drawButtonClass : drawButtonClass = CRuntimeClass.Make("CXAMLDrawButton", sizeof(CXAMLDrawButton));

    internal static unsafe CRuntimeClass* GetModernSliderThisClass() =>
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
    internal static unsafe void Serialize(CXAMLDrawNumeric* a, CArchive* ar)
    {
        if (IsStoring(ar) != 0)
        {
            Store(ar, a->m_fSizeX);
            Store(ar, a->m_fSizeY);
        }
        else
        {
            Load(ar, &a->m_fSizeX);
            Load(ar, &a->m_fSizeY);
        }
    }

    /// <summary>CXAMLDrawNumeric's refresh after a property check: the managed half keeps nothing to refresh.</summary>
    internal static unsafe void RefreshSize(CXAMLDrawNumeric* a)
    {
    }

    /// <summary>The nearest whole number, halves away from zero: 49.6 gives 50.</summary>
    internal static long ROUNDL(double x) => (long)Math.Round(x, MidpointRounding.AwayFromZero);
}
