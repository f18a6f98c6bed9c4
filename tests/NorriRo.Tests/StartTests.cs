/*
 * Starts the app via AppHost and checks the rendered home screen and menu, then that each menu id
 * passed to NavigateFromMenu puts the matching page type on top of the detail stack.
 */
using System.Threading.Tasks;
using NorriRo.Host;
using NorriRo.Views;
using Xamarin.Forms;
using Xunit;

namespace NorriRo.Tests
{
    /// <summary>
    /// xUnit runs tests that share the "app" collection one at a time rather than in parallel.
    /// </summary>
    [Collection("app")]
    public class StartTests
    {
        [Fact]
        public void App_starts_on_the_home_page_with_the_menu_beside_it()
        {
            var screen = new Screen(AppHost.Start());
            Assert.Contains("'Acceder'", screen.Show());
            screen.MenuShown = true;
            var menu = screen.Show();
            Assert.Contains("Directorio", menu);
            Assert.Contains("Noticias", menu);
        }

        [Theory]
        [InlineData(0, typeof(ProfilePage))]
        [InlineData(1, typeof(InicioPage))]
        [InlineData(2, typeof(DirectorioPage))]
        [InlineData(3, typeof(FacilidadesPage))]
        [InlineData(4, typeof(CubiertasPage))]
        [InlineData(5, typeof(ContactoPage))]
        [InlineData(6, typeof(NoticiasPage))]
        [InlineData(7, typeof(ProvFavoritosPage))]
        [InlineData(9, typeof(RecuperarCuentaPage))]
        [InlineData(10, typeof(RegistroPage))]
        public async Task Each_menu_section_opens_its_page(int id, System.Type page)
        {
            var main = (MainPage)AppHost.Start().MainPage;
            await main.NavigateFromMenu(id);
            // The cast throws if Detail is not a NavigationPage, which fails the test before the
            // type check runs.
            Assert.IsType(page, ((NavigationPage)main.Detail).CurrentPage);
        }
    }
}
