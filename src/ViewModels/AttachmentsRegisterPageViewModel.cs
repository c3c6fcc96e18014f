/*
 * Drives a page for five document slots held in one AttachmentsDTO. Load reads four things from
 * the server, in this order: the account's corporation and personal flags, any files already
 * stored, the allowed extensions and the byte limit. A slot is chosen by setting Flag; the camera,
 * file picker or delete step then writes that slot's bytes and extension, sets IsConfirmUploadN
 * false and sets IsChageUploadN true. CascadeData is registered as the DTO's OnCascade callback
 * and is also called directly after loading; it refreshes the per-slot display flags and size
 * labels and decides whether the upload button is enabled. BtnUpload posts each pending slot on
 * its own and, once every slot is confirmed, asks the server to send the attachments email before
 * leaving the page.
 */
using Acr.UserDialogs;
using PELROBEX.DTO;
using PELROBEX.DTO.DTOs;
using Newtonsoft.Json;
using Plugin.FilePicker.Services;
using SS.Xamarin;
using SS.Xamarin.Controls;
using SS.Xamarin.Helpers;
using SS.Xamarin.Services;
using SS.Xamarin.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using XLabs.Ioc;
using XLabs.Platform.Device;
using XLabs.Platform.Services.Media;
using Xamarin.Forms;

namespace PELROBEX.ViewModels
{
    public class AttachmentsRegisterPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Sets up the navigation bar with a translated title, the current user's name as subtitle
        /// and a back button. It then creates an empty Attachments so that the label getters,
        /// OnViewAppearing and Load can read and write it before any server data arrives.
        /// </summary>
        public AttachmentsRegisterPageViewModel()
        {
            NavBarDetail.NavbarTitle = TranslateLabel.Get("LblAttachment");
            NavBarDetail.NavbarSubTitle = App.UserAccount.UserName;
            NavBarDetail.IsShowNavbarTitle = true;
            NavBarDetail.IsShowNavbarSubTitle = true;
            NavBarDetail.IsShowTitle = false;
            NavBarDetail.IsShowBack = true;
            NavBarDetail.IsShowIcon = false;
            // Later loading code copies values into this same instance instead of replacing it, so
            // the OnCascade callback registered in OnViewAppearing stays attached to the object
            // the page works on.
            Attachments = new AttachmentsDTO();
        }

        #region Member
        /// <summary>
        /// Slot number from 1 to 5, chosen through BtnFlagCommand or BtnDeleteCommand. Any other
        /// value, including the starting 0, makes every slot-specific branch in GetPicture, GetFile
        /// and DeleteFile do nothing.
        /// </summary>
        private int flag = 0;
        /// <summary>
        /// Maximum accepted size in bytes, as returned by GetFileSize. It stays 0 until that call
        /// succeeds, so until then only empty picked files pass the size checks.
        /// </summary>
        private int fileSize = 0;
        private string showfileSize;
        /// <summary>
        /// Read once from the signed-in account when the view model is created; later account
        /// changes are not picked up here.
        /// </summary>
        private string userCode = App.UserAccount.UserCode;
        /// <summary>
        /// Allowed extensions without a leading dot, split from the server's comma-separated
        /// string. It stays null until GetFileExtension succeeds, and CheckFileFormat and
        /// CheckFileImage both loop over it, so they need that call to have finished first.
        /// </summary>
        private string[] fileExtension;
        /// <summary>
        /// Extension with its leading dot, set as a side effect of CheckFileFormat and
        /// CheckFileImage and then copied into the chosen slot by GetFile.
        /// </summary>
        private string extension = string.Empty;

        /// <summary>
        /// Backing field for whether the upload button is enabled; only CascadeData computes it.
        /// </summary>
        private bool isBtnUpload;

        /// <summary>
        /// Per-slot display flags: CascadeData sets each one true while the matching UploadN holds
        /// bytes and false when it is null.
        /// </summary>
        private bool upload1Img = false;
        private bool upload2Img = false;
        private bool upload3Img = false;
        private bool upload4Img = false;
        private bool upload5Img = false;

        /// <summary>
        /// Per-slot markers that the server already held a file for the slot when the page loaded.
        /// Within this class only GetFileUpload sets them, and CascadeData reads them to decide
        /// whether a slot still needs uploading.
        /// </summary>
        private bool upload1DbData = false;
        private bool upload2DbData = false;
        private bool upload3DbData = false;
        private bool upload4DbData = false;
        private bool upload5DbData = false;

        /// <summary>
        /// The single working copy of all five slots: bytes, extensions, IsConfirmUploadN,
        /// IsChageUploadN and the account type flags all live here.
        /// </summary>
        private AttachmentsDTO attachments;
        /// <summary>
        /// Scratch object rebuilt for each slot upload so that one POST carries one slot.
        /// </summary>
        private AttachmentsDTO attachmentsTemp;
        /// <summary>
        /// Error texts gathered from BadRequest responses during a single UploadAttachments pass.
        /// </summary>
        private List<string> message;
        #endregion

        #region Property
        /// <summary>
        /// Registers CascadeData with the DTO each time the page appears. Plain assignment replaces
        /// any earlier delegate, so repeated appearances do not stack handlers.
        /// </summary>
        public override void OnViewAppearing()
        {
            Attachments.OnCascade = new NotifyCascadeChange(CascadeData);
        }

        /// <summary>
        /// The order matters. The account type must be known before the label notifications are
        /// raised, because every LblUploadN getter reads IsCorporation and IsPersonal. Each request
        /// is awaited in turn, and a failed request only shows a toast, so the later requests still
        /// run.
        /// </summary>
        public async Task Load()
        {
            // Fills Attachments.IsCorporation and IsPersonal, which decide which set of slot
            // labels and file names applies.
            await GetPersonalityType();
            OnPropertyChanged(nameof(LblUpload1));
            OnPropertyChanged(nameof(LblUpload2));
            OnPropertyChanged(nameof(LblUpload3));
            OnPropertyChanged(nameof(LblUpload4));
            OnPropertyChanged(nameof(LblUpload5));
            // Runs before the extension and size requests, so stored files and their size labels
            // appear even if those later requests fail.
            await GetFileUpload();
            await GetFileExtension();
            await GetFileSize();
        }

        public string UserCode
        {
            get { return userCode; }
            set
            {
                SetProperty(ref userCode, value);
                OnPropertyChanged(nameof(UserCode));
            }
        }
        public int Flag
        {
            get { return flag; }
            set
            {
                SetProperty(ref flag, value);
                OnPropertyChanged(nameof(Flag));
            }
        }
        /// <summary>
        /// Setting the limit also raises ShowFileSize, because that text is derived from FileSize
        /// and has no backing field of its own.
        /// </summary>
        public int FileSize
        {
            get { return fileSize; }
            set
            {
                SetProperty(ref fileSize, value);
                OnPropertyChanged(nameof(FileSize));
                OnPropertyChanged(nameof(ShowFileSize));
            }
        }
        public string ShowFileSize
        {
            get
            {
                // Divides bytes by 1048576, the number of bytes in a megabyte, as a decimal with
                // no formatting. For example, 5242880 gives "5" and 1500000 gives
                // "1.430511474609375" in full, unlike the UploadNFileSize texts, which round to
                // two places.
                return TranslateLabel.Get("FileSizeMustNotExceed") + " " + (decimal)this.FileSize / 1048576 + " " + TranslateLabel.Get("Megabyte");
            }
        }
        public string[] FileExtension
        {
            get { return fileExtension; }
            set
            {
                SetProperty(ref fileExtension, value);
                OnPropertyChanged(nameof(FileExtension));
            }
        }

        /// <summary>
        /// Unlike most setters here, this one writes the field directly and raises the notification
        /// every time, even when the value is unchanged.
        /// </summary>
        public bool IsBtnUpload
        {
            get { return isBtnUpload; }
            set
            {
                isBtnUpload = value;
                OnPropertyChanged(nameof(IsBtnUpload));
            }
        }

        /// <summary>
        /// Upload1Img to Upload5Img are bound per slot and are driven only by CascadeData,
        /// according to whether the slot's bytes are null.
        /// </summary>
        public bool Upload1Img
        {
            get { return upload1Img; }
            set
            {
                SetProperty(ref upload1Img, value);
                OnPropertyChanged(nameof(Upload1Img));
            }
        }
        public bool Upload2Img
        {
            get { return upload2Img; }
            set
            {
                SetProperty(ref upload2Img, value);
                OnPropertyChanged(nameof(Upload2Img));
            }
        }
        public bool Upload3Img
        {
            get { return upload3Img; }
            set
            {
                SetProperty(ref upload3Img, value);
                OnPropertyChanged(nameof(Upload3Img));
            }
        }
        public bool Upload4Img
        {
            get { return upload4Img; }
            set
            {
                SetProperty(ref upload4Img, value);
                OnPropertyChanged(nameof(Upload4Img));
            }
        }
        public bool Upload5Img
        {
            get { return upload5Img; }
            set
            {
                SetProperty(ref upload5Img, value);
                OnPropertyChanged(nameof(Upload5Img));
            }
        }

        /// <summary>
        /// Corporation labels apply only when IsCorporation is true and IsPersonal is false. Every
        /// other combination, including both true or both false, falls back to the personal labels.
        /// OpenFile is stricter and opens nothing for slots 1 to 4 in those mixed cases.
        /// </summary>
        public string LblUpload1
        {
            get
            {
                // Attachments is read without a null check, so the getter depends on the
                // constructor having created it.
                if (Attachments.IsCorporation && !Attachments.IsPersonal)
                {
                    return TranslateLabel.Get("AttachmentCorp");
                }
                else
                {
                    return TranslateLabel.Get("AttachmentIDCard");
                }
            }
        }
        public string LblUpload2
        {
            get
            {
                if (Attachments.IsCorporation && !Attachments.IsPersonal)
                {
                    return TranslateLabel.Get("AttachmentPP20");
                }
                else
                {
                    return TranslateLabel.Get("AttachmentCensusRegistration");
                }
            }
        }
        public string LblUpload3
        {
            get
            {
                if (Attachments.IsCorporation && !Attachments.IsPersonal)
                {
                    return TranslateLabel.Get("AttachmentCommitteeIDCard");
                }
                else
                {
                    return TranslateLabel.Get("AttachmentNameChange");
                }
            }
        }
        public string LblUpload4
        {
            get
            {
                if (Attachments.IsCorporation && !Attachments.IsPersonal)
                {
                    return TranslateLabel.Get("AttachmentCommitteeCensusRegistration");
                }
                else
                {
                    return TranslateLabel.Get("AttachmentMarriageRegistration");
                }
            }
        }
        /// <summary>
        /// Slot 5 uses the same label for both account types, matching OpenFile, which opens slot 5
        /// whatever the account type.
        /// </summary>
        public string LblUpload5
        {
            get
            {
                return TranslateLabel.Get("AttachmentTransfer");
            }
        }

        /// <summary>
        /// Upload1DbData to Upload5DbData are set only when server data was loaded. A slot that had
        /// a stored file still counts as needing upload in CascadeData whenever its
        /// IsConfirmUploadN is false, even after its bytes are cleared.
        /// </summary>
        public bool Upload1DbData
        {
            get { return upload1DbData; }
            set
            {
                SetProperty(ref upload1DbData, value);
                OnPropertyChanged(nameof(Upload1DbData));
            }
        }
        public bool Upload2DbData
        {
            get { return upload2DbData; }
            set
            {
                SetProperty(ref upload2DbData, value);
                OnPropertyChanged(nameof(Upload2DbData));
            }
        }
        public bool Upload3DbData
        {
            get { return upload3DbData; }
            set
            {
                SetProperty(ref upload3DbData, value);
                OnPropertyChanged(nameof(Upload3DbData));
            }
        }
        public bool Upload4DbData
        {
            get { return upload4DbData; }
            set
            {
                SetProperty(ref upload4DbData, value);
                OnPropertyChanged(nameof(Upload4DbData));
            }
        }
        public bool Upload5DbData
        {
            get { return upload5DbData; }
            set
            {
                SetProperty(ref upload5DbData, value);
                OnPropertyChanged(nameof(Upload5DbData));
            }
        }

        /// <summary>
        /// The DTO instance shared by every command, loader and getter in this class; replacing it
        /// through this setter would leave the OnCascade callback on the old instance until the
        /// page appears again.
        /// </summary>
        public AttachmentsDTO Attachments
        {
            get { return attachments; }
            set
            {
                SetProperty(ref attachments, value);
                OnPropertyChanged(nameof(Attachments));
            }
        }

        /// <summary>
        /// Converts the slot's byte count to megabytes with two decimals. For example, 262144 bytes
        /// gives "0.25" and 1500000 bytes gives "1.43"; a null slot shows "0.00" followed by the
        /// translated unit. CascadeData raises the change notification whenever the slot is
        /// processed.
        /// </summary>
        public string Upload1FileSize { get {
                if (Attachments.Upload1 != null && Attachments.Upload1.ToArray().Length >= 0)
                {
                    return ((decimal)Attachments.Upload1.ToArray().Length / 1048576).ToString("#0.00")+ " " +TranslateLabel.Get("Megabyte");
                }
                else
                {
                    return (0).ToString("#0.00") + " " + TranslateLabel.Get("Megabyte");
                }
            } }

        /// <summary>
        /// Same calculation as Upload1FileSize, applied to Upload2.
        /// </summary>
        public string Upload2FileSize
        {
            get
            {
                if (Attachments.Upload2 != null && Attachments.Upload2.ToArray().Length >= 0)
                {
                    return ((decimal)Attachments.Upload2.ToArray().Length / 1048576).ToString("#0.00") + " " + TranslateLabel.Get("Megabyte");
                }
                else
                {
                    return (0).ToString("#0.00") + " " + TranslateLabel.Get("Megabyte");
                }
            }
        }
        /// <summary>
        /// Same calculation as Upload1FileSize, applied to Upload3.
        /// </summary>
        public string Upload3FileSize
        {
            get
            {
                if (Attachments.Upload3 != null && Attachments.Upload3.ToArray().Length >= 0)
                {
                    return ((decimal)Attachments.Upload3.ToArray().Length / 1048576).ToString("#0.00") + " " + TranslateLabel.Get("Megabyte");
                }
                else
                {
                    return (0).ToString("#0.00") + " " + TranslateLabel.Get("Megabyte");
                }
            }
        }
        /// <summary>
        /// Same calculation as Upload1FileSize, applied to Upload4.
        /// </summary>
        public string Upload4FileSize
        {
            get
            {
                if (Attachments.Upload4 != null && Attachments.Upload4.ToArray().Length >= 0)
                {
                    return ((decimal)Attachments.Upload4.ToArray().Length / 1048576).ToString("#0.00") + " " + TranslateLabel.Get("Megabyte");
                }
                else
                {
                    return (0).ToString("#0.00") + " " + TranslateLabel.Get("Megabyte");
                }
            }
        }
        /// <summary>
        /// Same calculation as Upload1FileSize, applied to Upload5.
        /// </summary>
        public string Upload5FileSize
        {
            get
            {
                if (Attachments.Upload5 != null && Attachments.Upload5.ToArray().Length >= 0)
                {
                    return ((decimal)Attachments.Upload5.ToArray().Length / 1048576).ToString("#0.00") + " " + TranslateLabel.Get("Megabyte");
                }
                else
                {
                    return (0).ToString("#0.00") + " " + TranslateLabel.Get("Megabyte");
                }
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// Returns a new command on each read. The string parameter from the view is converted to a
        /// slot number, and when the conversion yields no value, Flag becomes 0, which matches no
        /// slot.
        /// </summary>
        public Command BtnFlagCommand
        {
            get
            {
                return new Command<string>(dto =>
                {
                    // Must run before the camera or file command, because GetPicture and GetFile
                    // decide the target slot only from Flag at the moment the result arrives.
                    Flag = TypeConverter.ToInteger(dto).GetValueOrDefault();
                });
            }
        }
        public Command BtnCameraCommand
        {
            get
            {
                // Broadcasts "ClearPopupAttachments" before capturing; whatever subscribes to that
                // message is outside this class.
                return new Command(async () =>
                {
                    MessagingCenter.Send<AttachmentsRegisterPageViewModel>(this, "ClearPopupAttachments");
                    // Waits for the whole capture, size check and slot assignment before the
                    // command finishes.
                    await GetPicture().ConfigureAwait(true);
                });
            }
        }
        public Command BtnFileCommand
        {
            get
            {
                // Sends the same clear message as the camera command, then posts the file picking
                // to the main thread. The command therefore returns without waiting for the
                // picker.
                return new Command(async () =>
                {
                    MessagingCenter.Send<AttachmentsRegisterPageViewModel>(this, "ClearPopupAttachments");
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await GetFile().ConfigureAwait(true);
                    });
                });
            }
        }
        public Command BtnUpload
        {
            get
            {

                // Wraps the upload in a black-masked loading dialog. The using block closes the
                // dialog when UploadAttachments returns, before the results are inspected.
                return new Command(async () =>
                {
                    using (Dialogs.Loading("", null, null, true, MaskType.Black))
                    {
                        // A 300 ms pause inside the loading dialog before any request starts.
                        await Task.Delay(300);
                        await UploadAttachments().ConfigureAwait(true);
                    }
                    // UploadAttachments marks slots with nothing pending as confirmed, so this
                    // test passes only when every slot that was sent came back OK. On success a
                    // toast is shown and the page is popped; on failure UploadAttachments has
                    // already shown its own error toast and the page stays open.
                    if (Attachments.IsConfirmUpload1 && Attachments.IsConfirmUpload2 && Attachments.IsConfirmUpload3 && Attachments.IsConfirmUpload4 && Attachments.IsConfirmUpload5)
                    {
                        ShowMessage(ToastNotificationType.Success, TranslateLabel.Get("DocumentsUploadedSuccessfully"), 5).ConfigureAwait(false);
                        Navigation.PopAsync();
                    }
                });
            }
        }
        public Command OpenFile
        {
            get
            {
                // Opens a slot's file in the document viewer. The parameter is converted to a slot
                // number, and the file name is a fixed prefix plus the slot's stored extension;
                // for example, slot 2 on a personal account with ".pdf" becomes
                // "CensusRegistration.pdf". ViewFile chooses the content type from that extension.
                return new Command(dto =>
                {
                    int choosedFileFlag = TypeConverter.ToInteger(dto).GetValueOrDefault();

                    // For slots 1 to 4, a corporation account must have IsPersonal false and a
                    // personal account must have IsCorporation false. When both flags share a
                    // value, nothing opens. Numbers outside 1 to 5 also open nothing.
                    if (choosedFileFlag == 1)
                    {
                        if (Attachments.IsCorporation && !Attachments.IsPersonal)
                        {
                            ViewFile(Attachments.Upload1, "CertificateCorporation" + Attachments.Upload1Extension);
                        }
                        else if (!Attachments.IsCorporation && Attachments.IsPersonal)
                        {
                            ViewFile(Attachments.Upload1, "IDCard" + Attachments.Upload1Extension);
                        }
                    }
                    else if (choosedFileFlag == 2)
                    {
                        if (Attachments.IsCorporation && !Attachments.IsPersonal)
                        {
                            ViewFile(Attachments.Upload2, "PP20" + Attachments.Upload2Extension);
                        }
                        else if (!Attachments.IsCorporation && Attachments.IsPersonal)
                        {
                            ViewFile(Attachments.Upload2, "CensusRegistration" + Attachments.Upload2Extension);
                        }
                    }
                    else if (choosedFileFlag == 3)
                    {
                        if (Attachments.IsCorporation && !Attachments.IsPersonal)
                        {
                            ViewFile(Attachments.Upload3, "CommitteeIDCard" + Attachments.Upload3Extension);
                        }
                        else if (!Attachments.IsCorporation && Attachments.IsPersonal)
                        {
                            ViewFile(Attachments.Upload3, "NameChange" + Attachments.Upload3Extension);
                        }
                    }
                    else if (choosedFileFlag == 4)
                    {
                        if (Attachments.IsCorporation && !Attachments.IsPersonal)
                        {
                            ViewFile(Attachments.Upload4, "CommitteeCensusRegistration" + Attachments.Upload4Extension);
                        }
                        else if (!Attachments.IsCorporation && Attachments.IsPersonal)
                        {
                            ViewFile(Attachments.Upload4, "MarriageRegistration" + Attachments.Upload4Extension);
                        }
                    }
                    else if (choosedFileFlag == 5)
                    {
                        // Slot 5 is opened with the same name prefix for every account type.
                        ViewFile(Attachments.Upload5, "TransferSlip" + Attachments.Upload5Extension);
                    }
                });
            }
        }
        public Command BtnDeleteCommand
        {
            get
            {
                // Selects the slot and clears it at once; DeleteFile reads the Flag just set.
                return new Command<string>(dto =>
                {
                    Flag = TypeConverter.ToInteger(dto).GetValueOrDefault();
                    DeleteFile();
                });
            }
        }
        /// <summary>
        /// Loads the files already stored on the server into the existing Attachments instance, so
        /// the registered OnCascade callback is kept. Confirmation flags and extensions are copied
        /// before the bytes. CascadeData runs only after all five slots are filled, so its button
        /// decision sees the complete loaded state.
        /// </summary>
        public async Task GetFileUpload()
        {
            var result = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Attachment/GetFileUpload/", HttpMethod.Get, null).ConfigureAwait(false);

            string resultText = string.Empty;

            // A null response, missing content or any status other than OK leaves Attachments
            // untouched and shows the generic error toast.
            if (result != null && result.Content != null && result.StatusCode == HttpStatusCode.OK)
            {
                var resultJsonString = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
                AttachmentsDTO obj = JsonConvert.DeserializeObject<AttachmentsDTO>(resultJsonString);

                Attachments.IsConfirmUpload1 = obj.IsConfirmUpload1;
                Attachments.Upload1Extension = obj.Upload1Extension;
                Attachments.IsConfirmUpload2 = obj.IsConfirmUpload2;
                Attachments.Upload2Extension = obj.Upload2Extension;
                Attachments.IsConfirmUpload3 = obj.IsConfirmUpload3;
                Attachments.Upload3Extension = obj.Upload3Extension;
                Attachments.IsConfirmUpload4 = obj.IsConfirmUpload4;
                Attachments.Upload4Extension = obj.Upload4Extension;
                Attachments.IsConfirmUpload5 = obj.IsConfirmUpload5;
                Attachments.Upload5Extension = obj.Upload5Extension;

                Attachments.Upload1 = obj.Upload1;
                Attachments.Upload2 = obj.Upload2;
                Attachments.Upload3 = obj.Upload3;
                Attachments.Upload4 = obj.Upload4;
                Attachments.Upload5 = obj.Upload5;

                // Each slot that came back with bytes is marked as server data and refreshed
                // through CascadeData. Slots that came back null keep their default display flags
                // and DbData false.
                if (Attachments.Upload1 != null)
                {
                    Upload1DbData = true;
                    CascadeData(nameof(Attachments.Upload1));
                }
                if (Attachments.Upload2 != null)
                {
                    Upload2DbData = true;
                    CascadeData(nameof(Attachments.Upload2));
                }
                if (Attachments.Upload3 != null)
                {
                    Upload3DbData = true;
                    CascadeData(nameof(Attachments.Upload3));
                }
                if (Attachments.Upload4 != null)
                {
                    Upload4DbData = true;
                    CascadeData(nameof(Attachments.Upload4));
                }
                if (Attachments.Upload5 != null)
                {
                    Upload5DbData = true;
                    CascadeData(nameof(Attachments.Upload5));
                }
            }
            else
            {
                ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }
        /// <summary>
        /// Captures a photo into the slot chosen by Flag. The media picker comes from the
        /// Xamarin.Forms dependency service when one is registered, and otherwise from the XLabs
        /// device; each lookup is followed by a 500 ms pause. Devices without a camera or without
        /// photo support get an error toast and no capture.
        /// </summary>
        public async Task GetPicture()
        {
            var device = Resolver.Resolve<IDevice>();
            await Task.Delay(500);
            var picker = DependencyService.Get<IMediaPicker>() ?? device.MediaPicker;
            await Task.Delay(500);
            if (picker.IsCameraAvailable && picker.IsPhotosSupported)
            {
                // Uses the rear camera with MaxPixelDimension 200 and PercentQuality 20. The
                // awaited task is the continuation, so the slot is written before GetPicture
                // returns.
                await picker.TakePhotoAsync(new CameraMediaStorageOptions
                {
                    DefaultCamera = CameraDevice.Rear,
                    MaxPixelDimension = 200,
                    PercentQuality = 20
                }).ContinueWith(t =>
                {
                    // A faulted or canceled capture leaves the slot unchanged and shows no
                    // message.
                    if (!t.IsFaulted && !t.IsCanceled)
                    {
                        var file = t.Result;
                        using (MemoryStream ms = new MemoryStream())
                        {
                            file.Source.CopyTo(ms);
                            // On platforms other than iOS, the raw photo must already fit within
                            // FileSize before it is resized. iOS skips this check and tests the
                            // resized bytes instead. For example, with FileSize 2097152, a
                            // 3000000-byte Android photo is rejected, while an iOS photo resized
                            // from 3000000 to 1500000 bytes is accepted.
                            if ((ms.ToArray().Length <= FileSize) || Device.OS == TargetPlatform.iOS)
                            {
                                var b = Resolver.Resolve<IResizeImageService>().ResizeImage(ms.ToArray());

                                if (Device.OS == TargetPlatform.iOS && b.Length > FileSize)
                                {
                                    // The warning appends FileSize in megabytes as an unformatted
                                    // decimal followed by " Mb"; for example, 2097152 shows as "2
                                    // Mb".
                                    ShowMessage(ToastNotificationType.Warning, TranslateLabel.Get("FileSizeMustNotExceed") + ((decimal)FileSize / 1048576).ToString() + " Mb", 5).ConfigureAwait(true);
                                }
                                else
                                {
                                    // The stored bytes are the resized output, always labelled
                                    // ".jpg". The slot is marked unconfirmed and IsChageUpload
                                    // set, which makes it eligible for the next UploadAttachments
                                    // pass.
                                    if (Flag == 1)
                                    {
                                        Attachments.IsConfirmUpload1 = false;
                                        Attachments.IsChageUpload1 = true;
                                        Attachments.Upload1Extension = ".jpg";
                                        Attachments.Upload1 = b;
                                    }
                                    else if (Flag == 2)
                                    {
                                        Attachments.IsConfirmUpload2 = false;
                                        Attachments.IsChageUpload2 = true;
                                        Attachments.Upload2Extension = ".jpg";
                                        Attachments.Upload2 = b;
                                    }
                                    else if (Flag == 3)
                                    {
                                        Attachments.IsConfirmUpload3 = false;
                                        Attachments.IsChageUpload3 = true;
                                        Attachments.Upload3Extension = ".jpg";
                                        Attachments.Upload3 = b;
                                    }
                                    else if (Flag == 4)
                                    {
                                        Attachments.IsConfirmUpload4 = false;
                                        Attachments.IsChageUpload4 = true;
                                        Attachments.Upload4Extension = ".jpg";
                                        Attachments.Upload4 = b;
                                    }
                                    else if (Flag == 5)
                                    {
                                        Attachments.IsConfirmUpload5 = false;
                                        Attachments.IsChageUpload5 = true;
                                        Attachments.Upload5Extension = ".jpg";
                                        Attachments.Upload5 = b;
                                    }
                                }
                            }
                            else
                            {
                                ShowMessage(ToastNotificationType.Warning, TranslateLabel.Get("FileSizeMustNotExceed") + ((decimal)FileSize / 1048576).ToString() + " Mb", 5).ConfigureAwait(true);
                            }
                        }

                    }
                });
            }
            else
            {
                ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("DeviceNotSupport"), 5);
                return;
            }
        }
        /// <summary>
        /// Lets the user pick a file for the slot in Flag. Checks happen in a fixed order:
        /// extension first, then size against the original bytes, then resizing for image types. A
        /// canceled pick returns null and leaves everything unchanged.
        /// </summary>
        public async Task GetFile()
        {
            Plugin.FilePicker.Abstractions.FileData fileData = await Resolver.Resolve<IFilePickerService>().PickFile().ConfigureAwait(true);

            if (fileData == null)
                return;

            // CheckFileFormat also stores the file's own extension in Extension, for example
            // ".pdf". That value is used below unless CheckFileImage replaces it.
            if (CheckFileFormat(fileData.FileName))
            {
                // The size test uses the bytes as picked, before any resizing, so an image larger
                // than FileSize is rejected even if resizing would have brought it under the
                // limit.
                if (fileData.DataArray.Length <= FileSize)
                {
                    // For any allowed extension other than "pdf", the bytes are replaced by the
                    // resize service output and Extension becomes ".jpg". For example, "scan.PNG"
                    // with the allowed list {"jpg","png","pdf"} is stored as resized bytes with
                    // ".jpg".
                    if (CheckFileImage(fileData.FileName))
                    {
                        fileData.DataArray = Resolver.Resolve<IResizeImageService>().ResizeImage(fileData.DataArray.ToArray());
                    }

                    // Writes the chosen slot the same way GetPicture does: unconfirmed,
                    // IsChageUpload set, new extension and new bytes.
                    if (Flag == 1)
                    {
                        Attachments.IsConfirmUpload1 = false;
                        Attachments.IsChageUpload1 = true;
                        Attachments.Upload1Extension = Extension;
                        Attachments.Upload1 = fileData.DataArray;
                    }
                    else if (Flag == 2)
                    {
                        Attachments.IsConfirmUpload2 = false;
                        Attachments.IsChageUpload2 = true;
                        Attachments.Upload2Extension = Extension;
                        Attachments.Upload2 = fileData.DataArray;
                    }
                    else if (Flag == 3)
                    {
                        Attachments.IsConfirmUpload3 = false;
                        Attachments.IsChageUpload3 = true;
                        Attachments.Upload3Extension = Extension;
                        Attachments.Upload3 = fileData.DataArray;
                    }
                    else if (Flag == 4)
                    {
                        Attachments.IsConfirmUpload4 = false;
                        Attachments.IsChageUpload4 = true;
                        Attachments.Upload4Extension = Extension;
                        Attachments.Upload4 = fileData.DataArray;
                    }
                    else if (Flag == 5)
                    {
                        Attachments.IsConfirmUpload5 = false;
                        Attachments.IsChageUpload5 = true;
                        Attachments.Upload5Extension = Extension;
                        Attachments.Upload5 = fileData.DataArray;
                    }
                }
                else
                {
                    ShowMessage(ToastNotificationType.Warning, TranslateLabel.Get("FileSizeMustNotExceed") + ((decimal)FileSize / 1048576).ToString() + " Mb", 5).ConfigureAwait(true);
                }
            }
            else
            {
                ShowMessage(ToastNotificationType.Warning, TranslateLabel.Get("FileTypesIncorrect"), 5).ConfigureAwait(true);
            }
        }
        /// <summary>
        /// Empties the slot in Flag: its bytes become null and its extension empty. It is marked
        /// unconfirmed with IsChageUpload set, so the next upload pass posts it. A Flag outside 1
        /// to 5 changes nothing.
        /// </summary>
        public void DeleteFile()
        {
            if (Flag == 1)
            {
                Attachments.IsConfirmUpload1 = false;
                Attachments.IsChageUpload1 = true;
                Attachments.Upload1Extension = string.Empty;
                Attachments.Upload1 = null;
            }
            else if (Flag == 2)
            {
                Attachments.IsConfirmUpload2 = false;
                Attachments.IsChageUpload2 = true;
                Attachments.Upload2Extension = string.Empty;
                Attachments.Upload2 = null;
            }
            else if (Flag == 3)
            {
                Attachments.IsConfirmUpload3 = false;
                Attachments.IsChageUpload3 = true;
                Attachments.Upload3Extension = string.Empty;
                Attachments.Upload3 = null;
            }
            else if (Flag == 4)
            {
                Attachments.IsConfirmUpload4 = false;
                Attachments.IsChageUpload4 = true;
                Attachments.Upload4Extension = string.Empty;
                Attachments.Upload4 = null;
            }
            else if (Flag == 5)
            {
                Attachments.IsConfirmUpload5 = false;
                Attachments.IsChageUpload5 = true;
                Attachments.Upload5Extension = string.Empty;
                Attachments.Upload5 = null;
            }
        }
        /// <summary>
        /// Written by CheckFileFormat and CheckFileImage, read by GetFile; only the most recent
        /// successful check's value survives.
        /// </summary>
        public string Extension
        {
            get { return extension; }
            set
            {
                extension = value;
                OnPropertyChanged(nameof(Extension));
            }
        }

        /// <summary>
        /// Compares the file's extension, taken with its leading dot, against each allowed entry in
        /// exactly lower or upper form. For example, with "png" allowed, ".png" and ".PNG" match
        /// but ".Png" does not. A file name with no extension never matches. On a match, Extension
        /// is set and the method stops at the first hit.
        /// </summary>
        public bool CheckFileFormat(string fileName)
        {
            // FileExtension must already have been loaded by GetFileExtension, because the loop
            // reads its Length.
            string[] fileType = FileExtension;
            string extension = Path.GetExtension(fileName);

            for (int i = 0; i < fileType.Length; i++)
            {
                if (extension == ("." + fileType[i]) || extension == ("." + fileType[i].ToUpper()))
                {
                    Extension = extension;
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Same matching as CheckFileFormat, but with the entry "pdf" removed first, so only the
        /// other allowed types count as images. On a match it records ".jpg" as the extension,
        /// because GetFile then passes the bytes through the resize service.
        /// </summary>
        public bool CheckFileImage(string fileName)
        {
            string[] fileType = FileExtension;
            fileType = fileType.Where(x => x != "pdf").ToArray();
            string extension = Path.GetExtension(fileName);

            for (int i = 0; i < fileType.Length; i++)
            {
                if (extension == ("." + fileType[i]) || extension == ("." + fileType[i].ToUpper()))
                {
                    Extension = ".jpg";
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Reads the allowed extensions as a JSON string and splits it on commas; for example,
        /// "jpg,png,pdf" becomes {"jpg","png","pdf"}. Trim applies to the whole string only, so any
        /// spaces around the commas stay inside the entries that CheckFileFormat compares.
        /// </summary>
        public async Task GetFileExtension()
        {
            var result = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Attachment/GetFileExtension/", HttpMethod.Get, null).ConfigureAwait(false);

            string resultText = string.Empty;

            if (result != null && result.Content != null && result.StatusCode == HttpStatusCode.OK)
            {
                var resultJsonString = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
                var obj = JsonConvert.DeserializeObject<string>(resultJsonString);

                FileExtension = obj.Trim().Split(',').ToArray();
            }
            else
            {
                ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }
        /// <summary>
        /// Reads the size limit as a JSON integer of bytes. Setting FileSize also refreshes the
        /// ShowFileSize text; for example, 2097152 shows as 2 megabytes.
        /// </summary>
        public async Task GetFileSize()
        {
            var result = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Attachment/GetAttachmentFileSize/", HttpMethod.Get, null).ConfigureAwait(false);

            string resultJsonString = string.Empty;

            if (result != null && result.Content != null && result.StatusCode == HttpStatusCode.OK)
            {
                resultJsonString = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
                FileSize = JsonConvert.DeserializeObject<int>(resultJsonString);
            }
            else
            {
                ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Takes a DTO property name. For "Upload1" to "Upload5" it updates that slot's display
        /// flag and size label; any other name skips straight to the button decision. Nothing in
        /// the method is awaited, so it finishes synchronously.
        /// </summary>
        public async Task CascadeData(string propertyName)
        {
            if (propertyName == nameof(AttachmentsDTO.Upload1))
            {
                if (Attachments.Upload1 != null)
                {
                    Upload1Img = true;
                }
                else
                {
                    Upload1Img = false;
                }
                OnPropertyChanged(nameof(Upload1FileSize));
            }
            else if (propertyName == nameof(AttachmentsDTO.Upload2))
            {
                if (Attachments.Upload2 != null)
                {
                    Upload2Img = true;
                }
                else
                {
                    Upload2Img = false;
                }
                OnPropertyChanged(nameof(Upload2FileSize));
            }
            else if (propertyName == nameof(AttachmentsDTO.Upload3))
            {
                if (Attachments.Upload3 != null)
                {
                    Upload3Img = true;
                }
                else
                {
                    Upload3Img = false;
                }
                OnPropertyChanged(nameof(Upload3FileSize));
            }
            else if (propertyName == nameof(AttachmentsDTO.Upload4))
            {
                if (Attachments.Upload4 != null)
                {
                    Upload4Img = true;
                }
                else
                {
                    Upload4Img = false;
                }
                OnPropertyChanged(nameof(Upload4FileSize));
            }
            else if (propertyName == nameof(AttachmentsDTO.Upload5))
            {
                if (Attachments.Upload5 != null)
                {
                    Upload5Img = true;
                }
                else
                {
                    Upload5Img = false;
                }
                OnPropertyChanged(nameof(Upload5FileSize));
            }

            // The first test asks whether any slot is unconfirmed while it either had server data
            // or currently holds bytes. The inner test then requires at least one IsChageUpload
            // flag to be set.
            if (
                (Upload1DbData == true && Attachments.IsConfirmUpload1 == false)
                || (Attachments.Upload1 != null && Attachments.IsConfirmUpload1 == false) ||

                (Upload2DbData == true && Attachments.IsConfirmUpload2 == false)
                || (Attachments.Upload2 != null && Attachments.IsConfirmUpload2 == false) ||

                (Upload3DbData == true && Attachments.IsConfirmUpload3 == false)
                || (Attachments.Upload3 != null && Attachments.IsConfirmUpload3 == false) ||

                (Upload4DbData == true && Attachments.IsConfirmUpload4 == false)
                || (Attachments.Upload4 != null && Attachments.IsConfirmUpload4 == false) ||

                (Upload5DbData == true && Attachments.IsConfirmUpload5 == false)
                || (Attachments.Upload5 != null && Attachments.IsConfirmUpload5 == false))
            {

                // Example: the server returned slot 1 confirmed, and the user picks a file for
                // slot 2. Slot 2 then holds bytes, is unconfirmed and has IsChageUpload2 set, so
                // the button is enabled. If the user deletes a slot that never had server data
                // while all other slots are confirmed, the first test fails and the button stays
                // disabled even though IsChageUpload is true for that slot.
                if (Attachments.IsChageUpload1 || Attachments.IsChageUpload2 ||
                    Attachments.IsChageUpload3 || Attachments.IsChageUpload4 ||
                    Attachments.IsChageUpload5)
                {
                    IsBtnUpload = true;
                }
                else
                {
                    IsBtnUpload = false;
                }
            }
            else
            {
                IsBtnUpload = false;
            }
        }

        /// <summary>
        /// Replaced by a fresh DTO before each slot POST; only the slot's bytes, extension and
        /// IsChageUpload flag are filled in.
        /// </summary>
        public AttachmentsDTO AttachmentsTemp
        {
            get { return attachmentsTemp; }
            set
            {
                SetProperty(ref attachmentsTemp, value);
                OnPropertyChanged(nameof(AttachmentsTemp));
            }
        }
        /// <summary>
        /// Reset at the start of every UploadAttachments pass, so each error toast lists only the
        /// failures from that pass.
        /// </summary>
        public List<string> Message
        {
            get { return message; }
            set
            {
                message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        /// <summary>
        /// Handles the slots one after another, each with its own awaited POST. A slot is sent only
        /// when it is unconfirmed and its IsChageUpload flag is set; every other slot, including an
        /// empty one, is marked confirmed. After all five slots, any unconfirmed slot produces a
        /// single error toast; otherwise the email request is sent.
        /// </summary>
        public async Task UploadAttachments()
        {
            Message = new List<string>();

            if (Attachments.IsConfirmUpload1 == false && Attachments.IsChageUpload1 == true)
            {
                AttachmentsTemp = new AttachmentsDTO();
                AttachmentsTemp.Upload1 = Attachments.Upload1;
                AttachmentsTemp.Upload1Extension = Attachments.Upload1Extension;
                AttachmentsTemp.IsChageUpload1 = Attachments.IsChageUpload1;
                // The scratch DTO goes with the user's current language. The response decides the
                // slot's outcome: BadRequest, OK, any other status, or no response at all.
                var result = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Attachment/PostUploadAttachments/", HttpMethod.Post, AttachmentsTemp, Settings.CurrentUserLanguage).ConfigureAwait(false);

                if (result != null && result.Content != null)
                {
                    // On BadRequest the response body is kept for the final toast and the slot is
                    // emptied. IsChageUpload1 stays true, so the next pass posts this slot again,
                    // now with no bytes, unless a new file is chosen first.
                    if (result.StatusCode == HttpStatusCode.BadRequest)
                    {
                        var resultString = await result.Content.ReadAsStringAsync();
                        Message.Add(resultString);

                        Attachments.IsConfirmUpload1 = false;
                        Attachments.Upload1 = null;
                        Attachments.Upload1Extension = string.Empty;
                    }
                    else if (result.StatusCode == HttpStatusCode.OK)
                    {
                        Attachments.IsConfirmUpload1 = true;
                        Attachments.IsChageUpload1 = false;
                    }
                }
                else
                {
                    ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
                }
            }
            else
            {
                // Slots with nothing pending count as done, which is what lets BtnUpload test all
                // five IsConfirmUpload flags.
                Attachments.IsConfirmUpload1 = true;
            }

            // Slot 2 follows the same send, BadRequest, OK and skip rules as slot 1.
            if (Attachments.IsConfirmUpload2 == false && Attachments.IsChageUpload2 == true)
            {
                AttachmentsTemp = new AttachmentsDTO();
                AttachmentsTemp.Upload2 = Attachments.Upload2;
                AttachmentsTemp.Upload2Extension = Attachments.Upload2Extension;
                AttachmentsTemp.IsChageUpload2 = Attachments.IsChageUpload2;
                var result1 = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Attachment/PostUploadAttachments/", HttpMethod.Post, AttachmentsTemp, Settings.CurrentUserLanguage).ConfigureAwait(false);

                if (result1 != null && result1.Content != null)
                {
                    if (result1.StatusCode == HttpStatusCode.BadRequest)
                    {
                        var resultString = await result1.Content.ReadAsStringAsync();
                        Message.Add(resultString);

                        Attachments.IsConfirmUpload2 = false;
                        Attachments.Upload2 = null;
                        Attachments.Upload2Extension = string.Empty;
                    }
                    else if (result1.StatusCode == HttpStatusCode.OK)
                    {
                        Attachments.IsConfirmUpload2 = true;
                        Attachments.IsChageUpload2 = false;
                    }
                }
                else
                {
                    ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
                }
            }
            else
            {
                Attachments.IsConfirmUpload2 = true;
            }

            // Slot 3 follows the same rules as slot 1.
            if (Attachments.IsConfirmUpload3 == false && Attachments.IsChageUpload3 == true)
            {
                AttachmentsTemp = new AttachmentsDTO();
                AttachmentsTemp.Upload3 = Attachments.Upload3;
                AttachmentsTemp.Upload3Extension = Attachments.Upload3Extension;
                AttachmentsTemp.IsChageUpload3 = Attachments.IsChageUpload3;
                var result3 = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Attachment/PostUploadAttachments/", HttpMethod.Post, AttachmentsTemp, Settings.CurrentUserLanguage).ConfigureAwait(false);

                if (result3 != null && result3.Content != null)
                {
                    if (result3.StatusCode == HttpStatusCode.BadRequest)
                    {
                        var resultString = await result3.Content.ReadAsStringAsync();
                        Message.Add(resultString);

                        Attachments.IsConfirmUpload3 = false;
                        Attachments.Upload3 = null;
                        Attachments.Upload3Extension = string.Empty;
                    }
                    else if (result3.StatusCode == HttpStatusCode.OK)
                    {
                        Attachments.IsConfirmUpload3 = true;
                        Attachments.IsChageUpload3 = false;
                    }
                }
                else
                {
                    ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
                }
            }
            else
            {
                Attachments.IsConfirmUpload3 = true;
            }

            // Slot 4 follows the same rules as slot 1.
            if (Attachments.IsConfirmUpload4 == false && Attachments.IsChageUpload4 == true)
            {
                AttachmentsTemp = new AttachmentsDTO();
                AttachmentsTemp.Upload4 = Attachments.Upload4;
                AttachmentsTemp.Upload4Extension = Attachments.Upload4Extension;
                AttachmentsTemp.IsChageUpload4 = Attachments.IsChageUpload4;
                var result4 = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Attachment/PostUploadAttachments/", HttpMethod.Post, AttachmentsTemp, Settings.CurrentUserLanguage).ConfigureAwait(false);

                if (result4 != null && result4.Content != null)
                {
                    if (result4.StatusCode == HttpStatusCode.BadRequest)
                    {
                        var resultString = await result4.Content.ReadAsStringAsync();
                        Message.Add(resultString);

                        Attachments.IsConfirmUpload4 = false;
                        Attachments.Upload4 = null;
                        Attachments.Upload4Extension = string.Empty;
                    }
                    else if (result4.StatusCode == HttpStatusCode.OK)
                    {
                        Attachments.IsConfirmUpload4 = true;
                        Attachments.IsChageUpload4 = false;
                    }
                }
                else
                {
                    ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
                }
            }
            else
            {
                Attachments.IsConfirmUpload4 = true;
            }

            // Slot 5 follows the same rules as slot 1.
            if (Attachments.IsConfirmUpload5 == false && Attachments.IsChageUpload5 == true)
            {
                AttachmentsTemp = new AttachmentsDTO();
                AttachmentsTemp.Upload5 = Attachments.Upload5;
                AttachmentsTemp.Upload5Extension = Attachments.Upload5Extension;
                AttachmentsTemp.IsChageUpload5 = Attachments.IsChageUpload5;
                var result5 = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Attachment/PostUploadAttachments/", HttpMethod.Post, AttachmentsTemp, Settings.CurrentUserLanguage).ConfigureAwait(false);

                if (result5 != null && result5.Content != null)
                {
                    if (result5.StatusCode == HttpStatusCode.BadRequest)
                    {
                        var resultString = await result5.Content.ReadAsStringAsync();
                        Message.Add(resultString);

                        Attachments.IsConfirmUpload5 = false;
                        Attachments.Upload5 = null;
                        Attachments.Upload5Extension = string.Empty;
                    }
                    else if (result5.StatusCode == HttpStatusCode.OK)
                    {
                        Attachments.IsConfirmUpload5 = true;
                        Attachments.IsChageUpload5 = false;
                    }
                }
                else
                {
                    ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
                }
            }
            else
            {
                Attachments.IsConfirmUpload5 = true;
            }

            // If a slot failed without a BadRequest body, Message is empty, and the toast text is
            // then an empty string.
            if (Attachments.IsConfirmUpload1 == false ||
                Attachments.IsConfirmUpload2 == false ||
                Attachments.IsConfirmUpload3 == false ||
                Attachments.IsConfirmUpload4 == false ||
                Attachments.IsConfirmUpload5 == false)
            {
                ShowMessage(ToastNotificationType.Error, string.Join("\n", Message), 5).ConfigureAwait(false);
            }
            else
            {
                // Sent only when every slot is confirmed, with no body and the current language.
                // Only a BadRequest response produces a toast here; OK and any other status are
                // silent, and BtnUpload then reports success.
                var result9 = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(API.BaseUrl + "Attachment/PostSendEmailAttachments/", HttpMethod.Post, null, Settings.CurrentUserLanguage).ConfigureAwait(false);

                if (result9 != null && result9.Content != null)
                {
                    if (result9.StatusCode == HttpStatusCode.BadRequest)
                    {
                        var resultString = await result9.Content.ReadAsStringAsync();
                        ShowMessage(ToastNotificationType.Error, string.Join("\n", new string[] { resultString }), 5).ConfigureAwait(false);
                    }
                }
                else
                {
                    ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
                }
            }
        }
        /// <summary>
        /// Writes the bytes to a file named after filename and opens it in the platform document
        /// viewer on the main thread. Android writes through the external storage writer service.
        /// iOS writes into local storage, replacing any file with the same name, and blocks on each
        /// storage task with Result. On any other platform the path stays empty and nothing opens.
        /// </summary>
        public static async void ViewFile(byte[] fileBytes, string filename)
        {

            Device.BeginInvokeOnMainThread(() =>
            {
                var filePath = "";
                string contentType = string.Empty;

                if (Device.OS == TargetPlatform.Android)
                {
                    filePath = Resolver.Resolve<IAndroidExternalStorageWriter>().CreateFile(filename, fileBytes.ToArray());
                }
                else if (Device.OS == TargetPlatform.iOS)
                {
                    using (MemoryStream stream = new MemoryStream(fileBytes))
                    {
                        PCLStorage.IFile file = PCLStorage.FileSystem.Current.LocalStorage.CreateFileAsync(filename, PCLStorage.CreationCollisionOption.ReplaceExisting).Result;
                        using (Stream fileStream = file.OpenAsync(PCLStorage.FileAccess.ReadAndWrite).Result)
                        {
                            stream.CopyTo(fileStream);
                        }
                        filePath = file.Path;
                    }
                }

                // Also covers an Android writer that returns an empty path: nothing is shown in
                // that case.
                if (string.IsNullOrEmpty(filePath))
                    return;

                IDocumentViewer viewer = Resolver.Resolve<IDocumentViewer>();
                string extension = Path.GetExtension(filename);
                // The content type follows the name's extension, compared without regard to case;
                // for example, "IDCard.JPG" gives "image/jpeg". Extensions outside pdf, png, the
                // jpeg family and bmp leave an empty content type, which is still passed to the
                // viewer.
                if (string.Equals(extension ?? "", ".pdf", StringComparison.OrdinalIgnoreCase))
                    contentType = "application/pdf";
                else if (string.Equals(extension ?? "", ".png", StringComparison.OrdinalIgnoreCase))
                    contentType = "image/png";
                else if (string.Equals(extension ?? "", ".jpg", StringComparison.OrdinalIgnoreCase) || string.Equals(extension ?? "", ".jpeg", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(extension ?? "", ".jpe", StringComparison.OrdinalIgnoreCase) || string.Equals(extension ?? "", ".jfif", StringComparison.OrdinalIgnoreCase))
                    contentType = "image/jpeg";
                else if (string.Equals(extension ?? "", ".bmp", StringComparison.OrdinalIgnoreCase))
                    contentType = "image/bmp";

                // Any exception from the viewer is swallowed, so a file that cannot be opened
                // shows no message.
                try
                {
                    viewer.ShowDocumentFile(filePath, contentType);
                }
                catch (Exception)
                {
                }
            });
        }
        #endregion
        /// <summary>
        /// Copies only IsCorporation and IsPersonal from the account information into Attachments.
        /// Those two flags choose the slot labels and the file names used by OpenFile. If the
        /// request fails, a toast is shown and both flags keep whatever values they had, which for
        /// an account type that is not exactly one of the two means the personal labels are shown
        /// and slots 1 to 4 open nothing.
        /// </summary>
        public async Task GetPersonalityType()
        {
            var result = await HttpClientExtension.HttpClientInstance.SendAsyncWithToken(
                API.BaseUrl + "MyInformation/GetMyInformation",
                HttpMethod.Get,
                null, Settings.CurrentUserLanguage).ConfigureAwait(false);

            string resultJsonString = string.Empty;

            if (result != null && result.Content != null && result.StatusCode == HttpStatusCode.OK)
            {
                resultJsonString = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
                ByRegisterUserDTO obj = JsonConvert.DeserializeObject<ByRegisterUserDTO>(resultJsonString);
                Attachments.IsCorporation = obj.IsCorporation;
                Attachments.IsPersonal = obj.IsPersonal;
            }
            else
            {
                ShowMessage(ToastNotificationType.Error, TranslateLabel.Get("Error"), 5).ConfigureAwait(false);
            }
        }
    }
}
