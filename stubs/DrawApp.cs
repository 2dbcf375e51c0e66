// Stand-in for the drawing application's own base classes that the module's objects derive from
// or call: CDrawObj, CDrawButton, CDrawGaugeObj, CDBVariablePlusBit, the BCG property list and
// the markup archive (over System.Xml). Each keeps a small layout of its own and does the plainest
// thing its name says on it.
using System.Runtime.InteropServices;
using System.Xml;

/// <summary>The base drawing object: transparent colour, changed mark and the last click.</summary>
[StructLayout(LayoutKind.Explicit, Size = 24)]
internal struct CDrawObj
{
    [FieldOffset(0)] internal uint m_crTransparent;
    [FieldOffset(4)] internal int m_bChanged;
    [FieldOffset(8)] internal int m_nButton;
    [FieldOffset(12)] internal int m_nShift;
    [FieldOffset(16)] internal tagPOINT m_ptClick;
}

[StructLayout(LayoutKind.Explicit, Size = 56)]
internal struct CDrawButton
{
    [FieldOffset(40)] internal CRect m_rect;

    internal enum buttonstyle { }

    internal enum buttonstyleEx { }
}

[StructLayout(LayoutKind.Explicit, Size = 56)]
internal struct CDrawGaugeObj
{
    [FieldOffset(40)] internal CRect m_rect;
}

/// <summary>A database variable bit: the object that updates it and the bits related to it.</summary>
[StructLayout(LayoutKind.Explicit, Size = 8)]
internal unsafe struct CDBVariablePlusBit
{
    [FieldOffset(0)] internal CPropertyBaseUpdater* m_pUpdater;
    [FieldOffset(4)] internal uint m_uRelated;
}

internal struct CPropertyBaseUpdater { }

internal struct CDynamicDrawObj { }

internal struct CResourceSynoptic { }

[StructLayout(LayoutKind.Explicit, Size = 8)]
internal struct CPropertyList { }

/// <summary>The property grid's list: an array of properties.</summary>
[StructLayout(LayoutKind.Explicit, Size = 8)]
internal unsafe struct CBCGPPropList
{
    [FieldOffset(0)] internal CBCGPProp* m_pProps;
    [FieldOffset(4)] internal int m_nCount;
}

[StructLayout(LayoutKind.Explicit, Size = 8)]
internal struct CBCGPProp
{
    [FieldOffset(0)] internal uint m_dwData;
    [FieldOffset(4)] internal int m_bEnabled;
}

namespace markup
{
    /// <summary>A markup archive on one XML element: a GCHandle of it, storing or loading.</summary>
    [StructLayout(LayoutKind.Explicit, Size = 8)]
    internal unsafe struct CMarkupArchive
    {
        [FieldOffset(0)] internal int m_bStoring;
        [FieldOffset(4)] internal int m_hElement;

        internal static void Open(CMarkupArchive* ar, XmlElement element, bool storing)
        {
            ar->m_bStoring = storing ? 1 : 0;
            ar->m_hElement = (int)(System.IntPtr)GCHandle.Alloc(element);
        }

        internal static void Close(CMarkupArchive* ar)
        {
            ((GCHandle)new System.IntPtr(ar->m_hElement)).Free();
            ar->m_hElement = 0;
        }

        internal static XmlElement Element(CMarkupArchive* ar) => (XmlElement)((GCHandle)new System.IntPtr(ar->m_hElement)).Target;
    }
}

internal partial class Module1
{
    private static readonly string[] RectAttributes = { "left", "top", "right", "bottom" };

    internal static unsafe void SetTransparentColor(CDrawObj* a, uint color) => a->m_crTransparent = color;

    /// <summary>HitTest: whether the point lies in the rectangle (right and bottom edges outside).</summary>
    internal static unsafe int HitTest(CDrawObj* a, tagPOINT pt, CRect* rect) =>
        pt.x >= rect->left && pt.x < rect->right && pt.y >= rect->top && pt.y < rect->bottom ? 1 : 0;

    /// <summary>Whether the properties changed since they were last saved; bSavePos saves them.</summary>
    internal static unsafe int CheckChangeOfPropertyValues(CDrawObj* a, int bSavePos)
    {
        int changed = a->m_bChanged;
        if (bSavePos != 0)
        {
            a->m_bChanged = 0;
        }
        return changed;
    }

    internal static unsafe void OnLButtonDown(CDrawObj* a, int nButton, int nShift, int x, int y)
    {
        a->m_nButton = nButton;
        a->m_nShift = nShift;
        a->m_ptClick.x = x;
        a->m_ptClick.y = y;
    }

    /// <summary>The base object has no title or category of its own: both come back empty.</summary>
    internal static unsafe void GetTitleAndCategory(CDrawObj* a, ATL.CStringT* strTitle, ATL.CStringT* strCategory, int bIsEditing)
    {
        ATL.CStringT.Assign(strTitle, null);
        ATL.CStringT.Assign(strCategory, null);
    }

    /// <summary>The base object holds no names of its own to add to the list.</summary>
    internal static unsafe void CollectNames(CDrawObj* a, ATL.CStringList* list)
    {
    }

    internal static unsafe void UpdateVariableBit(CDBVariablePlusBit* a, CPropertyBaseUpdater* updater, int nFlags) => a->m_pUpdater = updater;

    /// <summary>Finds the property whose data is the id; the stand-in's list has no sub-items.</summary>
    internal static unsafe CBCGPProp* FindItemByData(CBCGPPropList* list, uint dwData, int bSearchSubItems)
    {
        for (int i = 0; i < list->m_nCount; i++)
        {
            if (list->m_pProps[i].m_dwData == dwData)
            {
                return &list->m_pProps[i];
            }
        }
        return null;
    }

    internal static unsafe void Enable(CBCGPProp* prop, int bEnable) => prop->m_bEnabled = bEnable;

    internal static unsafe int Width(CRect* rect) => rect->right - rect->left;

    internal static unsafe void Serialize(CDrawButton* a, CArchive* ar) => SerializeRect(&a->m_rect, ar);

    internal static unsafe void Serialize(CDrawButton* a, markup.CMarkupArchive* ar) => SerializeRect(&a->m_rect, ar);

    internal static unsafe void Serialize(CDrawGaugeObj* a, CArchive* ar) => SerializeRect(&a->m_rect, ar);

    internal static unsafe void Serialize(CDrawGaugeObj* a, markup.CMarkupArchive* ar) => SerializeRect(&a->m_rect, ar);

    private static unsafe void SerializeRect(CRect* rect, CArchive* ar)
    {
        for (int i = 0; i < 4; i++)
        {
            if (IsStoring(ar) != 0)
            {
                Store(ar, ((uint*)rect)[i]);
            }
            else
            {
                Load(ar, (uint*)rect + i);
            }
        }
    }

    private static unsafe void SerializeRect(CRect* rect, markup.CMarkupArchive* ar)
    {
        for (int i = 0; i < 4; i++)
        {
            if (ar->m_bStoring != 0)
            {
                markup.CMarkupArchive.Element(ar).SetAttribute(RectAttributes[i], ((uint*)rect)[i].ToString());
            }
            else
            {
                fixed (char* name = RectAttributes[i])
                {
                    ReadUIntAttribute(ar, name, (uint*)rect + i);
                }
            }
        }
    }

    /// <summary>Reads a uint attribute of the archive's element; a missing one leaves the value as it was.</summary>
    internal static unsafe int ReadUIntAttribute(markup.CMarkupArchive* ar, char* szAttrib, uint* v)
    {
        XmlElement element = markup.CMarkupArchive.Element(ar);
        string name = new string(szAttrib);
        if (!element.HasAttribute(name))
        {
            return 0;
        }
        *v = uint.Parse(element.GetAttribute(name));
        return 1;
    }
}
