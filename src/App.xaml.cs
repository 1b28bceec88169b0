using System.Windows;

namespace UnionLoader
{
    public partial class App : Application
    {
    }
}
