// Stand-in for the ATL templates that the module calls: AtlThrow, the CAtlMap parts behind
// FreeNode (Rehash, PickSize, the plex chain), CAutoPtr, CAtlList and a list of CStrings, in the
// 32-bit layout that the module's raw offsets read.
using System.Runtime.InteropServices;

namespace ATL
{
    /// <summary>CAtlMap: bins, count, bin count, load factors, thresholds, lock count, plexes, free list.</summary>
    [StructLayout(LayoutKind.Explicit, Size = 48)]
    internal unsafe struct CAtlMap
    {
        [FieldOffset(0)] internal CNode** m_ppBins;
        [FieldOffset(4)] internal uint m_nElements;
        [FieldOffset(8)] internal uint m_nBins;
        [FieldOffset(12)] internal float m_fOptimalLoad;

        [StructLayout(LayoutKind.Explicit, Size = 16)]
        internal struct CNode
        {
            [FieldOffset(8)] internal CNode* m_pNext;
            [FieldOffset(12)] internal uint m_nHash;
        }

        [StructLayout(LayoutKind.Explicit, Size = 8)]
        internal struct CPair { }
    }

    [StructLayout(LayoutKind.Explicit, Size = 48)]
    internal struct CAtlUIntMap
    {
        [StructLayout(LayoutKind.Explicit, Size = 16)]
        internal struct CNode { }

        [StructLayout(LayoutKind.Explicit, Size = 8)]
        internal struct CPair { }
    }

    /// <summary>CAtlList: head, tail, count, plex blocks, free list and block size.</summary>
    [StructLayout(LayoutKind.Explicit, Size = 24)]
    internal unsafe struct CAtlList
    {
        [FieldOffset(0)] internal void* m_pHead;
        [FieldOffset(4)] internal void* m_pTail;
        [FieldOffset(8)] internal uint m_nElements;
        [FieldOffset(12)] internal void* m_pBlocks;
        [FieldOffset(16)] internal void* m_pFree;
        [FieldOffset(20)] internal uint m_nBlockSize;
    }

    /// <summary>CAutoPtr of a CAtlList.</summary>
    [StructLayout(LayoutKind.Explicit, Size = 4)]
    internal unsafe struct CAutoPtr { [FieldOffset(0)] internal CAtlList* m_p; }

    /// <summary>A list of CStrings, each node allocated on its own.</summary>
    [StructLayout(LayoutKind.Explicit, Size = 12)]
    internal unsafe struct CStringList
    {
        [FieldOffset(0)] internal CNode* m_pHead;
        [FieldOffset(4)] internal CNode* m_pTail;
        [FieldOffset(8)] internal int m_nElements;

        [StructLayout(LayoutKind.Explicit, Size = 8)]
        internal struct CNode
        {
            [FieldOffset(0)] internal CNode* m_pNext;
            [FieldOffset(4)] internal CStringT m_data;
        }
    }

    [StructLayout(LayoutKind.Explicit, Size = 4)]
    internal struct dz { }

    [StructLayout(LayoutKind.Explicit, Size = 4)]
    internal struct ea { }

    [StructLayout(LayoutKind.Explicit, Size = 4)]
    internal struct eb { }
}

internal partial class Module1
{
    /// <summary>AtlThrow: raises the HRESULT as an exception.</summary>
    internal static void AtlThrow(int hr) => throw new COMException("AtlThrow", hr);

    /// <summary>CAtlMap::Rehash: moves every node into a new array of bins by its stored hash.</summary>
    internal static unsafe void Rehash(ATL.CAtlMap* a, uint nBins)
    {
        ATL.CAtlMap.CNode** bins = (ATL.CAtlMap.CNode**)@new(nBins * 4u);
        memset(bins, 0, nBins * 4u);
        for (uint i = 0; a->m_ppBins != null && i < a->m_nBins; i++)
        {
            ATL.CAtlMap.CNode* next;
            for (ATL.CAtlMap.CNode* node = a->m_ppBins[i]; node != null; node = next)
            {
                next = node->m_pNext;
                node->m_pNext = bins[node->m_nHash % nBins];
                bins[node->m_nHash % nBins] = node;
            }
        }
        delete(a->m_ppBins);
        a->m_ppBins = bins;
        a->m_nBins = nBins;
        UpdateThresholds(a);
    }

    /// <summary>CAtlMap::PickSize: the smallest prime bin count that keeps the load at or under the optimal one.</summary>
    internal static unsafe uint PickSize(ATL.CAtlMap* a, uint nElements)
    {
        uint n = (uint)(nElements / a->m_fOptimalLoad) + 1;
        for (uint d = 2; d * d <= n; d++)
        {
            if (n % d == 0)
            {
                n++; // not prime: test the next count from the first divisor on
                d = 1;
            }
        }
        return n;
    }

    /// <summary>CAtlPlex::FreeDataChain: each block starts with the pointer to the next.</summary>
    internal static unsafe void FreeDataChain(void* pBlocks)
    {
        while (pBlocks != null)
        {
            void* next = *(void**)pBlocks;
            delete(pBlocks);
            pBlocks = next;
        }
    }

    /// <summary>The destructor of a map's key-value pair of plain values: nothing to release.</summary>
    internal static unsafe void DestructPair(ATL.CAtlMap.CPair* pair)
    {
    }

    internal static unsafe ATL.CAtlList* AutoPtrValue(ATL.CAutoPtr* p) => p->m_p;

    internal static unsafe ATL.CAtlList* AutoPtrDereference(ATL.CAutoPtr* p) => p->m_p;

    internal static unsafe void AutoPtrAttach(ATL.CAutoPtr* p, ATL.CAtlList* list) => p->m_p = list;

    /// <summary>CAtlList constructor: empty, with the given number of nodes a plex block.</summary>
    internal static unsafe ATL.CAtlList* ConstructList(ATL.CAtlList* a, uint nBlockSize)
    {
        memset(a, 0, (uint)sizeof(ATL.CAtlList));
        a->m_nBlockSize = nBlockSize;
        return a;
    }

    /// <summary>CAtlList::RemoveAll: drops every node with the plex blocks that hold them.</summary>
    internal static unsafe void ListRemoveAll(ATL.CAtlList* a)
    {
        FreeDataChain(a->m_pBlocks);
        a->m_pBlocks = null;
        a->m_pHead = a->m_pTail = a->m_pFree = null;
        a->m_nElements = 0;
    }

    /// <summary>Find: the node holding an equal string after startAfter (null: from the head), or null.</summary>
    internal static unsafe void* ListFind(ATL.CStringList* list, ATL.CStringT* s, int startAfter)
    {
        ATL.CStringList.CNode* node = startAfter != 0 ? ((ATL.CStringList.CNode*)startAfter)->m_pNext : list->m_pHead;
        string value = new string(GetString((ATL.CSimpleStringT*)s));
        while (node != null && new string(GetString((ATL.CSimpleStringT*)&node->m_data)) != value)
        {
            node = node->m_pNext;
        }
        return node;
    }

    internal static unsafe void* ListAddTail(ATL.CStringList* list, ATL.CStringT* s)
    {
        ATL.CStringList.CNode* node = (ATL.CStringList.CNode*)@new((uint)sizeof(ATL.CStringList.CNode));
        node->m_pNext = null;
        node->m_data.m_pszData = null;
        ATL.CStringT.Assign(&node->m_data, new string(GetString((ATL.CSimpleStringT*)s)));
        if (list->m_pTail != null)
        {
            list->m_pTail->m_pNext = node;
        }
        else
        {
            list->m_pHead = node;
        }
        list->m_pTail = node;
        list->m_nElements++;
        return node;
    }
}
