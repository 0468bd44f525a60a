// Stand-in for the backend's registration-form and payment API. The form is built from the hotel's address
// fields, questions and the reservation's addresses; what the guest sends is kept. Its payment provider is a
// billing stand-in that never takes a payment.
using GuestJourney.Shared;
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.Enums;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GuestJourney.Server
{
    public static class GuestDataApi
    {
        private static readonly Dictionary<string, string> Properties = new()
        {
            ["ANREDE"] = "Salutation", ["TITEL"] = "Title", ["VORNAME"] = "FirstName", ["NAME"] = "LastName", ["EMAIL"] = "Email",
            ["FIRMA"] = "Company", ["GEBURTSORT"] = "PlaceOfBirth", ["NATION"] = "Country", ["NATIONALITÄT"] = "Nationality",
            ["ORT"] = "City", ["PLZ"] = "PostalCode", ["STRASSE"] = "Street", ["TELEFON"] = "PhoneNumber", ["PASSNUMMER"] = "PassportNumber"
        };

        public static void Map(IEndpointRouteBuilder api, Store store)
        {
            api.MapPost("/api/user/GuestData/{id:guid}/{hotelId}/{language}", (Guid id, string hotelId, Languages language) =>
            {
                var reservation = store.Reservations.FirstOrDefault(x => x.Id == id && x.HotelId == hotelId);
                if (reservation == null)
                {
                    return Results.NotFound();
                }
                return Results.Ok(store.GuestData.TryGetValue(id, out var stored) ? stored : Form(store, reservation, language));
            });
            api.MapPut("/api/user/GuestData/{id:guid}/{guestDataReady}/{updateAfterSubmit}", (Guid id, bool guestDataReady, GuestDataDTO guestData) =>
            {
                var reservation = store.Reservations.FirstOrDefault(x => x.Id == id);
                if (reservation == null)
                {
                    return Results.NotFound();
                }
                store.GuestData[id] = guestData;
                if (guestDataReady)
                {
                    reservation.GuestDataReady = true;
                    reservation.GuestDataCancel = false;
                    reservation.Signature = guestData.Signature;
                }
                return Results.Ok();
            });

            api.MapPost("/api/user/GuestData/invoice/{id:guid}/{hotelId}/{language}", (Guid id, string hotelId, Languages language) =>
            {
                var reservation = store.Reservations.FirstOrDefault(x => x.Id == id && x.HotelId == hotelId);
                if (reservation == null)
                {
                    return Results.NotFound();
                }
                if (store.InvoiceData.TryGetValue(id, out var stored))
                {
                    return Results.Ok(stored);
                }
                var invoice = new GuestDataDTO { Id = id.ToString(), Arrival = reservation.Arrival, Departure = reservation.Departure };
                invoice.InvoiceRecipientAccount1_Address.RegistrationFields = Fields(store, hotelId, language, x => (x.IsVisibleInvoiceAddress, x.IsMandatoryInvoiceAddress), reservation.InvoiceRecipientAccount1_Address);
                invoice.InvoiceRecipientAccount2_Address.RegistrationFields = Fields(store, hotelId, language, x => (x.IsVisibleInvoiceAddress, x.IsMandatoryInvoiceAddress), reservation.InvoiceRecipientAccount2_Address);
                return Results.Ok(invoice);
            });
            api.MapPut("/api/user/GuestData/invoice/{id:guid}", (Guid id, GuestDataDTO invoice) =>
            {
                if (!store.Reservations.Any(x => x.Id == id))
                {
                    return Results.NotFound();
                }
                store.InvoiceData[id] = invoice;
                return Results.Ok();
            });

            // The payment provider's stand-in: it offers a fixed list, the Adyen payment methods that the shared library
            // knows (PaymentMappings.List_ZahlartenAdyen), whatever the hotel, and no payment goes through.
            api.MapPost("/api/user/Adyen/Create/{hotelId}/{language}/{testAccount}", () =>
                Results.Text(JsonSerializer.Serialize(new
                {
                    paymentMethods = PaymentMappings.List_ZahlartenAdyen.Where(x => x.ShortName != "default").Select(x => new { name = x.Name, type = x.ShortName })
                })));
            api.MapPost("/api/user/Adyen/CheckRedirect/{reservationId:guid}/{hotelId}/{testAccount}/{action}/{paymentMethod}", () => Results.Text("Refused"));
        }

        /// <summary>The registration form of a reservation, filled in with what the hotel's system knows.</summary>
        private static GuestDataDTO Form(Store store, ReservationDTO reservation, Languages language)
        {
            var hotelId = reservation.HotelId;
            var form = new GuestDataDTO
            {
                Id = reservation.Id.ToString(),
                Arrival = reservation.Arrival,
                Departure = reservation.Departure,
                RegistrationFields = Fields(store, hotelId, language, x => (x.IsVisible, x.IsMandatory), reservation.ReservationAddress),
                FellowTravelers = reservation.Guests.Where(x => x.Id != reservation.ReservationAddress?.Id).Select(x => new FellowTraveler
                {
                    Id = x.Id,
                    RegistrationFields = Fields(store, hotelId, language, y => (y.IsVisibleFellowTraveler, y.IsMandatoryFellowTraveler), x)
                }).ToList()
            };
            form.Orderer.RegistrationFields = Fields(store, hotelId, language, x => (x.IsVisibleInvoiceAddress, x.IsMandatoryInvoiceAddress), reservation.Orderer);
            form.InvoiceAddress.RegistrationFields = Fields(store, hotelId, language, x => (x.IsVisibleInvoiceAddress, x.IsMandatoryInvoiceAddress), null);
            foreach (var question in store.AdditionalQuestions.Localized(hotelId, language).OrderBy(x => x.Sorting))
            {
                if (question.AdditionalQuestionType == AdditionalQuestionType.Checkbox)
                {
                    form.Checkboxes.Add(new Checkbox { Id = question.AdditionalQuestionId, IsMandatory = question.IsMandatory, Text = question.Text, Link = question.Link, Hint = question.Hint });
                }
                else
                {
                    form.Questions.Add(new Question
                    {
                        Id = question.AdditionalQuestionId, IsMandatory = question.IsMandatory, Text = question.Text, Link = question.Link,
                        Hint = question.Hint, AdditionalQuestionType = question.AdditionalQuestionType
                    });
                }
            }
            return form;
        }

        /// <summary>The hotel's address fields as form fields, with the flags that the selector picks, and the address's values.</summary>
        private static List<RegistrationField> Fields(Store store, string hotelId, Languages language, Func<AddressFieldsDTO, (bool Visible, bool Mandatory)> flags, AddressDTO address)
        {
            return store.AddressFields.Localized(hotelId, language).OrderBy(x => x.Sorting).Select(field =>
            {
                var (visible, mandatory) = flags(field);
                var registrationField = new RegistrationField
                {
                    Id = field.AddressFieldId.ToString(), FieldName = field.FieldName, RegistrationFieldType = field.DataType, Placeholder = field.Text,
                    IsVisible = visible, IsMandatory = mandatory, IsMandatoryDefault = mandatory, Options = field.Options
                };
                if (address == null)
                {
                    return registrationField;
                }
                var name = field.FieldName.ToUpperInvariant();
                if (name == "GEBURTSTAG")
                {
                    // An unknown birthday comes as the system has it, DateTime.MinValue, which the form asks for.
                    registrationField.Date = address.DateOfBirth;
                }
                else if (name == "NEWSLETTER")
                {
                    registrationField.IsChecked = address.Newsletter;
                }
                else
                {
                    var value = Properties.TryGetValue(name, out var property) ? (string)typeof(AddressDTO).GetProperty(property).GetValue(address)
                        : name.StartsWith("ZFELD") ? (string)typeof(AddressDTO).GetProperty("AdditionalField" + name[5..])?.GetValue(address) : null;
                    if (field.DataType == RegistrationFieldType.Combobox)
                    {
                        registrationField.SelectedOption = field.Options.FirstOrDefault(x => string.Equals(x.value, value, StringComparison.OrdinalIgnoreCase)
                            || x.descriptions.Any(y => string.Equals(y.description, value, StringComparison.OrdinalIgnoreCase)))?.value;
                    }
                    else
                    {
                        registrationField.Text = value;
                    }
                }
                return registrationField;
            }).ToList();
        }
    }
}
