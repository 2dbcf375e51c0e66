/*
 * Tests drive a CXAMLEditBox through Module1 functions the way the host would. xUnit builds a new
 * class instance for each test, so every test starts with a fresh box from Host.New, sets its
 * fields directly, then checks fields and return values. Several behaviours have two entry points,
 * such as dlj and Serialize or dlv and CheckChangeOfPropertyValues, and the theories run both
 * against the same expectations. Archives go through Host.Archive over a MemoryStream, the string
 * table is filled through Module1.StringTable, and strings are read back with Host.Text.
 */
using System.IO;
using Xunit;

public unsafe class EditBoxTests
{
    private readonly CXAMLEditBox* box = Host.New<CXAMLEditBox>();

    private static tagPOINT Point(int x, int y) => new tagPOINT { x = x, y = y };

    /// <summary>
    /// Stores or loads the box through one of the two archive entry points; storing sets the
    /// direction of the archive that Host.Archive opens on the stream.
    /// </summary>
    private static void Serialize(CXAMLEditBox* box, Stream stream, bool storing, bool withFirstPart) =>
        Host.Archive(stream, storing, ar =>
        {
            if (withFirstPart)
            {
                Module1.dlj(box, (CArchive*)ar);
            }
            else
            {
                Module1.Serialize(box, (CArchive*)ar);
            }
        });

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ArchiveRoundTripThroughBothPartsKeepsTheFields(bool storeWithFirstPart)
    {
        box->m_fSizeX = 120;
        box->m_fSizeY = 24;
        box->m_dValue = 3.25;
        box->m_nGaugeShapeType = 2;
        box->m_bShowAA = true;
        box->m_bIsEditbox = false;
        box->m_bGradientControlLayer = true;
        ATL.CStringT.Assign(&box->m_pGaugeData, "G1");
        box->m_rcHitArea = new CRect { left = 1, top = 2, right = 3, bottom = 4 };
        MemoryStream stream = new MemoryStream();
        Serialize(box, stream, true, storeWithFirstPart);

        CXAMLEditBox* copy = Host.New<CXAMLEditBox>();
        stream.Position = 0;
        // Loading uses the other entry point from the one that stored, so a pass shows that both
        // write and read the same format.
        Serialize(copy, stream, false, !storeWithFirstPart);
        // Equal length and position means the load consumed exactly the bytes the store wrote.
        Assert.Equal(stream.Length, stream.Position);
        Assert.Equal(new[] { 120, 24, 3.25 }, new[] { copy->m_fSizeX, copy->m_fSizeY, copy->m_dValue });
        Assert.Equal(2, copy->m_nGaugeShapeType);
        Assert.Equal(new[] { true, false, true }, new[] { copy->m_bShowAA, copy->m_bIsEditbox, copy->m_bGradientControlLayer });
        // GetGradientControlLayer reports the true flag as 1.
        Assert.Equal(1, Module1.GetGradientControlLayer(copy));
        Assert.Equal("G1", Host.Text(&copy->m_pGaugeData));
        // The hit area set before storing (1, 2, 3, 4, summing to 10) does not come back through
        // the archive.
        Assert.Equal(0, copy->m_rcHitArea.left + copy->m_rcHitArea.top + copy->m_rcHitArea.right + copy->m_rcHitArea.bottom);
    }

    [Fact]
    public void HitTestAndInputFollowTheEditBoxFlag()
    {
        // For the rectangle 10..50 by 10..30, (20,20) is inside and (10,29) on the left edge still
        // counts, while (50,20) on the right edge and (20,9) above the top do not.
        box->m_rcHitArea = new CRect { left = 10, top = 10, right = 50, bottom = 30 };
        Assert.Equal(new[] { 1, 1, 0, 0, 1, 1 }, new[]
        {
            Module1.HitTest(box, Point(20, 20)), Module1.dlu(box, Point(10, 29)),
            Module1.HitTest(box, Point(50, 20)), Module1.dlu(box, Point(20, 9)),
            Module1.WantInput(box), Module1.dmp(box),
        });

        // Once the box is an edit box, the hit test and both input queries answer 0, even for a
        // point well inside the area.
        box->m_bIsEditbox = true;
        Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { Module1.HitTest(box, Point(20, 20)), Module1.dlu(box, Point(20, 20)), Module1.WantInput(box), Module1.dmp(box) });
        // GetEditSpeed and GetEditSpeedNoArgs2 give 1, GetEditSpeedNoArgs gives 0, and both type
        // queries give 163.
        Assert.Equal(new[] { 1, 0, 1, 163, 163 }, new[] { Module1.GetEditSpeed(box), Module1.GetEditSpeedNoArgs(box), Module1.GetEditSpeedNoArgs2(box), Module1.GetObjectType(box), Module1.dmd(box) });
    }

    [Fact]
    public void TransparentColourAndClickReachTheBaseObject()
    {
        // The cast relies on the CDrawObj base lying at the start of the box, so its fields show
        // what the box's own calls wrote.
        CDrawObj* drawObj = (CDrawObj*)box;
        Module1.SetTransparentColor(box, 0xFF00FFu);
        Assert.Equal(0xFF00FFu, drawObj->m_crTransparent);
        // dlt writes the same base field as SetTransparentColor and overwrites the earlier value.
        Module1.dlt(box, 0x123456u);
        Assert.Equal(0x123456u, drawObj->m_crTransparent);

        // Both click entry points copy button, shift and point into the base object unchanged,
        // including a shift of 0.
        Module1.OnLButtonDown(box, 1, 4, 15, 25);
        Assert.Equal(new[] { 1, 4, 15, 25 }, new[] { drawObj->m_nButton, drawObj->m_nShift, drawObj->m_ptClick.x, drawObj->m_ptClick.y });
        Module1.dlz(box, 2, 0, 7, 8);
        Assert.Equal(new[] { 2, 0, 7, 8 }, new[] { drawObj->m_nButton, drawObj->m_nShift, drawObj->m_ptClick.x, drawObj->m_ptClick.y });
    }

    /// <summary>
    /// Runs the change check through either entry point with the same argument 1, so each theory
    /// case exercises one of them.
    /// </summary>
    private int Check(bool withFirstPart) => withFirstPart ? Module1.dlv(box, 1) : Module1.CheckChangeOfPropertyValues(box, 1);

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ChangeCheckWithRelatedBitsEmptiesOneListAndMarksTheBox(bool withFirstPart)
    {
        box->m_fSizeX = 120;
        box->m_fSizeY = 24;
        box->m_nStateFlags = 0x05;
        box->m_UpdateBit.m_uRelated = 1;
        Assert.Equal(1, Check(withFirstPart));
        // With a related bit present, bit 0x80 is added to the existing 0x05 (0x05 | 0x80 = 0x85),
        // and the current sizes are remembered as the old ones.
        Assert.Equal(0x85, box->m_nStateFlags);
        Assert.Equal(new[] { 120.0, 24 }, new[] { box->m_dOldfSizeX, box->m_dOldfSizeY });
        // The box registers itself as the updater of its own update bit.
        Assert.True(box->m_UpdateBit.m_pUpdater == (CPropertyBaseUpdater*)box);
        ATL.CAtlList* list = box->m_pUpdateBit.m_p;
        // The first check creates the update list with a block size of 10.
        Assert.Equal(10u, list->m_nBlockSize);

        // Fakes three elements and a block so the second check can be seen emptying the same list
        // in place instead of replacing it.
        list->m_nElements = 3;
        list->m_pBlocks = Host.New<ATL.CAtlList>();
        box->m_fSizeX = 60;
        Assert.Equal(1, Check(withFirstPart));
        Assert.True(list == box->m_pUpdateBit.m_p);
        Assert.Equal(0u, list->m_nElements);
        Assert.True(list->m_pBlocks == null);
        // The remembered width follows the new value 60, so each such check refreshes the old
        // size.
        Assert.Equal(60, box->m_dOldfSizeX);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ChangeCheckWithoutRelatedBitsOrWithABaseChangeReturnsTheBaseAnswer(bool withFirstPart)
    {
        box->m_nStateFlags = 0x05;
        // With no related bit the answer is the base object's: 0 while its changed flag is clear,
        // then 1 once it is set.
        Assert.Equal(0, Check(withFirstPart));
        ((CDrawObj*)box)->m_bChanged = 1;
        Assert.Equal(1, Check(withFirstPart));

        ((CDrawObj*)box)->m_bChanged = 1;
        // Even with a related bit, a base change returns 1 without setting 0x80 and without
        // creating the update list.
        box->m_UpdateBit.m_uRelated = 1;
        Assert.Equal(1, Check(withFirstPart));
        Assert.Equal(0x05, box->m_nStateFlags);
        Assert.True(box->m_pUpdateBit.m_p == null);
    }

    [Fact]
    public void TitleAsksTheStringTableByTheAntiAliasFlag()
    {
        // Each id is filled with its own number as text, so the assertions show which id was
        // loaded.
        Module1.StringTable[55078] = "#55078";
        Module1.StringTable[55080] = "#55080";
        ATL.CStringT* title = Host.CString("old");
        ATL.CStringT* category = Host.CString("old");
        box->m_bShowAA = true;
        // With anti-aliasing shown, the category comes from 55078, the call returns 163 and the
        // old title is emptied.
        Assert.Equal(163, Module1.GetTitleAndCategory(box, title, category, 0));
        Assert.Equal("#55078", Host.Text(category));
        Assert.Equal("", Host.Text(title));
        // With anti-aliasing off and 1 as the last argument, the category comes from 55080.
        box->m_bShowAA = false;
        Module1.GetTitleAndCategory(box, title, category, 1);
        Assert.Equal("#55080", Host.Text(category));
    }

    [Fact]
    public void NamesListGetsTheGaugeDataOnceAndNoEmptyName()
    {
        ATL.CStringList* list = Host.New<ATL.CStringList>();
        // An empty gauge data string adds no name.
        Module1.CollectNames(box, list);
        Assert.Equal(0, list->m_nElements);
        ATL.CStringT.Assign(&box->m_pGaugeData, "G1");
        Module1.CollectNames(box, list);
        // A second call with the same name adds nothing, so the list holds G1 once.
        Module1.CollectNames(box, list);
        Assert.Equal(1, list->m_nElements);
        Assert.Equal("G1", Host.Text(&list->m_pHead->m_data));
    }

    [Fact]
    public void PropertyListEnablesBothAntiAliasPropertiesTogether()
    {
        CBCGPPropList* list = Host.New<CBCGPPropList>();
        // The properties live on the stack, so the list points at valid memory only for the length
        // of this test.
        CBCGPProp* props = stackalloc CBCGPProp[3];
        props[0] = new CBCGPProp { m_dwData = 13067, m_bEnabled = 1 };
        props[1] = new CBCGPProp { m_dwData = 5, m_bEnabled = 1 };
        props[2] = new CBCGPProp { m_dwData = 13119, m_bEnabled = 1 };
        list->m_pProps = props;
        list->m_nCount = 3;
        // Only the entries with data 13067 and 13119 follow m_bShowAA, disabled together when it
        // is off and enabled together when it is on; the entry with 5 stays enabled throughout.
        Module1.UpdatePropertyList(box, (CPropertyList*)list);
        Assert.Equal(new[] { 0, 1, 0 }, new[] { props[0].m_bEnabled, props[1].m_bEnabled, props[2].m_bEnabled });
        box->m_bShowAA = true;
        Module1.UpdatePropertyList(box, (CPropertyList*)list);
        Assert.Equal(new[] { 1, 1, 1 }, new[] { props[0].m_bEnabled, props[1].m_bEnabled, props[2].m_bEnabled });
    }

    [Fact]
    public void RuntimeClassNamesTheEditBoxWithItsSize()
    {
        // The runtime class carries the type name and its managed size, and a second call returns
        // the same pointer.
        CRuntimeClass* rc = Module1.GetThisClass();
        Assert.Equal("CXAMLEditBox", new string(rc->m_lpszClassName));
        Assert.Equal(sizeof(CXAMLEditBox), rc->m_nObjectSize);
        Assert.True(rc == Module1.GetThisClass());
    }
}
