/*
 * Checks the image reader and some numeric helpers of Module1 against small hand-built inputs.
 * Read writes each byte array to a temporary file and hands its path to ReadImage, Values flattens
 * the result row by row, and the image cases expect null where the reader should refuse the input.
 * Further facts check JacobiN on a known symmetric matrix and the reflecting, copying and filling
 * of images.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public unsafe class ImageTests
{
    internal static Image* Read(string name, byte[] data)
    {
        // When data is null a file left from an earlier run is deleted, so the missing-file case
        // really finds no file.
        string path = Path.Combine(Path.GetTempPath(), "program-tests-" + name);
        if (data != null)
            File.WriteAllBytes(path, data);
        else if (File.Exists(path))
            File.Delete(path);
        return Module1.ReadImage((sbyte*) Marshal.StringToHGlobalAnsi(path));
    }

    internal static float[] Values(Image* img)
    {
        var values = new float[Module1.Width(img) * Module1.Height(img)];
        // Row-major: with width 3, k = 4 reads x = 1, y = 1.
        for (int k = 0; k < values.Length; k++)
            values[k] = *Module1.Pixel(img, k % Module1.Width(img), k / Module1.Width(img));
        return values;
    }

    static byte[] Bytes(string header, params byte[] body)
    {
        return System.Text.Encoding.ASCII.GetBytes(header).Concat(body).ToArray();
    }

    static byte[] Bmp(int bits, int compression, byte[] palette, params byte[] rows)
    {
        // The 54 header bytes are the 14-byte file header and the 40-byte info header; pixels
        // start after them and the palette, the image is always 3 by 2, and offset 46 holds the
        // palette's count of four-byte blue, green, red, reserved entries.
        int offset = 54 + palette.Length;
        var header = new byte[54];
        header[0] = (byte) 'B';
        header[1] = (byte) 'M';
        BitConverter.GetBytes(offset + rows.Length).CopyTo(header, 2);
        BitConverter.GetBytes(offset).CopyTo(header, 10);
        BitConverter.GetBytes(40).CopyTo(header, 14);
        BitConverter.GetBytes(3).CopyTo(header, 18);
        BitConverter.GetBytes(2).CopyTo(header, 22);
        BitConverter.GetBytes((short) 1).CopyTo(header, 26);
        BitConverter.GetBytes((short) bits).CopyTo(header, 28);
        BitConverter.GetBytes(compression).CopyTo(header, 30);
        BitConverter.GetBytes(palette.Length / 4).CopyTo(header, 46);
        return header.Concat(palette).Concat(rows).ToArray();
    }

    static readonly byte[] Palette = { 0, 0, 0, 0, 30, 60, 90, 0 };

    /// <summary>
    /// Values are top row first and colour becomes the mean of its channels: in d.ppm (3, 6, 9)
    /// gives 6 and (0, 0, 30) gives 10. BMP rows are stored bottom-up and padded to four bytes, so
    /// e.bmp's first stored row, indices 0, 1, 1, is the bottom row 0, 60, 60. c.Pgm keeps 300 and
    /// 600 under maximum 1000. Null is expected for short data (b, h, j), RLE (g), ASCII PPM (k), a
    /// .txt name and no file.
    /// </summary>
    public static TheoryData<string, byte[], float[]> Images = new TheoryData<string, byte[], float[]>
    {
        { "a.pgm", Bytes("P5\n# comment\n3 2\n255\n", 1, 2, 3, 4, 5, 6), new float[] { 1, 2, 3, 4, 5, 6 } },
        { "b.PGM", Bytes("P5 3 2 255\n", 1, 2, 3), null },
        { "c.Pgm", Bytes("P2 3 2 # comment\n 1000\n1 2 300\n4 5 600"), new float[] { 1, 2, 300, 4, 5, 600 } },
        { "d.ppm", Bytes("P6 2 1 255\n", 3, 6, 9, 0, 0, 30), new float[] { 6, 10 } },
        { "e.bmp", Bmp(8, 0, Palette, 0, 1, 1, 0, 1, 0, 0, 0), new float[] { 60, 0, 0, 0, 60, 60 } },
        { "f.bmp", Bmp(24, 0, new byte[0], 3, 3, 3, 6, 6, 6, 9, 9, 9, 0, 0, 0, 0, 0, 0, 0, 0, 0, 30, 60, 90, 0, 0, 0), new float[] { 0, 0, 60, 3, 6, 9 } },
        { "g.bmp", Bmp(8, 1, Palette, 0, 1, 1, 0, 1, 0, 0, 0), null },
        { "h.bmp", Bmp(24, 0, new byte[0], 3, 3, 3, 6, 6, 6, 9, 9, 9, 0, 0, 0, 0, 0, 0, 0, 0, 0, 30), null },
        { "i.raw", new byte[] { 1, 2, 3, 4 }, new float[] { 1, 2, 3, 4 } },
        { "j.raw", new byte[] { 1, 2, 3 }, null },
        { "k.ppm", Bytes("P3 1 1 255\n1 2 3"), null },
        { "l.txt", Bytes("P5 1 1 255\n", 7), null },
        { "missing.pgm", null, null },
    };

    [Theory]
    [MemberData(nameof(Images))]
    public void ReadsAnImageByItsType(string name, byte[] data, float[] expected)
    {
        Image* img = Read(name, data);
        if (expected == null)
        {
            Assert.True(img == null);
            return;
        }
        Assert.Equal(expected, Values(img));
    }

    [Fact]
    public void ReadsTheWidthAndHeight()
    {
        Image* img = Read("m.ppm", Bytes("P6 2 1 255\n", 3, 6, 9, 0, 0, 30));
        Assert.Equal(new[] { 2, 1 }, new[] { Module1.Width(img), Module1.Height(img) });
    }

    [Fact]
    public void JacobiNDecomposesASymmetricMatrix()
    {
        // Eigenvalues are 5, 3 and 1, expected in descending order; each column j of the
        // eigenvector matrix is checked by A·v = λ·v, and the float overload must match the double
        // one to five places.
        double[,] matrix = { { 2, 1, 0 }, { 1, 2, 0 }, { 0, 0, 5 } };
        double* a = stackalloc double[9];
        double* v = stackalloc double[9];
        double** ra = stackalloc double*[3];
        double** rv = stackalloc double*[3];
        float* af = stackalloc float[9];
        float* vf = stackalloc float[9];
        float** rfa = stackalloc float*[3];
        float** rfv = stackalloc float*[3];
        double* w = stackalloc double[3];
        float* wf = stackalloc float[3];
        for (int i = 0; i < 3; i++)
        {
            ra[i] = a + 3 * i;
            rv[i] = v + 3 * i;
            rfa[i] = af + 3 * i;
            rfv[i] = vf + 3 * i;
            for (int j = 0; j < 3; j++)
                ra[i][j] = rfa[i][j] = (float) matrix[i, j];
        }
        Assert.Equal(1, Module1.JacobiN(ra, 3, w, rv));
        Assert.Equal(1, Module1.JacobiN(rfa, 3, wf, rfv));
        double[] expected = { 5, 3, 1 };
        for (int j = 0; j < 3; j++)
        {
            Assert.Equal(expected[j], w[j], 9);
            Assert.Equal(expected[j], wf[j], 5);
            for (int i = 0; i < 3; i++)
            {
                double av = 0;
                for (int k = 0; k < 3; k++)
                    av += matrix[i, k] * rv[k][j];
                Assert.Equal(expected[j] * rv[i][j], av, 9);
                Assert.Equal(rv[i][j], rfv[i][j], 5);
            }
        }
    }

    [Fact]
    public void MirroredPixelReflectsAtTheEdgesAndAssignCopies()
    {
        // A 5 by 5 image with value x + 5y: x = -1 and -2 read columns 1 and 2, x = 5 and 6
        // columns 4 and 3, y = -1 row 1 and y = 5 row 4.
        Image* img = Read("n.raw", Enumerable.Range(0, 25).Select(k => (byte) k).ToArray());
        Assert.Equal(new float[] { 1, 2, 4, 3, 5, 20 }, new[] { *Module1.MirroredPixel(img, -1, 0), *Module1.MirroredPixel(img, -2, 0), *Module1.MirroredPixel(img, 5, 0), *Module1.MirroredPixel(img, 6, 0), *Module1.MirroredPixel(img, 0, -1), *Module1.MirroredPixel(img, 0, 5) });
        // Assign into a 1 by 1 image must take the source's size and values, and filling the copy
        // must leave the source's last pixel at 24.
        Image* copy = Module1.NewImage(1, 1);
        Module1.Assign(copy, img);
        Assert.Equal(Values(img), Values(copy));
        Module1.Fill(copy, 7f);
        Assert.All(Values(copy), value => Assert.Equal(7f, value));
        Assert.Equal(24f, Values(img)[24]);
    }
}
