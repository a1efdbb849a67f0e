// Stand-in for the transit API server (filled by its issue).
namespace CaldarelApi
{
    public static class Program
    {
        public static void Main(string[] args)
        {
        }
    }
}
