using System.Collections.Generic;
using System.Linq;
using Xunit;
using std;
using static Module1;
public unsafe class ContainerTests : TestEnv
{
    // Empty map: head node linked to itself, black, nil.
    static void* Map()
    {
        var m = (byte*)Zeroed(16); var h = (byte*)Zeroed(24);
        *(byte**)h = *(byte**)(h + 4) = *(byte**)(h + 8) = h; h[20] = 1; h[21] = 1;
        *(byte**)(m + 4) = h; return m;
    }

    // Red-black rules and parent links below n; returns the black height.
    static int Bh(byte* n)
    {
        if (n[21] != 0) return 1;
        byte* l = *(byte**)n, r = *(byte**)(n + 8);
        if (n[20] == 0) Assert.True(l[20] == 1 && r[20] == 1);
        if (l[21] == 0) Assert.True(*(byte**)(l + 4) == n);
        if (r[21] == 0) Assert.True(*(byte**)(r + 4) == n);
        int a = Bh(l);
        Assert.Equal(a, Bh(r));
        return a + n[20];
    }

    static void Rb(void* m)
    {
        var h = *(byte**)((byte*)m + 4); var root = *(byte**)(h + 4);
        Assert.Equal(1, root[20]);
        Assert.True(*(byte**)(root + 4) == h);
        Bh(root);
    }

    // Log data vector: push_back grows by half, keeps every element, copies its own element when full; tidy empties it twice.
    [Fact]
    public void LogDataVector()
    {
        var v = (LogDataVector*)Zeroed(16);
        uint[] caps = { 1, 2, 3, 4, 6, 6, 9, 9, 9 };
        for (uint i = 0; i < 9; i++)
        {
            var d = (CLogData*)(0x1000 + i * 4);
            LogDataVectorPushBack(v, &d);
            Assert.Equal(i + 1, VectorSize(v));
            Assert.Equal(caps[i], (uint)(v->_Myend - v->_Myfirst));
        }
        LogDataVectorPushBack(v, VectorAt(v, 0));
        Assert.Equal(10u, VectorSize(v));
        Assert.Equal(13, (int)(v->_Myend - v->_Myfirst));
        for (uint i = 0; i < 9; i++) Assert.Equal(0x1000 + i * 4, (uint)*VectorAt(v, i));
        Assert.Equal(0x1000u, (uint)*VectorAt(v, 9));
        VectorTidy(v);
        Assert.True(v->_Myfirst == null && v->_Mylast == null && v->_Myend == null);
        VectorTidy(v);
        Assert.True(v->_Myfirst == null && v->_Mylast == null && v->_Myend == null);
    }

    // Connection map (keys chosen to hit every rotation and recolour case): ordered insert, a duplicate keeps the first value, lower bound, both iterator directions, release and tidy.
    [Fact]
    public void ConnectionMap()
    {
        var m = (ConnectionTree*)Map(); ConnectionIterator r; ConnectionConstIterator w = default;
        ConnectionTreeNodes._Node* n30 = null;
        foreach (uint k in new uint[] { 50, 60, 70, 10, 90, 20, 40, 25, 80, 30 })
        {
            var p = new ConnectionPair { first = k, second = (CLogConnection*)(k * 16) };
            ConnectionTreeInsertHint(m, &r, w, &p);
            Assert.Equal(k, MapIteratorValue(&r)->first);
            if (k == 30) n30 = r._Ptr;
            Rb(m);
        }
        var dup = new ConnectionPair { first = 30, second = (CLogConnection*)7 };
        ConnectionTreeInsertHint(m, &r, w, &dup);
        Assert.True(r._Ptr == n30);
        Assert.Equal(480u, (uint)MapIteratorValue(&r)->second);
        Assert.Equal(10u, m->_Mysize);
        Rb(m);

        var keys = new uint[] { 10, 20, 25, 30, 40, 50, 60, 70, 80, 90 };
        ConnectionIterator b, e; MapBegin(m, &b); MapEnd(m, &e);
        var got = new List<uint>();
        for (; b._Ptr != e._Ptr; IncrementMapIterator((ConnectionConstIterator*)&b)) got.Add(MapIteratorValue(&b)->first);
        Assert.Equal(keys, got);
        IncrementMapIterator((ConnectionConstIterator*)&b);
        Assert.True(b._Ptr == e._Ptr);

        uint key = 30; MapLowerBound(m, &r, &key);
        Assert.True(r._Ptr == n30);
        key = 55; MapLowerBound(m, &r, &key);
        Assert.Equal(60u, MapIteratorValue(&r)->first);
        key = 91; MapLowerBound(m, &r, &key);
        Assert.True(r._Ptr == e._Ptr);

        got.Clear();
        ConnectionIterator d = e;
        for (int i = 0; i < 10; i++) got.Add(MapIteratorValue(ConnectionIteratorDecrement(&d))->first);
        Assert.Equal(keys.Reverse(), got);
        MapBegin(m, &d); IncrementMapIterator((ConnectionConstIterator*)&d); ConnectionIteratorDecrement(&d);
        Assert.Equal(10u, MapIteratorValue(&d)->first);
        ReleaseLogMap((ConnectionMap*)m);

        var m2 = (ConnectionTree*)Map();
        foreach (uint k in new uint[] { 3, 1, 2 }) { var p = new ConnectionPair { first = k }; ConnectionTreeInsertHint(m2, &r, w, &p); }
        MapTidy(m2);
        MapBegin(m2, &b); MapEnd(m2, &e);
        Assert.Equal(0u, m2->_Mysize);
        Assert.True(b._Ptr == e._Ptr && b._Ptr == m2->_Myhead);
        Assert.True(*MapRoot(m2) == m2->_Myhead && *MapRightmost(m2) == m2->_Myhead);
        FreeMapHead((ConnectionTreeVal*)m2);
    }

    // Counter map: insert with a duplicate, lower bound, ordered iteration, destroy.
    [Fact]
    public void CounterMap()
    {
        var c = (CounterTree*)Map(); CounterIterator r; CounterConstIterator w = default;
        foreach (uint k in new uint[] { 5, 3, 8, 1, 4, 9, 7 })
        {
            var p = new CounterPair { first = k, second = k * 10 };
            CounterTreeInsertHint(c, &r, w, &p);
            Assert.Equal(k * 10, CounterIteratorValue(&r)->second);
        }
        var dup = new CounterPair { first = 4, second = 1 };
        CounterTreeInsertHint(c, &r, w, &dup);
        Assert.Equal(4u, CounterIteratorValue(&r)->first);
        Assert.Equal(40u, CounterIteratorValue(&r)->second);
        Assert.Equal(7u, CounterTreeSize(c));
        Rb(c);

        CounterIterator e; CounterTreeEnd(c, &e);
        uint key = 8; CounterTreeLowerBound(c, &r, &key);
        Assert.Equal(80u, CounterIteratorValue(&r)->second);
        key = 6; CounterTreeLowerBound(c, &r, &key);
        Assert.Equal(7u, CounterIteratorValue(&r)->first);
        key = 10; CounterTreeLowerBound(c, &r, &key);
        Assert.True(r._Ptr == e._Ptr);

        var got = new List<uint>();
        CounterIterator b; CounterTreeBegin(c, &b);
        for (; b._Ptr != e._Ptr; CounterConstIteratorIncrement((CounterConstIterator*)&b)) got.Add(CounterIteratorValue(&b)->first * 100 + CounterIteratorValue(&b)->second);
        Assert.Equal(new uint[] { 110, 330, 440, 550, 770, 880, 990 }, got);
        DestroyCounterMap((CounterMap*)c);
    }
}
