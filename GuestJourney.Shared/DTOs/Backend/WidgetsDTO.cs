/*
 * Holds one hotel widget's settings and content in one language, namely its Order, visibility,
 * header, text and WidgetType, keyed by Id apart from WidgetId.
 */
using GuestJourney.Shared.Enums;
using System;
using System.ComponentModel.DataAnnotations;

namespace GuestJourney.Shared.DTOs.Backend
{
    public class WidgetsDTO
    {
        [Display(AutoGenerateField = false)]
        [Key]
        public Guid Id { get; set; }

        public string HotelId { get; set; }

        public Guid WidgetId { get; set; }

        public string Name { get; set; }

        public int Order { get; set; }

        public bool IsVisible { get; set; }

        public string Header { get; set; }

        public string Text { get; set; }

        public WidgetType WidgetType { get; set; }

        public Languages Language { get; set; }
    }
}
