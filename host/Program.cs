// The start: plays Unity's part for the game's scripts (scene, frame loop, input, screen).
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
