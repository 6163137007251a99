// Stand-ins, off Windows, for the few WinUI members and the Windows notification centre that src/ calls.
using Microsoft.Toolkit.Uwp.Notifications;

namespace Microsoft.UI.Xaml
{
    public class DispatcherTimer
    {
        public TimeSpan Interval { get; set; }
        public event EventHandler<object> Tick;

        /// <summary>
        /// Unlike WinUI, which raises Tick on the UI thread, this stub raises it on a thread-pool
        /// thread.
        /// </summary>
        public void Start() => Task.Run(async () =>
        {
            while (true)
            {
                await Task.Delay(Interval);
                Tick?.Invoke(this, null);
            }
        });
    }
}

namespace Microsoft.UI.Xaml.Media
{
    public class SolidColorBrush(Windows.UI.Color color)
    {
        public Windows.UI.Color Color { get; set; } = color;
    }
}

namespace Microsoft.UI
{
    public static class Colors
    {
        public static Windows.UI.Color Red => new() { A = 255, R = 255 };
        public static Windows.UI.Color Green => new() { A = 255, G = 128 };
    }
}

namespace Windows.UI
{
    public struct Color
    {
        public byte A, R, G, B;

        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }
}

namespace DataHunter
{
    public static class ToastStandIn
    {
        public static void Show(this ToastContentBuilder builder) => Console.WriteLine("Toast: " + string.Join(" | ",
            builder.Content.Visual.BindingGeneric.Children.OfType<AdaptiveText>().Select(t => (string)t.Text)));
    }
}
