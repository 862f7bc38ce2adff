// Stand-in for PascalABC.NET's system unit (PABCSystem.PABCSystem), which no registry serves:
// only the three members that src/Draw.cs calls, behind one shared System.Random.
namespace PABCSystem
{
    public static class PABCSystem
    {
        private static readonly System.Random random = new System.Random();
        public static int Random(int n)
        {
            return random.Next(n);
        }
        public static int Random(int a, int b)
        {
            return random.Next(a, b + 1);
        }
        public static string au(string s, int n)
        {
            return s + n;
        }
    }
}
