// Stands in for the HandyControl package, which is not served here: a plain holder of the two values.
using System.Windows.Media;

namespace HandyControl.Themes
{
    public enum ApplicationTheme
    {
        Light,
        Dark
    }

    public class ThemeManager
    {
        public static ThemeManager Current { get; } = new ThemeManager();

        public Brush AccentColor { get; set; }

        public ApplicationTheme ApplicationTheme { get; set; }
    }
}
