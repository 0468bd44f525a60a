/*
 * Reads one email template chosen by language, hotel and EmailTemplateType, and creates or updates
 * templates; both write calls return a bool.
 */
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.Enums;
using System;
using System.Threading.Tasks;

namespace GuestJourney.Shared.Interfaces
{
    public interface IEmailTemplatesProxy
    {
        public Task<EmailTemplateDTO> GetItem(Languages language, string hotelId, EmailTemplateType emailTemplateType);

        public Task<bool> PostItem(EmailTemplateDTO item);

        public Task<bool> PutItem(Guid id, EmailTemplateDTO item);
    }
}
