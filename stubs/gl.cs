// Stand-in declarations for OpenGL, GLU and GLUT, reached through the dllmaps of App.config
// (Mesa and freeglut).
using System;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    [DllImport("opengl32.dll")] internal static extern void glViewport(int x, int y, int width, int height);
    [DllImport("opengl32.dll")] internal static extern void glMatrixMode(int mode);
    [DllImport("opengl32.dll")] internal static extern void glLoadIdentity();
    [DllImport("glu32.dll")] internal static extern void gluOrtho2D(double left, double right, double bottom, double top);
    [DllImport("glut32.dll")] internal static extern void glutPostRedisplay();
    [DllImport("glut32.dll", EntryPoint = "glutBitmapCharacter")] static extern void glutBitmapCharacterNative(IntPtr font, int character);
    [DllImport("libdl.so.2")] static extern IntPtr dlopen(string file, int mode);
    [DllImport("libdl.so.2")] static extern IntPtr dlsym(IntPtr handle, string name);

    /// <summary>
    /// Windows GLUT names its fonts by small numbers; freeglut on Linux wants the address of the
    /// font's exported symbol, so font 6 (Helvetica 10) is looked up by name.
    /// </summary>
    internal static void glutBitmapCharacter(int font, int character)
    {
        IntPtr address = (IntPtr) font;
        // GLUT's glutBitmapCharacter takes its font as a pointer; this stub translates only font 6
        // and only on Unix, so on Unix any other number reaches freeglut as a raw address.
        if (font == 6 && Environment.OSVersion.Platform == PlatformID.Unix)
            address = dlsym(dlopen("libglut.so.3.12", 1), "glutBitmapHelvetica10");
        glutBitmapCharacterNative(address, character);
    }
}

// What the viewer calls.
internal unsafe partial class Module1
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate void DisplayCallback();
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate void KeyboardCallback(byte key, int x, int y);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate void ReshapeCallback(int width, int height);

    [DllImport("opengl32.dll")] internal static extern void glClear(uint mask);
    [DllImport("opengl32.dll")] internal static extern void glBegin(int mode);
    [DllImport("opengl32.dll")] internal static extern void glEnd();
    [DllImport("opengl32.dll")] internal static extern void glColor3f(float red, float green, float blue);
    [DllImport("opengl32.dll")] internal static extern void glVertex2f(float x, float y);
    [DllImport("opengl32.dll")] internal static extern void glRasterPos2i(int x, int y);
    [DllImport("opengl32.dll")] internal static extern void glFlush();
    [DllImport("opengl32.dll")] internal static extern void glReadPixels(int x, int y, int width, int height, int format, int type, void* pixels);
    [DllImport("glut32.dll")] internal static extern void glutInit(ref int argc, string[] argv);
    [DllImport("glut32.dll")] internal static extern void glutInitDisplayMode(uint mode);
    [DllImport("glut32.dll")] internal static extern void glutInitWindowSize(int width, int height);
    [DllImport("glut32.dll")] internal static extern int glutCreateWindow(string title);
    [DllImport("glut32.dll")] internal static extern void glutDisplayFunc(DisplayCallback callback);
    [DllImport("glut32.dll")] internal static extern void glutKeyboardFunc(KeyboardCallback callback);
    [DllImport("glut32.dll")] internal static extern void glutReshapeFunc(ReshapeCallback callback);
    [DllImport("glut32.dll")] internal static extern void glutMainLoop();
}
