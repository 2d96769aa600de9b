namespace Impeller
{
    /// <summary>
    /// A texture that drawing goes into between Bind and Unbind. While GameHost.IsWindowRecreating is set,
    /// no framebuffer object is used: drawing stays on the window and Unbind copies it into the texture.
    /// </summary>
    internal sealed unsafe class RenderTarget
    {
        private readonly Texture texture;
        private readonly Vector2i view;
        private readonly bool onWindow;
        private readonly uint framebuffer;

        public RenderTarget(Vector2i size, Vector2i view)
        {
            texture = new Texture(size);
            this.view = view;
            onWindow = GameHost.IsWindowRecreating;
            if (!onWindow)
            {
                uint id;
                Gl.GenFramebuffers(1, &id);
                framebuffer = id;
                Gl.BindFramebuffer(Gl.Framebuffer, framebuffer);
                // GL_COLOR_ATTACHMENT0.
                Gl.FramebufferTexture2D(Gl.Framebuffer, 0x8CE0, Gl.Texture2D, texture.Id, 0);
                Gl.BindFramebuffer(Gl.Framebuffer, 0);
            }
        }

        public Texture GetTexture() { return texture; }

        public void Bind()
        {
            // GL_VIEWPORT_BIT and GL_TRANSFORM_BIT, given back by Unbind.
            Gl.PushAttrib(0x0800 | 0x1000);
            if (!onWindow)
            {
                Gl.BindFramebuffer(Gl.Framebuffer, framebuffer);
                Gl.Viewport(0, 0, texture.Size.X, texture.Size.Y);
            }
            Gl.MatrixMode(0x1701);
            Gl.PushMatrix();
            Gl.LoadIdentity();
            Gl.Ortho(0.0, view.X, view.Y, 0.0, -1.0, 1.0);
            Gl.MatrixMode(0x1700);
        }

        public void Unbind()
        {
            if (onWindow)
            {
                // The window keeps its own viewport; what was drawn there is copied from it.
                int[] viewport = new int[4];
                Gl.GetIntegerv(0x0BA2, viewport);
                Gl.BindTexture(Gl.Texture2D, texture.Id);
                Gl.CopyTexSubImage2D(Gl.Texture2D, 0, 0, 0, viewport[0], viewport[1], texture.Size.X, texture.Size.Y);
            }
            else
            {
                Gl.BindFramebuffer(Gl.Framebuffer, 0);
            }
            Gl.MatrixMode(0x1701);
            Gl.PopMatrix();
            Gl.MatrixMode(0x1700);
            Gl.PopAttrib();
        }
    }
}
