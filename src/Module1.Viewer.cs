/*
 * Reads the image named on the command line and computes from it the boundary distance, two
 * boundary label fields, an importance field, a skeleton and an interpolation field, then shows
 * one field at a time in a GLUT window. Main runs ComputeFields once before the window opens.
 * After that, the key handler reruns ComputeSkeleton whenever the level or the run mode changes,
 * reusing forig and both label fields from the first pass. Every field lives in static pointers
 * that the callbacks read, so ComputeFields must finish before glutMainLoop starts drawing.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;

/// <summary>
/// The start: reads the image, computes its fields and skeleton, and shows them in a GLUT window.
/// </summary>
internal unsafe partial class Module1
{
    internal static readonly string[] fieldNames = { "image", "boundary distance", "importance", "interpolation" };
    /// <summary>
    /// boundaryDistance and both label fields are computed once; importance, skeleton and
    /// interpolation are overwritten by each ComputeSkeleton.
    /// </summary>
    internal static Image* image, boundaryDistance, labels1, labels2, importance, skeleton, interpolation;
    internal static FLAGS* forig;
    internal static float level = 10.0f;
    internal static int shownField;
    internal static bool twoRuns;
    /// <summary>
    /// Two ints, x then y, reset to -1 before each postprocess call and shown in the status line.
    /// </summary>
    internal static int* importantPoint;
    /// <summary>
    /// The delegates handed to GLUT are kept in static fields so they stay reachable for as long as
    /// the window lives; locals could be garbage collected while native code still calls them.
    /// </summary>
    internal static DisplayCallback display;
    internal static KeyboardCallback keyboard;
    internal static ReshapeCallback reshape;

    internal static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: Program <image.pgm|.bmp|.ppm|.raw> [level]");
            return 1;
        }
        image = ReadImage((sbyte*) Marshal.StringToHGlobalAnsi(args[0]));
        if (image == null)
        {
            Console.Error.WriteLine("cannot read image: " + args[0]);
            return 1;
        }
        // Parsing with the invariant culture reads "10.5" the same on every locale, and a failed
        // parse exits before any field is computed.
        if (args.Length > 1 && !float.TryParse(args[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out level))
        {
            Console.Error.WriteLine("not a level: " + args[1]);
            return 1;
        }
        ComputeFields();
        OpenWindow();
        glutMainLoop();
        return 0;
    }

    /// <summary>
    /// A FastMarchingMethod over flags; the arrival values go into arrival.
    /// </summary>
    internal static void DistanceTransform(FLAGS* flags, Image* arrival)
    {
        FastMarchingMethod method;
        FastMarchingMethodConstruct(&method, flags, arrival);
        FastMarchingMethodRun(&method);
        FastMarchingMethodDestroy(&method);
    }

    /// <summary>
    /// One ModifiedFastMarchingMethod run whose labels start at option; gives the boundary length.
    /// </summary>
    internal static float LabelRun(Image* labels, int option)
    {
        FLAGS flags;
        ModifiedFastMarchingMethod method;
        // A scratch arrival field; only the labels and the returned result outlive this run.
        Image* arrival = NewImage(Width(image), Height(image));
        ModifiedFastMarchingMethodConstruct(&method, FlagsConstruct(&flags, image), arrival, labels);
        SetOption(&method, option);
        ModifiedFastMarchingMethodRun(&method);
        float result = GetResult(&method);
        FastMarchingMethodDestroy((FastMarchingMethod*) &method);
        DestroyFlags(&flags);
        DeleteImage(arrival, 1u);
        return result;
    }

    internal static void ComputeFields()
    {
        FLAGS flags;
        int width = Width(image);
        int height = Height(image);
        // Kept on the heap for the whole program, unlike the stack flags below, because
        // ComputeSkeleton reads it on every recompute.
        forig = FlagsConstruct((FLAGS*) @new(32u), image);
        boundaryDistance = NewImage(width, height);
        // Marching rewrites the states in its flags (to NARROW_BAND, then KNOWN), so it gets a
        // fresh copy rather than forig.
        DistanceTransform(FlagsConstruct(&flags, image), boundaryDistance);
        DestroyFlags(&flags);
        labels1 = NewImage(width, height);
        labels2 = NewImage(width, height);
        length = LabelRun(labels1, 0);
        // The second run counts arc length from half the boundary length, so its seam sits across
        // the contour from the first; with a length of 200 it starts at 100.
        LabelRun(labels2, (int) (length / 2.0f));
        // These are one pixel smaller each way than the image.
        importance = NewImage(width - 1, height - 1);
        skeleton = NewImage(width - 1, height - 1);
        interpolation = NewImage(width, height);
        importantPoint = (int*) @new(8u);
        ComputeSkeleton();
    }

    /// <summary>
    /// The skeleton at the level, from one run or two, and the interpolation field from the
    /// distance to it.
    /// </summary>
    internal static void ComputeSkeleton()
    {
        FLAGS flags;
        if (twoRuns)
            comp_grad2(forig, labels1, labels2, importance);
        else
            comp_grad(forig, labels1, importance);
        importantPoint[0] = importantPoint[1] = -1;
        postprocess(importance, skeleton, level, importantPoint);
        ConstructImage((Image*) &flags, Width(image), Height(image));
        for (int y = 0; y < Height(image); y++)
            for (int x = 0; x < Width(image); x++)
                *Pixel((IntImage*) &flags, x, y) = x < Width(skeleton) && y < Height(skeleton) && *Pixel(skeleton, x, y) == 1.0f ? FLAGS.KNOWN : FLAGS.FAR_AWAY;
        Image* skeletonDistance = NewImage(Width(image), Height(image));
        DistanceTransform(&flags, skeletonDistance);
        compute_skel_dt_interpolation(boundaryDistance, skeletonDistance, interpolation);
        DeleteImage(skeletonDistance, 1u);
        DestroyFlags(&flags);
    }

    internal static void OpenWindow()
    {
        int argc = 1;
        glutInit(ref argc, new[] { "Program" });
        glutInitDisplayMode(0u);
        glutInitWindowSize(Width(image), Height(image));
        glutCreateWindow("Skeleton");
        display = display_cb;
        keyboard = keyboard_cb;
        reshape = reshape_cb;
        glutDisplayFunc(display);
        glutKeyboardFunc(keyboard);
        glutReshapeFunc(reshape);
    }

    /// <summary>
    /// Draws pixel (x, y) of the image, whose top row is at the window's top.
    /// </summary>
    internal static void DrawPixel(int x, int y)
    {
        // Flips y and moves to the pixel's centre: with a height of 100, pixel (3, 0) lands at
        // (3.5, 99.5).
        glVertex2f(x + 0.5f, Height(image) - y - 0.5f);
    }

    /// <summary>
    /// The shown field scaled to [0, 1] and coloured by float2rgb, the skeleton over it while showSkeleton is
    /// set, and a line of text.
    /// </summary>
    internal static void display_cb()
    {
        Image* field = shownField == 0 ? image : shownField == 1 ? boundaryDistance : shownField == 2 ? importance : interpolation;
        float* values = *(float**) ((byte*) field + 8);
        float low = float.MaxValue;
        float high = -float.MaxValue;
        for (int k = 0; k < Width(field) * Height(field); k++)
        {
            low = min(low, values[k]);
            high = max(high, values[k]);
        }
        glClear(0x4000u);
        // GL_POINTS: each DrawPixel call adds one point. The skeleton points below share this
        // batch and are drawn after the field, so they lie on top.
        glBegin(0);
        for (int y = 0; y < Height(field); y++)
        {
            for (int x = 0; x < Width(field); x++)
            {
                // Maps the field's range onto [0, 1]: with low 2 and high 10, a value of 6 gives
                // 0.5. A constant field draws every pixel at 0.
                float value = high > low ? (*Pixel(field, x, y) - low) / (high - low) : 0.0f;
                float red, green, blue;
                float2rgb(&value, &red, &green, &blue);
                glColor3f(red, green, blue);
                DrawPixel(x, y);
            }
        }
        glColor3f(1.0f, 0.0f, 1.0f);
        for (int y = 0; showSkeleton && y < Height(skeleton); y++)
            for (int x = 0; x < Width(skeleton); x++)
                if (*Pixel(skeleton, x, y) == 1.0f)
                    DrawPixel(x, y);
        glEnd();
        string text = string.Format(CultureInfo.InvariantCulture, "{0}, level {1}{2}, most important ({3}, {4})", fieldNames[shownField], level, twoRuns ? " (two runs)" : "", importantPoint[0], importantPoint[1]);
        // The text is copied to unmanaged ANSI memory for GLUT and freed once drawn.
        IntPtr chars = Marshal.StringToHGlobalAnsi(text);
        glColor3f(1.0f, 1.0f, 1.0f);
        glRasterPos2i(2, 2);
        glutDrawString((sbyte*) chars);
        Marshal.FreeHGlobal(chars);
        glFlush();
    }

    internal static void keyboard_cb(byte key, int x, int y)
    {
        switch ((char) key)
        {
        case '+':
            level += 1.0f;
            ComputeSkeleton();
            break;
        case '-':
            level -= 1.0f;
            ComputeSkeleton();
            break;
        case 's':
            SetShowSkeleton(!showSkeleton);
            // Returns without glutPostRedisplay, unlike the other keys.
            return;
        case ' ':
            // Cycles through the four fieldNames entries in order, wrapping back to the image.
            shownField = (shownField + 1) % 4;
            break;
        case '2':
            twoRuns = !twoRuns;
            ComputeSkeleton();
            break;
        case 'q':
        case (char) 27:
            Environment.Exit(0);
            break;
        }
        // Keys not listed above also reach this line and only cause a redraw.
        glutPostRedisplay();
    }
}
