/*
 * Tests the skeleton stage by setting Module1's shared globals image, level and twoRuns and then
 * calling ComputeFields or ComputeSkeleton, which fill the skeleton, label and interpolation
 * images read back here. The globals persist between calls and between tests, so each test sets
 * image and level itself, and a later ComputeSkeleton reuses the fields already computed. Shapes
 * come from MarchingTests.Shape.
 */
using System;
using System.Linq;
using Xunit;

public unsafe class SkeletonTests
{
    /// <summary>
    /// A filled 41 by 21 rectangle at (10, 10) in a 61 by 41 image; the fields at the level.
    /// </summary>
    internal static void Rectangle(float level, bool twoRuns)
    {
        Module1.image = MarchingTests.Shape(61, 41, (x, y) => x >= 10 && x <= 50 && y >= 10 && y <= 30);
        Module1.level = level;
        // ComputeFields runs with twoRuns off here; the requested mode applies only to the
        // following ComputeSkeleton.
        Module1.twoRuns = false;
        Module1.ComputeFields();
        Module1.twoRuns = twoRuns;
        Module1.ComputeSkeleton();
    }

    static bool SkeletonNear(int x, int y, int radius)
    {
        // Looks for a pixel exactly 1 in the square of side 2 * radius + 1 around (x, y).
        for (int j = y - radius; j <= y + radius; j++)
            for (int i = x - radius; i <= x + radius; i++)
                if (*Module1.Pixel(Module1.skeleton, i, j) == 1f)
                    return true;
        return false;
    }

    static int[] Diagonals()
    {
        // Points 5 pixels in along each corner's diagonal: top left, top right, bottom left,
        // bottom right.
        return new[] { SkeletonNear(15, 15, 1), SkeletonNear(45, 15, 1), SkeletonNear(15, 25, 1), SkeletonNear(45, 25, 1) }.Select(b => b ? 1 : 0).ToArray();
    }

    [Fact]
    public void SkeletonOfARectangleAtALowAndAHighLevel()
    {
        Rectangle(2f, false);
        Assert.InRange(Module1.length, 114f, 126f);
        for (int x = 22; x <= 38; x++)
            Assert.True(SkeletonNear(x, 20, 1));
        Assert.Equal(new[] { 1, 1, 1, 1 }, Diagonals());
        // Raising the level and recomputing only the skeleton must drop all four corner branches
        // but keep the centre.
        Module1.level = 25f;
        Module1.ComputeSkeleton();
        Assert.True(SkeletonNear(30, 20, 1));
        Assert.Equal(new[] { 0, 0, 0, 0 }, Diagonals());
    }

    [Fact]
    public void TheSkeletonOfADiscIsItsCentre()
    {
        // Disc of radius 25 at (30, 30); every skeleton pixel must lie within distance 5 of the
        // centre.
        Module1.image = MarchingTests.Shape(61, 61, (x, y) => (x - 30) * (x - 30) + (y - 30) * (y - 30) <= 625);
        Module1.level = 10f;
        Module1.twoRuns = false;
        Module1.ComputeFields();
        for (int y = 0; y < 60; y++)
            for (int x = 0; x < 60; x++)
                if (*Module1.Pixel(Module1.skeleton, x, y) == 1f)
                    Assert.InRange((x - 30) * (x - 30) + (y - 30) * (y - 30), 0, 25);
    }

    [Fact]
    public void TheTwoRunSkeletonKeepsTheBranchesAtEitherSeamAndStaysInTheShape()
    {
        Rectangle(2f, true);
        // The first run starts at the top left corner, the second half-way round at the bottom right.
        Assert.Equal(0f, *Module1.Pixel(Module1.labels1, 10, 10));
        Assert.Equal(0f, *Module1.Pixel(Module1.labels2, 50, 30));
        for (int x = 22; x <= 38; x++)
            Assert.True(SkeletonNear(x, 20, 1));
        Assert.Equal(new[] { 1, 1, 1, 1 }, Diagonals());
        // twoRuns is still true from the Rectangle call, so this ComputeFields uses two runs on
        // the L shape.
        Func<int, int, bool> inL = (x, y) => x >= 8 && y <= 42 && (x <= 20 && y >= 8 || x <= 42 && y >= 30);
        Module1.image = MarchingTests.Shape(50, 50, inL);
        Module1.level = 3f;
        Module1.ComputeFields();
        for (int y = 0; y < 49; y++)
            for (int x = 0; x < 49; x++)
                Assert.True(inL(x, y) || *Module1.Pixel(Module1.skeleton, x, y) != 1f);
    }

    [Fact]
    public void InterpolationIsOneOnTheSkeletonAndZeroAtTheBoundary()
    {
        Rectangle(2f, false);
        for (int y = 0; y < 40; y++)
        {
            for (int x = 0; x < 60; x++)
            {
                float value = *Module1.Pixel(Module1.interpolation, x, y);
                Assert.InRange(value, 0f, 1f);
                if (*Module1.Pixel(Module1.skeleton, x, y) == 1f)
                    Assert.Equal(1f, value);
            }
        }
        // (30, 10) lies on the top edge and (10, 20) on the left edge.
        Assert.Equal(0f, *Module1.Pixel(Module1.interpolation, 30, 10));
        Assert.Equal(0f, *Module1.Pixel(Module1.interpolation, 10, 20));
    }

    [Fact]
    public void EachContourIsLabelledInTurnFromTheOptionsPixel()
    {
        // A 5 by 5 and a 7 by 7 square whose outlines have 16 and 24 pixels, 40 in all, the value
        // LabelRun returns from either start.
        Module1.image = MarchingTests.Shape(24, 12, (x, y) => (x >= 2 && x < 7 && y >= 2 && y < 7) || (x >= 12 && x < 19 && y >= 2 && y < 9));
        Image* labels = Module1.NewImage(24, 12);
        Image* shifted = Module1.NewImage(24, 12);
        Assert.Equal(40f, Module1.LabelRun(labels, 0));
        Assert.Equal(40f, Module1.LabelRun(shifted, 5));
        // Labels run 0 to 4 along the first square's top row and 5 to 8 down its right side; the
        // second outline continues at 16.
        var first = Enumerable.Range(0, 5).Select(k => *Module1.Pixel(labels, 2 + k, 2)).Concat(Enumerable.Range(1, 4).Select(k => *Module1.Pixel(labels, 6, 2 + k)));
        Assert.Equal(Enumerable.Range(0, 9).Select(k => (float) k), first);
        Assert.Equal(16f, *Module1.Pixel(labels, 12, 2));
        Assert.Equal(17f, *Module1.Pixel(labels, 13, 2));
        for (int y = 0; y < 12; y++)
            for (int x = 0; x < 24; x++)
                Assert.Equal((*Module1.Pixel(labels, x, y) + 35f) % 40f, *Module1.Pixel(shifted, x, y), 0.0001f);
    }
}
