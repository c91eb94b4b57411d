/*
 * Tests the fast marching distance transform and the red-black multimap used for its band, calling
 * the Module1 routines through raw pointers and fixed byte offsets. Shape builds a two-level
 * image, DistanceTransform runs one construct, run and destroy cycle on it, and the first test
 * compares arrival times with brute-force distances to the flagged boundary. CheckedOrder and
 * BlackHeight walk the tree after each erase, so ordering, colouring and the element count are
 * checked together.
 */
using System;
using System.Collections.Generic;
using std;
using Xunit;

public unsafe class MarchingTests
{
    /// <summary>
    /// Pixels where inside holds get 200 and all others 10.
    /// </summary>
    internal static Image* Shape(int width, int height, Func<int, int, bool> inside)
    {
        Image* img = Module1.NewImage(width, height);
        for (int y = 0; y < height; y++)
            for (int x = 0; x < width; x++)
                *Module1.Pixel(img, x, y) = inside(x, y) ? 200f : 10f;
        return img;
    }

    /// <summary>
    /// The flags are built into the caller's FLAGS storage, so they can still be read after the
    /// method is destroyed; the int at byte offset 16 of the method is copied into left before
    /// FastMarchingMethodDestroy, and the tests expect it to be zero.
    /// </summary>
    static Image* DistanceTransform(Image* img, FLAGS* flags, int* left)
    {
        FastMarchingMethod method;
        Image* arrival = Module1.NewImage(Module1.Width(img), Module1.Height(img));
        Module1.FastMarchingMethodConstruct(&method, Module1.FlagsConstruct(flags, img), arrival);
        Module1.FastMarchingMethodRun(&method);
        *left = *(int*) ((byte*) &method + 16);
        Module1.FastMarchingMethodDestroy(&method);
        return arrival;
    }

    [Fact]
    public void DistanceToTheBoundaryBySquareAndDisc()
    {
        FLAGS flags;
        int left;
        // An 11 by 11 square over columns and rows 5 to 15; on row 10, column 4 is outside, column
        // 5 on the edge and column 10 at the centre.
        Image* dt = DistanceTransform(Shape(21, 21, (x, y) => x >= 5 && x < 16 && y >= 5 && y < 16), &flags, &left);
        Assert.Equal(0, left);
        Assert.Equal(new[] { FLAGS.KNOWN, FLAGS.BOUNDARY, FLAGS.KNOWN }, new[] { *Module1.Pixel((IntImage*) &flags, 4, 10), *Module1.Pixel((IntImage*) &flags, 5, 10), *Module1.Pixel((IntImage*) &flags, 10, 10) });
        // The centre is 5 pixels from edge column 5.
        Assert.InRange(*Module1.Pixel(dt, 10, 10), 4.5f, 5.5f);
        for (int x = 0; x <= 5; x++)
            Assert.Equal(0f, *Module1.Pixel(dt, x, 10));
        // Each pixel further in from the edge must add roughly one unit of distance.
        for (int x = 6; x <= 9; x++)
            Assert.InRange(*Module1.Pixel(dt, x, 10) - *Module1.Pixel(dt, x - 1, 10), 0.8f, 1.2f);

        // Disc of radius 15 at (20, 20); each inside pixel must be within one of its Euclidean
        // distance to the nearest BOUNDARY pixel, found by brute force.
        Func<int, int, bool> disc = (x, y) => (x - 20) * (x - 20) + (y - 20) * (y - 20) <= 225;
        dt = DistanceTransform(Shape(41, 41, disc), &flags, &left);
        var boundary = new List<int[]>();
        for (int y = 0; y < 41; y++)
            for (int x = 0; x < 41; x++)
                if (*Module1.Pixel((IntImage*) &flags, x, y) == FLAGS.BOUNDARY)
                    boundary.Add(new[] { x, y });
        for (int y = 0; y < 41; y++)
        {
            for (int x = 0; x < 41; x++)
            {
                double nearest = double.MaxValue;
                foreach (int[] b in boundary)
                    nearest = Math.Min(nearest, Math.Sqrt((b[0] - x) * (b[0] - x) + (b[1] - y) * (b[1] - y)));
                if (disc(x, y))
                    Assert.InRange(*Module1.Pixel(dt, x, y), nearest - 1, nearest + 1);
                else
                    Assert.Equal(0f, *Module1.Pixel(dt, x, y));
            }
        }
    }

    /// <summary>
    /// Black height of the subtree; fails on a red node with a red child, a wrong parent link or
    /// unequal black heights.
    /// </summary>
    static int BlackHeight(CoordNode* node, CoordNode* parent)
    {
        if (*Module1.NodeIsNil(node) != 0)
            return 1;
        Assert.True(*Module1.NodeParent(node) == parent);
        // Colour 0 is treated as red and 1 as black, so a red node needs both children black.
        if (*Module1.NodeColor(node) == 0)
            Assert.True(*Module1.NodeColor(*Module1.NodeLeft(node)) == 1 && *Module1.NodeColor(*Module1.NodeRight(node)) == 1);
        int height = BlackHeight(*Module1.NodeLeft(node), node);
        Assert.Equal(height, BlackHeight(*Module1.NodeRight(node), node));
        return height + *Module1.NodeColor(node);
    }

    /// <summary>
    /// Checks the red-black rules and returns the coordinates' i in key order.
    /// </summary>
    static List<int> CheckedOrder(CoordTree* band)
    {
        // The pointer at byte offset 4 is the header: the root's expected parent, and the leftmost
        // pointer once the tree is empty.
        CoordNode* head = *(CoordNode**) ((byte*) band + 4);
        Assert.Equal(1, *Module1.NodeColor(*Module1.TreeRoot(band)));
        BlackHeight(*Module1.TreeRoot(band), head);
        var order = new List<int>();
        float last = float.MinValue;
        CoordMapIterator it;
        Module1.ConstructMapIterator(&it, *Module1.TreeLeftmost(band), (CoordTreeContainer*) band);
        // Each value holds the float key at offset 0 and the coordinate's i at offset 4.
        for (; *Module1.NodeIsNil(Module1.GetIteratorNode((CoordTreeIterator*) &it)) == 0; Module1.IncrementMapIterator(&it))
        {
            CoordMapValue* value = Module1.IteratorValue(&it);
            Assert.True(*(float*) value >= last);
            last = *(float*) value;
            order.Add(*(int*) ((byte*) value + 4));
        }
        // The int at offset 8 must equal the number of nodes visited.
        Assert.Equal(order.Count, *(int*) ((byte*) band + 8));
        if (order.Count > 0)
            Assert.True(*Module1.TreeRightmost(band) == Module1.TreeMax(*Module1.TreeRoot(band)));
        return order;
    }

    static void EraseAndCheck(CoordTree* band, CoordNode* node)
    {
        List<int> expected = CheckedOrder(band);
        // Every insert used its own k, so Remove drops exactly the erased node and the rest must
        // keep their relative order.
        expected.Remove(*(int*) ((byte*) Module1.NodeValue(node) + 4));
        Module1.Erase(band, node);
        Assert.Equal(expected, CheckedOrder(band));
    }

    [Fact]
    public void TheBandKeepsEqualKeysInOrderAndStaysBalancedOnErase()
    {
        CoordMultimap map;
        FloatLess comparator;
        CoordMapAllocator al;
        CoordTree* band = Module1.ConstructTree((CoordTree*) &map, &comparator, &al);
        float[] keys = { 5, 3, 5, 1, 5, 8, 3, 9, 2, 5, 7, 4, 6, 5, 0, 3 };
        var nodes = new List<IntPtr>();
        for (int k = 0; k < keys.Length; k++)
        {
            Coord coord;
            DistancePair value;
            float key = keys[k];
            Module1.ConstructDistancePair(&value, &key, Module1.CoordConstruct(&coord, k, 0));
            nodes.Add((IntPtr) Module1.InsertEqual(band, &value));
        }
        // Equal keys stay in insertion order: the 3s come as 1, 6, 15 and the 5s as 0, 2, 4, 9,
        // 13, so InsertEqual puts a duplicate after those already present.
        Assert.Equal(new[] { 14, 3, 8, 1, 6, 15, 11, 0, 2, 4, 9, 13, 12, 10, 5, 7 }, CheckedOrder(band));
        EraseAndCheck(band, *Module1.TreeLeftmost(band));
        EraseAndCheck(band, *Module1.TreeRoot(band));
        EraseAndCheck(band, (CoordNode*) nodes[2]);
        // Erases from the rightmost end until the count is zero.
        while (*(int*) ((byte*) band + 8) != 0)
            EraseAndCheck(band, *Module1.TreeRightmost(band));
        Assert.True(*Module1.TreeLeftmost(band) == *(CoordNode**) ((byte*) band + 4));
        Module1.DestroyMap(&map);
    }
}
