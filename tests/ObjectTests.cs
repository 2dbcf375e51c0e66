/*
 * Checks object-level functions of the XAML gauge classes on zeroed objects from Host.New. It
 * covers which byte ranges initialization clears, how info is copied in, how setters raise the
 * redraw byte, the answers and style maps of the slider and button, and ownership of by-value
 * strings. Serialization is tested as a round trip: a shared helper stores an object's rect
 * through a binary archive and an XML markup archive, then loads each into a fresh object. The
 * last test checks that named fields and the raw offsets used here address the same bytes.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

public unsafe class ObjectTests
{
    /// <summary>
    /// The tests treat the byte at this offset as the object's redraw flag; the gauge types give
    /// the byte at the same offset the name m_bIgnoreRules.
    /// </summary>
    private const int RedrawFlag = 15184;

    private static ref T At<T>(void* p, int offset) where T : unmanaged => ref *(T*)((byte*)p + offset);

    /// <summary>
    /// Byte distance from the start of o to a field inside it, used to check layout.
    /// </summary>
    private static int Offset<T>(T* o, void* field) where T : unmanaged => (int)((byte*)field - (byte*)o);

    [Fact]
    public void ObjectInfoIsClearedWhereItsInitializersSayAndCopiedIn()
    {
        CXAMLObject* obj = Host.New<CXAMLObject>();
        // The info block starts 16 bytes into the object, and dmu returns the same address as
        // GetXAMLObject.
        SXAMLObjInfo* info = Module1.GetXAMLObject(obj);
        Assert.True(info == Module1.dmu(obj) && (byte*)info == (byte*)obj + 16);
        // Filling with 0xFF first makes every byte that InitXamlObjInfo clears show up as 0.
        Module1.memset(info, 0xFF, (uint)sizeof(SXAMLObjInfo));
        Assert.True(info == Module1.InitXamlObjInfo(info));
        // Expected cleared ranges are bytes 0 to 4199, 4720 to 6776, and 6784 to 6831. Bytes 4200
        // and 6777 stay 0xFF, which pins where the first two ranges end. Bytes between the ranges
        // are not checked.
        foreach (int[] range in new[] { new[] { 0, 4200 }, new[] { 4720, 4720 + 2057 }, new[] { 6784, 6832 } })
        {
            for (int i = range[0]; i < range[1]; i++)
            {
                Assert.Equal(0, At<byte>(info, i));
            }
        }
        Assert.Equal(0xFF, At<byte>(info, 4200));
        Assert.Equal(0xFF, At<byte>(info, 4720 + 2057));

        SWarningZone* zone = Host.New<SWarningZone>();
        // InitWarningZone clears bytes 0, 1 and 2 and the int at 4, but byte 3 keeps 0xFF. This
        // matches the zone layout checked at the end, where no field sits at byte 3.
        Module1.memset(zone, 0xFF, 8);
        Module1.InitWarningZone(zone);
        Assert.Equal(new[] { 0, 0, 0, 0xFF, 0 }, new int[] { At<byte>(zone, 0), At<byte>(zone, 1), At<byte>(zone, 2), At<byte>(zone, 3), At<int>(zone, 4) });

        CXAMLNumericObject* numeric = Host.New<CXAMLNumericObject>();
        // NumericSetInfo copies the info block into the numeric object at offset 16, so info
        // offsets 4116 and 6792 appear at 16 + 4116 and 16 + 6792.
        At<int>(info, 4116) = 0x112233;
        At<double>(info, 6792) = 42.5;
        Module1.NumericSetInfo(numeric, info);
        Assert.Equal(0x112233, At<int>(numeric, 16 + 4116));
        Assert.Equal(42.5, At<double>(numeric, 16 + 6792));
    }

    [Fact]
    public void PositionIsOnlyRecordedAndRotationRaisesTheRedrawFlag()
    {
        CXAMLObject* obj = Host.New<CXAMLObject>();
        // SetPosition stores x at 4164 and y at 4168 and leaves the redraw flag down.
        Module1.SetPosition(obj, 5, 6);
        Assert.Equal(new[] { 5, 6, 0 }, new int[] { At<int>(obj, 4164), At<int>(obj, 4168), At<byte>(obj, RedrawFlag) });

        // SetRotation stores the angle at 4176 and the second value at 4180. A change raises the
        // redraw flag, and the same values again leave it down. Passing true raises the flag even
        // with no change.
        Module1.SetRotation(obj, 90, 2, false);
        Assert.Equal(new[] { 90, 2, 1 }, new int[] { At<int>(obj, 4176), At<int>(obj, 4180), At<byte>(obj, RedrawFlag) });
        At<byte>(obj, RedrawFlag) = 0;
        Module1.SetRotation(obj, 90, 2, false);
        Assert.Equal(0, At<byte>(obj, RedrawFlag));
        Module1.SetRotation(obj, 90, 2, true);
        Assert.Equal(1, At<byte>(obj, RedrawFlag));

        CXAMLModernSliderObject* slider = Host.New<CXAMLModernSliderObject>();
        // Showing the knob sets the byte at 0x3B00 and raises the flag. Showing it again is no
        // change and leaves the flag down. Hiding it clears the byte and raises the flag.
        Module1.ShowModernSliderKnob(slider, true, false);
        Assert.Equal(new[] { 1, 1 }, new int[] { At<byte>(slider, 0x3B00), At<byte>(slider, RedrawFlag) });
        At<byte>(slider, RedrawFlag) = 0;
        Module1.ShowModernSliderKnob(slider, true, false);
        Assert.Equal(0, At<byte>(slider, RedrawFlag));
        Module1.ShowModernSliderKnob(slider, false, false);
        Assert.Equal(new[] { 0, 1 }, new int[] { At<byte>(slider, 0x3B00), At<byte>(slider, RedrawFlag) });
    }

    [Fact]
    public void ModernSliderAnswersAndSerializesThroughItsGaugeBase()
    {
        CXAMLModernSlider* slider = Host.New<CXAMLModernSlider>();
        // Slider defaults: selectable, not rotatable, resizable, resource 0xa4.
        Assert.Equal(new[] { 1, 0, 1, 0xa4 }, new[] { Module1.IsModernSliderSelectable(slider), Module1.IsModernSliderRotatable(slider), Module1.IsModernSliderResizable(slider), Module1.GetModernSliderResourceId(slider) });
        // The byte at 0x61D picks the resource: 1 gives 0xa3, while 0 and 2 give 0xa4.
        At<byte>(slider, 0x61D) = 1;
        Assert.Equal(0xa3, Module1.GetModernSliderResourceId(slider));
        At<byte>(slider, 0x61D) = 2;
        Assert.Equal(0xa4, Module1.GetModernSliderResourceId(slider));
        CRuntimeClass* rc = Module1.GetModernSliderRuntimeClass();
        Assert.Equal("CXAMLModernSlider", new string(rc->m_lpszClassName));
        Assert.Equal(sizeof(CXAMLModernSlider), rc->m_nObjectSize);

        ((CDrawGaugeObj*)slider)->m_rect = new CRect { left = 1, top = 2, right = 30, bottom = 40 };
        // The rect set through the CDrawGaugeObj view lies at offset 40, where the round trip
        // reads it.
        RectSurvivesBothArchives(slider, (o, ar) => Module1.SerializeModernSlider((CXAMLModernSlider*)o, (CArchive*)ar),
            (o, ar) => Module1.SerializeModernSliderMarkup((CXAMLModernSlider*)o, (markup.CMarkupArchive*)ar));
    }

    /// <summary>Stores the rect at 40 through an archive and a markup archive and loads each into a fresh object.</summary>
    private static void RectSurvivesBothArchives<T>(T* obj, Action<IntPtr, IntPtr> serialize, Action<IntPtr, IntPtr> serializeMarkup) where T : unmanaged
    {
        // The binary store writes into the stream, and the markup store writes attributes onto the
        // element. The rect runs left, top, right, bottom from 40, so the right edge at 48 must
        // appear as the attribute right.
        MemoryStream stream = new MemoryStream();
        Host.Archive(stream, true, ar => serialize((IntPtr)obj, ar));
        XmlElement element = new XmlDocument().CreateElement("Object");
        Host.Markup(element, true, ar => serializeMarkup((IntPtr)obj, ar));
        Assert.Equal(At<int>(obj, 48).ToString(), element.GetAttribute("right"));

        T* loaded = Host.New<T>(), fromMarkup = Host.New<T>();
        // The stream must be rewound before loading; otherwise the load archive would start at the
        // end of what was stored.
        stream.Position = 0;
        Host.Archive(stream, false, ar => serialize((IntPtr)loaded, ar));
        Host.Markup(element, false, ar => serializeMarkup((IntPtr)fromMarkup, ar));
        // Both zeroed objects must end with the same rect as the original, one per archive kind.
        Assert.Equal(*(CRect*)((byte*)obj + 40), *(CRect*)((byte*)loaded + 40));
        Assert.Equal(*(CRect*)((byte*)obj + 40), *(CRect*)((byte*)fromMarkup + 40));
    }

    [Fact]
    public void ReadAttributeReadsAUintAndLeavesAMissingOneAlone()
    {
        XmlElement element = new XmlDocument().CreateElement("Object");
        // 4000000000 exceeds the int range, so this checks that the value is read as an unsigned
        // 32-bit number.
        element.SetAttribute("Width", "4000000000");
        uint* width = Host.New<uint>(), height = Host.New<uint>();
        *height = 7;
        Host.Markup(element, false, ar =>
        {
            fixed (char* name = "Width")
            {
                Module1.ReadAttribute((markup.CMarkupArchive*)ar, name, width);
            }
            fixed (char* name = "Height")
            {
                // No Height attribute exists, so the preset 7 must survive untouched.
                Module1.ReadAttribute((markup.CMarkupArchive*)ar, name, height);
            }
        });
        Assert.Equal(new[] { 4000000000u, 7u }, new[] { *width, *height });
    }

    [Fact]
    public void DrawButtonMapsStylesAndSerializesAndCachesItsWidth()
    {
        CXAMLDrawButton* button = Host.New<CXAMLDrawButton>();
        // Each pair is a style and its expected mapped value. In each list, the last entry maps to
        // 0, as does the first, so values outside the mapped set fall back to 0.
        int[][] styles = { new[] { 0, 0 }, new[] { 1, 0 }, new[] { 2, 4 }, new[] { 9, 1 }, new[] { 10, 36 }, new[] { 12, 2 }, new[] { 32, 23 }, new[] { 33, 0 } };
        foreach (int[] s in styles)
        {
            Assert.Equal(s[1], Module1.MapButtonStyle(button, (CDrawButton.buttonstyle)s[0]));
        }
        int[][] stylesEx = { new[] { 1, 0 }, new[] { 2, 36 }, new[] { 4, 3 }, new[] { 44, 11 }, new[] { 46, 11 }, new[] { 47, 12 }, new[] { 58, 23 }, new[] { 59, 0 } };
        foreach (int[] s in stylesEx)
        {
            Assert.Equal(s[1], Module1.MapButtonStyleEx(button, (CDrawButton.buttonstyleEx)s[0]));
        }
        // GetButtonType gives 159 and GetButtonDefault gives 1; cloning from null gives null.
        Assert.Equal(new[] { 159, 1 }, new[] { Module1.GetButtonType(button), Module1.GetButtonDefault(button) });
        Assert.True(Module1.CloneButton(button, null) == null);
        Assert.Equal("CXAMLDrawButton", new string(Module1.GetButtonRuntimeClass()->m_lpszClassName));

        ((CDrawButton*)button)->m_rect = new CRect { left = 10, top = 2, right = 35, bottom = 40 };
        // UpdateButtonRectCache stores the rect width, 35 − 10 = 25, at offset 1096.
        Module1.UpdateButtonRectCache(button);
        Assert.Equal(25, At<int>(button, 1096));
        RectSurvivesBothArchives(button, (o, ar) => Module1.SerializeButton((CXAMLDrawButton*)o, (CArchive*)ar),
            (o, ar) => Module1.SerializeButtonMarkup((CXAMLDrawButton*)o, (markup.CMarkupArchive*)ar));
    }

    [Fact]
    public void PointerReadersAndSmallHelpers()
    {
        int* holder = Host.New<int>();
        *holder = 0x5678;
        // Each of the four readers returns the int stored at the address it is given.
        Assert.Equal(new[] { 0x5678, 0x5678, 0x5678, 0x5678 }, new[] { (int)Module1.GetEntry((ATL.dz*)holder), (int)Module1.GetEntryConst((ATL.dz*)holder), (int)Module1.GetDynamicObject((ATL.eb*)holder), (int)Module1.GetDynamicObjectConst((ATL.eb*)holder) });

        double a = 1, b = 2;
        Module1.SwapDoubles(&a, &b);
        Assert.Equal(new[] { 2.0, 1 }, new[] { a, b });
        // Swapping a value with itself leaves it as it was.
        Module1.SwapDoubles(&a, &a);
        Assert.Equal(2, a);

        // The string manager is non-null and the same pointer on every call.
        Assert.True(Module1.GetStringManager() != null && Module1.GetStringManager() == Module1.GetStringManager());
        void* target = holder;
        // MakeXAMLObjectHelper wraps the pointer read through target with a reference count of 1.
        IXAMLObject* o = Module1.MakeXAMLObjectHelper(&target);
        Assert.True(o->m_pObject == holder && o->m_nRefs == 1);

        int first = 3, second = 4;
        // ConstructIntPair copies first to offset 0 and second to offset 4 and returns the pair.
        std.ee* pair = Module1.ConstructIntPair(Host.New<std.ee>(), &first, &second);
        Assert.Equal(new[] { 3, 4 }, new[] { At<int>(pair, 0), At<int>(pair, 4) });
    }

    [Fact]
    public void ByValueStringsAreReleasedByTheCallee()
    {
        CXAMLGaugeObject* gauge = Host.New<CXAMLGaugeObject>();
        CXAMLNumericObject* numeric = Host.New<CXAMLNumericObject>();
        std.wstring* s = Host.New<std.wstring>();
        // Gives s a fresh eight-byte buffer before each call. The callee is expected to release it
        // and null the pointer, since it owns the string passed by value.
        Action<Action> check = call =>
        {
            s->m_pszData = (char*)Module1.@new(8);
            call();
            Assert.True(s->m_pszData == null);
        };
        check(() => Module1.dmw(gauge, s, 10, 0, 400, false));
        check(() => Module1.SetPresentationValueFont(gauge, s, 10, 0, 400, false));
        check(() => Module1.NumericSetText(numeric, s, false));
        check(() => Module1.NumericSetFont(numeric, s, 10, 0, 400, false));
    }

    /// <summary>
    /// The WPF functions can't run here; this shows that the named fields and the raw offsets that the
    /// gauge, slider and XAML object functions use are the same bytes, so both versions change one state.
    /// </summary>
    [Fact]
    public void NamedFieldsAndRawOffsetsOfTheGaugeObjectsAreTheSameBytes()
    {
        // Named field offsets must match the raw offsets in expected. The last five come from the
        // gauge info block placed 6784 bytes into m_ObjInfo.
        CXAMLGaugeObjectLinear* l = Host.New<CXAMLGaugeObjectLinear>();
        CXAMLGaugeObjectVertical* v = Host.New<CXAMLGaugeObjectVertical>();
        // m_ObjInfo is at 16, so the gauge info starts at 6800. Its m_dValue at 0x1A98 = 6808,
        // m_dMin at 6816 and m_dMax at 6824 are the same bytes as m_PCValue, m_PCmin and m_PCmax.
        // The block lies inside the info range 6784 to 6831 that InitXamlObjInfo clears.
        SXAMLGaugeInfo* extra = (SXAMLGaugeInfo*)((byte*)&l->m_ObjInfo + 6784);
        int[] expected = { 4, 16, 6808, 6816, 6824, 15076, 15092, 15096, 15100, 15104, 15105, 15108, 15184, 0x1A98, 0x1AA0, 0x1AA8, 0x1AB8, 0x1ABC };
        Assert.Equal(expected, new[]
        {
            Offset(l, &l->m_element), Offset(l, &l->m_ObjInfo), Offset(l, &l->m_PCValue), Offset(l, &l->m_PCmin), Offset(l, &l->m_PCmax),
            Offset(l, &l->m_dwBackColor), Offset(l, &l->m_dwBarBackColor), Offset(l, &l->m_dwBarColor), Offset(l, &l->m_bShowWarnings),
            Offset(l, &l->m_bShowSlider), Offset(l, &l->m_bShowBar), Offset(l, &l->m_fWarningZone), Offset(l, &l->m_bIgnoreRules),
            Offset(l, &extra->m_dValue), Offset(l, &extra->m_dMin), Offset(l, &extra->m_dMax), Offset(l, &extra->m_nStartAngle), Offset(l, &extra->m_nEndAngle),
        });
        // The vertical gauge must match the first 13 offsets, the ones outside the gauge info
        // block.
        Assert.Equal(expected.Take(13), new[]
        {
            Offset(v, &v->m_element), Offset(v, &v->m_ObjInfo), Offset(v, &v->m_PCValue), Offset(v, &v->m_PCmin), Offset(v, &v->m_PCmax),
            Offset(v, &v->m_dwBackColor), Offset(v, &v->m_dwBarBackColor), Offset(v, &v->m_dwBarColor), Offset(v, &v->m_bShowWarnings),
            Offset(v, &v->m_bShowSlider), Offset(v, &v->m_bShowBar), Offset(v, &v->m_fWarningZone), Offset(v, &v->m_bIgnoreRules),
        });

        // Five warning zones of eight bytes start at 15108 and end at 15148. Each zone has byte
        // fields at 0, 1 and 2 and a four-byte field at 4.
        SWarningZone* zones = &l->m_fWarningZone;
        for (int k = 0; k < 5; k++)
        {
            Assert.Equal(new[] { 15108 + k * 8, 15108 + k * 8 + 1, 15108 + k * 8 + 2, 15108 + k * 8 + 4 }, new[]
            {
                Offset(l, &zones[k].m_bActiveFlashing), Offset(l, &zones[k].m_nDefColor), Offset(l, &zones[k].m_bIsUsed), Offset(l, &zones[k].m_dColor),
            });
            // The second set of names in each zone must alias the first, field by field, so code
            // using either set changes the same bytes.
            Assert.Equal(new[] { Offset(l, &zones[k].value), Offset(l, &zones[k].bInactivate), Offset(l, &zones[k].bActive), Offset(l, &zones[k].color) }, new[]
            {
                Offset(l, &zones[k].m_bActiveFlashing), Offset(l, &zones[k].m_nDefColor), Offset(l, &zones[k].m_bIsUsed), Offset(l, &zones[k].m_dColor),
            });
        }
    }
}
