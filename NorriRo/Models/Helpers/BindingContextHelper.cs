/*
 * Holds the binding context of the page on screen, for views whose bindings can't reach the
 * page's own context (the slides of a slide view).
 */
using MvvmHelpers;

namespace NorriRo.Models.Helpers
{
    public class BindingContextHelper : ObservableObject
    {
        public static BindingContextHelper Current { get; } = new BindingContextHelper();

        private object _bindingContext;
        public object BindingContext
        {
            get => _bindingContext;
            set => SetProperty(ref _bindingContext, value);
        }
    }
}
