/*
 * Receives the address whose non-empty parts the markup joins into a name line and a location
 * line.
 */
using GuestJourney.Shared.DTOs.Frontend;
using Microsoft.AspNetCore.Components;

namespace GuestJourney.Client.Pages.Frontend.Guest.Pages
{
    public partial class AddressDropdownItem
    {
        [Parameter]
        public AddressDTO address { get; set; }
    }
}
