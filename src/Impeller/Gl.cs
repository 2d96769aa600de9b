/*
 * Binds the OpenGL entry points the game calls. The 1.1 functions are linked by name from one
 * library. The three framebuffer-object functions are not linked that way, so Load must run after
 * a GL context is current, and IsLoaded tells whether they can be called. All are plain P/Invoke
 * calls with no checks of their own; GetError reports failures afterwards.
 */
using System.Runtime.InteropServices;

namespace Impeller
{
    /// <summary>
    /// OpenGL 1.1 from libGL, and the framebuffer-object functions that Load fetches through SDL.
    /// </summary>
    internal static unsafe class Gl
    {
        /// <summary>
        /// Shared by every DllImport below, so all 1.1 calls load from the same library.
        /// </summary>
        private const string Lib = "libGL.so.1";
        public const int Texture2D = 0x0DE1;
        public const int Quads = 0x0007;
        /// <summary>
        /// Target for BindFramebuffer; binding 0 to it sends drawing back to the window.
        /// </summary>
        public const int Framebuffer = 0x8D40;

        /// <summary>
        /// Stays false until Load has run and found all three pointers.
        /// </summary>
        public static bool IsLoaded;
        /// <summary>
        /// Unmanaged function pointers that are null until Load, and still null after it for any
        /// function the context lacks.
        /// </summary>
        public static delegate* unmanaged<int, uint*, void> GenFramebuffers;
        public static delegate* unmanaged<int, uint, void> BindFramebuffer;
        public static delegate* unmanaged<int, int, int, uint, int, void> FramebufferTexture2D;

        /// <summary>
        /// Fetches the framebuffer-object functions from the current context; IsLoaded tells whether all
        /// came.
        /// </summary>
        public static void Load()
        {
            GenFramebuffers = (delegate* unmanaged<int, uint*, void>)Sdl.GL_GetProcAddress("glGenFramebuffers");
            BindFramebuffer = (delegate* unmanaged<int, uint, void>)Sdl.GL_GetProcAddress("glBindFramebuffer");
            FramebufferTexture2D = (delegate* unmanaged<int, int, int, uint, int, void>)Sdl.GL_GetProcAddress("glFramebufferTexture2D");
            // One missing function is enough to make this false; the others keep the pointers they
            // got.
            IsLoaded = GenFramebuffers != null && BindFramebuffer != null && FramebufferTexture2D != null;
        }

        /// <summary>
        /// Returns and clears one recorded error, with 0 meaning none; ErrorText turns a code into
        /// text.
        /// </summary>
        [DllImport(Lib, EntryPoint = "glGetError")]
        public static extern int GetError();

        [DllImport(Lib, EntryPoint = "glViewport")]
        public static extern void Viewport(int x, int y, int width, int height);

        /// <summary>
        /// values must have room for every integer the query returns, such as four for the
        /// viewport.
        /// </summary>
        [DllImport(Lib, EntryPoint = "glGetIntegerv")]
        public static extern void GetIntegerv(int name, int[] values);

        [DllImport(Lib, EntryPoint = "glClearColor")]
        public static extern void ClearColor(float r, float g, float b, float a);

        [DllImport(Lib, EntryPoint = "glClear")]
        public static extern void Clear(int mask);

        [DllImport(Lib, EntryPoint = "glFlush")]
        public static extern void Flush();

        [DllImport(Lib, EntryPoint = "glEnable")]
        public static extern void Enable(int capability);

        [DllImport(Lib, EntryPoint = "glDisable")]
        public static extern void Disable(int capability);

        [DllImport(Lib, EntryPoint = "glBlendFunc")]
        public static extern void BlendFunc(int source, int destination);

        [DllImport(Lib, EntryPoint = "glMatrixMode")]
        public static extern void MatrixMode(int mode);

        [DllImport(Lib, EntryPoint = "glLoadIdentity")]
        public static extern void LoadIdentity();

        [DllImport(Lib, EntryPoint = "glOrtho")]
        public static extern void Ortho(double left, double right, double bottom, double top, double near, double far);

        /// <summary>
        /// Each push needs a matching pop on the same matrix stack; RenderTarget pairs them across
        /// Bind and Unbind.
        /// </summary>
        [DllImport(Lib, EntryPoint = "glPushMatrix")]
        public static extern void PushMatrix();

        [DllImport(Lib, EntryPoint = "glPopMatrix")]
        public static extern void PopMatrix();

        [DllImport(Lib, EntryPoint = "glPushAttrib")]
        public static extern void PushAttrib(int mask);

        [DllImport(Lib, EntryPoint = "glPopAttrib")]
        public static extern void PopAttrib();

        /// <summary>
        /// The out parameter receives a single name, so count must be 1.
        /// </summary>
        [DllImport(Lib, EntryPoint = "glGenTextures")]
        public static extern void GenTextures(int count, out uint texture);

        [DllImport(Lib, EntryPoint = "glBindTexture")]
        public static extern void BindTexture(int target, uint texture);

        [DllImport(Lib, EntryPoint = "glTexParameteri")]
        public static extern void TexParameteri(int target, int name, int value);

        /// <summary>
        /// pixels is read as width by height texels in the given format and type.
        /// </summary>
        [DllImport(Lib, EntryPoint = "glTexImage2D")]
        public static extern void TexImage2D(int target, int level, int internalFormat, int width, int height, int border, int format, int type, byte[] pixels);

        /// <summary>
        /// pixels must hold the whole level, since GL writes it with no bounds check.
        /// </summary>
        [DllImport(Lib, EntryPoint = "glGetTexImage")]
        public static extern void GetTexImage(int target, int level, int format, int type, byte[] pixels);

        /// <summary>
        /// Copies from the current read buffer into the bound texture; the source y counts up from
        /// the bottom.
        /// </summary>
        [DllImport(Lib, EntryPoint = "glCopyTexSubImage2D")]
        public static extern void CopyTexSubImage2D(int target, int level, int xOffset, int yOffset, int x, int y, int width, int height);

        /// <summary>
        /// Begin and End bracket the Color4f, TexCoord2f and Vertex2f calls, and GL keeps the last
        /// colour and texture coordinate for each following vertex.
        /// </summary>
        [DllImport(Lib, EntryPoint = "glBegin")]
        public static extern void Begin(int mode);

        [DllImport(Lib, EntryPoint = "glEnd")]
        public static extern void End();

        [DllImport(Lib, EntryPoint = "glColor4f")]
        public static extern void Color4f(float r, float g, float b, float a);

        [DllImport(Lib, EntryPoint = "glTexCoord2f")]
        public static extern void TexCoord2f(float u, float v);

        [DllImport(Lib, EntryPoint = "glVertex2f")]
        public static extern void Vertex2f(float x, float y);
    }
}
