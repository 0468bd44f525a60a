/*
 * Lets a guest choose who receives each invoice of a reservation, enter a new recipient address,
 * then pay at reception or continue to payment. OnParametersSetAsync splits
 * ReservationDTO.Services into one or two invoices by Account and loads GuestDataDTO, whose
 * registration fields form the new-address input. Each invoice's choice is a key such as
 * '1-NewAddress' or '2-Guest-' plus an id, held in AddressForInvoice1 or AddressForInvoice2.
 * SelectAddress turns a key into a summary label, and CheckInvoiceAddress copies it into
 * ReservationDTO. Both finishing actions validate, save through the proxies, then call a parent
 * callback.
 */
using GuestJourney.Client.Resources;
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.DTOs.User;
using GuestJourney.Shared.Enums;
using GuestJourney.Shared.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GuestJourney.Client.Pages.Frontend.Guest.Pages
{
    public class InvoiceAddress : ComponentBase
    {
        #region Fields

        /// <summary>
        /// Value-less attribute placed on every element emitted here. The literal markup strings
        /// repeat the same text.
        /// </summary>
        private const string ScopeAttribute = "invoiceAddress";

        #endregion

        #region Properties

        [Inject] IStringLocalizer<App> Localizer { get; set; }

        [Inject]
        public IReservationProxy ReservationProxy { get; set; }

        [Inject]
        public IGuestDataProxy GuestDataProxy { get; set; }

        [Parameter]
        public ReservationDTO ReservationDTO { get; set; }

        [Parameter] public EventCallback<ReservationDTO> SwitchToPayment { get; set; }
        [Parameter] public EventCallback<ReservationDTO> SwitchToOverview { get; set; }

        [Parameter] public GeneralSettingsDTO GeneralSettingsDTO { get; set; }
        [Parameter] public LicenseDTO LicenseDTO { get; set; }
        [Parameter] public Languages Language { get; set; }

        public GuestDataDTO GuestDataDTO { get; set; }

        public bool ShowTwoInvoiceAddresses { get; set; }

        /// <summary>
        /// Selection key for invoice 1: '1-NewAddress', '1-InvoiceAddress', '1-ReservationAddress',
        /// or '1-Guest-' followed by a guest Id. It starts on the reservation address.
        /// </summary>
        public string AddressForInvoice1 { get; set; } = "1-ReservationAddress";
        /// <summary>
        /// Summary text shown on invoice 1's dropdown button, rebuilt by SelectAddress.
        /// </summary>
        public string SelectedAddressForInvoice1 { get; set; }
        /// <summary>
        /// Set to true by every SelectAddress call and cleared after a successful save. The form
        /// renders only while this flag is true and the key is the new address.
        /// </summary>
        public bool ShowInputFieldsAddressForInvoice1 { get; set; }

        /// <summary>
        /// Uses the same key scheme as invoice 1, with the prefix '2-'.
        /// </summary>
        public string AddressForInvoice2 { get; set; } = "2-ReservationAddress";
        public string SelectedAddressForInvoice2 { get; set; }
        public bool ShowInputFieldsAddressForInvoice2 { get; set; }

        /// <summary>
        /// True only when settings and license both exist, IsAdyenActive and the license's Adyen
        /// flag are set, and AdyenMerchantId is non-empty. It decides whether the online payment
        /// button renders.
        /// </summary>
        public bool ShowOnlinePayment { get; set; }
        /// <summary>
        /// ShowMessageMandatoryFields is set by invoice 2's Save and by the two finishing actions,
        /// and its message renders after invoice 2. ShowMessageMandatoryFields1 belongs to invoice
        /// 1's Save.
        /// </summary>
        public bool ShowMessageMandatoryFields { get; set; }
        public bool ShowMessageMandatoryFields1 { get; set; }

        /// <summary>
        /// Services for invoice 1 and invoice 2. In single-invoice mode services1 is the
        /// reservation's own list and services2 stays null.
        /// </summary>
        public List<ServiceDTO> services1 { get; set; }
        public List<ServiceDTO> services2 { get; set; }

        #endregion

        #region LifeCyle Methods (React)

        /// <summary>
        /// Acts only when the reservation has services. If any service has Account 2, invoice 1
        /// gets the Account 1 services and invoice 2 the Account 2 ones, and services on other
        /// accounts appear on neither. Example: accounts 1, 2, 1 give two services on invoice 1 and
        /// one on invoice 2; accounts 1, 1 give a single invoice with both. GuestDataDTO is loaded
        /// afterwards and stays null when there are no services.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (this.ReservationDTO != null && this.ReservationDTO.Services != null && this.ReservationDTO.Services.Count > 0)
            {
                int account = this.ReservationDTO.Services[0].Account;

                var serviceForAccount2 = ReservationDTO.Services.FirstOrDefault(x => x.Account == 2);
                if (serviceForAccount2 != null)
                {
                    this.ShowTwoInvoiceAddresses = true;

                    this.services1 = this.ReservationDTO.Services.FindAll(x => x.Account == 1);
                    this.services2 = this.ReservationDTO.Services.FindAll(x => x.Account == 2);
                }
                else
                {
                    this.services1 = this.ReservationDTO.Services;
                }

                this.GuestDataDTO = await this.GuestDataProxy.GetItemForInvoice(this.ReservationDTO.Id, this.Language, this.ReservationDTO.HotelId, this.ReservationDTO);
            }
        }

        /// <summary>
        /// Runs before OnParametersSetAsync, so the two SelectAddress calls build their summaries
        /// from ReservationDTO alone. ReservationDTO and its ReservationAddress must already be
        /// set, because both keys default to the reservation address.
        /// </summary>
        protected override void OnInitialized()
        {
            if (this.GeneralSettingsDTO != null && this.LicenseDTO != null && this.GeneralSettingsDTO.IsAdyenActive && this.LicenseDTO.Adyen && this.GeneralSettingsDTO.AdyenMerchantId != null && this.GeneralSettingsDTO.AdyenMerchantId != "")
            {
                this.ShowOnlinePayment = true;
            }

            this.SelectAddress(1, this.AddressForInvoice1);
            this.SelectAddress(2, this.AddressForInvoice2);
        }

        /// <summary>
        /// Validation also runs CheckInvoiceAddress, which writes the chosen recipients into
        /// ReservationDTO even when validation fails. On success the reservation is flagged for a
        /// split invoice and for payment at reception, then it is saved and the guest data is
        /// saved. SwitchToOverview runs only after both awaits complete, so an exception from
        /// either proxy skips the callback. Once PayAtReception is true, the action buttons are no
        /// longer rendered.
        /// </summary>
        private async Task PayAtReception()
        {
            this.ShowMessageMandatoryFields1 = false;

            if (this.CheckMandatoryFields() == true)
            {
                this.ShowMessageMandatoryFields = false;

                this.ReservationDTO.InvoiceSplit = true;

                this.ReservationDTO.PayAtReception = true;

                await this.ReservationProxy.PutItem(this.ReservationDTO.Id, this.ReservationDTO, true);

                await this.GuestDataProxy.PutItemForInvoice(this.ReservationDTO.Id, this.GuestDataDTO);

                await this.SwitchToOverview.InvokeAsync(this.ReservationDTO);
            }
            else
            {
                this.ShowMessageMandatoryFields = true;
            }
        }

        /// <summary>
        /// Validates and saves the same way as PayAtReception, but without setting InvoiceSplit or
        /// PayAtReception, then hands the reservation to SwitchToPayment.
        /// </summary>
        private async Task Payment()
        {
            this.ShowMessageMandatoryFields1 = false;

            if (this.CheckMandatoryFields() == true)
            {
                this.ShowMessageMandatoryFields = false;

                await this.ReservationProxy.PutItem(this.ReservationDTO.Id, this.ReservationDTO, true);

                await this.GuestDataProxy.PutItemForInvoice(this.ReservationDTO.Id, this.GuestDataDTO);
                await this.SwitchToPayment.InvokeAsync(this.ReservationDTO);
            }
            else
            {
                this.ShowMessageMandatoryFields = true;
            }
        }

        /// <summary>
        /// Save handler of invoice 1's new-address form. That form renders only when GuestDataDTO
        /// and its invoice 1 fields exist, so they are non-null here. Every field is checked rather
        /// than stopping at the first failure, and group bookings skip the check entirely.
        /// </summary>
        private void CheckMandatoryFieldsAddress1()
        {
            bool valid = true;

            this.ShowMessageMandatoryFields1 = false;

            if (this.GuestDataDTO.InvoiceRecipientAccount1_Address != null && this.AddressForInvoice1 == "1-NewAddress")
            {
                if (this.ReservationDTO.GroupBooking != true && this.GuestDataDTO.InvoiceRecipientAccount1_Address.RegistrationFields != null)
                {
                    foreach (var registrationField in this.GuestDataDTO.InvoiceRecipientAccount1_Address.RegistrationFields)
                    {
                        if (this.CheckRegistrationField(registrationField) == false)
                        {
                            valid = false;
                        }
                    }
                }
            }

            if (valid == true)
            {
                // CopyAddress fills the reservation's recipient address in place from the form.
                // SelectAddress then rebuilds the summary from the new names but sets the input
                // flag back to true, so the form is hidden only by the line after it.
                this.ReservationDTO.InvoiceRecipientAccount1_Address = this.CopyAddress(this.ReservationDTO.InvoiceRecipientAccount1_Address, this.GuestDataDTO.InvoiceRecipientAccount1_Address.RegistrationFields);

                this.SelectAddress(1, "1-NewAddress");

                this.ShowInputFieldsAddressForInvoice1 = false;
            }
            else
            {
                this.ShowMessageMandatoryFields1 = true;
            }
        }

        /// <summary>
        /// Invoice 2's Save handler. Unlike invoice 1 it validates group bookings too, and its
        /// error uses the shared ShowMessageMandatoryFields flag.
        /// </summary>
        private void CheckMandatoryFieldsAddress2()
        {
            bool valid = true;

            this.ShowMessageMandatoryFields = false;

            if (this.GuestDataDTO.InvoiceRecipientAccount2_Address != null && this.AddressForInvoice2 == "2-NewAddress" && this.GuestDataDTO.InvoiceRecipientAccount2_Address.RegistrationFields != null)
            {
                foreach (var registrationField in this.GuestDataDTO.InvoiceRecipientAccount2_Address.RegistrationFields)
                {
                    if (this.CheckRegistrationField(registrationField) == false)
                    {
                        valid = false;
                    }
                }
            }

            if (valid == true)
            {
                this.ReservationDTO.InvoiceRecipientAccount2_Address = this.CopyAddress(this.ReservationDTO.InvoiceRecipientAccount2_Address, this.GuestDataDTO.InvoiceRecipientAccount2_Address.RegistrationFields);

                this.SelectAddress(2, "2-NewAddress");

                this.ShowInputFieldsAddressForInvoice2 = false;
            }
            else
            {
                this.ShowMessageMandatoryFields = true;
            }
        }

        /// <summary>
        /// Validates the new-address fields of each invoice whose key is the new address; the ?.
        /// lets a missing GuestDataDTO pass as valid. CheckInvoiceAddress then runs whatever the
        /// result, so the recipient fields in ReservationDTO are set before the caller saves.
        /// </summary>
        private bool CheckMandatoryFields()
        {
            bool valid = true;

            if (this.GuestDataDTO?.InvoiceRecipientAccount1_Address != null && this.AddressForInvoice1 == "1-NewAddress")
            {
                if (this.ReservationDTO.GroupBooking != true && this.GuestDataDTO.InvoiceRecipientAccount1_Address.RegistrationFields != null)
                {
                    foreach (var registrationField in this.GuestDataDTO.InvoiceRecipientAccount1_Address.RegistrationFields)
                    {
                        if (this.CheckRegistrationField(registrationField) == false)
                        {
                            valid = false;
                        }
                    }
                }
            }

            if (this.GuestDataDTO?.InvoiceRecipientAccount2_Address != null && this.AddressForInvoice2 == "2-NewAddress" && this.GuestDataDTO.InvoiceRecipientAccount2_Address.RegistrationFields != null)
            {
                foreach (var registrationField in this.GuestDataDTO.InvoiceRecipientAccount2_Address.RegistrationFields)
                {
                    if (this.CheckRegistrationField(registrationField) == false)
                    {
                        valid = false;
                    }
                }
            }

            this.CheckInvoiceAddress();

            return valid;
        }

        /// <summary>
        /// A field fails only when it is mandatory and empty for its type: an unchecked checkbox, a
        /// combobox option that is null or blank after Trim, a date that is null or equal to
        /// DateTime.MinValue's date, or, for every other type, text that is null or blank. Example:
        /// a mandatory text field holding '  ' trims to '' and fails, while the same field not
        /// marked mandatory passes.
        /// </summary>
        private bool CheckRegistrationField(RegistrationField registrationField)
        {
            if (registrationField.RegistrationFieldType == RegistrationFieldType.Checkbox)
            {
                if (registrationField.IsMandatory == true && registrationField.IsChecked != true)
                {
                    return false;
                }
            }
            else if (registrationField.RegistrationFieldType == RegistrationFieldType.Combobox)
            {
                if (registrationField.IsMandatory == true && (registrationField.SelectedOption == null || registrationField.SelectedOption.Trim() == ""))
                {
                    return false;
                }
            }
            else if (registrationField.RegistrationFieldType == RegistrationFieldType.DateOfBirth)
            {
                if (registrationField.IsMandatory == true && (registrationField.Date == null || registrationField.Date.Value.Date == DateTime.MinValue.Date))
                {
                    return false;
                }
            }
            else
            {
                if (registrationField.IsMandatory == true && (registrationField.Text == null || registrationField.Text.Trim() == ""))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Maps each invoice's key to a recipient type, plus the address number and account copied
        /// into the recipient address. The new-address key gives NEUEADRESSE with AdrNr '0' and
        /// Account 0. The invoice-address key gives RECHNUNGSADRESSE with that address's numbers.
        /// The reservation-address and guest keys both give GAST with their own numbers. Both
        /// recipient addresses must be non-null.
        /// </summary>
        private void CheckInvoiceAddress()
        {
            if (this.AddressForInvoice1 == "1-NewAddress")
            {
                this.ReservationDTO.InvoiceRecipientAccount1 = InvoiceRecipientAccountType.NEUEADRESSE;
                this.ReservationDTO.InvoiceRecipientAccount1_Address.AdrNr = "0";
                this.ReservationDTO.InvoiceRecipientAccount1_Address.Account = 0;
            }
            else if (this.AddressForInvoice1 == "1-InvoiceAddress")
            {
                this.ReservationDTO.InvoiceRecipientAccount1 = InvoiceRecipientAccountType.RECHNUNGSADRESSE;
                this.ReservationDTO.InvoiceRecipientAccount1_Address.AdrNr = this.ReservationDTO.InvoiceAddress.AdrNr;
                this.ReservationDTO.InvoiceRecipientAccount1_Address.Account = this.ReservationDTO.InvoiceAddress.Account;
            }
            else if (this.AddressForInvoice1 == "1-ReservationAddress")
            {
                this.ReservationDTO.InvoiceRecipientAccount1 = InvoiceRecipientAccountType.GAST;
                this.ReservationDTO.InvoiceRecipientAccount1_Address.AdrNr = this.ReservationDTO.ReservationAddress.AdrNr;
                this.ReservationDTO.InvoiceRecipientAccount1_Address.Account = this.ReservationDTO.ReservationAddress.Account;
            }
            else if (this.AddressForInvoice1.Contains("1-Guest") == true)
            {
                this.ReservationDTO.InvoiceRecipientAccount1 = InvoiceRecipientAccountType.GAST;

                // BuildInvoice builds guest keys as '1-Guest-' plus the Guid text, so removing
                // that prefix leaves text that Guid.Parse reads. The guest must be found, since
                // its fields are read next.
                var guest = this.ReservationDTO.Guests.FirstOrDefault(x => x.Id == Guid.Parse(this.AddressForInvoice1.Replace("1-Guest-", "")));

                this.ReservationDTO.InvoiceRecipientAccount1_Address.AdrNr = guest.AdrNr;
                this.ReservationDTO.InvoiceRecipientAccount1_Address.Account = guest.Account;
            }

            if (this.AddressForInvoice2 == "2-NewAddress")
            {
                this.ReservationDTO.InvoiceRecipientAccount2 = InvoiceRecipientAccountType.NEUEADRESSE;
                this.ReservationDTO.InvoiceRecipientAccount2_Address.AdrNr = "0";
                this.ReservationDTO.InvoiceRecipientAccount2_Address.Account = 0;
            }
            else if (this.AddressForInvoice2 == "2-InvoiceAddress")
            {
                this.ReservationDTO.InvoiceRecipientAccount2 = InvoiceRecipientAccountType.RECHNUNGSADRESSE;
                this.ReservationDTO.InvoiceRecipientAccount2_Address.AdrNr = this.ReservationDTO.InvoiceAddress.AdrNr;
                this.ReservationDTO.InvoiceRecipientAccount2_Address.Account = this.ReservationDTO.InvoiceAddress.Account;
            }
            else if (this.AddressForInvoice2 == "2-ReservationAddress")
            {
                this.ReservationDTO.InvoiceRecipientAccount2 = InvoiceRecipientAccountType.GAST;
                this.ReservationDTO.InvoiceRecipientAccount2_Address.AdrNr = this.ReservationDTO.ReservationAddress.AdrNr;
                this.ReservationDTO.InvoiceRecipientAccount2_Address.Account = this.ReservationDTO.ReservationAddress.Account;
            }
            else if (this.AddressForInvoice2.Contains("2-Guest") == true)
            {
                this.ReservationDTO.InvoiceRecipientAccount2 = InvoiceRecipientAccountType.GAST;

                var guest = this.ReservationDTO.Guests.FirstOrDefault(x => x.Id == Guid.Parse(this.AddressForInvoice2.Replace("2-Guest-", "")));

                this.ReservationDTO.InvoiceRecipientAccount2_Address.AdrNr = guest.AdrNr;
                this.ReservationDTO.InvoiceRecipientAccount2_Address.Account = guest.Account;
            }
        }

        /// <summary>
        /// Stores the key, clears the summary and the invoice's error flag, and sets the input flag
        /// for any key, though only the new-address key makes the form render. The summary is
        /// 'FirstName LastName' when either name is non-empty, followed by ', Company' when a
        /// company is set. Example: first name F, last name L and company C give 'F L, C'; company
        /// C alone gives 'C'.
        /// </summary>
        private void SelectAddress(int invoiceNumber, string selectedAddress)
        {
            if (invoiceNumber == 1)
            {
                this.AddressForInvoice1 = selectedAddress;
                this.SelectedAddressForInvoice1 = "";
                this.ShowInputFieldsAddressForInvoice1 = true;

                this.ShowMessageMandatoryFields1 = false;

                if (this.AddressForInvoice1 == "1-NewAddress")
                {
                    if (this.ReservationDTO.InvoiceRecipientAccount1_Address.FirstName != "" || this.ReservationDTO.InvoiceRecipientAccount1_Address.LastName != "")
                    {
                        this.SelectedAddressForInvoice1 = this.ReservationDTO.InvoiceRecipientAccount1_Address.FirstName + " " + this.ReservationDTO.InvoiceRecipientAccount1_Address.LastName;
                    }

                    if (this.ReservationDTO.InvoiceRecipientAccount1_Address.Company != "")
                    {
                        if (this.SelectedAddressForInvoice1 != "")
                        {
                            this.SelectedAddressForInvoice1 += ", ";
                        }

                        this.SelectedAddressForInvoice1 += this.ReservationDTO.InvoiceRecipientAccount1_Address.Company;
                    }

                    // An empty new address shows a placeholder: KeineAdresse for group bookings
                    // and NeueAdresse otherwise. Invoice 2 always uses NeueAdresse.
                    if (this.SelectedAddressForInvoice1 == "")
                    {
                        if (this.ReservationDTO.GroupBooking == true)
                        {
                            this.SelectedAddressForInvoice1 = this.Localizer["KeineAdresse"];
                        }
                        else
                        {
                            this.SelectedAddressForInvoice1 = this.Localizer["NeueAdresse"];
                        }
                    }
                }

                if (this.AddressForInvoice1 == "1-ReservationAddress")
                {
                    if (this.ReservationDTO.ReservationAddress.FirstName != "" || this.ReservationDTO.ReservationAddress.LastName != "")
                    {
                        this.SelectedAddressForInvoice1 = this.ReservationDTO.ReservationAddress.FirstName + " " + this.ReservationDTO.ReservationAddress.LastName;
                    }

                    if (this.ReservationDTO.ReservationAddress.Company != "")
                    {
                        if (this.SelectedAddressForInvoice1 != "")
                        {
                            this.SelectedAddressForInvoice1 += ", ";
                        }

                        this.SelectedAddressForInvoice1 += this.ReservationDTO.ReservationAddress.Company;
                    }
                }

                if (this.AddressForInvoice1 == "1-InvoiceAddress")
                {
                    if (this.ReservationDTO.InvoiceAddress.FirstName != "" || this.ReservationDTO.InvoiceAddress.LastName != "")
                    {
                        this.SelectedAddressForInvoice1 = this.ReservationDTO.InvoiceAddress.FirstName + " " + this.ReservationDTO.InvoiceAddress.LastName;
                    }

                    if (this.ReservationDTO.InvoiceAddress.Company != "")
                    {
                        if (this.SelectedAddressForInvoice1 != "")
                        {
                            this.SelectedAddressForInvoice1 += ", ";
                        }

                        this.SelectedAddressForInvoice1 += this.ReservationDTO.InvoiceAddress.Company;
                    }
                }

                // A guest not found in Guests leaves the summary empty.
                if (this.AddressForInvoice1.Contains("1-Guest") == true)
                {
                    var guest = this.ReservationDTO.Guests.FirstOrDefault(x => x.Id == Guid.Parse(this.AddressForInvoice1.Replace("1-Guest-", "")));

                    if (guest != null)
                    {
                        if (guest.FirstName != "" || guest.LastName != "")
                        {
                            this.SelectedAddressForInvoice1 = guest.FirstName + " " + guest.LastName;
                        }

                        if (guest.Company != "")
                        {
                            if (this.SelectedAddressForInvoice1 != "")
                            {
                                this.SelectedAddressForInvoice1 += ", ";
                            }

                            this.SelectedAddressForInvoice1 += guest.Company;
                        }
                    }
                }
            }
            else if (invoiceNumber == 2)
            {
                // Works like the invoice 1 branch with the '2-' keys, except that it clears
                // ShowMessageMandatoryFields and has no group-booking placeholder.
                this.AddressForInvoice2 = selectedAddress;
                this.SelectedAddressForInvoice2 = "";
                this.ShowInputFieldsAddressForInvoice2 = true;

                this.ShowMessageMandatoryFields = false;

                if (this.AddressForInvoice2 == "2-NewAddress")
                {
                    if (this.ReservationDTO.InvoiceRecipientAccount2_Address.FirstName != "" || this.ReservationDTO.InvoiceRecipientAccount2_Address.LastName != "")
                    {
                        this.SelectedAddressForInvoice2 = this.ReservationDTO.InvoiceRecipientAccount2_Address.FirstName + " " + this.ReservationDTO.InvoiceRecipientAccount2_Address.LastName;
                    }

                    if (this.ReservationDTO.InvoiceRecipientAccount2_Address.Company != "")
                    {
                        if (this.SelectedAddressForInvoice2 != "")
                        {
                            this.SelectedAddressForInvoice2 += ", ";
                        }

                        this.SelectedAddressForInvoice2 += this.ReservationDTO.InvoiceRecipientAccount2_Address.Company;
                    }

                    if (this.SelectedAddressForInvoice2 == "")
                    {
                        this.SelectedAddressForInvoice2 = this.Localizer["NeueAdresse"];
                    }
                }

                if (this.AddressForInvoice2 == "2-ReservationAddress")
                {
                    if (this.ReservationDTO.ReservationAddress.FirstName != "" || this.ReservationDTO.ReservationAddress.LastName != "")
                    {
                        this.SelectedAddressForInvoice2 = this.ReservationDTO.ReservationAddress.FirstName + " " + this.ReservationDTO.ReservationAddress.LastName;
                    }

                    if (this.ReservationDTO.ReservationAddress.Company != "")
                    {
                        if (this.SelectedAddressForInvoice2 != "")
                        {
                            this.SelectedAddressForInvoice2 += ", ";
                        }

                        this.SelectedAddressForInvoice2 += this.ReservationDTO.ReservationAddress.Company;
                    }
                }

                if (this.AddressForInvoice2 == "2-InvoiceAddress")
                {
                    if (this.ReservationDTO.InvoiceAddress.FirstName != "" || this.ReservationDTO.InvoiceAddress.LastName != "")
                    {
                        this.SelectedAddressForInvoice2 = this.ReservationDTO.InvoiceAddress.FirstName + " " + this.ReservationDTO.InvoiceAddress.LastName;
                    }

                    if (this.ReservationDTO.InvoiceAddress.Company != "")
                    {
                        if (this.SelectedAddressForInvoice2 != "")
                        {
                            this.SelectedAddressForInvoice2 += ", ";
                        }

                        this.SelectedAddressForInvoice2 += this.ReservationDTO.InvoiceAddress.Company;
                    }
                }

                if (this.AddressForInvoice2.Contains("2-Guest") == true)
                {
                    var guest = this.ReservationDTO.Guests.FirstOrDefault(x => x.Id == Guid.Parse(this.AddressForInvoice2.Replace("2-Guest-", "")));

                    if (guest != null)
                    {
                        if (guest.FirstName != "" || guest.LastName != "")
                        {
                            this.SelectedAddressForInvoice2 = guest.FirstName + " " + guest.LastName;
                        }

                        if (guest.Company != "")
                        {
                            if (this.SelectedAddressForInvoice2 != "")
                            {
                                this.SelectedAddressForInvoice2 += ", ";
                            }

                            this.SelectedAddressForInvoice2 += guest.Company;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes each registration field into the address property whose fixed name matches the
        /// field name after Trim and ToUpper, so ' name ' sets LastName. Unknown names are ignored,
        /// and a later field with the same name overwrites an earlier one. Values come from
        /// Get_Value, so ToString is never called on null, and a checkbox yields 'True' or 'False'.
        /// Returns the same instance it was given, and registrationFields must be non-null.
        /// </summary>
        private AddressDTO CopyAddress(AddressDTO addressDTO, List<RegistrationField> registrationFields)
        {
            foreach (RegistrationField registrationField in registrationFields)
            {
                object value = this.Get_Value(registrationField);
                if (registrationField.FieldName.Trim().ToUpper() == "ANREDE")
                {
                    addressDTO.Salutation = value.ToString();
                }
                if (registrationField.FieldName.Trim().ToUpper() == "TITEL")
                {
                    addressDTO.Title = value.ToString();
                }
                if (registrationField.FieldName.Trim().ToUpper() == "VORNAME")
                {
                    addressDTO.FirstName = value.ToString();
                }
                if (registrationField.FieldName.Trim().ToUpper() == "NAME")
                {
                    addressDTO.LastName = value.ToString();
                }
                // Reads Date directly rather than the Get_Value result. A null date converts to
                // DateTime.MinValue, and any conversion error is swallowed, leaving DateOfBirth
                // unchanged.
                if (registrationField.FieldName.Trim().ToUpper() == "GEBURTSTAG")
                {
                    try
                    {
                        addressDTO.DateOfBirth = Convert.ToDateTime(registrationField.Date);
                    }
                    catch (Exception)
                    { }
                }
                if (registrationField.FieldName.Trim().ToUpper() == "EMAIL")
                {
                    addressDTO.Email = value.ToString();
                }
                if (registrationField.FieldName.Trim().ToUpper() == "FIRMA")
                {
                    addressDTO.Company = value.ToString();
                }
                if (registrationField.FieldName.Trim().ToUpper() == "GEBURTSORT")
                {
                    addressDTO.PlaceOfBirth = value.ToString();
                }
                if (registrationField.FieldName.Trim().ToUpper() == "NATION")
                {
                    addressDTO.Country = value.ToString();
                }
                if (registrationField.FieldName.Trim().ToUpper() == "NATIONALITÄT")
                {
                    addressDTO.Nationality = value.ToString();
                }
                if (registrationField.FieldName.Trim().ToUpper() == "ORT")
                {
                    addressDTO.City = value.ToString();
                }
                if (registrationField.FieldName.Trim().ToUpper() == "PLZ")
                {
                    addressDTO.PostalCode = value.ToString();
                }
                if (registrationField.FieldName.Trim().ToUpper() == "STRASSE")
                {
                    addressDTO.Street = value.ToString();
                }
                if (registrationField.FieldName.Trim().ToUpper() == "TELEFON")
                {
                    addressDTO.PhoneNumber = value.ToString();
                }
                // For a checkbox the boxed bool converts directly. Text such as '' throws a
                // FormatException, which is caught, so Newsletter keeps its previous value.
                if (registrationField.FieldName.Trim().ToUpper() == "NEWSLETTER")
                {
                    try
                    {
                        addressDTO.Newsletter = Convert.ToBoolean(value);
                    }
                    catch (Exception)
                    { }
                }
                if (registrationField.FieldName.Trim().ToUpper() == "PASSNUMMER")
                {
                    addressDTO.PassportNumber = value.ToString();
                }
                if (registrationField.FieldName.Trim().ToUpper() == "ZFELD1")
                {
                    addressDTO.AdditionalField1 = value.ToString();
                }
                if (registrationField.FieldName.Trim().ToUpper() == "ZFELD2")
                {
                    addressDTO.AdditionalField2 = value.ToString();
                }
                if (registrationField.FieldName.Trim().ToUpper() == "ZFELD3")
                {
                    addressDTO.AdditionalField3 = value.ToString();
                }
                if (registrationField.FieldName.Trim().ToUpper() == "ZFELD4")
                {
                    addressDTO.AdditionalField4 = value.ToString();
                }
                if (registrationField.FieldName.Trim().ToUpper() == "ZFELD5")
                {
                    addressDTO.AdditionalField5 = value.ToString();
                }
                if (registrationField.FieldName.Trim().ToUpper() == "ZFELD6")
                {
                    addressDTO.AdditionalField6 = value.ToString();
                }
                if (registrationField.FieldName.Trim().ToUpper() == "ZFELD7")
                {
                    addressDTO.AdditionalField7 = value.ToString();
                }
                if (registrationField.FieldName.Trim().ToUpper() == "ZFELD8")
                {
                    addressDTO.AdditionalField8 = value.ToString();
                }
                if (registrationField.FieldName.Trim().ToUpper() == "ZFELD9")
                {
                    addressDTO.AdditionalField9 = value.ToString();
                }
                if (registrationField.FieldName.Trim().ToUpper() == "ZFELD10")
                {
                    addressDTO.AdditionalField10 = value.ToString();
                }
                if (registrationField.FieldName.Trim().ToUpper() == "ZFELD11")
                {
                    addressDTO.AdditionalField11 = value.ToString();
                }
                if (registrationField.FieldName.Trim().ToUpper() == "ZFELD12")
                {
                    addressDTO.AdditionalField12 = value.ToString();
                }
            }

            return addressDTO;
        }

        /// <summary>
        /// Picks the value matching the field type: SelectedOption, IsChecked, Date, or Text for
        /// every other type. It replaces null with '' so callers can always call ToString on the
        /// result.
        /// </summary>
        private object Get_Value(RegistrationField item)
        {
            try
            {
                object value = null;
                if (item.RegistrationFieldType == RegistrationFieldType.Combobox)
                {
                    value = item.SelectedOption;
                }
                else if (item.RegistrationFieldType == RegistrationFieldType.Checkbox)
                {
                    value = item.IsChecked;
                }
                else if (item.RegistrationFieldType == RegistrationFieldType.DateOfBirth)
                {
                    value = item.Date;
                }
                else
                {
                    value = item.Text;
                }
                if (value == null)
                {
                    value = "";
                }
                return value;
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region Rendering

        /// <summary>
        /// ReservationDTO and GeneralSettingsDTO must be set before the first render, since the
        /// outstanding amount and the currency symbol are read without null checks. Amounts use the
        /// N2 format, which gives two decimals with group separators in the current culture; for
        /// example, 1234.5 shows as '1,234.50' under English (US) formatting.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "content-container-invoice font-size12 text-center d-flex");
            builder.AddAttribute(2, ScopeAttribute);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "text-left");
            builder.AddAttribute(5, ScopeAttribute);
            this.BuildLabel(builder, 6, "font-bold d-block text-uppercase", this.Localizer["Rechnungen"]);
            this.BuildLabel(builder, 7, "font-regular d-block", this.Localizer["OffeneBetraege"]);
            builder.CloseElement();
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "text-right align-self-center");
            builder.AddAttribute(10, ScopeAttribute);
            this.BuildLabel(builder, 11, "font-bold font-size21", this.ReservationDTO.OutstandingAmount.ToString("N2") + " " + this.GeneralSettingsDTO.CurrencySymbol);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "index-container");
            builder.AddAttribute(14, ScopeAttribute);
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "invoice-container");
            builder.AddAttribute(17, ScopeAttribute);
            // EditForm binds to ReservationDTO. Its child content ignores the EditContext and
            // calls BuildFormContent, whose sequence numbers belong to that fragment.
            builder.OpenComponent<EditForm>(18);
            builder.AddAttribute(19, "Model", this.ReservationDTO);
            builder.AddAttribute(20, "ChildContent", (RenderFragment<EditContext>)(context => this.BuildFormContent));
            builder.CloseComponent();
            builder.CloseElement();

            // The action buttons render only while PayAtReception is false, and the online payment
            // button additionally needs ShowOnlinePayment.
            if (this.ReservationDTO.PayAtReception == false)
            {
                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "class", "invoice-buttons text-center");
                builder.AddAttribute(23, ScopeAttribute);

                if (this.ShowOnlinePayment == true)
                {
                    this.BuildButton(builder, 24, this.Localizer["WeiterZurZahlungsart"], EventCallback.Factory.Create<MouseEventArgs>(this, this.Payment));
                }

                this.BuildButton(builder, 25, this.Localizer["AnRezeptionZahlen"], EventCallback.Factory.Create<MouseEventArgs>(this, this.PayAtReception));

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// The order places invoice 1's error message directly after invoice 1 and the shared
        /// message after invoice 2. Invoice 2 renders only in two-invoice mode with Account 2
        /// services.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            if (this.services1 != null && this.services1.Count > 0)
            {
                this.BuildInvoice(builder, 1, 1);
            }

            if (this.ShowMessageMandatoryFields1 == true)
            {
                this.BuildMandatoryFieldsMessage(builder, 2);
            }

            if (this.ShowTwoInvoiceAddresses == true && this.services2 != null && this.services2.Count > 0)
            {
                this.BuildInvoice(builder, 3, 2);
            }

            if (this.ShowMessageMandatoryFields == true)
            {
                this.BuildMandatoryFieldsMessage(builder, 4);
            }
        }

        /// <summary>
        /// Renders one invoice; any invoiceNumber other than 1 reads invoice 2's state. Everything
        /// sits in a region opened at the caller's sequence, so its numbers restart at 0 and both
        /// invoices can share them.
        /// </summary>
        private void BuildInvoice(RenderTreeBuilder builder, int sequence, int invoiceNumber)
        {
            string prefix = invoiceNumber + "-";
            List<ServiceDTO> services = invoiceNumber == 1 ? this.services1 : this.services2;
            string addressForInvoice = invoiceNumber == 1 ? this.AddressForInvoice1 : this.AddressForInvoice2;
            string selectedAddress = invoiceNumber == 1 ? this.SelectedAddressForInvoice1 : this.SelectedAddressForInvoice2;
            bool showInputFields = invoiceNumber == 1 ? this.ShowInputFieldsAddressForInvoice1 : this.ShowInputFieldsAddressForInvoice2;
            AddressDTO recipientAddress = invoiceNumber == 1 ? this.ReservationDTO.InvoiceRecipientAccount1_Address : this.ReservationDTO.InvoiceRecipientAccount2_Address;
            Action saveAddress = invoiceNumber == 1 ? new Action(this.CheckMandatoryFieldsAddress1) : new Action(this.CheckMandatoryFieldsAddress2);

            AdditionalAddress guestDataAddress = null;
            if (this.GuestDataDTO != null)
            {
                guestDataAddress = invoiceNumber == 1 ? this.GuestDataDTO.InvoiceRecipientAccount1_Address : this.GuestDataDTO.InvoiceRecipientAccount2_Address;
            }

            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, ScopeAttribute);
            this.BuildLabel(builder, 2, "d-block text-uppercase", this.Localizer["Rechnung"].Value + " " + invoiceNumber);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "dropdown font-size10");
            builder.AddAttribute(5, ScopeAttribute);
            builder.OpenElement(6, "button");
            builder.AddAttribute(7, "class", "dropdown-toggle");
            builder.AddAttribute(8, "type", "button");
            builder.AddAttribute(9, "id", "dropdownMenuButton");
            builder.AddAttribute(10, "data-toggle", "dropdown");
            builder.AddAttribute(11, "aria-haspopup", "true");
            builder.AddAttribute(12, "aria-expanded", "false");
            builder.AddAttribute(13, ScopeAttribute);
            builder.AddContent(14, selectedAddress);
            builder.CloseElement();

            // For invoice 1 of a group booking no menu is rendered, so the button shows only the
            // current summary and the recipient cannot be changed here.
            if (invoiceNumber == 2 || this.ReservationDTO.GroupBooking != true)
            {
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "dropdown-menu");
                builder.AddAttribute(17, ScopeAttribute);

                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", addressForInvoice == prefix + "NewAddress" ? "dropdown-item active" : "dropdown-item");
                builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => this.SelectAddress(invoiceNumber, prefix + "NewAddress")));
                builder.AddAttribute(21, ScopeAttribute);
                // The new-address item shows the NeueAdresse text while the recipient address has
                // none of the six fields IsEmptyAddress checks; otherwise it shows the address
                // itself. recipientAddress must be non-null.
                if (IsEmptyAddress(recipientAddress))
                {
                    this.BuildLabel(builder, 22, "font-size9", this.Localizer["NeueAdresse"]);
                }
                else
                {
                    builder.OpenComponent<AddressDropdownItem>(23);
                    builder.AddAttribute(24, "address", recipientAddress);
                    builder.CloseComponent();
                }
                builder.CloseElement();

                this.BuildAddressOption(builder, 25, invoiceNumber, prefix + "InvoiceAddress", this.ReservationDTO.InvoiceAddress);
                this.BuildAddressOption(builder, 26, invoiceNumber, prefix + "ReservationAddress", this.ReservationDTO.ReservationAddress);

                if (this.ReservationDTO.Guests != null && this.ReservationDTO.Guests.Count > 0)
                {
                    // Every guest reuses sequence 27. BuildAddressOption opens a region per call
                    // and skips empty addresses, so a skipped option leaves no divider behind.
                    foreach (AddressDTO guest in this.ReservationDTO.Guests)
                    {
                        this.BuildAddressOption(builder, 27, invoiceNumber, prefix + "Guest-" + guest.Id.ToString(), guest);
                    }
                }

                builder.CloseElement();
            }

            builder.CloseElement();

            builder.AddMarkupContent(28, "<hr invoiceAddress>");
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "invoice-container-items");
            builder.AddAttribute(31, ScopeAttribute);
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, ScopeAttribute);

            // The total sums TotalAmount over this invoice's services as a decimal. For example,
            // 12.50 and 7.50 show as 20.00 followed by the currency symbol.
            decimal total = 0;
            foreach (ServiceDTO service in services)
            {
                total += service.TotalAmount;

                builder.OpenElement(34, "div");
                builder.AddAttribute(35, ScopeAttribute);
                // Uses the English description only when Language is Englisch and Description_EN
                // is not blank; otherwise it uses Description.
                this.BuildLabel(builder, 36, "font-semibold font-size11", this.Language == Languages.Englisch && !string.IsNullOrWhiteSpace(service.Description_EN) ? service.Description_EN : service.Description);
                builder.CloseElement();

                builder.OpenElement(37, "div");
                builder.AddAttribute(38, "class", "text-right");
                builder.AddAttribute(39, ScopeAttribute);
                this.BuildLabel(builder, 40, "font-semibold font-size12", service.TotalAmount.ToString("N2") + " " + this.GeneralSettingsDTO.CurrencySymbol);
                builder.CloseElement();
            }

            builder.CloseElement();

            builder.AddMarkupContent(41, "<hr invoiceAddress>");
            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "invoice-container-header d-flex");
            builder.AddAttribute(44, ScopeAttribute);
            builder.OpenElement(45, "label");
            builder.AddAttribute(46, "class", "font-regular font-size10");
            builder.AddAttribute(47, ScopeAttribute);
            builder.OpenElement(48, "span");
            builder.AddAttribute(49, "class", "font-bold");
            builder.AddAttribute(50, ScopeAttribute);
            builder.AddContent(51, this.Localizer["Gesamt"].Value);
            builder.CloseElement();
            builder.AddContent(52, " " + this.Localizer["InklMwst"].Value);
            builder.CloseElement();
            this.BuildLabel(builder, 53, "font-bold font-size14 text-right", total.ToString("N2") + " " + this.GeneralSettingsDTO.CurrencySymbol);
            builder.CloseElement();
            builder.CloseElement();

            // The new-address form renders only when this invoice's key is the new address, the
            // input flag is set, and the guest data supplies registration fields. Its Save button
            // runs CheckMandatoryFieldsAddress1 or CheckMandatoryFieldsAddress2.
            if (addressForInvoice == prefix + "NewAddress" && showInputFields == true && guestDataAddress != null && guestDataAddress.RegistrationFields != null)
            {
                builder.OpenElement(54, "div");
                builder.AddAttribute(55, "class", "invoice-container-address");
                builder.AddAttribute(56, ScopeAttribute);

                foreach (RegistrationField registrationField in guestDataAddress.RegistrationFields)
                {
                    builder.OpenComponent<TravellerFormField>(57);
                    builder.AddAttribute(58, "CssClass", "invoice");
                    builder.AddAttribute(59, "isInvoiceAddress", true);
                    builder.AddAttribute(60, "isInvoiceAddressMandatory", true);
                    builder.AddAttribute(61, "isVisible", registrationField.IsVisible);
                    builder.AddAttribute(62, "hotelNation", this.GeneralSettingsDTO.HotelCountry);
                    builder.AddAttribute(63, "language", this.Language);
                    builder.AddAttribute(64, "registrationField", registrationField);
                    builder.CloseComponent();
                }

                builder.OpenElement(65, "button");
                builder.AddAttribute(66, "type", "button");
                builder.AddAttribute(67, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, saveAddress));
                builder.AddAttribute(68, ScopeAttribute);
                builder.AddContent(69, "Speichern");
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Skips null or empty addresses entirely. Otherwise it adds a divider and an item marked
        /// active when its key equals the invoice's current key; clicking the item calls
        /// SelectAddress with that key.
        /// </summary>
        private void BuildAddressOption(RenderTreeBuilder builder, int sequence, int invoiceNumber, string addressKey, AddressDTO address)
        {
            if (address == null || IsEmptyAddress(address))
            {
                return;
            }

            string addressForInvoice = invoiceNumber == 1 ? this.AddressForInvoice1 : this.AddressForInvoice2;

            builder.OpenRegion(sequence);
            builder.AddMarkupContent(0, "<div class=\"dropdown-divider\" invoiceAddress></div>");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", addressForInvoice == addressKey ? "dropdown-item active" : "dropdown-item");
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => this.SelectAddress(invoiceNumber, addressKey)));
            builder.AddAttribute(4, ScopeAttribute);
            builder.OpenComponent<AddressDropdownItem>(5);
            builder.AddAttribute(6, "address", address);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// True only when first name, last name, company, street, postal code and city are all null
        /// or empty. Other fields such as Email are not considered, so an address holding only an
        /// email counts as empty.
        /// </summary>
        private static bool IsEmptyAddress(AddressDTO address)
        {
            return string.IsNullOrEmpty(address.FirstName)
                && string.IsNullOrEmpty(address.LastName)
                && string.IsNullOrEmpty(address.Company)
                && string.IsNullOrEmpty(address.Street)
                && string.IsNullOrEmpty(address.PostalCode)
                && string.IsNullOrEmpty(address.City);
        }

        /// <summary>
        /// Like the other render helpers below, opens a region at the caller's sequence so its
        /// inner numbers, starting at 0, never collide with the caller's frames.
        /// </summary>
        private void BuildMandatoryFieldsMessage(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, ScopeAttribute);
            this.BuildLabel(builder, 2, "text-danger", this.Localizer["PflichtfelderAusfuellen"]);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Button whose click runs the given callback; the two finishing actions use it.
        /// </summary>
        private void BuildButton(RenderTreeBuilder builder, int sequence, string text, EventCallback<MouseEventArgs> onClick)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, ScopeAttribute);
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "type", "button");
            builder.AddAttribute(4, "class", "text-uppercase");
            builder.AddAttribute(5, "onclick", onClick);
            builder.AddAttribute(6, ScopeAttribute);
            builder.AddContent(7, text);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Label with the given class and text plus the scope attribute, inside its own region.
        /// </summary>
        private void BuildLabel(RenderTreeBuilder builder, int sequence, string cssClass, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", cssClass);
            builder.AddAttribute(2, ScopeAttribute);
            builder.AddContent(3, text);
            builder.CloseElement();
            builder.CloseRegion();
        }

        #endregion

    }
}
