/*
 * Navigation that MainPage offers to the view models: a menu section by its id, or a page that
 * needs the data the caller hands in.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using NorriRo.Models;

namespace NorriRo.Interfaces
{
    public interface INavigationService
    {
        Task NavigateFromMenu(int id);
        Task NavigateToInicio();
        Task NavigateToDirectorio();
        Task NavigateToFacilidades();
        Task NavigateToNoticias();
        Task NavigateToCubiertas();
        Task NavigateToContactenos();
        Task NavigateToProfile(User currentUser);
        Task NavigateToProveedoresFavoritos();
        Task NavigateToOpciones(InformixMemberDetail CurrentMemberDetail);
        Task NavigateToRecuperarCuenta();
        Task NavigateToRegistro();
        Task NavigateToUtilizationDetails(ObservableCollection<UtilizationDetails> utilizationDetails);
        Task NavigateToPreAuthDetails(InformixPreAuth preAuth);
        Task NavigateToSubmitPreAuth(ObservableCollection<InformixMemberDetail> currentMemberDetail);
        Task NavigateBackFromSubmitPreAuth();
    }
}
