/*
 * Backs the page that edits one automatic message for the signed-in hotel, one language at a time.
 * Initialization checks the login, loads the hotel's text templates and the message, and creates a
 * five-second timer. Save posts or puts the message and starts that timer; its handler hides the
 * save notice and, after a successful SaveBack, returns to the list. ChangeLanguage swaps in
 * another language's record while keeping the fields edited so far.
 */
using GuestJourney.Client.Shared;
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.DTOs.User;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace GuestJourney.Client.Pages.Backend
{
    [Layout(typeof(MainLayoutLoggedIn))]
    [Route("/automessages/{id:guid}")]
    public partial class AutoMessageDetails : ComponentBase, IDisposable
    {
        /// <summary>
        /// Route value where Guid.Empty means a new message; Save sets it to the generated id after
        /// the first successful post, so later saves take the update path.
        /// </summary>
        [Parameter]
        public Guid id { get; set; }


        [Inject]
        private IAutoMessagesProxy AutoMessagesProxy { get; set; }

        [Inject]
        private ITextTemplatesProxy TextTemplatesProxy { get; set; }

        [Inject]
        private IAccountProxy AccountProxy { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }

        [Inject]
        IStringLocalizer<Resources.App> Localizer { get; set; }

        public AutoMessagesDTO autoMessage { get; set; }
        public List<TextTemplatesDTO> textTemplates { get; set; }


        private bool showInfoSave = false;
        private bool isSaved = false;

        /// <summary>
        /// Id the record is fetched and reloaded by: taken from the route, or generated when the
        /// route carries Guid.Empty.
        /// </summary>
        Guid autoMessageId;
        System.Timers.Timer timer;
        /// <summary>
        /// Read by TimerEvent; only SaveBack sets it, and it stays true only when that save
        /// succeeded.
        /// </summary>
        private bool returnToList;


        CurrentUserDTO account { get; set; }
        /// <summary>
        /// Not assigned before initialization, so the first load uses the enum's default value
        /// until ChangeLanguage sets another.
        /// </summary>
        public Languages language { get; set; }

        protected override async Task OnInitializedAsync()
        {
            showInfoSave = false;
            account = await AccountProxy.CurrentUser();
            if (account == null || !account.IsAuthenticated)
            {
                // The page stops here, leaving autoMessage, textTemplates and timer null.
                navigationManager.NavigateTo("/login/false");
                return;
            }
            textTemplates = await TextTemplatesProxy.GetItems(language, account.Id);
            if (id == Guid.Empty)
            {
                autoMessageId = Guid.NewGuid();
                // Fetching by a freshly generated id provides the object the page edits, and its
                // AutoMessageId is then set to that id.
                autoMessage = await AutoMessagesProxy.GetItem(autoMessageId, language, account.Id);
                autoMessage.AutoMessageId = autoMessageId;

            }
            else
            {
                autoMessage = await AutoMessagesProxy.GetItem(id, language, account.Id);
                autoMessageId = id;
            }
            // Used as a one-shot: Save enables it and TimerEvent disables it again on the first
            // tick.
            timer = new System.Timers.Timer(5 * 1000);
            timer.Elapsed += TimerEvent;
        }

        private async Task SaveBack()
        {
            returnToList = true;
            await Save();
            // Navigation stays pending only if the save went through, so after a failed save the
            // user stays on the page with the notice.
            returnToList = isSaved;
        }


        private async Task Save()
        {
            if (id == Guid.Empty)
            {
                // If a record already exists under the generated id, a new id is drawn and written
                // to autoMessage.Id before posting.
                if ((await AutoMessagesProxy.GetItem(autoMessageId, language, account.Id)).Id != Guid.Empty)
                {
                    autoMessageId = Guid.NewGuid();
                    autoMessage.Id = autoMessageId;
                }

                isSaved = await AutoMessagesProxy.PostItem(autoMessage);
                if (isSaved)
                {
                    // From here on id is non-empty, so the next Save goes to the else branch
                    // below.
                    id = autoMessageId;
                }

            }
            else
            {
                // An existing message may have no stored record in the current language (Id
                // empty). That case is posted under a new Id, which is reset on failure so the
                // next attempt posts again.
                if (autoMessage.Id == Guid.Empty)
                {
                    autoMessage.Id = Guid.NewGuid();
                    isSaved = await AutoMessagesProxy.PostItem(autoMessage);
                    if (!isSaved)
                        autoMessage.Id = Guid.Empty;
                }
                else
                    isSaved = await AutoMessagesProxy.PutItem(autoMessage.Id, autoMessage);
            }

            if (isSaved)
            {
                // Reload so the page shows the stored state in the current language.
                autoMessage = await AutoMessagesProxy.GetItem(autoMessageId, language, account.Id);
            }



            showInfoSave = true;
            timer.Enabled = true;
        }

        /// <summary>
        /// Runs five seconds after Save: it hides the notice, stops the timer and, when SaveBack
        /// succeeded, goes back to the list.
        /// </summary>
        public void TimerEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            showInfoSave = false;
            StateHasChanged();
            timer.Enabled = false;
            if (returnToList)
            {
                navigationManager.NavigateTo("/automessages");
            }
        }



        public async Task ChangeLanguage(Languages _language)
        {
            language = _language;
            // Language-independent fields are captured before autoMessage is replaced, then copied
            // onto the new object.
            Guid? textTemplateId = autoMessage.TextTemplateId;
            string name = autoMessage.Name;
            int time = autoMessage.Time;
            string timeToSent = autoMessage.TimeToSent;
            Timing timing = autoMessage.Timing;

            // A message that has never been saved has nothing stored per language, so a new DTO is
            // built from the captured values.
            if (id == Guid.Empty)
            {
                autoMessage = new AutoMessagesDTO()
                {
                    HotelId = account.Id,
                    Language = _language,
                    AutoMessageId = autoMessageId,
                    Name = name,
                    Time = time,
                    Timing = timing,
                    TimeToSent = timeToSent,
                    TextTemplateId = textTemplateId
                };
            }
            else
            {
                // A saved message loads its record for the new language and has the captured
                // values laid over it, so unsaved edits carry across languages.
                autoMessage = await AutoMessagesProxy.GetItem(id, _language, account.Id);
                autoMessage.Name = name;
                autoMessage.Time = time;
                autoMessage.Timing = timing;
                autoMessage.TimeToSent = timeToSent;
                autoMessage.TextTemplateId = textTemplateId;
            }
        }

        public void Dispose()
        {
            // The timer is null when initialization stopped at the login redirect.
            timer?.Dispose();
        }
    }
}
