/*
 * Guest-side chat for one reservation. The parent passes in the message list and is notified as
 * hotel messages get marked read. Initialization prepares an empty draft from the guest, marks
 * unread messages from any other sender as read, and derives the initials shown for guest and
 * hotel. SendMessage posts the draft, appends it to the shared list and starts a new one.
 */
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GuestJourney.Client.Pages.Frontend.Guest.Pages
{
    public partial class Chat : ComponentBase
    {
        [Inject]
        public IChatMessagesProxy ChatMessagesProxy { get; set; }

        [Parameter]
        public Guid ReservationId { get; set; }

        [Parameter]
        public string HotelName { get; set; }

        [Parameter]
        public string HotelNameChat { get; set; }

        [Parameter]
        public string GuestName { get; set; }

        [Parameter]
        public string HotelId { get; set; }

        [Parameter]
        public Languages Language { get; set; }

        /// <summary>
        /// Owned by the parent; this component changes isRead on its items and appends sent
        /// messages to it.
        /// </summary>
        [Parameter]
        public List<ChatMessageDTO> ChatMessages { get; set; }

        [Parameter]
        public EventCallback ChatMessagesRead { get; set; }

        [Parameter]
        public bool DisplayFooter { get; set; }

        [Inject]
        private IStringLocalizer<Client.Resources.App> Localizer { get; set; }
        public ChatMessageDTO NewChatMessage { get; set; }

        public string GuestNameShort { get; set; }

        public string HotelNameShort { get; set; }

        protected override async Task OnInitializedAsync()
        {
            NewChatMessage = new ChatMessageDTO
            {
                HotelId = this.HotelId,
                Sender = "Gast",
                ReservationId = ReservationId
            };

            // Any sender other than the guest counts as the hotel. Each unread message is stamped
            // with local time and saved, and the parent is notified after every successful save.
            List<ChatMessageDTO> messagesToSetRead = ChatMessages.Where(x => x.Sender != "Gast" && x.isRead == false).ToList();
            if (messagesToSetRead != null)
            {
                foreach (ChatMessageDTO messageToSetRead in messagesToSetRead)
                {
                    messageToSetRead.isRead = true;
                    messageToSetRead.ReadDateTime = DateTime.Now;
                    if (await ChatMessagesProxy.PutItem(messageToSetRead.Id, messageToSetRead) == true)
                    {
                        await ChatMessagesRead.InvokeAsync();
                    }
                }
            }

            if (GuestName != null && GuestName.Trim() != "")
            {
                // Initials take the first character of each space-separated word, so Jane Doe
                // gives JD.
                GuestName.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(i =>
                {
                    this.GuestNameShort += i[0];
                });
            }
            // A non-empty HotelNameChat is shown as it is, instead of initials built from
            // HotelName.
            if (HotelNameChat == null || HotelNameChat == "")
            {
                if (HotelName != null && HotelName.Trim() != "")
                {
                    HotelName.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(i =>
                    {
                        this.HotelNameShort += i[0];
                    });
                }
            }
            else
            {
                HotelNameShort = HotelNameChat;
            }
        }

        private async Task SendMessage()
        {
            NewChatMessage.SendDateTime = DateTime.Now;
            if (await ChatMessagesProxy.PostItem(NewChatMessage) == true)
            {
                // The posted object itself goes into the shared list, so a new draft is created
                // below rather than reused. On failure the draft is kept for another try.
                ChatMessages.Add(NewChatMessage);
            }
            else
            {
                return;
            }

            NewChatMessage = new ChatMessageDTO
            {
                HotelId = this.HotelId,
                Sender = "Gast",
                ReservationId = ReservationId
            };
        }
    }
}
