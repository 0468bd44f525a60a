/*
 * Renders and saves the hotel's general settings for the signed-in account. The page first loads
 * the current user, the first settings record, the license and the Adyen payment mappings, and it
 * redirects to the login route when no authenticated user is returned. The form is built by hand
 * in BuildRenderTree. Small row helpers bind each input straight to a property of the shared
 * settings object, or to a payment mapping entry, so edits change those objects in place until
 * Save sends them back through the proxies. Image uploads are shrunk before they are stored as
 * byte arrays on settings. A one-shot timer hides the save result banner a few seconds after each
 * Save.
 */
using Microsoft.AspNetCore.Components;
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.Interfaces;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.IO;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using SixLabors.ImageSharp;
using Microsoft.Extensions.Localization;
using System.Linq;
using GuestJourney.Shared.Enums;
using System.Threading.Tasks;
using GuestJourney.Shared.DTOs.User;
using Radzen.Blazor;
using Radzen;
using GuestJourney.Client.Resources;
using System.Timers;

namespace GuestJourney.Client.Pages.Backend
{
    [Layout(typeof(Shared.MainLayoutLoggedIn))]
    [Route("/settings")]
    public class GeneralSettings : ComponentBase, IDisposable
    {
        /// <summary>
        /// Valueless attribute added to every element and embedded in the literal markup strings,
        /// so style rules that select on this attribute can match the page's elements.
        /// </summary>
        private const string Scope = "generalSettings";
        private const string InfoIcon = "<span class=\"oi oi-info\" generalSettings></span>";
        private string GuestAppUrl => navigationManager.BaseUri;

        [Inject]
        private IStringLocalizer<Resources.App> Localizer { get; set; }

        /// <summary>
        /// Cascaded from an ancestor, which receives the account id once loading is done; a default
        /// (unset) EventCallback completes without doing anything.
        /// </summary>
        [CascadingParameter] protected EventCallback<string> UpdateHotelId { get; set; }

        [Inject]
        private IGeneralSettingsProxy GeneralSettingsProxy { get; set; }

        [Inject]
        private IPaymentMappingsProxy PaymentMappingsProxy { get; set; }

        [Inject]
        private IAccountProxy AccountProxy { get; set; }

        [Inject]
        private ILicenseProxy LicenseProxy { get; set; }

        [Inject]
        NavigationManager navigationManager { get; set; }

        /// <summary>
        /// Null until OnInitializedAsync has loaded it, and also null when the proxy returns no
        /// record; the form and the Save button render only when it is non-null.
        /// </summary>
        public GeneralSettingsDTO settings { get; set; }
        public List<PaymentMappingDTO> paymentMappingsAdyen { get; set; }
        public LicenseDTO license { get; set; }

        /// <summary>
        /// Filled by the component reference capture in RenderEditorRow after the editors render.
        /// </summary>
        private RadzenHtmlEditor myHtmlEditorDE;
        private RadzenHtmlEditor myHtmlEditorEN;

        /// <summary>
        /// showInfoSave shows the result banner, isSaved picks its text and colour, and isSaving
        /// disables the Save button while the proxy calls run.
        /// </summary>
        private bool showInfoSave;
        private bool isSaved;
        private bool isSaving;

        /// <summary>
        /// Only one delete flag is set at a time, by RemovePicture or RemoveLogo; Remove reads them
        /// to know what the confirmation dialog is for.
        /// </summary>
        private bool showDeleteDialog;
        private bool deletePicture;
        private bool deleteLogo;

        private CurrentUserDTO account { get; set; }

        private System.Timers.Timer timer;

        /// <summary>
        /// The loads run one after another, and each call after the login check needs account.Id,
        /// so that check has to come first.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            showInfoSave = false;

            this.account = await AccountProxy.CurrentUser();

            // Leaves before any settings load, so settings stays null and nothing but an empty
            // page renders before the redirect; the timer is never created in this case.
            if (this.account == null || !this.account.IsAuthenticated)
            {
                navigationManager.NavigateTo("/login/false");
                return;
            }

            // Only the first record is used; an empty list leaves settings null and hides the
            // form.
            List<GeneralSettingsDTO> data = await this.GeneralSettingsProxy.GetItems(Languages.Deutsch, account.Id);
            this.settings = data.FirstOrDefault();
            

            this.license = await LicenseProxy.GetItem(account.Id);

            // Tells the enclosing layout which hotel (account) is active.
            await this.UpdateHotelId.InvokeAsync(account.Id);

            this.paymentMappingsAdyen = await PaymentMappingsProxy.GetItemsAdyen(account.Id);

            // Created disabled; Save enables it, and TimerEvent disables it again after 5000 ms,
            // so each save shows the banner once for about five seconds.
            timer = new System.Timers.Timer(5000);
            timer.Elapsed += TimerEvent;
        }

        /// <summary>
        /// Bound to the Save button's click, which is only rendered once settings is loaded. The
        /// button is disabled while isSaving is true. The payment mappings are saved before the
        /// settings, and only when the license allows Adyen.
        /// </summary>
        private async Task Save()
        {
            this.isSaving = true;

            // Without a license, or without the Adyen flag, the mapping list is neither shown nor
            // sent.
            if (license != null && license.Adyen)
            {
                await PaymentMappingsProxy.PutItem(paymentMappingsAdyen);
            }

            // An empty Id marks settings that have never been stored, so they are posted instead
            // of put.
            if (this.settings.Id == Guid.Empty)
            {
                this.isSaved = await this.GeneralSettingsProxy.PostItem(settings);

                // Reloads after the post so settings takes the stored record's Id; if that Id is
                // no longer empty, the next Save goes through PutItem instead of posting again.
                List<GeneralSettingsDTO> data = await this.GeneralSettingsProxy.GetItems(Languages.Deutsch, account.Id);
                this.settings = data.FirstOrDefault();
            }
            else
            {
                // The put result alone decides the banner; the result of the mapping save above
                // does not affect isSaved.
                this.isSaved = await this.GeneralSettingsProxy.PutItem(settings.Id, this.settings);
            }
           
            this.isSaving = false;

            // Shows the banner and starts the countdown that TimerEvent ends.
            showInfoSave = true;
            timer.Enabled = true;
        }

        /// <summary>
        /// Runs when the timer fires. It hides the banner and disables the timer so it does not
        /// repeat, then asks for a re-render because the change does not come from a UI event.
        /// </summary>
        public void TimerEvent(Object source, ElapsedEventArgs e)
        {
            this.showInfoSave = false;
            timer.Enabled = false;
            StateHasChanged();
        }

        /// <summary>
        /// Takes the selected files, and for every file whose content type contains "image" in any
        /// letter case it stores the bytes and the type on settings.Logo and settings.LogoType.
        /// With several files, each one overwrites the previous, so the last image in the list
        /// wins.
        /// </summary>
        private async Task UploadLogo(InputFileChangeEventArgs e)
        {
            try
            {
                // Accepts at most 10 files; the framework throws when more are selected.
                var listFiles = e.GetMultipleFiles(10);

                foreach (var file in listFiles)
                {                    
                    if (file.ContentType.ToUpper().Contains("IMAGE"))
                    {
                        var resizedFile = file;
                        // The size limit is passed as the file's own size so the whole file can be
                        // read; the image is loaded only to learn its pixel dimensions.
                        using var original = file.OpenReadStream(file.Size);
                        using var image = await Image.LoadAsync(original);
                        // Resizes only when both sides exceed the 854x480 frame in either
                        // orientation. For example, 1000 wide by 600 high passes the first test
                        // (600 > 480 and 1000 > 854). A 2000 by 300 banner passes neither test and
                        // is kept as it is.
                        if (image.Height > 480 && image.Width > 854 || image.Height > 854 && image.Width > 480)
                        {
                            // Portrait images get a 480-wide by 854-high bound and landscape or
                            // square ones get 854 by 480. The browser scales them to fit inside
                            // that bound, so 1000x600 becomes about 800x480.
                            if (image.Height > image.Width)
                            {
                                resizedFile = await file.RequestImageFileAsync(file.ContentType, 480, 854);
                            } else
                            {
                                resizedFile = await file.RequestImageFileAsync(file.ContentType, 854, 480);
                            }                            
                        }

                        // The buffer is sized to the possibly resized file; ReadFully fills it
                        // even when the stream returns the data in several chunks.
                        var buf = new byte[resizedFile.Size];

                        using (var stream = resizedFile.OpenReadStream(resizedFile.Size))
                        {                            
                            await ReadFully(stream, buf);
                        }

                        // The content type comes from the original file; the resize asked for that
                        // same format, so it still describes the stored bytes.
                        this.settings.Logo = buf;
                        this.settings.LogoType = file.ContentType;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Works like UploadLogo with a larger frame, 1280x720 or 720x1280. The last image file
        /// selected replaces settings.Picture and settings.PictureType.
        /// </summary>
        private async Task UploadPicture(InputFileChangeEventArgs e)
        {
            try
            {
                var listFiles = e.GetMultipleFiles(10);

                foreach (var file in listFiles)
                {
                    if (file.ContentType.ToUpper().Contains("IMAGE"))
                    {
                        var resizedFile = file;
                        using var original = file.OpenReadStream(file.Size);
                        using var image = await Image.LoadAsync(original);
                        // For example, a 4000x3000 photo is landscape, exceeds 1280x720 and is
                        // scaled to fit 1280 by 720, about 960x720; a 1000x1000 image is not
                        // resized.
                        if (image.Height > 720 && image.Width > 1280 || image.Height > 1280 && image.Width > 720)
                        {
                            if (image.Height > image.Width)
                            {
                                resizedFile = await file.RequestImageFileAsync(file.ContentType, 720, 1280);
                            }
                            else
                            {
                                resizedFile = await file.RequestImageFileAsync(file.ContentType, 1280, 720);
                            }
                        }

                        var buf = new byte[resizedFile.Size];

                        using (var stream = resizedFile.OpenReadStream(resizedFile.Size))
                        {
                            await ReadFully(stream, buf);
                        }

                        // Setting Picture and PictureType together is what makes the preview
                        // appear on the next render.
                        this.settings.Picture = buf;
                        this.settings.PictureType = file.ContentType;

                    }
                    
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The timer is null when initialisation ended early at the login redirect, hence the
        /// null-conditional call.
        /// </summary>
        public void Dispose()
        {
            timer?.Dispose();
        }

        /// <summary>
        /// Loops because a single ReadAsync may return fewer bytes than asked. For example, with a
        /// 1000-byte buffer it may read 512 bytes and then 488. A zero count means the stream
        /// ended, and any unread tail of the buffer stays zero.
        /// </summary>
        private static async Task ReadFully(Stream stream, byte[] buffer)
        {
            var read = 0;
            while (read < buffer.Length)
            {
                var count = await stream.ReadAsync(buffer.AsMemory(read));
                if (count == 0)
                {
                    break;
                }
                read += count;
            }
        }

        /// <summary>
        /// Runs when the homepage field gets focus. An empty or null value is seeded with the
        /// scheme so the user only types the host; a value that is already filled is left alone.
        /// </summary>
        private void CheckWebsite()
        {
            if (settings.HotelHomepage == null || settings.HotelHomepage == "")
            {
                settings.HotelHomepage = "https://";
            }
        }

        /// <summary>
        /// Runs when the chat name field loses focus and clears any name longer than three
        /// characters, so "ABC" is kept and "ABCD" becomes empty. The input also carries maxlength
        /// 3.
        /// </summary>
        private void CheckChatName()
        {
            if (settings.ChatName != null && settings.ChatName.Length > 3)
            {
                settings.ChatName = "";
            }
        }

        /// <summary>
        /// Only opens the confirmation dialog; nothing is removed until Remove runs.
        /// </summary>
        private void RemovePicture()
        {
            deletePicture = true;
            showDeleteDialog = true;
        }

        private void RemoveLogo()
        {
            deleteLogo = true;
            showDeleteDialog = true;
        }

        /// <summary>
        /// Confirm handler of the delete dialog. The picture flag is checked first, and an empty
        /// type string is enough to hide the preview, whose condition needs a non-empty type.
        /// </summary>
        private void Remove()
        {
            if (this.deletePicture)
            {
                this.settings.Picture = null;
                this.settings.PictureType = "";
            } else if (this.deleteLogo)
            {
                this.settings.Logo = null;
                this.settings.LogoType = "";
            }

            // Resets both flags and closes the dialog, so the next remove starts clean.
            this.CancelRemove();
        }

        /// <summary>
        /// Also used as the dialog's cancel handler, leaving the image untouched.
        /// </summary>
        private void CancelRemove()
        {
            deleteLogo = false;
            deletePicture = false;
            showDeleteDialog = false;
        }

        /// <summary>
        /// Replaces the pasted HTML with whatever Functions.OnPasteText returns before the editor
        /// inserts it.
        /// </summary>
        public async Task OnPaste(HtmlEditorPasteEventArgs args)
        {
            args.Html = Functions.OnPasteText(args.Html);
        }

        /// <summary>
        /// Builds the markup by hand with RenderTreeBuilder. Sequence numbers must stay fixed for
        /// each position so the renderer can diff renders; the helpers get their own number space
        /// through OpenRegion.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The form is left out while settings is still loading or was not found.
            if (settings != null)
            {
                builder.OpenComponent<EditForm>(0);
                builder.AddAttribute(1, "Model", settings);
                // The EditContext argument is ignored; BuildForm reads settings directly, the same
                // object that was passed as Model.
                builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => BuildForm(formBuilder)));
                builder.CloseComponent();
            }

            // The overlay is rendered outside the form, after it, whenever RemovePicture or
            // RemoveLogo has set the flag.
            if (showDeleteDialog)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "backend-overlay");
                builder.AddAttribute(5, Scope);
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, Scope);

                builder.OpenElement(8, "div");
                builder.AddAttribute(9, Scope);
                builder.OpenElement(10, "label");
                builder.AddAttribute(11, "class", "text-uppercase font-bold font-size12");
                builder.AddAttribute(12, Scope);
                builder.AddContent(13, Localizer["BildLoeschen"].Value);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "backend-overlay-button");
                builder.AddAttribute(16, Scope);
                builder.OpenElement(17, "button");
                builder.AddAttribute(18, "class", "text-uppercase");
                builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelRemove));
                builder.AddAttribute(20, Scope);
                builder.AddContent(21, Localizer["Abbrechen"].Value);
                builder.CloseElement();
                builder.OpenElement(22, "button");
                builder.AddAttribute(23, "class", "text-uppercase");
                builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Remove));
                builder.AddAttribute(25, Scope);
                builder.AddContent(26, Localizer["Loeschen"].Value);
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Builds the form content in the page's section order. It holds the validator, a fixed
        /// header, the scrolling sections, the Save footer and, when set, the result banner.
        /// Section containers use numbers spaced by ten: OpenContainer takes four numbers, and the
        /// rows inside use the next free ones.
        /// </summary>
        private void BuildForm(RenderTreeBuilder builder)
        {
            // Validates the Model's data annotations; the form has no submit callback, and Save
            // runs from the button's click.
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "backend-content");
            builder.AddAttribute(3, Scope);

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "header-fixed");
            builder.AddAttribute(6, Scope);
            builder.OpenElement(7, "label");
            builder.AddAttribute(8, Scope);
            builder.AddContent(9, Localizer["Einstellungen"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "content-footer");
            builder.AddAttribute(12, Scope);

            // Links to the guest app
            OpenContainer(builder, 20, "OnlineBereich", null);
            // Read-only rows that show the guest app addresses for this hotel id as links opening
            // in a new tab.
            RenderLinkRow(builder, 24, "ChatLink", "HilfeHoteldatenLinkChat", GuestAppUrl + "Hotel/" + settings.HotelId);
            RenderLinkRow(builder, 25, "GaestemappeLink", "HilfeHoteldatenLinkGaestemappe", GuestAppUrl + "Home/guestinformation/" + settings.HotelId);
            RenderLinkRow(builder, 26, "AktiveLinksLink", null, GuestAppUrl + "Links/" + settings.HotelId);
            builder.CloseElement();

            // Hotel data
            OpenContainer(builder, 30, "Hoteldaten", null);
            RenderTextRow(builder, 34, Localizer["Hotelname"].Value, null, settings.HotelName, value => settings.HotelName = value, () => settings.HotelName);
            RenderTextRow(builder, 35, Localizer["Strasse"].Value, null, settings.HotelStreet, value => settings.HotelStreet = value, () => settings.HotelStreet);
            RenderTextRow(builder, 36, Localizer["Plz"].Value, null, settings.HotelPostalCode, value => settings.HotelPostalCode = value, () => settings.HotelPostalCode);
            RenderTextRow(builder, 37, Localizer["Ort"].Value, null, settings.HotelCity, value => settings.HotelCity = value, () => settings.HotelCity);
            RenderTextRow(builder, 38, Localizer["Nation"].Value, null, settings.HotelCountry, value => settings.HotelCountry = value, () => settings.HotelCountry);
            RenderTextRow(builder, 39, Localizer["Telefon"].Value, null, settings.HotelTelefon, value => settings.HotelTelefon = value, () => settings.HotelTelefon);
            RenderTextRow(builder, 40, Localizer["Fax"].Value, null, settings.HotelFax, value => settings.HotelFax = value, () => settings.HotelFax);
            RenderTextRow(builder, 41, Localizer["Email"].Value, null, settings.HotelEmail, value => settings.HotelEmail = value, () => settings.HotelEmail);
            // The focus handler is passed as an extra attribute; CheckWebsite fills in the scheme
            // when the field is empty.
            RenderTextRow(builder, 42, Localizer["Homepage"].Value, null, settings.HotelHomepage, value => settings.HotelHomepage = value, () => settings.HotelHomepage,
                new Dictionary<string, object>
                {
                    { "onfocus", EventCallback.Factory.Create<FocusEventArgs>(this, CheckWebsite) }
                });
            // Latitude and longitude are bound as plain text and share one tooltip key.
            RenderTextRow(builder, 43, "Latitude (GPS)", "HilfeHoteldatenGPS", settings.Latitude, value => settings.Latitude = value, () => settings.Latitude);
            RenderTextRow(builder, 44, "Longitude (GPS)", "HilfeHoteldatenGPS", settings.Longitude, value => settings.Longitude = value, () => settings.Longitude);
            RenderSelectRow(builder, 45, "Waehrung", settings.Currency, value => settings.Currency = value, () => settings.Currency);
            builder.CloseElement();

            // Picture
            OpenContainer(builder, 50, "Bild", "HilfeHoteldatenBild");
            // The accept value only filters the browser's file picker; UploadPicture still checks
            // the content type itself.
            RenderUploadRow(builder, 54, UploadPicture, ".bmp,.png,.jpeg,.jpg");
            // The preview needs both the bytes and a non-empty type, because the type goes into
            // the data URL.
            if (settings.Picture != null && settings.PictureType != null && settings.PictureType != "")
            {
                RenderImagePreview(builder, 55, settings.PictureType, settings.Picture, RemovePicture);
            }
            builder.CloseElement();

            // Logo
            OpenContainer(builder, 60, "Logo", "HilfeHoteldatenLogo");
            // The logo picker accepts any image type; UploadLogo applies the smaller 854x480
            // frame.
            RenderUploadRow(builder, 64, UploadLogo, "image/*");
            if (settings.Logo != null && settings.LogoType != null && settings.LogoType != "")
            {
                RenderImagePreview(builder, 65, settings.LogoType, settings.Logo, RemoveLogo);
            }
            builder.CloseElement();

            // Further settings
            OpenContainer(builder, 70, "WeitereEinstellungen", null);
            RenderCheckboxRow(builder, 74, "EnglischAnzeigen", settings.DisplayEnglischLanguage, value => settings.DisplayEnglischLanguage = value, () => settings.DisplayEnglischLanguage);
            RenderCheckboxRow(builder, 75, "GastdatenPflichtFuerCheckin", settings.GuestDataMandatoryForCheckin, value => settings.GuestDataMandatoryForCheckin = value, () => settings.GuestDataMandatoryForCheckin);
            RenderCheckboxRow(builder, 76, "ChatDeaktivieren", settings.NoChat, value => settings.NoChat = value, () => settings.NoChat);
            RenderCheckboxRow(builder, 77, "ChatFuerGastDeaktivieren", settings.NoGuestChat, value => settings.NoGuestChat = value, () => settings.NoGuestChat);
            RenderCheckboxRow(builder, 78, "KeinCheckInMoeglich", settings.NoCheckIn, value => settings.NoCheckIn = value, () => settings.NoCheckIn);
            RenderCheckboxRow(builder, 79, "KeinCheckOutMoeglich", settings.NoCheckOut, value => settings.NoCheckOut = value, () => settings.NoCheckOut);
            RenderCheckboxRow(builder, 80, "KeinCheckOutMitOffenemSaldoMoeglich", settings.NoCheckOutWithOutstandingAmount, value => settings.NoCheckOutWithOutstandingAmount = value, () => settings.NoCheckOutWithOutstandingAmount);
            RenderCheckboxRow(builder, 81, "RechnungSplittenMoeglich", settings.SplitInvoice, value => settings.SplitInvoice = value, () => settings.SplitInvoice);
            RenderCheckboxRow(builder, 82, "ButtonGaestedatenAusblenden", settings.HideGuestDataButton, value => settings.HideGuestDataButton = value, () => settings.HideGuestDataButton);
            RenderCheckboxRow(builder, 83, "ButtonGaesteInformationAusblenden", settings.HideGuestInformationButton, value => settings.HideGuestInformationButton = value, () => settings.HideGuestInformationButton);
            RenderCheckboxRow(builder, 84, "ButtonHotelInformationAusblenden", settings.HideHotelInformationButton, value => settings.HideHotelInformationButton = value, () => settings.HideHotelInformationButton);
            RenderCheckboxRow(builder, 85, "ButtonRechnungAusblenden", settings.HideInvoiceButton, value => settings.HideInvoiceButton = value, () => settings.HideInvoiceButton);
            // maxlength stops typing past three characters, and the blur handler clears longer
            // values that arrive some other way.
            RenderTextRow(builder, 86, Localizer["ChatName"].Value, null, settings.ChatName, value => settings.ChatName = value, () => settings.ChatName,
                new Dictionary<string, object>
                {
                    { "maxlength", "3" },
                    { "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, CheckChatName) }
                });
            RenderSelectRow(builder, 87, "Anreisezeit", settings.ArrivalTime, value => settings.ArrivalTime = value, () => settings.ArrivalTime);
            RenderSelectRow(builder, 88, "Abreisezeit", settings.DepartureTime, value => settings.DepartureTime = value, () => settings.DepartureTime);
            builder.CloseElement();

            // Cancellation policy
            OpenContainer(builder, 90, "Stornofrist", null);
            RenderEditorRow(builder, 94, "Deutsch", settings.CancellationPolicyDE, value => settings.CancellationPolicyDE = value, () => settings.CancellationPolicyDE, editor => myHtmlEditorDE = editor);
            RenderEditorRow(builder, 95, "Englisch", settings.CancellationPolicyEN, value => settings.CancellationPolicyEN = value, () => settings.CancellationPolicyEN, editor => myHtmlEditorEN = editor);
            builder.CloseElement();

            // Payment provider
            if (license != null && license.Adyen)
            {
                OpenContainer(builder, 100, "Zahlungsanbieter", null);
                RenderCheckboxRow(builder, 104, "AdyenAktiv", settings.IsAdyenActive, value => settings.IsAdyenActive = value, () => settings.IsAdyenActive);
                RenderTextRow(builder, 105, Localizer["AdyenMerchantId"].Value, null, settings.AdyenMerchantId, value => settings.AdyenMerchantId = value, () => settings.AdyenMerchantId);

                // The mapping heading and rows appear only when the account has at least one Adyen
                // mapping.
                if (paymentMappingsAdyen != null && paymentMappingsAdyen.Count > 0)
                {
                    builder.AddMarkupContent(106, "<hr generalSettings>");
                    OpenRow(builder, 107);
                    RenderLabel(builder, 110, Localizer["MappingZahlarten"].Value, null);
                    builder.CloseElement();

                    foreach (var item in paymentMappingsAdyen)
                    {
                        // Every row reuses sequence 111, so rows are matched by position on
                        // re-render. Each lambda captures its own loop item, so an edit writes to
                        // that mapping's Mapping in the list Save sends.
                        RenderTextRow(builder, 111, item.PaymentMethod, null, item.Mapping, value => item.Mapping = value, () => item.Mapping);
                    }
                }
                builder.CloseElement();
            }

            builder.CloseElement();

            builder.OpenElement(120, "div");
            builder.AddAttribute(121, "class", "footer");
            builder.AddAttribute(122, Scope);
            builder.OpenElement(123, "div");
            builder.AddAttribute(124, Scope);
            // A submit button inside the EditForm; the click handler, not the form submit, is what
            // saves.
            builder.OpenElement(125, "button");
            builder.AddAttribute(126, "type", "submit");
            // Disabled while isSaving is true; the handler's first step sets it, and the re-render
            // after that step disables the button until the proxy calls finish.
            builder.AddAttribute(127, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
            builder.AddAttribute(128, "disabled", isSaving);
            builder.AddAttribute(129, Scope);
            builder.AddContent(130, Localizer["Speichern"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // isSaved chooses both the colour class and the localized message.
            if (showInfoSave)
            {
                builder.OpenElement(131, "div");
                builder.AddAttribute(132, "class", "save-dialog " + (isSaved ? "bg-success" : "bg-danger"));
                builder.AddAttribute(133, Scope);
                builder.OpenElement(134, "label");
                builder.AddAttribute(135, Scope);
                builder.AddContent(136, isSaved ? Localizer["SpeichernErfolgreich"].Value : Localizer["SpeichernFehler"].Value);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Opens a section div that the caller must close with CloseElement after adding its rows.
        /// It uses sequence to sequence+3, so callers space sections ten apart.
        /// </summary>
        private void OpenContainer(RenderTreeBuilder builder, int sequence, string headerKey, string tooltipKey)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "content-container");
            builder.AddAttribute(sequence + 2, Scope);
            RenderLabel(builder, sequence + 3, Localizer[headerKey].Value, tooltipKey, "font-weight-bold content-header");
        }

        /// <summary>
        /// Opens a flex row div that the caller closes; it uses sequence to sequence+2, which is
        /// why the helpers start their label at 3.
        /// </summary>
        private static void OpenRow(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "form-group d-flex");
            builder.AddAttribute(sequence + 2, Scope);
        }

        /// <summary>
        /// Wrapped in a region so its fixed numbers 0 to 9 never clash with the caller's. A tooltip
        /// key adds an info icon whose data-tooltip text is localized; a null key renders only the
        /// label text.
        /// </summary>
        private void RenderLabel(RenderTreeBuilder builder, int sequence, string text, string tooltipKey, string cssClass = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "label");
            if (cssClass != null)
            {
                builder.AddAttribute(1, "class", cssClass);
            }
            builder.AddAttribute(2, Scope);
            builder.AddContent(3, text);
            if (tooltipKey != null)
            {
                builder.AddContent(4, " ");
                builder.OpenElement(5, "span");
                builder.AddAttribute(6, "data-tooltip", Localizer[tooltipKey].Value);
                builder.AddAttribute(7, "data-tooltip-position", "bottom");
                builder.AddAttribute(8, Scope);
                builder.AddMarkupContent(9, InfoIcon);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Shows the url as both the link target and the visible text.
        /// </summary>
        private void RenderLinkRow(RenderTreeBuilder builder, int sequence, string labelKey, string tooltipKey, string url)
        {
            builder.OpenRegion(sequence);
            OpenRow(builder, 0);
            RenderLabel(builder, 3, Localizer[labelKey].Value, tooltipKey);
            builder.OpenElement(4, "label");
            builder.AddAttribute(5, Scope);
            builder.OpenElement(6, "a");
            builder.AddAttribute(7, "href", url);
            builder.AddAttribute(8, "target", "_blank");
            builder.AddAttribute(9, Scope);
            builder.AddContent(10, url);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Binds an InputText through Value, ValueChanged and ValueExpression. The setter lambda
        /// writes the typed value back into the bound object, and the expression lets the
        /// EditContext find the field for validation.
        /// </summary>
        private void RenderTextRow(RenderTreeBuilder builder, int sequence, string label, string tooltipKey, string value, Action<string> setValue, Expression<Func<string>> valueExpression, IReadOnlyDictionary<string, object> attributes = null)
        {
            builder.OpenRegion(sequence);
            OpenRow(builder, 0);
            RenderLabel(builder, 3, label, tooltipKey);
            builder.OpenComponent<InputText>(4);
            if (attributes != null)
            {
                // Added before the bound attributes, so Value and the rest are applied after any
                // extra attributes.
                builder.AddMultipleAttributes(5, attributes);
            }
            builder.AddAttribute(6, "Value", value);
            builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(8, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Same binding pattern as RenderTextRow for a bool, with a localized label key instead of
        /// ready text.
        /// </summary>
        private void RenderCheckboxRow(RenderTreeBuilder builder, int sequence, string labelKey, bool value, Action<bool> setValue, Expression<Func<bool>> valueExpression)
        {
            builder.OpenRegion(sequence);
            OpenRow(builder, 0);
            RenderLabel(builder, 3, Localizer[labelKey].Value, null);
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "text-center");
            builder.AddAttribute(6, Scope);
            builder.OpenComponent<InputCheckbox>(7);
            builder.AddAttribute(8, "Value", value);
            builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
            builder.AddAttribute(10, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Lists every value of TEnum as an option whose value is the member name. InputSelect
        /// parses the chosen name back to TEnum, and the visible text is localized with the same
        /// name as the key.
        /// </summary>
        private void RenderSelectRow<TEnum>(RenderTreeBuilder builder, int sequence, string labelKey, TEnum value, Action<TEnum> setValue, Expression<Func<TEnum>> valueExpression) where TEnum : struct, Enum
        {
            builder.OpenRegion(sequence);
            OpenRow(builder, 0);
            RenderLabel(builder, 3, Localizer[labelKey].Value, null);
            builder.OpenComponent<InputSelect<TEnum>>(4);
            builder.AddAttribute(5, "required", true);
            builder.AddAttribute(6, "Value", value);
            builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<TEnum>(this, setValue));
            builder.AddAttribute(8, "ValueExpression", valueExpression);
            // The options are built in a nested fragment, so the loop's fixed numbers 0 to 4
            // repeat safely for each option.
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(optionBuilder =>
            {
                foreach (object option in Enum.GetValues(typeof(TEnum)))
                {
                    optionBuilder.OpenElement(0, "option");
                    optionBuilder.AddAttribute(1, "name", option.ToString());
                    optionBuilder.AddAttribute(2, "value", option.ToString());
                    optionBuilder.AddAttribute(3, Scope);
                    optionBuilder.AddContent(4, Localizer[option.ToString()].Value);
                    optionBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Both upload rows use the same localized label; only the handler and the accept filter
        /// differ.
        /// </summary>
        private void RenderUploadRow(RenderTreeBuilder builder, int sequence, Func<InputFileChangeEventArgs, Task> upload, string accept)
        {
            builder.OpenRegion(sequence);
            OpenRow(builder, 0);
            RenderLabel(builder, 3, Localizer["Bild"].Value + " (" + Localizer["BildAbmessungen"].Value + ")", null);
            builder.OpenComponent<InputFile>(4);
            builder.AddAttribute(5, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, upload));
            builder.AddAttribute(6, "accept", accept);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Shows the stored bytes inline as a base64 data URL, followed by an x icon whose click
        /// opens the delete dialog through the remove action.
        /// </summary>
        private void RenderImagePreview(RenderTreeBuilder builder, int sequence, string contentType, byte[] content, Action remove)
        {
            builder.OpenRegion(sequence);
            OpenRow(builder, 0);
            builder.AddMarkupContent(3, "<label generalSettings></label>");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, Scope);
            builder.OpenElement(6, "img");
            builder.AddAttribute(7, "src", "data:" + contentType + ";base64, " + Convert.ToBase64String(content));
            builder.AddAttribute(8, Scope);
            builder.CloseElement();
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, remove));
            builder.AddAttribute(11, "class", "d-inline-block");
            builder.AddAttribute(12, Scope);
            builder.AddMarkupContent(13, "<span class=\"oi oi-x\" generalSettings></span>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Hooks every editor to OnPaste so pasted HTML is rewritten first. The toolbar comes from
        /// RenderEditorTools, and the created editor instance is handed to captureEditor so the
        /// caller can keep it.
        /// </summary>
        private void RenderEditorRow(RenderTreeBuilder builder, int sequence, string languageKey, string value, Action<string> setValue, Expression<Func<string>> valueExpression, Action<RadzenHtmlEditor> captureEditor)
        {
            builder.OpenRegion(sequence);
            OpenRow(builder, 0);
            RenderLabel(builder, 3, Localizer["Stornofrist"].Value + " " + Localizer[languageKey].Value, null);
            builder.OpenComponent<RadzenHtmlEditor>(4);
            builder.AddAttribute(5, "Paste", EventCallback.Factory.Create<HtmlEditorPasteEventArgs>(this, OnPaste));
            builder.AddAttribute(6, "Style", "height:100%; min-height:300px");
            builder.AddAttribute(7, "Value", value);
            builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(9, "ValueExpression", valueExpression);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)RenderEditorTools);
            builder.AddComponentReferenceCapture(11, editor => captureEditor((RadzenHtmlEditor)editor));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Fixed toolbar: undo and redo, then text styles, then link and unlink, split by
        /// separators.
        /// </summary>
        private static void RenderEditorTools(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenHtmlEditorUndo>(0);
            builder.CloseComponent();
            builder.OpenComponent<RadzenHtmlEditorRedo>(1);
            builder.CloseComponent();
            builder.OpenComponent<RadzenHtmlEditorSeparator>(2);
            builder.CloseComponent();
            builder.OpenComponent<RadzenHtmlEditorBold>(3);
            builder.CloseComponent();
            builder.OpenComponent<RadzenHtmlEditorItalic>(4);
            builder.CloseComponent();
            builder.OpenComponent<RadzenHtmlEditorUnderline>(5);
            builder.CloseComponent();
            builder.OpenComponent<RadzenHtmlEditorStrikeThrough>(6);
            builder.CloseComponent();
            builder.OpenComponent<RadzenHtmlEditorSeparator>(7);
            builder.CloseComponent();
            builder.OpenComponent<RadzenHtmlEditorLink>(8);
            builder.CloseComponent();
            builder.OpenComponent<RadzenHtmlEditorUnlink>(9);
            builder.CloseComponent();
        }
    }
}
