/*
 * Makes the progress bar glide to each new AnimatedProgress value over 800 ms with a sine
 * ease-out, instead of jumping.
 */
using Xamarin.Forms;

namespace CommandControl.Control
{
    /// <summary>
    /// A progress bar that moves to AnimatedProgress when it is set.
    /// </summary>
    public class AnimatedProgressBar : ProgressBar
    {
        /// <summary>
        /// Only newValue is used; ProgressTo starts from the bar's current Progress, whatever the
        /// old bound value was.
        /// </summary>
        public static readonly BindableProperty AnimatedProgressProperty = BindableProperty.Create(nameof(AnimatedProgress), typeof(double), typeof(AnimatedProgressBar), 0.0,
            propertyChanged: (bindable, oldValue, newValue) => ((AnimatedProgressBar)bindable).ProgressTo((double)newValue, 800, Easing.SinOut));

        public double AnimatedProgress
        {
            get { return (double)GetValue(AnimatedProgressProperty); }
            set { SetValue(AnimatedProgressProperty, value); }
        }
    }
}
