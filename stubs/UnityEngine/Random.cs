// Stand-in for the Unity engine: Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random sRandom = new System.Random();

        public static int seed { set { sRandom = new System.Random(value); } }
        public static float value { get { return (float)sRandom.NextDouble(); } }

        // Unity's int Range excludes max (and gives min when max <= min); the float Range includes it.
        public static int Range(int min, int max) { return max <= min ? min : sRandom.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)sRandom.NextDouble() * (max - min); }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = sRandom.NextDouble() * 2.0 * System.Math.PI;
                float r = (float)System.Math.Sqrt(sRandom.NextDouble());
                return new Vector2(r * (float)System.Math.Cos(angle), r * (float)System.Math.Sin(angle));
            }
        }
    }
}
