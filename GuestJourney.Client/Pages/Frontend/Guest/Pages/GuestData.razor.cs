/*
 * Loads, validates and saves a guest's registration data for one reservation in a Blazor form.
 * When the parent sets parameters, OnParametersSetAsync either loads fresh data through
 * GuestDataProxy (when NewStep is GuestData) or saves the current input without a signature and
 * passes the step change back. SendData reads the signature through the JS helper, runs
 * CheckMandatoryFields and stores the data flagged as complete or incomplete. The validation
 * methods share state set at load time or by ClearSignature: isInvoiceAddressEmpty, emptySignature
 * and the passport flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace GuestJourney.Client.Pages.Frontend.Guest.Pages
{
    using Resources;

    public partial class GuestData : ComponentBase
    {
        #region Data

        [Inject] public IJSHelperProxy JSHelperProxy { get; set; }
        [Inject] public IGuestDataProxy GuestDataProxy { get; set; }
        [Inject] public IReservationProxy ReservationProxy { get; set; }
        [Parameter] public ReservationDTO ReservationDTO { get; set; }
        [Parameter] public List<GuestGuidesDTO> GuestGuides { get; set; }
        [Parameter] public Languages Language { get; set; }
        [Parameter] public string HotelId { get; set; }
        [Parameter] public GeneralSettingsDTO GeneralSettingsDTO { get; set; }
        [Parameter] public EventCallback GoToHome { get; set; }
        [Parameter] public EventCallback ReloadReservationData { get; set; }
        [Parameter] public bool isPreview { get; set; }
        [Parameter] public GuestAppStep NewStep { get; set; }
        [Parameter] public EventCallback<GuestAppStep> ChangeStep { get; set; }

        /// <summary>
        /// Filled by OnParametersSetAsync; every validation and save method reads and changes this
        /// object directly.
        /// </summary>
        public GuestDataDTO GuestDataDTO { get; set; }
        /// <summary>
        /// When true, CheckInvoiceAddress copies the guest's own field values into the invoice
        /// address, and CheckMandatoryFields skips validating the invoice fields.
        /// </summary>
        public bool IsInvoiceAddressOrdererAddress { get; set; }
        public bool EditAfterSubmit { get; set; }
        public bool ShowSuccessDialog { get; set; }
        public bool ShowMessageMandatoryFields { get; set; }
        public bool MissingMandatoryFields { get; set; }
        /// <summary>
        /// Image string of the blank signature canvas, captured by ClearSignature or given through
        /// SetEmptySignature. A signature equal to it counts as missing. Until one is captured,
        /// only null and "" count as missing.
        /// </summary>
        private string emptySignature = "";

        /// <summary>
        /// When the passport field is hidden, ChangeDisplayStatusPassportnumber restores the
        /// field's IsMandatory to the isPassportMandatory* default remembered at load.
        /// </summary>
        private bool showPassportAddress;
        private bool showPassportFellowTraveler;
        private bool isPassportMandatoryAddress;
        private bool isPassportMandatoryFellowTraveler;
        /// <summary>
        /// While true, CheckRegistrationField does not enforce mandatory invoice-address fields. It
        /// is set on load when there is no invoice address or its AddressNumber is 0, and
        /// recomputed by CheckInvoiceAddressIsMandatory.
        /// </summary>
        private bool isInvoiceAddressEmpty;

        [Inject] private IStringLocalizer<App> Localizer { get; set; }


        #endregion

        #region Events

        /// <summary>
        /// Runs on every parameter update, so a step change requested by the parent goes through
        /// here before the page is left.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // Each parameter update leaves edit-after-submit mode, so later checks use the normal
            // rules.
            EditAfterSubmit = false;
            if (NewStep != GuestAppStep.GuestData)
            {
                // Saves the current input with an empty signature and no mandatory-field message,
                // then hands the requested step to the parent.
                await SendData(true);
                await ChangeStep.InvokeAsync(NewStep);
            }
            else
            {
                // A fresh load replaces any unsaved edits in the form.
                GuestDataDTO = await GuestDataProxy.GetItem(ReservationDTO.Id, Language, HotelId, ReservationDTO);
                // The stored signature is dropped so the guest has to sign again on the canvas.
                GuestDataDTO.Signature = "";
                // A null Id means no stored data, so the invoice and passport flags keep their
                // previous values.
                if (GuestDataDTO.Id != null)
                {
                    if (GuestDataDTO.InvoiceAddress == null ||
                        GuestDataDTO.InvoiceAddress.AddressNumber == 0
                    )
                    {
                        isInvoiceAddressEmpty = true;
                    }

                    /* CHANGE STATE FLAG FOR PASSPORTNUMBER */
                    var registrationField = GuestDataDTO.RegistrationFields?.FirstOrDefault(x =>
                        x.FieldName.Trim().ToUpper() == "PASSNUMMER");
                    // The name is compared trimmed and upper-cased. The field's IsMandatoryDefault
                    // is kept so that hiding the passport field can restore it.
                    if (registrationField != null)
                    {
                        isPassportMandatoryAddress = registrationField.IsMandatoryDefault;
                    }

                    if (GuestDataDTO.FellowTravelers != null)
                    {
                        // All travelers share one flag, so the last traveler with a passport field
                        // decides the value restored for every traveler.
                        foreach (var fellowTraveler in GuestDataDTO.FellowTravelers)
                        {
                            var regField = fellowTraveler.RegistrationFields?.FirstOrDefault(x =>
                                x.FieldName.Trim().ToUpper() == "PASSNUMMER");
                            if (regField != null)
                            {
                                isPassportMandatoryFellowTraveler = regField.IsMandatoryDefault;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes the success dialog and lets the parent reload the reservation, which shows the
        /// updated state.
        /// </summary>
        private async Task ShowOverview()
        {
            ShowSuccessDialog = false;
            await ReloadReservationData.InvokeAsync();
        }

        /// <summary>
        /// Reopens submitted data: clears the ready flag, the stored HTML and the signature on the
        /// reservation, saves it, then blanks the canvas.
        /// </summary>
        private async Task ReverseSubmit()
        {
            ReservationDTO.GuestDataReady = false;
            ReservationDTO.GuestDataHtml = "";
            ReservationDTO.Signature = "";
            ShowSuccessDialog = false;
            await ReservationProxy.PutItem(ReservationDTO.Id, ReservationDTO, true);
            await ClearSignature();
        }

        /// <summary>
        /// Lets the page supply the image string of an untouched canvas, which CheckMandatoryFields
        /// compares against.
        /// </summary>
        private void SetEmptySignature(string signature)
        {
            emptySignature = signature;
        }

        private async Task GoToStartpage()
        {
            await GoToHome.InvokeAsync();
        }

        /// <summary>
        /// With changeStep true, the save runs silently during navigation: no signature is read and
        /// no mandatory-field message is shown.
        /// </summary>
        private async Task SendData(bool changeStep = false)
        {
            // The signature is only collected before the data is submitted. After submission the
            // signature is left unchanged.
            if (!ReservationDTO.GuestDataReady)
            {
                if (changeStep)
                {
                    GuestDataDTO.Signature = "";
                }
                else
                {
                    GuestDataDTO.Signature = await JSHelperProxy.GetSignature("Canvas_Unterschrift");
                }
            }

            // The data is stored with the complete flag only when every check passes. The success
            // dialog opens only if the proxy reports success.
            if (CheckMandatoryFields())
            {
                ShowMessageMandatoryFields = false;

                if (await GuestDataProxy.PutItem(ReservationDTO.Id, GuestDataDTO, true, EditAfterSubmit))
                {
                    ShowSuccessDialog = true;
                }
            }
            else
            {
                // Incomplete input is still saved, flagged false and without a signature, so
                // partial entries survive reloads.
                GuestDataDTO.Signature = "";
                await GuestDataProxy.PutItem(ReservationDTO.Id, GuestDataDTO, false, EditAfterSubmit);
                // The missing-fields message is shown only on an explicit submit, never during a
                // step change.
                if (!changeStep)
                {
                    ShowMessageMandatoryFields = true;
                }
            }
        }

        /// <summary>
        /// Decides whether the guest has started filling the invoice address, so its mandatory
        /// fields start to apply, and refreshes MissingMandatoryFields.
        /// </summary>
        private void CheckInvoiceAddressIsMandatory()
        {
            var invoiceAddressEmpty = true;
            if (GuestDataDTO.InvoiceAddress != null &&
                GuestDataDTO.InvoiceAddress.RegistrationFields != null
            )
            {
                foreach (var field in GuestDataDTO.InvoiceAddress.RegistrationFields)
                {
                    // NATION is never counted as filled. A GEBURTSTAG field without a date is also
                    // skipped. Example: NATION set and all other fields blank, so the address
                    // stays empty.
                    if (field.FieldName.ToUpper() != "NATION" &&
                        !(field.FieldName.ToUpper() == "GEBURTSTAG" && !field.Date.HasValue)
                    )
                    {
                        if (!CheckRegistrationFieldEmpty(field))
                        {
                            invoiceAddressEmpty = false;
                            break;
                        }
                    }
                }
            }

            // The page re-renders only when the flag flips.
            if (isInvoiceAddressEmpty != invoiceAddressEmpty)
            {
                isInvoiceAddressEmpty = invoiceAddressEmpty;
                StateHasChanged();
            }

            // This call can also blank a missing signature and copy orderer fields into the
            // invoice address, because CheckMandatoryFields has those side effects.
            if (CheckMandatoryFields())
            {
                MissingMandatoryFields = false;
            }
            else
            {
                MissingMandatoryFields = true;
            }
        }

        #endregion

        #region Subroutines

        /// <summary>
        /// Returns false if any check fails. Every check still runs, because failures only set
        /// state. It also copies orderer fields into the invoice address and clears a missing
        /// signature.
        /// </summary>
        private bool CheckMandatoryFields()
        {
            var state = true;
            var invoiceEmpty = true;

            // Checkboxes and questions are checked before submission, or while editing after
            // submission when ReservationStatus is "0".
            if (GuestDataDTO.Checkboxes != null &&
                (!ReservationDTO.GuestDataReady || (EditAfterSubmit && ReservationDTO.ReservationStatus == "0"))
            )
            {
                foreach (var checkbox in GuestDataDTO.Checkboxes
                )
                {
                    if (checkbox.IsMandatory && checkbox.IsChecked == false)
                    {
                        state = false;
                    }
                }

                foreach (var question in GuestDataDTO.Questions
                )
                {
                    if (question.IsMandatory)
                    {
                        // Input made only of whitespace counts as unanswered.
                        if (question.UserInput == null || question.UserInput.Trim() == "")
                        {
                            state = false;
                        }
                    }
                }
            }

            /* CHECK REGISTRATIONFIELDS */
            if (!ReservationDTO.GuestDataReady ||
                (ReservationDTO.GuestDataReady && (!EditAfterSubmit ||
                                                   EditAfterSubmit && ReservationDTO.ReservationStatus == "0"))
            )
            {
                // The surrounding condition is false only when the data is submitted, being
                // edited, and ReservationStatus is not "0". Registration fields are validated in
                // every other case.
                if (GuestDataDTO.RegistrationFields != null)
                {
                    foreach (var registrationField in GuestDataDTO.RegistrationFields)
                    {
                        if (!CheckRegistrationField(registrationField))
                        {
                            state = false;
                        }
                    }
                }

                if (GuestDataDTO.FellowTravelers != null)
                {
                    foreach (var fellowTraveler in GuestDataDTO.FellowTravelers)
                    {
                        if (fellowTraveler.RegistrationFields != null)
                        {
                            foreach (var registrationField in fellowTraveler.RegistrationFields)
                            {
                                if (!CheckRegistrationField(registrationField))
                                {
                                    state = false;
                                }
                            }
                        }
                    }
                }
            }

            // The invoice checks run before submission or whenever editing after submission,
            // regardless of ReservationStatus.
            if (!ReservationDTO.GuestDataReady || (ReservationDTO.GuestDataReady && EditAfterSubmit)
            )
            {
                // The copy runs first, so the invoice fields carry the orderer's values when
                // saved. In that case the validation below is skipped.
                CheckInvoiceAddress();
                if (GuestDataDTO.InvoiceAddress != null && !IsInvoiceAddressOrdererAddress &&
                    GuestDataDTO.InvoiceAddress.RegistrationFields != null
                )
                {
                    foreach (var registrationField in GuestDataDTO.InvoiceAddress.RegistrationFields)
                    {
                        // The invoice fields are validated only if at least one of them is filled.
                        // Here NATION counts as filled, unlike in CheckInvoiceAddressIsMandatory.
                        if (!CheckRegistrationFieldEmpty(registrationField))
                        {
                            invoiceEmpty = false;
                            break;
                        }
                    }

                    if (!invoiceEmpty)
                    {
                        foreach (var registrationField in GuestDataDTO.InvoiceAddress.RegistrationFields)
                        {
                            // Passing true makes mandatory invoice fields count only while
                            // isInvoiceAddressEmpty is false, so both flags must show a started
                            // address.
                            if (!CheckRegistrationField(registrationField, true))
                            {
                                state = false;
                            }
                        }
                    }
                }
            }

            if (!ReservationDTO.GuestDataReady)
            {
                // A null, empty or blank-canvas signature fails the check and is reset to "", so
                // the untouched canvas image is never saved.
                if (GuestDataDTO.Signature == null || GuestDataDTO.Signature == "" ||
                    GuestDataDTO.Signature == emptySignature)
                {
                    GuestDataDTO.Signature = "";
                    state = false;
                }
            }

            return state;
        }

        /// <summary>
        /// Emptiness depends on the field type: a checkbox is empty when unchecked, a combobox when
        /// no option is selected or it is whitespace, DateOfBirth when Date is null, and any other
        /// type when Text is null or whitespace.
        /// </summary>
        private bool CheckRegistrationFieldEmpty(RegistrationField registrationField)
        {
            if (registrationField.RegistrationFieldType == RegistrationFieldType.Checkbox)
            {
                if (registrationField.IsChecked)
                {
                    return false;
                }
            }
            else if (registrationField.RegistrationFieldType == RegistrationFieldType.Combobox)
            {
                if (registrationField.SelectedOption != null && registrationField.SelectedOption.Trim() != "")
                {
                    return false;
                }
            }
            else if (registrationField.RegistrationFieldType == RegistrationFieldType.DateOfBirth)
            {
                if (registrationField.Date != null)
                {
                    return false;
                }
            }
            else
            {
                if (registrationField.Text != null && registrationField.Text.Trim() != "")
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A field fails only if it is mandatory and empty. With isInvoiceAddress true, mandatory
        /// applies only while isInvoiceAddressEmpty is false.
        /// </summary>
        private bool CheckRegistrationField(RegistrationField registrationField, bool isInvoiceAddress = false)
        {
            if (registrationField.RegistrationFieldType == RegistrationFieldType.Checkbox)
            {
                if ((registrationField.IsMandatory && !isInvoiceAddress) ||
                    (registrationField.IsMandatory && isInvoiceAddress && !isInvoiceAddressEmpty)
                )
                {
                    if (!registrationField.IsChecked)
                    {
                        return false;
                    }
                }
            }
            else if (registrationField.RegistrationFieldType == RegistrationFieldType.Combobox)
            {
                if ((registrationField.IsMandatory && !isInvoiceAddress) ||
                    (registrationField.IsMandatory && isInvoiceAddress && !isInvoiceAddressEmpty)
                )
                {
                    if (registrationField.SelectedOption == null || registrationField.SelectedOption.Trim() == "")
                    {
                        return false;
                    }
                }
            }
            else if (registrationField.RegistrationFieldType == RegistrationFieldType.DateOfBirth)
            {
                if ((registrationField.IsMandatory && !isInvoiceAddress) ||
                    (registrationField.IsMandatory && isInvoiceAddress && !isInvoiceAddressEmpty)
                )
                {
                    // DateTime.MinValue, the default of an unset DateTime, counts as missing here,
                    // even though CheckRegistrationFieldEmpty treats it as filled.
                    if (registrationField.Date == null ||
                        registrationField.Date.Value.Date == DateTime.MinValue.Date
                    )
                    {
                        return false;
                    }
                }
            }
            else
            {
                if ((registrationField.IsMandatory && !isInvoiceAddress) ||
                    (registrationField.IsMandatory && isInvoiceAddress && !isInvoiceAddressEmpty)
                )
                {
                    if (registrationField.Text == null || registrationField.Text.Trim() == "")
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The order matters: clearing first and then reading the canvas captures the blank image
        /// as emptySignature. Reading first would record the old drawing.
        /// </summary>
        private async Task ClearSignature()
        {
            await JSHelperProxy.ClearSignature();
            emptySignature = await JSHelperProxy.GetSignature("Canvas_Unterschrift");
            GuestDataDTO.Signature = "";
        }

        /// <summary>
        /// field is "ADDRESS" or "FELLOW_ADDRESS". status "SHOW" makes the passport field
        /// mandatory, and any other status restores the default remembered at load. Other field
        /// values only re-render the page.
        /// </summary>
        private void ChangeDisplayStatusPassportnumber(string field, string status)
        {
            if (field == "ADDRESS")
            {
                var registrationField = GuestDataDTO.RegistrationFields?.FirstOrDefault(x =>
                    x.FieldName.Trim().ToUpper() == "PASSNUMMER");
                if (registrationField != null)
                {
                    if (status == "SHOW")
                    {
                        showPassportAddress = true;
                        registrationField.IsMandatory = true;
                    }
                    else
                    {
                        showPassportAddress = false;
                        registrationField.IsMandatory = isPassportMandatoryAddress;
                    }
                }
            }
            else if (field == "FELLOW_ADDRESS")
            {
                if (GuestDataDTO.FellowTravelers != null)
                {
                    foreach (var fellowTraveler in GuestDataDTO.FellowTravelers)
                    {
                        var registrationField = fellowTraveler.RegistrationFields?.FirstOrDefault(x =>
                            x.FieldName.Trim().ToUpper() == "PASSNUMMER");
                        if (registrationField != null)
                        {
                            if (status == "SHOW")
                            {
                                showPassportFellowTraveler = true;
                                registrationField.IsMandatory = true;
                            }
                            else
                            {
                                showPassportFellowTraveler = false;
                                registrationField.IsMandatory = isPassportMandatoryFellowTraveler;
                            }
                        }
                    }
                }
            }

            StateHasChanged();
        }

        /// <summary>
        /// Copies by exact, case-sensitive FieldName match. Guest fields with no invoice
        /// counterpart are skipped.
        /// </summary>
        private void CheckInvoiceAddress()
        {
            if (IsInvoiceAddressOrdererAddress)
            {
                for (int i = 0; i < GuestDataDTO.RegistrationFields.Count; i++)
                {
                    var registrationField =
                        GuestDataDTO.InvoiceAddress.RegistrationFields.FirstOrDefault(x =>
                            x.FieldName == GuestDataDTO.RegistrationFields[i].FieldName);
                    if (registrationField != null)
                    {
                        registrationField.Date = GuestDataDTO.RegistrationFields[i].Date;
                        registrationField.IsChecked = GuestDataDTO.RegistrationFields[i].IsChecked;
                        registrationField.SelectedOption = GuestDataDTO.RegistrationFields[i].SelectedOption;
                        registrationField.Text = GuestDataDTO.RegistrationFields[i].Text;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the option whose value equals SelectedOption and takes its description for "DE"
        /// when Language is Deutsch, otherwise "EN". The description is lower-cased before
        /// FirstCharToUpper.
        /// </summary>
        private string GetText(RegistrationField item)
        {
            var _language = "EN";
            if (Language == Languages.Deutsch)
            {
                _language = "DE";
            }

            var option = item.Options.FirstOrDefault(x => x.value == item.SelectedOption);
            if (option != null)
            {
                var description = option.descriptions.FirstOrDefault(x => x.language.Trim().ToUpper() == _language);
                if (description != null)
                {
                    return description.description.ToLower().FirstCharToUpper();
                }
            }

            // If there is no matching option or description, the raw stored value is shown.
            return item.SelectedOption;
        }

        #endregion
    }
}
