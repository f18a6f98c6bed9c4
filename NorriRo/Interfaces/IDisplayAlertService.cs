/*
 * Alerts that MainPage shows for the view models.
 */
using System.Threading.Tasks;

namespace NorriRo.Interfaces
{
    public interface IDisplayAlertService
    {
        Task DisplayAlertBRARENEX(string title, string message, string cancel);
        Task<bool> DisplayAlertBRARENEX(string title, string message, string accept, string cancel);
        Task DisplayErrorAlertBRARENEX();
    }
}
