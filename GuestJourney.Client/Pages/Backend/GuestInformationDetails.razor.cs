/*
 * Shows an edit form for one guest information entry in one language, and saves it through
 * IGuestInformationProxy. OnInitializedAsync checks the signed-in account and loads the DTO that
 * the form binds to. ChangeLanguage swaps in the DTO for another language and carries over the
 * fields that do not depend on language. Save either posts or puts, depending on the route id and
 * the loaded Id, and then reloads the entry. A five-second timer then hides the result banner and,
 * after a successful "save and back", returns to the list. Picture upload shrinks large images in
 * the browser before their bytes are stored on the DTO, and picture removal goes through a
 * confirmation overlay.
 */
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.DTOs.User;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Radzen;
using Radzen.Blazor;
using SixLabors.ImageSharp;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace GuestJourney.Client.Pages.Backend
{
    /// <summary>
    /// The route accepts only a GUID segment, so any other path text does not reach this page; the
    /// page renders inside the logged-in layout.
    /// </summary>
    [Layout(typeof(GuestJourney.Client.Shared.MainLayoutLoggedIn))]
    [Route("/guestinformation/{id:guid}")]
    public class GuestInformationDetails : ComponentBase, IDisposable
    {
        /// <summary>
        /// Loads, creates and updates entries; every call also passes the current language and the
        /// account Id.
        /// </summary>
        [Inject] private IGuestInformationProxy GuestInformationProxy { get; set; }
        /// <summary>
        /// Supplies the current user, whose Id is used as the account key in each proxy call and as
        /// HotelId on new DTOs.
        /// </summary>
        [Inject] private IAccountProxy AccountProxy { get; set; }
        [Inject] private IStringLocalizer<GuestJourney.Client.Resources.App> Localizer { get; set; }
        [Inject] private Microsoft.AspNetCore.Components.NavigationManager navigationManager { get; set; }
        /// <summary>
        /// Filled from the route. Every branch tests it against Guid.Empty to choose between create
        /// and update, and Save overwrites it after a successful create.
        /// </summary>
        [Parameter] public Guid id { get; set; }
        /// <summary>
        /// The EditForm model. It is null until OnInitializedAsync finishes, and BuildRenderTree
        /// renders no form while it is null.
        /// </summary>
        public GuestInformationDTO guestInformation { get; set; }
        private CurrentUserDTO account { get; set; }


        /// <summary>
        /// Controls the save result banner; Save sets it and TimerEvent clears it.
        /// </summary>
        bool showInfoSave = false;
        /// <summary>
        /// The result of the last post or put. It picks the banner colour and text, and it decides
        /// whether SaveBack navigates away.
        /// </summary>
        bool isSaved = false;
        /// <summary>
        /// Toggled by RemovePicture, Remove and CancelRemove to show or hide the picture delete
        /// overlay.
        /// </summary>
        bool showDeleteDialog = false;
        /// <summary>
        /// The key used for reloads and for the create path. It starts as Guid.Empty and is set in
        /// OnInitializedAsync, either to a fresh Guid or to the route id.
        /// </summary>
        Guid guestInformationId = new Guid();
        /// <summary>
        /// Created only for an authenticated user, so it can still be null when Dispose runs.
        /// </summary>
        System.Timers.Timer timer;
        /// <summary>
        /// Read by TimerEvent to decide whether to navigate back to the list once the banner hides.
        /// </summary>
        bool returnToList = false;
        /// <summary>
        /// Passed to every GetItem call. It keeps the default Languages value until ChangeLanguage
        /// sets it.
        /// </summary>
        public Languages language { get; set; }

        protected override async Task OnInitializedAsync()
        {
            showInfoSave = false;
            // The account is fetched before anything else, because both branches below need
            // account.Id.
            account = await AccountProxy.CurrentUser();
            if(account == null || !account.IsAuthenticated)
            {
                // The method returns without loading anything or creating the timer, so
                // guestInformation stays null and the form is never built.
                navigationManager.NavigateTo("/login/false", false);
            }
            else
            {
                if (id == Guid.Empty)
                {
                    // The create path draws its own key up front. The DTO is fetched with the
                    // route id, and the new key is then written into GuestInformationId on that
                    // DTO.
                    guestInformationId = Guid.NewGuid();
                    guestInformation = await GuestInformationProxy.GetItem(id, language, account.Id);
                    guestInformation.GuestInformationId = guestInformationId;
                }
                else
                {
                    guestInformation = await GuestInformationProxy.GetItem(id, language, account.Id);
                    // For an existing entry, the working key is the route id, so later reloads in
                    // Save fetch the same entry.
                    guestInformationId = id;
                }
                // The timer is created stopped. Save enables it, and TimerEvent disables it again,
                // so each save gives one five-second tick.
                timer = new System.Timers.Timer(5000);
                timer.Elapsed += TimerEvent;
            }            
        }

        /// <summary>
        /// Used by the "save and back" button.
        /// </summary>
        async Task SaveBack()
        {
            // The flag is set before saving and then narrowed to the save result. It is settled
            // before the timer fires five seconds later, so TimerEvent navigates back only when
            // the save succeeded.
            returnToList = true;
            await Save();            
            returnToList = isSaved;
        }

        /// <summary>
        /// There are three paths. The create path runs when the route id is Guid.Empty. A post with
        /// a new Id runs when the route id is set but the loaded DTO has an empty Id. Otherwise the
        /// entry is updated with a put. On success the entry is reloaded, and in every case the
        /// banner is shown and the timer started.
        /// </summary>
        private async Task Save()
        {
            if (id == Guid.Empty)
            {
                // A lookup is made before posting with guestInformationId. If it returns a DTO
                // with a non-empty Id, a fresh Guid is drawn and used as the DTO Id instead.
                if ((await GuestInformationProxy.GetItem(guestInformationId, language, account.Id)).Id != Guid.Empty)
                {
                    guestInformationId = Guid.NewGuid();
                    guestInformation.Id = guestInformationId;
                }
                isSaved = await GuestInformationProxy.PostItem(guestInformation);
                // After a successful create, the route id takes the new key. The next Save then
                // takes the second or third branch instead of creating another entry.
                if (isSaved)
                    id = guestInformationId;
            }
            else if (guestInformation.Id == Guid.Empty)
            {
                // A new Id is assigned only for this post. If the post fails, the Id goes back to
                // Guid.Empty so the next attempt takes this branch again.
                guestInformation.Id = Guid.NewGuid();
                isSaved = await GuestInformationProxy.PostItem(guestInformation);
                if (!isSaved)
                    guestInformation.Id = Guid.Empty;
            }
            else
            {
                isSaved = await GuestInformationProxy.PutItem(guestInformation.Id, guestInformation);
            }
            if (isSaved)
            {
                // The reload replaces the form model with the stored state for the current
                // language and the working key.
                guestInformation = await GuestInformationProxy.GetItem(guestInformationId, language, account.Id);
            }
            showInfoSave = true;
            // Enabling the timer again restarts the five-second countdown, so a second save within
            // the window extends how long the banner is shown.
            timer.Enabled = true;
        }

        /// <summary>
        /// Runs from the timer's Elapsed event, not from a Blazor UI event, which is why it calls
        /// StateHasChanged itself.
        /// </summary>
        public void TimerEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            showInfoSave = false;
            StateHasChanged();
            // Turning the timer off makes each Save produce a single tick, even though the timer
            // was created with default settings.
            timer.Enabled = false;
            if (returnToList)
            {
                navigationManager.NavigateTo("/guestinformation", false);
            }
        }
        /// <summary>
        /// Bound to the language dropdown. Name, Order, IsHighlight, Picture and PictureType are
        /// copied out first and put back after the switch. Header and Text come from the DTO for
        /// the new language, so unsaved edits to them in the old language are discarded.
        /// </summary>
        public async Task ChangeLanguage(Languages _language)
        {
            string name = guestInformation.Name;
            int order = guestInformation.Order;
            bool highlight = guestInformation.IsHighlight;
            byte[] picture = guestInformation.Picture;
            string pictureType = guestInformation.PictureType;
            language = _language;
            // The create path has nothing stored per language yet, so it builds a fresh DTO that
            // keeps the same GuestInformationId and the copied fields.
            if (id == Guid.Empty)
            {
                guestInformation = new GuestInformationDTO{ HotelId = account.Id, Language= _language, GuestInformationId = guestInformationId, Name = name, Order = order, IsHighlight = highlight, Picture = picture, PictureType = pictureType };
            }
            else
            {
                // For an existing entry, the DTO for the new language is loaded and the shared
                // fields are then written over it.
                guestInformation = await GuestInformationProxy.GetItem(id, _language, account.Id);
                guestInformation.Order = order;
                guestInformation.Picture = picture;
                guestInformation.Name = name;
                guestInformation.IsHighlight = highlight;
                guestInformation.PictureType = pictureType;
            }
            
        }

        /// <summary>
        /// Handles the file input. Only files whose content type contains "image", checked
        /// case-insensitively, are used. Each accepted file overwrites Picture and PictureType, so
        /// the last image in the selection wins. Exceptions are rethrown unchanged.
        /// </summary>
        private async Task UploadPicture(InputFileChangeEventArgs e)
        {
            try
            {
                // Reads up to ten selected files from the event.
                IReadOnlyList<IBrowserFile> files = e.GetMultipleFiles(10);
                foreach (var file in files)
                {
                    if (file.ContentType.ToUpper().Contains("IMAGE"))
                    {
                        IBrowserFile resizedFile = file;
                        // The read limit is set to the file's own size, so the default stream size
                        // limit does not stop a large image. ImageSharp loads the original only to
                        // learn its dimensions.
                        using var original = file.OpenReadStream(file.Size);
                        using var image = await Image.LoadAsync(original);
                        // The image is resized only when both dimensions exceed an 854 by 480 box
                        // in either orientation. A 1920 by 1080 image qualifies, while a 1000 by
                        // 400 image does not, because its height is 480 or less.
                        if (image.Height > 480 && image.Width > 854 || image.Height > 854 && image.Width > 480)
                        {
                            // Portrait images get a 480 wide by 854 high bound, and landscape or
                            // square images get 854 by 480. The browser scales to fit within the
                            // bound, so a 1920 by 1080 image becomes about 854 by 480, and a 1000
                            // by 1000 square becomes about 480 by 480.
                            if (image.Height > image.Width)
                            {
                                // The same content type is requested, so the PictureType stored
                                // below still describes the resized bytes.
                                resizedFile = await file.RequestImageFileAsync(file.ContentType, 480, 854);
                            }
                            else
                            {
                                resizedFile = await file.RequestImageFileAsync(file.ContentType, 854, 480);
                            }
                        }

                        // The buffer is sized from the resized file, or from the original when no
                        // resize was needed.
                        byte[] buf = new byte[resizedFile.Size];
                        using (var stream = resizedFile.OpenReadStream(resizedFile.Size))
                        {
                            int read = 0;
                            // ReadAsync may return fewer bytes than asked for, so the loop keeps
                            // reading until the buffer is full or the stream reports zero bytes.
                            while (read < buf.Length)
                            {
                                int count = await stream.ReadAsync(buf, read, buf.Length - read);
                                if (count == 0)
                                    break;
                                read += count;
                            }
                        }

                        guestInformation.Picture = buf;
                        // The original file's content type is stored; it is later used as the
                        // media type of the preview data URL.
                        guestInformation.PictureType = file.ContentType;
                    }
                }
            }
            catch (Exception)
            {

                throw;
            }
        }
        public void Dispose()
        {
            // Stops and releases the timer when the page is torn down. The null check covers the
            // unauthenticated path, where no timer was created.
            timer?.Dispose();
        }

        /// <summary>
        /// Wired to the HTML editor's Paste event; the pasted HTML is replaced by the result of
        /// Functions.OnPasteText before the editor inserts it.
        /// </summary>
        public async Task OnPaste(HtmlEditorPasteEventArgs args)
        {
            args.Html = Functions.OnPasteText(args.Html);
        }

        /// <summary>
        /// Assigned by the component reference capture inside BuildRenderTree.
        /// </summary>
        private RadzenHtmlEditor myHtmlEditor;

        /// <summary>
        /// The picture's close icon only opens the confirmation overlay; nothing is cleared until
        /// Remove runs.
        /// </summary>
        private void RemovePicture()
        {
            showDeleteDialog = true;
        }
        /// <summary>
        /// Sets the picture to null and its type to an empty string. The preview condition in
        /// BuildHighlightAndPicture needs both to be set, so the image and its close icon
        /// disappear. The change is not saved until Save runs.
        /// </summary>
        private void Remove()
        {
            guestInformation.Picture = null;
            guestInformation.PictureType = "";
            CancelRemove();
        }
        private void CancelRemove()
        {
            showDeleteDialog = false;
        }

        /// <summary>
        /// Renders the highlight checkbox and the picture input with its optional preview. These
        /// are wrapped in a region, so this method numbers its frames from 0 without clashing with
        /// the sequence numbers in BuildRenderTree.
        /// </summary>
        private void BuildHighlightAndPicture(RenderTreeBuilder form)
        {
            // Region number 89 fits between the outer frames 88 and 90, keeping the outer sequence
            // stable.
            form.OpenRegion(89);
            form.OpenElement(0, "div");
            form.AddAttribute(1, "class", "form-group d-flex");
            form.AddAttribute(2, "guestInformationDetails");
            form.OpenElement(3, "label");
            form.AddAttribute(4, "guestInformationDetails");
            form.AddContent(5, Localizer["Highlight"].Value);
            form.CloseElement();
            form.OpenComponent<InputCheckbox>(6);
            form.AddAttribute(7, "Value", guestInformation.IsHighlight);
            // A two-way binding written out by hand: Value pushes the current flag, ValueChanged
            // writes it back, and ValueExpression tells the EditForm which field it belongs to for
            // validation.
            form.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => guestInformation.IsHighlight = value));
            form.AddAttribute(9, "ValueExpression", (Expression<Func<bool>>)(() => guestInformation.IsHighlight));
            form.CloseComponent();
            form.CloseElement();

            form.OpenElement(10, "div");
            form.AddAttribute(11, "class", "form-group d-flex");
            form.AddAttribute(12, "guestInformationDetails");
            form.OpenElement(13, "label");
            form.AddAttribute(14, "guestInformationDetails");
            form.AddContent(15, Localizer["Bild"].Value);
            form.CloseElement();
            form.OpenComponent<InputFile>(16);
            // Each file selection is sent to UploadPicture, and the accept filter asks the browser
            // to offer images only.
            form.AddAttribute(17, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, UploadPicture));
            form.AddAttribute(18, "accept", "image/*");
            form.CloseComponent();
            // The preview is shown only when there are bytes and a non-empty type, because both
            // are needed to build the data URL.
            if (guestInformation.Picture != null && !string.IsNullOrEmpty(guestInformation.PictureType))
            {
                form.OpenElement(19, "img");
                // The stored bytes are embedded as a base64 data URL, so the preview needs no
                // extra request.
                form.AddAttribute(20, "src", "data:" + guestInformation.PictureType + ";base64, " + Convert.ToBase64String(guestInformation.Picture));
                form.AddAttribute(21, "guestInformationDetails");
                form.CloseElement();
                form.OpenElement(22, "span");
                form.AddAttribute(23, "class", "oi oi-x");
                // Clicking the close icon opens the confirmation overlay through RemovePicture.
                form.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RemovePicture));
                form.AddAttribute(25, "guestInformationDetails");
                form.CloseElement();
            }
            form.CloseElement();
            form.CloseRegion();
        }

        /// <summary>
        /// Builds the page by hand with a RenderTreeBuilder. The EditForm is added only once
        /// guestInformation is loaded. The delete overlay is added after it, outside the form,
        /// whenever showDeleteDialog is set.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (guestInformation != null)
            {
                builder.OpenComponent<EditForm>(0);
                builder.AddAttribute(1, "Model", guestInformation);
                // The EditForm child content ignores the EditContext argument and builds straight
                // from the guestInformation fields.
                builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                {
                    // Adds data annotation validation for the DTO bound as Model.
                    form.OpenComponent<DataAnnotationsValidator>(3);
                    form.CloseComponent();
                    form.AddMarkupContent(4, "\r\n        ");
                    form.OpenElement(5, "div");
                    form.AddAttribute(6, "class", "backend-content");
                    form.AddAttribute(7, "guestInformationDetails");

                    form.OpenElement(8, "div");
                    form.AddAttribute(9, "class", "header-fixed");
                    form.AddAttribute(10, "guestInformationDetails");
                    form.OpenElement(11, "label");
                    form.AddAttribute(12, "guestInformationDetails");
                    form.AddContent(13, Localizer["Gaestemappe"].Value);
                    form.CloseElement();
                    form.CloseElement();
                    form.AddMarkupContent(14, "\r\n\r\n            ");

                    form.OpenElement(15, "div");
                    form.AddAttribute(16, "class", "content-footer");
                    form.AddAttribute(17, "guestInformationDetails");

                    form.OpenElement(18, "div");
                    form.AddAttribute(19, "class", "content-container");
                    form.AddAttribute(20, "guestInformationDetails");
                    form.OpenElement(21, "label");
                    form.AddAttribute(22, "class", "bold content-header");
                    form.AddAttribute(23, "guestInformationDetails");
                    form.AddContent(24, Localizer["Sprachauswahl"].Value);
                    form.AddContent(25, " ");
                    form.OpenElement(26, "span");
                    form.AddAttribute(27, "data-tooltip", Localizer["HilfeSprache"].Value);
                    form.AddAttribute(28, "data-tooltip-position", "bottom");
                    form.AddAttribute(29, "guestInformationDetails");
                    form.AddMarkupContent(30, "<span class=\"oi oi-info\" guestInformationDetails></span>");
                    form.CloseElement();
                    form.CloseElement();
                    form.AddMarkupContent(31, "\r\n\r\n                    ");
                    form.OpenElement(32, "div");
                    form.AddAttribute(33, "class", "form-group d-flex");
                    form.AddAttribute(34, "guestInformationDetails");
                    form.OpenComponent<InputSelect<Languages>>(35);
                    form.AddAttribute(36, "ValueExpression", (Expression<Func<Languages>>)(() => guestInformation.Language));
                    form.AddAttribute(37, "Value", guestInformation.Language);
                    // Changing the language calls ChangeLanguage instead of setting the field, so
                    // the selection swaps in the whole DTO for that language.
                    form.AddAttribute(38, "ValueChanged", EventCallback.Factory.Create<Languages>(this, ChangeLanguage));
                    form.AddAttribute(39, "ChildContent", (RenderFragment)(options =>
                    {
                        // One option is added per Languages member. Its value is the member name,
                        // which InputSelect parses back into the enum, and its label is looked up
                        // in the localizer under the same name.
                        foreach (object item in Enum.GetValues(typeof(Languages)))
                        {
                            options.OpenElement(40, "option");
                            options.AddAttribute(41, "value", item.ToString());
                            options.AddAttribute(42, "guestInformationDetails");
                            options.AddContent(43, Localizer[item.ToString()].Value);
                            options.CloseElement();
                        }
                    }));
                    form.CloseComponent();
                    form.CloseElement();
                    form.CloseElement();
                    form.AddMarkupContent(44, "                \r\n                ");

                    form.OpenElement(45, "div");
                    form.AddAttribute(46, "class", "content-container");
                    form.AddAttribute(47, "guestInformationDetails");
                    form.OpenElement(48, "label");
                    form.AddAttribute(49, "class", "bold content-header");
                    form.AddAttribute(50, "guestInformationDetails");
                    form.AddContent(51, Localizer["Einstellungen"].Value);
                    form.CloseElement();
                    form.AddMarkupContent(52, "\r\n\r\n                    ");

                    form.OpenElement(53, "div");
                    form.AddAttribute(54, "class", "form-group d-flex");
                    form.AddAttribute(55, "guestInformationDetails");
                    form.OpenElement(56, "label");
                    form.AddAttribute(57, "guestInformationDetails");
                    form.AddContent(58, Localizer["Bezeichnung"].Value);
                    form.AddContent(59, " ");
                    form.OpenElement(60, "span");
                    form.AddAttribute(61, "data-tooltip", Localizer["HilfeBezeichnung"].Value);
                    form.AddAttribute(62, "data-tooltip-position", "bottom");
                    form.AddAttribute(63, "guestInformationDetails");
                    form.AddMarkupContent(64, "<span class=\"oi oi-info\" guestInformationDetails></span>");
                    form.CloseElement();
                    form.CloseElement();
                    form.AddMarkupContent(65, "\r\n                        ");
                    form.OpenComponent<InputText>(66);
                    form.AddAttribute(67, "Value", guestInformation.Name);
                    // Name is one of the fields ChangeLanguage keeps when the language changes.
                    form.AddAttribute(68, "ValueChanged", EventCallback.Factory.Create<string>(this, value => guestInformation.Name = value));
                    form.AddAttribute(69, "ValueExpression", (Expression<Func<string>>)(() => guestInformation.Name));
                    form.CloseComponent();
                    form.CloseElement();
                    form.AddMarkupContent(70, "\r\n                    ");

                    form.OpenElement(71, "div");
                    form.AddAttribute(72, "class", "form-group d-flex");
                    form.AddAttribute(73, "guestInformationDetails");
                    form.OpenElement(74, "label");
                    form.AddAttribute(75, "guestInformationDetails");
                    form.AddContent(76, Localizer["Titel"].Value);
                    form.AddContent(77, " ");
                    form.OpenElement(78, "span");
                    form.AddAttribute(79, "data-tooltip", Localizer["HilfeTitel"].Value);
                    form.AddAttribute(80, "data-tooltip-position", "bottom");
                    form.AddAttribute(81, "guestInformationDetails");
                    form.AddMarkupContent(82, "<span class=\"oi oi-info\" guestInformationDetails></span>");
                    form.CloseElement();
                    form.CloseElement();
                    form.AddMarkupContent(83, "\r\n                        ");
                    form.OpenComponent<InputText>(84);
                    form.AddAttribute(85, "Value", guestInformation.Header);
                    // Header is not among the fields ChangeLanguage keeps, so it shows whatever is
                    // stored for the selected language.
                    form.AddAttribute(86, "ValueChanged", EventCallback.Factory.Create<string>(this, value => guestInformation.Header = value));
                    form.AddAttribute(87, "ValueExpression", (Expression<Func<string>>)(() => guestInformation.Header));
                    form.CloseComponent();
                    form.CloseElement();
                    form.AddMarkupContent(88, "\r\n                    ");
                    // The highlight and picture rows go between the title and the text editor,
                    // inside the region numbered 89.
                    BuildHighlightAndPicture(form);

                    form.OpenElement(90, "div");
                    form.AddAttribute(91, "class", "form-group d-flex");
                    form.AddAttribute(92, "guestInformationDetails");
                    form.OpenElement(93, "label");
                    form.AddAttribute(94, "guestInformationDetails");
                    form.AddContent(95, Localizer["Text"].Value);
                    form.AddContent(96, " ");
                    form.OpenElement(97, "span");
                    form.AddAttribute(98, "data-tooltip", Localizer["HilfeGaestemappeText"].Value);
                    form.AddAttribute(99, "data-tooltip-position", "bottom");
                    form.AddAttribute(100, "guestInformationDetails");
                    form.AddMarkupContent(101, "<span class=\"oi oi-info\" guestInformationDetails></span>");
                    form.CloseElement();
                    form.CloseElement();
                    form.AddMarkupContent(102, "\r\n                        ");
                    // A rich text editor bound to Text. Pasted HTML is passed through OnPaste, and
                    // the toolbar is limited to the tools listed in its child content.
                    form.OpenComponent<RadzenHtmlEditor>(103);
                    form.AddAttribute(104, "Paste", EventCallback.Factory.Create<HtmlEditorPasteEventArgs>(this, OnPaste));
                    form.AddAttribute(105, "Style", "height:100%; min-height:500px");
                    form.AddAttribute(106, "Value", guestInformation.Text);
                    form.AddAttribute(107, "ValueChanged", EventCallback.Factory.Create<string>(this, value => guestInformation.Text = value));
                    form.AddAttribute(108, "ValueExpression", (Expression<Func<string>>)(() => guestInformation.Text));
                    form.AddAttribute(109, "ChildContent", (RenderFragment)(tools =>
                    {
                        tools.OpenComponent<RadzenHtmlEditorUndo>(110);
                        tools.CloseComponent();
                        tools.AddMarkupContent(111, "\r\n                            ");
                        tools.OpenComponent<RadzenHtmlEditorRedo>(112);
                        tools.CloseComponent();
                        tools.AddMarkupContent(113, "\r\n                            ");
                        tools.OpenComponent<RadzenHtmlEditorSeparator>(114);
                        tools.CloseComponent();
                        tools.AddMarkupContent(115, "\r\n                            ");
                        tools.OpenComponent<RadzenHtmlEditorBold>(116);
                        tools.CloseComponent();
                        tools.AddMarkupContent(117, "\r\n                            ");
                        tools.OpenComponent<RadzenHtmlEditorItalic>(118);
                        tools.CloseComponent();
                        tools.AddMarkupContent(119, "\r\n                            ");
                        tools.OpenComponent<RadzenHtmlEditorUnderline>(120);
                        tools.CloseComponent();
                        tools.AddMarkupContent(121, "\r\n                            ");
                        tools.OpenComponent<RadzenHtmlEditorStrikeThrough>(122);
                        tools.CloseComponent();
                        tools.AddMarkupContent(123, "\r\n                            ");
                        tools.OpenComponent<RadzenHtmlEditorSeparator>(124);
                        tools.CloseComponent();
                        tools.AddMarkupContent(125, "\r\n                            ");
                        tools.OpenComponent<RadzenHtmlEditorUnorderedList>(126);
                        tools.CloseComponent();
                        tools.AddMarkupContent(127, "\r\n                            ");
                        tools.OpenComponent<RadzenHtmlEditorOrderedList>(128);
                        tools.CloseComponent();
                        tools.AddMarkupContent(129, "\r\n                            ");
                        tools.OpenComponent<RadzenHtmlEditorSeparator>(130);
                        tools.CloseComponent();
                        tools.AddMarkupContent(131, "\r\n                            ");
                        tools.OpenComponent<RadzenHtmlEditorLink>(132);
                        tools.CloseComponent();
                        tools.AddMarkupContent(133, "\r\n                            ");
                        tools.OpenComponent<RadzenHtmlEditorUnlink>(134);
                        tools.CloseComponent();
                    }));
                    // Stores the rendered editor instance in myHtmlEditor on every render.
                    form.AddComponentReferenceCapture(135, editor => myHtmlEditor = (RadzenHtmlEditor)editor);
                    form.CloseComponent();
                    form.CloseElement();
                    form.AddMarkupContent(136, "\r\n                    <hr guestInformationDetails>");
                    form.CloseElement();
                    form.CloseElement();
                    form.AddMarkupContent(137, "\r\n\r\n            ");

                    form.OpenElement(138, "div");
                    form.AddAttribute(139, "class", "footer");
                    form.AddAttribute(140, "guestInformationDetails");
                    form.OpenElement(141, "div");
                    form.AddAttribute(142, "guestInformationDetails");
                    form.OpenElement(143, "button");
                    form.AddAttribute(144, "type", "submit");
                    // Save runs from the click handler rather than from an EditForm submit
                    // callback, so it is called whatever the validation result.
                    form.AddAttribute(145, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
                    form.AddAttribute(146, "guestInformationDetails");
                    form.AddContent(147, Localizer["Speichern"].Value);
                    form.CloseElement();
                    form.AddMarkupContent(148, "\r\n                    ");
                    form.OpenElement(149, "button");
                    form.AddAttribute(150, "type", "submit");
                    // The same button, but wired to SaveBack, so the page returns to the list
                    // after the banner if the save succeeded.
                    form.AddAttribute(151, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveBack));
                    form.AddAttribute(152, "guestInformationDetails");
                    form.AddContent(153, Localizer["SpeichernZurueck"].Value);
                    form.CloseElement();
                    form.CloseElement();
                    form.CloseElement();

                    // The banner is shown after each save, green with the success text or red with
                    // the error text depending on isSaved, until TimerEvent hides it.
                    if (showInfoSave)
                    {
                        form.OpenElement(154, "div");
                        form.AddAttribute(155, "class", "save-dialog " + (isSaved ? "bg-success" : "bg-danger"));
                        form.AddAttribute(156, "guestInformationDetails");
                        form.OpenElement(157, "label");
                        form.AddAttribute(158, "guestInformationDetails");
                        form.AddContent(159, isSaved ? Localizer["SpeichernErfolgreich"].Value : Localizer["SpeichernFehler"].Value);
                        form.CloseElement();
                        form.CloseElement();
                    }
                    form.CloseElement();
                }));
                builder.CloseComponent();
            }

            // The overlay asks for confirmation: Abbrechen calls CancelRemove, and Loeschen calls
            // Remove, which clears the picture and closes the overlay.
            if (showDeleteDialog)
            {
                builder.OpenElement(160, "div");
                builder.AddAttribute(161, "class", "backend-overlay");
                builder.AddAttribute(162, "guestInformationDetails");
                builder.OpenElement(163, "div");
                builder.AddAttribute(164, "guestInformationDetails");
                builder.OpenElement(165, "div");
                builder.AddAttribute(166, "guestInformationDetails");
                builder.OpenElement(167, "label");
                builder.AddAttribute(168, "class", "text-uppercase font-bold font-size12");
                builder.AddAttribute(169, "guestInformationDetails");
                builder.AddContent(170, Localizer["BildLoeschen"].Value);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(171, "\r\n            ");
                builder.OpenElement(172, "div");
                builder.AddAttribute(173, "class", "backend-overlay-button");
                builder.AddAttribute(174, "guestInformationDetails");
                builder.OpenElement(175, "button");
                builder.AddAttribute(176, "class", "text-uppercase");
                builder.AddAttribute(177, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelRemove));
                builder.AddAttribute(178, "guestInformationDetails");
                builder.AddContent(179, Localizer["Abbrechen"].Value);
                builder.CloseElement();
                builder.AddMarkupContent(180, "\r\n                ");
                builder.OpenElement(181, "button");
                builder.AddAttribute(182, "class", "text-uppercase");
                builder.AddAttribute(183, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Remove));
                builder.AddAttribute(184, "guestInformationDetails");
                builder.AddContent(185, Localizer["Loeschen"].Value);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }
    }
}
