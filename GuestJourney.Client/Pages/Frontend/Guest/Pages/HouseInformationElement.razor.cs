/*
 * Renders one house information entry as a card: a bold header, a block of HTML text that can be
 * expanded or collapsed, and, when pictures exist, a Bootstrap carousel of inline images. Clicking
 * the More/Less label flips showTotalText, and the re-render that follows adds or removes the
 * showText class and swaps the label. PictureIndex decides which indicator and slide start as
 * active. Images are embedded as base64 data URIs built from each picture's bytes and type.
 */
using GuestJourney.Shared.DTOs.Backend;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;

namespace GuestJourney.Client.Pages.Frontend.Guest.Pages
{
    /// <summary>
    /// All output comes from BuildRenderTree. Besides the parameter, the only state is the two
    /// properties below, which keep their values across re-renders of the same instance.
    /// </summary>
    public class HouseInformationElement : ComponentBase
    {
        /// <summary>
        /// Set by the parent and required: Header, Text and HouseInformationId are read without a
        /// null check, so a null value here throws during rendering.
        /// </summary>
        [Parameter]
        public HouseInformationDTO information { get; set; }

        /// <summary>
        /// Starts false, so the text is collapsed at first. The More and Less labels set it, and
        /// the next render shows the change.
        /// </summary>
        public bool showTotalText { get; set; }

        /// <summary>
        /// Zero-based position of the picture marked active, so 0 selects the first. A value
        /// outside 0 to Count - 1 leaves no slide or indicator active.
        /// </summary>
        public int PictureIndex { get; set; }

        /// <summary>
        /// Blazor diffs renders by sequence number, so each call site keeps a fixed number even
        /// inside loops. Keep numbers unique and ascending when adding elements, and match every
        /// OpenElement with a CloseElement in nesting order.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "houseinformation-container-content-element");
            // Every element carries this valueless houseInformationElement attribute. Add it to
            // new elements so they match the rest.
            __builder.AddAttribute(2, "houseInformationElement");
            __builder.OpenElement(3, "div");
            __builder.AddAttribute(4, "class", "d-flex flex-column");
            __builder.AddAttribute(5, "style", "height:100%");
            __builder.AddAttribute(6, "houseInformationElement");
            __builder.OpenElement(7, "label");
            __builder.AddAttribute(8, "class", "font-bold font-size11 d-block");
            __builder.AddAttribute(9, "houseInformationElement");
            __builder.AddContent(10, information.Header);
            __builder.CloseElement();
            __builder.AddMarkupContent(11, "\r\n\r\n        ");

            __builder.OpenElement(12, "div");
            __builder.AddAttribute(13, "class", "box");
            __builder.AddAttribute(14, "houseInformationElement");
            __builder.OpenElement(15, "p");
            // When expanded, showText is appended, e.g. "font-regular font-size11 text-justify
            // showText".
            __builder.AddAttribute(16, "class", "font-regular font-size11 text-justify " + (showTotalText ? "showText" : ""));
            __builder.AddAttribute(17, "houseInformationElement");
            // Casting to MarkupString inserts Text as HTML instead of escaped text, so tags inside
            // it become real elements.
            __builder.AddContent(18, (MarkupString)information.Text);
            __builder.CloseElement();
            if (showTotalText)
            {
                __builder.OpenElement(19, "label");
                __builder.AddAttribute(20, "class", "font-regular font-size11");
                // Creating the callback with this as receiver makes Blazor re-render this
                // component after the click.
                __builder.AddAttribute(21, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => { showTotalText = false; }));
                __builder.AddAttribute(22, "houseInformationElement");
                __builder.AddContent(23, "Weniger");
                __builder.CloseElement();
            }
            else
            {
                __builder.OpenElement(24, "label");
                __builder.AddAttribute(25, "class", "font-regular font-size11");
                __builder.AddAttribute(26, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => { showTotalText = true; }));
                __builder.AddAttribute(27, "houseInformationElement");
                __builder.AddContent(28, "Mehr");
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.AddMarkupContent(29, "\r\n\r\n        ");
            __builder.OpenElement(30, "div");
            __builder.AddAttribute(31, "houseInformationElement");
            // A null or empty list renders only the empty wrapper div, with no carousel.
            if (information.Pictures != null && information.Pictures.Count > 0)
            {
                __builder.OpenElement(32, "div");
                // The id includes HouseInformationId so several entries on one page get distinct
                // carousels. The data-target and control hrefs below must build the same string.
                __builder.AddAttribute(33, "id", "carousel-" + information.HouseInformationId.ToString());
                __builder.AddAttribute(34, "class", "carousel slide");
                __builder.AddAttribute(35, "data-ride", "carousel");
                __builder.AddAttribute(36, "houseInformationElement");

                // Indicators and prev/next controls appear only with two or more pictures, so a
                // single picture shows as one static slide.
                if (information.Pictures.Count > 1)
                {
                    __builder.OpenElement(37, "ol");
                    __builder.AddAttribute(38, "class", "carousel-indicators");
                    __builder.AddAttribute(39, "houseInformationElement");

                    int s = 0;
                    for (int x = 0; x < information.Pictures.Count; x++)
                    {
                        s = x;
                        __builder.OpenElement(40, "li");
                        __builder.AddAttribute(41, "data-target", "#carousel-" + information.HouseInformationId.ToString());
                        __builder.AddAttribute(42, "data-slide-to", s);
                        // With PictureIndex 0 and three pictures, only the first li gets the class
                        // active.
                        __builder.AddAttribute(43, "class", s == PictureIndex ? "active" : "");
                        __builder.AddAttribute(44, "houseInformationElement");
                        __builder.CloseElement();
                    }
                    __builder.CloseElement();
                }

                __builder.OpenElement(45, "div");
                __builder.AddAttribute(46, "class", "carousel-inner");
                __builder.AddAttribute(47, "houseInformationElement");

                int e = 0;
                for (int y = 0; y < information.Pictures.Count; y++)
                {
                    e = y;
                    __builder.OpenElement(48, "div");
                    // Bootstrap shows only the carousel-item marked active, so one item must match
                    // PictureIndex for a picture to be visible.
                    __builder.AddAttribute(49, "class", e == PictureIndex ? "active carousel-item" : "carousel-item");
                    __builder.AddAttribute(50, "houseInformationElement");
                    __builder.OpenElement(51, "img");
                    __builder.AddAttribute(52, "class", "d-block");
                    // For PictureType "image/png" and bytes {1, 2, 3}, this builds
                    // "data:image/png;base64, AQID". Convert.ToBase64String throws
                    // ArgumentNullException if Picture is null.
                    __builder.AddAttribute(53, "src", "data:" + information.Pictures[e].PictureType + ";base64, " + Convert.ToBase64String(information.Pictures[e].Picture));
                    __builder.AddAttribute(54, "houseInformationElement");
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                __builder.CloseElement();

                if (information.Pictures.Count > 1)
                {
                    __builder.OpenElement(55, "a");
                    __builder.AddAttribute(56, "class", "carousel-control-prev");
                    __builder.AddAttribute(57, "href", "#carousel-" + information.HouseInformationId.ToString());
                    __builder.AddAttribute(58, "role", "button");
                    __builder.AddAttribute(59, "data-slide", "prev");
                    __builder.AddAttribute(60, "houseInformationElement");
                    __builder.AddMarkupContent(61, "<span class=\"carousel-control-prev-icon\" aria-hidden=\"true\" houseInformationElement></span>\r\n                            ");

                    __builder.AddMarkupContent(62, "<span class=\"sr-only\" houseInformationElement>Previous</span>");
                    __builder.CloseElement();

                    __builder.AddMarkupContent(63, "\r\n                        ");
                    __builder.OpenElement(64, "a");
                    __builder.AddAttribute(65, "class", "carousel-control-next");
                    __builder.AddAttribute(66, "href", "#carousel-" + information.HouseInformationId.ToString());
                    __builder.AddAttribute(67, "role", "button");
                    __builder.AddAttribute(68, "data-slide", "next");
                    __builder.AddAttribute(69, "houseInformationElement");
                    __builder.AddMarkupContent(70, "<span class=\"carousel-control-next-icon\" aria-hidden=\"true\" houseInformationElement></span>\r\n                            ");

                    __builder.AddMarkupContent(71, "<span class=\"sr-only\" houseInformationElement>Next</span>");
                    __builder.CloseElement();
                }
                // Closes the carousel div. The three closes after it end the picture wrapper, the
                // flex column and the outer container.
                __builder.CloseElement();
            }
            __builder.CloseElement();

            __builder.CloseElement();

            __builder.CloseElement();
        }
    }
}
