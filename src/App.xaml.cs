using System.Windows;

namespace Terminal
{
    public partial class App : Application
    {
    }
}
