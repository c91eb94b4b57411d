using System;
using System.Runtime.InteropServices;
using std;

/// <summary>
/// The program's globals, the field destructors, the image readers, the coordinate list and
/// JacobiN's eigen-decomposition.
/// </summary>
internal unsafe partial class Module1
{
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)] internal static extern void rewind(_iobuf* file);

    // The boundary length that distance() wraps by, and whether the skeleton is shown.
    internal static float length;
    internal static bool showSkeleton = true;
    // Squares set by the static initializers; nothing gives their bases a value.
    internal static float yx, zg, zq, zu, zv, zx, aaj, aat, abb, abh, afa, afy;

    /// <summary>
    /// Whether (x, y) is a shape pixel, far away or boundary, in the flags as built from the image.
    /// </summary>
    internal static bool InShape(FLAGS* forig, int x, int y)
    {
        return IsZeroAt(forig, x, y) || *Pixel((IntImage*) forig, x, y) == FLAGS.BOUNDARY;
    }

    internal static void DestroyImage(IntImage* self)
    {
        DeleteArray(*(int*) ((byte*) self + 8));
    }

    internal static void DestroyImage(Image* self)
    {
        DeleteArray(*(int*) ((byte*) self + 8));
    }

    /// <summary>
    /// Room for N coords, keeping those there.
    /// </summary>
    internal static void ReserveCoords(CoordListBase* self, int N)
    {
        void* buffer = NewArray((uint) Math.Max(N, CoordCount(self)) * 8u);
        memcpy(buffer, *(void**) self, (uint) CoordCount(self) * 8u);
        FreeCoordBuffer(self);
        *(void**) self = buffer;
    }

    internal static void AddCoord(CoordListBase* self, Coord coord)
    {
        *CoordAt(self, CoordCount(self)) = coord;
        SetCoordCount(self, CoordCount(self) + 1);
    }

    /// <summary>
    /// The file type from the name's extension, in any case.
    /// </summary>
    internal static Image.FILE_TYPE GetFileType(sbyte* name)
    {
        string extension = System.IO.Path.GetExtension(new string(name)).ToUpperInvariant();
        switch (extension)
        {
        case ".BMP":
            return Image.FILE_TYPE.BMP;
        case ".PGM":
            return Image.FILE_TYPE.PGM;
        case ".RAW":
            return Image.FILE_TYPE.RAW;
        case ".PPM":
            return Image.FILE_TYPE.PPM;
        default:
            return Image.FILE_TYPE.UNKNOWN;
        }
    }

    internal static _iobuf* OpenImage(sbyte* name)
    {
        sbyte* mode = stackalloc sbyte[3];
        mode[0] = (sbyte) 'r';
        mode[1] = (sbyte) 'b';
        mode[2] = 0;
        return fopen(name, mode);
    }

    /// <summary>
    /// The next unsigned byte, or -1 at the end of the file.
    /// </summary>
    internal static int ReadUnsigned(_iobuf* file)
    {
        sbyte b;
        if (!ReadByte(&b, file))
            return -1;
        return (byte) b;
    }

    /// <summary>
    /// A little-endian value of count bytes, or -1 when the file ends first.
    /// </summary>
    internal static int ReadLittleEndian(_iobuf* file, int count)
    {
        int value = 0;
        for (int k = 0; k < count; k++)
        {
            int b = ReadUnsigned(file);
            if (b < 0)
                return -1;
            value |= b << (8 * k);
        }
        return value;
    }

    /// <summary>
    /// A decimal number of a PGM or PPM header or plain body, after white space and # comments;
    /// -1 when there is none.
    /// </summary>
    internal static int ReadHeaderNumber(_iobuf* file)
    {
        int c = ReadUnsigned(file);
        while (c == '#' || c == ' ' || c == '\t' || c == '\r' || c == '\n')
        {
            if (c == '#')
                while (c >= 0 && c != '\n')
                    c = ReadUnsigned(file);
            c = ReadUnsigned(file);
        }
        if (c < '0' || c > '9')
            return -1;
        int value = 0;
        while (c >= '0' && c <= '9')
        {
            value = value * 10 + (c - '0');
            c = ReadUnsigned(file);
        }
        if (c >= 0)
        {
            sbyte last = (sbyte) c;
            UngetByte(&last, file);
        }
        return value;
    }

    /// <summary>
    /// Reads "P", the kind's digit, width, height and largest value, and the white space after
    /// them; gives the digit, or -1 when any of them is missing.
    /// </summary>
    internal static int ReadNetpbmHeader(_iobuf* file, int* header)
    {
        int kind = ReadUnsigned(file) == 'P' ? ReadUnsigned(file) : -1;
        for (int k = 0; k < 3; k++)
        {
            header[k] = ReadHeaderNumber(file);
            if (header[k] <= 0)
                kind = -1;
        }
        ReadUnsigned(file);
        return kind;
    }

    internal static Image* NewImage(int width, int height)
    {
        return ConstructImage((Image*) @new(12u), width, height);
    }

    /// <summary>
    /// Closes the file; a failed read frees its image and gives null.
    /// </summary>
    internal static Image* CloseImage(_iobuf* file, Image* img, bool ok)
    {
        fclose(file);
        if (!ok && img != null)
        {
            DeleteImage(img, 1u);
            img = null;
        }
        return img;
    }

    /// <summary>
    /// PGM, binary P5 or plain P2; values as stored, two bytes big-endian when the largest value
    /// is above 255.
    /// </summary>
    internal static Image* ReadPgm(sbyte* filename)
    {
        _iobuf* file = OpenImage(filename);
        if (file == null)
            return null;
        int* header = stackalloc int[3];
        int kind = ReadNetpbmHeader(file, header);
        if (kind != '5' && kind != '2')
            return CloseImage(file, null, false);
        Image* img = NewImage(header[0], header[1]);
        float* pixel = *(float**) ((byte*) img + 8);
        for (int k = 0; k < header[0] * header[1]; k++)
        {
            int value;
            if (kind == '2')
                value = ReadHeaderNumber(file);
            else if (header[2] > 255)
                value = ReadUnsigned(file) << 8 | ReadUnsigned(file);
            else
                value = ReadUnsigned(file);
            if (value < 0)
                return CloseImage(file, img, false);
            pixel[k] = value;
        }
        return CloseImage(file, img, true);
    }

    /// <summary>
    /// PPM P6; a pixel's value is the mean of its red, green and blue.
    /// </summary>
    internal static Image* ReadPpm(sbyte* filename)
    {
        _iobuf* file = OpenImage(filename);
        if (file == null)
            return null;
        int* header = stackalloc int[3];
        if (ReadNetpbmHeader(file, header) != '6' || header[2] > 255)
            return CloseImage(file, null, false);
        Image* img = NewImage(header[0], header[1]);
        float* pixel = *(float**) ((byte*) img + 8);
        for (int k = 0; k < header[0] * header[1]; k++)
        {
            int r = ReadUnsigned(file);
            int g = ReadUnsigned(file);
            int b = ReadUnsigned(file);
            if (b < 0)
                return CloseImage(file, img, false);
            pixel[k] = (r + g + b) / 3f;
        }
        return CloseImage(file, img, true);
    }

    /// <summary>
    /// BMP without compression, 8-bit with a palette (the colour's mean) or 24-bit; rows stored
    /// bottom-up and padded to 4 bytes.
    /// </summary>
    internal static Image* ReadBmp(sbyte* filename)
    {
        _iobuf* file = OpenImage(filename);
        if (file == null)
            return null;
        int magic = ReadLittleEndian(file, 2);
        ReadLittleEndian(file, 8);
        int offset = ReadLittleEndian(file, 4);
        int headerSize = ReadLittleEndian(file, 4);
        int width = ReadLittleEndian(file, 4);
        int height = ReadLittleEndian(file, 4);
        ReadLittleEndian(file, 2);
        int bits = ReadLittleEndian(file, 2);
        int compression = ReadLittleEndian(file, 4);
        ReadLittleEndian(file, 12);
        int colours = ReadLittleEndian(file, 4);
        if (magic != 0x4D42 || width <= 0 || height <= 0 || compression != 0 || (bits != 8 && bits != 24) || headerSize < 40)
            return CloseImage(file, null, false);
        int position = 50;
        float* palette = stackalloc float[256];
        if (colours <= 0 || colours > 256)
            colours = 256;
        for (; position < 14 + headerSize; position++)
            ReadUnsigned(file);
        for (int k = 0; bits == 8 && k < colours; k++, position += 4)
        {
            palette[k] = (ReadUnsigned(file) + ReadUnsigned(file) + ReadUnsigned(file)) / 3f;
            ReadUnsigned(file);
        }
        for (; position < offset; position++)
            ReadUnsigned(file);
        Image* img = NewImage(width, height);
        int rowBytes = (width * bits / 8 + 3) / 4 * 4;
        for (int y = height - 1; y >= 0; y--)
        {
            for (int x = 0; x < width; x++)
            {
                int b = ReadUnsigned(file);
                if (bits == 24)
                {
                    int green = ReadUnsigned(file);
                    int red = ReadUnsigned(file);
                    b = red < 0 ? -1 : (b + green + red) / 3;
                }
                if (b < 0)
                    return CloseImage(file, img, false);
                *Pixel(img, x, y) = bits == 8 ? palette[b] : b;
            }
            for (int k = width * bits / 8; k < rowBytes; k++)
                ReadUnsigned(file);
        }
        return CloseImage(file, img, true);
    }

    /// <summary>
    /// RAW: 8-bit values with no header, a square whose side is the square root of the file size.
    /// </summary>
    internal static Image* ReadRaw(sbyte* filename)
    {
        _iobuf* file = OpenImage(filename);
        if (file == null)
            return null;
        int size = 0;
        while (ReadUnsigned(file) >= 0)
            size++;
        int side = (int) sqrtf(size);
        if (size == 0 || side * side != size)
            return CloseImage(file, null, false);
        rewind(file);
        Image* img = NewImage(side, side);
        float* pixel = *(float**) ((byte*) img + 8);
        for (int k = 0; k < size; k++)
            pixel[k] = ReadUnsigned(file);
        return CloseImage(file, img, true);
    }

    /// <summary>
    /// One Jacobi rotation of the pair a[i][j], a[k][l].
    /// </summary>
    internal static void Rotate(double** a, double s, double tau, int i, int j, int k, int l)
    {
        double g = a[i][j];
        double h = a[k][l];
        a[i][j] = g - s * (h + g * tau);
        a[k][l] = h + s * (g - h * tau);
    }

    /// <summary>
    /// Eigen-decomposition of the symmetric n by n matrix a by Jacobi rotations, which overwrite
    /// a's upper triangle: the eigenvalues go into w from largest to smallest and the unit
    /// eigenvectors into the columns of v. 1 on success, 0 when it does not converge.
    /// </summary>
    internal static int JacobiEigen(double** a, int n, double* w, double** v)
    {
        double* b = stackalloc double[n];
        double* z = stackalloc double[n];
        for (int i = 0; i < n; i++)
        {
            for (int j = 0; j < n; j++)
                v[i][j] = i == j ? 1.0 : 0.0;
            b[i] = w[i] = a[i][i];
            z[i] = 0.0;
        }
        int sweep = 0;
        for (; sweep < 50; sweep++)
        {
            double off = 0.0;
            for (int p = 0; p < n - 1; p++)
                for (int q = p + 1; q < n; q++)
                    off += Math.Abs(a[p][q]);
            if (off == 0.0)
                break;
            double tresh = sweep < 3 ? 0.2 * off / (n * n) : 0.0;
            for (int p = 0; p < n - 1; p++)
            {
                for (int q = p + 1; q < n; q++)
                {
                    double g = 100.0 * Math.Abs(a[p][q]);
                    if (sweep > 3 && Math.Abs(w[p]) + g == Math.Abs(w[p]) && Math.Abs(w[q]) + g == Math.Abs(w[q]))
                    {
                        a[p][q] = 0.0;
                    }
                    else if (Math.Abs(a[p][q]) > tresh)
                    {
                        double h = w[q] - w[p];
                        double t;
                        if (Math.Abs(h) + g == Math.Abs(h))
                        {
                            t = a[p][q] / h;
                        }
                        else
                        {
                            double theta = 0.5 * h / a[p][q];
                            t = 1.0 / (Math.Abs(theta) + Math.Sqrt(1.0 + theta * theta));
                            if (theta < 0.0)
                                t = -t;
                        }
                        double c = 1.0 / Math.Sqrt(1 + t * t);
                        double s = t * c;
                        double tau = s / (1.0 + c);
                        h = t * a[p][q];
                        z[p] -= h;
                        z[q] += h;
                        w[p] -= h;
                        w[q] += h;
                        a[p][q] = 0.0;
                        for (int j = 0; j < p; j++)
                            Rotate(a, s, tau, j, p, j, q);
                        for (int j = p + 1; j < q; j++)
                            Rotate(a, s, tau, p, j, j, q);
                        for (int j = q + 1; j < n; j++)
                            Rotate(a, s, tau, p, j, q, j);
                        for (int j = 0; j < n; j++)
                            Rotate(v, s, tau, j, p, j, q);
                    }
                }
            }
            for (int p = 0; p < n; p++)
            {
                b[p] += z[p];
                w[p] = b[p];
                z[p] = 0.0;
            }
        }
        if (sweep == 50)
            return 0;
        for (int j = 0; j < n - 1; j++)
        {
            int k = j;
            for (int i = j + 1; i < n; i++)
                if (w[i] > w[k])
                    k = i;
            if (k == j)
                continue;
            double largest = w[k];
            w[k] = w[j];
            w[j] = largest;
            for (int i = 0; i < n; i++)
            {
                double swap = v[i][j];
                v[i][j] = v[i][k];
                v[i][k] = swap;
            }
        }
        return 1;
    }

    /// <summary>
    /// The float decomposition, computed in double.
    /// </summary>
    internal static int JacobiEigen(float** a, int n, float* w, float** v)
    {
        double* values = stackalloc double[2 * n * n + n];
        double** rows = stackalloc double*[2 * n];
        for (int i = 0; i < n; i++)
        {
            rows[i] = values + i * n;
            rows[n + i] = values + (n + i) * n;
            for (int j = 0; j < n; j++)
                rows[i][j] = a[i][j];
        }
        double* wd = values + 2 * n * n;
        int result = JacobiEigen(rows, n, wd, rows + n);
        for (int i = 0; i < n; i++)
        {
            w[i] = (float) wd[i];
            for (int j = 0; j < n; j++)
            {
                a[i][j] = (float) rows[i][j];
                v[i][j] = (float) rows[n + i][j];
            }
        }
        return result;
    }
}
