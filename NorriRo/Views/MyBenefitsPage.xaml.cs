/*
 * Code-behind for a view whose web view, after each navigation, runs script in the loaded page to
 * hide its masthead and remove its footers.
 */
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorriRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyBenefitsPage : ContentView
    {
        public MyBenefitsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on every Navigated event, because each newly loaded page has a fresh document with
        /// its own header and footer.
        /// </summary>
        void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            (sender as WebView).Eval("jQuery('#masthead').hide();");
            (sender as WebView).Eval("const footer = document.getElementsByTagName('footer'); while (footer.length > 0) footer[0].remove();");
        }
    }
}
