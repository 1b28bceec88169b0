// Stands in for the HandyControl package, which is not served here: only what UnionLoader uses.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
[assembly: XmlnsDefinition("https://handyorg.github.io/handycontrol", "HandyControl.Controls")]

namespace HandyControl.Controls
{
    /// <summary>
    /// A window whose NonClientAreaContent is shown above its content (template in Themes/Generic.xaml).
    /// </summary>
    public class Window : System.Windows.Window
    {
        public static readonly DependencyProperty NonClientAreaContentProperty =
            DependencyProperty.Register(nameof(NonClientAreaContent), typeof(object), typeof(Window));

        static Window()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Window), new FrameworkPropertyMetadata(typeof(Window)));
        }

        public object NonClientAreaContent
        {
            get => GetValue(NonClientAreaContentProperty);
            set => SetValue(NonClientAreaContentProperty, value);
        }
    }

    /// <summary>
    /// A badge showing its Subject beside its Status (template in Themes/Generic.xaml).
    /// </summary>
    public class Shield : Control
    {
        public static readonly DependencyProperty SubjectProperty =
            DependencyProperty.Register(nameof(Subject), typeof(string), typeof(Shield));

        public static readonly DependencyProperty StatusProperty =
            DependencyProperty.Register(nameof(Status), typeof(string), typeof(Shield));

        static Shield()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Shield), new FrameworkPropertyMetadata(typeof(Shield)));
        }

        public string Subject
        {
            get => (string)GetValue(SubjectProperty);
            set => SetValue(SubjectProperty, value);
        }

        public string Status
        {
            get => (string)GetValue(StatusProperty);
            set => SetValue(StatusProperty, value);
        }
    }
}
