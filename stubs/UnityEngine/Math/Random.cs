// Stand-in for Unity's UnityEngine.Random (engine not available here): backed by a System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        // inclusive of 0 and 1, as Unity's
        public static float value { get { return generator.Next(0x1000001) / (float)0x1000000; } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        // max exclusive; with max < min the result lies in (max, min]
        public static int Range(int min, int max)
        {
            if (min < max) return generator.Next(min, max);
            if (min > max) return min - generator.Next(min - max);
            return min;
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 p;
                do p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                while (p.sqrMagnitude > 1f);
                return p;
            }
        }
    }
}
