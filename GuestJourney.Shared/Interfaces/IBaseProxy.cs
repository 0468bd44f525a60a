/*
 * Generic async CRUD contract for items of type T: list and single reads are scoped by language
 * and hotelId, while writes and deletes take only the id or the item and return a bool.
 */
using GuestJourney.Shared.DTOs.Backend;
using GuestJourney.Shared.Enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GuestJourney.Shared.Interfaces
{
    public interface IBaseProxy<T>
    {
        public Task<List<T>> GetItems(Languages language, string hotelId);

        public Task<T> GetItem(Guid id, Languages language, string hotelId);

        public Task<bool> PostItem(T item);

        public Task<bool> PutItem(Guid id, T item);

        public Task<bool> DeleteItem(Guid id);
    }
}
