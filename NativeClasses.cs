using System.Runtime.InteropServices;

// The module's own native classes, as the native host lays them out in 32-bit memory. Only the
// members that the functions of Module1 name are declared; the sizes cover every raw offset used.

/// <summary>A gcroot of a WPF element: one 32-bit int holding a GCHandle.</summary>
[StructLayout(LayoutKind.Explicit, Size = 4)]
internal struct ElementHandle { [FieldOffset(0)] internal int handle; }

/// <summary>A gcroot of a gauge container control: one 32-bit int holding a GCHandle.</summary>
[StructLayout(LayoutKind.Explicit, Size = 4)]
internal struct GaugeHandle { [FieldOffset(0)] internal int handle; }

[StructLayout(LayoutKind.Explicit, Size = 4)]
internal struct CGaugeContainer { [FieldOffset(0)] internal GaugeHandle m_gauge; }

/// <summary>One warning zone; the two parts name the same bytes differently.</summary>
[StructLayout(LayoutKind.Explicit, Size = 8)]
internal struct SWarningZone
{
    [FieldOffset(0)] internal byte value;
    [FieldOffset(0)] internal bool m_bActiveFlashing;
    [FieldOffset(1)] internal byte bInactivate;
    [FieldOffset(1)] internal byte m_nDefColor;
    [FieldOffset(2)] internal byte bActive;
    [FieldOffset(2)] internal bool m_bIsUsed;
    [FieldOffset(4)] internal int color;
    [FieldOffset(4)] internal int m_dColor;
}

[StructLayout(LayoutKind.Explicit, Size = 2060)]
internal struct SXAMLFont { }

[StructLayout(LayoutKind.Explicit, Size = 48)]
internal struct SXAMLGaugeInfo
{
    [FieldOffset(8)] internal double m_dValue;
    [FieldOffset(16)] internal double m_dMin;
    [FieldOffset(24)] internal double m_dMax;
    [FieldOffset(40)] internal int m_nStartAngle;
    [FieldOffset(44)] internal int m_nEndAngle;
}

[StructLayout(LayoutKind.Explicit, Size = 48)]
internal struct SExtra { }

/// <summary>The font lies at 4720 and the extra (gauge) info at 6784.</summary>
[StructLayout(LayoutKind.Explicit, Size = 6832)]
internal struct SXAMLObjInfo { }

/// <summary>Every XAML object keeps its redraw flag at 15184.</summary>
[StructLayout(LayoutKind.Explicit, Size = 15188)]
internal struct CXAMLObject
{
    [FieldOffset(4)] internal ElementHandle m_element;
    [FieldOffset(16)] internal SXAMLObjInfo m_ObjInfo;
}

[StructLayout(LayoutKind.Explicit, Size = 15220)]
internal struct CXAMLGaugeObjectLinear
{
    [FieldOffset(4)] internal ElementHandle m_element;
    [FieldOffset(16)] internal SXAMLObjInfo m_ObjInfo;
    [FieldOffset(6808)] internal double m_PCValue;
    [FieldOffset(6816)] internal double m_PCmin;
    [FieldOffset(6824)] internal double m_PCmax;
    [FieldOffset(15076)] internal int m_dwBackColor;
    [FieldOffset(15092)] internal int m_dwBarBackColor;
    [FieldOffset(15096)] internal int m_dwBarColor;
    [FieldOffset(15100)] internal bool m_bShowWarnings;
    [FieldOffset(15104)] internal bool m_bShowSlider;
    [FieldOffset(15105)] internal bool m_bShowBar;
    [FieldOffset(15108)] internal SWarningZone m_fWarningZone;
    [FieldOffset(15184)] internal bool m_bIgnoreRules;
}

[StructLayout(LayoutKind.Explicit, Size = 15220)]
internal struct CXAMLGaugeObjectVertical
{
    [FieldOffset(4)] internal ElementHandle m_element;
    [FieldOffset(16)] internal SXAMLObjInfo m_ObjInfo;
    [FieldOffset(6808)] internal double m_PCValue;
    [FieldOffset(6816)] internal double m_PCmin;
    [FieldOffset(6824)] internal double m_PCmax;
    [FieldOffset(15076)] internal int m_dwBackColor;
    [FieldOffset(15092)] internal int m_dwBarBackColor;
    [FieldOffset(15096)] internal int m_dwBarColor;
    [FieldOffset(15100)] internal bool m_bShowWarnings;
    [FieldOffset(15104)] internal bool m_bShowSlider;
    [FieldOffset(15105)] internal bool m_bShowBar;
    [FieldOffset(15108)] internal SWarningZone m_fWarningZone;
    [FieldOffset(15184)] internal bool m_bIgnoreRules;
}

[StructLayout(LayoutKind.Explicit, Size = 15220)]
internal struct CXAMLGaugeObject { }

[StructLayout(LayoutKind.Explicit, Size = 15220)]
internal struct CXAMLModernGauge { }

[StructLayout(LayoutKind.Explicit, Size = 15220)]
internal struct CXAMLModernSliderObject { }

[StructLayout(LayoutKind.Explicit, Size = 15220)]
internal struct CXAMLModernSliderVerticalObject { }

[StructLayout(LayoutKind.Explicit, Size = 15220)]
internal struct CXAMLNumericObject { }

/// <summary>The numeric drawing object, base of the edit box: its size comes first in the archive.</summary>
[StructLayout(LayoutKind.Explicit, Size = 792)]
internal struct CXAMLDrawNumeric
{
    [FieldOffset(776)] internal double m_fSizeX;
    [FieldOffset(784)] internal double m_fSizeY;
}

[StructLayout(LayoutKind.Explicit, Size = 1172)]
internal struct CXAMLEditBox
{
    [FieldOffset(52)] internal ATL.CAutoPtr m_pUpdateBit;
    [FieldOffset(247)] internal byte m_nStateFlags;
    [FieldOffset(728)] internal CDBVariablePlusBit m_UpdateBit;
    [FieldOffset(776)] internal double m_fSizeX;
    [FieldOffset(784)] internal double m_fSizeY;
    [FieldOffset(1096)] internal CRect m_rcHitArea;
    [FieldOffset(1132)] internal int m_nGaugeShapeType;
    [FieldOffset(1136)] internal double m_dValue;
    [FieldOffset(1144)] internal double m_dOldfSizeY;
    [FieldOffset(1152)] internal double m_dOldfSizeX;
    [FieldOffset(1160)] internal bool m_bShowAA;
    [FieldOffset(1161)] internal bool m_bIsEditbox;
    [FieldOffset(1164)] internal ATL.CStringT m_pGaugeData;
    [FieldOffset(1168)] internal bool m_bGradientControlLayer;
}

[StructLayout(LayoutKind.Explicit, Size = 1100)]
internal struct CXAMLDrawButton { }

[StructLayout(LayoutKind.Explicit, Size = 1568)]
internal struct CXAMLModernSlider { }

/// <summary>A reference-counted handle on a XAML object.</summary>
[StructLayout(LayoutKind.Explicit, Size = 8)]
internal unsafe struct IXAMLObject
{
    [FieldOffset(0)] internal void* m_pObject;
    [FieldOffset(4)] internal int m_nRefs;
}
