/*
 * Hotel-side chat page for one hotel id. On start it checks the license and the general settings,
 * and sends the user to the guest information page if the guest app is not licensed or chat is
 * switched off. Otherwise it loads every reservation chat and shows the ones with unread guest
 * messages. AllReservationChatMessageDTOs holds the full set, and OnChangeFilter derives
 * ReservationChatMessageDTOs from it. ShowDetails switches the page between that list and one
 * reservation's conversation. A five-minute timer calls Refresh to reload the data.
 */
using GuestJourney.Client.Resources;
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.DTOs.User;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

namespace GuestJourney.Client.Pages.Frontend.Hotel
{
    [Route("/Hotel/{HotelId}")]
    public class ChatIndex : ComponentBase, IDisposable
    {
        /// <summary>
        /// Two-letter culture code that OnChangeLanguage compares against. At init it becomes "de"
        /// only when Language is Deutsch.
        /// </summary>
        String currentLanguage = "en";

        /// <summary>
        /// Created in OnInitializedAsync and released in Dispose.
        /// </summary>
        private System.Timers.Timer timer;

					[Inject]
        public IChatMessagesProxy ChatMessagesProxy { get; set; }

		[Inject]
        public IGeneralSettingsProxy GeneralSettingsProxy { get; set; }

        [Inject]
		private ILicenseProxy LicenseProxy { get; set; }

        [Inject] 
		private NavigationManager navigationManager { get; set; }

		[Inject]
		private IStringLocalizer<App> Localizer { get; set; }

		[Parameter]
        public string HotelId { get; set; }

        public LicenseDTO LicenseDTO { get; set; }

        public Languages Language { get; set; }

        /// <summary>
        /// Filtered view shown by ChatList. Each filter rebuilds it from
        /// AllReservationChatMessageDTOs, so filters never stack on each other.
        /// </summary>
        public List<ReservationChatMessageDTO> ReservationChatMessageDTOs { get; set; }

        public List<ReservationChatMessageDTO> AllReservationChatMessageDTOs { get; set; }

        public ReservationChatMessageDTO ReservationChatMessageDTO { get; set; }

        public GeneralSettingsDTO GeneralSettingsDTO { get; set; }

        /// <summary>
        /// Last chosen filter. OnShowList and Refresh reapply it to rebuild the list.
        /// </summary>
        public ChatFilter Filter { get; set; }

        /// <summary>
        /// False renders ChatList and true renders Chat for ReservationChatMessageDTO.
        /// </summary>
        public Boolean ShowDetails { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // 300000 ms is five minutes. The timer is started before the license check.
            timer = new System.Timers.Timer(300000);
            timer.Elapsed += TimerEvent;
            timer.Enabled = true;

            LicenseDTO = await LicenseProxy.GetItem(HotelId);
			// A missing license or one without GuestApp leads to the guest information page. The
			// false argument means no forced full page reload.
			if (LicenseDTO == null || !LicenseDTO.GuestApp)
			{
				navigationManager.NavigateTo("/Home/guestinformation/" + HotelId, false);
			}
			else
			{
				// Only the first settings entry is used. If the proxy returns null,
				// GeneralSettingsDTO stays null and the render keeps showing the Loader.
				var settings = await GeneralSettingsProxy.GetItems(Language, HotelId);
				if (settings != null)
				{
					GeneralSettingsDTO = settings.FirstOrDefault();
				}
				if (GeneralSettingsDTO != null && GeneralSettingsDTO.NoChat)
				{
					navigationManager.NavigateTo("/Home/guestinformation/" + HotelId, false);
				}
				else
				{

					AllReservationChatMessageDTOs = await ChatMessagesProxy.GetReservationItems(HotelId);
					// The first list uses the same rule as ChatFilter.Unread: keep a reservation
					// if at least one message has a sender other than "Hotel" and is not read.
					ReservationChatMessageDTOs = AllReservationChatMessageDTOs.FindAll(x => x.ChatMessageDTOs.Any(y => y.Sender != "Hotel" && !y.isRead));

					if (Language == Languages.Deutsch)
					{
						currentLanguage = "de";
					}
				}
			}
        }

        public void TimerEvent(Object source, ElapsedEventArgs e)
        {
            Refresh();
        }

        public void Dispose()
        {
            timer?.Dispose();
        }

        private async Task OnChangeLanguage(string newLanguage)
        {
            // Choosing the current language again does nothing.
            if (currentLanguage != newLanguage)
            {
                Languages language = Languages.Englisch;
                if (newLanguage == "de")
                {
                    language = Languages.Deutsch;
                }

                // Setting the default thread cultures changes which resources the localizer
                // resolves for later renders. The CultureInfo constructor throws for a name it
                // does not know.
                var culture = new CultureInfo(newLanguage);
                CultureInfo.DefaultThreadCurrentCulture = culture;
                CultureInfo.DefaultThreadCurrentUICulture = culture;
                Language = language;
                currentLanguage = newLanguage;
                StateHasChanged();
            }
        }

        private void OnChangeFilter(ChatFilter filter)
        {
            // Example for today: arrival today matches Future and not Inhouse, while arrival
            // yesterday with departure today matches Inhouse. Any other filter value leaves the
            // list unchanged, but the value is still stored in Filter.
            switch (filter)
            {
                case ChatFilter.Read:
                    ReservationChatMessageDTOs = AllReservationChatMessageDTOs.FindAll(x => x.ChatMessageDTOs.Any(y => y.Sender != "Hotel" && y.isRead));
                    break;
                case ChatFilter.Future:
                    ReservationChatMessageDTOs = AllReservationChatMessageDTOs.FindAll(x => x.Arrival.Date >= DateTime.Now.Date);
                    break;
                case ChatFilter.Unread:
                    ReservationChatMessageDTOs = AllReservationChatMessageDTOs.FindAll(x => x.ChatMessageDTOs.Any(y => y.Sender != "Hotel" && !y.isRead));
                    break;
                case ChatFilter.Inhouse:
                    ReservationChatMessageDTOs = AllReservationChatMessageDTOs.FindAll(x => x.Arrival.Date < DateTime.Now.Date && x.Departure.Date >= DateTime.Now.Date);
                    break;
                default:
                    break;
            }
            Filter = filter;
        }

        private async Task OnShowReservationChat(ReservationChatMessageDTO reservation)
        {
            // The unread count is reset in memory. Then each unread guest message gets a read flag
            // and a timestamp and is saved with one PUT. The PUTs run one after another, each
            // awaited before the next.
            reservation.UnreadMessages = 0;
            var notReadChatMessages = reservation.ChatMessageDTOs.Where(x => x.Sender != "Hotel" && !x.isRead).ToList();
            if (notReadChatMessages != null)
            {
                foreach (ChatMessageDTO chatMessageDTO in notReadChatMessages)
                {
                    chatMessageDTO.isRead = true;
                    chatMessageDTO.ReadDateTime = DateTime.Now;
                    await ChatMessagesProxy.PutItem(chatMessageDTO.Id, chatMessageDTO);
                }
            }

            // The detail view opens only after every PUT has finished.
            ReservationChatMessageDTO = reservation;
            ShowDetails = true;
        }

        private void OnSendMessage(ChatMessageDTO chatMessageDTO)
        {
            // This only appends to the in-memory message list of the open reservation, so the new
            // message shows without reloading.
            ReservationChatMessageDTO.ChatMessageDTOs.Add(chatMessageDTO);
        }

        private void OnShowList()
        {
            // Reapplying the stored filter rebuilds the list from the current data before
            // switching back to it.
            OnChangeFilter(Filter);
            ShowDetails = false;
        }

        private async Task Refresh()
        {
            // In list mode the stored filter is reapplied. In detail mode the open reservation is
            // looked up again by ReservationId in the new data, which gives null if it is no
            // longer returned.
            AllReservationChatMessageDTOs = await ChatMessagesProxy.GetReservationItems(HotelId);
            if (!ShowDetails)
            {
                OnChangeFilter(Filter);
            }
            else
            {
                ReservationChatMessageDTO = AllReservationChatMessageDTOs.FirstOrDefault(x => x.ReservationId == ReservationChatMessageDTO.ReservationId);
            }
            // Refresh can run from the timer or from ChatList's OnRefresh, so it asks for a
            // re-render itself.
            StateHasChanged();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The sequence numbers are fixed per source position so the diff can match elements
            // across renders. "chatIndex" is added as an attribute with no value.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "height: 100%");
            builder.AddAttribute(2, "chatIndex");

            // The Loader shows until the settings have loaded.
            if (GeneralSettingsDTO != null)
            {
                builder.OpenComponent<GuestJourney.Client.Pages.Frontend.Guest.Header>(3);
                // The header's language switch is shown only when the settings enable the English
                // language.
                builder.AddAttribute(4, "showLanguages", GeneralSettingsDTO.DisplayEnglischLanguage);
                builder.AddAttribute(5, "Logo", GeneralSettingsDTO.Logo);
                builder.AddAttribute(6, "LogoType", GeneralSettingsDTO.LogoType);
                builder.CloseComponent();

                if (!ShowDetails)
                {
                    builder.OpenComponent<ChatList>(7);
                    // Refresh takes no argument, so the callback uses the plain EventCallback
                    // form. The other callbacks carry their filter, reservation or message as a
                    // typed argument.
                    builder.AddAttribute(8, "OnRefresh", EventCallback.Factory.Create(this, Refresh));
                    builder.AddAttribute(9, "Filter", Filter);
                    builder.AddAttribute(10, "ChangeFilter", EventCallback.Factory.Create<ChatFilter>(this, OnChangeFilter));
                    builder.AddAttribute(11, "Language", Language);
                    builder.AddAttribute(12, "ReservationChatMessageDTOs", ReservationChatMessageDTOs);
                    builder.AddAttribute(13, "ShowReservationChat", EventCallback.Factory.Create<ReservationChatMessageDTO>(this, OnShowReservationChat));
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<Chat>(14);
                    // Chat gets the hotel id and hotel name next to the open reservation.
                    // SendMessage and ShowList feed back into this page's state.
                    builder.AddAttribute(15, "HotelId", HotelId);
                    builder.AddAttribute(16, "ReservationChatMessageDTO", ReservationChatMessageDTO);
                    builder.AddAttribute(17, "SendMessage", EventCallback.Factory.Create<ChatMessageDTO>(this, OnSendMessage));
                    builder.AddAttribute(18, "ShowList", EventCallback.Factory.Create(this, OnShowList));
                    builder.AddAttribute(19, "HotelName", GeneralSettingsDTO.HotelName);
                    builder.CloseComponent();
                }
            }
            else
            {
                builder.OpenComponent<GuestJourney.Client.Shared.Loader>(20);
                builder.CloseComponent();
            }

            builder.CloseElement();
        }
    }
}
