/*
 * Runs the program by building one Draw and calling its Prepare.
 */
namespace DrawUnit
{
    public static class Program
    {
        public static void Main()
        {
            new Draw().Prepare();
        }
    }
}
