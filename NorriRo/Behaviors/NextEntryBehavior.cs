/*
 * When the user completes an entry, moves the focus to the next entry of the same layout; on the
 * last entry of a slide it sends "NextSlideAction" so that the page moves to the next slide.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace NorriRo.Behaviors
{
    public class NextEntryBehavior : Behavior<Entry>
    {
        public bool IsLastOfSlide { get; set; }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.Completed += OnCompleted;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.Completed -= OnCompleted;
            base.OnDetachingFrom(bindable);
        }

        void OnCompleted(object sender, EventArgs e)
        {
            var entry = (Entry)sender;
            if (IsLastOfSlide)
            {
                MessagingCenter.Send(this, "NextSlideAction");
                return;
            }
            if (entry.Parent is Layout<View> layout)
                layout.Children.SkipWhile(x => x != entry).Skip(1).OfType<Entry>().FirstOrDefault()?.Focus();
        }
    }
}
