/*
 * Drives the guest home page. On each parameter update it turns the hotel picture into a data URI,
 * reads the time of day from which check-in is offered, and maps the reservation status string
 * onto the IsCheckin and IsCheckout toggles. A toggle click goes to ChangeReservationStatus, which
 * only picks a question and a DialogAction and opens the dialog. SaveDialogAction then applies
 * that action and saves it through ReservationProxy.PutItem, while Cancel undoes the toggle state
 * for the same action. DialogAction is the shared state linking these three calls, and it is
 * cleared whenever the dialog closes.
 */
using GuestJourney.Client.Resources;
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GuestJourney.Client.Pages.Frontend.Guest.Pages
{
    public partial class Home : ComponentBase
    {
        #region "Injections"
        [Inject] private IStringLocalizer<App> Localizer { get; set; }
        [Inject] public IReservationProxy ReservationProxy { get; set; }

        [Parameter] public GeneralSettingsDTO GeneralSettingsDTO { get; set; }
        [Parameter] public ReservationDTO ReservationDTO { get; set; }
        [Parameter] public List<WidgetsDTO> Widgets { get; set; }
        [Parameter] public List<GuestGuidesDTO> GuestGuides { get; set; }
        [Parameter] public GuestJourney.Shared.Enums.Languages Language { get; set; }
        [Parameter] public EventCallback<GuestAppStep> ShowGuestData { get; set; }


        #endregion "Injections"

        /// <summary>
        /// Background image for the header; it stays empty when the settings carry no picture.
        /// </summary>
        private string dataSourcePicture = "";

        public bool IsCheckin { get; set; }
        public bool IsCheckout { get; set; }

        public bool ShowDialog { get; set; }
        /// <summary>
        /// Localized question shown in the dialog. DialogAction names the pending step (Checkin,
        /// CheckinCancel, Checkout or CheckinError), and SaveDialogAction and Cancel branch on it.
        /// </summary>
        string DialogQuestion = "";
        string DialogAction = "";

        /// <summary>
        /// Time of day from which the markup offers the check-in switch. It keeps TimeSpan.Zero
        /// until the settings are there.
        /// </summary>
        TimeSpan ArrivalTime;
        protected override async Task OnParametersSetAsync()
        {
            if (GeneralSettingsDTO != null)
            {
                if (GeneralSettingsDTO.Picture != null)
                {
                    dataSourcePicture = "data:" + GeneralSettingsDTO.PictureType + ";base64, " +
                    Convert.ToBase64String(GeneralSettingsDTO.Picture);
                }
                // The hour is read from the two characters at index 1 and 2 of the arrival
                // time's string form, and the minute from index 3 to the end; Convert.ToInt32
                // throws if either part is not numeric.
                var Stunde = GeneralSettingsDTO.ArrivalTime.ToString().Substring(1, 2);
                var Minute = GeneralSettingsDTO.ArrivalTime.ToString().Substring(3);
                ArrivalTime = new TimeSpan(Convert.ToInt32(Stunde), Convert.ToInt32(Minute), 0);
            }
            if(ReservationDTO != null)
            {
                // Status codes as used here: "0" before check-in, "1" checked in, "3" checked out.
                // Other values leave both flags untouched, and IsCheckout is never set back to
                // false here.
                if (ReservationDTO.ReservationStatus == "0")
                {
                    IsCheckin = false;
                }
                else if (ReservationDTO.ReservationStatus == "1")
                {
                    IsCheckin = true;
                }
                else if (ReservationDTO.ReservationStatus == "3")
                {
                    IsCheckout = true;
                }
            }
        }

        /// <summary>
        /// The parameter shadows the IsCheckin property, and the markup always passes true, so the
        /// branch taken depends on the status and today's date. At most one dialog opens per click,
        /// and a click on a day that matches no branch does nothing.
        /// </summary>
        private async Task ChangeReservationStatus(bool IsCheckin)
        {
            if (IsCheckin && ReservationDTO.ReservationStatus == "0")
            {
                if(ReservationDTO.Arrival.Date == DateTime.Now.Date)
                {
                    // A true result from CheckReservation leads to the error dialog, which the
                    // markup shows without a confirm button.
                    if (await ReservationProxy.CheckReservation(ReservationDTO.HotelId, ReservationDTO))
                    {
                        DialogAction = "CheckinError";
                        DialogQuestion = Localizer["FehlerCheckin"];
                    }
                    else
                    {
                        DialogAction = "Checkin";
                        // When guest data is required but not ready, a different question is
                        // asked, and confirming it opens the guest data step instead of checking
                        // in.
                        if (ReservationDTO.GuestDataReady || GeneralSettingsDTO.GuestDataMandatoryForCheckin == false)
                        {
                            DialogQuestion = Localizer["FrageCheckin"];
                        }
                        else
                        {
                            DialogQuestion = Localizer["FrageCheckinMeldeschein"];
                        }


                    }
                    ShowDialog = true;
                    return;
                }
            }

            // On arrival day a checked-in stay can be undone. Because this test comes before the
            // checkout one, a stay whose arrival and departure are both today gets the undo
            // question, not checkout.
            if (IsCheckin && ReservationDTO.ReservationStatus == "1")
            {
                if (ReservationDTO.Arrival.Date == DateTime.Now.Date)
                {
                    DialogQuestion = Localizer["FrageCheckinRueckgaengig"];
                    DialogAction = "CheckinCancel";
                    ShowDialog = true;
                    return;
                }

            } 
            
            // IsCheckout here refers to the property, since only IsCheckin is shadowed by the
            // parameter.
            if(!IsCheckout && ReservationDTO.ReservationStatus == "1")
            {
                if (ReservationDTO.Departure.Date == DateTime.Now.Date)
                {
                    DialogQuestion = Localizer["FrageCheckout"];
                    DialogAction = "Checkout";
                    ShowDialog = true;
                    return;
                }
            }
        }
        /// <summary>
        /// Any action other than Checkin or CheckinCancel is treated as checkout and sets status
        /// "3".
        /// </summary>
        private async Task SaveDialogAction()
        {
            var status = ReservationDTO.ReservationStatus;
            if (DialogAction == "Checkin")
            {
                if (ReservationDTO.GuestDataReady || GeneralSettingsDTO.GuestDataMandatoryForCheckin == false)
                {
                    ReservationDTO.ReservationStatus = "1";
                    IsCheckin = true;
                }
                else
                {
                    // The status stays unchanged here, yet PutItem below still runs with the
                    // reservation as it is.
                    await ShowGuestData.InvokeAsync(GuestAppStep.GuestData);
                }
            }
            else if(DialogAction == "CheckinCancel")
            {
                ReservationDTO.ReservationStatus = "0";
                IsCheckin = false;
            }
            else
            {
                ReservationDTO.ReservationStatus = "3";
                IsCheckout = true;
            }

            // A failed save puts the status back and goes through Cancel, which puts the toggle
            // flags back for the current DialogAction and closes the dialog.
            if (!await ReservationProxy.PutItem(ReservationDTO.Id, ReservationDTO, true))
            {
                ReservationDTO.ReservationStatus = status;
                Cancel();

            }
            else
            {
                DialogAction = "";
                ShowDialog = false;
            }
        }
        private void Cancel()
        {
            // The error dialog changed no flag, so only the dialog is closed; every other action
            // restores its flag to the state before the toggle.
            if (DialogAction != "CheckinError")
            {
                if (DialogAction == "Checkin")
                {
                    IsCheckin = false;
                }
                else if(DialogAction == "CheckinCancel")
                {
                    IsCheckin = true;
                }
                else
                {
                    IsCheckout = false;
                }
            }
            DialogAction = "";
            ShowDialog = false;
        }

       
    }
}
