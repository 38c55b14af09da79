using System.Windows.Input;

namespace VelviLin
{
    /// <summary>
    /// The program's routed commands.
    /// </summary>
    public static class Command
    {
        public static readonly RoutedCommand About = new RoutedCommand("About", typeof(Command));
    }
}
