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
        if (font == 6 && Environment.OSVersion.Platform == PlatformID.Unix)
            address = dlsym(dlopen("libglut.so.3.12", 1), "glutBitmapHelvetica10");
        glutBitmapCharacterNative(address, character);
    }
}
