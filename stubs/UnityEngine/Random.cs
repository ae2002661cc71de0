// Stand-in for the Unity engine's Random (no Unity here): ranges drawn from one shared generator.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        // max is exclusive; an empty range gives min.
        public static int Range(int min, int max)
        {
            if (max <= min)
                return min;
            return generator.Next(min, max);
        }

        // A value between min and max.
        public static float Range(float min, float max)
        {
            return min + (float)generator.NextDouble() * (max - min);
        }
    }
}
