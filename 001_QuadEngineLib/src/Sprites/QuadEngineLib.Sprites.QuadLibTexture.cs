/*
 * Wraps an engine texture as a scene object, either handed in directly or loaded from a file
 * through Quad's device with no frame size.
 */
using QuadEngine;

namespace QuadEngineLib.Sprites
{
    public class QuadLibTexture : QuadEngineLib.Objects.QuadLibObject
    {
        public IQuadTexture Texture { get; protected set; }
        public QuadLibTexture(IQuadTexture tex)
        {
            Texture = tex;
        }
        public QuadLibTexture(string filename)
        {
            Texture = MakeTexture(filename);
        }
        public static IQuadTexture MakeTexture(string filename)
        {
            IQuadTexture tex;
            // Reading Quad.Device runs Quad's static constructor, so the device already exists at
            // this point.
            Quad.Device.CreateAndLoadTexture(0, filename, out tex, 0, 0);
            return tex;
        }
    }
}
