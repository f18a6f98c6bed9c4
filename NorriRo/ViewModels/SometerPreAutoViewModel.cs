/*
 * Drives the pre-authorization form. InitializeData loads hospitals and clinics into a master
 * office list. The pickers narrow that list by request type and reveal a free-text facility field
 * for the "OTH" entry. Photos arrive from the camera or the gallery into PreAuthImages, sharing a
 * ten-photo cap checked against the hand-kept PreAuthImagesCount. SubmitPreAuth checks the inputs
 * in a fixed order, fills NewPreAuth, renders every photo as a PDF page and sends the request JSON
 * plus the Base64 PDF through the InsertPA proxy call. InitializeData must run before the type
 * picker handler or submit, since both rely on the office list and NewPreAuth it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using System.Windows.Input;
using NorriRo.Interfaces;
using NorriRo.Models;
using NorriRo.Models.Helpers;
using NorriRo.Resources;
using NorriRo.Extensions;
using NorriRo.Pages;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Xamarin.Essentials;
using static NorriRo.Models.Helpers.PermissionHelper;
using Newtonsoft.Json;
using System.IO;
using Telerik.Windows.Documents.Fixed.Model;
using Telerik.Documents.Primitives;
using Telerik.Windows.Documents.Fixed.FormatProviders.Pdf;
using System.Runtime.InteropServices;
using Telerik.Windows.Documents.Fixed.Model.Editing;
using MediaPicker = NorriRo.Models.Helpers.MediaPicker;
using System.Globalization;
using System.Text.RegularExpressions;

namespace NorriRo.ViewModels
{
    public class SometerPreAutoViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// Cap on order photos. It is checked before each camera shot, after each shot, against a
        /// whole gallery selection, and again at submit.
        /// </summary>
        private const int MAXPHOTO = 10;

        /// <summary>
        /// Request types offered in the picker. Key 2 is the one PreAuthTypeIndexChanged treats as
        /// surgery, and the chosen key is cast to PreAuthorizationType at submit.
        /// </summary>
        public static Dictionary<int, string> _preAuthType { get; } = new Dictionary<int, string>
        {
            { (int)PreAuthorizationType.EstudiosEspecializados,"Estudios Especializados"},
            { (int)PreAuthorizationType.Cirugia,"Cirugía"}
        };

        /// <summary>
        /// Builds a fresh list from the static dictionary on every read, in the dictionary's
        /// enumeration order.
        /// </summary>
        public List<KeyValuePair<int, string>> PreAuthType => _preAuthType.ToList();

        /// <summary>
        /// Stays at its default (key 0, null text) until the user picks a type. SubmitPreAuth
        /// compares against that default to detect that no choice was made.
        /// </summary>
        private KeyValuePair<int, string> _selectedPreAuthType;
        public KeyValuePair<int, string> SelectedPreAuthType
        {
            get { return _selectedPreAuthType; }
            set => SetProperty(ref _selectedPreAuthType, value);
        }

        /// <summary>
        /// Members passed in by InitializeData. The first entry is sent as the primary member at
        /// submit, so the list must not be empty by then.
        /// </summary>
        private ObservableCollection<InformixMemberDetail> _currentMemberDetail;
        public ObservableCollection<InformixMemberDetail> CurrentMemberDetail
        {
            get { return _currentMemberDetail; }
            set => SetProperty(ref _currentMemberDetail, value);
        }

        /// <summary>
        /// Patient chosen for the request. It is sent as the secondary member and is required at
        /// submit.
        /// </summary>
        private InformixMemberDetail _selectedMember;
        public InformixMemberDetail SelectedMember
        {
            get => _selectedMember;
            set => SetProperty(ref _selectedMember, value);
        }

        /// <summary>
        /// _locations is the full office list, including the added "OTH" entry, and its isvisible
        /// flags are toggled by request type. _bindedLocations is the filtered copy the picker
        /// binds to through Locations.
        /// </summary>
        private ObservableCollection<Office> _locations;
        private ObservableCollection<Office> _bindedLocations;
        public ObservableCollection<Office> Locations
        {
            get => _bindedLocations;
            set => SetProperty(ref _bindedLocations, value);
        }

        private Office _selectedLocation;
        public Office SelectedLocation
        {
            get => _selectedLocation;
            set => SetProperty(ref _selectedLocation, value);
        }

        /// <summary>
        /// True only while the "OTH" facility is selected, so the user can type Pre_OfficeOther.
        /// </summary>
        private bool _isVisibleOtherFacility;
        public bool IsVisibleOtherFacility
        {
            get => _isVisibleOtherFacility;
            set => SetProperty(ref _isVisibleOtherFacility, value);
        }

        /// <summary>
        /// Created in InitializeData. Bound form fields write phone, fax and other-facility text
        /// into it, and SubmitPreAuth fills in the rest before sending.
        /// </summary>
        private PreAuthorizationsInsert _newPreAuth;
        public PreAuthorizationsInsert NewPreAuth
        {
            get => _newPreAuth;
            set => SetProperty(ref _newPreAuth, value);
        }

        private ObservableCollection<Picture> _preAuthImages = new ObservableCollection<Picture>();
        public ObservableCollection<Picture> PreAuthImages
        {
            get => _preAuthImages;
            set => SetProperty(ref _preAuthImages, value);
        }

        /// <summary>
        /// Tracked separately from PreAuthImages.Count. It goes up on each added photo and down on
        /// each confirmed delete, and it is the value both add paths compare with MAXPHOTO.
        /// </summary>
        private int _preAuthImagesCount;
        public int PreAuthImagesCount
        {
            get => _preAuthImagesCount;
            set => SetProperty(ref _preAuthImagesCount, value);
        }

        private byte[] _firstPreAuthPhoto;
        public byte[] FirstPreAuthPhoto
        {
            get { return _firstPreAuthPhoto; }
            set => SetProperty(ref _firstPreAuthPhoto, value);
        }

        private byte[] _secondPreAuthPhoto;
        public byte[] SecondPreAuthPhoto
        {
            get { return _secondPreAuthPhoto; }
            set => SetProperty(ref _secondPreAuthPhoto, value);
        }

        private byte[] _thirdPreAuthPhoto;
        public byte[] ThirdPreAuthPhoto
        {
            get { return _thirdPreAuthPhoto; }
            set => SetProperty(ref _thirdPreAuthPhoto, value);
        }

        /// <summary>
        /// Fraction from 0 to 1 set by SlidedToIndex; ProgressLabel shows it as a percentage.
        /// </summary>
        private float _progress;
        public float Progress
        {
            get => _progress;
            set => SetProperty(ref _progress, value);
        }

        private string _progressLabel;
        public string ProgressLabel
        {
            get => _progressLabel;
            set => SetProperty(ref _progressLabel, value);
        }

        /// <summary>
        /// Switched between study and procedure wording by PreAuthTypeIndexChanged.
        /// </summary>
        private string _serviceDateLabel = "Fecha del Estudio:";
        public string ServiceDateLabel
        {
            get => _serviceDateLabel;
            set => SetProperty(ref _serviceDateLabel, value);
        }

        /// <summary>
        /// Defaults to the current moment. SubmitPreAuth rejects any day before today by comparing
        /// dates only.
        /// </summary>
        private DateTime _serviceDate = DateTime.Now;
        public DateTime ServiceDate
        {
            get => _serviceDate;
            set => SetProperty(ref _serviceDate, value);
        }
        private bool _isPhotoOptionsPopUpOpen;
        public bool IsPhotoOptionsPopUpOpen
        {
            get => _isPhotoOptionsPopUpOpen;
            set => SetProperty(ref _isPhotoOptionsPopUpOpen, value);
        }
        /// <summary>
        /// Selecting a photo immediately asks whether to delete it. A refusal sets this back to
        /// null, which passes through the setter again, but the null check keeps a second prompt
        /// from opening.
        /// </summary>
        private Picture _selectedImage;
        public Picture SelectedImage
        {
            get { return _selectedImage; }
            set
            {
                SetProperty(ref _selectedImage, value);
                if (_selectedImage != null)
                {
                    ConfirmDeleteMessage();
                }
            }
        }
        /// <summary>
        /// Fire-and-forget handler. On yes it removes the selected photo and lowers the counter,
        /// which frees one slot under the cap. On no it clears the selection.
        /// </summary>
        private async void ConfirmDeleteMessage()
        {
            if (await _displayAlert.DisplayAlertBRARENEX("Alerta",
                   "Desea eliminar la foto seleccionada?",
                   "Sí", "No"))
            {
                PreAuthImages.Remove(SelectedImage);
                PreAuthImagesCount--;
            }
            else
            {
                SelectedImage = null;
            }
        }
        #endregion

        #region Constructor
        public SometerPreAutoViewModel(INavigationService navigationService, IDisplayAlertService displayAlert) : base(navigationService, displayAlert)
        { }

        public SometerPreAutoViewModel()
        {
        }
        #endregion

        #region Commands

        /// <summary>
        /// Each getter builds a new Command on every read, so none of them keeps state between
        /// reads.
        /// </summary>
        public ICommand CaptureImageCommand => new Command(CaptureImage);
        public ICommand SlidedToIndexCommand => new Command<object>(SlidedToIndex);
        public ICommand SelectedIndexChangedCommand => new Command(SelectedIndexChanged);
        public ICommand SubmitPreAuthCommand => new Command(SubmitPreAuth);
        public ICommand PreAuthTypeIndexChangedCommand => new Command(PreAuthTypeIndexChanged);
        /// <summary>
        /// Toggles the popup that offers camera or gallery; both add paths close it again.
        /// </summary>
        public ICommand PhotoOptionsPopUpCommand => new Command(() => IsPhotoOptionsPopUpOpen = !IsPhotoOptionsPopUpOpen);
        public ICommand SelectFilesCommand => new Command(SelectFiles);
        #endregion

        #region Methods

        /// <summary>
        /// Checks camera and storage permissions and offers the app settings screen when they are
        /// refused. It then initializes the media plugin and stops with an error if no camera can
        /// take photos.
        /// </summary>
        public async void CaptureImage()
        {
            try
            {
                var (isValid, message) = await ValidatePermissions();
                if (!isValid)
                {
                    if (await _displayAlert.DisplayAlertBRARENEX("Permisos", message, "Ir a permisos", "Ok."))
                    {
                        DependencyService.Get<IAppSettingsHelper>().OpenAppSettings();
                    }
                    return;
                }
                await CrossMedia.Current.Initialize();
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "No Hay camara disponible", "OK");
                    return;
                }
                bool isAddPhoto = false;

                // Keeps shooting while the user answers yes. Example: with 8 photos, the ninth
                // shot raises the count to 9 and asks again. The tenth shot raises it to 10, skips
                // the question and ends the loop.
                do
                {
                    IsPhotoOptionsPopUpOpen = false;

                    // Re-checked on each pass, so a loop that starts at 9 photos still stops at
                    // the cap.
                    if (PreAuthImagesCount >= MAXPHOTO)
                    {
                        await _displayAlert.DisplayAlertBRARENEX("Foto Orden Médica", "Solo se permiten un máximo de diez fotos para la orden médica.", "Ok");
                        IsBusy = false;
                        return;
                    }

                    // The plugin compresses each photo (quality 40, resized to 50 percent) and
                    // rotates it before returning it.
                    var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                    {
                        Name = $"Pre Auto{DateTime.Now.ToString("yyyyMMddhhmmss")}",
                        SaveMetaData = false,
                        CompressionQuality = 40,
                        PhotoSize = PhotoSize.Custom,
                        CustomPhotoSize = 50,
                        RotateImage = true,
                    });
                    // A null result ends the whole loop without adding anything.
                    if (file == null)
                        return;

                    byte[] fileBytes = null;
                    // Copies the photo into memory before the plugin file is disposed, so the
                    // Picture holds only the bytes.
                    using (var ms = new MemoryStream())
                    {
                        using (var stream = file.GetStream()) stream.CopyTo(ms);
                        file.Dispose();
                        fileBytes = ms.ToArray();
                    }
                    PreAuthImagesCount++;

                    Picture capturedImage = new Picture
                    {
                        ImageBytes = fileBytes
                    };
                    PreAuthImages.Add(capturedImage);

                    if (PreAuthImagesCount < MAXPHOTO)
                        isAddPhoto = await _displayAlert.DisplayAlertBRARENEX("Pre Autorización", "¿Desea añadir otra foto?", "Si", "No");
                    else
                        isAddPhoto = false;

                } while (isAddPhoto == true);
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError(nameof(CaptureImage), ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Gallery path. It needs storage permissions only, refuses to open the picker when the cap
        /// is already reached, and either accepts or rejects the picked files as a whole.
        /// </summary>
        public async void SelectFiles()
        {
            try
            {
                var (isValid, message) = await ValidatePermissionsAttachment();
                if (!isValid)
                {
                    if (await _displayAlert.DisplayAlertBRARENEX("Permisos", message, "Ir a permisos", "Ok."))
                    {
                        DependencyService.Get<IAppSettingsHelper>().OpenAppSettings();
                    }
                    return;
                }

                if (PreAuthImagesCount >= MAXPHOTO)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Foto Orden Médica", "Solo se permiten un máximo de diez fotos para la orden médica.", "Ok");
                    IsBusy = false;
                    return;
                }

                IList<MediaPicker.MediaFile> mediaFiles = await DependencyService.Get<IMultiMediaPickerService>().PickPhotosAsync();
                // A null result leaves the photos unchanged and returns.
                if (mediaFiles == null)
                    return;

                // Rejects the whole selection when it would overflow the cap. With 7 photos
                // already added, picking 4 gives 11 and adds none of them, while picking 3 adds
                // all three.
                if (mediaFiles.Count > MAXPHOTO || PreAuthImagesCount + mediaFiles.Count > MAXPHOTO)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "El máximo de fotos permitidas es diez.", "Ok");
                    IsBusy = false;
                    return;
                }

                // The popup closes only once the selection is accepted.
                IsPhotoOptionsPopUpOpen = false;

                foreach (MediaPicker.MediaFile file in mediaFiles)
                {
                    // Reads each picked file from its path. If a read fails, control goes to the
                    // catch, and files read earlier in the loop stay added.
                    byte[] fileBytes = File.ReadAllBytes(file.Path);
                    Picture capturedImage = new Picture
                    {
                        ImageBytes = fileBytes
                    };
                    PreAuthImages.Add(capturedImage);
                    PreAuthImagesCount++;
                }
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("AttachImage", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Loads the facility lists and resets the form. It is called with the member list before
        /// the form is used. On any exception it shows an error and navigates back off the page.
        /// </summary>
        public async void InitializeData(ObservableCollection<InformixMemberDetail> currentMemberDetail)
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("InitializeDataPreAuto");
                IsBusy = true;
                CurrentMemberDetail = currentMemberDetail;

                // Hospitals and clinics come from the same proxy call with different codes,
                // awaited one after the other on a worker thread. Both must succeed or nothing is
                // loaded.
                var responseHospitals = await Task.Run(() => Tools.consumeProxy<Office>("coordJSON", "HOSP"));
                var responseClinics = await Task.Run(() => Tools.consumeProxy<Office>("coordJSON", "CLIC"));

                if (!responseHospitals.successful || !responseClinics.successful)
                {
                    IsBusy = false;
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Ocurrio un error cargando la data", "Ok");
                    return;
                }

                // Master list order is hospitals, then clinics, then the "OTH" entry that lets the
                // user type a facility not in the list.
                _locations = new ObservableCollection<Office>(responseHospitals.body);
                _locations.AddRange(new ObservableCollection<Office>(responseClinics.body));
                _locations.Add(new Office
                {
                    code = "OTH",
                    officename = "OTRA FACILIDAD"
                });

                // The picker sees only offices whose isvisible is true. The master list is kept so
                // the type picker can re-filter it.
                Locations = new ObservableCollection<Office>(_locations.Where(x => x.isvisible));
                // A new empty request is created here, so calling this again discards any values
                // typed so far.
                NewPreAuth = new PreAuthorizationsInsert();

                IsBusy = false;
            }
            catch (Exception ex)
            {
                AnalyticsHelper.GlobalTrackError("InitializeDataPreAuto", ex);
                await _displayAlert.DisplayErrorAlertBRARENEX();
                await _navigationService.NavigateBackFromSubmitPreAuth();
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Uses the "OTH" code, not the name, to decide whether the free-text facility field shows.
        /// A cleared selection hides the field.
        /// </summary>
        public void SelectedIndexChanged()
        {
            if (SelectedLocation != null && SelectedLocation.code == "OTH")
            {
                IsVisibleOtherFacility = true;
                return;
            }
            IsVisibleOtherFacility = false;
        }

        /// <summary>
        /// Depends on _locations from InitializeData. For surgery (key 2) clinics are hidden; any
        /// other key makes every office visible again. The selection is cleared because the old
        /// office may be missing from the new list, which is rebuilt from the flags.
        /// </summary>
        public void PreAuthTypeIndexChanged()
        {
            if (SelectedPreAuthType.Key == (int)PreAuthorizationType.Cirugia)
            {
                ServiceDateLabel = "Fecha de Procedimiento:";
                _locations.Where(x => x.type == "CLIC").ForEach(y => y.isvisible = false);
            }
            else
            {
                ServiceDateLabel = "Fecha del Estudio:";
                _locations.ForEach(y => y.isvisible = true);
            }
            SelectedLocation = null;
            Locations = new ObservableCollection<Office>(_locations.Where(x => x.isvisible));
        }
        /// <summary>
        /// Maps the wizard step index to thirds: step 0 gives 0, step 1 about 0.3333 and step 3
        /// gives 1. The cast expects the command parameter to be a boxed int. The label uses two
        /// decimals in the current culture's percent format.
        /// </summary>
        public void SlidedToIndex(object args)
        {
            var step = (int)args;
            Progress = (float)(step * 0.333333333333333333333333333333333333D);
            ProgressLabel = $"{Progress:P2} completado";
        }
        /// <summary>
        /// Validates in a fixed order and stops at the first failure with a message: patient,
        /// phone, type, facility, other-facility text, phone and fax format, date, then photo
        /// count. Only after all of these pass does it set IsBusy, build the PDF and call the
        /// service.
        /// </summary>
        public async void SubmitPreAuth()
        {
            try
            {
                AnalyticsHelper.GlobalTrackEvent("SubmitPreAuth");

                if (SelectedMember == null)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Favor seleccionar un suscriptor.", "Ok");
                    IsBusy = false;
                    return;
                }

                if (string.IsNullOrWhiteSpace(NewPreAuth.Pre_Telephone))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Favor llenar el campo del Telefono del Suscriptor.", "Ok");
                    IsBusy = false;
                    return;
                }

                if (SelectedPreAuthType.Equals(default(KeyValuePair<int, string>)))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Favor seleccionar un tipo de pre autorización.", "Ok");
                    IsBusy = false;
                    return;
                }

                if (SelectedLocation == null)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Favor seleccionar una facilidad.", "Ok");
                    IsBusy = false;
                    return;
                }

                if (SelectedLocation.code == "OTH" && string.IsNullOrWhiteSpace(NewPreAuth.Pre_OfficeOther))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Favor llenar el campo de Facilidad.", "Ok");
                    IsBusy = false;
                    return;
                }

                // The pattern is anchored at both ends, so only ddd-ddd-dddd matches:
                // "123-456-7890" passes and "1234567890" fails. The fax is optional and is checked
                // only when it has text.
                var regex = new Regex(@"^(\d{3}[-]\d{3}[-]\d{4})$");
                if (!regex.IsMatch(NewPreAuth.Pre_Telephone) || (!string.IsNullOrWhiteSpace(NewPreAuth.Pre_Fax) && !regex.IsMatch(NewPreAuth.Pre_Fax)))
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Los números de telefono deben tener el formato XXX-XXX-XXXX.", "Ok");
                    IsBusy = false;
                    return;
                }

                // Compares dates only, so any time today passes.
                if (ServiceDate.Date < DateTime.Today)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "La fecha de servicio no puede ser menor a la fecha de hoy.", "Ok");
                    IsBusy = false;
                    return;
                }

                if (PreAuthImages.Count == 0)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Favor tomarle o adjuntar una foto de la orden médica.", "Ok");
                    IsBusy = false;
                    return;
                }
                // A second guard on the actual collection count, separate from PreAuthImagesCount.
                if (PreAuthImages.Count > MAXPHOTO)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error", "Un máximo de diez fotos es permitido a someter.", "Ok");
                    IsBusy = false;
                    return;
                }

                this.IsBusy = true;

                // The first member of CurrentMemberDetail is the primary. First throws on an empty
                // list, which lands in the catch.
                NewPreAuth.Pre_MemberID_Pri = this.CurrentMemberDetail.First().memberid;
                NewPreAuth.Pre_MemberID_Sec = this.SelectedMember.memberid;
                NewPreAuth.Pre_OfficeCode = SelectedLocation.code;
                // Formatted with the invariant culture and a 24-hour clock, so the service gets
                // the same text on any device locale.
                NewPreAuth.Pre_ServiceDate = ServiceDate.ToString("yyyy-MM-dd HH:mm:ss.fff",
                    CultureInfo.InvariantCulture);
                NewPreAuth.Pre_Email = Globals.Current.Email;
                NewPreAuth.Pre_SourceID = 2;
                NewPreAuth.Pre_name_Pri = this.CurrentMemberDetail.First().fullname;
                NewPreAuth.Pre_name_Sec = this.SelectedMember.fullname;
                // Keys with no matching PreAuthorizationType value fall back to
                // EstudiosEspecializados instead of sending an undefined enum value.
                if (Enum.IsDefined(typeof(PreAuthorizationType), SelectedPreAuthType.Key))
                    NewPreAuth.Pre_Type = (PreAuthorizationType)SelectedPreAuthType.Key;
                else
                    NewPreAuth.Pre_Type = PreAuthorizationType.EstudiosEspecializados;
                // For a listed facility, its name goes into Pre_OfficeOther and overwrites any
                // text typed earlier for "OTH". For "OTH" the typed text is kept.
                if (SelectedLocation.code != "OTH")
                {
                    NewPreAuth.Pre_OfficeOther = SelectedLocation.officename;
                }
                // A blank fax becomes an empty string, so null is never sent.
                if (string.IsNullOrEmpty(NewPreAuth.Pre_Fax))
                    NewPreAuth.Pre_Fax = "";

                // One PDF page per photo, in collection order, with each image stretched to the
                // full default page size.
                RadFixedDocument doc = new RadFixedDocument();
                foreach (Picture pic in PreAuthImages)
                {
                    RadFixedPage page = new RadFixedPage();
                    FixedContentEditor editor = new FixedContentEditor(page);
                    MemoryStream ms = new MemoryStream(pic.ImageBytes);
                    editor.DrawImage(ms, new Telerik.Documents.Primitives.Size(page.Size.Width, page.Size.Height));
                    doc.Pages.Add(page);
                }
                PdfFormatProvider provider = new PdfFormatProvider();
                // The file name joins a timestamp and a new GUID, so repeated submits never reuse
                // a path. The folder is created first and left as is if it already exists.
                string FilePath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) +
                                          "/PreAutos" + "/PreAuto" +
                                          DateTime.Now.ToString("yyyyMMddhhmmssfff") +
                                          Guid.NewGuid() +
                                          ".pdf";
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/PreAutos");
                // Export runs inside using, so the file is flushed and closed before it is read
                // back as bytes.
                using (var stream = File.OpenWrite(FilePath))
                {
                    provider.Export(doc, stream);

                }
                byte[] fileBytes = File.ReadAllBytes(FilePath);

                NewPreAuth.Pre_FileSize = fileBytes.Length.ToString();
                NewPreAuth.Pre_Extension = "pdf";
                NewPreAuth.Pre_Contents = fileBytes;

                // The service payload is the request JSON and the Base64 PDF joined by the <&&>
                // marker. The PDF bytes also travel inside the JSON through Pre_Contents.
                var args = string.Join("<&&>",
                new string[] {
                                JsonConvert.SerializeObject(NewPreAuth),
                                Convert.ToBase64String(fileBytes) });

                var serviceResponse =
                    await Task.Run(() => Tools.consumeProxy<PreAuthorizationsResponde>("InsertPA", args));

                // A null response is treated like a failed one, and its message, if any, is logged
                // through a new Exception.
                if (serviceResponse == null || !serviceResponse.successful)
                {
                    await _displayAlert.DisplayAlertBRARENEX("Error",
                    "Hubo un problema procesando su pedido!", "Ok");

                    AnalyticsHelper.GlobalTrackError(nameof(SubmitPreAuth),
                        new Exception(serviceResponse?.message));

                    IsBusy = false;
                    return;
                }
                // On success the label shows 100 percent, then the user is told and sent back.
                ProgressLabel = $"{1f:P2} completado";
                await this._displayAlert.DisplayAlertBRARENEX("", "Su petición fue recibida exitosamente. Para mas información favor verificar su correo electrónico.", "Ok");
                await this._navigationService.NavigateBackFromSubmitPreAuth();
                IsBusy = false;
            }
            catch (Exception ex)
            {
                // On an exception the label reverts to the current step's progress.
                ProgressLabel = $"{this.Progress:P2} completado";
                AnalyticsHelper.GlobalTrackError(nameof(SubmitPreAuth), ex);
                await this._displayAlert.DisplayErrorAlertBRARENEX();

            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Only Denied and Disabled count as refusal. Any other status from CheckPermission, for
        /// camera, storage write or storage read, lets the capture go ahead.
        /// </summary>
        private async Task<(bool isValid, string message)> ValidatePermissions()
        {
            var isValid = false;
            var cameraPermission = await CheckPermission<Permissions.Camera>();
            var storagePermissionWrite = await CheckPermission<Permissions.StorageWrite>();
            var storagePermissionRead = await CheckPermission<Permissions.StorageRead>();

            String message = null;
            if (cameraPermission == PermissionStatus.Denied
                || cameraPermission == PermissionStatus.Disabled
                || storagePermissionWrite == PermissionStatus.Denied
                || storagePermissionWrite == PermissionStatus.Disabled
                || storagePermissionRead == PermissionStatus.Denied
                || storagePermissionRead == PermissionStatus.Disabled)
            {
                message = "La aplicación necesita permisos para poder capturar y guardar imagenes en el dispositivo. (Permisos Cámara & Almacenamiento)";
            }
            else
            {
                isValid = true;
            }

            return (isValid, message);
        }

        /// <summary>
        /// Same rule as ValidatePermissions, limited to storage read and write, for the gallery
        /// path.
        /// </summary>
        private async Task<(bool isValid, string message)> ValidatePermissionsAttachment()
        {
            var isValid = false;
            var storagePermissionWrite = await CheckPermission<Permissions.StorageWrite>();
            var storagePermissionRead = await CheckPermission<Permissions.StorageRead>();

            String message = null;
            if (storagePermissionWrite == PermissionStatus.Denied
                || storagePermissionWrite == PermissionStatus.Disabled
                || storagePermissionRead == PermissionStatus.Denied
                || storagePermissionRead == PermissionStatus.Disabled)
            {
                message = "La aplicación necesita permisos para poder adjuntar imagenes en el dispositivo. (Permisos de Almacenamiento)";
            }
            else
            {
                isValid = true;
            }

            return (isValid, message);
        }
        #endregion
    }
}
