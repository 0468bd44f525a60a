/*
 * Backs the page that edits one house-information entry and its pictures, per language, for the
 * signed-in hotel. Initialization fixes the record id, using a new Guid when the route gives
 * Guid.Empty, and loads it through Load; every later reload and language switch uses Load as well.
 * Save numbers the pictures, posts or puts the entry, reloads it on success and starts a
 * five-second timer. The timer's handler clears the notice and, after a successful SaveBack,
 * returns to the list. Uploaded images are shrunk in the browser when large and appended as byte
 * arrays.
 */
using GuestJourney.Client.Shared;
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.DTOs.User;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Radzen;
using SixLabors.ImageSharp;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GuestJourney.Client.Pages.Backend
{
    [Layout(typeof(MainLayoutLoggedIn))]
    [Route("/houseinformation/{id:guid}")]
    public partial class HouseInformationDetails : IDisposable
    {
        [Inject] private IHouseInformationProxy HouseInformationProxy { get; set; }
        [Inject] private IAccountProxy AccountProxy { get; set; }
        [Inject] private IStringLocalizer<Resources.App> Localizer { get; set; }
        [Inject] private NavigationManager navigationManager { get; set; }
        [Parameter] public Guid id { get; set; }
        public HouseInformationDTO houseInformation { get; set; }
        private CurrentUserDTO account { get; set; }

        bool showInfoSave = false;
        bool isSaved = false;
        Guid houseInformationId;
        System.Timers.Timer timer;
        bool returnToList = false;
        public Languages language { get; set; }

        protected override async Task OnInitializedAsync()
        {
            account = await AccountProxy.CurrentUser();
            if (account == null || !account.IsAuthenticated)
            {
                navigationManager.NavigateTo("/login/false", false);
                return;
            }
            // Chosen once; every load and save on this page uses this id.
            houseInformationId = id == Guid.Empty ? Guid.NewGuid() : id;
            await Load(language);
            timer = new System.Timers.Timer(5000);
            timer.Elapsed += TimerEvent;
        }

        private async Task Load(Languages _language)
        {
            houseInformation = await HouseInformationProxy.GetItem(houseInformationId, _language, account.Id);
            // Id and language are set on whatever comes back, so even a result with no stored
            // record is tied to this entry and language.
            houseInformation.HouseInformationId = houseInformationId;
            houseInformation.Language = _language;
            // Save and UploadPictures iterate over and add to this list, so it must not be null.
            houseInformation.Pictures ??= new List<HouseInformationPictureDTO>();
        }

        async Task SaveBack()
        {
            returnToList = true;
            await Save();
            returnToList = isSaved;
        }

        private async Task Save()
        {
            // Each picture gets an Id if it is new, plus the owning hotel and entry, and its list
            // index as Sorting, so the stored order matches the displayed order.
            for (var i = 0; i < houseInformation.Pictures.Count; i++)
            {
                var picture = houseInformation.Pictures[i];
                picture.Id = picture.Id == Guid.Empty ? Guid.NewGuid() : picture.Id;
                picture.HotelId = account.Id;
                picture.HouseInformationId = houseInformationId;
                picture.Sorting = i;
            }
            if (houseInformation.Id == Guid.Empty)
            {
                houseInformation.Id = Guid.NewGuid();
                isSaved = await HouseInformationProxy.PostItem(houseInformation);
                if (!isSaved)
                {
                    // Reset on failure so the next attempt posts again instead of updating.
                    houseInformation.Id = Guid.Empty;
                }
            }
            else
            {
                isSaved = await HouseInformationProxy.PutItem(houseInformation.Id, houseInformation);
            }
            if (isSaved)
            {
                await Load(language);
            }
            showInfoSave = true;
            timer.Enabled = true;
        }

        public void TimerEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            showInfoSave = false;
            // The timer fires off the renderer's thread, so the re-render is dispatched through
            // InvokeAsync.
            InvokeAsync(StateHasChanged);
            timer.Enabled = false;
            if (returnToList)
            {
                navigationManager.NavigateTo("/houseinformation", false);
            }
        }

        public async Task ChangeLanguage(Languages _language)
        {
            language = _language;
            var name = houseInformation.Name;
            var order = houseInformation.Order;
            var pictures = houseInformation.Pictures;
            await Load(_language);
            // The name, order and pictures are carried over only when the new language has no
            // stored record; a stored record keeps its own values. The same picture list object is
            // reused.
            if (houseInformation.Id == Guid.Empty)
            {
                houseInformation.Name = name;
                houseInformation.Order = order;
                houseInformation.Pictures = pictures;
            }
        }

        private async Task UploadPictures(InputFileChangeEventArgs e)
        {
            // At most ten files per selection, and files whose content type is not an image are
            // skipped.
            foreach (var file in e.GetMultipleFiles(10))
            {
                if (!file.ContentType.ToUpper().Contains("IMAGE"))
                {
                    continue;
                }
                var resizedFile = file;
                using var original = file.OpenReadStream(file.Size);
                using var image = await Image.LoadAsync(original);
                // An image is resized only when both sides exceed 854 by 480 in either
                // orientation, and the browser scales it to fit while keeping its aspect ratio.
                // Example: 1920×1080 becomes at most 854×480, while 2000×300 is kept as is.
                if (image.Height > 480 && image.Width > 854 || image.Height > 854 && image.Width > 480)
                {
                    resizedFile = image.Height > image.Width
                        ? await file.RequestImageFileAsync(file.ContentType, 480, 854)
                        : await file.RequestImageFileAsync(file.ContentType, 854, 480);
                }
                var buf = new byte[resizedFile.Size];
                using (var stream = resizedFile.OpenReadStream(resizedFile.Size))
                {
                    var read = 0;
                    int count;
                    // ReadAsync may return fewer bytes than asked for, so reading loops until the
                    // buffer is full or the stream ends.
                    while (read < buf.Length && (count = await stream.ReadAsync(buf, read, buf.Length - read)) > 0)
                    {
                        read += count;
                    }
                }
                // PictureType stays the uploaded file's content type; Id and ordering are filled
                // in later by Save.
                houseInformation.Pictures.Add(new HouseInformationPictureDTO { Picture = buf, PictureType = file.ContentType });
            }
        }

        public void Dispose()
        {
            timer?.Dispose();
        }

        public async Task OnPaste(HtmlEditorPasteEventArgs args)
        {
            // Pasted HTML is reduced to its text, with lines joined by br tags, before the editor
            // inserts it.
            args.Html = Functions.OnPasteText(args.Html);
        }
    }
}
