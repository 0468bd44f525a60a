/*
 * Drives the guest app home page: it picks the language from the current culture, loads hotel
 * settings, chat messages, the reservation and the license, then decides whether to show the app
 * or navigate away. When the license has GuestApp set, LoadData fetches widgets and guest guides
 * and may fill in weather data and a QR code, saving them back to the reservation. Route flags can
 * open the chat or the invoice step, and a payment redirect result from the query string is
 * checked before the invoice is shown. A timer polls chat messages every five minutes until
 * Dispose. OnStepChanged and OnStepChangedAfterGuestData coordinate step changes while guest data
 * is being shown.
 */
using GuestJourney.Client.Resources;
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.DTOs.User;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

namespace GuestJourney.Client.Pages.Frontend.Guest
{
    [Layout(typeof(Shared.MainLayoutGuestApp)) ]
    [Route("/Preview/{HotelId}/{isPreview:bool}")]
    [Route("/Home/{HotelId}/{ReservationId:guid}")]
    [Route("/Home/{HotelId}/{ReservationId:guid}/{DisplayChat:bool}")]
    [Route("/Home/{HotelId}/{ReservationId:guid}/Payment/{DisplayPayment:bool}")]
    [Route("/Home/{HotelId}/{ReservationId:guid}/Payment/{DisplayPayment:bool}/{PaymentMethod}")]
    [Route("/Home/{HotelId}/{ReservationId:guid}/Payment/{DisplayPayment:bool}/{PaymentMethod}/{PaymentResponseType}")]
    public partial class Index : ComponentBase, IDisposable
    {
        [Parameter]
        public string HotelId { get; set; }

        [Parameter]
        public Guid ReservationId { get; set; }

        [Parameter]
        public bool DisplayChat { get; set; }

        [Parameter]
        public bool DisplayPayment { get; set; }

        /// <summary>
        /// Only the payment routes bind PaymentMethod and PaymentResponseType, so both stay empty
        /// strings on the other routes.
        /// </summary>
        [Parameter]
        public string PaymentMethod { get; set; } = "";

        [Parameter]
        public string PaymentResponseType { get; set; } = "";

        /// <summary>
        /// Only the Preview route binds this, and there ReservationId stays Guid.Empty; preview
        /// mode replaces server calls with sample data.
        /// </summary>
        [Parameter]
        public bool isPreview { get; set; }

        [Inject]
        public IGeneralSettingsProxy GeneralSettingsProxy { get; set; }

        [Inject]
        public IReservationProxy ReservationProxy { get; set; }

        [Inject]
        public IWidgetsProxy WidgetsProxy { get; set; }

        [Inject]
        public IGuestGuidesProxy GuestGuidesProxy { get; set; }

        [Inject]
        public IChatMessagesProxy ChatMessagesProxy { get; set; }

        [Inject]
        public IWeatherProxy WeatherProxy { get; set; }

        [Inject]
        ILicenseProxy LicenseProxy { get; set; }

        [Inject]
        public IAdyenProxy AdyenProxy { get; set; }

        [Inject]
        NavigationManager navigationManager { get; set; }

        [Inject]
        public IJSRuntime JSRuntime { get; set; }

        [Inject]
        public IQrCodeProxy QrCodeProxy { get; set; }


        public GeneralSettingsDTO GeneralSettingsDTO { get; set; }

        public ReservationDTO ReservationDTO { get; set; }

        public List<WidgetsDTO> Widgets { get; set; }

        public List<GuestGuidesDTO> GuestGuides { get; set; }

        public List<ChatMessageDTO> ChatMessages { get; set; }

        public LicenseDTO LicenseDTO { get; set; }

        /// <summary>
        /// Count of unread messages not sent by "Gast"; it keeps its last value while Step is Chat.
        /// </summary>
        public int NewChatMessages { get; set; }

        /// <summary>
        /// Holds the step that was requested while the guest data step was active; GuestData acts
        /// as its reset value.
        /// </summary>
        public GuestAppStep ChangeStepFromGuestData { get; set; }


        public GuestAppStep Step { get; set; } = GuestAppStep.Home;

        public Languages Language { get; set; } = Languages.Englisch;

        /// <summary>
        /// Overwritten in OnInitializedAsync with the current culture name.
        /// </summary>
        public string Culture { get; set; } = "en-US";

        [Inject]
        IStringLocalizer<App> Localizer { get; set; }

        /// <summary>
        /// wird zum Abruf der Chat Nachrichten
        ///  alle 300,000 Millisekunden =  5 Minuten
        /// </summary>
        private System.Timers.Timer timer;

        protected override async Task OnInitializedAsync()
        {
            // Setting Enabled starts the timer right away, and with the default AutoReset it keeps
            // firing until Dispose.
            this.timer = new System.Timers.Timer(300000);
            this.timer.Elapsed += this.TimerEvent;
            this.timer.Enabled = true;

            //set language
            Culture = System.Globalization.CultureInfo.CurrentCulture.Name;

            // The match is case-insensitive, so "de-AT" selects Deutsch, while "en-GB" keeps the
            // English default.
            if (Culture.Trim().ToUpper().StartsWith("DE"))
            {
                Language = Languages.Deutsch;
            }

            //get the relevant hotel
            var generalSettingsDTOs = await this.GeneralSettingsProxy.GetItems(this.Language, HotelId);

            if (generalSettingsDTOs != null)
            {
                // Only the first settings entry for the hotel is used; a null result leaves
                // GeneralSettingsDTO null.
                this.GeneralSettingsDTO = generalSettingsDTOs.FirstOrDefault();
            }

            //Komplette Liste der Nachrichten holen
            await GetChatMessages();

            await LoadReservationData();

            // LoadData fetches the license again and replaces this value.
            LicenseDTO = await LicenseProxy.GetItem(HotelId);

            if (LicenseDTO != null && LicenseDTO.GuestApp == true)
            {
                if (ReservationDTO != null)
                {                    
                    // Example: if departure was yesterday and DisplayChat is false, the guest is
                    // sent away; the chat route still opens for past stays.
                    if (ReservationDTO.Departure.Date < DateTime.Now.Date && !DisplayChat)
                    {
                        if (GeneralSettingsDTO != null)
                        {
                            var url = GeneralSettingsDTO.HotelHomepage;

                            if (url != null && url != "")
                            {
                                // The check matches "HTTP" anywhere in the upper-cased value, so
                                // values that already start with http or https are left as they
                                // are.
                                if (url.ToUpper().Contains("HTTP") != true)
                                {
                                    url = "https://" + url;
                                }
                            }
                            else
                            {
                                // An empty or missing homepage falls back to the same guest
                                // information page used when no license allows the app.
                                url = "/Home/guestinformation/" + HotelId;
                            }

                            navigationManager.NavigateTo(url, false);
                        }

                        // Returning here skips LoadData and the step selection; when
                        // GeneralSettingsDTO is null there is no navigation at all, and the page
                        // just stops loading.
                        return;
                    }
                    else
                    {
                        await LoadData();
                    }
                }
                else
                {
                    // A missing reservation still loads widgets and guides, but the weather and QR
                    // code branches in LoadData need a reservation and are skipped.
                    await LoadData();
                }
                
                if (DisplayChat == true)
                {
                    Step = GuestAppStep.Chat;
                }

                if (DisplayPayment == true)
                {                
                    // An empty PaymentResponseType means the payment outcome did not come in the
                    // route, so the redirectResult query parameter is checked instead.
                    if (PaymentResponseType == null || PaymentResponseType == "")
                    {
                        string redirectResult = "";

                        if (QueryHelpers.ParseQuery(navigationManager.ToAbsoluteUri(navigationManager.Uri).Query).TryGetValue("redirectResult", out var value))
                        {
                            redirectResult = value;
                        }


                        if (redirectResult != "")
                        {
                            bool isTest = false;
                            // A username containing TEST, DEMO or MESSEDEMO in any letter case
                            // marks the payment check as a test check.
                            if (GeneralSettingsDTO?.Username?.ToUpper().Contains("TEST") == true || GeneralSettingsDTO?.Username?.ToUpper().Contains("DEMO") == true
                                || GeneralSettingsDTO?.Username?.ToUpper().Contains("MESSEDEMO") == true)
                            {
                                isTest = true;
                            }

                            var res = await AdyenProxy.CheckRedirectPayment(ReservationId, HotelId, isTest, "redirect", PaymentMethod, redirectResult);

                            // A non-empty result becomes PaymentResponseType, and the reservation
                            // is reloaded after the check.
                            if (res != "")
                            {
                                PaymentResponseType = res;
                                await LoadReservationData();
                            }
                        }
                    }

                    // The invoice step is shown whether or not a redirect result was present or
                    // the check returned anything.
                    Step = GuestAppStep.Invoice;                    
                }
            }
            else
            {
                // Reached when there is no license or GuestApp is not set.
                navigationManager.NavigateTo("/Home/guestinformation/" + HotelId, false);
            }
        }

        /// <summary>
        /// Loads all messages for the reservation and counts unread ones whose Sender is not
        /// "Gast"; preview mode skips the call and leaves ChatMessages unset.
        /// </summary>
        private async Task GetChatMessages()
        {
            if (isPreview == false)
            {
                ChatMessages = await ChatMessagesProxy.GetItems(HotelId, ReservationId);

                if (ChatMessages != null)
                {
                    var messages = ChatMessages.FindAll(x => x.isRead == false && x.Sender != "Gast").ToList();

                    if (messages != null)
                    {
                        // While the chat is open the counter is not updated, so the badge does not
                        // grow for messages the guest is already looking at.
                        if (Step != GuestAppStep.Chat)
                        {
                            NewChatMessages = messages.Count;
                        }

                        StateHasChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Starts a refresh on each timer tick without awaiting it, so the handler returns right
        /// away.
        /// </summary>
        public void TimerEvent(Object source, ElapsedEventArgs e)
        {
            GetChatMessages();
        }

        /// <summary>
        /// Disposing the timer stops further polling once the component is removed.
        /// </summary>
        public void Dispose()
        {
            timer?.Dispose();
        }

        /// <summary>
        /// Fetches the reservation from the proxy, or in preview mode builds sample data; it
        /// re-renders in both cases so callers see the new data.
        /// </summary>
        private async Task LoadReservationData()
        {
            if (isPreview == false)
            {
                ReservationDTO = await ReservationProxy.GetItem(ReservationId, Language, HotelId);
            }
            else
            {
                ReservationDTO = new ReservationDTO();
                // Sample arrival is 50 days away and departure 55 days away, so the past-departure
                // redirect and the two-day weather window never apply to the preview.
                ReservationDTO.Arrival = DateTime.Now.AddDays(50).Date;
                ReservationDTO.BelegNr = "1234";
                ReservationDTO.Category = "DZ";
                ReservationDTO.CategoryName = "Doppelzimmer";
                ReservationDTO.CategoryName_EN = "Double Room";
                ReservationDTO.Departure = DateTime.Now.AddDays(55).Date;
                ReservationDTO.Floor = "1";
                ReservationDTO.GastNr = "5678";
                ReservationDTO.HotelId = HotelId;
                ReservationDTO.NumberOfAdults = 2;
                ReservationDTO.NumberOfChildren = 0;
                ReservationDTO.NumberOfGuests = 2;
                ReservationDTO.OutstandingAmount = 499;
                ReservationDTO.RegNr = "34507973";
                ReservationDTO.ReservationStatus = "0";
                ReservationDTO.RoomNumber = "101";
                ReservationDTO.TotalAmount = 499;

                AddressDTO addressDTO = new AddressDTO()
                {
                    Account = 1,
                    AdrNr = "123",
                    City = "Musterstadt",
                    Country = "DE",
                    DateOfBirth = new DateTime(1978, 5, 3),
                    Email = "test@test.de",
                    FirstName = "Max",
                    HotelId = HotelId,
                    LastName = "Mustermann",
                    LetterSalutation = "Sehr geehrter Herr Mustermann, ",
                    PostalCode = "12345",
                    Salutation = "Herr",
                    Street = "Musterstraße 1"
                };
                AddressDTO addressDTO2 = new AddressDTO()
                {
                    Account = 2,
                    AdrNr = "123",
                    City = "Musterstadt",
                    Country = "DE",
                    DateOfBirth = new DateTime(1980, 11, 29),
                    Email = "test@test.de",
                    FirstName = "Petra",
                    HotelId = HotelId,
                    LastName = "Mustermann",
                    LetterSalutation = "Sehr geehrte Frau Mustermann, ",
                    PostalCode = "12345",
                    Salutation = "Frau",
                    Street = "Musterstraße 1"
                };

                ReservationDTO.Guests = new List<AddressDTO>();
                ReservationDTO.Guests.Add(addressDTO);
                ReservationDTO.Guests.Add(addressDTO2);
                // One address object serves as first guest, invoice address, orderer and
                // reservation address, so all four refer to the same instance.
                ReservationDTO.InvoiceAddress = addressDTO;
                ReservationDTO.Orderer = addressDTO;
                ReservationDTO.ReservationAddress = addressDTO;

                ReservationDTO.Services = new List<ServiceDTO>();
                ReservationDTO.Services.Add(new ServiceDTO()
                {
                    Account = 1,
                    Arrangement = true,
                    Description = "Übernachtung inkl. Frühstück",
                    Description_EN = "Overnight stay incl. breakfast",
                    HotelId = HotelId,
                    ItemAmount = 499,
                    Number = "1",
                    Quantity = 1,
                    TotalAmount = 499
                });
            }

            StateHasChanged();
        }

        /// <summary>
        /// Loads the license, widgets sorted by Order, and guest guides, then may add weather data
        /// and a QR code to the reservation and save it with PutItem.
        /// </summary>
        private async Task LoadData()
        {
            //LicenseDTO
            LicenseDTO = await LicenseProxy.GetItem(HotelId);

            //Wigets holen
            this.Widgets = await this.WidgetsProxy.GetItems(this.Language, HotelId);
            if (this.Widgets != null)
            {
                // Sorting by Order sets the display sequence of the widgets.
                this.Widgets = this.Widgets.OrderBy(x => x.Order).ToList();
            }

            //GuestGuides holen
            GuestGuides = await this.GuestGuidesProxy.GetItems(this.Language, HotelId);

            //wenn anreise weniger als 2 Tage dann Wetter holen
            if (this.Widgets != null)
            {                
                // Example: with today the 10th, an arrival on the 12th or earlier fetches weather,
                // but an arrival on the 13th does not; past arrivals also pass.
                if (ReservationDTO != null && ReservationDTO.Arrival.Date <= DateTime.Now.AddDays(2).Date && isPreview == false)
                {
                    var weatherItem = this.Widgets.FirstOrDefault(x => x.WidgetType == WidgetType.Weather);

                    if (weatherItem != null && weatherItem.IsVisible)
                    {
                        if (this.ReservationDTO != null)
                        {
                            // Both coordinates must be non-empty strings before weather is
                            // requested.
                            if (GeneralSettingsDTO?.Latitude != null && GeneralSettingsDTO.Latitude != ""
                                    && GeneralSettingsDTO.Longitude != null && GeneralSettingsDTO.Longitude != "")
                            {
                                var weatherData = await this.WeatherProxy.GetWeather(Language, GeneralSettingsDTO.Latitude, GeneralSettingsDTO.Longitude);

                                if (weatherData != null)
                                {
                                    this.ReservationDTO.WeatherDescription = weatherData.Description;
                                    this.ReservationDTO.WeatherTemperature = weatherData.Temperature;
                                    this.ReservationDTO.WeatherIcon = weatherData.Icon;

                                    //speichern für Kiosk
                                    await this.ReservationProxy.PutItem(  this.ReservationId,this.ReservationDTO, false);                                    
                                }
                            }
                        }
                    }
                }
            }       
       
            //QrCode nur bei Kiosk anzeigen
            if (this.Widgets != null && LicenseDTO != null && ReservationDTO != null)
            {
                // A QR code is only requested when the license has Kiosk set, the reservation has
                // a RegNr, no QR code is present yet, and the QR code widget is visible.
                if (LicenseDTO.Kiosk == true)
                {
                    if (ReservationDTO.RegNr != null && ReservationDTO.RegNr != "")
                    {                      
                        if (ReservationDTO.QrCode == null || ReservationDTO.QrCode.Length == 0)
                        {
                            var qrCodeItem = this.Widgets.FirstOrDefault(x => x.WidgetType == WidgetType.QrCode);

                            if (qrCodeItem != null && qrCodeItem.IsVisible)
                            {
                                // The code is generated from GastNr, and it is saved only when the
                                // proxy returns one, so a failed request leaves the reservation
                                // unchanged.
                                this.ReservationDTO.QrCode = await this.QrCodeProxy.GetQrCode(this.ReservationDTO.GastNr);
                                //speichern für Kiosk
                                if (this.ReservationDTO.QrCode != null)
                                {
                                    await this.ReservationProxy.PutItem(this.ReservationId, this.ReservationDTO, false);
                                }
                            }                            
                        }                        
                    }
                }
            }            
        }        

        /// <summary>
        /// Resets ChangeStepFromGuestData to GuestData, reloads the reservation so data entered in
        /// the guest data step is shown, then switches to the given step.
        /// </summary>
        private async Task OnStepChangedAfterGuestData(GuestAppStep step)
        {
            ChangeStepFromGuestData = GuestAppStep.GuestData;

            await LoadReservationData();
            Step = step;
        }

        private async Task OnStepChanged(GuestAppStep step)
        {
            // While the guest data step is showing outside preview, the requested step is stored
            // instead of switching, and Step stays GuestData.
            if (Step == GuestAppStep.GuestData && isPreview == false)
            {
                ChangeStepFromGuestData = step;

                StateHasChanged();
            }
            else 
            {
                if (step == GuestAppStep.Invoice)
                {
                    // The reservation is reloaded before the invoice is shown so the invoice uses
                    // freshly fetched reservation data.
                    await LoadReservationData();

                    Step = step;
                }
                else
                {
                    // Other steps reset the pending request and switch Step right away.
                    ChangeStepFromGuestData = GuestAppStep.GuestData;

                    Step = step;
                }                
            }                        
        }
    }
}
