/*
 * Backs the virtual card tab: it holds the member detail, the group flags and the card view model,
 * and handles two actions. ShareVirtualCard renders the card view to an image, wraps it in a
 * one-page PDF saved under a VirtualCard folder in MyDocuments, and opens the system share sheet.
 * OpenFirstRespondersLink opens a fixed form page after checking that the device can open it. Both
 * actions log errors and show an alert instead of throwing.
 */
using System;
using System.IO;
using System.Windows.Input;
using Telerik.Windows.Documents.Fixed.FormatProviders.Pdf;
using Telerik.Windows.Documents.Fixed.Model;
using Telerik.Windows.Documents.Fixed.Model.Editing;
using Xamarin.Essentials;
using Xamarin.Forms;
using NorriRo.Interfaces;
using NorriRo.Models;
using NorriRo.Models.Helpers;
using NorriRo.Views;

namespace NorriRo.ViewModels
{
    public class TarjetaProfileViewModel: BaseViewModel
    {
        #region Attributes
        private TarjetaVirtualViewModel _tarjetaViewModel;
        public TarjetaVirtualViewModel TarjetaViewModel { get => _tarjetaViewModel; set => SetProperty(ref _tarjetaViewModel, value); }

        private InformixMemberDetail _currentPrimaryDetail;
        public InformixMemberDetail CurrentPrimaryDetail { get => _currentPrimaryDetail; set => SetProperty(ref _currentPrimaryDetail, value); }

        private bool _isQUAMEMEXGroup;
        public bool IsQUAMEMEXGroup { get => _isQUAMEMEXGroup; set => SetProperty(ref _isQUAMEMEXGroup, value); }

        private bool _isRegularGroup;
        public bool IsRegularGroup { get => _isRegularGroup; set => SetProperty(ref _isRegularGroup, value); }

        public ICommand ShareVirtualCardCommand => new Command(ShareVirtualCard);

        public ICommand OpenFirstResponders => new Command(OpenFirstRespondersLink);
        
        #endregion

        #region Constructors
        public TarjetaProfileViewModel(INavigationService navigationService, IDisplayAlertService displayAlertService) : base(navigationService, displayAlertService){}
        #endregion

        #region Methods
        /// <summary>
        /// The view passes in the card view it displays; its type has to match the member's group,
        /// QUAMEMEXTarjetaVirtualView for groups 2568 and 2569, or TarjetaVirtualView otherwise.
        /// </summary>
        public async void ShareVirtualCard(object uiElement)
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("ShareVirtualCard");
                // Trim lets a group code with padding still match the two group codes.
                var group = CurrentPrimaryDetail.group.Trim();
                byte[] rendition = null;
                ContentView view = null;
                if (group == "2568" || group == "2569")
                {
                    // If uiElement is not this view type, the as cast gives null, and view.Width
                    // throws at the latest, which the catch reports.
                    var tarjeta = uiElement as QUAMEMEXTarjetaVirtualView;
                    rendition = DependencyService.Get<IContentViewService>().ConvertContentView(tarjeta);
                    view = tarjeta;
                }
                else
                {
                    var tarjeta = uiElement as TarjetaVirtualView;
                    rendition = DependencyService.Get<IContentViewService>().ConvertContentView(tarjeta);
                    view = tarjeta;
                }
                RadFixedDocument document = new RadFixedDocument();
                RadFixedPage documentPage = new RadFixedPage();
                // The page is sized to the view's Width and Height, and the image is drawn at the
                // same size, so it fills the page.
                documentPage.Size = new Telerik.Documents.Primitives.Size(view.Width, view.Height);
                FixedContentEditor editor = new FixedContentEditor(documentPage);
                var imageStream = new MemoryStream(rendition);
                editor.DrawImage(imageStream, new Telerik.Documents.Primitives.Size(view.Width, view.Height));
                document.Pages.Add(documentPage);
                PdfFormatProvider provider = new PdfFormatProvider();
                // A millisecond timestamp plus a new GUID makes each export a new file, so
                // repeated shares never open an existing file.
                string filePath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/" + "VirtualCard" + "/" + "VirtualCard" + DateTime.Now.ToString("yyyyMMddhhmmssfff") + Guid.NewGuid() + ".pdf";
                // CreateDirectory does nothing if the folder exists, and it has to run before
                // OpenWrite, which cannot create missing folders.
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/" + "VirtualCard");
                // The using block closes the stream before sharing, so the shared PDF is fully
                // written.
                using (Stream output = File.OpenWrite(filePath))
                {
                    provider.Export(document, output);
                }
                await Share.RequestAsync(new ShareFileRequest
                {
                    Title = "Tarjeta Virtual",
                    File = new ShareFile(filePath)
                });
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("ShareVirtualCard", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally { IsBusy = false; }
        }

        public async void OpenFirstRespondersLink()
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("OpenFirstRespondersLink");
                var firstRespondersLink = "https://forms.office.com/Pages/ResponsePage.aspx?id=WkvFYcVjXUSpnfmHgAot3lM5x4g9XgtEpX9oaDC58MxUNVozOEY0Vlg0QlZYMTZRSUE1MEpMQUJFWS4u";
                // Checks first that a handler exists for the link, so a device without one gets a
                // specific message instead of an exception.
                bool canProceed = await Launcher.CanOpenAsync(firstRespondersLink);
                if (!canProceed)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Ocurrió un error abriendo la página!", "OK");
                    return;
                }
                await Launcher.OpenAsync(firstRespondersLink);

            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("OpenFirstRespondersLink", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally { IsBusy = false; }
        }
        #endregion
    }
}
