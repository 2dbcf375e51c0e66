// Stand-in for the C++ library parts that the module calls: std::map<int, int>'s red-black tree in
// the 32-bit layout that the module's raw offsets read (node: left, parent, right, key, value,
// colour, nil flag; tree: container aux at 0, head at 24, size at 28; iterator: aux, node), its
// checked iterators, and the by-value std::wstring argument.
using System.Runtime.InteropServices;

namespace std
{
    /// <summary>The container's aux object, which checked iterators point to; it points back to its tree.</summary>
    [StructLayout(LayoutKind.Explicit, Size = 4)]
    internal unsafe struct _Container_base_aux { [FieldOffset(0)] internal _Tree* m_pContainer; }

    [StructLayout(LayoutKind.Explicit, Size = 4)]
    internal unsafe struct _Iterator_base_aux { [FieldOffset(0)] internal _Container_base_aux* m_pAux; }

    [StructLayout(LayoutKind.Explicit, Size = 4)]
    internal struct _Aux_cont { }

    /// <summary>The tree of a std::map&lt;int, int&gt;.</summary>
    [StructLayout(LayoutKind.Explicit, Size = 32)]
    internal unsafe struct _Tree
    {
        [FieldOffset(0)] internal _Container_base_aux* m_pAux;
        [FieldOffset(24)] internal _Tree_nod._Node* m_pHead;
        [FieldOffset(28)] internal uint m_nSize;

        [StructLayout(LayoutKind.Explicit, Size = 8)]
        internal struct const_iterator
        {
            [FieldOffset(0)] internal _Container_base_aux* m_pAux;
            [FieldOffset(4)] internal _Tree_nod._Node* m_pNode;
        }

        [StructLayout(LayoutKind.Explicit, Size = 8)]
        internal struct iterator { }
    }

    [StructLayout(LayoutKind.Explicit, Size = 32)]
    internal struct _Tree_nod
    {
        [StructLayout(LayoutKind.Explicit, Size = 24)]
        internal unsafe struct _Node
        {
            [FieldOffset(0)] internal _Node* m_pLeft;
            [FieldOffset(4)] internal _Node* m_pParent;
            [FieldOffset(8)] internal _Node* m_pRight;
            [FieldOffset(12)] internal int m_nKey;
            [FieldOffset(16)] internal int m_nValue;
            [FieldOffset(20)] internal sbyte m_nColor;
            [FieldOffset(21)] internal sbyte m_bIsNil;
        }
    }

    [StructLayout(LayoutKind.Explicit, Size = 8)]
    internal struct ed { }

    [StructLayout(LayoutKind.Explicit, Size = 8)]
    internal struct ee { }

    [StructLayout(LayoutKind.Explicit, Size = 1)]
    internal struct less { }

    [StructLayout(LayoutKind.Explicit, Size = 1)]
    internal struct allocator { }

    [StructLayout(LayoutKind.Explicit, Size = 32)]
    internal struct map { }

    [StructLayout(LayoutKind.Explicit, Size = 32)]
    internal struct ef { }

    [StructLayout(LayoutKind.Explicit, Size = 32)]
    internal struct _Tree_val { }

    [StructLayout(LayoutKind.Explicit, Size = 32)]
    internal struct _Tree_ptr { }

    [StructLayout(LayoutKind.Explicit, Size = 32)]
    internal struct ek { }

    /// <summary>A std::wstring passed by value: its characters, owned by the callee.</summary>
    [StructLayout(LayoutKind.Explicit, Size = 4)]
    internal unsafe struct wstring { [FieldOffset(0)] internal char* m_pszData; }
}

internal partial class Module1
{
    /// <summary>Buys a black, non-nil node with no links; the tree's first one also gets its container aux.</summary>
    internal static unsafe std._Tree_nod._Node* TreeBuyNode(std._Tree* a)
    {
        if (a->m_pAux == null)
        {
            a->m_pAux = (std._Container_base_aux*)@new((uint)sizeof(std._Container_base_aux));
            a->m_pAux->m_pContainer = a;
        }
        std._Tree_nod._Node* node = (std._Tree_nod._Node*)@new((uint)sizeof(std._Tree_nod._Node));
        memset(node, 0, (uint)sizeof(std._Tree_nod._Node));
        node->m_nColor = 1;
        return node;
    }

    internal static unsafe std._Tree.const_iterator* TreeConstructConstIterator(std._Tree.const_iterator* a, std._Tree_nod._Node* _Pnode, std._Tree* _Plist)
    {
        a->m_pAux = _Plist->m_pAux;
        a->m_pNode = _Pnode;
        return a;
    }

    internal static unsafe std.ed* TreeConstDereference(std._Tree.const_iterator* a) => (std.ed*)&a->m_pNode->m_nKey;

    /// <summary>Moves to the in-order successor; past the last node is the head (end), which stays put.</summary>
    internal static unsafe void TreeConstIncrement(std._Tree.const_iterator* a)
    {
        std._Tree_nod._Node* node = a->m_pNode;
        if (node->m_bIsNil != 0)
        {
            return;
        }
        if (node->m_pRight->m_bIsNil == 0)
        {
            node = node->m_pRight;
            while (node->m_pLeft->m_bIsNil == 0)
            {
                node = node->m_pLeft;
            }
        }
        else
        {
            std._Tree_nod._Node* parent;
            while ((parent = node->m_pParent)->m_bIsNil == 0 && node == parent->m_pRight)
            {
                node = parent;
            }
            node = parent;
        }
        a->m_pNode = node;
    }

    internal static unsafe uint AllocatorMaxSize(std.allocator* a) => uint.MaxValue / (uint)sizeof(std.ed);

    internal static unsafe bool IteratorHasContainer(std._Iterator_base_aux* a) => a->m_pAux != null;

    internal static unsafe bool IteratorSameContainer(std._Iterator_base_aux* a, std._Iterator_base_aux* b) => a->m_pAux == b->m_pAux;

    /// <summary>The tree's destructor: frees every node and the head, then the container aux.</summary>
    internal static unsafe void FreeTree(std._Tree* a)
    {
        FreeSubtree(a->m_pHead->m_pParent);
        delete(a->m_pHead);
        a->m_pHead = null;
        a->m_nSize = 0;
        FreeContainerAux((std.ek*)a);
    }

    private static unsafe void FreeSubtree(std._Tree_nod._Node* node)
    {
        while (node->m_bIsNil == 0)
        {
            FreeSubtree(node->m_pRight);
            std._Tree_nod._Node* left = node->m_pLeft;
            delete(node);
            node = left;
        }
    }

    internal static unsafe void FreeContainerAux(std.ek* a)
    {
        delete(((std._Tree*)a)->m_pAux);
        ((std._Tree*)a)->m_pAux = null;
    }

    internal static unsafe void DestructWString(std.wstring* s)
    {
        delete(s->m_pszData);
        s->m_pszData = null;
    }
}
