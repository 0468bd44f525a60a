// Stand-in for the GuestJourney backend, which is not part of this project: its data, kept in memory
// and loaded at start from the seed file that the setting "SeedFile" names.
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.DTOs.Frontend;
using GuestJourney.Shared.DTOs.User;
using GuestJourney.Shared.Enums;
using Microsoft.AspNetCore.Identity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace GuestJourney.Server
{
    public class Seed
    {
        public List<ApplicationUserDTO> Accounts { get; set; } = new();

        /// <summary>The reservations that the hotels' systems deliver; the client has no way to create them.</summary>
        public List<ReservationDTO> Reservations { get; set; } = new();
    }

    /// <summary>
    /// One kind of settings (widgets, text templates, ...): its items of every hotel and language. Items of one
    /// entry in several languages share the group id (WidgetId, TextTemplateId, ...).
    /// </summary>
    public class Kind<T> where T : class, new()
    {
        public readonly List<T> Items = new();
        private readonly PropertyInfo id = typeof(T).GetProperty("Id");
        private readonly PropertyInfo hotel = typeof(T).GetProperty("HotelId");
        private readonly PropertyInfo language = typeof(T).GetProperty("Language");
        private readonly PropertyInfo group;

        public Kind(string name)
        {
            group = typeof(T).GetProperty(name.TrimEnd('s') + "Id") ?? id;
        }

        public Guid Id(T item) => (Guid)id.GetValue(item);
        public Guid Group(T item) => (Guid)group.GetValue(item);
        public string Hotel(T item) => (string)hotel.GetValue(item);
        public Languages? Language(T item) => (Languages?)language?.GetValue(item);
        public void SetId(T item, Guid value) => id.SetValue(item, value);
        public void SetHotel(T item, string value) => hotel.SetValue(item, value);
        public void SetLanguage(T item, Languages value) => language?.SetValue(item, value);

        public IEnumerable<T> Of(string hotelId) => Items.Where(x => Hotel(x) == hotelId);

        /// <summary>One item an entry: in the language asked for where it is written in it.</summary>
        public IEnumerable<T> Localized(string hotelId, Languages language) =>
            Of(hotelId).GroupBy(Group).Select(x => x.FirstOrDefault(y => Language(y) == language) ?? x.First());

        /// <summary>
        /// The entry in the language asked for. An entry not yet written in that language comes as a copy of
        /// another language's, without an id; an unknown entry as an empty item.
        /// </summary>
        public T Find(Guid groupId, string hotelId, Languages language)
        {
            var entry = Of(hotelId).Where(x => Group(x) == groupId).ToList();
            var item = entry.FirstOrDefault(x => Language(x) == language);
            if (item != null)
            {
                return item;
            }
            item = entry.Count > 0 ? Store.Copy(entry[0]) : new T();
            SetId(item, Guid.Empty);
            SetHotel(item, hotelId);
            SetLanguage(item, language);
            return item;
        }
    }

    public class Store
    {
        public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);
        public readonly PasswordHasher<ApplicationUserDTO> Hasher = new();
        public List<ApplicationUserDTO> Accounts { get; } = new();
        public Kind<AdditionalQuestionsDTO> AdditionalQuestions { get; } = new("AdditionalQuestions");
        public Kind<AddressFieldsDTO> AddressFields { get; } = new("AddressFields");
        public Kind<AutoMessagesDTO> AutoMessages { get; } = new("AutoMessages");
        public Kind<EmailTemplateDTO> EmailTemplates { get; } = new("EmailTemplates");
        public Kind<GeneralSettingsDTO> GeneralSettings { get; } = new("GeneralSettings");
        public Kind<GuestGuidesDTO> GuestGuides { get; } = new("GuestGuides");
        public Kind<GuestInformationDTO> GuestInformation { get; } = new("GuestInformation");
        public Kind<HouseInformationDTO> HouseInformation { get; } = new("HouseInformation");
        public Kind<TextTemplatesDTO> TextTemplates { get; } = new("TextTemplates");
        public Kind<WidgetsDTO> Widgets { get; } = new("Widgets");
        public List<PaymentMappingDTO> PaymentMappings { get; } = new();
        public Dictionary<Guid, (byte[] Content, string ContentType)> Images { get; } = new();
        public List<ReservationDTO> Reservations { get; } = new();
        public List<ChatMessageDTO> ChatMessages { get; } = new();
        public Dictionary<Guid, GuestDataDTO> GuestData { get; } = new();
        public Dictionary<Guid, GuestDataDTO> InvoiceData { get; } = new();

        public Store(string seedFile)
        {
            var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedFile), Json);
            foreach (var account in seed.Accounts)
            {
                AddAccount(account, account.Password);
            }
            Reservations.AddRange(seed.Reservations);
        }

        public static T Copy<T>(T item) => JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(item, Json), Json);

        public void AddAccount(ApplicationUserDTO account, string password)
        {
            account.PasswordHash = Hasher.HashPassword(account, password);
            account.Password = null;
            account.NormalizedUserName = account.UserName.ToUpperInvariant();
            Accounts.Add(account);
            if (!account.IsMasterUser)
            {
                AddHotel(account);
            }
        }

        /// <summary>
        /// The catalogue of address fields that the guest form and the invoice address read by FieldName.
        /// </summary>
        private void AddAddressFields(string hotelId)
        {
            var salutations = new[] { ("HERR", "Herr", "Mr"), ("FRAU", "Frau", "Mrs") };
            var countries = new[]
            {
                ("DE", "Deutschland", "Germany"), ("AT", "Österreich", "Austria"), ("CH", "Schweiz", "Switzerland"),
                ("IT", "Italien", "Italy"), ("FR", "Frankreich", "France"), ("NL", "Niederlande", "Netherlands"),
                ("GB", "Großbritannien", "United Kingdom"), ("US", "USA", "United States")
            };
            // Name, type, label DE and EN, options; then visible and mandatory for guest, fellow traveller, invoice address.
            var fields = new List<(string Name, RegistrationFieldType Type, string De, string En, (string, string, string)[] Options, string Flags)>
            {
                ("ANREDE", RegistrationFieldType.Combobox, "Anrede", "Salutation", salutations, "v-v-v-"),
                ("TITEL", RegistrationFieldType.Others, "Titel", "Title", null, "v-----"),
                ("VORNAME", RegistrationFieldType.Others, "Vorname", "First name", null, "vmvmv-"),
                ("NAME", RegistrationFieldType.Others, "Nachname", "Last name", null, "vmvmvm"),
                ("GEBURTSTAG", RegistrationFieldType.DateOfBirth, "Geburtstag", "Date of birth", null, "vmv---"),
                ("EMAIL", RegistrationFieldType.Mail, "E-Mail", "E-mail", null, "vm--v-"),
                ("FIRMA", RegistrationFieldType.Others, "Firma", "Company", null, "v---v-"),
                ("GEBURTSORT", RegistrationFieldType.Others, "Geburtsort", "Place of birth", null, "v-----"),
                ("NATION", RegistrationFieldType.Combobox, "Land", "Country", countries, "vm--vm"),
                ("NATIONALITÄT", RegistrationFieldType.Combobox, "Nationalität", "Nationality", countries, "vmv---"),
                ("STRASSE", RegistrationFieldType.Others, "Straße", "Street", null, "vm--vm"),
                ("PLZ", RegistrationFieldType.ZipCode, "PLZ", "Postcode", null, "vm--vm"),
                ("ORT", RegistrationFieldType.Others, "Ort", "City", null, "vm--vm"),
                ("TELEFON", RegistrationFieldType.Phonenumber, "Telefon", "Phone", null, "v-----"),
                ("NEWSLETTER", RegistrationFieldType.Checkbox, "Newsletter", "Newsletter", null, "v-----"),
                ("PASSNUMMER", RegistrationFieldType.Others, "Passnummer", "Passport number", null, "v-v---")
            };
            for (var i = 1; i <= 12; i++)
            {
                fields.Add(("ZFELD" + i, RegistrationFieldType.Others, "Zusatzfeld " + i, "Additional field " + i, null, "------"));
            }
            for (var sorting = 0; sorting < fields.Count; sorting++)
            {
                var field = fields[sorting];
                var addressFieldId = Guid.NewGuid();
                foreach (var language in Enum.GetValues<Languages>())
                {
                    AddressFields.Items.Add(new AddressFieldsDTO
                    {
                        Id = Guid.NewGuid(), HotelId = hotelId, AddressFieldId = addressFieldId, FieldName = field.Name, DataType = field.Type,
                        Language = language, Text = language == Languages.Deutsch ? field.De : field.En, Sorting = sorting,
                        IsVisible = field.Flags[0] == 'v', IsMandatory = field.Flags[1] == 'm',
                        IsVisibleFellowTraveler = field.Flags[2] == 'v', IsMandatoryFellowTraveler = field.Flags[3] == 'm',
                        IsVisibleInvoiceAddress = field.Flags[4] == 'v', IsMandatoryInvoiceAddress = field.Flags[5] == 'm',
                        Options = field.Options?.Select((x, number) => new FieldOptionDTO
                        {
                            number = number, value = x.Item1,
                            descriptions = { new FieldDescriptionDTO { language = "DE", description = x.Item2 }, new FieldDescriptionDTO { language = "EN", description = x.Item3 } }
                        }).ToList()
                    });
                }
            }
        }

        /// <summary>
        /// What a new hotel starts with: its settings, and the widgets, guest guides and address fields that the client
        /// edits but never creates.
        /// </summary>
        private void AddHotel(ApplicationUserDTO account)
        {
            AddAddressFields(account.Id);
            var guides = new Dictionary<GuestGuideType, string>
            {
                [GuestGuideType.HomePreCheckin] = "Vor der Anreise",
                [GuestGuideType.HomeCheckin] = "Anreisetag",
                [GuestGuideType.HomeStay] = "Aufenthalt",
                [GuestGuideType.HomeCheckout] = "Abreisetag",
                [GuestGuideType.AddressData] = "Gästedaten",
                [GuestGuideType.Invoice] = "Rechnung",
                [GuestGuideType.InvoiceSplit] = "Geteilte Rechnung"
            };
            foreach (var (type, name) in guides)
            {
                var guestGuideId = Guid.NewGuid();
                foreach (var language in Enum.GetValues<Languages>())
                {
                    GuestGuides.Items.Add(new GuestGuidesDTO
                    {
                        Id = Guid.NewGuid(), HotelId = account.Id, GuestGuideId = guestGuideId, Name = name, Header = "", Text = "",
                        GuestGuideType = type, Language = language
                    });
                }
            }
            GeneralSettings.Items.Add(new GeneralSettingsDTO { Id = Guid.NewGuid(), HotelId = account.Id, Username = account.UserName });
            var names = new Dictionary<WidgetType, string>
            {
                [WidgetType.ReservationData] = "Reservierungsdaten",
                [WidgetType.Guide] = "Gäste-Guide",
                [WidgetType.InformationHome] = "Hotelinformation",
                [WidgetType.Map] = "Karte",
                [WidgetType.Cancellation] = "Stornobedingungen",
                [WidgetType.Weather] = "Wetter",
                [WidgetType.InformationGuest] = "Gästemappe",
                [WidgetType.QrCode] = "QR-Code"
            };
            foreach (var (type, name) in names)
            {
                var widgetId = Guid.NewGuid();
                foreach (var language in Enum.GetValues<Languages>())
                {
                    Widgets.Items.Add(new WidgetsDTO
                    {
                        Id = Guid.NewGuid(), HotelId = account.Id, WidgetId = widgetId, Name = name, Header = "", Text = "",
                        Order = (int)type, IsVisible = true, WidgetType = type, Language = language
                    });
                }
            }
        }
    }
}
