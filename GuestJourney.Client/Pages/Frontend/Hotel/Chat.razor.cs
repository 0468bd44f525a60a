/*
 * Renders the hotel side of one reservation's chat and sends the hotel's replies.
 * OnInitializedAsync builds an empty outgoing ChatMessageDTO and the two sets of initials.
 * BuildRenderTree then shows every message of ReservationChatMessageDTO with those initials and
 * names, followed by a textarea bound to the outgoing message's Text. The send button runs
 * OnSendMessage, which posts through IChatMessagesProxy; only when that returns true does it hand
 * the message to the parent's SendMessage callback and start a fresh one. The back button only
 * forwards to the parent's ShowList callback, so the parent decides what appears next.
 */
using GuestJourney.Client.Resources;
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace GuestJourney.Client.Pages.Frontend.Hotel
{
    public class Chat : ComponentBase
    {
        /// <summary>
        /// Written as a valueless attribute on each element built here. The literal markup strings
        /// passed to AddMarkupContent spell the same name out, so a rename has to change them too.
        /// </summary>
        private const string ScopeAttribute = "chatHotel";

        [Inject]
        public IChatMessagesProxy ChatMessagesProxy { get; set; }

        [Inject]
        private IStringLocalizer<App> Localizer { get; set; }

        [Parameter]
        public ReservationChatMessageDTO ReservationChatMessageDTO { get; set; }

        [Parameter]
        public string HotelId { get; set; }

        [Parameter]
        public string HotelName { get; set; }

        [Parameter]
        public EventCallback<ChatMessageDTO> SendMessage { get; set; }

        [Parameter]
        public EventCallback ShowList { get; set; }

        /// <summary>
        /// The message being typed. It is both the EditForm model and the textarea's bound value,
        /// and after each successful send it is replaced rather than cleared.
        /// </summary>
        public ChatMessageDTO NewChatMessage { get; set; }

        /// <summary>
        /// Initials shown in the avatar circles. They start null and are filled once, in
        /// OnInitializedAsync.
        /// </summary>
        public string GuestNameShort { get; set; }
        public string HotelNameShort { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // ReservationChatMessageDTO must be set by the parent before the component
            // initializes, since its ReservationId is read here without a null check.
            NewChatMessage = new ChatMessageDTO { HotelId = HotelId, Sender = "Hotel", ReservationId = ReservationChatMessageDTO.ReservationId };

            // The IsNullOrWhiteSpace check on GuestNameShort keeps a second run from appending the
            // initials again.
            if (!string.IsNullOrWhiteSpace(ReservationChatMessageDTO.Name) && string.IsNullOrWhiteSpace(GuestNameShort))
            {
                // The initials are the first character of each space-separated word, and
                // RemoveEmptyEntries skips runs of spaces. The += on the initially null string
                // works because concatenating null with a character yields just that character, so
                // a name of three words gives three letters.
                ReservationChatMessageDTO.Name.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(i => GuestNameShort += i[0]);
            }
            if (!string.IsNullOrWhiteSpace(HotelName) && string.IsNullOrWhiteSpace(HotelNameShort))
            {
                // The hotel follows the same rule: "Grand Park Hotel" yields "GPH", and a one-word
                // name yields one letter. Since this runs only when the component initializes,
                // later parameter changes do not recompute it.
                HotelName.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(i => HotelNameShort += i[0]);
            }
        }

        private async Task OnSendMessage()
        {
            // Stamped with the client's local time just before posting, so it records the send,
            // not when typing began.
            NewChatMessage.SendDateTime = DateTime.Now;

            // When PostItem returns false, the method returns before the reset. NewChatMessage and
            // its text then stay in the textarea for another try, and the parent hears nothing.
            if (await ChatMessagesProxy.PostItem(NewChatMessage))
            {
                // The parent receives this very instance. It is not changed afterwards, because
                // the next step swaps in a new object instead of clearing this one.
                await SendMessage.InvokeAsync(NewChatMessage);
            }
            else
            {
                return;
            }

            // A new object empties the textarea, because the textarea's Value is read from
            // NewChatMessage.Text at the next render.
            NewChatMessage = new ChatMessageDTO { HotelId = HotelId, Sender = "Hotel", ReservationId = ReservationChatMessageDTO.ReservationId };
        }

        private async Task OnShowList()
        {
            await ShowList.InvokeAsync();
        }

        /// <summary>
        /// Sequence numbers are literals tied to their place in this code, and those inside the
        /// message loop repeat for every message. Blazor's diffing expects exactly that, so they
        /// must not be computed at runtime.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "content-container-chat font-size12 text-center d-flex");
            builder.AddAttribute(2, ScopeAttribute);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "text-left");
            builder.AddAttribute(5, ScopeAttribute);
            builder.OpenElement(6, "label");
            builder.AddAttribute(7, "class", "font-bold d-block");
            builder.AddAttribute(8, ScopeAttribute);
            builder.AddContent(9, Localizer["Direktchat"]);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(10, "\r\n    ");
            // The static header icon is written as raw markup, which is why the scope attribute
            // appears here as literal text.
            builder.AddMarkupContent(11, "<div class=\"text-right align-self-center\" chatHotel><div chatHotel><span class=\"icon-chat\" chatHotel></span></div></div>");
            builder.CloseElement();
            builder.AddMarkupContent(12, "\r\n\r\n");

            // Model is NewChatMessage, so after a send the form is handed the new object on the
            // next render.
            builder.OpenComponent<EditForm>(13);
            builder.AddAttribute(14, "Model", NewChatMessage);
            builder.AddAttribute(15, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenElement(16, "div");
                formBuilder.AddAttribute(17, "class", "index-container");
                formBuilder.AddAttribute(18, ScopeAttribute);
                formBuilder.OpenElement(19, "div");
                formBuilder.AddAttribute(20, "class", "chat-content-container");
                formBuilder.AddAttribute(21, ScopeAttribute);

                // With a null list no messages render, but the answer box and the buttons below
                // still appear.
                if (ReservationChatMessageDTO.ChatMessageDTOs != null)
                {
                    foreach (ChatMessageDTO message in ReservationChatMessageDTO.ChatMessageDTOs)
                    {
                        // Only the exact sender "Gast" counts as the guest. Every other value,
                        // including the "Hotel" set on outgoing messages, is drawn on the hotel
                        // side.
                        bool fromGuest = message.Sender == "Gast";

                        formBuilder.OpenElement(22, "div");
                        formBuilder.AddAttribute(23, "class", "chat-message-container");
                        formBuilder.AddAttribute(24, ScopeAttribute);

                        formBuilder.OpenElement(25, "div");
                        formBuilder.AddAttribute(26, "class", "chat-message " + (fromGuest ? "guest" : "hotel"));
                        formBuilder.AddAttribute(27, ScopeAttribute);

                        formBuilder.OpenElement(28, "div");
                        formBuilder.AddAttribute(29, "class", "chat-message-header d-flex " + (fromGuest ? "guest" : ""));
                        formBuilder.AddAttribute(30, ScopeAttribute);
                        formBuilder.OpenElement(31, "div");
                        formBuilder.AddAttribute(32, "class", "rounded-circle text-center");
                        formBuilder.AddAttribute(33, ScopeAttribute);
                        formBuilder.OpenElement(34, "label");
                        formBuilder.AddAttribute(35, "class", "font-bold font-size11");
                        formBuilder.AddAttribute(36, ScopeAttribute);
                        // Avatar text: the guest's or the hotel's initials from initialization,
                        // chosen by the sender.
                        formBuilder.AddContent(37, fromGuest ? GuestNameShort : HotelNameShort);
                        formBuilder.CloseElement();
                        formBuilder.CloseElement();
                        formBuilder.AddMarkupContent(38, "\r\n                                ");
                        formBuilder.OpenElement(39, "div");
                        formBuilder.AddAttribute(40, ScopeAttribute);
                        formBuilder.OpenElement(41, "label");
                        formBuilder.AddAttribute(42, "class", "font-bold font-size11");
                        formBuilder.AddAttribute(43, ScopeAttribute);
                        formBuilder.AddContent(44, fromGuest ? ReservationChatMessageDTO.Name : HotelName);
                        formBuilder.CloseElement();
                        formBuilder.CloseElement();
                        formBuilder.CloseElement();
                        formBuilder.AddMarkupContent(45, "\r\n                            ");

                        formBuilder.OpenElement(46, "div");
                        formBuilder.AddAttribute(47, "class", "chat-message-content");
                        formBuilder.AddAttribute(48, ScopeAttribute);
                        formBuilder.OpenElement(49, "label");
                        formBuilder.AddAttribute(50, "class", "font-regular font-size11");
                        formBuilder.AddAttribute(51, ScopeAttribute);
                        formBuilder.AddContent(52, message.Text);
                        formBuilder.CloseElement();
                        formBuilder.CloseElement();

                        formBuilder.CloseElement();
                        formBuilder.AddMarkupContent(53, "\r\n                        ");

                        // An empty element that carries only its guest or hotel classes.
                        formBuilder.OpenElement(54, "div");
                        formBuilder.AddAttribute(55, "class", "chat-message-bubble " + (fromGuest ? "guest text-right" : "hotel"));
                        formBuilder.AddAttribute(56, ScopeAttribute);
                        formBuilder.CloseElement();

                        formBuilder.CloseElement();
                    }
                }

                formBuilder.AddMarkupContent(57, "<hr chatHotel>\r\n            ");
                formBuilder.OpenElement(58, "div");
                formBuilder.AddAttribute(59, "class", "chat-answer");
                formBuilder.AddAttribute(60, ScopeAttribute);
                formBuilder.OpenComponent<InputTextArea>(61);
                // InputTextArea passes attributes it does not declare, such as chat and
                // placeholder, through to the rendered textarea element.
                formBuilder.AddAttribute(62, "chat", true);
                formBuilder.AddAttribute(63, "placeholder", Localizer["Antworten"]);
                formBuilder.AddAttribute(64, "class", "font-regular font-size11");
                // Together, Value, ValueChanged and ValueExpression do what @bind-Value would
                // generate. The callback writes typed text back into NewChatMessage, and the
                // expression tells the EditForm which field this input edits.
                formBuilder.AddAttribute(65, "Value", NewChatMessage.Text);
                formBuilder.AddAttribute(66, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { NewChatMessage.Text = value; }));
                formBuilder.AddAttribute(67, "ValueExpression", (Expression<Func<string>>)(() => NewChatMessage.Text));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();

                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(68, "\r\n        ");

                formBuilder.OpenElement(69, "div");
                formBuilder.AddAttribute(70, "class", "chat-button text-center");
                formBuilder.AddAttribute(71, ScopeAttribute);
                formBuilder.OpenElement(72, "button");
                formBuilder.AddAttribute(73, "class", "text-uppercase");
                // Goes straight back to the parent without posting. Unsent text survives in
                // NewChatMessage only as long as this component instance lives.
                formBuilder.AddAttribute(74, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnShowList));
                formBuilder.AddAttribute(75, ScopeAttribute);
                formBuilder.AddContent(76, Localizer["ZurueckListe"]);
                formBuilder.CloseElement();
                formBuilder.AddMarkupContent(77, "\r\n            ");
                formBuilder.OpenElement(78, "button");
                formBuilder.AddAttribute(79, "class", "text-uppercase");
                // The callback is created with this component as receiver, so the component
                // re-renders after OnSendMessage finishes and shows the fresh, empty message.
                formBuilder.AddAttribute(80, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSendMessage));
                formBuilder.AddAttribute(81, ScopeAttribute);
                formBuilder.AddContent(82, Localizer["Senden"]);
                formBuilder.CloseElement();
                formBuilder.CloseElement();

                formBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }
    }
}
