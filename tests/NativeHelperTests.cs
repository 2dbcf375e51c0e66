/*
 * Drives native helpers exported through Module1 on structures built by hand in zeroed memory from
 * Host.New. A hand-made CAtlMap with preset bins and thresholds traces node freeing, locking and
 * shrinking. A three-node tree wired to its head sentinel checks lookup, iteration, rotation and
 * teardown. Rect, device-context, GDI+ and DIB tests call the helpers directly; for text drawing
 * they paint on a System.Drawing bitmap and inspect its pixels. Fields without named members are
 * reached by byte offset through At.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using Xunit;

public unsafe class NativeHelperTests
{
    /// <summary>
    /// Byte offsets inside CAtlMap that the tests reach past the named members: a lock count read
    /// by IsLocked, the head of the list of allocated node blocks, and the head of the free-node
    /// list.
    /// </summary>
    private const int MapLockCount = 32, MapBlocks = 40, MapFree = 44;

    /// <summary>
    /// Returns a reference to the T stored the given number of bytes past p, so a test can both
    /// read and assign a field by raw offset.
    /// </summary>
    private static ref T At<T>(void* p, int offset) where T : unmanaged => ref *(T*)((byte*)p + offset);

    /// <summary>A map of n nodes in one plex block, node k with hash k alone in bin k of 100.</summary>
    private static ATL.CAtlMap* Map(int n, out ATL.CAtlMap.CNode* nodes)
    {
        ATL.CAtlMap* map = Host.New<ATL.CAtlMap>();
        map->m_nBins = 100;
        // 100 bin pointers of four bytes each, zeroed so every unused bin starts as an empty
        // chain.
        map->m_ppBins = (ATL.CAtlMap.CNode**)Module1.memset(Module1.@new(400), 0, 400);
        map->m_fOptimalLoad = 0.75f;
        // Offset 16 times the bin count gives the threshold at offset 28: 100 × 0.25 = 25, the
        // value the first test checks before any shrink. Offset 20 pairs in the same way with
        // offset 24.
        At<float>(map, 16) = 0.25f;
        At<float>(map, 20) = 2.25f;
        Module1.UpdateThresholds(map);
        // One block holds a four-byte header followed by the n nodes. Its address goes in the
        // block list at offset 40, which the first test expects to be empty once every node is
        // freed.
        void* block = Module1.memset(Module1.@new((uint)(4 + n * sizeof(ATL.CAtlMap.CNode))), 0, (uint)(4 + n * sizeof(ATL.CAtlMap.CNode)));
        At<IntPtr>(map, MapBlocks) = (IntPtr)block;
        nodes = (ATL.CAtlMap.CNode*)((byte*)block + 4);
        // Node k gets hash k and sits alone in bin k, so each chain is one node long until a
        // rehash; n must stay at most 100.
        for (int k = 0; k < n; k++)
        {
            nodes[k].m_nHash = (uint)k;
            map->m_ppBins[k] = &nodes[k];
        }
        map->m_nElements = (uint)n;
        return map;
    }

    /// <summary>
    /// Unlinks the node from the chain of bin hash mod the current bin count, then hands it to
    /// FreeNode. The node must be in that chain, since the walk stops only on reaching it. After a
    /// shrink to 31 bins, hash 26 is looked up in bin 26 mod 31 = 26, and hash 40 would be looked
    /// up in bin 9.
    /// </summary>
    private static void Free(ATL.CAtlMap* map, ATL.CAtlMap.CNode* node)
    {
        ATL.CAtlMap.CNode** link = &map->m_ppBins[node->m_nHash % map->m_nBins];
        while (*link != node)
        {
            link = &(*link)->m_pNext;
        }
        *link = node->m_pNext;
        Module1.FreeNode(map, node);
    }

    [Fact]
    public void FreeNodeListsTheNodeAndShrinksOnlyBelowTheLowThresholdWhenUnlocked()
    {
        // Map(26) starts with 26 elements and a low threshold of 25.
        ATL.CAtlMap* map = Map(26, out ATL.CAtlMap.CNode* nodes);
        Assert.Equal(25u, At<uint>(map, 28));
        // Dropping to 25 elements is not below the threshold, so the map keeps 100 bins and node 0
        // becomes the head of the free list.
        Free(map, &nodes[0]);
        Assert.Equal(new[] { 25u, 100u }, new[] { map->m_nElements, map->m_nBins });
        Assert.True(At<IntPtr>(map, MapFree) == (IntPtr)(&nodes[0]));

        // A non-zero lock count blocks shrinking: at 24 elements the map is under 25 but keeps 100
        // bins. Node 1 is pushed onto the free list ahead of node 0.
        At<int>(map, MapLockCount) = 1;
        Assert.True(Module1.IsLocked(map));
        Free(map, &nodes[1]);
        Assert.Equal(100u, map->m_nBins);
        Assert.True(nodes[1].m_pNext == &nodes[0]);

        // Once unlocked, freeing node 2 leaves 23 elements, below 25, and the map rehashes down to
        // 31 bins.
        At<int>(map, MapLockCount) = 0;
        Free(map, &nodes[2]);
        Assert.Equal(new[] { 23u, 31u }, new[] { map->m_nElements, map->m_nBins });
        // Every surviving node must now be in the chain of bin k mod 31; the inner walk only ends
        // by reaching node k.
        for (int k = 3; k < 26; k++)
        {
            ATL.CAtlMap.CNode* node = map->m_ppBins[k % 31];
            while (node != &nodes[k])
            {
                node = node->m_pNext;
            }
        }

        // Free uses the new bin count to find each chain. When the count reaches zero, the free
        // list and the block list are both expected to be empty.
        for (int k = 3; k < 26; k++)
        {
            Free(map, &nodes[k]);
        }
        Assert.Equal(0u, map->m_nElements);
        Assert.Equal(IntPtr.Zero, At<IntPtr>(map, MapFree));
        Assert.Equal(IntPtr.Zero, At<IntPtr>(map, MapBlocks));

        // A null node is expected to raise a COMException carrying HRESULT 0x80004005.
        COMException e = Assert.Throws<COMException>(() => Module1.FreeNode(map, null));
        Assert.Equal(unchecked((int)0x80004005), e.ErrorCode);
    }

    [Fact]
    public void NodesKeepKeyAndHashAndThresholdsFollowTheBinCount()
    {
        ATL.CAtlUIntMap.CNode* node = Host.New<ATL.CAtlUIntMap.CNode>();
        // ConstructNode returns the node it was given, with the key at offset 0 and the hash at
        // offset 12.
        Assert.True(node == Module1.ConstructNode(node, 7, 99));
        Assert.Equal(new[] { 7, 99 }, new[] { At<int>(node, 0), At<int>(node, 12) });

        ATL.CAtlMap* map = Host.New<ATL.CAtlMap>();
        ATL.CAtlUIntMap* other = Host.New<ATL.CAtlUIntMap>();
        // Both map types share this layout: bin count at 8, factors at 16 and 20, thresholds at 24
        // and 28.
        foreach (void* m in new[] { (void*)map, other })
        {
            At<int>(m, 8) = 17;
            At<float>(m, 16) = 0.25f;
            At<float>(m, 20) = 0.75f;
            At<int>(m, 28) = 5;
        }
        // With 17 bins the threshold at 24 is 12 (17 × 0.75 = 12.75, truncated). The one at 28
        // comes out 0, although 17 × 0.25 would give 4 and it held 5 before.
        Module1.UpdateThresholds(map);
        Module1.UpdateThresholds(other);
        Assert.Equal(new[] { 12, 0, 12, 0 }, new[] { At<int>(map, 24), At<int>(map, 28), At<int>(other, 24), At<int>(other, 28) });
        // Any non-zero lock count, here 2, counts as locked.
        At<int>(other, 32) = 2;
        Assert.True(Module1.IsLocked(other));
    }

    /// <summary>
    /// Makes a tree node whose value is ten times its key and whose children are the head sentinel,
    /// which marks an empty subtree.
    /// </summary>
    private static std._Tree_nod._Node* Node(std._Tree* tree, int key, std._Tree_nod._Node* parent)
    {
        std._Tree_nod._Node* node = Host.New<std._Tree_nod._Node>();
        node->m_nKey = key;
        node->m_nValue = key * 10;
        node->m_pLeft = node->m_pRight = tree->m_pHead;
        node->m_pParent = parent;
        return node;
    }

    /// <summary>
    /// Dereferencing an iterator yields a pointer whose first int is the key; per the check on
    /// TreeValue, the value follows four bytes later.
    /// </summary>
    private static int Key(std._Tree.iterator* it) => *(int*)Module1.TreeDereference(it);

    /// <summary>
    /// Walks from begin to end with TreeIncrement. The array is sized by TreeSize, so a walk that
    /// yields more keys than the size throws.
    /// </summary>
    private static int[] Keys(std._Tree* tree)
    {
        std._Tree.iterator* it = Host.New<std._Tree.iterator>();
        std._Tree.iterator* end = Module1.TreeEnd(tree, Host.New<std._Tree.iterator>());
        int[] keys = new int[Module1.TreeSize(tree)];
        int n = 0;
        for (Module1.TreeBegin(tree, it); !Module1.IteratorEquals((std._Tree.const_iterator*)it, (std._Tree.const_iterator*)end); Module1.TreeIncrement(it))
        {
            keys[n++] = Key(it);
        }
        return keys;
    }

    [Fact]
    public void TreeFindsIteratesRotatesAndIsDestroyed()
    {
        std._Tree* tree = Host.New<std._Tree>();
        // TreeInit makes a head node marked nil that links to itself as parent, left and right,
        // the shape of an empty tree.
        Module1.TreeInit(tree);
        std._Tree_nod._Node* head = tree->m_pHead;
        Assert.Equal(1, head->m_bIsNil);
        Assert.True(head->m_pParent == head && head->m_pLeft == head && head->m_pRight == head);
        Assert.Equal(0u, Module1.TreeSize(tree));

        // Builds 20 with children 10 and 30 by hand, then wires the head the way the tree code
        // reads it: parent to the root, left to the smallest node and right to the largest.
        // m_nSize is set to match.
        std._Tree_nod._Node* root = Node(tree, 20, head);
        root->m_pLeft = Node(tree, 10, root);
        root->m_pRight = Node(tree, 30, root);
        head->m_pParent = root;
        head->m_pLeft = root->m_pLeft;
        head->m_pRight = root->m_pRight;
        tree->m_nSize = 3;

        std._Tree.iterator* it = Host.New<std._Tree.iterator>();
        // Each pair is a key and where the lower bound should land, the first node not less than
        // the key: 5 gives 10, 15 gives 20, and 20 gives itself.
        foreach (int[] asked in new[] { new[] { 5, 10 }, new[] { 15, 20 }, new[] { 20, 20 }, new[] { 30, 30 } })
        {
            int key = asked[0];
            Module1.TreeLowerBound(tree, it, &key);
            Assert.Equal(asked[1], Key(it));
        }
        // A key past the largest, 31, gives the end position, which is the head node.
        int past = 31;
        Module1.TreeLowerBound(tree, it, &past);
        Assert.True(Module1.TreeIteratorNode((std._Tree.const_iterator*)it) == head);
        Assert.Equal(new[] { 10, 20, 30 }, Keys(tree));
        // TreeValue points at the key/value pair; the value sits four bytes in, 20 × 10 = 200.
        Assert.Equal(200, *(int*)((byte*)Module1.TreeValue(root) + 4));

        // Rotating left at the root lifts its right child 30 above it. The head's parent follows,
        // so 30 becomes the new root, and the in-order keys are unchanged.
        Module1.TreeRotateLeft(tree, root);
        Assert.True(head->m_pParent == root->m_pParent && root->m_pParent->m_nKey == 30 && root->m_pParent->m_pParent == head);
        Assert.Equal(new[] { 10, 20, 30 }, Keys(tree));
        Assert.Equal(uint.MaxValue / 8, Module1.TreeMaxSize(tree));

        std._Tree* other = Host.New<std._Tree>();
        Module1.TreeInit(other);
        std._Tree.iterator* otherEnd = Module1.TreeEnd(other, Host.New<std._Tree.iterator>());
        // Comparing iterators from two different trees is expected to throw ArgumentException
        // rather than answer false.
        Assert.Throws<ArgumentException>(() => Module1.IteratorEquals((std._Tree.const_iterator*)it, (std._Tree.const_iterator*)otherEnd));

        Assert.True(Module1.GetContainerAux((std._Aux_cont*)tree) == tree->m_pAux);
        // Destroying the container nulls both the head and the aux pointer; DestructTree on the
        // empty second tree nulls its aux pointer.
        Module1.DestroyTreeContainer((std.map*)tree);
        Assert.True(tree->m_pHead == null && tree->m_pAux == null);
        Module1.DestructTree((std.ef*)other);
        Assert.True(other->m_pAux == null);
    }

    [Fact]
    public void RectHelpers()
    {
        CRect* r = Host.New<CRect>();
        *r = new CRect { left = 10, top = 5, right = 2, bottom = 8 };
        // NormalizeRect swaps each pair that is reversed and leaves the other alone: (10,5,2,8)
        // has only left > right and becomes (2,5,10,8).
        Module1.NormalizeRect(r);
        Assert.Equal(new[] { 2, 5, 10, 8 }, new[] { r->left, r->top, r->right, r->bottom });
        *r = new CRect { left = 1, top = 9, right = 3, bottom = 4 };
        // Here only top > bottom, so (1,9,3,4) becomes (1,4,3,9).
        Module1.NormalizeRect(r);
        Assert.Equal(new[] { 1, 4, 3, 9 }, new[] { r->left, r->top, r->right, r->bottom });

        *r = new CRect { left = 0, top = 0, right = 10, bottom = 10 };
        tagRECT other = new tagRECT { left = 5, top = 4, right = 20, bottom = 20 };
        // The intersection keeps the larger left and top and the smaller right and bottom:
        // (0,0,10,10) with (5,4,20,20) gives (5,4,10,10).
        Module1.IntersectWith(r, &other);
        Assert.Equal(new[] { 5, 4, 10, 10 }, new[] { r->left, r->top, r->right, r->bottom });
        other = new tagRECT { left = 30, top = 0, right = 40, bottom = 10 };
        // r is now (5,4,10,10) and does not overlap (30,0,40,10), so it is expected to become all
        // zeros rather than an inverted rect.
        Module1.IntersectWith(r, &other);
        Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { r->left, r->top, r->right, r->bottom });

        // GetSafeHdc returns null for a null CDC and m_hDC otherwise; the handle value is only
        // compared, never used as a device context.
        Assert.True(Module1.GetSafeHdc(null) == null);
        CDC* dc = Host.New<CDC>();
        dc->m_hDC = (HDC__*)0x1234;
        Assert.True(Module1.GetSafeHdc(dc) == (HDC__*)0x1234);
    }

    /// <summary>The GDI+ handle inside a System.Drawing object (Mono's property names).</summary>
    private static void* Native<T>(T o, string property) =>
        (void*)(IntPtr)typeof(T).GetProperty(property, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    [Fact]
    public void DrawStringPaintsInsideTheLayoutAndKeepsTheLastFailure()
    {
        // The new bitmap starts fully transparent, so any pixel with non-zero alpha was painted by
        // DrawString.
        Bitmap bitmap = new Bitmap(200, 60);
        System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap);
        System.Drawing.Font font = new System.Drawing.Font(FontFamily.GenericSansSerif, 20, GraphicsUnit.Pixel);
        System.Drawing.Brush brush = new SolidBrush(Color.Black);
        // The Graphics and Font handles are wrapped by native objects that are destructed at the
        // end, so the managed finalizers of those two are suppressed. The brush handle is only
        // borrowed, and the brush keeps its finalizer.
        GC.SuppressFinalize(g);
        GC.SuppressFinalize(font);

        Gdiplus.Graphics* graphics = Host.New<Gdiplus.Graphics>();
        Module1.Initialize(graphics, (Gdiplus.GpGraphics*)Native(g, "NativeObject"));
        Gdiplus.Font* f = Host.New<Gdiplus.Font>();
        Module1.Initialize(f, (Gdiplus.GpFont*)Native(font, "NativeObject"));
        Gdiplus.Brush* b = Host.New<Gdiplus.Brush>();
        b->nativeBrush = (Gdiplus.GpBrush*)Native(brush, "NativeBrush");
        // Initialize for a StringFormat returns the object it was given and is expected to create
        // a native format with lastError Ok.
        Gdiplus.StringFormat* format = Module1.Initialize(Host.New<Gdiplus.StringFormat>(), 0, 0);
        Assert.True(format->nativeFormat != null);
        Assert.Equal(Gdiplus.Status.Ok, format->lastError);

        // SetPageUnit rejects World with InvalidParameter. The four later calls succeed, yet
        // lastResult still holds that failure, so a success does not clear the last error.
        Assert.Equal(Gdiplus.Status.InvalidParameter, Module1.SetPageUnit(graphics, Gdiplus.Unit.World));
        Assert.Equal(new[] { Gdiplus.Status.Ok, Gdiplus.Status.Ok, Gdiplus.Status.Ok, Gdiplus.Status.Ok }, new[]
        {
            Module1.SetAlignment(format, Gdiplus.StringAlignment.Center), Module1.SetLineAlignment(format, Gdiplus.StringAlignment.Center),
            Module1.SetTextRenderingHint(graphics, Gdiplus.TextRenderingHint.AntiAlias), Module1.SetPageUnit(graphics, Gdiplus.Unit.Pixel),
        });
        Assert.Equal(Gdiplus.Status.InvalidParameter, graphics->lastResult);

        // A zeroed StringFormat has no native format, so SetAlignment fails. After borrowing
        // format's native handle, SetLineAlignment succeeds, but lastError keeps the earlier
        // failure. unmade is never deleted, since its handle belongs to format.
        Gdiplus.StringFormat* unmade = Host.New<Gdiplus.StringFormat>();
        Assert.Equal(Gdiplus.Status.InvalidParameter, Module1.SetAlignment(unmade, Gdiplus.StringAlignment.Far));
        unmade->nativeFormat = format->nativeFormat;
        Assert.Equal(Gdiplus.Status.Ok, Module1.SetLineAlignment(unmade, Gdiplus.StringAlignment.Far));
        Assert.Equal(Gdiplus.Status.InvalidParameter, unmade->lastError);

        // The layout box spans x 60 to 140 and y 10 to 50; the centered text must paint inside it.
        Gdiplus.RectF layout = new Gdiplus.RectF { X = 60, Y = 10, Width = 80, Height = 40 };
        fixed (char* text = "Gauge")
        {
            Assert.Equal(Gdiplus.Status.Ok, Module1.DrawString(graphics, text, 5, f, &layout, format, b));
        }
        // Counts painted pixels inside and outside the box. More than 20 inside and none outside
        // show that the string was drawn and kept to the layout.
        int inside = 0, outside = 0;
        for (int x = 0; x < 200; x++)
        {
            for (int y = 0; y < 60; y++)
            {
                bool painted = bitmap.GetPixel(x, y).A != 0;
                bool within = x >= 60 && x < 140 && y >= 10 && y < 50;
                inside += painted && within ? 1 : 0;
                outside += painted && !within ? 1 : 0;
            }
        }
        Assert.True(inside > 20);
        Assert.Equal(0, outside);

        Module1.DeleteStringFormat(format);
        Module1.DestructFont(f);
        Module1.DestructGraphics(graphics);
    }

    [Fact]
    public void GdiObjectInfoAndTheNumericDc()
    {
        // A 40 × 30 DIB at 32 bits per pixel has rows of 40 × 4 = 160 bytes. GetObject fills a
        // whole BITMAP, returns its size, and gives a non-null bits pointer.
        int dib = Module1.CreateDIB(40, 30, 32);
        BITMAP bm;
        Assert.Equal(sizeof(BITMAP), Module1.GetObject((void*)dib, sizeof(BITMAP), &bm));
        Assert.Equal(new[] { 40, 30, 32, 160 }, new[] { bm.bmWidth, bm.bmHeight, bm.bmBitsPixel, bm.bmWidthBytes });
        Assert.True(bm.bmBits != null);

        CXAMLNumericObject* numeric = Host.New<CXAMLNumericObject>();
        // NumericGetDC is expected to return the device context stored at offset 15216 of the
        // numeric object.
        At<int>(numeric, 15216) = 0x4321;
        Assert.True(Module1.NumericGetDC(numeric) == (HDC__*)0x4321);
    }
}
