// Stand-in for the Windows Phone runtime: controls, input, media, animation and the UI thread's timer.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class TextChangedEventArgs : RoutedEventArgs { }

    public class Control : FrameworkElement
    {
        public event EventHandler<RoutedEventArgs> LostFocus;

        /// <summary>
        /// This stub always takes the focus and returns true, even for a collapsed control or one
        /// that is not on screen. Silverlight's Focus returns false when the control cannot take
        /// the focus.
        /// </summary>
        public bool Focus()
        {
            var previous = FocusManager.FocusedElement;
            FocusManager.FocusedElement = this;
            if (previous != this)
                previous?.LostFocus?.Invoke(previous, new RoutedEventArgs());
            return true;
        }
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class Button : ContentControl
    {
        public event EventHandler<RoutedEventArgs> Click;

        /// <summary>Host: the button is pressed.</summary>
        public void RaiseClick() => Click?.Invoke(this, new RoutedEventArgs());
    }

    public class TextBox : Control
    {
        string text = "";
        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text
        {
            get => text;
            set
            {
                if (text == value)
                    return;
                text = value;
                TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
        public double FontSize { get; set; }
        public Brush Foreground { get; set; }
    }

    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new();
    }

    public class StackPanel : Panel { }
    public class Image : FrameworkElement { }
}

namespace System.Windows.Input
{
    public enum Key { None, Enter, Space, Unknown }
    public class GestureEventArgs : RoutedEventArgs { }

    public class KeyEventArgs : RoutedEventArgs
    {
        public Key Key { get; init; }
    }

    public static class FocusManager
    {
        internal static Controls.Control FocusedElement;
        public static object GetFocusedElement() => FocusedElement;
    }
}

namespace System.Windows.Media
{
    public class Brush { }
    public class Transform { }

    public record struct Color(byte A, byte R, byte G, byte B)
    {
        public static Color FromArgb(byte a, byte r, byte g, byte b) => new(a, r, g, b);
    }

    public static class Colors
    {
        public static Color Green => Color.FromArgb(255, 0, 128, 0);
        public static Color Red => Color.FromArgb(255, 255, 0, 0);
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush() { }
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public class CompositeTransform : Transform
    {
        public double TranslateY { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    public class Timeline
    {
        public TimeSpan Duration { get; set; }
    }

    public class DoubleAnimation : Timeline
    {
        public double? From { get; set; }
        public double? To { get; set; }
    }

    public class EasingDoubleKeyFrame
    {
        public TimeSpan KeyTime { get; set; }
        public double Value { get; set; }
    }

    public class DoubleAnimationUsingKeyFrames : Timeline
    {
        public List<EasingDoubleKeyFrame> KeyFrames { get; } = new();
    }

    /// <summary>Nothing is drawn, so Begin animates nothing.</summary>
    public class Storyboard : Timeline
    {
        public List<Timeline> Children { get; } = new();
        public static void SetTarget(Timeline timeline, UIElement target) { }
        public static void SetTargetProperty(Timeline timeline, PropertyPath path) { }
        public void Begin() { }
    }
}

namespace System.Windows.Threading
{
    /// <summary>
    /// This stub has no Interval. Every started timer ticks on each Pump, whereas Silverlight
    /// raises Tick only once the timer's Interval has passed.
    /// </summary>
    public class DispatcherTimer
    {
        static readonly List<DispatcherTimer> running = new();
        public event EventHandler Tick;

        public void Start()
        {
            if (!running.Contains(this))
                running.Add(this);
        }

        public void Stop() => running.Remove(this);

        /// <summary>Host: one turn of the UI thread, which raises Tick on every running timer.</summary>
        public static void Pump()
        {
            foreach (var timer in running.ToList())
                timer.Tick?.Invoke(timer, EventArgs.Empty);
        }
    }
}

namespace System.Net
{
    public static class HttpUtility
    {
        public static string HtmlDecode(string html) => WebUtility.HtmlDecode(html);
    }
}
