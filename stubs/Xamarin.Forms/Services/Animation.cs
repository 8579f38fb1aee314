// Stands in for Xamarin.Forms.Animation, Easing and ViewExtensions: nothing is drawn over time, so an animation
// runs its callbacks once with their end values and is complete.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    /// <summary>How an animation's values move over time (no time passes here, so only the names matter).</summary>
    public class Easing
    {
        public static readonly Easing CubicIn = new Easing();
        public static readonly Easing CubicOut = new Easing();

        private Easing()
        {
        }
    }

    public class Animation
    {
        private readonly Action<double> callback;
        private readonly double end = 1;
        private readonly List<Animation> children = new List<Animation>();

        public Animation()
        {
        }

        public Animation(Action<double> callback, double start = 0, double end = 1, Easing easing = null)
        {
            this.callback = callback;
            this.end = end;
        }

        /// <summary>
        /// beginAt and finishAt are ignored in this stub; Xamarin.Forms runs the child only within
        /// that fraction of the parent's time.
        /// </summary>
        public void Add(double beginAt, double finishAt, Animation animation) => children.Add(animation);

        public void Commit(IAnimatable owner, string name, uint rate = 16, uint length = 250) => RunToEnd();

        private void RunToEnd()
        {
            callback?.Invoke(end);
            foreach (var child in children) child.RunToEnd();
        }
    }

    public static class ViewExtensions
    {
        /// <summary>Turns the view to rotation; true would mean the animation was cancelled.</summary>
        public static Task<bool> RotateTo(this VisualElement view, double rotation, uint length = 250, Easing easing = null)
        {
            view.Rotation = rotation;
            return Task.FromResult(false);
        }
    }
}
