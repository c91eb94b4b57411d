using System;
using std;

/// <summary>
/// The flags of a shape, the fast marching method that computes the distance to its boundary,
/// and the modified one that carries the boundary labels U inward for the skeleton.
/// </summary>
internal unsafe partial class Module1
{
    /// <summary>
    /// Whether (x, y) lies in the image and above threshold.
    /// </summary>
    internal static bool IsShapePixel(Image* image, float threshold, int x, int y)
    {
        return x >= 0 && y >= 0 && x < Width(image) && y < Height(image) && *Pixel(image, x, y) > threshold;
    }

    /// <summary>
    /// The shape is the pixels above half of the image's largest value. Background is known and
    /// shape pixels with a background 4-neighbour (or at the image's edge) are the boundary, both at
    /// distance 0; the rest of the shape is far away.
    /// </summary>
    internal static FLAGS* FlagsConstruct(FLAGS* self, Image* image)
    {
        int width = Width(image);
        int height = Height(image);
        float largest = 0.0f;
        for (int k = 0; k < width * height; k++)
            largest = max(largest, (*(float**) ((byte*) image + 8))[k]);
        float threshold = largest / 2.0f;
        ConstructImage((Image*) self, width, height);
        memset((byte*) self + 12, 0, 20u);
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                int state = FLAGS.KNOWN;
                if (IsShapePixel(image, threshold, x, y))
                {
                    bool inner = IsShapePixel(image, threshold, x + 1, y) && IsShapePixel(image, threshold, x - 1, y) && IsShapePixel(image, threshold, x, y + 1) && IsShapePixel(image, threshold, x, y - 1);
                    state = inner ? FLAGS.FAR_AWAY : FLAGS.BOUNDARY;
                }
                *Pixel((IntImage*) self, x, y) = state;
            }
        }
        return self;
    }

    internal static int* StateAt(FastMarchingMethod* self, int x, int y)
    {
        return Pixel((IntImage*) *(FLAGS**) self, x, y);
    }

    internal static float* ArrivalAt(FastMarchingMethod* self, int x, int y)
    {
        return Pixel(*(Image**) ((byte*) self + 4), x, y);
    }

    internal static bool InImage(FastMarchingMethod* self, int x, int y)
    {
        return x >= 0 && y >= 0 && x < **(int**) self && y < *(int*) ((byte*) *(FLAGS**) self + 4);
    }

    internal static bool IsKnownState(int state)
    {
        return state == FLAGS.KNOWN || state == FLAGS.BOUNDARY;
    }

    /// <summary>
    /// A grid of width by height default band iterators.
    /// </summary>
    internal static IteratorGrid* GridConstruct(IteratorGrid* self, int width, int height)
    {
        *(int*) self = width;
        *(int*) ((byte*) self + 4) = height;
        *(void**) ((byte*) self + 8) = NewArray((uint) (width * height * 12));
        for (int y = 0; y < height; y++)
            for (int x = 0; x < width; x++)
                ConstructMapIterator(MirroredElementAt(self, x, y));
        return self;
    }

    internal static void GridDestroy(IteratorGrid* self)
    {
        for (int y = 0; y < *(int*) ((byte*) self + 4); y++)
            for (int x = 0; x < *(int*) self; x++)
                DestroyMapIterator(MirroredElementAt(self, x, y));
        DeleteArray(*(int*) ((byte*) self + 8));
    }

    /// <summary>
    /// Over flags and a field of arrival values of the same size: known pixels arrive at 0, the
    /// others are not reached yet.
    /// </summary>
    internal static FastMarchingMethod* FastMarchingMethodConstruct(FastMarchingMethod* self, FLAGS* flags, Image* arrival)
    {
        FloatLess comparator;
        CoordMapAllocator al;
        *(FLAGS**) self = flags;
        *(Image**) ((byte*) self + 4) = arrival;
        ConstructTree((CoordTree*) ((byte*) self + 8), &comparator, ConstructNodeAllocator(&al));
        GridConstruct((IteratorGrid*) ((byte*) self + 20), Width(arrival), Height(arrival));
        *(Image**) ((byte*) self + 32) = null;
        *(int*) ((byte*) self + 40) = 0;
        for (int y = 0; y < Height(arrival); y++)
            for (int x = 0; x < Width(arrival); x++)
                *ArrivalAt(self, x, y) = IsKnownState(*StateAt(self, x, y)) ? 0.0f : float.MaxValue;
        return self;
    }

    internal static void FastMarchingMethodDestroy(FastMarchingMethod* self)
    {
        DestroyMap((CoordMultimap*) ((byte*) self + 8));
        GridDestroy((IteratorGrid*) ((byte*) self + 20));
    }

    /// <summary>
    /// The best of the four quadrants' updates from the known 4-neighbours.
    /// </summary>
    internal static float Solve(FastMarchingMethod* self, int x, int y)
    {
        float result = float.MaxValue;
        for (int qx = -1; qx <= 1; qx += 2)
        {
            for (int qy = -1; qy <= 1; qy += 2)
            {
                int stateX = InImage(self, x + qx, y) ? *StateAt(self, x + qx, y) : -1;
                int stateY = InImage(self, x, y + qy) ? *StateAt(self, x, y + qy) : -1;
                float valueX = stateX >= 0 ? *ArrivalAt(self, x + qx, y) : 0.0f;
                float valueY = stateY >= 0 ? *ArrivalAt(self, x, y + qy) : 0.0f;
                UpdateFromNeighbours(self, stateX, stateY, valueX, valueY, &result);
            }
        }
        return result;
    }

    /// <summary>
    /// Puts (x, y) into the band at its arrival value, and its iterator into the grid.
    /// </summary>
    internal static void BandInsert(FastMarchingMethod* self, int x, int y)
    {
        Coord coord;
        DistancePair value;
        CoordMapIterator where;
        CoordTree* band = (CoordTree*) ((byte*) self + 8);
        CoordConstruct(&coord, x, y);
        ConstructDistancePair(&value, ArrivalAt(self, x, y), &coord);
        ConstructMapIterator(&where, InsertEqual(band, &value), (CoordTreeContainer*) band);
        AssignMapIterator(MirroredElementAt((IteratorGrid*) ((byte*) self + 20), x, y), &where);
        DestroyMapIterator(&where);
    }

    /// <summary>
    /// An unknown pixel takes its updated value; one already in the band only when the value drops,
    /// and then moves in the band.
    /// </summary>
    internal static void UpdatePixel(FastMarchingMethod* self, int x, int y)
    {
        float value = Solve(self, x, y);
        int* state = StateAt(self, x, y);
        if (*state == FLAGS.NARROW_BAND)
        {
            if (value >= *ArrivalAt(self, x, y))
                return;
            Erase((CoordTree*) ((byte*) self + 8), GetIteratorNode((CoordTreeIterator*) MirroredElementAt((IteratorGrid*) ((byte*) self + 20), x, y)));
        }
        *ArrivalAt(self, x, y) = value;
        *state = FLAGS.NARROW_BAND;
        BandInsert(self, x, y);
    }

    internal static void UpdateUnknownNeighbours(FastMarchingMethod* self, int x, int y)
    {
        int* step = stackalloc int[] { 1, 0, -1, 0, 0, 1, 0, -1 };
        for (int k = 0; k < 8; k += 2)
        {
            int nx = x + step[k];
            int ny = y + step[k + 1];
            if (InImage(self, nx, ny) && !IsKnownState(*StateAt(self, nx, ny)))
                UpdatePixel(self, nx, ny);
        }
    }

    /// <summary>
    /// Puts the unknown neighbours of the known pixels into the band, then freezes the smallest
    /// until the band is empty.
    /// </summary>
    internal static void FastMarchingMethodRun(FastMarchingMethod* self)
    {
        CoordTree* band = (CoordTree*) ((byte*) self + 8);
        for (int y = 0; y < *(int*) ((byte*) *(FLAGS**) self + 4); y++)
            for (int x = 0; x < **(int**) self; x++)
                if (IsKnownState(*StateAt(self, x, y)))
                    UpdateUnknownNeighbours(self, x, y);
        while (*(int*) ((byte*) band + 8) != 0)
        {
            CoordNode* smallest = *TreeLeftmost(band);
            int x = *(int*) ((byte*) NodeValue(smallest) + 4);
            int y = *(int*) ((byte*) NodeValue(smallest) + 8);
            Erase(band, smallest);
            *StateAt(self, x, y) = FLAGS.KNOWN;
            if (*(Image**) ((byte*) self + 32) != null)
                CarryLabel((ModifiedFastMarchingMethod*) self, x, y);
            UpdateUnknownNeighbours(self, x, y);
        }
    }

    /// <summary>
    /// A FastMarchingMethod that also carries the labels U, the arc length of the boundary pixel
    /// each pixel is nearest to.
    /// </summary>
    internal static ModifiedFastMarchingMethod* ModifiedFastMarchingMethodConstruct(ModifiedFastMarchingMethod* self, FLAGS* flags, Image* arrival, Image* labels)
    {
        FastMarchingMethodConstruct((FastMarchingMethod*) self, flags, arrival);
        *(Image**) ((byte*) self + 32) = labels;
        SetOption(self, 0);
        SetMethod(self, ModifiedFastMarchingMethod.METHOD.UPWIND);
        SetLabeling(self, ModifiedFastMarchingMethod.LABELING.ARC_LENGTH);
        *(float*) ((byte*) self + 92) = 0.0f;
        return self;
    }

    internal static float* LabelAt(ModifiedFastMarchingMethod* self, int x, int y)
    {
        return Pixel(*(Image**) ((byte*) self + 32), x, y);
    }

    /// <summary>
    /// A frozen pixel carries the label along the front's direction, as its arrival is solved from
    /// the upwind x and y neighbours: of the labelled known neighbours nearest upwind on each axis,
    /// the first is the one the front reached first. When the other arrived before the pixel and
    /// their labels lie within 4 round the boundary, the label is blended between the two by their
    /// arrivals; otherwise it is the first's, so that labels are never averaged across a skeleton.
    /// </summary>
    internal static void CarryLabel(ModifiedFastMarchingMethod* self, int x, int y)
    {
        FastMarchingMethod* method = (FastMarchingMethod*) self;
        int* step = stackalloc int[] { 1, 0, -1, 0, 0, 1, 0, -1 };
        // The upwind arrival and label on the x axis, then on the y axis.
        float* upwind = stackalloc float[] { float.MaxValue, 0.0f, float.MaxValue, 0.0f };
        for (int k = 0; k < 8; k += 2)
        {
            int nx = x + step[k];
            int ny = y + step[k + 1];
            float* axis = upwind + k / 4 * 2;
            if (InImage(method, nx, ny) && IsKnownState(*StateAt(method, nx, ny)) && *LabelAt(self, nx, ny) >= 0.0f && *ArrivalAt(method, nx, ny) < *axis)
            {
                *axis = *ArrivalAt(method, nx, ny);
                axis[1] = *LabelAt(self, nx, ny);
            }
        }
        float* first = upwind[2] < upwind[0] ? upwind + 2 : upwind;
        float* second = first == upwind ? upwind + 2 : upwind;
        if (*first == float.MaxValue)
            return;
        float t = *ArrivalAt(method, x, y);
        float total = *(float*) ((byte*) self + 92);
        float difference = (second[1] - first[1] + 1.5f * total) % total - total / 2.0f;
        float label = first[1];
        if (*second < t && Math.Abs(difference) <= 4.0f)
            label = (label + difference * (t - *second) / ((t - *first) + (t - *second)) + total) % total;
        *LabelAt(self, x, y) = label;
    }

    /// <summary>
    /// Labels one contour from (x, y): each step goes to an unlabelled boundary neighbour, the
    /// 4-neighbours first, and adds 1 to the arc length. Returns the arc length after it.
    /// </summary>
    internal static float LabelContour(ModifiedFastMarchingMethod* self, int x, int y, float label)
    {
        int* step = stackalloc int[] { 1, 0, 0, 1, -1, 0, 0, -1, 1, 1, -1, 1, -1, -1, 1, -1 };
        FastMarchingMethod* method = (FastMarchingMethod*) self;
        bool moved = true;
        while (moved)
        {
            *LabelAt(self, x, y) = label;
            label += 1.0f;
            moved = false;
            for (int k = 0; k < 16 && !moved; k += 2)
            {
                int nx = x + step[k];
                int ny = y + step[k + 1];
                if (InImage(method, nx, ny) && *StateAt(method, nx, ny) == FLAGS.BOUNDARY && *LabelAt(self, nx, ny) < 0.0f)
                {
                    x = nx;
                    y = ny;
                    moved = true;
                }
            }
        }
        return label;
    }

    /// <summary>
    /// Labels the boundary pixels with their arc length, following each contour in turn; the
    /// result is the total length. The labels are then counted from the pixel whose arc length is
    /// the option, so that another option puts the seam elsewhere.
    /// </summary>
    internal static void LabelBoundary(ModifiedFastMarchingMethod* self)
    {
        FastMarchingMethod* method = (FastMarchingMethod*) self;
        Image* labels = *(Image**) ((byte*) self + 32);
        float total = 0.0f;
        Fill(labels, -1.0f);
        for (int y = 0; y < Height(labels); y++)
            for (int x = 0; x < Width(labels); x++)
                if (*StateAt(method, x, y) == FLAGS.BOUNDARY && *LabelAt(self, x, y) < 0.0f)
                    total = LabelContour(self, x, y, total);
        *(float*) ((byte*) self + 92) = total;
        for (int y = 0; y < Height(labels); y++)
        {
            for (int x = 0; x < Width(labels); x++)
            {
                float* label = LabelAt(self, x, y);
                if (*label >= 0.0f)
                    *label = (*label - *(int*) ((byte*) self + 80) % total + total) % total;
            }
        }
    }

    /// <summary>
    /// Labels the boundary, then marches from it both into the shape and out over the background,
    /// so that every pixel beside the shape carries a label too.
    /// </summary>
    internal static void ModifiedFastMarchingMethodRun(ModifiedFastMarchingMethod* self)
    {
        FastMarchingMethod* method = (FastMarchingMethod*) self;
        LabelBoundary(self);
        for (int y = 0; y < Height(*(Image**) ((byte*) self + 4)); y++)
        {
            for (int x = 0; x < Width(*(Image**) ((byte*) self + 4)); x++)
            {
                if (*StateAt(method, x, y) == FLAGS.KNOWN)
                {
                    *StateAt(method, x, y) = FLAGS.FAR_AWAY;
                    *ArrivalAt(method, x, y) = float.MaxValue;
                }
            }
        }
        FastMarchingMethodRun(method);
    }
}
