/*
 * Downloads a coverage certificate or utilization report as a PDF for a chosen member, then either
 * shares it or opens it. DownloadCertificate runs the checks in a fixed order, and the first
 * failure shows an alert and stops. The checks are member, certificate, then the rules for codes
 * 3, 8 and 9. Only after that does it call the proxy, decode the base64 reply, check storage
 * permission, save through IDownloadFileService and hand the path to Share or Launcher.
 * CurrentMemberDetail must be filled before a download is started, because the member rules are
 * computed from it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using NorriRo.Interfaces;
using NorriRo.Models;
using NorriRo.Models.Helpers;
using Xamarin.Essentials;
using System;
using System.Threading.Tasks;

namespace NorriRo.ViewModels
{
    public class CertificacionesViewModel : BaseViewModel
    {
        #region Internal Properties

        /// <summary>
        /// Maps the certificate codes sent to the service to the names shown for selection. The
        /// same name is also the start of the saved PDF's file name. Codes 3, 8 and 9 have extra
        /// rules in DownloadCertificate.
        /// </summary>
        Dictionary<int, string> _certificates = new Dictionary<int, string> { { 1, "Cubierta Provisional" }, { 2, "Estudiante" }, { 3, "Maternidad" }, { 4, "Visión" }, { 8, "Cubierta Especial" }, { 9, "Reporte Utilización" } };
        KeyValuePair<int, string> _selectedCertificate;
        InformixMemberDetail _selectedMember;
        List<InformixMemberDetail> _currentMemberDetail;

        #endregion

        #region Public Properties

        /// <summary>
        /// Builds a new list from the dictionary on every read. The Contains check in
        /// DownloadCertificate works because KeyValuePair compares key and value, not references.
        /// </summary>
        public List<KeyValuePair<int, string>> Certificates
        {
            get
            {
                return _certificates.ToList();
            }
        }

        public KeyValuePair<int, string> SelectedCertificate
        {
            get
            {
                return _selectedCertificate;
            }
            set
            {
                SetProperty(ref _selectedCertificate, value, nameof(SelectedCertificate));
            }
        }

        public InformixMemberDetail SelectedMember
        {
            get
            {
                return _selectedMember;
            }
            set
            {
                SetProperty(ref _selectedMember, value, nameof(SelectedMember));
            }
        }

        public List<InformixMemberDetail> CurrentMemberDetail
        {
            get
            {
                return _currentMemberDetail;
            }
            set
            {
                SetProperty(ref _currentMemberDetail, value, nameof(CurrentMemberDetail));
            }
        }

        /// <summary>
        /// The expression body creates a new Command on every read. Its parameter is converted to
        /// bool to choose between sharing and opening.
        /// </summary>
        public ICommand DownloadCertificateCommand => new Command(async (x) => await DownloadCertificate(x));

        #endregion

        public CertificacionesViewModel(INavigationService navigationService, IDisplayAlertService displayAlert) : base(navigationService, displayAlert)
        {
            // Starts with the pair (0, "") that is not in Certificates, so the certificate check
            // rejects a download until the user picks one.
            SelectedCertificate = new KeyValuePair<int, string>(0, "");
        }

        public async Task DownloadCertificate(object param)
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("DownloadCertificate");
                // Convert.ToBoolean turns null into false and parses "True"/"False" strings. True
                // shares the file; false opens it.
                bool isEmail = Convert.ToBoolean(param);
                IsBusy = true;

                // Substring(9) takes everything from index nine, so an eleven-character id like
                // "ABCDEFGHI01" gives "01" and counts as the principal. Dependents with codtipo
                // "D" under 21 are also allowed. This runs before the SelectedMember check, so a
                // null CurrentMemberDetail or an id shorter than nine characters throws into the
                // catch.
                List<string> validateMember = CurrentMemberDetail.Where(x => x.memberid.Substring(9) == "01" || (x.memberid.Substring(9) != "01" && x.codtipo == "D" && x.age < 21)).Select(y => y.memberid).ToList();
                if (SelectedMember == null)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Favor seleccionar suscriptor.", "Ok");
                    IsBusy = false;
                    return;
                }
                if (!Certificates.Contains(SelectedCertificate))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Favor seleccionar certificado.", "Ok");
                    IsBusy = false;
                    return;
                }
                // Only gender "F" passes; any other value, null included, is rejected for
                // maternity.
                if (SelectedCertificate.Key == 3 && SelectedMember.gender != "F")
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "No se permite descargar un certificado de maternidad para un suscriptor masculino.", "Ok");
                    IsBusy = false;
                    return;
                }
                if (SelectedCertificate.Key == 8 && SelectedMember.memberid.Substring(9) != "01")
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "La cubierta especial solamente se puede descargar para el suscriptor principal.", "Ok");
                    IsBusy = false;
                    return;
                }
                if (SelectedCertificate.Key == 9 && !validateMember.Contains(SelectedMember.memberid))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "El reporte de utilización solamente se puede descargar para el suscriptor principal y/o sus dependientes directos.", "Ok");
                    IsBusy = false;
                    return;
                }

                // Fields are joined with "<&&>", including a trailing separator. The utilization
                // report (key 9) instead sends the member id alone to a different operation.
                string parameters = $"{SelectedMember.memberid}<&&>{Globals.Current.Username}<&&>5<&&>{SelectedCertificate.Key}<&&>V<&&>";
                object response = null;

                if (SelectedCertificate.Key != 9)
                {
                    response = await Task.Run(() => Tools.consumeProxyObject("CertificateByte", parameters));
                }
                else
                {
                    response = await Task.Run(() => Tools.consumeProxyObject("RepUtil", SelectedMember.memberid));
                }

                if (response == null)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Ocurrió un error descargando la certificación.", "Ok");
                    IsBusy = false;
                    return;
                }

                // The reply is expected to be base64 PDF bytes; text that is not base64 throws a
                // FormatException, which the catch handles.
                byte[] data = Convert.FromBase64String(response.ToString());
                // The millisecond timestamp gives repeated downloads different names, e.g.
                // "Visión" followed by 17 digits and ".pdf".
                string fileName = $"{SelectedCertificate.Value}{DateTime.Now.ToString("yyyyMMddHHmmssfff")}.pdf";

                PermissionStatus permission = await PermissionHelper.CheckPermission<Permissions.StorageWrite>();
                // Only Denied and Disabled stop here; every other status goes on to the save.
                if (permission == PermissionStatus.Denied || permission == PermissionStatus.Disabled)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Permisos", "La aplicación necesita permisos para poder descargar el archivo.", "Ok");
                    IsBusy = false;
                    return;
                }

                string localPath = DependencyService.Get<IDownloadFileService>().DownloadFile(fileName, data);

                // A null path means the platform save did not produce a file, so the same error is
                // shown as for an empty reply.
                if (localPath == null)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Ocurrió un error descargando la certificación.", "Ok");
                    IsBusy = false;
                    return;
                }

                if (isEmail)
                {
                    ShareFileRequest request = new ShareFileRequest
                    {
                        Title = fileName,
                        File = new ShareFile(localPath)
                    };
                    await Share.RequestAsync(request);
                }
                else
                {
                    await Launcher.OpenAsync(new OpenFileRequest(fileName, new ReadOnlyFile(localPath)));
                }

                IsBusy = false;
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("DownloadCertificate", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                // Clears IsBusy on every exit, including the early returns and exceptions.
                IsBusy = false;
            }
        }
    }
}
