/*
 * Tests the OpenGL viewer on the rectangle from SkeletonTests by calling its callbacks directly
 * and reading the framebuffer back, and checks that Main rejects a level that does not parse.
 */
using Xunit;

public unsafe class ViewerTests
{
    /// <summary>
    /// Counts four-byte pixels with red 255, green 0 and blue 255, the colour these checks take as
    /// skeleton.
    /// </summary>
    static int SkeletonColoured(byte* pixels, int count)
    {
        int found = 0;
        for (int k = 0; k < count; k++)
            if (pixels[4 * k] == 255 && pixels[4 * k + 1] == 0 && pixels[4 * k + 2] == 255)
                found++;
        return found;
    }

    [Fact]
    public void TheWindowShowsTheSkeletonAndPlusRaisesTheLevel()
    {
        SkeletonTests.Rectangle(2f, false);
        Module1.shownField = 0;
        Module1.showSkeleton = true;
        Module1.OpenWindow();
        Module1.reshape_cb(61, 41);
        byte* pixels = stackalloc byte[61 * 41 * 4];
        Module1.display_cb();
        // 0x1908 and 0x1401 are GL_RGBA and GL_UNSIGNED_BYTE, so rows come back bottom first at
        // four bytes per pixel.
        Module1.glReadPixels(0, 0, 61, 41, 0x1908, 0x1401, pixels);
        // Image pixel (30, 19), on the centre line, is window row 41 - 1 - 19 from the bottom.
        Assert.Equal(1, SkeletonColoured(pixels + 4 * (21 * 61 + 30), 1));
        int before = SkeletonColoured(pixels, 61 * 41);
        // '+' raises the level from 2 to 3, which must leave fewer skeleton pixels but not none.
        Module1.keyboard_cb((byte) '+', 0, 0);
        Module1.display_cb();
        Module1.glReadPixels(0, 0, 61, 41, 0x1908, 0x1401, pixels);
        Assert.Equal(3f, Module1.level);
        Assert.InRange(SkeletonColoured(pixels, 61 * 41), 1, before - 1);
    }

    [Fact]
    public void TheStartRefusesALevelThatIsNotANumber()
    {
        string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "program-tests-level.pgm");
        // A valid 1 by 1 plain PGM, so the failure comes from the level argument.
        System.IO.File.WriteAllBytes(path, System.Text.Encoding.ASCII.GetBytes("P2 1 1 255\n7"));
        Assert.Equal(1, Module1.Main(new[] { path, "ten" }));
    }
}
