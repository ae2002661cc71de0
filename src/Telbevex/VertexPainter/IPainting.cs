namespace Telbevex.VertexPainter
{
    // An object the vertex painter works on.
    public interface IPainting
    {
        ModifyInfo modifyInfo { get; }
    }
}
