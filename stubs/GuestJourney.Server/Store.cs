// Stand-in for the GuestJourney backend, which is not part of this project: its data, kept in memory
// and loaded at start from the seed file that the setting "SeedFile" names.
using GuestJourney.Shared.DTOs.User;
using Microsoft.AspNetCore.Identity;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GuestJourney.Server
{
    public class Seed
    {
        public List<ApplicationUserDTO> Accounts { get; set; } = new();
    }

    public class Store
    {
        public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);
        public readonly PasswordHasher<ApplicationUserDTO> Hasher = new();
        public List<ApplicationUserDTO> Accounts { get; } = new();

        public Store(string seedFile)
        {
            var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedFile), Json);
            foreach (var account in seed.Accounts)
            {
                AddAccount(account, account.Password);
            }
        }

        public void AddAccount(ApplicationUserDTO account, string password)
        {
            account.PasswordHash = Hasher.HashPassword(account, password);
            account.Password = null;
            account.NormalizedUserName = account.UserName.ToUpperInvariant();
            Accounts.Add(account);
        }
    }
}
