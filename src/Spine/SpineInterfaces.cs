/*
 * Small Spine contracts for objects updated each step, constraints that expose an Order, objects
 * carrying a renderer object, and texture loading per atlas page.
 */
namespace Spine
{
    public interface IUpdatable
    {
        void Update();
    }

    public interface IConstraint : IUpdatable
    {
        int Order { get; }
    }

    public interface IHasRendererObject
    {
        object RendererObject { get; }
    }

    public interface TextureLoader
    {
        void Load(AtlasPage page, string path);
        void Unload(object texture);
    }
}
